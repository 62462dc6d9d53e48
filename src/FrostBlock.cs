/*
 * Fades a frost sprite in from transparent white after a delay and holds it. It then hides the
 * sprite and restarts every particle system.
 */
using DG.Tweening;
using UnityEngine;

public class FrostBlock : MonoBehaviour
{
    public SpriteRenderer sprite;
    public ParticleSystem[] particles;

    public void ShowEffect(float startDelay, float destroyDelay = 0.0f)
    {
        this.sprite.gameObject.SetActive(true);
        this.sprite.color = new Color(1, 1, 1, 0);

        // The sequence runs for startDelay + 0.3 + destroyDelay seconds in total.
        DG.Tweening.Sequence seq = DOTween.Sequence();
        seq.AppendInterval(startDelay);
        seq.Append(sprite.DOColor(Color.white, 0.3f));

        seq.AppendInterval(destroyDelay);
        seq.OnComplete(delegate ()
        {
            sprite.gameObject.SetActive(false);

            // Each system is stopped before Play so it restarts even if already running.
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Stop();
                particles[i].Play();
            }
        });
    }

    private void HideAndPlayParticles()
    {
        sprite.gameObject.SetActive(false);

        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
            particles[i].Play();
        }
    }
}
