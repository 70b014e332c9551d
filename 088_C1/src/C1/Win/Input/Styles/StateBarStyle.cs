using System.ComponentModel;
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Input.Localization;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Represents the appearance of the range slider bar during 
    /// different states.
    /// </summary>
    internal class StateBarStyle : StateElementBaseStyle
    {
        /// <summary>
        /// Gets the border color of the range slider bar element.
        /// </summary>
        [C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Color BorderColor
        {
            // Stored under "BorderColor" in the styled property collection; the property is
            // virtual, so a subclass can override it.
            get { return (Color)this.GetProperty("BorderColor"); }
            set { this.SetProperty(value, "BorderColor"); }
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
        /// Gets the background color of the range slider bar element.
        /// </summary>
        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BackColor
        {
            get
            {
                // The brush provider overrides the stored value when present, so the getter may
                // not return what was last assigned.
                if (this.BackBrushProvider != null)
                    return this.BackBrushProvider.BackColor;

                return (Color)this.GetProperty("BackColor");
            }
            set
            {
                // Assigning a color removes the provider so the new color becomes visible.
                this.BackBrushProvider = null;
                this.SetProperty(value, "BackColor");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:BackColor"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBackColor()
        {
            // The designer writes this color only when it differs from the default.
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
        /// Gets the color used to paint the foreground of the range slider bar element.
        /// </summary>
        [C1Description("Style.ForeColor", "The color used to paint the foreground.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ForeColor
        {
            get
            {
                return (Color)this.GetProperty("ForeColor");
            }
            set
            {
                this.SetProperty(value, "ForeColor");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:ForeColor"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeForeColor()
        {
            return !IsDefaultProperty("ForeColor");
        }
        /// <summary>
        /// Resets the <see cref="P:ForeColor"/> property to its default value.
        /// </summary>
        protected void ResetForeColor()
        {
            ResetProperty("ForeColor");
        }
    }
}
