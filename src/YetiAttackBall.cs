/*
 * A pooled projectile that flies to the current Yeti. Play sets the scale and sprite, then runs a
 * scale pulse while moving to the target. On completion the ball returns itself to the pool,
 * lowers the Yeti's health by one (never below zero) and reports it through JMFRelay, then spawns
 * a hit particle at the target.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using PriveLio;
using DG.Tweening;

public class YetiAttackBall : BMRecycler {
    public Sprite[] sprites;

    SpriteRenderer spriteRenderer;
    void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer> ();
    }

    public void Play(Vector3 scale, int index) {
        // With no Yeti present the ball is left untouched and no tween starts.
        if (Yeti.Current == null) {
            return;
        }
     
        transform.localScale = scale;
        Vector3 targetPos = Yeti.Current.transform.position;
        // The target sits one unit lower in z than the Yeti.
        targetPos.z --;


        spriteRenderer.sprite = sprites [index];

        var seq = DG.Tweening.DOTween.Sequence();
        // The pulse lasts 0.2s plus 0.3s, which matches the 0.5s move, so both end together.
        seq.Append (transform.DOScale (scale*1.5f, 0.2f).SetEase (DG.Tweening.Ease.OutQuad));
        seq.Append (transform.DOScale (scale, 0.3f).SetEase (DG.Tweening.Ease.OutQuad));

        seq.Insert (0.0f, transform.DOMove (targetPos, 0.5f).SetEase (DG.Tweening.Ease.InQuad));

        seq.OnComplete(() => {
            BMPool.Abandon(gameObject);
            // The guard keeps health from going negative, and listeners are notified only on an
            // actual decrement.
            if (JMFUtils.WC.yetiHealth > 0) {
                JMFUtils.WC.yetiHealth --;
                JMFRelay.onChangeRemainYetiHealth (JMFUtils.WC.yetiHealth);
            }

            var effect = BMPool.GetItem<ParticlePlayer>("AttackParticle", JMFUtils.GM.transform);
            effect.transform.position = targetPos;
            // The particle is placed 0.7 units below the hit point.
            effect.transform.Translate(0,-0.7f, 0);
            effect.Play();
        });
    }
}
