/*
 * Holds font name, size and color as three independent strings. ShapeProperties3 stores one as the
 * Header and one as the Footer of its TitleBlock, exposed as PrimaryText and SecondaryText.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class TextStyle3
        {
            private string fontName;

            /// <summary>
            /// FontSize is a string, not a number, so this class neither parses nor range-checks
            /// it.
            /// </summary>
            private string fontSize;

          private string fontColor;

            public string FontName
            {
                get
                {
                    return this.fontName;
                }
                set
                {
                    this.fontName = value;
                }
            }

            public string FontSize
            {
                get
                {
                    return this.fontSize;
                }
                set
                {
                    this.fontSize = value;
                }
            }

        public string FontColor
        {
          get
          {
            return this.fontColor;
          }
          set
          {
            this.fontColor = value;
          }
        }
    }
}
