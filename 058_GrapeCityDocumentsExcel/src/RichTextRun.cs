/*
 * Represents a text run with a font, an optional size and color index, and optional child runs.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    class RichTextRun
    {
        public string Text;
        public FontStyle2 Font;
        double? fontSize;
        int? colorIndex;
        List<RichTextRun> children;

        public double? FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public int? ColorIndex
        {
            get { return colorIndex; }
            set { colorIndex = value; }
        }

        public List<RichTextRun> Children
        {
            get { return children; }
            set { children = value; }
        }

        public RichTextRun()
        {
            Text = null;
            Font = new FontStyle2();
        }

        /// <summary>
        /// The font is cloned, but the same Children list is handed over, so both runs share one
        /// list.
        /// </summary>
        public RichTextRun Clone()
        {
            return new RichTextRun
            {
                Text = Text,
                Font = Font.Clone(),
                FontSize = FontSize,
                ColorIndex = ColorIndex,
                Children = Children
            };
        }

        /// <summary>
        /// True only when Text is null or empty and Children is null or has no items.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(Text))
            {
                return Children == null || Children.Count == 0;
            }
            return false;
        }
    }
}
