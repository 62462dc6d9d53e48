/*
 * A HUD panel for two collection counters: A counts ice pops and B counts ice-cream cones. When it
 * is enabled, it reads the remaining counts from JMFUtils.WC, shows only the counters still above
 * zero, and centres them. It also subscribes to JMFRelay's change event. Each event updates the
 * matching text with a scale pulse. When the count reaches zero or below, the text is swapped for
 * a complete icon. Unsubscribing in OnDisable keeps exactly one subscription while the panel is
 * enabled.
 */
using PriveLio;
using PriveLio.Extensions;
using Holoville.HOTween;
using JMFExt;
using UnityEngine;

/// <summary>
/// 수집 미션
/// </summary>
public class CollectMission : MonoBehaviour
{
	// Components
	public GameObject goA;
	public GameObject goB;
	public tk2dSprite iconA;
	public tk2dSprite iconB;
	public tk2dSprite completeIconA;
	public tk2dSprite completeIconB;
	public tk2dTextMesh countA;
	public tk2dTextMesh countB;

    /// <summary>
    /// These are local x offsets. With two counters they sit at 0.6 and 2.9; with one it sits at
    /// 1.8.
    /// </summary>
    readonly Vector3 leftCollectPos = Vector3.right * 0.6f;
    readonly Vector3 RightCollectPos = Vector3.right * 2.9f;
    readonly Vector3 centerPos = Vector3.right * 1.8f;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    private void OnEnable()
    {
        // Counter visibility is reset on every enable, because a previous run may have swapped a
        // counter for its complete icon.
        countA.gameObject.SetActive(true);
        countB.gameObject.SetActive(true);

        completeIconA.gameObject.SetActive(false);
        completeIconB.gameObject.SetActive(false);

        int remainTreasureCountA = JMFUtils.WC.icePop;
        countA.text = remainTreasureCountA.ToString();
        countA.Commit();
        // A counter whose start count is zero stays hidden for the whole stage.
        goA.SetActive(remainTreasureCountA > 0);

        int remainTreasureCountB = JMFUtils.WC.icecreamCone;
        countB.text = JMFUtils.WC.icecreamCone.ToString();
        countB.Commit();
        goB.SetActive(remainTreasureCountB > 0);

        AlignCollectsAtCenter();

        JMFRelay.dlgOnChangeRemainCollection += OnChangeRemainCollection;

    }

    private void OnDisable()
    {
        JMFRelay.dlgOnChangeRemainCollection -= OnChangeRemainCollection;
    }

    /// <summary>
    /// Only ICE_POP and ICECREAM_CONE map to a counter; any other type leaves both as they are.
    /// </summary>
    void OnChangeRemainCollection(TREASURE_TYPE type, int remainCount)
    {
        tk2dSprite targetCompleteIcon = null;
        tk2dTextMesh targetCountText = null;

        switch (type)
        {
            case TREASURE_TYPE.ICE_POP:
                {
                    targetCountText = countA;
                    targetCompleteIcon = completeIconA;
                    break;
                }
            case TREASURE_TYPE.ICECREAM_CONE:
                {
                    targetCountText = countB;
                    targetCompleteIcon = completeIconB;
                    break;
                }
            default:
                return;
        }

        targetCountText.text = remainCount.ToString();
        targetCountText.Commit();
        AnimateGain(targetCountText.gameObject);

        // For example, remainCount 0 hides the number and pulses the complete icon instead, after
        // the number itself has pulsed.
        if (remainCount <= 0)
        {
            targetCompleteIcon.gameObject.SetActive(true);
            targetCountText.gameObject.SetActive(false);

            AnimateGain(targetCompleteIcon.gameObject);
        }
	}

    void AlignCollectsAtCenter()
    {
        bool visibleA = goA.activeSelf;
        bool visibleB = goB.activeSelf;

        // When only one counter is visible it is centred. When neither is visible, goB is the one
        // moved to the centre.
        if (visibleA && visibleB)
        {
            goA.transform.localPosition = leftCollectPos;
            goB.transform.localPosition = RightCollectPos;
        }
        else
        {
            GameObject target = visibleA ? goA : goB;
            target.transform.localPosition = centerPos;
        }
    }

    Bounds GetActivedRenderBound(GameObject go)
    {
        // Starts from a zero-size box at the object's world position and grows it to cover each
        // child renderer. If the object itself is inactive, nothing is added.
        Bounds totalBound = new Bounds(go.transform.position, Vector3.zero);
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach(Renderer renderer in renderers)
        {
            if ( go.activeSelf == false )
            {
                continue;
            }

            totalBound.Encapsulate(renderer.bounds);
        }

        return totalBound;
    }

    Tweener AnimateGain(GameObject go)
    {
        // Any pulse already running on this object is completed first, so a new one never stacks
        // on an unfinished one. The instance id keeps each object's pulse separate.
        HOTween.Complete( go.GetInstanceID());

        TweenParms parms = new TweenParms()
            .Prop("localScale", Vector3.one * 1.5f)
            .IntId(go.GetInstanceID())
            .Loops(2, LoopType.Yoyo)
            .Ease(EaseType.EaseInOutQuad);

        // The object scales to 1.5 over 0.2 seconds and back again over a second loop, which takes
        // 0.4 seconds in total.
        return HOTween.To(go.transform, 0.2f, parms);
    }

}
