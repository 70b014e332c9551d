using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// Represents a style for palceholder.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PlaceHolderStyle
    {
        /// <summary>
        /// Used both as the initial color and as the value an empty color is mapped to, so
        /// ForeColor never holds Color.Empty.
        /// </summary>
        internal static Color DefaultForeColor = SystemColors.GrayText;
        internal static ContentAlignment DefaultContentAlignment = ContentAlignment.TopLeft;

        internal PlaceHolder owner;
        private Color _foreColor = DefaultForeColor;
        private ContentAlignment _contentAlignment = DefaultContentAlignment;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceHolderStyle"></see> class.
        /// </summary>
        public PlaceHolderStyle() : base()
        {
        }

        /// <summary>
        /// The parameterless constructor leaves owner null; setters only call owner.UpdateLayout
        /// when an owner is present.
        /// </summary>
        internal PlaceHolderStyle(PlaceHolder owner)
        {
            this.owner = owner;
        }
        /// <summary>
        /// Gets or sets the color of placeholder text.
        /// </summary>
        [LocalizationKey("PlaceHolderStyle.ForeColor")]
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                // Color.Empty is replaced with the gray default, so "unset" and "default" read
                // back the same.
                if (value == Color.Empty)
                {
                    value = DefaultForeColor; 
                }
                _foreColor = value;
                if (owner != null) owner.UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the alignment of placeholder text.
        /// </summary>
        [LocalizationKey("PlaceHolderStyle.ContentAlignment")]
        public ContentAlignment ContentAlignment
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



        #region serialization
        /// <summary>
        /// The style is serialized as a whole if any one property differs from its default.
        /// </summary>
        internal bool ShouldSerializeSelf()
        {
            return ShouldSerializeForeColor() || ShouldSerializeContentAlignment();
        }

        internal void ResetSelf()
        {
            ResetForeColor();
            ResetContentAlignment();
        }


        internal bool ShouldSerializeForeColor()
        {
            // Compared by Color equality, so a named color and an ARGB color with the same value
            // still count as different.
            return ForeColor != DefaultForeColor;

        }

        internal void ResetForeColor()
        {
            ForeColor = DefaultForeColor;
        }

        internal bool ShouldSerializeContentAlignment()
        {
            // Compares against the literal TopLeft, which must stay equal to
            // DefaultContentAlignment.
            return ContentAlignment != ContentAlignment.TopLeft;

        }

        internal void ResetContentAlignment()
        {
            ContentAlignment = ContentAlignment.TopLeft;
        }
        #endregion
    }
}
