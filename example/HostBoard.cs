/*
 * Shows the play board as text and touches it the way a finger would. PrintBoard, reached from
 * Show, draws each cell from PieceCode and PanelCode, then lists the score, the moves or time, the
 * missions and the time bombs. Board handles swap and tap: it checks the numbers and the scene,
 * then sends Unity mouse messages to the cell's piece and panel trackers. Swipe drags across the
 * scene's page scroller. Each touch goes through Touch, which moves the simulated pointer before
 * sending its message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The play scene's board for the player: show prints it, swap and tap touch its cells through
    /// their trackers as a finger would.
    /// </summary>
    public static partial class Host
    {
        /// <summary>
        /// Indexed by a piece's slot number, so slot 0 prints R and slot 5 prints O; a slot beyond
        /// the string prints ?.
        /// </summary>
        static readonly string COLORS = "RYGBPO";

        /// <summary>
        /// The kind letters of the pieces that have a colour.
        /// </summary>
        static readonly Dictionary<Type, string> KINDS = new Dictionary<Type, string>
        {
            { typeof(NormalPiece), " " }, { typeof(HorizontalPiece), "-" }, { typeof(VerticalPiece), "|" }, { typeof(BombPiece), "*" },
            { typeof(NormalFrogPiece), "f" }, { typeof(HorizontalFrogPiece), "h" }, { typeof(VerticalFrogPiece), "v" }, { typeof(BombFrogPiece), "b" },
            { typeof(PenguinPiece), "p" }, { typeof(TimeBombPiece), "t" }, { typeof(ChameleonPiece), "c" }, { typeof(MysteryPiece), "?" }, { typeof(GhostPiece), "g" },
        };

        /// <summary>
        /// Two letters for the piece: its colour and kind; .. for a cell waiting for one.
        /// </summary>
        static string PieceCode(Board b)
        {
            // An empty cell still takes two characters, .. or two spaces, so the columns line up.
            if (!b.isFilled)
                return b.panel.pnd.hasStartingPiece ? ".." : "  ";
            PieceDefinition pd = b.pd;
            // Example: slot 2 with a HorizontalPiece gives "G-".
            string color = b.piece.slotNum < COLORS.Length ? COLORS[b.piece.slotNum].ToString() : "?";
            // The colourless kinds get fixed two-letter codes instead of a colour.
            if (pd is SpecialFive || pd is SpecialFrogPiece) return pd is SpecialFive ? "@@" : "@f";
            if (pd is SpiralSnowPiece) return "%%";
            if (pd is IcePopPiece) return "ii";
            if (pd is IcecreamConePiece) return "vv";
            return color + KINDS[pd.GetType()];
        }

        /// <summary>
        /// Two letters for the panel: its kind and durability, a portal's setting, a dispenser's
        /// kind (0 to 6 in the order of Data.Level's indices) or a belt's direction; nothing for a
        /// plain cell.
        /// </summary>
        static string PanelCode(Board b)
        {
            // Kinds with durability append it, so a FrostPanel at durability 2 prints "#2".
            PanelDefinition pnd = b.panel.pnd;
            string d = b.panel.durability.ToString();
            if (pnd is FrostPanel) return "#" + d;
            if (pnd is CagePanel) return "[" + d;
            if (pnd is SnowmanPanel) return "&" + d;
            if (pnd is CakePanel) return "K" + d;
            if (pnd is SnowPanel) return "S" + d;
            // The offset of this definition in GameManager's panelTypes from CREATOR_PANEL, so the
            // entry just after it prints "C1".
            if (pnd is CreatorPanel) return "C" + (Array.IndexOf(JMFUtils.GM.panelTypes, pnd) - Data.Level.CREATOR_PANEL);
            if (pnd is FactoryPanel) return "M ";
            if (pnd is PortalA || pnd is PortalB) return (pnd is PortalA ? "A" : "B") + b.panel.info;
            if (pnd is CavePanel) return "Y" + ((CavePanel.Info)b.panel.info).Index;
            if (pnd is ConveyorPanel)
            {
                ConveyorPanel.Info info = (ConveyorPanel.Info)b.panel.info;
                // The direction's integer picks a character: 0 gives ^, 1 v, 2 <, 3 >.
                return "=" + "^v<>"[(int)info.Direction];
            }
            // Any other kind, BasicPanel among them, prints two spaces.
            return "  ";
        }

        /// <summary>
        /// The board from the top row down, a cell as ~ when ice shades it, its piece and its panel
        /// (blank for no cell); then the score, what is left of moves or time, the missions and the time bombs.
        /// </summary>
        static void PrintBoard()
        {
            GameManager gm = JMFUtils.GM;
            WinningConditions wc = JMFUtils.WC;
            // The header's 0 to 8 matches the range Board accepts.
            Print("  board (" + gm.State + "), x from 0 to 8, y from 8 down to 0:");
            List<string> bombs = new List<string>();
            // Rows go from HEIGHT - 1 down so the top row prints first. Each cell is six
            // characters: a space, the shade mark, two for the piece and two for the panel; a
            // missing cell is six spaces.
            for (int y = GameManager.HEIGHT - 1; y >= 0; --y)
            {
                string row = "   " + y + " ";
                for (int x = 0; x < GameManager.WIDTH; ++x)
                {
                    Board b = gm[x, y];
                    if (b.panel.pnd is EmptyPanel)
                        row += "      ";
                    else
                        row += " " + (b.panel.shadedDurability > -1 ? "~" : " ") + PieceCode(b) + PanelCode(b);
                    // Bombs are gathered in print order, each with its position and FallBackTime.
                    if (b.pd is TimeBombPiece)
                        bombs.Add(b.PT + " " + b.piece.thisPiece.GetComponent<TimeBomb>().FallBackTime);
                }
                Print(row.TrimEnd());
            }

            // Timer games round up the remaining seconds: TimeGiven 60 and timeKeeper 12.3 print
            // 48. Other games print allowedMoves minus moves.
            Print("  score: " + gm.score + (wc.isTimerGame ? ", time left: " + Mathf.CeilToInt(wc.TimeGiven - wc.timeKeeper) : ", moves left: " + (wc.allowedMoves - gm.moves)));
            List<string> missions = new List<string>();
            if (wc.isClearShadedGame) missions.Add("ice " + GameManager.ShadedCount);
            if (wc.isClearChocolateGame) missions.Add("snowmen " + SnowmanPanel.TotalCount);
            if (wc.isGetTypesGame)
                missions.Add("jewels " + string.Join(" ", Enumerable.Range(0, wc.numToGet.Length).Where(i => wc.numToGet[i] > 0).Select(i => COLORS[i] + " " + Math.Max(0, wc.remainNumToGet[i]))));
            if (wc.isTreasureGame) missions.Add("ice pops " + wc.icePopCollected + "/" + wc.icePop + ", cones " + wc.icecreamConeCollected + "/" + wc.icecreamCone);
            // Each special jewel is named by casting its index to SJ_COMBINE_TYPE.
            if (wc.isSpecialJewelGame)
                missions.Add("special jewels " + string.Join(" ", Enumerable.Range(0, wc.specialJewels.Length).Where(i => wc.specialJewels[i] > 0).Select(i => (SJ_COMBINE_TYPE)i + " " + wc.specialJewelCollected[i] + "/" + wc.specialJewels[i])));
            if (wc.isPenguinGame) missions.Add("penguins " + gm.penguinMatchCount + "/" + wc.numberOfPenguin);
            if (wc.isYetiGame) missions.Add("yeti health " + wc.yetiHealth);
            if (missions.Count > 0)
                Print("  missions left: " + string.Join(", ", missions));
            if (bombs.Count > 0)
                Print("  time bombs (moves left): " + string.Join(", ", bombs));
        }

        static void Board(string[] words)
        {
            // A word that isn't a number becomes -1 so that it fails the 0 to 8 check below.
            int[] n = words.Skip(1).Select(w => { int v; return int.TryParse(w, out v) ? v : -1; }).ToArray();
            bool swap = words[0] == "swap";
            if (n.Length != (swap ? 4 : 2) || n.Any(v => v < 0 || v > 8))
            {
                Print(swap ? "usage: swap x1 y1 x2 y2 (0 to 8)" : "usage: tap x y (0 to 8)");
                return;
            }
            // The board can only be touched while the play scene is the current scene.
            if (JMFUtils.GM == null || Scene.Current == null || Scene.Current.GetComponent<PlaySceneHandler>() == null)
            {
                Print("no board: the play scene is not open");
                return;
            }
            if (Scene.CurrentPopup() != null || Scene.IsBlocked)
            {
                Print("the board takes no touches now" + (Scene.CurrentPopup() != null ? ": " + Scene.CurrentPopup().name + " is open" : string.Empty));
                return;
            }

            Board from = JMFUtils.GM[n[0], n[1]];
            // The tracker comes only from a filled cell.
            PieceTracker piece = from.isFilled ? from.piece.thisPiece.GetComponent<PieceTracker>() : null;
            if (swap)
            {
                if (piece == null || !piece.enabled)
                {
                    Print("no piece to drag at " + from.PT);
                    return;
                }
                // A finger goes down on the source cell, moves to the destination cell and lifts
                // there. All three messages go to the source piece's tracker, and the destination
                // cell is not checked for a piece.
                Touch(piece.gameObject, from.position, "OnMouseDown");
                Touch(piece.gameObject, JMFUtils.GM[n[2], n[3]].position, "OnMouseDrag");
                Touch(piece.gameObject, JMFUtils.GM[n[2], n[3]].position, "OnMouseUp");
                return;
            }

            // A tap presses and releases the piece, if it has an enabled tracker, and then sends a
            // button-up to the cell's back panel, or else its default panel, if that panel's
            // tracker is enabled.
            if (piece != null && piece.enabled)
            {
                Touch(piece.gameObject, from.position, "OnMouseDown");
                Touch(piece.gameObject, from.position, "OnMouseUp");
            }
            GameObject panel = from.panel.backPanel ?? from.panel.defaultPanel;
            if (panel != null && panel.GetComponent<PanelTracker>().enabled)
                Touch(panel, from.position, "OnMouseUpAsButton");
        }

        /// <summary>
        /// A finger swiped across the scene's page scroller toward a side (left shows the next page).
        /// </summary>
        static void Swipe(string side)
        {
            // Uses the first scroll page under the current scene; a popup or a block also refuses
            // the swipe.
            tk2dUIScrollPage pages = Scene.Current != null ? Scene.Current.GetComponentInChildren<tk2dUIScrollPage>() : null;
            if (pages == null || Scene.CurrentPopup() != null || Scene.IsBlocked)
            {
                Print("nothing to swipe here");
                return;
            }
            Vector3 centre = Camera.main.transform.position;
            // Half a page on each side of the camera, so the drag spans one page length. With
            // pageLength 10, left goes down at +5 and lifts at -5, moving the finger leftward.
            Vector3 step = new Vector3(side == "left" ? -pages.pageLength : pages.pageLength, 0f, 0f) * 0.5f;
            Touch(pages.gameObject, centre - step, "OnMouseDown");
            Touch(pages.gameObject, centre + step, "OnMouseUp");
        }

        static void Touch(GameObject go, Vector3 world, string message)
        {
            // The pointer is placed first so a handler reading it sees this point.
            // DontRequireReceiver makes a missing handler silent.
            Simulation.PointAt(Camera.main.WorldToScreenPoint(world));
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
}
