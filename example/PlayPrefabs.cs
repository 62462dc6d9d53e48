/*
 * Registers the prefabs for the road into play and for the play scene itself. RegisterPlay runs
 * the theme and level setup, the board and the overlay, then the popups of play, and finally
 * adjusts prefabs whose editor wiring differs from what RegisterPrefab builds by itself. Array
 * fields get their sizes from Lengths. Several steps load back, through Resources.Load, prefabs
 * that an earlier step registered, so the order of the calls matters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The way into play and the play scene, as the editor set them up: the theme and level scenes,
    /// the board with its piece and panel definitions (in the order of Data.Level's indices) and
    /// their skins, the overlay with its mission views, the popups of play and the pooled effects.
    /// </summary>
    public static partial class Prefabs
    {
        static void RegisterPlay()
        {
            RegisterThemeAndLevels();
            RegisterBoard();
            RegisterOverlay();

            // These popups need no sized array fields.
            Simulation.RegisterPrefab("RibbonPopup", null, typeof(RibbonPopupHandler));
            Simulation.RegisterPrefab("PausePopup", null, typeof(PausePopupHandler));
            Simulation.RegisterPrefab("HowToPlayPopup", Lengths("pages", 3), typeof(HowToPlayPopupHandler));
            Simulation.RegisterPrefab("BuyPopup", Lengths("itemIcons", 1, "prices", 3), typeof(BuyPopupHandler));
            GameObject fail = Simulation.RegisterPrefab("FailPopup", Lengths("rewards", 3, "buttons", 2), typeof(FailPopupHandler));
            GameObject clear = Simulation.RegisterPrefab("ClearPopup", Lengths("stars", 3, "rewards", 3, "particles", 3, "buttons", 3), typeof(ClearPopupHandler));
            // Each result button is its sprite and collider, which take touches once it has faded in.
            foreach (ClearPopupButton[] buttons in new[] { fail.GetComponent<FailPopupHandler>().buttons, clear.GetComponent<ClearPopupHandler>().buttons })
                foreach (ClearPopupButton button in buttons)
                {
                    // DestroyImmediate removes the old collider's object at once, leaving the
                    // BoxCollider and tk2dSprite on the button itself as the ones the button
                    // refers to.
                    UnityEngine.Object.DestroyImmediate(button.buttonCollider.gameObject);
                    button.buttonCollider = (BoxCollider)Simulation.Attach(button.gameObject, typeof(BoxCollider));
                    button.sprites = new tk2dBaseSprite[] { (tk2dSprite)Simulation.Attach(button.gameObject, typeof(tk2dSprite)) };
                }
            foreach (Type popup in new[] { typeof(ThemeOpenPopupHandler), typeof(ThemeClearPopupHandler), typeof(ThemePurchasePopupHandler),
                typeof(AreaClearPopupHandler), typeof(RatePopupHandler), typeof(FanLetterPopupHandler) })
                Simulation.RegisterPrefab(popup.Name.Replace("Handler", string.Empty), null, popup);
            Simulation.RegisterPrefab("TutorialOverlay", null, typeof(TutorialOverlayHandler));

            // The continue items sit in a row of their own, which the popup centres.
            GameObject cont = Simulation.RegisterPrefab("ContinuePopup", Lengths("items", 4, "missions", 3), typeof(ContinuePopupHandler));
            // The row is made first so that Nest can place each of items[0] to items[3] inside it.
            GameObject row = Simulation.NewAsset("itemRow");
            row.transform.SetParent(cont.transform, false);
            for (int i = 0; i < 4; ++i)
                Nest(cont, "items[" + i + "]", "itemRow");
        }

        static void RegisterThemeAndLevels()
        {
            GameObject theme = Simulation.RegisterPrefab("ThemeScene", null, typeof(ThemeSceneHandler));
            // The hardcore object starts hidden.
            theme.GetComponent<ThemeSceneHandler>().hardcore.SetActive(false);
            GameObject page = Child(theme, "scrollPage/pageTemplate");
            Simulation.Attach(page, typeof(BoxCollider));
            // The page template gets a collider and a ThemePage with three areas. Each area is
            // moved under subArea and given a collider and a sprite, and its area value is its
            // index.
            ThemePage themePage = (ThemePage)Simulation.Attach(page, typeof(ThemePage), Lengths("areas", 3));
            for (int i = 0; i < 3; ++i)
            {
                themePage.areas[i].transform.SetParent(themePage.subArea.transform, false);
                themePage.areas[i].area = (THEME_AREA)i;
                Simulation.Attach(themePage.areas[i].gameObject, typeof(BoxCollider));
                Simulation.Attach(themePage.areas[i].gameObject, typeof(tk2dSprite));
            }
            Simulation.RegisterPrefab("Penguin", null, typeof(Animator));

            GameObject level = Simulation.RegisterPrefab("LevelScene", null, typeof(LevelSceneHandler));
            // The level scene's margin is a fixed value.
            level.GetComponent<LevelSceneHandler>().margin = new Vector2(1.5f, 0.3f);
            GameObject title = Simulation.RegisterPrefab("AreaTitle", null, typeof(AreaTitle));
            Add(title, "comingSoon", typeof(MeshRenderer));
            Simulation.RegisterPrefab("Level", Lengths("stars", 3), typeof(LevelItem), typeof(BoxCollider));

            // Each booster toggle is the button of its booster slot.
            GameObject ready = Simulation.RegisterPrefab("PlayReadyPopup", Lengths("stars", 3, "missions", 3, "missionIcons", 3, "missionTexts", 3, "boosters", 3), typeof(PlayReadyPopupHandler));
            Add(ready, "playButtonEffect", typeof(ButtonParticle));
            PlayReadyPopupHandler handler = ready.GetComponent<PlayReadyPopupHandler>();
            for (int i = 0; i < 3; ++i)
            {
                // Each slot is a new object under the popup holding a BoosterItem whose type is
                // its index and whose button is the toggle's object. The toggle gets a tk2dUIItem,
                // and the booster is bound before its button moves under the slot.
                GameObject slot = Simulation.NewAsset("boosterItems[" + i + "]");
                slot.transform.SetParent(ready.transform, false);
                GameObject button = handler.boosters[i].gameObject;
                handler.boosters[i].uiItem = (tk2dUIItem)Simulation.Attach(button, typeof(tk2dUIItem));
                BoosterItem booster = slot.AddComponent<BoosterItem>();
                booster.type = (BOOSTER_ITEM_TYPE)i;
                booster.button = button;
                Simulation.Bind(booster);
                button.transform.SetParent(slot.transform, false);
            }
        }

        /// <summary>
        /// Kept in step with pieceSkins in RegisterBoard and with Data.Level's piece indices, which
        /// createdByMatch compares against.
        /// </summary>
        static readonly string[] PieceKinds =
        {
            "NormalPiece", "HorizontalPiece", "VerticalPiece", "BombPiece", "SpecialFive",
            "NormalFrogPiece", "HorizontalFrogPiece", "VerticalFrogPiece", "BombFrogPiece", "SpecialFrogPiece",
            "PenguinPiece", "SpiralSnowPiece", "TimeBombPiece", "ChameleonPiece", "MysteryPiece",
            "IcePopPiece", "IcecreamConePiece", "GhostPiece",
        };

        /// <summary>
        /// Kept in step with panelSkins in RegisterBoard.
        /// </summary>
        static readonly string[] PanelKinds =
        {
            "BasicPanel", "EmptyPanel", "FrostPanel", "SnowPanel", "CagePanel", "SnowmanPanel", "FactoryPanel",
            "ConveyorPanel", "PortalA", "PortalB", "CreatorPanel", "CreatorBombPanel", "CreatorSpiralPanel",
            "CreatorSpiralBombPanel", "CreatorIcecreamPanel", "CreatorIcecreamBombPanel", "CreatorIcecreamSpiralPanel",
            "CakePanel", "CavePanel",
        };

        static void RegisterBoard()
        {
            GameObject play = Simulation.RegisterPrefab("PlayScene", null, typeof(PlaySceneHandler));
            Simulation.Attach(NewChild(play, "ScoreProgress"), typeof(ScoreProgress), Lengths("stars", 3));
            for (int i = 0; i < 3; ++i)
                Add(play, "ScoreProgress/stars[" + i + "]", typeof(ParticleSystem));

            GameObject board = NewChild(play, "GameManager");
            GameManager gm = (GameManager)Simulation.Attach(board, typeof(GameManager));
            // eliminateStartMatch is set on the board's GameManager.
            gm.eliminateStartMatch = true;
            Add(board, "bound", typeof(MeshFilter));
            Add(board, "boundShadow", typeof(MeshFilter));

            Type normal = typeof(Block), frog = typeof(Frog);
            Type[] pieceSkins = { normal, normal, normal, normal, normal, frog, frog, frog, frog, frog,
                typeof(Penguin), typeof(SpiralSnow), typeof(TimeBomb), typeof(Chameleon), typeof(Mystery),
                typeof(IcePop), typeof(IcecreamCone), normal };
            for (int i = 0; i < PieceKinds.Length; ++i)
            {
                // The type is looked up by name in the assembly named Game, and the definition is
                // attached to the piece manager.
                PieceDefinition pd = (PieceDefinition)Simulation.Attach(gm.pieceManager, Type.GetType(PieceKinds[i] + ", Game"));
                // The colourless kinds have one skin, the others one per colour.
                bool single = PieceKinds[i] == "SpecialFive" || PieceKinds[i] == "SpecialFrogPiece" || pieceSkins[i] == typeof(SpiralSnow)
                    || pieceSkins[i] == typeof(IcePop) || pieceSkins[i] == typeof(IcecreamCone);
                pd.skin = Skins(PieceKinds[i], single ? 1 : 6, pieceSkins[i]);
                // Only the kinds up to SPECIAL_FIVE_PIECE, plus HORIZONTAL_FROG_PIECE through
                // SPECIAL_FROG_PIECE, are marked as made by a match.
                pd.createdByMatch = i <= Data.Level.SPECIAL_FIVE_PIECE || (i >= Data.Level.HORIZONTAL_FROG_PIECE && i <= Data.Level.SPECIAL_FROG_PIECE);
            }

            // The plain tile under every cell, then each panel's skins, one per durability.
            Simulation.RegisterPrefab("DefaultPanel", null, typeof(DefaultPanel), typeof(SpriteRenderer));
            // Skin counts per panel kind: FrostPanel's 3 gives FrostPanel0 to FrostPanel2, while
            // BasicPanel and EmptyPanel get 0 and so an empty skin array.
            int[] panelSkins = { 0, 0, 3, 5, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 3, 1 };
            for (int i = 0; i < PanelKinds.Length; ++i)
            {
                PanelDefinition pnd = (PanelDefinition)Simulation.Attach(gm.panelManager, Type.GetType(PanelKinds[i] + ", Game"));
                Type skin = PanelKinds[i].StartsWith("Creator") ? typeof(Creator) : PanelKinds[i] == "ConveyorPanel" ? typeof(Conveyor)
                    : PanelKinds[i] == "CavePanel" ? typeof(YetiCave) : typeof(Panel);
                // Every creator kind shares the skin name "Creator". The first one registers it,
                // and the later ones find it through Resources.Load and reuse it, because it
                // already has the Creator component.
                pnd.skin = Skins(PanelKinds[i].StartsWith("Creator") ? "Creator" : PanelKinds[i], panelSkins[i], skin);
            }
            // The portals and the cave are loaded back by name, so this runs only after the skin
            // loop above has registered them.
            foreach (string portal in new[] { "PortalA", "PortalB" })
                Simulation.Attach((GameObject)Resources.Load(portal), typeof(PortalAnimation));
            ((GameObject)Resources.Load("CavePanel")).GetComponent<YetiCave>().sprites = Sprites(4);

            Simulation.RegisterPrefab("Yeti", null, typeof(Yeti));
            GameObject ball = Simulation.RegisterPrefab("YetiAttackBall", null, typeof(YetiAttackBall), typeof(SpriteRenderer));
            ball.GetComponent<YetiAttackBall>().sprites = Sprites(6);

            Simulation.RegisterPrefab("BlockPoint", null, typeof(BlockPoint));
            GameObject crash = Simulation.RegisterPrefab("BlockCrash", null, typeof(BlockCrash));
            BlockCrash blockCrash = crash.GetComponent<BlockCrash>();
            // Six colours and six new materials, as many as the coloured skins.
            blockCrash.colors = new Color[6];
            blockCrash.materials = new Material[6];
            for (int i = 0; i < 6; ++i)
                blockCrash.materials[i] = new Material();
            Add(crash, "piece", typeof(MeshRenderer));
            Simulation.RegisterPrefab("SpecialEffect", Lengths("frostLines", 4), typeof(SpecialEffect));
            // SpecialEffect is loaded back after registration to add its frostBlock child.
            Add((GameObject)Resources.Load("SpecialEffect"), "frostBlock", typeof(FrostBlock));
            GameObject ghost = Simulation.RegisterPrefab("GhostEffect", null, typeof(GhostEffect));
            Add(ghost, "sprite", typeof(tk2dSpriteAnimator));
            Simulation.RegisterPrefab("Lightning", null, typeof(Lightning));
            Simulation.RegisterPrefab("WordEffect", null, typeof(WordEffect));
            // Both particle prefabs are set up the same way.
            foreach (string particle in new[] { "CreateChocolate", "AttackParticle" })
                Simulation.RegisterPrefab(particle, Lengths("particleSystems", 1), typeof(ParticlePlayer));
        }

        static void RegisterOverlay()
        {
            GameObject overlay = Simulation.RegisterPrefab("PlayOverlay", Lengths("itemButtons", 3), typeof(PlayOverlayHandler));
            PlayOverlayHandler handler = overlay.GetComponent<PlayOverlayHandler>();
            // The board mask starts hidden.
            handler.boardMask.SetActive(false);
            for (int i = 0; i < 3; ++i)
            {
                // Each item button's type is its index, and it gets a sprite and a collider so it
                // can take touches.
                handler.itemButtons[i].itemType = (PLAY_ITEM_TYPE)i;
                Simulation.Attach(handler.itemButtons[i].gameObject, typeof(tk2dSprite));
                Simulation.Attach(handler.itemButtons[i].gameObject, typeof(BoxCollider));
            }
            // The hammer and cross-bomb toggles are their item buttons, so a lock reaches them.
            UnityEngine.Object.DestroyImmediate(handler.hammerItem.gameObject);
            UnityEngine.Object.DestroyImmediate(handler.boomItem.gameObject);
            handler.hammerItem = (tk2dUIToggleButton)Simulation.Attach(handler.itemButtons[(int)PLAY_ITEM_TYPE.HAMMER].gameObject, typeof(tk2dUIToggleButton));
            handler.boomItem = (tk2dUIToggleButton)Simulation.Attach(handler.itemButtons[(int)PLAY_ITEM_TYPE.BOMB].gameObject, typeof(tk2dUIToggleButton));

            // The mission views in MISSION_TYPE's order, each hidden until its level shows it; a view
            // of two goals keeps each goal's icon and count under its slot "A" or "B".
            Type[] views = { typeof(ShadeMission), typeof(SnowmanMission), typeof(JewelMission), typeof(CollectMission),
                typeof(SpecialJewelMission), typeof(PenguinMission), typeof(YetiMission), typeof(ScoreMission) };
            // One target per view, in the same order as views.
            handler.mission.targets = new GameObject[views.Length];
            for (int i = 0; i < views.Length; ++i)
            {
                GameObject target = NewChild(handler.mission.gameObject, views[i].Name);
                Simulation.Attach(target, views[i]);
                foreach (string slot in new[] { "A", "B" })
                {
                    // Views without goA or goB skip that slot. When it exists, it is renamed A or
                    // B and takes iconA, countA and completeIconA (or the B set) as its children.
                    Transform go = target.transform.Find("go" + slot);
                    if (go == null)
                        continue;
                    go.name = slot;
                    foreach (string part in new[] { "icon", "count", "completeIcon" })
                        target.transform.Find(part + slot).SetParent(go, false);
                }
                // Each view starts inactive.
                target.SetActive(false);
                handler.mission.targets[i] = target;
            }
        }

        static GameObject NewChild(GameObject parent, string name)
        {
            GameObject child = Simulation.NewAsset(name);
            // Passing false keeps the child's local position, rotation and scale as they were.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Registers a kind's skins, kind0, kind1… (or kind alone for one), each with its component.
        /// </summary>
        static GameObject[] Skins(string kind, int count, Type component)
        {
            // A count above one appends the index, so ("FrostPanel", 3) gives FrostPanel0 to
            // FrostPanel2, and ("Creator", 1) gives Creator. A count of 0 returns an empty array.
            GameObject[] skins = new GameObject[count];
            for (int i = 0; i < count; ++i)
            {
                string name = count > 1 ? kind + i : kind;
                skins[i] = (GameObject)Resources.Load(name);
                // A loaded prefab is reused only when it already has the component; otherwise one
                // is registered with that component and a SpriteRenderer.
                if (skins[i] == null || skins[i].GetComponent(component) == null)
                    skins[i] = Simulation.RegisterPrefab(name, null, component, typeof(SpriteRenderer));
            }
            return skins;
        }

        /// <summary>
        /// Returns count new, separate Sprite objects.
        /// </summary>
        static Sprite[] Sprites(int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; ++i)
                sprites[i] = new Sprite();
            return sprites;
        }
    }
}
