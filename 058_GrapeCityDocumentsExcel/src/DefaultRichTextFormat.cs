/*
 * Pairs a font with text; the font starts as 9-point Tahoma with indexed color 81 and character
 * set 1. Clone gives a new instance with a cloned font and the same text.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class DefaultRichTextFormat
    {
        public FontStyle2 Font;

        public string Text;

        public DefaultRichTextFormat()
        {
            Font = new FontStyle2();
            Font.Size = 9.0;
            Font.Color = new ExcelColor
            {
                Kind = ColorKind.Index,
                Value = 81,
                Flags = ColorParts.All
            };
            Font.Name = "Tahoma";
            Font.CharSet = 1;
        }

        public DefaultRichTextFormat Clone()
        {
            return new DefaultRichTextFormat
            {
                Font = this.Font.Clone(),
                Text = this.Text
            };
        }
    }
}
