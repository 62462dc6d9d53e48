using UnityEngine;

/// <summary>
/// The touch on a piece's object, for the cell PT: a tap tells JMFRelay.onPieceClick; dragging
/// more than half a cell toward a neighbour asks the board to swap the two (DraggedFromHere).
/// </summary>
public class PieceTracker : MonoBehaviour
{
    public Point PT;

    Vector3 touchedAt;
    bool dragged;

    static Vector3 Pointer
    {
        get { return Camera.main.ScreenToWorldPoint(Input.mousePosition); }
    }

    void OnMouseDown()
    {
        touchedAt = Pointer;
        dragged = false;
    }

    void OnMouseDrag()
    {
        if (dragged)
            return;
        Vector3 delta = Pointer - touchedAt;
        if (Mathf.Max(Mathf.Abs(delta.x), Mathf.Abs(delta.y)) < JMFUtils.GM.Size * 0.5f)
            return;

        dragged = true;
        Point to = PT;
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            to.X += delta.x > 0 ? 1 : -1;
        else
            to.Y += delta.y > 0 ? 1 : -1;
        JMFUtils.GM.DraggedFromHere(PT, to);
    }

    void OnMouseUp()
    {
        if (!dragged)
            JMFRelay.onPieceClick(PT);
    }
}
