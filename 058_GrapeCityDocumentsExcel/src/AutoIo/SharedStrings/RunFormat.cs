/*
 * Collects a run's font settings: name, size, color, charset, scheme, family and two OnOff
 * switches for outline and shadow. Each member stays null until set, and
 * SharedStringItem.ConvertFormat copies only the members that are not null into a FontStyle2; some
 * are assigned and flagged directly, while the rest are passed to StyleWriter helpers.
 */
namespace GrapeCity.Documents.Excel.AutoIo.SharedStrings
{
    internal class RunFormat
    {
        /// <summary>
        /// The name string is passed whole to StyleWriter.ParseFontShorthand during conversion
        /// rather than assigned as a plain name.
        /// </summary>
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
        public double? FontSize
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
        public int? Charset
        {
            get
            {
                return this.charset;
            }
            set
            {
                this.charset = value;
            }
        }
        public string FontScheme
        {
            get
            {
                return fontScheme;
            }
            set
            {
                fontScheme = value;
            }
        }
        public int? FontFamily
        {
            get
            {
                return fontFamily;
            }
            set
            {
                fontFamily = value;
            }
        }
        /// <summary>
        /// Outline and Shadow are OnOff objects, so null means not given and leaves the font's flag
        /// unset, while a present object is resolved with IsEnabled.
        /// </summary>
        public OnOff Outline
        {
            get
            {
                return outline;
            }
            set
            {
                outline = value;
            }
        }
        public OnOff Shadow
        {
            get
            {
                return shadow;
            }
            set
            {
                shadow = value;
            }
        }

        private string fontName;

        private double? fontSize;

        private string fontColor;

        private int? charset;

        private string fontScheme;

        private int? fontFamily;

        private OnOff outline;

        private OnOff shadow;
    }
}
