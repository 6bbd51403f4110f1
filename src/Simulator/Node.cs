/*
 * One cell of a 4x4 board: a position from 0 to 15 in row-major order and the tile value it holds,
 * where 0 means empty. AdjudicationIndex gives the neighbouring position in a move direction, or
 * -1 at the board edge. The two flags are set and read by Scene while a move is resolved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ANMiniJSON;
using WELRIRIO;

namespace Simulator {
    public class Node {
        /// <summary>
        /// Row is index / 4 and column is index % 4, so index 6 is row 1, column 2.
        /// </summary>
        public int index, number;        
        /// <summary>
        /// Set on a tile formed by combining during the current move, so the scan in TryToMove
        /// won't pick it for a second merge; Scene.ClearMovedMark resets it.
        /// </summary>
        public bool MarkedAsMoved_Temporaly;
        public bool JustCombined;

        public Node(int _index) {
            this.index = _index;
            this.number = 0;
            this.JustCombined = false;
        }

        public Node(int _index, int n) {
            this.index = _index;
            this.number = n;
            this.JustCombined = false;
        }

        public override string ToString() {
            return index + "/" + number;
        }

        /// <summary>
        /// <paramref name="serial_data"/> is string or List&lt;object&gt;
        /// </summary>
        /// <param name="serial_data"></param>
        public void CloneFromJSON(object serial_data) {
            // Both parts are parsed before either field is assigned, so bad input such as a single
            // part leaves the node unchanged.
            try {
                var splitted = serial_data.SmartSplitString('/');
                var idx = splitted[0].ToInt();
                var n = splitted[1].ToInt();

                index = idx;
                number = n;
            }
            catch (Exception) {
                return;
            }
        }

        /// <summary>
        /// Copies value, position and the combined flag, but not the moved mark.
        /// </summary>
        public void CloneFrom(Node n) {
            number = n.number;
            JustCombined = n.JustCombined;
            index = n.index;
        }

        /// <summary>
        /// Returns next index if <paramref name="md"/> available, or else -1.
        /// </summary>
        /// <param name="md"></param>
        /// <returns></returns>
        public int AdjudicationIndex(Defines.PuzzleMoveDirection md) {
            // For example, index 5 gives 4 (Left), 6 (Right), 9 (Down) and 1 (Up); index 7 moving
            // Right gives -1.
            switch (md) {
                case Defines.PuzzleMoveDirection.Left:
                    if (index == 0 || index == 4 || index == 8 || index == 12) {
                        return -1;
                    }
                    return index - 1;

                case Defines.PuzzleMoveDirection.Right:
                    if (index == 3 || index == 7 || index == 11 || index == 15) {
                        return -1;
                    }
                    return index + 1;

                case Defines.PuzzleMoveDirection.Down:
                    if (index >= 12 && index <= 15) {
                        return -1;
                    }
                    return index + 4;

                case Defines.PuzzleMoveDirection.Up:
                    if (index >= 0 && index <= 3) {
                        return -1;
                    }
                    return index - 4;

                // Any other direction returns the node's own index, not -1.
                default:
                    return index;
            }
        }
    }
}
