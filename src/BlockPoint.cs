/*
 * A pooled floating score label. It rises, fades and then returns itself to the pool.
 */
using UnityEngine;
using PriveLio.Extensions;
using DG.Tweening;
using JMFExt;

public class BlockPoint : BMRecycler {
    public tk2dTextMesh text;
    /// <summary>
    /// There are seven colours, so colorIndex must be in the range 0 to 6; index 6 is white.
    /// </summary>
    readonly Color[] colors = { new Color(1f, 0.25f, 0.25f, 1f),
                                new Color(1f, 0.94f, 0f, 1f),
                                new Color(0.3f, 0.99f, 0.21f, 1f),
                                new Color(0f, 0.8f, 1f, 1f),
                                new Color(0.99f, 0.28f, 1f, 1f),
                                new Color(1f, 0.55f, 0.11f, 1f),
                                Color.white };

    public override void Reset()
    {
        base.Reset();
        // The rise tween moves the text, so Reset puts it back at the origin before the object is
        // reused.
        text.transform.localPosition = Vector3.zero;
    }
    
    public void ShowPoint(int colorIndex, int point)
    {
        // Taking the colour from the array restores full alpha, so no fade carries over between
        // uses.
        text.color = colors[colorIndex];
        text.text = point.ToString();
        text.Commit();
        Color fadedColor = text.color;
        fadedColor.a = 0;

        // The rise runs from 0 to 1.0 seconds. The fade starts at 0.7 and lasts 0.3 seconds, so
        // both end together at 1.0 seconds, when the object is abandoned to the pool.
        var sequence = DOTween.Sequence();
        sequence.Append(text.transform.DOLocalMoveY(0.4f, 1.0f).SetEase(Ease.OutQuad));
        sequence.Insert(0.7f, DOTween.To(() => text.color, x => text.color = x, fadedColor, 0.3f));
        sequence.OnComplete(() => BMPool.Abandon(gameObject));
    }
}
