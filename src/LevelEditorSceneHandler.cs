/*
 * Holds the level editor scene's inspector references and editing state. Its scene lifecycle
 * methods are empty, so only the Modified property has behavior: it stores the flag in
 * LEHelper.didModify and shows it by coloring modifedLabel red when set and clear otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelEditorSceneHandler : SingletonMonoBehaviour<LevelEditorSceneHandler>, IHandlerBase, IGameScene
{
    private const float CELL_GAP_DISTANCE = 66.6f;
    private const float KEYBOARD_INPUT_DELAY = 0.4f;

    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public Transform cellContainer;
    public LECell cellMold;

    public Toggle[] chameleonSpawnToggles;
    public Toggle[] yetiballSpawnToggles;

    public LEItem[] pieces;
    public LEItem[] panels;
    public LEItem shade;
    public LEItem etc;

    public EditLevelConditions conditions;
    public EditWinningConditions winningConditions;

    public Text levelInfoLabel;
    public Text modifedLabel;

    private Data.Level level;
    private List<LECell> cells = new List<LECell>();
    private List<LEItem> tools = new List<LEItem>();

    private bool isNew;

    /// <summary>
    /// The board's dimensions come from GameManager's WIDTH and HEIGHT constants.
    /// </summary>
    private readonly Point boardSize = new Point(GameManager.WIDTH, GameManager.HEIGHT);
    private bool needContinuousKey = false;
    private float inputHoldSec;

    public bool Modified
    {
        get
        {
            return LEHelper.didModify;
        }
        set
        {
            LEHelper.didModify = value;
            // Color.clear makes the label invisible without deactivating it.
            modifedLabel.color = value ? Color.red : Color.clear;
        }
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterScene(object param)
    {
    }

    public void OnLeaveScene()
    {
    }
}
