using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Represents the appearance of the common style element in the range slider.
    /// </summary>
    internal class RangeSliderCommonStyle : FocusedBaseStyles
    {
        #region Public Properties

        /// <summary>
        /// Gets the color used to draw the background of the control.
        /// </summary>        
        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BackColor
        {
            get
            {
                // A brush provider wins over the stored background color while it is set.
                if (this.BackBrushProvider != null)
                    return this.BackBrushProvider.BackColor;

                return (Color)this.GetProperty("BackColor");
            }
            set
            {
                // Setting a color clears the provider so that the assignment is visible.
                this.BackBrushProvider = null;
                this.SetProperty(value, "BackColor");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:BackColor"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBackColor()
        {
            return !IsDefaultProperty("BackColor");
        }
        /// <summary>
        /// Resets the <see cref="P:BackColor"/> property to its default value.
        /// </summary>
        protected void ResetBackColor()
        {
            ResetProperty("BackColor");
        }

        /// <summary>
        /// Gets the border color of the element.
        /// </summary>        
        [C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Color BorderColor
        {
            get
            {
                return (Color)this.GetProperty("BorderColor");
            }
            set
            {
                this.SetProperty(value, "BorderColor");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:BorderColor"/> property should be persisted.
        /// </summary>        
        protected bool ShouldSerializeBorderColor()
        {
            return !IsDefaultProperty("BorderColor");
        }
        /// <summary>
        /// Resets the <see cref="P:BorderColor"/> property to its default value.
        /// </summary>        
        protected void ResetBorderColor()
        {
            ResetProperty("BorderColor");
        }

        /// <summary>
        /// Gets the thickness of the element border.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Border
        {
            get
            {
                // Unlike the bar's border, which is a single int, this border is a Thickness.
                return (Thickness)this.GetProperty("Border");
            }
            set
            {
                this.SetProperty(value, "Border");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Border"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }
        /// <summary>
        /// Resets the <see cref="P:Border"/> property to its default value.
        /// </summary>
        protected void ResetBorder()
        {
            ResetProperty("Border");
        }
        #endregion

        #region Constructor
        internal RangeSliderCommonStyle()
        {
            // These empty values assigned at construction act as the defaults that the persistence
            // checks compare against.
            this.BackColor = Color.Empty;
            this.BorderColor = Color.Empty;
            this.Border = Thickness.Empty;
        }
        #endregion
    }
}
