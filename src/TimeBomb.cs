using UnityEngine;

/// <summary>
/// A time bomb's object: the moves it has left (FallBackTime), shown on its label, and its
/// explosions when it goes off.
/// </summary>
public class TimeBomb : Block
{
    public TextMesh count;

    int fallBackTime;

    public int FallBackTime
    {
        get { return fallBackTime; }
        set
        {
            fallBackTime = value;
            count.text = Mathf.Max(0, value).ToString();
        }
    }

    /// <summary>
    /// Set when its destruction is under way, so it does not go off meanwhile.
    /// </summary>
    public bool MarkedForDestroy { get; set; }

    public override void Reset()
    {
        base.Reset();
        MarkedForDestroy = false;
    }

    public void SmallExplosion()
    {
        BMSoundHelper.Play("timebomb");
    }

    public void LargeExplosion()
    {
        SpecialEffect effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectSquare(transform.position);
        BMSoundHelper.Play("bomb");
    }
}
