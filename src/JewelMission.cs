/*
 * Shows the jewel-collection goal on at most two counters, slot A and slot B. OnEnable scans the
 * per-kind target counts, binds the first two nonzero kinds to the two slots through jewelDict,
 * fills in their icons and counts, centers the visible slots, and subscribes to the
 * remaining-jewel event. OnDisable removes that subscription, so each enable rebuilds the mapping
 * from scratch. OnChangeRemainJewel updates only the mapped counters, pulses them with a scale
 * tween, and swaps in the complete icon once a count reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class JewelMission : MonoBehaviour {
    public GameObject goA, goB;
    public tk2dSprite iconA, iconB, completeIconA, completeIconB;
    public tk2dTextMesh countA, countB;

    private readonly Vector3 leftCollectPos = Vector3.right * 0.6f;
    private readonly Vector3 RightCollectPos = Vector3.right * 2.9f;
    private readonly Vector3 centerPos = Vector3.right * 1.8f;

    /// <summary>
    /// Maps a jewel kind index to the counter that shows it. It is cleared on every enable so that
    /// rebuilding it with Add does not hit a duplicate key.
    /// </summary>
    Dictionary<int, tk2dTextMesh> jewelDict = new Dictionary<int, tk2dTextMesh>();

    void OnEnable() {
        jewelDict.Clear();
        goA.SetActive(false);
        goB.SetActive(false);
        // Resets what a previous run may have left: both counters are visible again and both
        // complete icons are hidden.
        countA.gameObject.SetActive(true);
        countB.gameObject.SetActive(true);
        completeIconA.gameObject.SetActive(false);
        completeIconB.gameObject.SetActive(false);

        // useCount counts the kinds with a nonzero target found so far: 0 picks slot A and 1 picks
        // slot B. For example, numToGet {0,5,0,3,7} binds index 1 to A and index 3 to B, then
        // stops before index 4.
        int useCount = 0;
        for (int i = 0; i < JMFUtils.WC.numToGet.Length; ++i) {
            if(JMFUtils.WC.numToGet[i] > 0) {
                if(useCount == 0) {
                    goA.SetActive(true);
                    jewelDict.Add(i, countA);
                    UpdateJewel(iconA, countA, i, JMFUtils.WC.numToGet[i]);
                } else if(useCount == 1) {
                    goB.SetActive(true);
                    jewelDict.Add(i, countB);
                    UpdateJewel(iconB, countB, i, JMFUtils.WC.numToGet[i]);
                }
                useCount++;
                if(useCount == 2) {

                    break; // show at most only 2 kind
                }
            }
        }
        AlignCollectsAtCenter();

        // Added here and removed in OnDisable, so the handler is subscribed once per enabled
        // period.
        JMFRelay.dlgOnChangeRemainJewel += OnChangeRemainJewel;
    }

    void OnDisable() {
        JMFRelay.dlgOnChangeRemainJewel -= OnChangeRemainJewel;
    }

    /// <summary>
    /// Kinds past the two shown have no counter, so their updates are ignored.
    /// </summary>
    void OnChangeRemainJewel(int index, int remainCount) {
        if(!jewelDict.ContainsKey(index))
            return;

        // Clamping stops a negative count from being displayed, and a count of zero or below still
        // triggers the completion branch below.
        remainCount = Mathf.Max(0, remainCount); // just for debug

        var textMesh = jewelDict[index];
        textMesh.text = remainCount.ToString();
        textMesh.Commit();

        AnimateGain(textMesh.gameObject);

        if(remainCount <= 0) {
            // The slot is chosen by the parent object's name: a counter under an object named "A"
            // uses completeIconA, and any other counter uses completeIconB.
            var icon = textMesh.transform.parent.name.Equals("A") ? completeIconA : completeIconB;
            icon.gameObject.SetActive(true);
            textMesh.gameObject.SetActive(false);

            AnimateGain(icon.gameObject);
        }
    }

    void UpdateJewel(tk2dSprite icon, tk2dTextMesh textMesh, int index, int count)
    {
        // Indices 0 to 5 select a colored block sprite; any other index leaves the icon's sprite
        // unchanged.
        switch (index)
        {
            case 0:
                icon.spriteName = "block_red";
                break;
            case 1:
                icon.spriteName = "block_yellow";
                break;
            case 2:
                icon.spriteName = "block_green";
                break;
            case 3:
                icon.spriteName = "block_blue";
                break;
            case 4:
                icon.spriteName = "block_purple";
                break;
            case 5:
                icon.spriteName = "block_orange";
                break;
        }

        textMesh.text = count.ToString();
        textMesh.Commit();

        // Hides the whole slot when the count is zero. OnEnable only calls this with positive
        // counts.
        icon.transform.parent.gameObject.SetActive(count > 0);
    }

    void AlignCollectsAtCenter() {
        bool isActiveA = goA.activeSelf;
        bool isActiveB = goB.activeSelf;

        if(isActiveA && isActiveB) {
            goA.transform.localPosition = leftCollectPos;
            goB.transform.localPosition = RightCollectPos;
        } else {
            // With one slot active, that slot moves to centerPos. If neither slot is active, goB
            // is moved even though it is hidden.
            GameObject go = (isActiveA? goA : goB);
            go.transform.localPosition = centerPos;
        }
    }

    Tweener AnimateGain(GameObject go)
    {
        // Finishes any running tween with this object's id, so repeated updates do not stack scale
        // tweens; the new tween reuses the same id.
        HOTween.Complete(go.GetInstanceID());

        // Scales up to 1.5 and back again: two yoyo loops of 0.2 s each.
        var parms = new TweenParms()
                        .Prop("localScale", Vector3.one * 1.5f)
                        .IntId(go.GetInstanceID())
                        .Loops(2, LoopType.Yoyo)
                        .Ease(EaseType.EaseInOutQuad);

        return HOTween.To(go.transform, 0.2f, parms);
    }
}
