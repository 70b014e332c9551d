/*
 * Holds the appearance of a placeholder's floating text: its color, alignment, font and gap to the
 * text box. Each setter stores the value and, when an owning PlaceHolder is attached, calls its
 * UpdateLayout. Height reads the owner's Enable and Text and measures that text in the current
 * font. The ShouldSerialize and Reset pairs compare against the static defaults, so unchanged
 * settings can be left out of serialization and restored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// Represents a style for FlaceHolder floating
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PlaceHolderFloatingStyle
    {
        /// <summary>
        /// Field initializers copy these defaults when an instance is created. The setters' null
        /// and Empty substitutions, the Font getter and the ShouldSerialize and Reset methods read
        /// them again each time they run.
        /// </summary>
        internal static Color DefaultForeColor = SystemColors.GrayText;
        internal static PlaceHolderAlignment DefaultAlignment = PlaceHolderAlignment.Left;
        /// <summary>
        /// A single Font, 7 points in the default control font family, is created once. Every
        /// instance whose font was never set explicitly returns this same shared object.
        /// </summary>
        internal static Font DefaultFont = new Font(Control.DefaultFont.FontFamily, 7);
        internal static int DefaultPadding = 2;
        internal PlaceHolder owner;

        /// <summary>
        /// True only after Font was assigned a non-null value. This flag, not the stored font,
        /// decides what Font returns and whether the font serializes.
        /// </summary>
        bool _fontSpecified;
        private Color _foreColor = DefaultForeColor;
        private PlaceHolderAlignment _contentAlignment = DefaultAlignment;
        Font _font = DefaultFont;
        int _paddingToText = DefaultPadding;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceHolderFloatingStyle"></see> class.
        /// </summary>
        public PlaceHolderFloatingStyle() : base()
        {
        }
        /// <summary>
        /// Instances built without an owner throw on Height, which uses owner; setters only call
        /// owner.UpdateLayout when an owner is present.
        /// </summary>
        internal PlaceHolderFloatingStyle(PlaceHolder owner)
        {
            this.owner = owner;
        }
        /// <summary>
        /// Gets the placeholder floating text height.
        /// </summary>
        [Browsable(false)]
        public int Height
        {
            get
            {
                if (owner.Enable && !string.IsNullOrEmpty(owner.Text))
                {

                    // Carriage returns and line feeds are removed before measuring, so multi-line
                    // text is measured as a single line; for example "A\r\nB" is measured as "AB".
                    // A disabled owner, or null or empty text, gives 0.
                    int heigth = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender.Measure(owner.Text.Replace("\r", "").Replace("\n", ""), this.Font, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat.Default).Height;
                    return heigth;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Gets or sets the color of placeholder floating text.
        /// </summary>
        [LocalizationKey("PlaceHolderFloatingStyle.ForeColor")]
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                // Color.Empty acts as a reset: it is replaced by DefaultForeColor, so the getter
                // returns a real color, not Empty.
                if (value == Color.Empty)
                {
                    value = DefaultForeColor;
                }
                _foreColor = value;
                if (owner != null) owner.UpdateLayout();
            }
        }
        /// <summary>
        /// Gets or sets the alignment of placeholder floating text.
        /// </summary>
        [LocalizationKey("PlaceHolderFloatingStyle.ContentAlignment")]
        public PlaceHolderAlignment PlaceHolderAlignment
        {
            get
            {
                return _contentAlignment;
            }
            set
            {
                _contentAlignment = value;
                if (owner != null) owner.UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the font of placeholder floating .
        /// </summary>
        [LocalizationKey("PlaceHolderFloatingStyle.Font")]
        public Font Font
        {
            get
            {
                Font font = null;
                if (_fontSpecified)
                {
                    font = _font;
                }
                else
                {
                    font = DefaultFont;
                }
                return font;
            }
            set
            {
                // Assigning null clears the explicit flag and stores DefaultFont; the owner is
                // still notified.
                if (value == null)
                {
                    _font = DefaultFont;
                    _fontSpecified = false;
                }
                else
                {
                    _fontSpecified = true;
                    _font = value;

                }
                if (owner != null) owner.UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the distance between placeholder floating text and textbox.
        /// </summary>
        [LocalizationKey("PlaceHolderFloatingStyle.PaddingToText")]
        public int PaddingToText
        {
            get
            {
                return _paddingToText;
            }
            set
            {
                // Zero is allowed. A negative value throws before anything is stored or the owner
                // is notified.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                _paddingToText = value;
                if (owner != null) owner.UpdateLayout();
            }
        }

        #region serialization

        internal bool ShouldSerializeSelf()
        {
            return ShouldSerializeForeColor() || ShouldSerializePlaceHolderAlignment() || ShouldSerializeFont() || ShouldSerializePaddingToText();
        }

        /// <summary>
        /// With an owner attached, this causes three UpdateLayout calls, one each from the
        /// ForeColor, alignment and padding setters. ResetFont writes its fields directly and
        /// causes none.
        /// </summary>
        internal void ResetSelf()
        {
            ResetForeColor();
            ResetPlaceHolderAlignment();
            ResetFont();
            ResetPaddingToText();
        }


        internal bool ShouldSerializeForeColor()
        {
            // Color equality also compares known-color identity. A color created with FromArgb
            // that has the same ARGB value as the system gray text color therefore still counts as
            // changed and serializes.
            return ForeColor != PlaceHolderFloatingStyle.DefaultForeColor;

        }

        internal void ResetForeColor()
        {
            ForeColor = PlaceHolderFloatingStyle.DefaultForeColor;
        }

        internal bool ShouldSerializePlaceHolderAlignment()
        {
            return this.PlaceHolderAlignment != PlaceHolderFloatingStyle.DefaultAlignment;

        }

        internal void ResetPlaceHolderAlignment()
        {
            this.PlaceHolderAlignment = PlaceHolderFloatingStyle.DefaultAlignment;
        }

        internal bool ShouldSerializeFont()
        {
            // The result depends on the flag, not the value, so a font equal to DefaultFont that
            // was assigned explicitly still serializes.
            return _fontSpecified;

        }

        internal void ResetFont()
        {
            // Unlike assigning null through Font, this stores null and skips UpdateLayout. The
            // getter still returns DefaultFont because the flag is cleared.
            _fontSpecified = false;
            _font = null;
        }

        internal bool ShouldSerializePaddingToText()
        {
            return this.PaddingToText != PlaceHolderFloatingStyle.DefaultPadding;

        }

        internal void ResetPaddingToText()
        {
            PaddingToText = PlaceHolderFloatingStyle.DefaultPadding;
        }
        #endregion
    }
}
