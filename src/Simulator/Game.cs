/*
 * Keeps a 2048 game as a history of board scenes and makes each move by cloning the newest scene,
 * sliding its tiles line by line, adding cat and collection score bonuses, then dropping the
 * queued next numbers onto random empty cells. TryMoveAndGetNextRegen_Register appends the new
 * scene and trims the oldest, while Revert removes the newest one. Every path leaves at least one
 * scene, so LastScene always has one to return. ToString and CloneFromJson carry the whole history
 * through one JSON object with a "scenes" list.
 */
using System;
using System.Collections.Generic;
using ANMiniJSON;
using WELRIRIO;

namespace Simulator {
    /// <summary>
    /// The 2048 game: a history of Scenes (the last one is the current board).
    /// </summary>
    public class Game {
        // scenes kept in memory and in the saved JSON (undo goes back one step; animations replay the last few)
        const int MaxKeptScenes = 20;

        /// <summary>
        /// Oldest first. The constructor, CloneFromJson, Revert and the trimming after a move all
        /// keep at least one entry here.
        /// </summary>
        List<Scene> scenes = new List<Scene>();

        /// <summary>
        /// One entry per cat that added a positive bonus to one merge, placed at the merge's cell.
        /// </summary>
        public class CatMoveResult {
            public int AfterIndex;
            public decimal CatAddPercent;
        }

        public class MoveResult {
            public Scene CreatedScene;
            public List<CatMoveResult> catMoveResults = new List<CatMoveResult>();
            /// <summary>
            /// Coins per cell index after the move. Two merges ending on the same cell add up.
            /// </summary>
            public Dictionary<int, int> CatCoinGenerated = new Dictionary<int, int>();
            public List<Node> CombinedNodes = new List<Node>();
        }

        /// <summary>
        /// Each initial number goes to a random empty cell of scene 0 and is marked in
        /// NewGeneratedNode. Numbers beyond the free cells are dropped.
        /// </summary>
        public Game(int[] initialNumbers) {
            Scene first = new Scene(0);
            first.id = 0;
            if (initialNumbers != null) {
                foreach (int n in initialNumbers) {
                    int cell = RandomEmptyCell(first);
                    if (cell < 0)
                        break;
                    first.GetNode(cell).number = n;
                    first.NewGeneratedNode.Add(cell);
                }
            }
            scenes.Add(first);
        }

        public Scene LastScene {
            get { return scenes[scenes.Count - 1]; }
        }

        public int SceneCount {
            get { return scenes.Count; }
        }

        public long TotalScore {
            get { return LastScene.Score; }
        }

        /// <summary>
        /// Searches newest first and returns null for an id that was trimmed off or undone.
        /// </summary>
        public Scene GetScene(int id) {
            for (int i = scenes.Count - 1; i >= 0; i--) {
                if (scenes[i].id == id)
                    return scenes[i];
            }
            return null;
        }

        /// <summary>True if some tile can slide or merge in <paramref name="dir"/>.</summary>
        public bool IsMovable(Defines.PuzzleMoveDirection dir) {
            foreach (Node node in LastScene.MyNodes) {
                if (node.number == 0)
                    continue;
                // AdjudicationIndex gives the neighbouring cell in dir. A value outside 0..15, or
                // the node's own index, is taken as the board's edge.
                int next = node.AdjudicationIndex(dir);
                if (next < 0 || next > 15 || next == node.index)
                    continue;
                int other = LastScene.GetNode(next).number;
                if (other == 0 || other == node.number)
                    return true;
            }
            return false;
        }

        public MoveResult TryMoveAndGetNextRegen_Register(Defines.PuzzleMoveDirection dir, List<CatInfo> cats, decimal collectionBuffPercent, object unused) {
            MoveResult result = new MoveResult();

            // Works on a clone, so the current scene stays unchanged until the new one is
            // appended. The cleared marks and flags keep only this move's gains, movements and new
            // tiles.
            Scene scene = LastScene.Clone();
            scene.id = LastScene.id + 1;
            scene.Moved = dir;
            scene.ClearGained();
            scene.ClearMovedMark();
            scene.NewGeneratedNode.Clear();
            foreach (Node node in scene.MyNodes)
                node.JustCombined = false;

            bool moved = false;
            long pureScore = 0;
            // Goes through four lines in the order GetLine gives for dir. Each tile moves on the
            // clone, so later tiles see the earlier moves.
            for (int i = 0; i < 4; i++) {
                foreach (Node node in scene.GetLine(dir, i)) {
                    Scene.MoveResult res = scene.TryToMove(node.index, dir);
                    if (!res.Succeeded)
                        continue;
                    moved = true;
                    if (!res.Combine_Succeeded)
                        continue;

                    result.CombinedNodes.Add(new Node(res.after_index, res.after_index_value));
                    int coins;
                    // TryGetValue leaves coins at 0 for a cell not seen yet.
                    result.CatCoinGenerated.TryGetValue(res.after_index, out coins);
                    result.CatCoinGenerated[res.after_index] = coins + res.Catcoin_Gained;

                    int pure = res.GainedScore_Pure;
                    // pureScore sums only the merges' pure gains, so the collection buff below
                    // does not grow with the cat bonuses.
                    pureScore += pure;
                    if (cats != null) {
                        foreach (CatInfo cat in cats) {
                            decimal percent = cat.ScoreAddingPercentageWhenMove(res);
                            if (percent <= 0)
                                continue;
                            result.catMoveResults.Add(new CatMoveResult() { AfterIndex = res.after_index, CatAddPercent = percent });
                            // The cast truncates the decimal product toward zero: a 15 percent cat
                            // on a pure gain of 8 gives 1.2, so 1 point.
                            long bonus = (long)(percent / 100m * pure); // as CatInfo.ScoreAddingAmountWhenMove
                            scene.Score += bonus;
                            scene.Gained_Score += bonus;
                        }
                    }
                }
            }

            if (!moved) {
                // nothing registered: an unchanged copy of the current scene (callers test IsMovable first)
                Scene same = LastScene.Clone().ClearGained();
                same.NewGeneratedNode.Clear();
                result.CreatedScene = same;
                return result;
            }

            if (collectionBuffPercent > 0) {
                // Example: a 10 percent buff over merges with pure gains of 16 and 20 (36) adds 3.
                long buff = (long)(collectionBuffPercent / 100m * pureScore);
                scene.Score += buff;
                scene.Gained_Score += buff;
            }

            // Queued next numbers land on random empty cells, and if the board fills the rest are
            // dropped. The queue is then replaced by one number from RefTable.
            foreach (int n in scene.Next) {
                int cell = RandomEmptyCell(scene);
                if (cell < 0)
                    break;
                scene.GetNode(cell).number = n;
                scene.NewGeneratedNode.Add(cell);
            }
            scene.ClearNext();
            scene.AddNext(RefTable.GetNextRegenNumber());

            scenes.Add(scene);
            // Drops the oldest scene once the history passes MaxKeptScenes.
            if (scenes.Count > MaxKeptScenes)
                scenes.RemoveAt(0);

            result.CreatedScene = scene;
            return result;
        }

        /// <summary>Undo: drops the last scene (the first one always stays). The only caller passes true; the flag changes nothing here.</summary>
        public void Revert(bool undoOne) {
            if (scenes.Count > 1)
                scenes.RemoveAt(scenes.Count - 1);
        }

        /// <summary>
        /// Each scene's own JSON text is parsed back into objects, so the output nests scene
        /// objects inside {"scenes": [...]} instead of quoted strings.
        /// </summary>
        public override string ToString() {
            List<object> list = new List<object>();
            foreach (Scene s in scenes)
                list.Add(Json.Deserialize(s.ToString()));
            Dictionary<string, object> j = new Dictionary<string, object>();
            j.Add("scenes", list);
            return Json.Serialize(j);
        }

        /// <summary>Replaces this game by the one in <paramref name="json"/> (from ToString); null, empty or unreadable text gives an empty game.</summary>
        public Game CloneFromJson(string json) {
            List<Scene> loaded = new List<Scene>();
            Dictionary<string, object> dict = null;
            if (!string.IsNullOrEmpty(json)) {
                try {
                    dict = Json.Deserialize(json) as Dictionary<string, object>;
                }
                catch (Exception) {
                    dict = null;
                }
            }
            // Accepts the {"scenes": [...]} form from ToString, or a bare scene object recognised
            // by its "Nodes" key. List entries that are not objects are skipped.
            if (dict != null) {
                List<object> list = null;
                object o;
                if (dict.TryGetValue("scenes", out o))
                    list = o as List<object>;
                else if (dict.ContainsKey("Nodes"))
                    list = new List<object>() { dict }; // a single scene
                if (list != null) {
                    foreach (object so in list) {
                        Dictionary<string, object> sd = so as Dictionary<string, object>;
                        if (sd == null)
                            continue;
                        Scene s = new Scene(0);
                        // Each entry is serialized again, so Scene.CloneFromJSON gets the text of
                        // just that scene.
                        s.CloneFromJSON(Json.Serialize(sd));
                        object next;
                        // An absent or empty "next" list keeps whatever queue a new Scene(0)
                        // starts with.
                        if (sd.TryGetValue("next", out next) && next is List<object> && ((List<object>)next).Count > 0) {
                            s.ClearNext(); // Scene.CloneFromJSON does not read "next" back
                            foreach (object v in (List<object>)next)
                                s.AddNext(v.ToInt());
                        }
                        loaded.Add(s);
                    }
                }
            }
            if (loaded.Count == 0)
                loaded.Add(new Scene(0));
            // The history is replaced in place and this is returned, so the call can be chained.
            // The loaded scenes are not trimmed here.
            scenes = loaded;
            return this;
        }

        /// <summary>
        /// Picks uniformly among the empty cells, and the inclusive range 0..Count-1 covers every
        /// index of the list. Returns -1 when the board is full, which both callers take as "stop
        /// placing".
        /// </summary>
        static int RandomEmptyCell(Scene s) {
            List<int> empty = new List<int>();
            foreach (Node node in s.MyNodes) {
                if (node.number == 0)
                    empty.Add(node.index);
            }
            if (empty.Count == 0)
                return -1;
            return empty[Util.GetRandomNumberIntInclusive(0, empty.Count - 1)];
        }
    }
}
