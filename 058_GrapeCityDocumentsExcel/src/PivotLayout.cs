/*
 * Holds the state shared by one pivot axis (the cube, the tabular flag, the field index order, the
 * level count and the root node) and turns it into a flat list of row settings, or yields the
 * nodes at one depth. With no tree, BuildRows emits a single settings entry, and only when the
 * cube has data fields. Otherwise it has the root add grand totals first, because CollectRows only
 * reads the rows that step fills.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    internal class PivotLayout
    {
        public PivotTable2 cube;
        public bool isTabular;
        public List<int> fieldIndexes;
        public int levelCount;
        public PivotNode rootNode;
        public List<PivotFieldSettings> BuildRows()
        {
            var result = new List<PivotFieldSettings>();
            if (rootNode == null)
            {
                if (cube.DataFields.Count > 0)
                {
                    var settings = new PivotFieldSettings(null);
                    // No fields on the axis gives Index placement; any field gives Grand.
                    if (this.fieldIndexes.Count == 0)
                    {
                        settings.Placement = PivotSubtotalType.Index;
                    }
                    else
                    {
                        settings.Placement = PivotSubtotalType.Grand;
                    }
                    // One data field and no fields gives LevelIndex 0, several data fields give
                    // -1, and one data field with fields sets IsEnabled instead and leaves
                    // LevelIndex untouched.
                    if (cube.DataFields.Count == 1 && this.fieldIndexes.Count == 0)
                    {
                        settings.LevelIndex = 0;
                    }
                    else
                    {
                        if (cube.DataFields.Count > 1)
                        {
                            settings.LevelIndex = -1;
                        }
                        else
                        {
                            settings.IsEnabled = true;
                        }
                    }
                    result.Add(settings);
                }
            }
            else
            {
                rootNode.AddGrandTotals();
                rootNode.CollectRows(result);
            }
            return result;
        }
        public IEnumerable<PivotNode> EnumerateRows(int targetLevel)
        {
            if (rootNode == null)
            {
                yield break;
            }
            // The root counts as level -1, so target 0 yields its direct children, -1 yields the
            // root itself and anything lower yields nothing.
            foreach (var x in rootNode.EnumerateLevel(targetLevel, -1))
            {
                yield return x;
            }
        }
    }
}
