/*
 * Shows and hides a set of particle systems with this object: ShowEffect activates it and restarts
 * each system from empty, and ResetEffect stops and clears them, then deactivates it.
 */
using UnityEngine;

public class ButtonParticle : MonoBehaviour
{
	public ParticleSystem[] particles;
	
	public void ResetEffect ()
	{
    for(int i = 0; i < particles.Length; i ++){
      particles[i].Stop();
      particles[i].Clear();
    }
    gameObject.SetActive(false);
  }
  
  public void ShowEffect(){
    gameObject.SetActive(true);
    for(int i = 0; i < particles.Length; i ++){
      particles[i].Stop();
      particles[i].Clear();
      particles[i].Play();
    }
  }
}
