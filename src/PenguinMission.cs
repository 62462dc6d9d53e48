/*
 * Shows a penguin counter that starts at the level's total, follows remaining-count changes
 * through a relay delegate subscribed only while enabled, pulses the number on each change, and
 * swaps to a complete icon once the count is zero or below.
 */
using UnityEngine;
using Holoville.HOTween;

public class PenguinMission : MonoBehaviour
{
    public tk2dSprite icon;
    public tk2dSprite completeIcon;
    public tk2dTextMesh textMesh;

    void OnEnable()
    {
        completeIcon.gameObject.SetActive(false);
        textMesh.gameObject.SetActive(true);

        textMesh.text = JMFUtils.WC.numberOfPenguin.ToString();
        textMesh.Commit();
        JMFRelay.dlgOnChangeRemainPenguin += OnChangeRemainPenguin;
    }

    void OnDisable()
    {
        JMFRelay.dlgOnChangeRemainPenguin -= OnChangeRemainPenguin;
    }

    void OnChangeRemainPenguin( int remainCount )
    {
        textMesh.text = remainCount.ToString();
        textMesh.Commit();

        AnimateGain( textMesh.gameObject );

        if(remainCount <= 0)
        {
            completeIcon.gameObject.SetActive(true);
            textMesh.gameObject.SetActive(false);

            AnimateGain(completeIcon.gameObject);
        }
    }

    Tweener AnimateGain(GameObject go)
    {
        // Completing any tween still running under this object's ID first keeps rapid updates from
        // stacking scales; the ID set below makes it findable.
        HOTween.Complete(go.GetInstanceID());

        TweenParms parms = new TweenParms();
        parms.Prop("localScale", Vector3.one * 1.5f);
        parms.IntId(go.GetInstanceID());
        // Two yoyo loops scale up to 1.5 and then back, 0.2 seconds each.
        parms.Loops(2, LoopType.Yoyo);
        parms.Ease(EaseType.EaseInOutQuad);
        return HOTween.To(go.transform, 0.2f, parms);
    }
}
