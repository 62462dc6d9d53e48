/*
 * Plays a pooled group of particle systems and returns itself to the pool once the longest one
 * ends. Awake puts every system on the "Particle" sorting layer. Play starts only the main
 * systems, takes the largest duration plus start lifetime as the wait, and schedules Recycle after
 * it.
 */
using UnityEngine;

public class ParticlePlayer : BMRecycler
{
	public ParticleSystem[] particleSystems;
    public ParticleSystem[] subParticleSystems;

    void Awake()
    {
        for(int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].renderer.sortingLayerName = "Particle";
        }

        for(int i = 0; i < subParticleSystems.Length; ++i)
        {
            subParticleSystems[i].renderer.sortingLayerName = "Particle";
        }
    }

	public float Play()
	{
		float surmise = 0.0f;

        for (int i = 0; i < particleSystems.Length; ++i)
		{
            particleSystems[i].Play();
            // For example, durations 1 and 0.5 with lifetimes 0.5 and 2 give max(1.5, 2.5) = 2.5
            // s.
            surmise = Mathf.Max(surmise, particleSystems[i].duration + particleSystems[i].startLifetime);
		}

		Invoke("Recycle", surmise);

		return surmise;
	}

	void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
}
