using UnityEngine;

/// <summary>
/// One goal of the continue popup: its icon, its progress text and the check shown when it is met.
/// </summary>
public class MissionItem : MonoBehaviour
{
    public tk2dSprite icon;
    public tk2dTextMesh missionText;
    public GameObject check;
}
