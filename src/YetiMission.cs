/*
 * A HUD counter for the Yeti's remaining health. Enabling shows the current value and subscribes
 * to the relay, and disabling unsubscribes. Each change updates the text with a pulse, and at zero
 * or below the text is swapped for the pulsing complete icon.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class YetiMission : MonoBehaviour {

    public tk2dSprite icon;
    public tk2dSprite completeIcon;

    public tk2dTextMesh textMesh;

    void OnEnable()
    {
        completeIcon.gameObject.SetActive(false);
        textMesh.gameObject.SetActive(true);

        textMesh.text = JMFUtils.WC.yetiHealth.ToString();
        textMesh.Commit();

        // This pairs with the removal in OnDisable, so a disabled counter receives no updates and
        // re-enabling does not subscribe it twice.
        JMFRelay.dlgOnChangeRemainYetiHealth += OnChangeRemainYetiHealth;
    }

    void OnDisable()
    {
        JMFRelay.dlgOnChangeRemainYetiHealth -= OnChangeRemainYetiHealth;
    }

    void OnChangeRemainYetiHealth(int remainCount) {
        textMesh.text = remainCount.ToString();
        textMesh.Commit();
        AnimateGain(this.textMesh.gameObject);

        if (remainCount <= 0) {
            completeIcon.gameObject.SetActive(true);
            textMesh.gameObject.SetActive(false);
            AnimateGain(this.completeIcon.gameObject);
            
        }
    }

    Tweener AnimateGain(GameObject go) {
        // Any running tween with this id is finished first, so rapid changes do not stack scaling.
        // With two yoyo loops the scale goes 1 to 1.5 and back to 1 over 0.4s.
        HOTween.Complete(go.GetInstanceID());
        TweenParms parms = new TweenParms ().Prop ("localScale", Vector3.one * 1.5f).IntId(go.GetInstanceID()).Loops(2, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad);
        return HOTween.To (go.transform, 0.2f, parms);
    }
}
