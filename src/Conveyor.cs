using UnityEngine;
using DG.Tweening;

/// <summary>
/// A conveyor belt cell's object: its light, on while a piece comes in, and its belt, which runs a
/// step when the belt moves.
/// </summary>
public class Conveyor : Panel
{
    public GameObject lamp;
    public Transform belt;

    public bool IsLightIsOn
    {
        get { return lamp.activeSelf; }
        set { lamp.SetActive(value); }
    }

    public void Move(float duration)
    {
        belt.localPosition = Vector3.zero;
        belt.DOLocalMoveY(1f, duration);
    }
}
