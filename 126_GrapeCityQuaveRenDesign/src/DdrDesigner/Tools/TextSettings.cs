using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Extensibility;
using GrapeCity.QuaveRen.Design.DdrDesigner.Runtime;

using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Class container for text properties
    /// </summary>
    internal class TextSettings
    {
        #region Public properties

        /// <summary>
        /// Text left padding
        /// </summary>
        public float PaddingLeft { get; set; }
        /// <summary>
        /// Text right padding
        /// </summary>
        public float PaddingRight { get; set; }
        /// <summary>
        /// Text bottom padding
        /// </summary>
        public float PaddingBottom { get; set; }
        /// <summary>
        /// Text top padding
        /// </summary>
        public float PaddingTop { get; set; }
        /// <summary>
        /// Character spacing
        /// </summary>
        public float CharacterSpacing { get; set; }
        /// <summary>
        /// Line spacing
        /// </summary>
        public float LineSpacing { get; set; }
        /// <summary>
        /// Font
        /// </summary>
        public FontInfo FontInfo { get; set; }
        /// <summary>
        /// Foreground
        /// </summary>
        public Color ForeColor { get; set; }
        /// <summary>
        /// T extWrapMode
        /// </summary>
        public WrapMode WrapMode { get; set; }

        /// <summary>
        /// Text angle in degrees
        /// </summary>
        public float Angle { get; set; }
        /// <summary>
        /// Text horizontal alignment
        /// </summary>
        public ComponentAlignment HorizontalAlignment { get; set; }
        /// <summary>
        /// Text vertical alignment
        /// </summary>
        public ComponentVerticalAlignment VerticalAlignment { get; set; }
        /// <summary>
        /// Text justify
        /// </summary>
        public TextJustify Justify { get; set; }
        /// <summary>
        /// Component is vertical
        /// </summary>
        public bool IsVertical { get; set; }
        /// <summary>
        /// Component is RightToLeft
        /// </summary>
        public bool IsRightToLeft { get; set; }
        /// <summary>
        /// Component width
        /// </summary>
        public float Width { get; set; }
        /// <summary>
        /// Component height
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Component background color
        /// </summary>
        public Color Background { get; set; }
        /// <summary>
        /// Specifies whether characters are oriented upright mode
        /// </summary>
        public UprightTextMode UprightInVerticalText { get; set; }
        #endregion
    }
}
