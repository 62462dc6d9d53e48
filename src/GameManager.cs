/*
 * Runs a nine-by-nine match-three board as a MonoBehaviour. Awake builds the Board grid and the
 * type lookup, Reset loads a level layout into the grid, and ReadyGame then StartGame launch
 * CoDropAndMatch. That loop calls Match, Drop and SuggestPiece every matchCheckSpeed seconds while
 * the state is ACTIVE or FINALIZING. Swaps enter through DraggedFromHere and frog jumps through
 * the JMFRelay click events; cells share busy flags (isActive, isFalling, isBeingDelayed) that the
 * coroutines set and clear. Once no cell is busy, OnBoardStabilize runs the once-per-move effects,
 * checks win and loss through the WinningConditions component, and the board either gets a hint or
 * is shuffled when no move exists.
 */
using UnityEngine.UI;
using System.Collections.Generic;

using UnityEngine;
using System;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;


using DG.Tweening;



[RequireComponent(typeof(BoardLayout))]
[RequireComponent(typeof(WinningConditions))]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Every grid loop and bounds check uses these two sizes, and this[int index] relies on both
    /// being 9 because it divides by HEIGHT where WIDTH would be expected.
    /// </summary>
    public const int WIDTH = 9;
    public const int HEIGHT = 9;
    #region Defined in Inspector

    [Range(0f, 100f)]
    public float spacingPercentage;
    public bool showCorners;
    public bool showGrid;
    public bool showPaddedTile;
    public bool showToolTips;
    public bool eliminateStartMatch;
    /// <summary>
    /// When set, DraggedFromHere refuses swaps until SuggestPiece has confirmed a stable board by
    /// setting checkedPossibleMove.
    /// </summary>
    public bool moveOnlyAfterSettle;

    public GameObject pieceManager;
    public GameObject panelManager;

    public DashBound bound;
    public DashBound boundShadow;

    public bool useTypeProbability;

    [Range(0f, 100f)]
    public float paddingPercentage = 20f;
    [Range(2f, 6f)]
    public int NumOfActiveType = 3;
    [Range(0f, 1f)]
    public float bounceRate = 0.05f;

    public float appearModeDelay = 0.6f;
    public float appearModeSpeed = 0.8f;
    /// <summary>
    /// MovePieces waits gravityDelayTime before refilling a cell whose mustWait flag was set by a
    /// piece landing there, and skips that wait when this is false.
    /// </summary>
    public bool delayedGravity = true;
    public float gravityDelayTime = 0.3f;
    /// <summary>
    /// Duration of one drop tween. With acceleratedVelocity it is divided by the fall distance, so
    /// 0.25 over a distance of 5 becomes 0.05 seconds.
    /// </summary>
    public float gravityDropSpeed = 0.25f;
    public bool acceleratedVelocity = true;
    public bool pieceDropExtraEffect = true;
    /// <summary>
    /// Interval between iterations of the CoDropAndMatch loop.
    /// </summary>
    public float matchCheckSpeed = 0.2f;
    public float gameUpdateSpeed = 0.2f;
    public float noMoreMoveResetTime = 2f;
    /// <summary>
    /// CoSuggestPiece waits this many seconds between restarts of the hint pulse.
    /// </summary>
    public float suggestionTimer = 5f;
    /// <summary>
    /// Used both as the swap tween time and as the wait before the swap result is checked in
    /// SwitchPositions, RevertMove and MergePiecesRoutine.
    /// </summary>
    public float gemSwitchSpeed = 0.2f;

    #endregion
    #region Public Members

    [HideInInspector]
    public float boxPadding = 0f;

    [HideInInspector]
    public PieceDefinition[] pieceTypes;

    [HideInInspector]
    public PanelDefinition[] panelTypes;

    [HideInInspector]
    public long score = 0;

    [HideInInspector]
    public int comboCount = 0;

    [HideInInspector]
    public ComboPopUp comboScript;

    [HideInInspector]
    public int moves = 0;

    [HideInInspector]
    public int retryCount = 0;

    [HideInInspector]
    public int penguinMatchCount = 0;

    [HideInInspector]
    public bool checkedPossibleMove = false;

    [HideInInspector]
    public bool isCheckingPossibleMoves = false;

    [HideInInspector]
    public BoardLayout boardLayout;

    [HideInInspector]
    public int movesForSpiralSnow;

    [HideInInspector]
    public int movesForTimeBomb;

    [HideInInspector]
    public int movesForMystery;

    [HideInInspector]
    public int movesForChameleon;

    [HideInInspector]
    public bool playerMoved;

    [HideInInspector]
    public int[] matchCount = new int[9];

    [HideInInspector]
    public bool canMove = true;

    /// <summary>
    /// Static so EquipItems can set them before a level; AllocateItems consumes each flag by
    /// clearing it once its item is placed.
    /// </summary>
    public static bool itemTimeOrMove;
    public static bool itemRainbow;
    public static bool itemBomb;
    public static bool itemLiner;

    /// <summary>
    /// Invoked by the EnabledFrogJump setter with the new value.
    /// </summary>
    public static Action<bool> onEnableFrogJump;

    #endregion
    #region Private Members

    /// <summary>
    /// Base points for a NormalPiece match, multiplied by comboCount: the third match in a chain
    /// earns 60 * 3 = 180 before cell bonuses.
    /// </summary>
    public int scorePerMatch = 60;
    /// <summary>
    /// Bonus added whenever a destroyed, matched or frog-landed cell has a BasicPanel with
    /// shadedDurability above -1.
    /// </summary>
    public int shadedPoint = 1060;

    public int simulatorSpecialMatchCondition = 999;

    /// <summary>
    /// Indexed [x, y]. Awake places y = 0 lowest on screen, and Reset and ToString treat y = HEIGHT
    /// - 1 as the first row.
    /// </summary>
    Board[,] boards;

    /// <summary>
    /// Assigned by MovePieces before it starts AnimateMove or SpawnNew, which read element 2
    /// (Bottom) to continue a fall.
    /// </summary>
    BoardDirection[] fallDirections;

    List<Board> suggestedBoards = new List<Board>();
    List<GameObject> suggestedPieces = new List<GameObject>();

    /// <summary>
    /// Scale of the hinted piece, captured when the hint is chosen and restored by ResetSuggest.
    /// </summary>
    private Vector3 pieceOriginalSize;
    private Vector3 pieceOriginalSizeFixed;

    /// <summary>
    /// Recomputed as (0, -Size) in each MovePieces call and passed to SpawnNew as its spawnPoint
    /// argument.
    /// </summary>
    private Vector3 gravityVector = new Vector3();

    private int simulatorSpecialMatchCount = 0;

    /// <summary>
    /// Keyed by the runtime class name of each piece and panel definition component. Dictionary.Add
    /// throws on a repeated key, so two definitions of the same class make Awake fail.
    /// </summary>
    private Dictionary<string, MonoBehaviour> typeDict = new Dictionary<string, MonoBehaviour>();

    /// <summary>
    /// Starts at NULL, which ReadyGame and StartGame accept as well as PENDING.
    /// </summary>
    private JMF_GAMESTATE state = JMF_GAMESTATE.NULL;

    /// <summary>
    /// Maps the first cell of each conveyor chain to the cells of that chain in travel order, as
    /// built by UpdateConveyorsDict and consumed by MoveConveyor.
    /// </summary>
    private Dictionary<Board, List<Board>> conveyors = new Dictionary<Board, List<Board>>();

    /// <summary>
    /// Cell of the frog chosen by the first click, read by JumpFrog. isJumpingFrog blocks further
    /// clicks until the jump tween completes.
    /// </summary>
    private Board frogBoard = null;
    private bool isJumpingFrog = false;

    private Data.Level currentLevel;

    /// <summary>
    /// Guard so only one CoDropAndMatch loop runs. It is cleared when the loop exits, and also by
    /// EndGame, ReadyGame and OnDisable, where the loop cannot clear it itself.
    /// </summary>
    private bool enabledPump;
    private bool enabledFrogJump;

    /// <summary>
    /// Colour slots allowed in the current level, computed by GetColorIndices; GetRandomType draws
    /// from this list.
    /// </summary>
    private List<int> colorIndices = new List<int>();

    #endregion








    #region Properties
    /// <summary>
    /// Six colours give HARD, five NORMAL, anything fewer EASY. After more than ten straight
    /// failures GetColorIndices drops two colours, so a six-colour level falls to four and reads as
    /// EASY.
    /// </summary>
    public JMF_DIFFICULT Difficult { get { return colorIndices.Count == 6 ? JMF_DIFFICULT.HARD : colorIndices.Count == 5 ? JMF_DIFFICULT.NORMAL : JMF_DIFFICULT.EASY; } }
    /// <summary>
    /// Cell spacing in world units, chosen from the camera aspect on every read: a 9:16 portrait
    /// screen (aspect 0.5625) gives 1.47, a wider one above 0.7 gives 1.15.
    /// </summary>
    public float Size { get { return Camera.main.aspect > 0.7f ? 1.15f : 1.47f; } }
    public JMF_GAMESTATE State
    {
        get
        {
            return state;
        }
        set
        {
            // Setting the state it already holds only logs a warning and changes nothing.
            if (state == value)
            {
                Debug.LogWarning("State Already Set : " + state);
            }
            else
            {
                Debug.Log("State : " + state + " -> " + value);
                state = value;
            }
        }
    }

    /// <summary>
    /// True only when no cell is waiting to refill, falling or awaiting a match check. The click
    /// handlers use it to ignore input while the board moves.
    /// </summary>
    public bool IsStable
    {
        get
        {
            for (int y = 0; y < HEIGHT; y++)
            {
                for (int x = 0; x < WIDTH; x++)
                {
                    if (this[x, y].isBeingDelayed || this[x, y].isFalling || this[x, y].isActive) return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The one piece currently pulsing as a hint and its looping tween; ResetSuggest kills the
    /// tween and restores the scale.
    /// </summary>
    private Tweener tweener;
    private GameObject tweenGo;

    /// <summary>
    /// Turning frog targeting on disables swaps through canMove, and turning it off re-enables
    /// them, before listeners are notified.
    /// </summary>
    public bool EnabledFrogJump
    {
        get
        {
            return enabledFrogJump;
        }
        set
        {
            enabledFrogJump = value;
            canMove = !enabledFrogJump;
            if (onEnableFrogJump != null)
                onEnableFrogJump(enabledFrogJump);
        }
    }

    /// <summary>
    /// Set by ExplodeTimeBomb during stable processing and read by ProcessForceGameOver;
    /// ContinueGame and Reset clear it. EscapedPenguin follows the same path through JumpPenguins.
    /// </summary>
    public bool ExplodedBomb { get; private set; }
    public bool EscapedPenguin { get; private set; }

    /// <summary>
    /// When true, ExplodeTimeBomb and JumpPenguins return immediately and keep their previous
    /// results; Reset sets it back to false.
    /// </summary>
    public static bool SkipStableTime { get; set; }

    /// <summary>
    /// Enumerating a C# two-dimensional array visits the last index fastest, so foreach over this
    /// yields (0,0), (0,1) … (0,8), (1,0) and so on.
    /// </summary>
    public IEnumerable Boards { get { return boards; } }
    public Board this[Point pt] { get { return boards[pt.X, pt.Y]; } }
    public Board this[int x, int y] { get { return boards[x, y]; } }
    /// <summary>
    /// Maps a flat index to a cell: index 10 gives x = 10 % 9 = 1 and y = 10 / 9 = 1. GetExistType
    /// draws indices 0 to 80 for this.
    /// </summary>
    public Board this[int index] { get { return boards[index % WIDTH, index / HEIGHT]; } }

    /// <summary>
    /// Static, so it reads the instance through JMFUtils.GM; a shadedDurability of -1 marks a cell
    /// without shade.
    /// </summary>
    public static int ShadedCount
    {
        get
        {
            int result = 0;
            for (int i = 0; i < WIDTH; i++)
            {
                for (int j = 0; j < HEIGHT; j++)
                {
                    if (JMFUtils.GM[i, j].panel.shadedDurability > -1)
                    {
                        result++;
                    }
                }
            }
            return result;
        }
    }
    #endregion
    #region Monobehaviour
    private void Awake()
    {
        Debugger.Assert(bound != null);
        Debugger.Assert(boundShadow != null);

        // Registered first so that code reached through the constructors and resets below can
        // already find this instance through JMFUtils.GM.
        JMFUtils.GM = this;
        JMFUtils.WC = GetComponent<WinningConditions>();
        boardLayout = GetComponent<BoardLayout>();

        pieceTypes = pieceManager.GetComponents<PieceDefinition>();
        panelTypes = panelManager.GetComponents<PanelDefinition>();

        // Must run before the GetPieceType call in the cell loop, because GetPieceType asserts
        // that typeDict already holds the type.
        InitTypes();

        boards = new Board[WIDTH, HEIGHT];

        boxPadding = 1f - (paddingPercentage / 100f);


        for (int i = 0; i < HEIGHT; i++)
        {
            for (int j = 0; j < WIDTH; j++)
            {
                // Centres the grid on the origin: column 0 sits at -4 and column 8 at +4, then
                // everything is scaled by Size, so with Size 1.47 the edges are at ±5.88.
                Vector3 p = new Vector3(j - 4.5f + .5f, i - 4.5f + .5f, 0) ;
                boards[j, i] = new Board(this, new Point(j, i), p * Size);

                // Every cell starts with no panel type and a slot-0 NormalPiece until Reset loads
                // a real layout.
                this[j, i].ResetPanel(null, 0, 0, null);
                this[j, i].ResetPiece(GetPieceType<NormalPiece>(), 0);
            }
        }

        // Neighbour links need every Board to exist, so they are made in a second pass after the
        // grid is filled.
        foreach (Board b in boards)
        {
            b.InitNeighbourReferences();
        }
    }

    private void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so re-enabling the component
        // does not register the handlers twice.
        JMFRelay.dlgOnPieceClick += OnClickPiece;
        JMFRelay.dlgOnPanelClick += OnClickPanel;

        JMFRelay.dlgOnChangeRemainYetiHealth += OnChangeRemainYetiHealth;

        Frog.onChangeEatingCount += OnChangeEatingCount;
    }

    private void OnDisable()
    {
        JMFRelay.dlgOnPieceClick -= OnClickPiece;
        JMFRelay.dlgOnPanelClick -= OnClickPanel;

        JMFRelay.dlgOnChangeRemainYetiHealth -= OnChangeRemainYetiHealth;

        Frog.onChangeEatingCount -= OnChangeEatingCount;

        // Lets a later StartGame or ContinueGame start a fresh drop-and-match loop.
        enabledPump = false;
    }
    #endregion Monobehaviour
    #region Game Methods


    public void Reset(Data.Level level)
    {
        int bIdx = 0;
        currentLevel = level;
        // Computed before the cell loop, because GetRandomType draws from colorIndices there.
        colorIndices = GetColorIndices();

        simulatorSpecialMatchCount = 0;

        // Any Yeti from the previous level is sent back before the new layout is built.
        if (Yeti.Current != null) Yeti.Current.Recycle();

        List<Point> borders = new List<Point>();


        // Portal panel definitions hold their own state, so each one found among panelTypes is
        // reset before the cells are reassigned.
        for (int ix = 0; ix < panelTypes.Length; ix++)
        {
            PortalA pa = panelTypes[ix] as PortalA;
            if (pa != null) pa.Reset();
        }

        // The layout arrays are read with one running index from the top row (y = 8) downward and
        // left to right, so layout index 0 is cell (0,8) and index 9 is cell (0,7).
        for (int y = HEIGHT - 1; y >= 0; y--)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                PanelDefinition panelType = panelTypes[boardLayout.panelArray[bIdx]];

                // Strength is stored one lower than in the layout, and the panel definition
                // converts the raw layout info for the cell.
                this[x, y].ResetPanel(panelType, boardLayout.pStrength[bIdx] - 1, boardLayout.shaded[bIdx], panelType.ConvertToPanelInfo( boardLayout.panelInfos[bIdx] ) );
                this[x, y].ResetPiece(GetPieceType<NormalPiece>(), GetRandomType());

                // Cells collected here form the outline that bound and boundShadow draw around the
                // playable area.
                if (boardLayout.panelArray[bIdx] != Data.Level.EMPTY_PANEL && boardLayout.panelArray[bIdx] != 21) borders.Add(new Point(x, y));
                bIdx++;
            }
        }

        bound.blockScale = Size;
        bound.SetBlockPositions(borders.ToArray());
        boundShadow.blockScale = Size;
        boundShadow.SetBlockPositions(borders.ToArray());

        // The level's special pieces are placed by the layout after every cell has a random normal
        // piece.
        boardLayout.SetupGamePieces();


        foreach (Board b in boards)
        {
            // init runs only after panels, pieces and layout pieces are all set.
            b.init();
        }

        score = 0;
        moves = 0;
        comboCount = 0;
        // Swaps stay disabled until StartGame or a stable board re-enables them.
        canMove = false;

        playerMoved = false;
        ExplodedBomb = false;
        EscapedPenguin = false;
        SkipStableTime = false;

        penguinMatchCount = 0;

        checkedPossibleMove = false;
        isCheckingPossibleMoves = false;
        SpiralSnowPiece.DestroyedThisTurn = false;

        suggestedPieces.Clear();
        suggestedBoards.Clear();

        Frog.EatingCount = 0;

        for (int i = 0; i < matchCount.Length; i++)
        {
            matchCount[i] = 0;
        }

        // Conveyor chains depend on the panels just loaded, so they are rebuilt on every Reset.
        UpdateConveyorsDict();

        // PENDING is one of the two states in which ReadyGame runs board start-up and StartGame
        // starts the loop.
        State = JMF_GAMESTATE.PENDING;
    }

    /// <summary>
    /// Builds the conveyor chains in three passes: register each START cell as a chain head, follow
    /// GetNext from each head to the end of its chain, then turn any conveyor cell not yet reached
    /// into its own chain. That last case covers closed loops with no START.
    /// </summary>
    private void UpdateConveyorsDict()
    {
        conveyors.Clear();

        List<Board> visited = new List<Board>();

        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                BoardPanel panel = this[x, y].panel;

                if ((panel.pnd is ConveyorPanel) == false) continue;

                // Only cells of type START seed chains in the first pass.
                if ((panel.pnd as ConveyorPanel).GetType(panel) == ConveyorPanel.TYPE.START)
                {
                    List<Board> list = new List<Board>();
                    list.Add(this[x, y]);
                    visited.Add(this[x, y]);

                    conveyors.Add(this[x, y], list);
                }
            }
        }

        // Cells reached here are added to visited, so the loop pass below will not start a second
        // chain on them.
        foreach (Board key in conveyors.Keys)
        {
            List<Board> list = conveyors[key];
            Board board = (list[0].panel.pnd as ConveyorPanel).GetNext(list[0]);

            while (board != null)
            {
                list.Add(board);
                visited.Add(board);
                board = (board.panel.pnd as ConveyorPanel).GetNext(board);
            }
        }

        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                // Cells already placed in a chain are skipped, so each conveyor cell belongs to
                // exactly one chain.
                if (visited.Contains(this[x, y])) continue;

                if ((this[x, y].panel.pnd is ConveyorPanel) == false) continue;

                List<Board> list = new List<Board>();
                list.Add(this[x, y]);
                visited.Add(this[x, y]);
                conveyors.Add(this[x, y], list);

                Board board = (this[x, y].panel.pnd as ConveyorPanel).GetNext(this[x, y]);

                while (board != null)
                {
                    // Stops when the walk comes back to a visited cell, so a closed loop is listed
                    // once and does not cycle forever.
                    if (visited.Contains(board)) break;

                    list.Add(board);
                    visited.Add(board);

                    board = (board.panel.pnd as ConveyorPanel).GetNext(board);
                }
            }
        }
    }

    /// <summary>
    /// Looks definitions up by class name in typeDict, which InitTypes fills. A type that was not
    /// registered fails the assert, and the indexer then throws KeyNotFoundException.
    /// </summary>
    public PanelDefinition GetPanelType<T>() where T : PanelDefinition
    {
        Type t = typeof(T);
        Debugger.Assert(typeDict.ContainsKey(t.Name));
        return typeDict[t.Name] as PanelDefinition;
    }

    public T GetPieceType<T>() where T : PieceDefinition
    {
        Type t = typeof(T);
        Debugger.Assert(typeDict.ContainsKey(t.Name));
        return typeDict[t.Name] as T;
    }

    public static void EquipItems(bool _liner, bool _bomb, bool _rainbow, bool _timeOrMove)
    {
        itemLiner = _liner;
        itemBomb = _bomb;
        itemRainbow = _rainbow;
        itemTimeOrMove = _timeOrMove;
    }

    /// <summary>
    /// Called after any board change: it forces SuggestPiece to re-examine the board and stops the
    /// current hint pulse.
    /// </summary>
    public void OnBoardChange()
    {
        checkedPossibleMove = false;
        ResetSuggest();
    }

    public void IncreaseCombo()
    {
        comboCount++;

        // The sound name is capped at ten, so combos 10, 11 and 12 all play "combo10".
        string comboName = "combo" + Mathf.Min(comboCount, 10);

        BMSoundHelper.Play(comboName, false, 1f);


        JMFRelay.onCombo(comboCount);
    }

    public void IncreaseScore(int num, Point pt, int colorIndex)
    {
        // The Point overload places the popup at the cell's local position.
        IncreaseScore(num, this[pt].localPos, colorIndex);
    }
    public void IncreaseScore(int num, Vector3 pos, int colorIndex)
    {
        score += num;

        // Pulls the popup toward the camera so it draws above pieces.
        pos.z = -10f;


        // Popups come from the pool parented to this transform, which is why the position is set
        // in local space.
        BlockPoint item = BMPool.GetItem<BlockPoint>("BlockPoint", transform);
        item.transform.localPosition = pos;
        item.ShowPoint(colorIndex, num);
        JMFRelay.onChangeScore(score);
    }

    public void DestroyInTime(int x, int y, float delay, bool withPower = true)
    {
        DestroyInTime(this[x, y], delay, withPower);
    }
    public void DestroyInTime(Point pt, float delay, bool withPower = true)
    {
        DestroyInTime(this[pt], delay, withPower);
    }
    public void DestroyInTime(Board _board, float delay, bool withPower = true)
    {
        StartCoroutine(CoDestroyInTime(_board, delay, withPower));
    }
    public void DestroyInTime(GamePiece gp, float delay, bool withPower = true)
    {
        StartCoroutine(CoDestroyInTime(gp.master, delay, withPower));
    }

    /// <summary>
    /// Scores and destroys one cell after an optional delay. The score is computed before waiting,
    /// from the piece and panel as they were when the call was made, and an immortal piece cancels
    /// the whole destroy. Afterwards checkedPossibleMove is cleared so the next loop iteration
    /// looks for moves again.
    /// </summary>
    private IEnumerator CoDestroyInTime(Board _board, float delay, bool withPower = true)
    {
        Debugger.Assert(_board != null, "GameManager.CoDestroyInTime : Board is null.");

        int _score = 0;
        // Slot 6 is used for popups that have no piece colour, such as panel-only scores.
        int colorIndex = 6;

        if (_board.isFilled)
        {
            // The piece definition's hit reaction runs even when the immortality check below then
            // cancels the destroy.
            _board.pd.OnHit(_board);
        }

        if (_board.isFilled
            && _board.pd.isDestructible)
        {
            // An immortal piece, such as one just converted by ConvertMysteryAfterDestroyed, stops
            // the coroutine here: no panel damage, no destroy and no score.
            if (_board.piece.IsImmortal == true)
            {
                yield break;
            }

            colorIndex = _board.piece.slotNum;
            _score = _board.pd.scorePerCube;

            if (!(_board.pd is SpiralSnowPiece || _board.pd is GhostPiece))
            {
                SpecialEffect effect = BMPool.GetItem<SpecialEffect>("SpecialEffect", null);
                effect.ShowEffectBlock(_board.position, 0f, 0f);
            }
            
            // Marking the bomb lets ExplodeTimeBomb and ShowTimeBombExplode ignore a bomb that is
            // already being destroyed.
            if (_board.pd is TimeBombPiece)
            {
                _board.piece.thisPiece.GetComponent<TimeBomb>().MarkedForDestroy = true;
            }
        }

        // Cell score plus piece score plus, for a shaded BasicPanel, shadedPoint: a piece worth 20
        // on a shaded cell worth 0 gives 20 + 0 + 1060 = 1080.
        _score += _board.panel.pnd.scorePerCell;

        if (_board.panel.pnd is BasicPanel && _board.panel.shadedDurability > -1)
        {
            _score += shadedPoint;
        }

        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        if (withPower)
        {
            _board.destroyBox();
        }
        else
        {
            _board.DestroyWithNoPower();
        }

        if (_score > 0)
            IncreaseScore(_score, _board.PT, colorIndex);

        checkedPossibleMove = false;
        isCheckingPossibleMoves = false;
    }

    public void DestroyInTimeMarked(GamePiece gp, float delay)
    {
        Debugger.Assert(gp != null, "GameManager.DestroyInTimeMarked : GamePiece is null.");

        DestroyInTimeMarked(gp.master.PT, delay);
    }
    public void DestroyInTimeMarked(Board _board, float delay)
    {
        Debugger.Assert(_board != null, "GameManager.DestroyInTimeMarked : Board is null.");

        DestroyInTimeMarked(_board.PT, delay);
    }
    /// <summary>
    /// All overloads end here, keyed by cell position.
    /// </summary>
    public void DestroyInTimeMarked(Point pt, float delay)
    {
        StartCoroutine(CoDestroyInTimeMarked(pt, delay));
    }
    /// <summary>
    /// Destroys the piece at a cell after a delay, at most once per piece. The piece is flagged
    /// markedForDestroy and its tracker disabled before the wait, so a second call returns early
    /// and DraggedFromHere rejects dragging it.
    /// </summary>
    private IEnumerator CoDestroyInTimeMarked(Point pt, float delay)
    {
        // An empty cell only has its falling flag cleared.
        if (this[pt].isFilled == false)
        {
            this[pt].isFalling = false;
            yield break;
        }

        GamePiece piece = this[pt].piece;

        if (piece.markedForDestroy)
        {
            yield break;
        }

        if (this[pt].isFilled)
        {
            this[pt].pd.OnHit(this[pt]);
        }

        piece.markedForDestroy = true;
        piece.thisPiece.GetComponent<PieceTracker>().enabled = false;

        int _score = 0;
        int colorIndex = 6;

        // The score is taken before the wait from the piece's current master cell.
        if (piece.master.isFilled
            && piece.pd.isDestructible)
        {
            _score = piece.pd.scorePerCube;
            colorIndex = piece.slotNum;
        }

        _score += piece.master.panel.pnd.scorePerCell;

        if (piece.master.panel.pnd is BasicPanel && piece.master.panel.shadedDurability > -1)
        {
            _score += shadedPoint;
        }

        yield return new WaitForSeconds(delay);

        // Destroys through the piece's master at the time the wait ends, so a piece that moved in
        // the meantime is destroyed where it is then.
        piece.master.destroyMarked();

        if (_score > 0)
            IncreaseScore(_score, pt, colorIndex);
    }

    public void BeImmortalPieceForWhile(Point pt, float duration)
    {
        StartCoroutine(CoBeImmortalPieceForWhile(pt, duration));
    }
    /// <summary>
    /// Keeps a reference to the piece itself, so the flags are restored on that piece even if it
    /// moves during the wait. An empty cell does nothing. With isActive false, Match skips the cell
    /// while the piece is immortal.
    /// </summary>
    private IEnumerator CoBeImmortalPieceForWhile(Point pt, float duration)
    {
        GamePiece refPiece = null;

        if (this[pt].isFilled)
        {
            refPiece = this[pt].piece;
            refPiece.IsImmortal = true;
            refPiece.master.isActive = false;

            yield return new WaitForSeconds(duration);

            refPiece.IsImmortal = false;
            refPiece.master.isActive = true;
        }
    }

    public void BeImmortalPanelForWhile(Point pt, float duration)
    {
        StartCoroutine(CoBeImmortalPanelForWhile(pt, duration));
    }
    /// <summary>
    /// Acts on whatever panel is at the cell both times; this reaches CoDestroyInTime only through
    /// the panel's own IsImmortal handling, which is not in this class.
    /// </summary>
    private IEnumerator CoBeImmortalPanelForWhile(Point pt, float duration)
    {
        this[pt].panel.IsImmortal = true;

        yield return new WaitForSeconds(duration);

        this[pt].panel.IsImmortal = false;
    }

    public void MergePieces(Point ptA, Point ptB, bool both = false)
    {
        StartCoroutine(MergePiecesRoutine(this[ptA], this[ptB], both));
    }
    public void MergePieces(Board bdA, Board bdB, bool both = false)
    {
        StartCoroutine(MergePiecesRoutine(bdA, bdB, both));
    }
    /// <summary>
    /// Swaps the pieces of two cells and updates each piece's tracker position. Both cells stay
    /// flagged as falling for gemSwitchSpeed seconds so Match, SuggestPiece and IsStable treat them
    /// as busy. Unlike SwitchPositions it checks for no match and does not count a move; only bd2
    /// is tweened unless both is true.
    /// </summary>
    private IEnumerator MergePiecesRoutine(Board bd1, Board bd2, bool both)
    {
        bd1.isFalling = true;
        bd2.isFalling = true;

        GamePiece holder = bd1.piece;
        bd1.piece = bd2.piece;
        bd2.piece = holder;

        bd1.piece.thisPiece.GetComponent<PieceTracker>().PT = bd1.PT;
        bd2.piece.thisPiece.GetComponent<PieceTracker>().PT = bd2.PT;

        if (both)
            bd1.applyTweening(gemSwitchSpeed);

        bd2.applyTweening(gemSwitchSpeed);

        yield return new WaitForSeconds(gemSwitchSpeed);

        bd1.isFalling = false;
        bd2.isFalling = false;
    }

    public void SplashFromHere(Point pt)
    {
        // Applies splash damage to every neighbour reference the cell holds, with the cell itself
        // not included.
        foreach (Board c in this[pt].allNeighbourBoards)
        {
            c.SplashDamage();
        }
    }

    /// <summary>
    /// Shuffles when SuggestPiece finds no move. The SHUFFLE state makes the loop skip Match and
    /// Drop while every cell is re-rolled ten times 0.05 s apart, about half a second, and the last
    /// roll is the board that stays. OnBoardChange then clears checkedPossibleMove, so the next
    /// SuggestPiece checks the new board and shuffles again if it still has no move.
    /// </summary>
    IEnumerator ResetBoard()
    {
        canMove = false;
        State = JMF_GAMESTATE.SHUFFLE;

        JMFRelay.onNoMoreMoves();

        for (int i = 0; i < 10; i++)
        {
            for (int y = 0; y < HEIGHT; y++)
            {
                for (int x = 0; x < WIDTH; x++)
                {
                    this[x, y].Reset(GetPieceType<NormalPiece>(), GetRandomType());
                }
            }

            yield return new WaitForSeconds(.05f);
        }
        OnBoardChange();

        JMFRelay.onFinishCombo(comboCount);
        JMFRelay.onBoardReset();

        // Stays set from the start of the check in SuggestPiece until here, which blocks new
        // checks during the shuffle.
        isCheckingPossibleMoves = false;

        // Returns to ACTIVE whatever the state was before the shuffle.
        State = JMF_GAMESTATE.ACTIVE;
        canMove = true;
    }
    /// <summary>
    /// Counts cells below pt (lower y) in the same column that need a new piece. The walk stops
    /// after the first panel that is not stealable, and that panel is still counted if it needs
    /// replacement. With ignoreTotalCount the first hit returns 1.
    /// </summary>
    public int CountUnfilled(Point pt, bool ignoreTotalCount)
    {
        int result = 0;

        for (int i = pt.Y - 1; i >= 0; i--)
        {
            if (this[pt.X, i].ReplacementNeeded() == true)
            {
                result++;
                if (ignoreTotalCount == true)
                    return result;
            }

            if (this[pt.X, i].panel.isStealable() == false)
                break;
        }

        return result;
    }
    /// <summary>
    /// Fall distance used by AnimateMove and SpawnNew. It returns 0 if pt's own panel is not
    /// stealable. Otherwise it walks down, adding one per cell needing replacement and subtracting
    /// one per crossed cell whose panel has no starting piece, and stops at a panel that blocks
    /// gravity or is not stealable. An empty cell without a starting piece nets 1 - 1 = 0, so the
    /// result can be zero or negative.
    /// </summary>
    public int CountBlockedUnfilled(Point pt, bool ignoreTotalCount)
    {
        int result = 0;

        if (this[pt].panel.isStealable() == false)
            return result;

        for (int i = pt.Y - 1; i >= 0; i--)
        {
            if (this[pt.X, i].ReplacementNeeded() == true)
            {
                result++;
                if (ignoreTotalCount && result > 0) return result;
            }

            if (this[pt.X, i].panel.AllowsGravity() == false || this[pt.X, i].panel.isStealable() == false)
                break;

            if (this[pt.X, i].panel.pnd.hasStartingPiece == false)
                result--;
        }

        return result;
    }
    /// <summary>
    /// Counts consecutive cells below pt that need replacement, stopping at the first that does
    /// not.
    /// </summary>
    public int EmptyBoxesBeyond(Point pt)
    {
        int result = 0;
        for (int i = pt.Y - 1; i >= 0; i--)
        {
            if (this[pt.X, i].ReplacementNeeded())
            {
                result++;
            }
            else
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Bookkeeping for one accepted move. playerMoved is set first because SpawnPenguin returns
    /// early without it.
    /// </summary>
    private void OnPlayerMove()
    {
        playerMoved = true;
        moves++;
        movesForSpiralSnow++;
        movesForTimeBomb++;
        movesForMystery++;
        movesForChameleon++;

        SpawnPenguin();

        JMFRelay.onPlayerMove();

        OnBoardChange();

        // With 20 allowed moves, after the third move listeners receive 20 - 3 = 17.
        if (JMFUtils.WC.isTimerGame == false)
            JMFRelay.onChangeRemainMove(JMFUtils.WC.allowedMoves - moves);
    }


    /// <summary>
    /// Turns a destroyed mystery cell into a random outcome picked by weight from the mystery
    /// probabilities of the WinningConditions component. The outcome can set a piece, a panel or
    /// both. index stays -1 for a random colour, and the special, spiral and SpecialFive cases
    /// force slot 0. A case outside 0 to 17, including the -1 "no pick" result, leaves both null
    /// and the cell unchanged.
    /// </summary>
    public void ConvertMysteryAfterDestroyed(Board _board)
    {
        Debugger.Assert(_board != null, "GameManager.ConvertMysteryAfterDestroyed : Board is null.");

        int durability = 0;

        int index = -1;

        PanelDefinition panel = null;

        PieceDefinition piece = null;

        int caseIdx = GetMysteryConversionCaseIdx();

        switch (caseIdx)
        {
            case 0:
                // Horizontal or vertical
                if (BMTool.Rand(0, 2) == 0)
                    piece = GetPieceType<HorizontalPiece>();
                else
                    piece = GetPieceType<VerticalPiece>();
                break;

            case 1:
                // Bomb
                piece = GetPieceType<BombPiece>();
                break;

            case 2:
                // Special
                piece = GetPieceType<SpecialFive>();
                index = 0;
                break;


            case 3:
                // Horizontal or vertical & Frost
                if (BMTool.Rand(0, 2) == 0)
                    piece = GetPieceType<HorizontalPiece>();
                else
                    piece = GetPieceType<VerticalPiece>();
                panel = GetPanelType<FrostPanel>();
                break;

            case 4:
                // Bomb & Frost
                piece = GetPieceType<BombPiece>();
                panel = GetPanelType<FrostPanel>();
                break;

            case 5:
                // Special & Frost
                piece = GetPieceType<SpecialFive>();
                panel = GetPanelType<FrostPanel>();
                index = 0;
                break;


            // Cases 6 to 10 give a snow panel with durability 0 to 4.
            case 6:
                panel = GetPanelType<SnowPanel>();
                durability = 0;
                break;

            case 7:
                panel = GetPanelType<SnowPanel>();
                durability = 1;
                break;

            case 8:
                panel = GetPanelType<SnowPanel>();
                durability = 2;
                break;

            case 9:
                panel = GetPanelType<SnowPanel>();
                durability = 3;
                break;

            case 10:
                panel = GetPanelType<SnowPanel>();
                durability = 4;
                break;


            case 11:
                // Snowman
                panel = GetPanelType<SnowmanPanel>();
                break;

            case 12:
                // Factory
                panel = GetPanelType<FactoryPanel>();
                break;

            case 13:
                // Penguin
                piece = GetPieceType<PenguinPiece>();
                break;

            case 14:
                // SpiralSnow
                piece = GetPieceType<SpiralSnowPiece>();
                index = 0;
                break;

            case 15:
                // TimeBomb
                piece = GetPieceType<TimeBombPiece>();
                break;

            case 16:
                // Chameleon
                piece = GetPieceType<ChameleonPiece>();
                break;

            case 17:
                // Cage
                piece = GetPieceType<NormalPiece>();
                panel = GetPanelType<CagePanel>();
                break;
        }

        // Only cases that did not fix a slot get a random colour.
        if (index == -1)
            index = GetRandomType();

        if (piece != null)
        {
            _board.convertToSpecial(piece, index);
            // The new piece and panel are flagged immortal for 0.3 s, which CoDestroyInTime
            // checks, so the explosion that revealed them does not remove them at once.
            BeImmortalPieceForWhile(_board.PT, 0.3f);
        }

        if (panel != null)
        {
            _board.panel.setType(panel, durability);
            // Listeners are told about the panel change because shaded-cell counts may have
            // changed.
            JMFRelay.onChangeRemainShade();

            BeImmortalPanelForWhile(_board.PT, 0.3f);
        }
    }

    /// <summary>
    /// Panel types are registered before piece types. A class name appearing twice, in either
    /// group, makes Dictionary.Add throw.
    /// </summary>
    void InitTypes()
    {
        for (int i = 0; i < panelTypes.Length; i++)
        {
            typeDict.Add(panelTypes[i].GetType().Name, panelTypes[i]);
        }
        for (int i = 0; i < pieceTypes.Length; i++)
        {
            typeDict.Add(pieceTypes[i].GetType().Name, pieceTypes[i]);
        }
    }

    /// <summary>
    /// Weighted pick over the mystery probabilities. With weights [2, 0, 3] the sum is 5; a roll of
    /// 2 fails at i = 0 (acc 2) and i = 1 (acc still 2) and returns 2 at acc 5. A zero weight never
    /// raises acc, so its index is never returned, and -1 comes back only for a roll at or above
    /// the sum.
    /// </summary>
    private int GetMysteryConversionCaseIdx()
    {
        int sum = 0;
        int[] ary = JMFUtils.WC.mysteryPieceConvertProbability;
        foreach (int v in ary)
        {
            sum += v;
        }

        int prob = BMTool.Rand(0, sum);
        int acc = 0;
        for (int i = 0; i < ary.Length; i++)
        {
            acc += ary[i];

            if (prob < acc)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// The main game loop. A second call returns at once while the first is running. Each iteration
    /// waits, then in ACTIVE or FINALIZING matches runs, refills holes and checks for moves in that
    /// order; PAUSE, SHUFFLE and PENDING do nothing. When EndGame stops all coroutines, execution
    /// never reaches the flag reset at the end.
    /// </summary>
    IEnumerator CoDropAndMatch()
    {
        if (enabledPump) yield break;
        enabledPump = true;

        while (State != JMF_GAMESTATE.OVER)
        {
            yield return new WaitForSeconds(matchCheckSpeed);

            switch (State)
            {
                case JMF_GAMESTATE.ACTIVE:
                case JMF_GAMESTATE.FINALIZING:

                    Match();
                    Drop();
                    SuggestPiece();
                    break;

                case JMF_GAMESTATE.SHUFFLE:
                    break;
            }
        }

        enabledPump = false;
    }

    /// <summary>
    /// Scans column by column and starts a refill for every non-empty-panel cell that needs one.
    /// </summary>
    private void Drop()
    {
        for (int x = 0; x < WIDTH; x++)
        {
            for (int y = 0; y < HEIGHT; y++)
            {
                if (this[x, y].panel.pnd is EmptyPanel) continue;
                Drop(this[x, y].PT);
            }
        }
    }

    /// <summary>
    /// Resolves runs for every piece type created by a match, from the last definition to the
    /// first, so higher-index types claim a run before lower ones. Cells whose run touches an
    /// unstable neighbourhood are deferred and stay active for the next iteration. In the pass for
    /// index 0 every other cell visited loses isActive, so it is not checked again until something
    /// reactivates it.
    /// </summary>
    private void Match()
    {
        List<Board> deferredBoards = new List<Board>();
        for (int matchIndx = pieceTypes.Length - 1; matchIndx >= 0; matchIndx--)
        {
            if (pieceTypes[matchIndx].createdByMatch == false) continue;
            for (int y = 0; y < HEIGHT; y++)
            {
                for (int x = 0; x < WIDTH; x++)
                {
                    // Only cells flagged active, by landing, swapping or converting, are checked
                    // for runs.
                    if (this[x, y].isActive == false)
                        continue;
                    if (deferredBoards.Contains(this[x, y]))
                        continue;
                    if (this[x, y].CanBeMatched == true)
                    {
                        List<Board> boardsX = GetMatchedRow(x, y);
                        List<Board> boardsY = GetMatchedCol(x, y);

                        if (MustBeDeferred(x, y, boardsX, boardsY))
                        {
                            deferredBoards.Add(this[x, y]);
                        }
                        else
                        {
                            Match(matchIndx, this[x, y], boardsX, boardsY);
                        }
                    }
                    if (matchIndx == 0 && !deferredBoards.Contains(this[x, y]))
                    {
                        this[x, y].isActive = false;
                    }

                }
            }
        }
    }

    /// <summary>
    /// Collects same-slot matchable cells to the left and right of (x, y), excluding the cell
    /// itself, ordered left to right. Fewer than two gives an empty list, so a three-in-a-row
    /// returns two cells and a pair returns none.
    /// </summary>
    private List<Board> GetMatchedRow(int x, int y)
    {
        List<Board> pieces = new List<Board>();
        int chosenType = this[x, y].piece.slotNum;

        foreach (Board i in this[x, y].GetAllBoardInDirection(BoardDirection.Left))
        {
            if (i.CanBeMatched == false)
                break;

            if (i.piece.slotNum != chosenType)
                break;

            // Inserting at the front keeps the left-hand cells in left-to-right order.
            pieces.Insert(0, i);
        }
        foreach (Board i in this[x, y].GetAllBoardInDirection(BoardDirection.Right))
        {
            if (i.CanBeMatched == false)
                break;

            if (i.piece.slotNum != chosenType)
                break;

            pieces.Add(i);
        }
        if (pieces.Count < 2)
        {
            pieces.Clear();
        }
        return pieces;
    }

    /// <summary>
    /// Same as GetMatchedRow along the column: cells in the Top direction are inserted at the
    /// front, Bottom cells appended, and fewer than two clears the list.
    /// </summary>
    private List<Board> GetMatchedCol(int x, int y)
    {
        List<Board> pieces = new List<Board>();
        int chosenType = this[x, y].piece.slotNum;

        foreach (Board i in this[x, y].GetAllBoardInDirection(BoardDirection.Top))
        {
            if (i.CanBeMatched == false)
                break;

            if (i.piece.slotNum != chosenType)
                break;

            pieces.Insert(0, i);
        }
        foreach (Board i in this[x, y].GetAllBoardInDirection(BoardDirection.Bottom))
        {
            if (i.CanBeMatched == false)
                break;

            if (i.piece.slotNum != chosenType)
                break;

            pieces.Add(i);
        }
        if (pieces.Count < 2)
        {
            pieces.Clear();
        }

        return pieces;
    }
    /// <summary>
    /// A run is deferred if the seed cell or any cell in its row or column run reports an unstable
    /// neighbourhood.
    /// </summary>
    private bool MustBeDeferred(int x, int y, List<Board> row, List<Board> col)
    {
        Debugger.Assert(row != null, "GameManager.MustBeDeferred : Rol List is null.");
        Debugger.Assert(col != null, "GameManager.MustBeDeferred : Col List is null.");

        if (this[x, y].IsNeighborStable == false)
        {
            return true;
        }

        foreach (Board bd in row)
        {
            if (bd.IsNeighborStable == false)
            {
                return true;
            }
        }
        foreach (Board bd in col)
        {
            if (bd.IsNeighborStable == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Applies one match for piece type checkNum. MatchConditions gets the seed by ref and decides
    /// whether the runs qualify. The seed's colour, cell score and previous definition are captured
    /// before that call, so they describe the original cell even if the seed changes. On success
    /// every cell in both runs is scored, shown breaking and destroyed, the caller's lists are
    /// cleared, and splash damage spreads from the seed and each destroyed cell.
    /// </summary>
    public void Match(int checkNum, Board bd, List<Board> linkedCubesX, List<Board> linkedCubesY)
    {
        Debugger.Assert(linkedCubesX != null, "GameManager.Match : X List is null.");
        Debugger.Assert(linkedCubesY != null, "GameManager.Match : Y List is null.");

        Board seed = bd;
        int colorIndex = seed.piece.slotNum;
        int _score = seed.panel.pnd.scorePerCell;
        PieceDefinition prePd = seed.pd;

        if (seed.panel.pnd is BasicPanel && seed.panel.shadedDurability > -1)
        {
            _score += shadedPoint;
        }

        if (pieceTypes[checkNum].MatchConditions(ref seed, linkedCubesX, linkedCubesY))
        {
            PieceDefinition pd = pieceTypes[checkNum];

            BMSoundHelper.Play("3m", false, 1f);
            IncreaseCombo();

            int earnedScore = 0;

            // Score example for a second match in a chain (comboCount 2) made of NormalPiece on a
            // shaded BasicPanel with scorePerCell c: 60 * 2 + c + 1060.
            if (pd is NormalPiece)
            {
                earnedScore = scorePerMatch * comboCount;
            }
            else
            {
                earnedScore = pd.createScore * comboCount;
            }

            // A time bomb or mystery piece at the seed adds its own per-piece score.
            if (prePd is TimeBombPiece)
                earnedScore += prePd.scorePerCube;
            if (prePd is MysteryPiece)
                earnedScore += prePd.scorePerCube;

            earnedScore += _score;

            IncreaseScore(earnedScore, bd.PT, colorIndex);


            List<Point> boardsX = new List<Point>();

            foreach (Board b in linkedCubesX)
            {
                earnedScore = b.panel.pnd.scorePerCell;

                if (b.panel.pnd is BasicPanel && b.panel.shadedDurability > -1)
                {
                    earnedScore += shadedPoint;
                }

                // Run cells pay their per-piece score only for destructible pieces that are
                // neither special nor NormalPiece.
                if (b.isFilled && b.pd.isDestructible && b.pd.isSpecial == false && (b.pd is NormalPiece) == false)
                {
                    earnedScore += b.piece.pd.scorePerCube;
                }

                if (earnedScore > 0)
                    IncreaseScore(earnedScore, b.PT, 6);


                BlockCrash crash = BMPool.GetItem<BlockCrash>("BlockCrash", null);
                crash.transform.position = b.position;
                // The crash effect takes the colour before destroyBox removes the piece.
                crash.Play(b.piece.slotNum);
                b.destroyBox();

                boardsX.Add(b.PT);
            }

            List<Point> boardsY = new List<Point>();

            foreach (Board b in linkedCubesY)
            {
                earnedScore = b.panel.pnd.scorePerCell;

                if (b.panel.pnd is BasicPanel && b.panel.shadedDurability > -1)
                {
                    earnedScore += shadedPoint;
                }

                if (b.isFilled && b.pd.isDestructible && b.pd.isSpecial == false && (b.pd is NormalPiece) == false)
                {
                    earnedScore += b.pd.scorePerCube;
                }

                if (earnedScore > 0)
                    IncreaseScore(earnedScore, b.PT, 6);


                BlockCrash crash = BMPool.GetItem<BlockCrash>("BlockCrash", null);
                crash.transform.position = b.position;
                crash.Play(b.piece.slotNum);
                b.destroyBox();

                boardsY.Add(b.PT);
            }


            // The lists belong to the caller, which sees them emptied after a successful match.
            linkedCubesX.Clear();
            linkedCubesY.Clear();

            SplashFromHere(bd.PT);

            for (int i = 0; i < boardsX.Count; i++)
            {
                SplashFromHere(boardsX[i]);
            }

            for (int i = 0; i < boardsY.Count; i++)
            {
                SplashFromHere(boardsY[i]);
            }

        }
    }

    /// <summary>
    /// Runs only when the board has not been checked since the last change and no check is in
    /// progress. Any busy cell (refilling, falling, active or marked for destroy) aborts and keeps
    /// swaps disabled until a later iteration finds the board settled. A settled board triggers
    /// OnBoardStabilize, then either a random hinted piece or a shuffle when no cell has a move.
    /// </summary>
    private void SuggestPiece()
    {
        if (checkedPossibleMove == false && isCheckingPossibleMoves == false)
        {
            isCheckingPossibleMoves = true;
            for (int y = 0; y < HEIGHT; y++)
            {
                for (int x = 0; x < WIDTH; x++)
                {
                    if (this[x, y].isBeingDelayed || this[x, y].isFalling || this[x, y].isActive || (this[x, y].isFilled && this[x, y].piece.markedForDestroy))
                    {
                        isCheckingPossibleMoves = false;
                        canMove = false;
                        return;
                    }
                }
            }

            // Set before OnBoardStabilize, so the stable-time effects run once per settled board.
            checkedPossibleMove = true;
            OnBoardStabilize();

            suggestedBoards.Clear();
            foreach (Board b in boards)
            {
                // A cell qualifies when its piece could make a match by moving to some orthogonal
                // neighbour.
                if (b.isFilled && b.panel.isSwitchable() && CheckNeighbourMatch(b))
                {
                    suggestedBoards.Add(b);
                }
            }

            if (suggestedBoards.Count == 0)
            {
                // isCheckingPossibleMoves stays true here until ResetBoard finishes.
                StartCoroutine(ResetBoard());
            }
            else
            {
                suggestedPieces.Clear();
                suggestedPieces.Add(suggestedBoards[UnityEngine.Random.Range(0, suggestedBoards.Count)].piece.thisPiece);
                pieceOriginalSize = suggestedPieces[0].transform.localScale;
                suggestedBoards.Clear();
                // Stopping by name works because the coroutine is started by name, so only one
                // hint loop runs.
                StopCoroutine("CoSuggestPiece");
                StartCoroutine("CoSuggestPiece");
                isCheckingPossibleMoves = false;
            }
        }
    }

    /// <summary>
    /// Treasure is collected on every settled board, but the rest only in ACTIVE; in other states
    /// canMove and playerMoved keep their values. A cleared mission goes straight to bonus time.
    /// Running out of moves or time runs the stable effects only after bonus time. Otherwise the
    /// effects run now and may force a game over.
    /// </summary>
    private void OnBoardStabilize()
    {
        JMFUtils.WC.CollectTreasure();
        if (State != JMF_GAMESTATE.ACTIVE) return;

        if (JMFUtils.WC.IsMissionCleared())
        {
            JMFUtils.WC.EnjoyBonusTime(null);
        }
        else if (JMFUtils.WC.IsOverTimeOrMove())
        {
            JMFUtils.WC.EnjoyBonusTime(() =>
            {
                ProcessOnStable();
            });
        }
        else
        {
            ProcessOnStable();

            ProcessForceGameOver();
            
        }

        // Swaps are enabled and the move flag cleared only after all stable-time effects have
        // started.
        canMove = true;
        playerMoved = false;

        SpiralSnowPiece.DestroyedThisTurn = false;
    }

    /// <summary>
    /// Frog control in two clicks: the first click on a ready frog selects it and enters targeting,
    /// and the second click on a non-frog piece jumps there. Clicking a frog while targeting
    /// cancels. Clicks are ignored during a jump, on an unsettled board, on empty cells and outside
    /// ACTIVE.
    /// </summary>
    private void OnClickPiece(Point pt)
    {
        if (isJumpingFrog)
            return;

        if (!IsStable)
            return;

        if (!this[pt].isFilled)
            return;

        if (State != JMF_GAMESTATE.ACTIVE)
            return;

        FrogPiece fp = this[pt].pd as FrogPiece;

        if (EnabledFrogJump)
        {
            if (fp == null)
            {
                JumpFrog(this[pt], () =>
                {
                    EnabledFrogJump = false;
                });
            }
            else
            {
                EnabledFrogJump = false;
            }
        }
        else
        {
            if (fp == null)
                return;

            if (!fp.IsReadyToJump)
                return;

            frogBoard = this[pt];
            EnabledFrogJump = true;
        }
    }

    /// <summary>
    /// Lets an empty BasicPanel cell be the jump target while targeting is on.
    /// </summary>
    private void OnClickPanel(Point pt)
    {
        if (isJumpingFrog)
            return;

        if (this[pt].isFilled)
            return;

        if (!IsStable)
            return;

        if (!EnabledFrogJump)
            return;

        if (State != JMF_GAMESTATE.ACTIVE)
            return;

        if (!(this[pt].panel.pnd is BasicPanel))
            return;

        JumpFrog(this[pt], () =>
        {
            EnabledFrogJump = false;
        });
    }

    /// <summary>
    /// Moves the selected frog onto targetBoard. The score is taken from the target before it is
    /// cleared. The tween moves and doubles the frog's scale over 0.3 s, holds 0.1 s and shrinks
    /// back from 0.4 s to 0.6 s. At 0.3 s the surrounding cells are destroyed; on completion the
    /// old frog cell is cleared and the target becomes the frog's definition.
    /// </summary>
    private void JumpFrog(Board targetBoard, Action onComplete)
    {
        // Nothing happens unless the remembered cell still holds a frog.
        if (frogBoard == null) return;
        if (!frogBoard.isFilled) return;
        if (!(frogBoard.pd is FrogPiece)) return;

        isJumpingFrog = true;

        int score = 0;

        if (targetBoard.isFilled)
        {
            score += targetBoard.pd.scorePerCube;
        }

        if (targetBoard.panel.pnd is BasicPanel && targetBoard.panel.shadedDurability > -1)
        {
            score += shadedPoint;
        }

        Transform ft = frogBoard.piece.thisPiece.transform;
        FrogPiece fp = frogBoard.pd as FrogPiece;

        Vector3 originPos = ft.localPosition;
        // Brings the frog in front of other pieces for the jump.
        originPos.z = -10f;
        ft.localPosition = originPos;

        Vector3 p = targetBoard.position;
        p.z = ft.position.z;

        Vector3 scale = ft.localScale;

        Sequence s = DOTween.Sequence();

        s.Append(ft.DOMove(p, 0.3f).SetEase(Ease.OutQuad));
        s.Insert(0f, ft.DOScale(scale * 2f, 0.3f).SetEase(Ease.OutQuad));

        s.AppendInterval(0.1f);

        s.Insert(0.4f, ft.DOScale(scale, 0.2f).SetEase(Ease.InQuad));

        s.InsertCallback(0.3f, () =>
        {
            // Cells at radius distance exactly 1, which includes diagonals, so up to eight cells
            // around the landing point.
            List<Board> adjacentBoards = GetBoardsFromDistance(targetBoard, 1, 1);

            foreach (Board adjecentBoard in adjacentBoards)
            {
                if (adjecentBoard == targetBoard)
                    continue;

                DestroyInTime(adjecentBoard, 0.3f, true);
            }
        });


        s.OnComplete(() =>
        {
            frogBoard.Clear();


            targetBoard.PanelHit();

            // A SpecialFrogPiece lands in slot 0; any other frog gets a random colour.
            targetBoard.convertToSpecial(fp, fp is SpecialFrogPiece ? 0 : GetRandomType());

            if (score > 0)
                IncreaseScore(score, targetBoard.PT, 6);

            if (onComplete != null)
                onComplete();

            // The frog's eaten count restarts, so it must eat again before the next jump.
            Frog.EatingCount = 0;
            Frog.Current.EnableFocus = false;
            isJumpingFrog = false;
        });
    }

    /// <summary>
    /// A Yeti health change can complete the mission mid-turn, which starts bonus time only in
    /// ACTIVE.
    /// </summary>
    private void OnChangeRemainYetiHealth(int yetiHealth)
    {
        if (State != JMF_GAMESTATE.ACTIVE) return;

        if (JMFUtils.WC.IsMissionCleared())
        {
            JMFUtils.WC.EnjoyBonusTime(null);
        }
    }

    private void OnChangeEatingCount(int count)
    {
        if (Frog.Current == null)
            return;

        Frog.Current.EnableFocus = Frog.IsReadyToJump;
    }

    /// <summary>
    /// Order matters: penguins jump and set EscapedPenguin, and bombs set ExplodedBomb, before
    /// ProcessForceGameOver reads those flags.
    /// </summary>
    private void ProcessOnStable()
    {
        JumpPenguins();

        ExplodeTimeBomb();

        ProliferateChocolate();

        MoveConveyor();

        JMFRelay.onBoardStabilize();
    }

    /// <summary>
    /// A bomb explosion takes precedence over an escaped penguin.
    /// </summary>
    public void ProcessForceGameOver()
    {
        if (ExplodedBomb)
        {
            ShowTimeBombExplode();
            JMFUtils.WC.ForceGameOver(GAMEOVER_REASON.TIMEBOMB, 1f);
        }
        else if (EscapedPenguin)
        {
            JMFUtils.WC.ForceGameOver(GAMEOVER_REASON.PENGUIN, 1f);
        }
    }

    /// <summary>
    /// Shifts every conveyor chain one cell after a player move. Cells are visited from last to
    /// first so each one can take its predecessor's piece before that piece is overwritten: in
    /// chain [A, B, C], C keeps its old piece as lastPiece and takes B's, B takes A's, then A is
    /// filled. A START head gets a new piece copying lastPiece's definition and colour, while a
    /// looping chain hands lastPiece back to its head.
    /// </summary>
    private void MoveConveyor()
    {
        if (!playerMoved) return;

        foreach (Board key in conveyors.Keys)
        {
            List<Board> list = conveyors[key];

            GamePiece lastPiece = null;

            for (int i = list.Count - 1; i >= 0; i--)
            {
                Board bd = list[i];
                ConveyorPanel.Info info = bd.panel.info as ConveyorPanel.Info;

                Board previousBd = (bd.panel.pnd as ConveyorPanel).GetPrev(bd);

                if (i == 0)
                {
                    if (info.Type == ConveyorPanel.TYPE.START)
                    {
                        Vector3 pos = (bd.panel.pnd as ConveyorPanel).GetInPosition(bd);
                        bd.piece = new GamePiece(bd, pos);
                        bd.piece.Reset(lastPiece.pd, lastPiece.slotNum, pos);
                        bd.piece.init();
                        Vector3 v = bd.piece.thisPiece.transform.localPosition;
                        v.z = -3f;
                        bd.piece.thisPiece.transform.localPosition = v;
                        bd.panel.backPanel.GetComponent<Conveyor>().IsLightIsOn = true;
                    }
                    else
                    {
                        bd.piece = lastPiece;
                    }
                }
                else if (i == list.Count - 1)
                {
                    // The end cell's old piece is remembered; on an END cell it slides out and
                    // returns to the pool after 1 s.
                    lastPiece = bd.piece;
                    bd.piece = previousBd.piece;

                    if (info.Type == ConveyorPanel.TYPE.END && lastPiece != null)
                    {
                        Vector3 v = lastPiece.thisPiece.transform.localPosition;
                        v.z = -3f;
                        lastPiece.thisPiece.transform.localPosition = v;

                        Vector3 pos = (bd.panel.pnd as ConveyorPanel).GetOutPosition(bd);
                        pos.z = lastPiece.thisPiece.transform.position.z;
                        lastPiece.thisPiece.transform.DOMove(pos, 1f).SetEase(Ease.Linear).OnComplete(() => {

                            BMPool.Abandon( lastPiece.thisPiece);
  
                        });
                    }
                }
                else
                {
                    bd.piece = previousBd.piece;
                }

                if (bd.isFilled)
                {
                    bd.piece.thisPiece.GetComponent<PieceTracker>().PT = bd.PT;

                    Vector3 pos = bd.position;
                    pos.z = bd.piece.thisPiece.transform.position.z;

                    // Each moved cell is busy, and swaps are disabled, until its 1 s slide
                    // completes and it is marked active for a match check.
                    bd.isFalling = true;
                    canMove = false;

                    bd.piece.thisPiece.transform.DOMove(pos, 1f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        bd.piece.thisPiece.transform.position = bd.position;

                        bd.isActive = true;
                        bd.isFalling = false;

                        bd.panel.backPanel.GetComponent<Conveyor>().IsLightIsOn = false;

                        canMove = true;
                    });
                }

                bd.panel.backPanel.GetComponent<Conveyor>().Move(1f);
            }
        }
    }

    /// <summary>
    /// After a player move, spreads snowman panels unless one was destroyed this turn, in which
    /// case the destroyed count is reset and nothing grows. Candidates are the idle normal-piece
    /// BasicPanel neighbours of every snowman and factory cell. A cell next to two sources appears
    /// twice and is twice as likely, and exactly one candidate is converted.
    /// </summary>
    private void ProliferateChocolate()
    {
        if (!playerMoved) return;

        if (SnowmanPanel.DestroyedCount > 0)
        {
            SnowmanPanel.ResetDestroyedCount();
            return;
        }

        List<Board> snowmanBoards = this.GetBoards<SnowmanPanel>();
        List<Board> factoryBoards = this.GetBoards<FactoryPanel>();

        if (snowmanBoards.Count <= 0 && factoryBoards.Count <= 0)
        {
            SnowmanPanel.ResetDestroyedCount();
            return;
        }

        List<Board> candidates = new List<Board>();

        for (int i = 0; i < snowmanBoards.Count; i++)
        {
            candidates.AddRange(GetProliferatableBoards(snowmanBoards[i]));
        }

        for (int i = 0; i < factoryBoards.Count; i++)
        {
            candidates.AddRange(GetProliferatableBoards(factoryBoards[i]));
        }



        if (candidates.Count > 0)
        {
            int index = BMTool.Rand(0, candidates.Count);
            candidates[index].panel.setType( GetPanelType<SnowmanPanel>(), 0 );

            ParticlePlayer particle = BMPool.GetItem<ParticlePlayer>("CreateChocolate", transform);
            particle.transform.localPosition = candidates[index].localPos;
            particle.Play();
            BMSoundHelper.Play("snowbaby", false, 1f);
        }

        SnowmanPanel.ResetDestroyedCount();
    }

    /// <summary>
    /// Collects the orthogonal neighbours that pass IsStableBagicPanel.
    /// </summary>
    private List<Board> GetProliferatableBoards(Board _board)
    {
        Debugger.Assert(_board != null, "GameManager.GetProliferatableBoards : Board is null.");

        List<Board> list = new List<Board>();

        if (_board.top != null && IsStableBagicPanel(_board.top))
        {
            list.Add(_board.top);
        }

        if (_board.bottom != null && IsStableBagicPanel(_board.bottom))
        {
            list.Add(_board.bottom);
        }

        if (_board.left != null && IsStableBagicPanel(_board.left))
        {
            list.Add(_board.left);
        }

        if (_board.right != null && IsStableBagicPanel(_board.right))
        {
            list.Add(_board.right);
        }

        return list;
    }

    /// <summary>
    /// True for an idle cell holding a NormalPiece on a BasicPanel.
    /// </summary>
    private bool IsStableBagicPanel(Board _board)
    {
        Debugger.Assert(_board != null, "GameManager.GetProliferatableBoards : Board is null.");

        if (!(_board.panel.pnd is BasicPanel))
            return false;

        if (!_board.isFilled)
            return false;

        if (!(_board.pd is NormalPiece))
            return false;

        if (_board.isBeingDelayed || _board.isFalling || _board.isActive)
            return false;

        return true;
    }

    /// <summary>
    /// Sets ExplodedBomb when any idle time bomb has counted down (FallBackTime at or below 0) and
    /// is not already marked for destroy. The break leaves only the inner loop, which does not
    /// change the result.
    /// </summary>
    private void ExplodeTimeBomb()
    {
        if (SkipStableTime)
            return;

        ExplodedBomb = false;

        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (!this[x, y].isFilled)
                    continue;

                if (!(this[x, y].pd is TimeBombPiece))
                    continue;

                if (this[x, y].isBeingDelayed || this[x, y].isFalling || this[x, y].isActive)
                    continue;

                TimeBomb tb = this[x, y].piece.thisPiece.GetComponent<TimeBomb>();
                if (tb.FallBackTime > 0)
                    continue;

                if (tb.MarkedForDestroy)
                    continue;

                ExplodedBomb = true;
                break;
            }
        }
    }

    /// <summary>
    /// Uses the same filter as ExplodeTimeBomb; every qualifying bomb gets the small explosion and
    /// only the first one found gets the large one.
    /// </summary>
    public void ShowTimeBombExplode()
    {
        bool showLargeExplosion = false;

        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (!this[x, y].isFilled)
                    continue;

                if (!(this[x, y].pd is TimeBombPiece))
                    continue;

                if (this[x, y].isBeingDelayed || this[x, y].isFalling || this[x, y].isActive)
                    continue;

                TimeBomb tb = this[x, y].piece.thisPiece.GetComponent<TimeBomb>();
                if (tb.FallBackTime > 0)
                    continue;

                if (tb.MarkedForDestroy == true)
                    continue;

                tb.SmallExplosion();

                if (showLargeExplosion == false)
                {
                    showLargeExplosion = true;
                    tb.LargeExplosion();
                }
            }
        }
    }

    /// <summary>
    /// After a player move, each idle penguin on a stealable panel tries to jump toward its top
    /// neighbour. Rows are scanned from y = 8 downward, and a penguin that swaps with a cell is
    /// left falling, so it is not processed twice in one scan. A penguin with nowhere above
    /// escapes, which sets EscapedPenguin.
    /// </summary>
    private void JumpPenguins()
    {
        if (!playerMoved) return;

        if (SkipStableTime)
            return;

        EscapedPenguin = false;
        for (int y = HEIGHT - 1; y >= 0; y--)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (!this[x, y].isFilled)
                    continue;

                if (!(this[x, y].pd is PenguinPiece))
                    continue;

                if (this[x, y].isBeingDelayed || this[x, y].isFalling || this[x, y].isActive)
                    continue;

                if (!this[x, y].panel.pnd.isStealable(this[x, y].panel))
                    continue;

                if (!JumpPenguin(this[x, y]))
                    EscapedPenguin = true;
            }
        }
    }

    /// <summary>
    /// Returns false only when the penguin escapes off the board. A freshly spawned penguin
    /// consumes its SkipJump flag and stays. Otherwise it swaps places with the piece above unless
    /// that cell is not switchable, empty or another penguin. Both cells stay falling until their
    /// 0.5 s tweens end, then become active for a match check.
    /// </summary>
    private bool JumpPenguin(Board _board)
    {
        Debugger.Assert(_board != null, "GameManager.GetProliferatableBoards : Board is null.");

        Penguin penguin = _board.piece.thisPiece.GetComponent<Penguin>();

        if (penguin.SkipJump)
        {
            penguin.SkipJump = false;
            return true;
        }

        Board topBoard = GetTopBoard(_board);
        if (topBoard == null)
        {
            _board.piece.Remove();
            BMSoundHelper.Play("ice_down", false, 1f);
            return false;
        }

        if (!topBoard.panel.pnd.isSwitchable(topBoard.panel))
            return true;

        if (!topBoard.isFilled)
            return true;

        if (topBoard.pd is PenguinPiece)
            return true;

        if (_board.piece == null || _board.piece.thisPiece == null)
            return true;

        Transform penguinTransform = _board.piece.thisPiece.transform;

        PieceTracker penguinPT = _board.piece.thisPiece.GetComponent<PieceTracker>();

        Transform jumpingTransfrom = topBoard.piece.thisPiece.transform;

        PieceTracker jumpingPT = topBoard.piece.thisPiece.GetComponent<PieceTracker>();

        Vector3 originalPenguinScale = penguinTransform.localScale;

        _board.isFalling = true;
        topBoard.isFalling = true;

        // Trackers, logical positions and cell references are all swapped before any tween starts,
        // so the board state is already final while the animation plays.
        penguinPT.PT = topBoard.PT;

        jumpingPT.PT = _board.PT;

        _board.piece.position = topBoard.position;

        topBoard.piece.position = _board.position;

        GamePiece holder = _board.piece;
        _board.piece = topBoard.piece;
        topBoard.piece = holder;

        BMSoundHelper.Play("penguin_jump", false, 1f);

        Sequence seq = DOTween.Sequence();

        {
            // Squash, stretch and settle on Y take 0.1 + 0.3 + 0.1 = 0.5 s, the same length as the
            // move below.
            seq.Append(penguinTransform.DOScaleY(originalPenguinScale.y * 0.8f, 0.1f).SetEase(Ease.InQuart));

            seq.Append(penguinTransform.DOScaleY(originalPenguinScale.y * 1.1f, 0.3f).SetEase(Ease.OutQuart));

            seq.Append(penguinTransform.DOScaleY(originalPenguinScale.y, 0.1f).SetEase(Ease.InQuart));
        }

        {
            seq.Insert(0.0f, penguinTransform.DOMoveY(topBoard.position.y, 0.5f).SetEase(Ease.InOutBack));


            seq.Insert(0.1f, penguinTransform.DOScaleX(originalPenguinScale.x * 0.9f, 0.1f).SetEase(Ease.OutQuart));

            seq.Insert(0.4f, penguinTransform.DOScaleX(originalPenguinScale.x, 0.1f).SetEase(Ease.OutQuart));
        }

        seq.OnComplete(() =>
        {
            topBoard.isActive = true;
            topBoard.isFalling = false;
        });

        // Any earlier tween on the displaced piece, keyed by its instance id, is killed so it
        // cannot fight the new move.
        DOTween.Kill(jumpingTransfrom.gameObject.GetInstanceID());

        jumpingTransfrom.DOMoveY(_board.position.y, 0.5f).SetId(jumpingTransfrom.gameObject.GetInstanceID()).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            _board.isActive = true;
            _board.isFalling = false;
        });
        return true;
    }

    /// <summary>
    /// Walks up past empty-panel cells and returns the first other cell, or null if the column
    /// ends.
    /// </summary>
    private Board GetTopBoard(Board _board)
    {
        Board board = _board.top;

        while (board != null && (board.panel.pnd is EmptyPanel))
        {
            board = board.top;
        }

        return board;
    }

    /// <summary>
    /// May turn one idle normal or spiral piece at a configured spawn point into a penguin after a
    /// player move. It stops at the on-screen maximum and, in penguin levels, once live plus
    /// matched penguins reach the target: a target of 5 with 2 live and 3 matched spawns none. A
    /// percentage roll decides, then random candidates are tried until one converts.
    /// </summary>
    private void SpawnPenguin()
    {
        if (!playerMoved) return;

        if (JMFUtils.WC.penguinSpawn == null)
            return;

        if (Penguin.TotalCount >= JMFUtils.WC.maxPenguinOnScreen)
            return;

        if (JMFUtils.WC.isPenguinGame)
        {
            if ((Penguin.TotalCount + penguinMatchCount) >= JMFUtils.WC.numberOfPenguin)
                return;
        }

        if (BMTool.Rand(0, 100) >= JMFUtils.WC.chanceToPenguinSpawn)
            return;

        List<Point> startPoints = new List<Point>();

        for (int i = 0; i < JMFUtils.WC.penguinSpawn.Count; i++)
        {
            Vector2 startPoint = JMFUtils.WC.penguinSpawn[i];
            // Spawn points are stored as Vector2 and truncated to cell coordinates.
            Point pt = new Point((int)startPoint.x, (int)startPoint.y);

            if (JMFUtils.GM.IsStableNormalPiece(this[pt]))
                startPoints.Add(pt);
        }

        if (startPoints.Count <= 0)
            return;

        while (startPoints.Count > 0)
        {
            int index = BMTool.Rand(0, startPoints.Count);

            Point pt = startPoints[index];

            if (this[pt].isFilled && !(this[pt].pd is PenguinPiece))
            {
                this[pt].isFalling = true;
                this[pt].Reset(GetPieceType<PenguinPiece>(), GetRandomType(), true);

                Vector3 originalSize = this[pt].piece.thisPiece.transform.localScale;
                this[pt].piece.thisPiece.transform.localScale = Vector3.zero;

                Penguin penguin = this[pt].piece.thisPiece.GetComponent<Penguin>();
                // A new penguin skips its first jump, so it does not move in the stable pass right
                // after it appears.
                penguin.SkipJump = true;

                this[pt].piece.thisPiece.transform.DOScale(originalSize, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    this[pt].isFalling = false;
                    this[pt].isActive = true;
                });

                BMSoundHelper.Play("penguin_jump", false, 1f);

                break;
            }
            else
            {
                startPoints.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// True for an idle NormalPiece or SpiralSnowPiece on a stealable panel.
    /// </summary>
    private bool IsStableNormalPiece(Board _board)
    {
        Debugger.Assert(_board != null, "GameManager.IsStableNormalPiece : Board is null.");

        if (!_board.panel.pnd.isStealable(_board.panel))
            return false;

        if (!_board.isFilled)
            return false;

        if ((_board.pd is NormalPiece) == false && (_board.pd is SpiralSnowPiece) == false)
            return false;

        if (_board.isBeingDelayed || _board.isFalling || _board.isActive)
            return false;

        return true;
    }

    /// <summary>
    /// True when moving this piece one step could score. Spiral and treasure pieces never qualify.
    /// Non-normal pieces qualify if swapping with any neighbour gives a power match. Otherwise each
    /// neighbour cell is tested with this piece's colour, excluding the side facing the origin; for
    /// the left neighbour, RIGHT drops the walk toward larger x, where the origin cell sits.
    /// </summary>
    bool CheckNeighbourMatch(Board _board)
    {
        Debugger.Assert(_board != null, "GameManager.IsStableNormalPiece : Board is null.");

        if (_board.piece.pd is SpiralSnowPiece)
            return false;

        if (_board.piece.pd is TreasurePiece)
            return false;

        if (!(_board.piece.pd is NormalPiece))
        {
            if (SpecialToPosition(_board.top, _board) || SpecialToPosition(_board.bottom, _board)
                || SpecialToPosition(_board.left, _board) || SpecialToPosition(_board.right, _board))
            {
                return true;
            }
        }

        int matchType = _board.piece.slotNum;
        if (CheckThisPosition(_board.top, matchType, JMF_DIRECTION.DOWN)
            || CheckThisPosition(_board.bottom, matchType, JMF_DIRECTION.UP)
            || CheckThisPosition(_board.left, matchType, JMF_DIRECTION.RIGHT)
            || CheckThisPosition(_board.right, matchType, JMF_DIRECTION.LEFT))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Needs a settled, filled, switchable neighbour, then tries the four PowerMatched forms
    /// (definitions and pieces, each side leading). The third argument is false here, where
    /// DraggedFromHere passes true for a real move.
    /// </summary>
    public bool SpecialToPosition(Board _board, Board origin)
    {
        if (_board == null)
            return false;

        if (!_board.isFilled)
            return false;

        if (_board.isFalling)
            return false;

        if (!_board.panel.isSwitchable())
            return false;


        if (origin.pd.PowerMatched(
                origin.PT,
                _board.PT,
                false,
                origin.pd,
                _board.pd)
            || _board.pd.PowerMatched(
                origin.PT,
                _board.PT,
                false,
                _board.pd,
                origin.pd)

            || origin.pd.PowerMatched(
                origin.PT,
                _board.PT,
                false,
                origin.piece,
                _board.piece)
            || _board.pd.PowerMatched(
               origin.PT,
               _board.PT,
               false,
               _board.piece,
               origin.piece)
            )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Used after a swap, with no side excluded because the pieces already sit in their new cells.
    /// </summary>
    bool CheckThisPosition(Board _board, int type)
    {
        if (_board == null || !_board.isFilled)
            return false;

        return CheckThisPosition(_board.PT, type);
    }
    /// <summary>
    /// True when the cell at pt is a filled, switchable, non-special piece and at least two
    /// same-slot matchable cells line up beside it, horizontally or vertically. For a red piece at
    /// (3,4) with reds at (1,4) and (2,4) the left walk counts 2 and the result is true. Each
    /// direction stops at the first cell that does not match.
    /// </summary>
    private bool CheckThisPosition(Point pt, int type)
    {
        if (pt.X < 0 || pt.X >= WIDTH || pt.Y < 0 || pt.Y >= HEIGHT)
        {
            return false;
        }

        if (!this[pt].isFilled || !this[pt].panel.isSwitchable() || this[pt].pd.isSpecial)
        {
            return false;
        }

        int matchedboxes = 0;

        if (pt.X > 0)
        {
            for (int i = pt.X - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type))
                {
                    matchedboxes++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.X < WIDTH - 1)
        {
            for (int i = pt.X + 1; i < WIDTH; ++i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type))
                {
                    matchedboxes++;
                }
                else
                {
                    break;
                }
            }
        }
        if (matchedboxes > 1)
        {
            return true;
        }

        matchedboxes = 0;
        if (pt.Y > 0)
        {
            for (int i = pt.Y - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[pt.X, i], type))
                {
                    matchedboxes++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.Y < HEIGHT - 1)
        {
            for (int i = pt.Y + 1; i < HEIGHT; ++i)
            {
                if (IsMatchableBoard(this[pt.X, i], type))
                {
                    matchedboxes++;
                }
                else
                {
                    break;
                }
            }
        }
        if (matchedboxes > 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts matchable same-slot cells along y on both sides of pt, skipping the walk named by
    /// exceptedDirection.
    /// </summary>
    private int GetRowMatchCount(Point pt, int type, JMF_DIRECTION exceptedDirection)
    {
        int result = 0;

        if (pt.Y > 0 && exceptedDirection != JMF_DIRECTION.DOWN)
        {
            for (int i = pt.Y - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[pt.X, i], type))
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.Y < HEIGHT - 1 && exceptedDirection != JMF_DIRECTION.UP)
        {
            for (int i = pt.Y + 1; i < HEIGHT; ++i)
            {
                if (IsMatchableBoard(this[pt.X, i], type))
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Same walk as GetRowMatchCount, but a cell only counts, and the walk continues, while it is
    /// also shaded.
    /// </summary>
    private int GetRowShadedPanelMatchCount(Point pt, int type, JMF_DIRECTION exceptedDirection)
    {
        int result = 0;

        if (pt.Y > 0 && exceptedDirection != JMF_DIRECTION.DOWN)
        {
            for (int i = pt.Y - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[pt.X, i], type) && this[pt.X, i].panel.shadedDurability > -1)
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.Y < HEIGHT - 1 && exceptedDirection != JMF_DIRECTION.UP)
        {
            for (int i = pt.Y + 1; i < HEIGHT; ++i)
            {
                if (IsMatchableBoard(this[pt.X, i], type) && this[pt.X, i].panel.shadedDurability > -1)
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Counts shaded matchable cells along x on both sides of pt, skipping the excepted side.
    /// </summary>
    private int GetColShadedPanelMatchCount(Point pt, int type, JMF_DIRECTION exceptedDirection)
    {
        int result = 0;
        if (pt.X > 0 && exceptedDirection != JMF_DIRECTION.LEFT)
        {
            for (int i = pt.X - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type) && this[i, pt.Y].panel.shadedDurability > -1)
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.X < WIDTH - 1 && exceptedDirection != JMF_DIRECTION.RIGHT)
        {
            for (int i = pt.X + 1; i < WIDTH; ++i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type) && this[i, pt.Y].panel.shadedDurability > -1)
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Counts matchable same-slot cells along x on both sides of pt, skipping the excepted side.
    /// </summary>
    private int GetColMatchCount(Point pt, int type, JMF_DIRECTION exceptedDirection)
    {

        int result = 0;
        if (pt.X > 0 && exceptedDirection != JMF_DIRECTION.LEFT)
        {
            for (int i = pt.X - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type))
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.X < WIDTH - 1 && exceptedDirection != JMF_DIRECTION.RIGHT)
        {
            for (int i = pt.X + 1; i < WIDTH; ++i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type))
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Board form: needs a filled cell on a BasicPanel before checking the position.
    /// </summary>
    bool CheckSpecialPieceThisPosition(Board _board, int type, JMF_DIRECTION exceptedDirection)
    {
        if (_board == null)
        {
            return false;
        }

        if (!_board.isFilled)
            return false;

        if ((_board.panel.pnd is BasicPanel) == false)
            return false;

        if (_board == null || !_board.isFilled)
        {
            return false;
        }
        return CheckSpecialPieceThisPosition(_board.PT, type, exceptedDirection);
    }

    /// <summary>
    /// Like CheckThisPosition with an excluded side, but a line only counts if at least one of its
    /// cells holds a piece other than NormalPiece: two normal reds give 2 matched and 0 mission
    /// cells, so false.
    /// </summary>
    bool CheckSpecialPieceThisPosition(Point pt, int type, JMF_DIRECTION exceptedDirection)
    {
        if (pt.X < 0 || pt.X >= WIDTH || pt.Y < 0 || pt.Y >= HEIGHT)
        {
            return false;
        }
        if (!this[pt].isFilled || !this[pt].panel.isSwitchable() || this[pt].pd.isSpecial)
        {
            return false;
        }
        int matchedboxes = 0;

        int missionMatched = 0;
        if (pt.X > 0 && exceptedDirection != JMF_DIRECTION.LEFT)
        {
            for (int i = pt.X - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type))
                {
                    matchedboxes++;
                    if (!(this[i, pt.Y].pd is NormalPiece))
                        missionMatched++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.X < WIDTH - 1 && exceptedDirection != JMF_DIRECTION.RIGHT)
        {
            for (int i = pt.X + 1; i < WIDTH; ++i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type))
                {
                    matchedboxes++;
                    if (!(this[i, pt.Y].pd is NormalPiece))
                        missionMatched++;
                }
                else
                {
                    break;
                }
            }
        }
        if (matchedboxes > 1 && missionMatched > 0)
        {
            return true;
        }

        matchedboxes = 0;
        missionMatched = 0;
        if (pt.Y > 0 && exceptedDirection != JMF_DIRECTION.DOWN)
        {
            for (int i = pt.Y - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[pt.X, i], type))
                {
                    matchedboxes++;
                    if (!(this[pt.X, i].pd is NormalPiece))
                        missionMatched++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.Y < HEIGHT - 1 && exceptedDirection != JMF_DIRECTION.UP)
        {
            for (int i = pt.Y + 1; i < HEIGHT; ++i)
            {
                if (IsMatchableBoard(this[pt.X, i], type))
                {
                    matchedboxes++;
                    if (!(this[pt.X, i].pd is NormalPiece))
                        missionMatched++;
                }
                else
                {
                    break;
                }
            }
        }
        if (matchedboxes > 1 && missionMatched > 0)
        {
            return true;
        }

        return false;
    }

    bool CheckThisPosition(Board _board, int type, JMF_DIRECTION exceptedDirection)
    {
        if (_board == null || !_board.isFilled)
            return false;

        return CheckThisPosition(_board.PT, type, exceptedDirection);
    }
    /// <summary>
    /// Same test as the two-argument version, except the walk toward exceptedDirection is skipped
    /// so the piece's original cell is not counted.
    /// </summary>
    private bool CheckThisPosition(Point pt, int type, JMF_DIRECTION exceptedDirection)
    {
        if (pt.X < 0 || pt.X >= WIDTH || pt.Y < 0 || pt.Y >= HEIGHT)
        {
            return false;
        }
        if (!this[pt].isFilled || !this[pt].panel.isSwitchable() || this[pt].pd.isSpecial)
        {
            return false;
        }

        int matchedboxes = 0;
        if (pt.X > 0 && exceptedDirection != JMF_DIRECTION.LEFT)
        {
            for (int i = pt.X - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type))
                {
                    matchedboxes++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.X < WIDTH - 1 && exceptedDirection != JMF_DIRECTION.RIGHT)
        {
            for (int i = pt.X + 1; i < WIDTH; ++i)
            {
                if (IsMatchableBoard(this[i, pt.Y], type))
                {
                    matchedboxes++;
                }
                else
                {
                    break;
                }
            }
        }
        if (matchedboxes > 1)
        {
            return true;
        }

        matchedboxes = 0;
        if (pt.Y > 0 && exceptedDirection != JMF_DIRECTION.DOWN)
        {
            for (int i = pt.Y - 1; i >= 0; --i)
            {
                if (IsMatchableBoard(this[pt.X, i], type))
                {
                    matchedboxes++;
                }
                else
                {
                    break;
                }
            }
        }
        if (pt.Y < HEIGHT - 1 && exceptedDirection != JMF_DIRECTION.UP)
        {
            for (int i = pt.Y + 1; i < HEIGHT; ++i)
            {
                if (IsMatchableBoard(this[pt.X, i], type))
                {
                    matchedboxes++;
                }
                else
                {
                    break;
                }
            }
        }
        if (matchedboxes > 1)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// A cell matches a colour only if it is filled, reports canBeMatched, has that slot and is not
    /// a spiral snow piece.
    /// </summary>
    private bool IsMatchableBoard(Board _board, int targetType)
    {
        if (_board.isFilled == false)
            return false;

        if (_board.canBeMatched() == false)
            return false;

        if (_board.piece.slotNum != targetType)
            return false;

        if (_board.pd is SpiralSnowPiece)
            return false;

        return true;
    }
    /// <summary>
    /// Loops every frame while ACTIVE or PAUSE. It adds a looping scale tween per hinted piece,
    /// recorded in tweeners and tweenGos for ResetSuggestTestMode, and exits on any other state.
    /// </summary>
    private IEnumerator CoSuggestPieceTestMode()
    {
        while (true)
        {
            if (State == JMF_GAMESTATE.ACTIVE || State == JMF_GAMESTATE.PAUSE)
            {
                foreach (GameObject go in suggestedPieces)
                {
                    if (go == null || !go.activeSelf)
                    {
                        OnBoardChange();
                        continue;
                    }


                    tweenGos.Add(go);
                    tweeners.Add(go.transform.DOScale(pieceOriginalSizeFixed * 1.3f, 0.7f).SetLoops(-1, LoopType.Yoyo));
                }

                yield return null;
            }
            else
                yield break;
        }
    }
    /// <summary>
    /// Every suggestionTimer seconds in ACTIVE or PAUSE, restarts a looping 1.3x pulse on the
    /// hinted piece. If the piece object is gone or inactive it calls OnBoardChange, so the next
    /// SuggestPiece picks a new hint. Any other state ends the loop.
    /// </summary>
    private IEnumerator CoSuggestPiece()
    {
        while (true)
        {
            yield return new WaitForSeconds(suggestionTimer);
            if (State == JMF_GAMESTATE.ACTIVE || State == JMF_GAMESTATE.PAUSE)
            {
                foreach (GameObject go in suggestedPieces)
                {
                    if (go == null || !go.activeSelf)
                    {
                        OnBoardChange();
                        continue;
                    }

                    // Clears the previous pulse first so only one tweener is ever alive.
                    ResetSuggest();
                    tweenGo = go;
                    tweener = go.transform.DOScale(pieceOriginalSize * 1.3f, 0.7f).SetLoops(-1, LoopType.Yoyo);
                    break;
                }
            }
            else
                yield break;
        }
    }

    private List<Tweener> tweeners = new List<Tweener>();
    private List<GameObject> tweenGos = new List<GameObject>();
    void ResetSuggestTestMode()
    {
        foreach (Tweener t in tweeners)
        {
            t.Kill();
        }

        foreach (GameObject go in tweenGos)
        {
            go.transform.localScale = pieceOriginalSizeFixed;
            JMFUtils.autoScalePadded(go);
        }
    }
    /// <summary>
    /// Kills the hint tween and restores the piece to the scale captured when it was chosen, then
    /// reapplies padded auto-scaling.
    /// </summary>
    void ResetSuggest()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }

        if (tweenGo != null)
        {
            tweenGo.transform.localScale = pieceOriginalSize;
            JMFUtils.autoScalePadded(tweenGo);
            tweenGo = null;
        }
    }
    /// <summary>
    /// Out-of-range points are ignored. A cell that needs a piece is flagged busy before its refill
    /// coroutine starts, which keeps IsStable and SuggestPiece from treating the board as settled.
    /// </summary>
    public void Drop(Point pt)
    {
        if (pt.X < 0 || pt.X >= WIDTH || pt.Y < 0 || pt.Y >= HEIGHT)
            return;

        if (this[pt].ReplacementNeeded())
        {

            this[pt].isBeingDelayed = true;
            StartCoroutine(MovePieces(pt));
        }
    }

    /// <summary>
    /// Finds where the piece for pt comes from. It climbs past empty panels to the first real cell.
    /// With no cell left a new piece spawns, and a creator panel spawns from that creator. A source
    /// that causes a landslide is replaced by an eligible left or right neighbour, or by a diagonal
    /// source for a lower empty cell in the column, which moves pt down. The source's piece then
    /// moves into pt, and Drop on the source passes the hole upward.
    /// </summary>
    IEnumerator MovePieces(Point pt)
    {
        // mustWait is set where a piece just landed, so with delayedGravity the next refill of
        // that cell pauses gravityDelayTime first.
        if (delayedGravity && this[pt].mustWait)
            yield return new WaitForSeconds(gravityDelayTime);

        this[pt].mustWait = false;
        this[pt].isBeingDelayed = false;

        Board tBoard = null;

        gravityVector = new Vector3(0, -Size);
        if (this[pt].top == null)
        {
            tBoard = null;
        }
        else
        {
            tBoard = this[pt].top;
            while (tBoard.panel.pnd is EmptyPanel)
            {
                tBoard = tBoard.top;
                if (tBoard == null)
                    break;
                if (tBoard.panel.pnd is CreatorPanel)
                {
                    break;
                }
            }
        }

        fallDirections = new BoardDirection[]{
                BoardDirection.Left,
                BoardDirection.Right,
                BoardDirection.Bottom
            };

        if (tBoard == null)
        {
            StartCoroutine(SpawnNew(pt, gravityVector));
            yield break;
        }

        if (tBoard.panel.pnd is CreatorPanel)
        {
            StartCoroutine(SpawnNew(pt, gravityVector, tBoard.panel.pnd as CreatorPanel));
            yield break;
        }

        if (tBoard.CausesLandslideEffect())
        {
            Board boardL = tBoard.BoardEnumToReference(fallDirections[0]);
            Board boardR = tBoard.BoardEnumToReference(fallDirections[1]);


            if (boardL != null && !boardL.CausesLandslideEffect() && boardL.AllowGravity())
            {
                tBoard = boardL;
            }
            else if (boardR != null && !boardR.CausesLandslideEffect() && boardR.AllowGravity())
            {
                tBoard = boardR;
            }
            // Neither side qualified directly, so lower cells that still need pieces are tried for
            // a diagonal source; the first cell that does not need a piece ends the search.
            if (tBoard != boardL && tBoard != boardR)
            {
                List<Board> bot = tBoard.GetAllBoardInDirection(fallDirections[2]);
                foreach (Board boardB in bot)
                {
                    if (boardB.BoardEnumToReference(fallDirections[2]) == null)
                    {
                        break;
                    }
                    else
                    {
                        pt = boardB.BoardEnumToReference(fallDirections[2]).PT;

                        if (this[pt].ReplacementNeeded() == false)
                        {
                            break;
                        }
                        boardL = boardB.BoardEnumToReference(fallDirections[0]);
                        boardR = boardB.BoardEnumToReference(fallDirections[1]);
                        if (boardL != null && !boardL.CausesLandslideEffect() && boardL.AllowGravity())
                        {
                            tBoard = boardL;
                            break;
                        }
                        if (boardR != null && !boardR.CausesLandslideEffect() && boardR.AllowGravity())
                        {
                            tBoard = boardR;
                            break;
                        }
                    }
                }
            }
        }

        if (tBoard != null && tBoard.AllowGravity())
        {
            // A target that is itself an empty panel never takes a piece.
            if (this[pt].panel.pnd is EmptyPanel)
                yield break;

            // Any piece object still on the target is removed before the source's piece replaces
            // it.
            if (this[pt].piece != null)
                this[pt].piece.Remove();

            this[pt].piece = tBoard.piece;



            tBoard.piece = null;

            StartCoroutine(AnimateMove(pt));

            // The source is now empty, so it requests its own refill.
            Drop(tBoard.PT);
        }
    }
    /// <summary>
    /// Animates a moved piece into pt over the drop time. A fall distance below 1 counts as landed,
    /// which sets mustWait, plays the bounce and sound. Otherwise the piece keeps falling by
    /// calling Drop on the cell below.
    /// </summary>
    IEnumerator AnimateMove(Point pt)
    {
        this[pt].isFalling = true;
        int distance = CountBlockedUnfilled(pt, false);
        float delay = gravityDropSpeed;
        if (acceleratedVelocity)
        {
            // With acceleratedVelocity a longer fall takes less time per cell: 0.25 over 5 cells
            // gives 0.05 s, and distances of 0 or less use the full 0.25.
            delay = gravityDropSpeed / Mathf.Max(distance, 1);
        }
        this[pt].applyTweening(delay);
        OnBoardChange();

        yield return new WaitForSeconds(delay);

        this[pt].isFalling = false;
        this[pt].isActive = true;

        if (distance < 1)
        {
            this[pt].mustWait = true;

            if (pieceDropExtraEffect)
                this[pt].applyTweeningAfterEffects(gravityDropSpeed, GetVectorEffect(pt));
            BMSoundHelper.Play("down", false, 1f);
        }
        else if (this[pt].BoardEnumToReference(fallDirections[2]) != null)
        {
            Drop(this[pt].BoardEnumToReference(fallDirections[2]).PT);
        }
    }
    /// <summary>
    /// Bounce path for applyTweeningAfterEffects: rest, raised by bounceRate * Size (off is
    /// negative, so v - v2 moves up), rest, rest. The z comes from the piece so the tween does not
    /// change its depth.
    /// </summary>
    Vector3[] GetVectorEffect(Point pt)
    {
        float off = -bounceRate * Size;
        Vector3 v = this[pt].position;
        if (this[pt].isFilled)
        {
            v.z = this[pt].piece.thisPiece.transform.position.z;
        }


        Vector3 v2 = new Vector3(0, off, 0);
        return new Vector3[] { v, v - v2, v, v };
    }

    /// <summary>
    /// Fills pt with a new piece. Without a creator, the first definition in pieceTypes order whose
    /// ChanceToSpawnThis returns one is used, else a random NormalPiece. With a creator, each
    /// creator class tries its own pieces with fallbacks, other creators use SpawnSpecial, and the
    /// creator cell above spins. It then waits the drop time, sets mustWait and either bounces or
    /// continues the fall.
    /// </summary>
    public IEnumerator SpawnNew(Point pt, Vector3 spawnPoint, CreatorPanel cp = null)
    {
        this[pt].isFalling = true;
        bool spawned = false;
        int distance = CountBlockedUnfilled(pt, false);
        float delay = gravityDropSpeed;
        if (acceleratedVelocity)
        {
            delay = gravityDropSpeed / Mathf.Max(distance, 1);
        }

        if (cp == null)
        {
            PieceDefinition pd = null;
            for (int i = 0; i < pieceTypes.Length; i++)
            {
                // The definition returned may differ from pieceTypes[i]; whatever it returns is
                // spawned with its own spawn skin.
                pd = pieceTypes[i].ChanceToSpawnThis(pt);
                if (pd != null)
                {
                    this[pt].SpawnNew(pd, spawnPoint, delay, pd.SkinToUseDuringSpawn(pt));
                    spawned = true;
                    break;
                }
            }

            if (!spawned)
            {
                this[pt].SpawnNew(GetPieceType<NormalPiece>(), spawnPoint, delay, GetRandomType());
            }
        }
        else
        {
            if (cp is CreatorBombPanel)
            {
                // Time Bomb
                spawned = SpawnTimeBomb(this[pt], spawnPoint, delay);
            }
            else if (cp is CreatorSpiralPanel)
            {
                // Spiral Snow
                spawned = SpawnSpiralSnow(this[pt], spawnPoint, delay);
            }
            else if (cp is CreatorIcecreamPanel)
            {
                spawned = SpawnIcecream(this[pt], spawnPoint, delay);
            }
            else if (cp is CreatorSpiralBombPanel)
            {
                spawned = SpawnTimeBomb(this[pt], spawnPoint, delay);

                if (!spawned)
                {
                    spawned = SpawnSpiralSnow(this[pt], spawnPoint, delay);
                }
            }
            else if (cp is CreatorIcecreamBombPanel)
            {
                spawned = SpawnIcecream(this[pt], spawnPoint, delay);

                if (!spawned)
                {
                    spawned = SpawnTimeBomb(this[pt], spawnPoint, delay);
                }
            }
            else if (cp is CreatorIcecreamSpiralPanel)
            {
                spawned = SpawnIcecream(this[pt], spawnPoint, delay);

                if (!spawned)
                {
                    spawned = SpawnSpiralSnow(this[pt], spawnPoint, delay);
                }
            }
            else
            {
                spawned = SpawnSpecial(pt, spawnPoint, delay);
            }

            if (!spawned)
            {
                this[pt].SpawnNew(GetPieceType<NormalPiece>(), spawnPoint, delay, GetRandomType());
            }
            this[pt].top.panel.backPanel.GetComponent<Creator>().Spin();
        }

        OnBoardChange();


        yield return new WaitForSeconds(delay);

        this[pt].isFalling = false;
        this[pt].isActive = true;
        this[pt].mustWait = true;



        if (distance < 1)
        {
            if (pieceDropExtraEffect)
                this[pt].applyTweeningAfterEffects(gravityDropSpeed * .1f, GetVectorEffect(pt));
            BMSoundHelper.Play("down", false, 1f);
        }
        else if (this[pt].BoardEnumToReference(fallDirections[2]) != null)
        {
            Drop(this[pt].BoardEnumToReference(fallDirections[2]).PT);
        }
    }

    /// <summary>
    /// Tries an ice pop, then a cone, each on its own chance, in slot 0; false means neither
    /// rolled.
    /// </summary>
    private bool SpawnIcecream(Board _board, Vector3 spawnPoint, float delay)
    {
        Debugger.Assert(_board != null, "GameManager.SpawnIcecream : Board is null.");

        if (GetPieceType<IcePopPiece>().IsChanceOfSpawn())
        {
            _board.SpawnNew(GetPieceType<IcePopPiece>(), spawnPoint, delay, 0);
            return true;
        }
        else if (GetPieceType<IcecreamConePiece>().IsChanceOfSpawn())
        {
            _board.SpawnNew(GetPieceType<IcecreamConePiece>(), spawnPoint, delay, 0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A time bomb takes a random colour when its chance succeeds.
    /// </summary>
    private bool SpawnTimeBomb(Board _board, Vector3 spawnPoint, float delay)
    {
        Debugger.Assert(_board != null, "GameManager.SpawnTimeBomb : Board is null.");

        if (GetPieceType<TimeBombPiece>().IsChanceOfSpawn())
        {
            _board.SpawnNew(GetPieceType<TimeBombPiece>(), spawnPoint, delay, GetRandomType());
            return true;
        }
        return false;
    }

    private bool SpawnSpiralSnow(Board _board, Vector3 spawnPoint, float delay)
    {
        Debugger.Assert(_board != null, "GameManager.SpawnSpiralSnow : Board is null.");

        if (GetPieceType<SpiralSnowPiece>().IsChanceOfSpawn())
        {
            _board.SpawnNew(GetPieceType<SpiralSnowPiece>(), spawnPoint, delay, 0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks definitions from last to first and spawns the first whose chance succeeds.
    /// </summary>
    private bool SpawnSpecial(Point pt, Vector3 spawnPoint, float delay)
    {
        PieceDefinition pd = null;

        for (int i = pieceTypes.Length - 1; i >= 0; i--)
        {
            pd = pieceTypes[i].IsChanceOfSpawn() ? pieceTypes[i] : null;
            if (pd != null)
            {
                this[pt].SpawnNew(pd, spawnPoint, delay, pd.SkinToUseDuringSpawn(pt));
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Entry point for a drag from pt1 to pt2. The move is refused unless the board has settled
    /// (when moveOnlyAfterSettle), swaps are enabled, moves remain in a move-limited level, pt2 is
    /// on the board, and both cells are settled, filled, switchable and have enabled trackers. A
    /// power combination counts as a move at once; anything else goes through SwitchPositions.
    /// </summary>
    public void DraggedFromHere(Point pt1, Point pt2)
    {
        if (moveOnlyAfterSettle && checkedPossibleMove == false)
        {
            return;
        }
        if (canMove == false)
        {
            return;
        }

        if (JMFUtils.WC.isMaxMovesGame == true && moves >= JMFUtils.WC.allowedMoves)
            return;

        if (pt2.X < 0 || pt2.X >= WIDTH)
        {
            return;
        }
        if (pt2.Y < 0 || pt2.Y >= HEIGHT)
        {
            return;
        }
        Board seed = this[pt1];
        Board seed2 = this[pt2];

        if (!seed.panel.isSwitchable() || !seed2.panel.isSwitchable())
            return;

        if (seed.isFalling || !seed.isFilled)
        {
            return;
        }
        if (seed2.isFalling || !seed2.isFilled)
        {
            return;
        }

        if (seed.piece.thisPiece == null)
        {
            return;
        }
        if (seed2.piece.thisPiece == null)
        {
            return;
        }

        PieceTracker pt = seed.piece.thisPiece.GetComponent<PieceTracker>();
        PieceTracker pt_target = seed2.piece.thisPiece.GetComponent<PieceTracker>();

        // A disabled tracker marks a piece already queued for destroy by CoDestroyInTimeMarked.
        if (pt == null || pt.enabled == false)
            return;

        if (pt_target == null || pt_target.enabled == false)
            return;

        PieceDefinition prePd = seed.piece.pd;

        PieceDefinition newPd = seed2.piece.pd;


        // Any of the four PowerMatched forms (definitions or pieces, either side leading) accepts
        // the move; true as the third argument asks for the actual move.
        if (prePd.PowerMatched(pt1, pt2, true, prePd, newPd)
             || newPd.PowerMatched(pt1, pt2, true, newPd, prePd)
            || prePd.PowerMatched(pt1, pt2, true, seed.piece, seed2.piece)
             || newPd.PowerMatched(pt1, pt2, true, seed2.piece, seed.piece)
        )
        {
            OnPlayerMove();
        }
        else
        {
            StartCoroutine(SwitchPositions(pt1, pt2));
        }
    }

    /// <summary>
    /// Swaps the two pieces, waits for the tween, then keeps the swap only if either new position
    /// now forms a line of three. Both cells become active so Match resolves the run, and the move
    /// is counted; otherwise RevertMove swaps back.
    /// </summary>
    IEnumerator SwitchPositions(Point pt1, Point pt2)
    {
        BMSoundHelper.Play("blockchange", false, 1f);

        this[pt1].isFalling = true;
        this[pt2].isFalling = true;
        GamePiece holder = this[pt1].piece;
        this[pt1].piece = this[pt2].piece;
        this[pt2].piece = holder;

        this[pt1].applyTweening(gemSwitchSpeed);
        this[pt2].applyTweening(gemSwitchSpeed);

        yield return new WaitForSeconds(gemSwitchSpeed);
        int type1 = this[pt1].piece.slotNum;

        int type2 = this[pt2].piece.slotNum;
        if (CheckThisPosition(pt1, type1) || CheckThisPosition(pt2, type2))
        {
            this[pt1].isFalling = false;
            this[pt2].isFalling = false;
            this[pt1].isActive = true;
            this[pt2].isActive = true;
            OnPlayerMove();
        }
        else
        {
            StartCoroutine(RevertMove(pt1, pt2));
        }
    }

    /// <summary>
    /// Swaps the pieces back with swaps disabled for the tween. Both cells are marked active
    /// afterwards, which lets Match recheck them.
    /// </summary>
    IEnumerator RevertMove(Point pt1, Point pt2)
    {
        BMSoundHelper.Play("blockchange", false, 1f);

        canMove = false;
        GamePiece holder = this[pt1].piece;
        this[pt1].piece = this[pt2].piece;
        this[pt2].piece = holder;

        this[pt1].applyTweening(gemSwitchSpeed);
        this[pt2].applyTweening(gemSwitchSpeed);

        yield return new WaitForSeconds(gemSwitchSpeed);

        this[pt1].isFalling = false;
        this[pt2].isFalling = false;
        this[pt1].isActive = true;
        this[pt2].isActive = true;

        canMove = true;


    }

    /// <summary>
    /// Per-colour values; GetColorIndices only tests whether each is zero.
    /// </summary>
    [Range(0f, 100f)]
    public List<int> probability = new List<int>() { 100, 100, 100, 100, 100, 100 };

    /// <summary>
    /// Chooses the allowed colour slots for the level. A slot whose probability is 0 is dropped,
    /// and repeated failures drop more: over 10 straight fails removes slots 1 and 2, over 5
    /// removes slot 1 if more than five remain, otherwise slot 2. With all six allowed and 7 fails,
    /// slot 1 goes, leaving five colours (NORMAL difficulty). List.Remove on a missing slot changes
    /// nothing.
    /// </summary>
    List<int> GetColorIndices()
    {
        // A level without its own list treats all six colours as allowed.
        if (currentLevel.normalProbability == null)
        {
            probability = new List<int>() { 100, 100, 100, 100, 100, 100 };
        }
        else
        {
            probability = new List<int>(currentLevel.normalProbability);
        }

        List<int> tempList = new List<int>() { 0, 1, 2, 3, 4, 5 };

        for (int i = 0; i < probability.Count; i++)
        {
            if (probability[i] == 0)
            {
                tempList.Remove(i);
            }
        }

        if (currentLevel.StraightFailCount > 10)
        {
            tempList.Remove(1);
            tempList.Remove(2);
        }
        else if (currentLevel.StraightFailCount > 5)
        {
            if (tempList.Count > 5)
            {
                tempList.Remove(1);
            }
            else
            {
                tempList.Remove(2);
            }
        }


        return tempList;
    }
    /// <summary>
    /// Uniform draw from the allowed slots; the probability values themselves do not weight it.
    /// </summary>
    public int GetRandomType()
    {
        return colorIndices[BMTool.Rand(0, colorIndices.Count)];
    }

    public List<Board> GetBoardsFromDistance(Point pt, int distMin, int distMax)
    {
        return GetBoardsFromDistance(this[pt], distMin, distMax);
    }

    /// <summary>
    /// Gathers every ring from distMin to distMax inclusive; (1, 2) returns the ring at 1 followed
    /// by the ring at 2.
    /// </summary>
    public List<Board> GetBoardsFromDistance(Board point, int distMin, int distMax)
    {
        List<Board> _boards = new List<Board>();

        for (int i = distMin; i <= distMax; i++)
        {
            _boards.AddRange(GetBoardsFromDistance(point, i));
        }
        return _boards;
    }

    public List<Board> GetBoardsFromDistance(Point pt, int dist)
    {
        return GetBoardsFromDistance(this[pt], dist);
    }

    /// <summary>
    /// Scans all 81 cells and keeps those at exactly dist from the centre, so dist 0 returns just
    /// the centre cell.
    /// </summary>
    public List<Board> GetBoardsFromDistance(Board _board, int dist)
    {
        Debugger.Assert(_board != null, "GameManager.GetBoardsFromDistance : Board is null.");

        List<Board> boards = new List<Board>();

        foreach (Board b in this.boards)
        {
            if (BoardRadiusDistance(_board.PT, b.PT) == dist)
                boards.Add(b);
        }

        return boards;
    }
    /// <summary>
    /// Equals max(dX, dY), since |dX - dY| never exceeds the larger of the two: an offset of (2, 3)
    /// gives 3, and all eight surrounding cells are at 1.
    /// </summary>
    public int BoardRadiusDistance(Point ptA, Point ptB)
    {
        int dX = Mathf.Abs(ptA.X - ptB.X);
        int dY = Mathf.Abs(ptA.Y - ptB.Y);

        return Mathf.Max(dX, dY, Mathf.Abs(dX - dY));
    }

    /// <summary>
    /// Clears every coroutine, including the pump, so its flag is reset here because the pump
    /// cannot reset it itself. Boards get their game-start setup while the state is NULL or, after
    /// a Reset, PENDING.
    /// </summary>
    public void ReadyGame()
    {
        if (State == JMF_GAMESTATE.NULL || State == JMF_GAMESTATE.PENDING)
        {
            foreach (Board b in boards)
            {
                b.onGameStart();
            }
        }

        // Swaps stay off until StartGame.
        canMove = false;

        // Treasure levels get markers at each goal; other levels remove leftover markers.
        if (JMFUtils.WC.isTreasureGame == true)
        {
            ArrangeTriangles();
        }
        else
        {
            ClearTriangles();
        }

        StopAllCoroutines();

        enabledPump = false;


        JMFRelay.onGameReady();
    }

    /// <summary>
    /// Starts the pump only from NULL or PENDING, so calling it twice cannot run two loops.
    /// </summary>
    public void StartGame()
    {
        if (State == JMF_GAMESTATE.NULL || State == JMF_GAMESTATE.PENDING)
        {
            State = JMF_GAMESTATE.ACTIVE;

            StartCoroutine(CoDropAndMatch());

            canMove = true;
            JMFRelay.onGameStart();
        }
        else
        {
            Debug.Log("Game already started... cannot start the game again!");
        }
    }
    /// <summary>
    /// Only resumes from OVER. It restarts the loop that EndGame stopped and clears the bomb and
    /// penguin flags, so ProcessForceGameOver does not end the game again on the first settled
    /// board.
    /// </summary>
    public void ContinueGame()
    {
        if (State == JMF_GAMESTATE.OVER)
        {
            State = JMF_GAMESTATE.ACTIVE;

            StartCoroutine(CoDropAndMatch());

            canMove = true;

            ExplodedBomb = false;
            EscapedPenguin = false;
        }
    }
    /// <summary>
    /// State is set to OVER first, then every coroutine is stopped, so the loop never reaches its
    /// own flag reset and the flag is cleared here.
    /// </summary>
    public void EndGame()
    {
        State = JMF_GAMESTATE.OVER;

        StopAllCoroutines();

        enabledPump = false;

        canMove = false;
    }


    /// <summary>
    /// The loop does nothing in PAUSE while CoSuggestPiece keeps pulsing the hint.
    /// </summary>
    public void Pause()
    {
        State = JMF_GAMESTATE.PAUSE;
    }
    /// <summary>
    /// Sets ACTIVE from whatever state is current.
    /// </summary>
    public void Resume()
    {
        State = JMF_GAMESTATE.ACTIVE;
    }

    private List<GameObject> triangles = new List<GameObject>();
    void ClearTriangles()
    {
        foreach (GameObject go in triangles)
        {
            BMPool.Abandon(go);
        }
        triangles.Clear();
    }

    /// <summary>
    /// Clears old markers first so repeated calls do not stack them; each marker sits half a cell
    /// below its goal cell's centre, in front of the board at z = -10.
    /// </summary>
    void ArrangeTriangles()
    {
        ClearTriangles();

        foreach (Vector2 pt in JMFUtils.WC.treasureGoal)
        {
            GameObject go = BMPool.GetItem("Triangle", transform);

            Vector3 v = this[(int)pt.x, (int)pt.y].localPos;
            v.y -= Size * .5f;
            v.z = -10f;

            go.transform.localPosition = v;

            triangles.Add(go);
        }
    }

    /// <summary>
    /// Returns the slot of a filled, non-special cell found in random index order over all 81
    /// cells; the callback returns false once one is found. If none qualifies the result stays 0.
    /// </summary>
    public int GetExistType()
    {
        int slotNum = 0;

        BMTool.ExecuteForEachRandomIndex(0, boards.Length - 1, (int index) =>
        {
            if (!this[index].isFilled)
                return true;

            if (this[index].pd.isSpecial)
                return true;

            slotNum = this[index].piece.slotNum;
            return false;
        });

        return slotNum;
    }

    /// <summary>
    /// Places each pending item on a random filled NormalPiece cell on a BasicPanel, scanning rows
    /// and columns in random order. Rainbow goes first, then bomb, then liner, and each flag is
    /// cleared once used. The inner callback returns false when nothing is pending, and the outer
    /// one stops when all three flags are clear.
    /// </summary>
    public void AllocateItems()
    {
        BMTool.ExecuteForEachRandomIndex(0, 8, (int y) =>
        {
            BMTool.ExecuteForEachRandomIndex(0, 8, (int x) =>
            {
                if (!this[x, y].isFilled)
                    return true;

                if (!(this[x, y].panel.pnd is BasicPanel))
                {
                    return true;
                }

                if ((this[x, y].pd is NormalPiece) == false)
                {
                    return true;
                }

                if (itemRainbow)
                {
                    // The rainbow special is always set to slot 0 before conversion.
                    this[x, y].piece.slotNum = 0;
                    this[x, y].piece.specialMe(GetPieceType<SpecialFive>());
                    itemRainbow = false;
                }
                else if (itemBomb)
                {
                    this[x, y].piece.specialMe(GetPieceType<BombPiece>());
                    itemBomb = false;
                }
                else if (itemLiner)
                {
                    PieceDefinition pd = null;

                    if (BMTool.Rand(0, 2) == 0)
                        pd = GetPieceType<HorizontalPiece>();
                    else
                        pd = GetPieceType<VerticalPiece>();

                    this[x, y].piece.specialMe(pd);
                    itemLiner = false;
                }
                else
                {
                    return false;
                }

                return true;
            });

            if (!itemRainbow && !itemBomb && !itemLiner)
                return false;

            return true;
        });
    }

    /// <summary>
    /// Picks one attack type and one colour shared by every target, then chooses up to attackCount
    /// random filled BasicPanel cells; fewer cells mean fewer targets. Each target stays flagged
    /// busy while a block flies at it, and on landing loses its piece and is converted.
    /// </summary>
    public void AttackByYeti(int attackCount)
    {
        if (attackCount <= 0) return;

        int attackType = GetYetiAttackType();

        int randomIndex = GetRandomType();

        List<Board> candidates = new List<Board>();

        List<Board> targetBoards = new List<Board>();

        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (!(this[x, y].panel.pnd is BasicPanel))
                    continue;

                if (this[x, y].isFilled)
                {
                    candidates.Add(this[x, y]);
                }
            }
        }

        BMTool.ExecuteForEachRandomIndex(0, candidates.Count - 1, (int index) =>
        {
            targetBoards.Add(candidates[index]);

            attackCount--;

            return attackCount > 0;
        });

        for (int i = 0; i < targetBoards.Count; i++)
        {
            Board targetBoard = targetBoards[i];

            GameObject block = GetAttackBlock(attackType, targetBoard.panel.defaultPanel.transform.localScale, randomIndex);

            targetBoard.isBeingDelayed = true;

            ThrowBlockByYeti(block, targetBoard.position, () =>
                {
                    // The conversion changes the board, so the move check runs again on the next
                    // loop iteration.
                    checkedPossibleMove = false;

                    targetBoard.isActive = true;
                    targetBoard.isBeingDelayed = false;

                    if (targetBoard.isFilled)
                        targetBoard.piece.Remove();

                    ConvertBlockByYeti(targetBoard, attackType, randomIndex);
                });
        }
    }

    /// <summary>
    /// Types 5 to 8 give a snowman panel, penguin, spiral snow or time bomb. Any other type becomes
    /// a snow panel whose durability equals the type, so type 2 gives durability 2.
    /// </summary>
    void ConvertBlockByYeti(Board _board, int attackType, int index)
    {
        Debugger.Assert(_board != null, "GameManager.ConvertBlockByYeti : Board is null.");

        switch (attackType)
        {
            case 5:
                _board.panel.setType( GetPanelType<SnowmanPanel>(), 0 );
                break;

            case 6:
                _board.ResetPiece(GetPieceType<PenguinPiece>(), index, true);
                break;

            case 7:
                _board.ResetPiece(GetPieceType<SpiralSnowPiece>(), 0, true);
                break;

            case 8:
                _board.ResetPiece(GetPieceType<TimeBombPiece>(), index, true);
                break;

            default:
                _board.panel.setType(GetPanelType<SnowPanel>(), attackType);
                break;
        }
    }

    /// <summary>
    /// The flying block uses the same choice as ConvertBlockByYeti: skin 0, the colour index, or
    /// the snow skin numbered by the attack type, scaled to the target panel.
    /// </summary>
    GameObject GetAttackBlock(int attackType, Vector3 scale, int index)
    {
        GameObject block = null;

        switch (attackType)
        {
            case 5:
                block = BMPool.GetItem(GetPanelType<SnowmanPanel>().skin[0].name, JMFUtils.GM.transform);
                break;

            case 6:
                block = BMPool.GetItem(GetPieceType<PenguinPiece>().skin[index].name, JMFUtils.GM.transform);
                break;

            case 7:
                block = BMPool.GetItem(GetPieceType<SpiralSnowPiece>().skin[0].name, JMFUtils.GM.transform);
                break;

            case 8:
                block = BMPool.GetItem(GetPieceType<TimeBombPiece>().skin[index].name, JMFUtils.GM.transform);
                break;

            default:
                block = BMPool.GetItem(GetPanelType<SnowPanel>().skin[attackType].name, JMFUtils.GM.transform);
                break;
        }

        block.transform.localScale = scale;
        return block;
    }

    /// <summary>
    /// Weighted pick over the Yeti attack probabilities, working exactly as
    /// GetMysteryConversionCaseIdx does.
    /// </summary>
    int GetYetiAttackType()
    {
        int sum = 0;
        int acc = 0;

        int[] ary = JMFUtils.WC.attackConvertProbability;

        foreach (int v in ary)
        {
            sum += v;
        }

        int prob = BMTool.Rand(0, sum);

        for (int i = 0; i < ary.Length; i++)
        {
            acc += ary[i];

            if (prob < acc)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Throws from three units above the Yeti and one unit toward the camera, starting at half
    /// scale. It grows while moving for 0.5 s, pops to 1.15x for 0.2 s and settles for 0.2 s, 0.9 s
    /// in all. The sorting layer is restored before the block returns to the pool, so reused blocks
    /// start on Default.
    /// </summary>
    void ThrowBlockByYeti(GameObject block, Vector3 targetPos, Action callback)
    {
        Debugger.Assert(block != null, "GameManager.ThrowBlockByYeti : Block is null.");

        Vector3 originScale = block.transform.localScale;

        Vector3 startPos = Yeti.Current.transform.position;
        startPos.y += 3;
        startPos.z -= 1;

        block.transform.position = startPos;
        block.transform.localScale = originScale * 0.5f;

        block.GetComponent<SpriteRenderer>().renderer.sortingLayerName = "Particle";

        Sequence seq = DOTween.Sequence();
        seq.Append(block.transform.DOMove(targetPos, 0.5f).SetEase(Ease.InQuad));
        seq.Insert(0.0f, block.transform.DOScale(originScale, 0.5f).SetEase(Ease.InQuad));

        seq.Append(block.transform.DOScale(originScale * 1.15f, 0.2f).SetEase(Ease.OutQuad));

        seq.Append(block.transform.DOScale(originScale, 0.2f).SetEase(Ease.InQuad));

        seq.OnComplete(() =>
        {
            block.GetComponent<SpriteRenderer>().renderer.sortingLayerName = "Default";
            BMPool.Abandon(block);

            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Prints the top row (y = 8) first. An empty panel prints "9", a filled cell its slot digit,
    /// and an empty non-empty-panel cell prints nothing, so rows can differ in length.
    /// </summary>
    public override string ToString()
    {
        string s = string.Empty;

        for (int y = HEIGHT - 1; y >= 0; y--)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (this[x, y].panel.pnd is EmptyPanel)
                {
                    s += "9";
                }
                else if (this[x, y].isFilled)
                {
                    s += this[x, y].piece.slotNum.ToString();
                }
            }

            s += "\n";
        }

        return s;
    }
    #endregion
}
