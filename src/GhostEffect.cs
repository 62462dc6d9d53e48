/*
 * Pooled ghost effect. Reset restores a transparent sprite at unit scale. Play runs the sprite
 * animation alongside a tween that grows and fades in, calls back at its peak, then shrinks and
 * fades out.
 */
using DG.Tweening;

public class GhostEffect : BMRecycler
{
    public tk2dSprite sprite;
    tk2dSpriteAnimator animator;

    void Awake()
    {
        this.animator = this.sprite.GetComponent<tk2dSpriteAnimator>();
        this.animator.AnimationCompleted += OnAnimationComplete;
    }

    public override void Reset()
    {
        base.Reset();
        this.sprite.color = new UnityEngine.Color(1, 1, 1, 0f);
        this.transform.localScale = UnityEngine.Vector3.one;
    }

    public void Play( System.Action onPeak )
    {
        this.animator.Play();

        var seq = DOTween.Sequence();

        seq.Append(this.transform.DOScale(2f, 0.5f).SetEase( Ease.OutExpo));
        // The fade-in overlaps the 0.5 s scale-up from time zero.
        seq.Insert(0.0f, DOTween.To( ()=> this.sprite.color, x=> this.sprite.color = x, UnityEngine.Color.white, 0.5f));

        // onPeak fires at 0.5 s, when scale is 2 and alpha 1; a null callback is allowed.
        seq.InsertCallback(0.5f, delegate(){
            if( onPeak != null )
                onPeak();
        });

        
        seq.AppendInterval(0.3f);

        seq.Append(this.transform.DOScale(0f, 0.2f).SetEase( Ease.InSine));
        // The fade-out starts at 0.8 s (0.5 grow plus 0.3 hold), matching the 0.2 s shrink that
        // ends at 1.0 s.
        seq.Insert(0.8f, DOTween.To( ()=> this.sprite.color, x=> this.sprite.color = x, new UnityEngine.Color(1, 1, 1, 0f), 0.2f));
    }

    void OnAnimationComplete(tk2dSpriteAnimator _animation, tk2dSpriteAnimationClip clip)
    {

    }


}
