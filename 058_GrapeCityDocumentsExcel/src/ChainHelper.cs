/*
 * Compares pivot items by turning each item's ancestor path into a linked chain of (field,
 * position) nodes. Two chains match when they agree everywhere, optionally except at one field.
 * ToChain builds each chain, ChainsAlign walks two chains in step, and CompareChains reports the
 * result both with and without the wildcard. FindMatchingIndices and FindMatchingItem search a
 * settings list in two stages: first by field and position anywhere on the ancestor path, then by
 * chain alignment.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ChainHelper
    {
        public static MatchFlags CompareChains(ChainNode first, ChainNode second, int fieldIndex, int position)
        {
            // The walk only checks whether fieldIndex occurs in first; if it never does, both
            // flags stay false and no alignment is tried.
            ChainNode node = first;
            bool forwardMatch = false;
            bool reverseMatch = false;
            while (node != null)
            {
                if (node.Row == fieldIndex)
                {
                    // The forward result lets the field's own node differ; the reverse result
                    // requires that node to match exactly as well.
                    forwardMatch = ChainHelper.ChainsAlign(first, second, fieldIndex, true);
                    reverseMatch = ChainHelper.ChainsAlign(first, second, fieldIndex, false);
                    return new MatchFlags(forwardMatch, reverseMatch);
                }

                node = node.Next;
            }
            return new MatchFlags(forwardMatch, reverseMatch);
        }

        internal static bool ChainsAlign(ChainNode first, ChainNode second, int fieldIndex, bool skipField = true)
        {
            ChainNode left = first;
            ChainNode right = second;
            // Chains of different length never align, and checking Depth first also keeps right
            // non-null through the loop below.
            if (first != null && second != null && left.Depth == right.Depth)
            {
                while (left != null)
                {
                    // && binds tighter than ||, so a node passes when skipField is on and its Row
                    // equals fieldIndex, or when it matches its partner in both Row and Column;
                    // only the left node's Row is tested for the wildcard.
                    if (skipField && left.Row == fieldIndex || left.IsSameCell(right))
                    {
                        left = left.Next;
                        right = right.Next;
                    }

                    else
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        internal static List<int> FindMatchingIndices(List<PivotFieldSettings> settings, int fieldIndex, int position)
        {
            List<int> result = new List<int>();
            for (int index = 0; index < settings.Count; index++)
            {
                // True when the item itself or any of its ancestors sits on this field at this
                // position.
                if (ChainHelper.HasFieldPosition(settings[index].PivotField, fieldIndex, position))
                {
                    result.Add(index);
                }
            }

            return result;
        }

        private static bool HasFieldPosition(PivotNode node, int fieldIndex, int position)
        {
            PivotField2 field = node.sourceField;
            if (field != null && fieldIndex == field.FieldIndex && position == node.position)
            {
                return true;
            }

            // Recurses up through Parent until a match is found or the top of the tree is reached.
            return node.Parent != null && ChainHelper.HasFieldPosition(node.Parent, fieldIndex, position);
        }

        internal static CellRange4 CalculateRange(PivotFieldCalculation calculation, int row, int column, int rowCount, int columnCount, PivotAxisType axis)
        {
            // Only these three calculations get a range; any other returns the default CellRange4
            // value.
            if (calculation == PivotFieldCalculation.NoAdditionalCalculation || calculation == PivotFieldCalculation.PercentOfRow || calculation == PivotFieldCalculation.PercentOfColumn)
            {
                return ChainHelper.GetRangeForAxis(row, column, rowCount, columnCount, axis);
            }

            return default(CellRange4);
        }

        private static CellRange4 GetRangeForAxis(int row, int column, int rowCount, int columnCount, PivotAxisType axis)
        {
            // Row covers the single row across all columns, for example row 3 with 5 columns
            // gives (3, 0, 1, 5).
            if (axis == PivotAxisType.Row)
            {
                return new CellRange4(row, 0, 1, columnCount);
            }
            else if (axis == PivotAxisType.Column)
            {
                return new CellRange4(0, column, rowCount, 1);
            }
            return new CellRange4(row, column, rowCount, columnCount);
        }

        internal static PivotFieldSettings FindMatchingItem(List<PivotFieldSettings> settings, List<int> indices, int index, int fieldIndex, int position)
        {
            // The first candidate in list order whose chain aligns with the chain at index wins;
            // if none aligns, the result is null.
            ChainNode chain = ChainHelper.ToChain(settings[index].PivotField);
            foreach (int candidate in indices)
            {
                ChainNode candidateChain = ChainHelper.ToChain(settings[candidate].PivotField);
                if (ChainHelper.ChainsAlign(chain, candidateChain, fieldIndex, true))
                {
                    return settings[candidate];
                }
            }

            return null;
        }

        internal static ChainNode ToChain(PivotNode node)
        {
            if (node == null)
            {
                return null;
            }

            ChainNode chain;
            // Field nodes store their position in Column; group nodes store -1 there instead.
            if (node.sourceField != null)
            {
                int fieldIndex = node.sourceField.FieldIndex;
                int position = node.position;
                chain = new ChainNode(fieldIndex, position);
            }
            else if (node.group != null)
            {
                int groupIndex = node.group.FieldIndex;
                int noPosition = -1;
                chain = new ChainNode(groupIndex, noPosition);
            }
            else
            {
                // A node with neither a source field nor a group yields no chain, and its
                // ancestors are not visited.
                return null;
            }

            if (node.Parent != null)
            {
                ChainNode parentChain = ChainHelper.ToChain(node.Parent);
                if (parentChain != null)
                {
                    // Appending after the parent's chain orders the result from the topmost
                    // ancestor down to this node. For example, a parent on field 2 at position 0
                    // and a child on field 5 at position 3 give (2,0) then (5,3).
                    parentChain.AppendChain(chain);
                    return parentChain;
                }
                // If the parent yields no chain, only this node's own chain is returned.
                return chain;
            }
            return chain;
        }

        internal static bool ContainsIndex(ChainNode chain, int fieldIndex)
        {
            ChainNode node = chain;
            while (node != null)
            {
                if (node.Row == fieldIndex)
                {
                    return true;
                }

                node = node.Next;
            }
            return false;
        }
    }
}
