using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
    internal class ShouldDrawFontEventArgs : EventArgs
    {
        /// <summary>
        /// The default-draw flag is copied into a settable property, so handlers may change it.
        /// </summary>
        internal ShouldDrawFontEventArgs(FontFamily fontFamily, bool defaultDraw)
        {
            FontFamily = fontFamily;
            DrawUsingDefaultFont = defaultDraw;
        }

        public FontFamily FontFamily { get; }

        /// <summary>
        /// Throws if the family is null, because the name is read on every access.
        /// </summary>
        public string FontName => FontFamily.Name;

        /// <summary>
        /// Gets or sets a value indicating whether font should be drawed.
        /// Default value is true.
        /// </summary>
        public bool ShouldDraw { get; set; } = true;

        public bool DrawUsingDefaultFont { get; set; }
    }
}
