/*
 * Holds a caption, a list of Cell2 items, and an Appearance that backs its Value, Format, Style,
 * Color and Font. As in Choice, reads use a null-conditional and return null while no appearance
 * exists. The first write to any of the five creates one Appearance that all five then share.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class Shape2
    {
        private OptionGroup optionGroup;
        private Appearance appearance;
        private IReadOnlyList<Cell2> items;
        private string caption;

        /// <summary>
        /// Because the five properties share one object, setting Color on a fresh Shape2 creates an
        /// Appearance whose Value, Format, Style and Font read null until set. Assigning null still
        /// allocates the Appearance.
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
        /// Items are Cell2 entries, each with its own region and Frame2 list. A Shape2 therefore
        /// opens the path Panel to Shape2 to Cell2 to Frame2 to Choice.
        /// </summary>
        public IReadOnlyList<Cell2> Items
        {
            get
            {
                return this.items;
            }

            set
            {
                this.items = value;
            }
        }

        /// <summary>
        /// Caption is the shape's own field and is unrelated to the Caption of any Placement2.
        /// </summary>
        public string Caption
        {
            get
            {
                return this.caption;
            }

            set
            {
                this.caption = value;
            }
        }
    }
}
