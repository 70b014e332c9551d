/*
 * Holds the settings for one pivot field: the node it refers to, its placement, subtotal mode,
 * position, level and selected item indexes, plus an enabled flag.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class PivotFieldSettings
    {
        public PivotNode PivotField;

        /// <summary>
        /// Null when PivotField is null, otherwise PivotField.Indices.
        /// </summary>
        public List<int> PivotItemIndexes => PivotField == null ? null : PivotField.Indices;

        /// <summary>
        /// The area to which a field is added. 
        /// </summary>
        public PivotSubtotalType Placement = PivotSubtotalType.Index;

        /// <summary>
        /// The type of automatic subtotal.
        /// </summary>
        public SubtotalType SubtotalMode = SubtotalType.Automatic;

        public int Position = 0;


        public int LevelIndex = -1;

        public List<int> ItemIndexes = new List<int>();

        private bool isEnabled = false;

        public bool IsEnabled { get => isEnabled; set => isEnabled = value; }

        public PivotFieldSettings(PivotNode node)
        {
            PivotField = node;
        }

        public PivotFieldSettings Clone()
        {
            var result = new PivotFieldSettings(PivotField)
            {
                PivotField = PivotField,
                Placement = Placement,
                Position = Position,
                LevelIndex = LevelIndex,
                ItemIndexes = new List<int>()
            };
            // The clone gets a new ItemIndexes list filled from this one, so later edits to either
            // list leave the other alone.
            result.ItemIndexes.AddRange(this.ItemIndexes);
            return result;
        }
    }
}
