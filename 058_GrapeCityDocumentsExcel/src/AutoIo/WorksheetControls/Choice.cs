/*
 * Represents one choice with a name, a list of ClientAnchor entries, and an Appearance that
 * supplies its Value, Format, Style, Color and Font. Each of those five properties reads through
 * the appearance with a null-conditional, so an unset appearance gives null. Writes go through a
 * lazily created Appearance that all five share.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class Choice
    {
        private OptionGroup optionGroup;
        /// <summary>
        /// The appearance is only assigned through the setters' ??= and there is no direct
        /// Appearance property, so its Key and Parts cannot be set through Choice.
        /// </summary>
        private Appearance appearance;
        private CellValue2 cellValue;
        private IReadOnlyList<ClientAnchor> anchors;
        private string name;

        /// <summary>
        /// Example: on a fresh Choice, reading Value returns null and leaves appearance null.
        /// Setting Format to x then creates one Appearance, after which Value still reads null and
        /// Format reads x. Setting any of the five to null still creates the Appearance.
        /// </summary>
        public string Value
        {
            get
            {
                return this.appearance?.Value;
            }

            set
            {
                this.appearance ??= new();
                this.appearance.Value = value;
            }
        }

        public string Format
        {
            get
            {
                return this.appearance?.Format;
            }

            set
            {
                this.appearance ??= new();
                this.appearance.Format = value;
            }
        }

        public string Style
        {
            get
            {
                return this.appearance?.Style;
            }

            set
            {
                this.appearance ??= new();
                this.appearance.Style = value;
            }
        }

        public string Color
        {
            get
            {
                return this.appearance?.Color;
            }

            set
            {
                this.appearance ??= new();
                this.appearance.Color = value;
            }
        }

        public string Font
        {
            get
            {
                return this.appearance?.Font;
            }

            set
            {
                this.appearance ??= new();
                this.appearance.Font = value;
            }
        }

        /// <summary>
        /// Each ClientAnchor carries a Cell2, so a Choice can reach back to grid entries. The list
        /// is stored by reference.
        /// </summary>
        public IReadOnlyList<ClientAnchor> Anchors
        {
            get
            {
                return this.anchors;
            }

            set
            {
                this.anchors = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }
    }
}
