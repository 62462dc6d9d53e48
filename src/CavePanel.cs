using UnityEngine;

/// <summary>
/// A part of the yeti's 2x2 cave (its setting is the part, 0 to 3; the yeti stands on part 0): it
/// fills the cell and cannot be destroyed. A match next to it throws a jewel at the yeti, which
/// takes a point of its health.
/// </summary>
public class CavePanel : PanelDefinition
{
    public class Info
    {
        public int Index;
    }

    public override bool hasStartingPiece { get { return false; } }

    public override object ConvertToPanelInfo(string info)
    {
        return new Info { Index = string.IsNullOrEmpty(info) ? 0 : int.Parse(info) };
    }

    public override void OnSplash(Board board)
    {
        if (Yeti.Current == null || JMFUtils.WC.yetiHealth <= 0)
            return;
        YetiAttackBall ball = BMPool.GetItem<YetiAttackBall>("YetiAttackBall", GM.transform);
        ball.transform.position = board.position;
        ball.Play(Vector3.one, GM.GetRandomType());
    }
}
