using UnityEngine;

/// <summary>
/// Shows one goal icon for the current level type.
/// </summary>
public class Mission : MonoBehaviour
{
    public GameObject[] targets;

    public void UpdateMission()
    {
        for (int i = 0; i < targets.Length; ++i) targets[i].SetActive(false);

        if (JMFUtils.WC.isClearShadedGame)
        {
            targets[0].SetActive(true);
        }
        else if (JMFUtils.WC.isClearChocolateGame)
        {
            targets[1].SetActive(true);
        }
        else if (JMFUtils.WC.isGetTypesGame)
        {
            targets[2].SetActive(true);
        }
        else if (JMFUtils.WC.isTreasureGame)
        {
            targets[3].SetActive(true);
        }
        else if (JMFUtils.WC.isSpecialJewelGame)
        {
            targets[4].SetActive(true);
        }
        else if (JMFUtils.WC.isPenguinGame)
        {
            targets[5].SetActive(true);
        }
        else if (JMFUtils.WC.isYetiGame)
        {
            targets[6].SetActive(true);
        }
        else if(JMFUtils.WC.isTimerGame || JMFUtils.WC.isMaxMovesGame)
        {
            targets[7].SetActive(true);
        }
    }
}
