/*
 * A pooled crash effect whose smoke, powder and piece material come from one shared index. It
 * returns itself to the pool after a fixed delay.
 */
using UnityEngine;
using JMFExt;
using Data;

/// <summary>
/// Block The Crash Effect
/// </summary>
public class BlockCrash : BMRecycler
{
	public ParticleSystem piece;
	public ParticleSystem smoke;
	public ParticleSystem flash;
	public ParticleSystem powder;
	
	public Color[] colors;
	public Material[] materials;
	
	private Renderer ice;
	
	void Awake()
	{
		ice = piece.GetComponent<Renderer>();
	}
	
	/// <summary>
	/// colors and materials are read with the same index, so index must be valid for both arrays.
	/// </summary>
	public void Play(int index)
	{
		smoke.startColor = colors[index];
		powder.startColor = colors[index];
		ice.material = materials[index];
		
		// Each system is stopped before it plays, so a reused instance restarts its effect from
		// the beginning.
		smoke.Stop();
		flash.Stop();
		powder.Stop();
		
		smoke.Play();
		flash.Play();
		powder.Play();
		
		// After 1.5 seconds the object goes back to the pool, whether or not the particles have
		// finished.
		Invoke("Recycle", 1.5f);
	}

    void Recycle()
    {
        BMPool.Abandon(gameObject);
    }
	
}
