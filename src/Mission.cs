/*
 * Shows one mission icon for the current game's win condition. UpdateMission hides every target,
 * then activates the target at the MISSION_TYPE index of the first flag that matches, in a fixed
 * priority order; if no flag matches, all targets stay hidden.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
    public GameObject[] targets;

    public void UpdateMission()
    {
        for (int i = 0; i < targets.Length; ++i) targets[i].SetActive(false);

        // Order matters: a game flagged as both shaded and timed shows only the shade icon.
        if (JMFUtils.WC.isClearShadedGame)
        {
            targets[(int)MISSION_TYPE.SHADE].SetActive(true);
        }
        else if (JMFUtils.WC.isClearChocolateGame)
        {
            // Chocolate-clear games use the SNOWMAN target.
            targets[(int)MISSION_TYPE.SNOWMAN].SetActive(true);
        }
        else if (JMFUtils.WC.isGetTypesGame)
        {
            targets[(int)MISSION_TYPE.JEWEL].SetActive(true);
        }
        else if (JMFUtils.WC.isTreasureGame)
        {
            targets[(int)MISSION_TYPE.COLLECT].SetActive(true);
        }
        else if (JMFUtils.WC.isSpecialJewelGame)
        {
            targets[(int)MISSION_TYPE.SPECIAL_JEWEL].SetActive(true);
        }
        else if (JMFUtils.WC.isPenguinGame)
        {
            targets[(int)MISSION_TYPE.PENGUIN].SetActive(true);
        }
        else if (JMFUtils.WC.isYetiGame)
        {
            targets[(int)MISSION_TYPE.YETI].SetActive(true);
        }
        else if(JMFUtils.WC.isTimerGame || JMFUtils.WC.isMaxMovesGame)
        {
            targets[(int)MISSION_TYPE.SCORE].SetActive(true);
        }
    }
}
