/*
 * Board state for a 4x4 sliding-tile puzzle: sixteen nodes, a queue of upcoming tile values, the
 * running score and what the current move has gained. TryToMove slides one tile as far as it can
 * go in a direction and merges it with an equal tile, adding score, cat coins and satiety. GetLine
 * lists the board's lines starting from the edge tiles move toward, which gives callers an order
 * to process them in. ToString and CloneFromJSON serialize a scene, and Clone copies it into new
 * Node objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ANMiniJSON;
using HDModel;
using WELRIRIO;

namespace Simulator {
    public class Scene {
        public List<Node> MyNodes;
        public int id;
        /// <summary>
        /// CountOf serves as the value meaning no direction has been recorded yet.
        /// </summary>
        public Defines.PuzzleMoveDirection Moved;
        /// <summary>
        /// Upcoming tile values; the constructor seeds one entry from Util.RandomGet(2, 4).
        /// </summary>
        public List<int> Next;
        /// <summary>
        /// Indices of tiles spawned after a move, copied along by CloneFrom.
        /// </summary>
        public List<int> NewGeneratedNode = new List<int>();
        
        /// <summary>
        /// Score is the running total; the Gained_ fields and Catcoin_Gained add up what moves have
        /// earned since the last ClearGained.
        /// </summary>
        public long Score;
        public long Gained_Score;
        public int Catcoin_Gained;
        public int Gained_Satiety;

        public Scene(int id) {
            this.id = id;
            this.MyNodes = new List<Node>();

            // Node i gets index i, so a node's position in the list equals its index, which
            // GetNode and CloneFrom rely on.
            for (int i = 0; i < 16; i++) {
                this.MyNodes.Add(new Node(i));
            }

            this.Moved = Defines.PuzzleMoveDirection.CountOf;
            this.Next = new List<int>();
            this.Gained_Score = 0;
            this.Gained_Satiety = 0;

            this.Next.Add(Util.RandomGet(2, 4));
        }

        /// <summary>
        /// Nodes go in as Node objects; CloneFromJSON reads each entry back in the "index/number"
        /// form that Node.ToString produces.
        /// </summary>
        public override string ToString() {
            Dictionary<string, object> j = new Dictionary<string, object>();

            j.Add("Dir", Moved);
            j.Add("Nodes", MyNodes);
            j.Add("id", id);
            j.Add("next", Next);
            j.Add("score", Score);
            j.Add("score_gained", Gained_Score);
            j.Add("catcoin_gained", Catcoin_Gained);
            j.Add("satiety", Gained_Satiety);

            return Json.Serialize(j);
        }

        public void ClearNext() {
            Next.Clear();
        }

        public void AddNext(int val) {
            Next.Add(val);
        }

        public void CloneFromJSON(string serial_data) {
            try {
                // Parsing into a separate scene and copying only at the end means a failure
                // anywhere, such as a missing key or an unknown "Dir", leaves this scene
                // untouched.
                var copyFrom = new Scene(this.id);

                var dict = Json.Deserialize(serial_data) as Dictionary<string, object>;

                // Enum.Parse accepts either the direction's name or its number as text.
                var moved = (Defines.PuzzleMoveDirection)System.Enum.Parse(typeof(Defines.PuzzleMoveDirection),            dict.GetValue("Dir").ToString());
                var nodes = dict.GetValue("Nodes")            as List<object>;

                copyFrom.Moved = moved;
                copyFrom.id = dict.GetValue("id").ToInt(0);
                copyFrom.Score = dict.GetValue("score").ToInt64(0);
                copyFrom.Gained_Score = dict.GetValue("score_gained").ToInt64(0);
                copyFrom.Catcoin_Gained = dict.GetValue("catcoin_gained").ToInt(0);
                copyFrom.Gained_Satiety = dict.GetValue("satiety").ToInt(0);

                foreach (var n in nodes) {
                    var obj = n.SmartSplitString('/');

                    var ix = obj[0].ToInt(0);
                    var num = obj[1].ToInt(0);

                    // Each entry lands in the node at the position given by its own index, so
                    // entries may come in any order.
                    var originNode = copyFrom.MyNodes.GetValue(ix);

                    originNode.CloneFromJSON(n);
                }

                CloneFrom(copyFrom);
            }
            catch (Exception) {
                return;
            }
        }

        /// <summary>
        /// Returns this so it can be chained, for example after Clone.
        /// </summary>
        public Scene ClearGained() {
            this.Gained_Score = 0;
            this.Catcoin_Gained = 0;
            this.Gained_Satiety = 0;
            return this;
        }

        public Scene Clone() {
            var clone = new Scene(this.id);
            clone.CloneFrom(this);

            return clone;
        }

        /// <summary>
        /// Copies into this scene's existing Node objects by position instead of sharing the
        /// source's nodes, so changes to a clone never touch the original.
        /// </summary>
        public Scene CloneFrom(Scene s) {
            s.MyNodes.VRunEachIndexed(delegate(int i, Node g) {
                this.MyNodes.GetValue(i).CloneFrom(g);
            });
            this.Moved = s.Moved;
            this.id = s.id;
            this.Next.Clear();
            s.Next.VRunEach((int v) => {
                this.Next.Add(v);
            });
            this.Score = s.Score;
            this.Gained_Score = s.Gained_Score;
            this.Catcoin_Gained = s.Catcoin_Gained;
            s.NewGeneratedNode.CloneTo(this.NewGeneratedNode);
            this.Gained_Satiety = s.Gained_Satiety;

            return this;
        }

        public Node GetNode(int index) {
            return MyNodes.GetValue(index);
        }

        /// <summary>
        /// Rows are ranges of four consecutive indices; FindAll keeps list order, so a row runs
        /// left to right, and any index outside 0-3 gives an empty list.
        /// </summary>
        public List<Node> GetRow(int index) {
            if (index == 0)
                return MyNodes.FindAll( (Node v) => {
                    return v.index.IsIncluded_Inclusive(0, 3);
                });

            if (index == 1)
                return MyNodes.FindAll((Node v) => {
                    return v.index.IsIncluded_Inclusive(4, 7);
                });

            if (index == 2)
                return MyNodes.FindAll((Node v) => {
                    return v.index.IsIncluded_Inclusive(8, 11);
                });

            if (index == 3)
                return MyNodes.FindAll((Node v) => {
                    return v.index.IsIncluded_Inclusive(12, 15);
                });

            return new List<Node>();
        }

        /// <summary>
        /// Columns are indices with the same value mod 4, listed top to bottom; an index outside
        /// 0-3 gives an empty list.
        /// </summary>
        public List<Node> GetColumn(int index) {
            if (index == 0)
                return MyNodes.FindAll((Node v) => {
                    return v.index == 0 || v.index == 4 || v.index == 8 || v.index == 12;
                });

            if (index == 1)
                return MyNodes.FindAll((Node v) => {
                    return v.index == 1 || v.index == 5 || v.index == 9 || v.index == 13;
                });

            if (index == 2)
                return MyNodes.FindAll((Node v) => {
                    return v.index == 2 || v.index == 6 || v.index == 10 || v.index == 14;
                });

            if (index == 3)
                return MyNodes.FindAll((Node v) => {
                    return v.index == 3 || v.index == 7 || v.index == 11 || v.index == 15;
                });

            return new List<Node>();
        }

        /// <summary>
        /// Run this between moves so that tiles merged in one move can merge again in the next.
        /// </summary>
        public void ClearMovedMark() {
            MyNodes.VRunEach((Node v) => {
                return v.MarkedAsMoved_Temporaly = false;
            });
        }
        
        /// <summary>
        /// addr 0 is always the line at the edge tiles move toward: moving Right, addr 0 is column
        /// 3 and addr 3 is column 0; moving Down, addr 0 is row 3.
        /// </summary>
        public List<Node> GetLine(Defines.PuzzleMoveDirection dir, int addr) {
            switch(dir) {
                case Defines.PuzzleMoveDirection.Left:
                    return this.GetColumn(addr);

                case Defines.PuzzleMoveDirection.Right:
                    return this.GetColumn(3 - addr);

                case Defines.PuzzleMoveDirection.Down:
                    return this.GetRow(3 - addr);

                case Defines.PuzzleMoveDirection.Up:
                    return this.GetRow(addr);

                default:
                    return new List<Node>();
            }
        }

        /// <summary>
        /// Slides the tile at index in dir and reports where it ended up. The starting values
        /// assume nothing happened, and each early return keeps them.
        /// </summary>
        public MoveResult TryToMove(int index, Defines.PuzzleMoveDirection dir) {
            MoveResult result = new MoveResult();

            result.dir = dir;
            result.before_index = index;
            result.after_index = index;
            result.Combine_Succeeded = false;
            
            Node origin = GetNode(index);

            if (origin == null) {
                result.Succeeded = false;
                return result;
            }

            if (origin.number == 0) {
                result.Succeeded = false;
                return result;
            }

            // At the board edge the neighbour index is -1, and the null check below treats that as
            // no move.
            Node adjunct = GetNode(origin.AdjudicationIndex(dir));

            if (adjunct == null) {
                result.Succeeded = false;
                return result;
            }

            // Walks over empty cells. It stops at the edge, or at the first tile; that tile
            // becomes the target only if it is unmarked and equal to the origin, otherwise the
            // last empty cell is the target. For a row 2,0,0,2 moving Left from index 3, the walk
            // reaches index 1 and then takes index 0, which holds 2.
            while (adjunct.number == 0) {
                var find = GetNode(adjunct.AdjudicationIndex(dir));

                if (find == null) {
                    break;
                }

                if (find.number > 0) {
                    if (!find.MarkedAsMoved_Temporaly && find.number == origin.number) {
                        adjunct = find;
                    }
                    break;
                }

                adjunct = find;
            }

            // A non-empty target is either the merge partner found in the scan or the immediate
            // neighbour; if its value differs, nothing moves.
            if (adjunct.number != 0) {
                if (adjunct.number == origin.number) {
                    // combine
                    var sum = adjunct.number + origin.number;

                    adjunct.number = sum;

                    // Points come from a table keyed by the merged value, for example "ScoreFor8"
                    // when two 4s merge.
                    var gainedScore = RefTable.GetGlobalRegInt("ScoreFor" + sum);

                    this.Score += gainedScore;
                    this.Gained_Score += gainedScore;

                    result.Catcoin_Gained = SingleTone<GameSystem>.Instance.GetCatcoinAmountThisTime(sum);
                    this.Catcoin_Gained += result.Catcoin_Gained;

                    var gainedSatiety = StatusHolder<SaveData>.Instance.GetSatietyPointForNumber(sum);
                    this.Gained_Satiety += gainedSatiety;
                    result.GainedSatiety = gainedSatiety;

                    // Marks the merged tile so this move's later scans won't choose it as a merge
                    // partner.
                    adjunct.MarkedAsMoved_Temporaly = true;

                    origin.number = 0;
                    origin.MarkedAsMoved_Temporaly = false;

                    result.after_index = adjunct.index;
                    result.after_index_value = adjunct.number;
                    result.Succeeded = true;

                    result.Combine_Succeeded = true;

                    adjunct.JustCombined = true;
                    return result;
                }
                else {
                    result.Succeeded = false;
                    return result;
                }
            }
            else {
                // No partner, so the tile just slides to the farthest empty cell found, for
                // example from index 3 to index 0 in an otherwise empty row moving Left.
                adjunct.number = origin.number;
                origin.number = 0;
                origin.MarkedAsMoved_Temporaly = false;

                result.after_index = adjunct.index;
                result.after_index_value = adjunct.number;
                result.Succeeded = true;

                return result;
            }
        }
        
        /// <summary>
        /// Outcome of one TryToMove call; after_index equals before_index unless Succeeded is true.
        /// </summary>
        public class MoveResult {
            /// <summary>
            /// Looks up the table score for the value at the destination; for a plain slide that is
            /// the slid tile's own value, not points that were earned.
            /// </summary>
            public int GainedScore_Pure {
                get {
                    return RefTable.GetGlobalRegInt("ScoreFor" + after_index_value);
                }
            }

            public bool Succeeded;
            public Defines.PuzzleMoveDirection dir;
            public int before_index;
            public int after_index;
            public int after_index_value;
            
            public bool Combine_Succeeded;
            public int GainedSatiety;
            public int Catcoin_Gained;
        }
    }
}
