/*
 * Holds styling text for a control, namely key, value, format, style, colour and font, plus a list
 * of GridRegion parts. Choice and Shape2 each wrap one Appearance and forward Value, Format,
 * Style, Color and Font to it, while Placement2 keeps a list of them as children. The class itself
 * only stores what it is given.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class Appearance
    {
        /// <summary>
        /// Key cannot be reached through the Choice or Shape2 wrappers. Code that needs it must
        /// hold the Appearance directly.
        /// </summary>
        private string key;
        private string value;
        private string format;
        private string style;
        private string color;
        private string font;
        /// <summary>
        /// Parts leads to GridRegion, whose Cells lead to GridCell and then CellValue2, so an
        /// Appearance can own a small grid. The list is stored by reference and may be null.
        /// </summary>
        private IReadOnlyList<GridRegion> parts;

        public string Key
        {
            get
            {
                return this.key;
            }

            set
            {
                this.key = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        public string Format
        {
            get
            {
                return this.format;
            }

            set
            {
                this.format = value;
            }
        }

        public string Style
        {
            get
            {
                return this.style;
            }

            set
            {
                this.style = value;
            }
        }

        public string Color
        {
            get
            {
                return this.color;
            }

            set
            {
                this.color = value;
            }
        }

        public string Font
        {
            get
            {
                return this.font;
            }

            set
            {
                this.font = value;
            }
        }

        public IReadOnlyList<GridRegion> Parts
        {
            get
            {
                return this.parts;
            }

            set
            {
                this.parts = value;
            }
        }
    }
}
