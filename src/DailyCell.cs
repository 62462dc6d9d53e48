/*
 * Shows one daily reward slot: an icon chosen by item type, a count label, and a cover that hides
 * the slot until it is opened. Reset restores the icon's start transform, then applies type, count
 * and closed state through the property setters. ShowGainAnimation grows the icon; for coins it
 * also flies the icon to a world position and plays a sound, then calls back.
 */
using UnityEngine;
using Holoville.HOTween;

public class DailyCell : MonoBehaviour {
    #region INSPECTOR
    public tk2dSprite icon;
    public tk2dTextMesh text;
    public GameObject cover;
    public GameObject particle;
    #endregion

    #region PROPERTIES
    private int rewardCount;
    public int RewardCount
    {
        get { return this.rewardCount; }
        private set
        {
            // Equal values are skipped, so the label only changes when the value does; a first
            // Reset with 0 leaves the label as authored.
            if (this.rewardCount == value) return;

            this.rewardCount = value;

            this.text.text = this.rewardCount.ToString();
            this.text.Commit();
        }
    }

    private DAILY_ITEM_TYPE type;
    public DAILY_ITEM_TYPE Type
    {
        get { return this.type; }

        private set
        {
            if (this.type == value) return;

            this.type = value;

            // Types not listed here keep the previous sprite.
            switch (this.type)
            {
                case DAILY_ITEM_TYPE.COIN:
                    this.icon.spriteName = "coin";
                    break;

                case DAILY_ITEM_TYPE.LINER:
                    this.icon.spriteName = "line_green";
                    break;

                case DAILY_ITEM_TYPE.BOMB:
                    this.icon.spriteName = "bomb_red";
                    break;

                case DAILY_ITEM_TYPE.RAINBOW:
                    this.icon.spriteName = "rainbow";
                    break;
            }
        }
    }

    /// <summary>
    /// Derived from the cover, not stored: the slot counts as opened when the cover is hidden.
    /// Setting true also shows the particle and plays the sound on every call.
    /// </summary>
    public bool Opend
    {
        get { return !this.cover.activeSelf; }
        set
        {
            this.cover.SetActive(!value);
            this.particle.SetActive(value);
            if (value) BMSoundHelper.Play("ice_crush_click", false, 1f);
        }
    }
    #endregion

    private Vector3 iconStartPos;

    void Awake()
    {
        // Captured before any animation, so Reset can undo the fly-to-target move.
        this.iconStartPos = this.icon.transform.localPosition;
    }

    public void Reset(DAILY_ITEM_TYPE _type, int _rewardCount)
    {
        this.icon.transform.localScale = Vector3.one;
        this.icon.transform.localPosition = this.iconStartPos;

        this.Type = _type;
        this.RewardCount = _rewardCount;
        this.Opend = false;
    }

    public void ShowGainAnimation(bool isCoin, Vector3 targetPos, System.Action callback)
    {
        Vector3 _targetPos = targetPos;
        // Keeps the icon's own depth, so only x and y travel.
        _targetPos.z = this.icon.transform.position.z;

        Sequence seq = new Sequence(new SequenceParms().OnComplete(delegate() {
            if (callback != null)
                callback();
        }));

        TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * 1.3f).Ease(EaseType.Linear);
        seq.Append(HOTween.To(this.icon.transform, 1, parms));

        if (isCoin)
        {
            parms = new TweenParms().Prop("position", _targetPos).Ease(EaseType.EaseOutQuad);
            seq.Append(HOTween.To(this.icon.transform, 0.5f, parms));

            parms = new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuad);
            // Inserted at 1.0 s, where the 1 s scale-up ends, so the shrink back runs alongside
            // the 0.5 s move.
            seq.Insert(1.0f, HOTween.To(this.icon.transform, 0.5f, parms));

            seq.AppendCallback(delegate() {
                BMSoundHelper.Play("coin", false, 1f);
            });
        }

        // For other items the sequence is only the 1 s scale-up; the callback fires when the whole
        // sequence completes.
        seq.Play();
    }
}
