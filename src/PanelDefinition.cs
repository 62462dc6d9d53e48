using UnityEngine;

/// <summary>
/// A kind of board panel, as a component of the play scene's panel manager (GameManager.panelTypes,
/// in the order of Level's panel indices). Its skins show it, one per durability. The kind says
/// whether the cell holds a piece, whether that piece may be swapped, matched or fall out, and
/// what a hit or a match next to it does.
/// </summary>
public class PanelDefinition : MonoBehaviour
{
    public GameObject[] skin;
    /// <summary>
    /// Score for a piece destroyed on it.
    /// </summary>
    public int scorePerCell;

    protected GameManager GM
    {
        get { return JMFUtils.GM; }
    }

    /// <summary>
    /// The cell holds a piece: it is filled at the start and refilled when emptied.
    /// </summary>
    public virtual bool hasStartingPiece { get { return true; } }

    /// <summary>
    /// Its piece may fall out of the cell.
    /// </summary>
    public virtual bool isStealable(BoardPanel panel)
    {
        return true;
    }

    /// <summary>
    /// Its piece may be swapped; a cell that holds no piece has none.
    /// </summary>
    public virtual bool isSwitchable(BoardPanel panel)
    {
        return hasStartingPiece;
    }

    /// <summary>
    /// It takes hits (durability) and breaks into a plain cell.
    /// </summary>
    public virtual bool isDestructible(BoardPanel panel)
    {
        return false;
    }

    /// <summary>
    /// Pieces may fall through the cell; a cell filled by its panel stops them.
    /// </summary>
    public virtual bool AllowsGravity(BoardPanel panel)
    {
        return hasStartingPiece;
    }

    public virtual bool isMatchable(BoardPanel panel)
    {
        return true;
    }

    /// <summary>
    /// A hit on the cell breaks the panel a step instead of destroying its piece.
    /// </summary>
    public virtual bool protectsPiece(BoardPanel panel)
    {
        return false;
    }

    /// <summary>
    /// The level's setting for the cell (Level.panelInfos) as the kind reads it.
    /// </summary>
    public virtual object ConvertToPanelInfo(string info)
    {
        return null;
    }

    /// <summary>
    /// The panel was set on board.
    /// </summary>
    public virtual void OnPanelSet(Board board)
    {
    }

    /// <summary>
    /// The panel on board broke into a plain cell.
    /// </summary>
    public virtual void OnBroken(Board board)
    {
        BMSoundHelper.Play("ice_crush");
    }

    /// <summary>
    /// A match next to the cell; obstacles that it breaks take a hit.
    /// </summary>
    public virtual void OnSplash(Board board)
    {
    }
}
