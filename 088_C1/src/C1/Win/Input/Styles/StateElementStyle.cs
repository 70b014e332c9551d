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
    /// Represents the appearance of a style element during the different states.
    /// </summary>
    internal class StateElementStyle : StateElementBaseStyle
    {
        #region Public Properties

		/// <summary>
        /// Gets the color used to paint the text.
        /// </summary>
        [C1Description("Style.ForeColor", "The System.Drawing.Color used to paint the text.")]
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
            // Only a changed text color is written by the designer.
            return !IsDefaultProperty("ForeColor");
        }
        /// <summary>
        /// Resets the <see cref="P:ForeColor"/> property to its default value.
        /// </summary>
        protected void ResetForeColor()
        {
            ResetProperty("ForeColor");
        }

        /// <summary>
        /// Gets the background color of the element.
        /// </summary>
        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BackColor
        {
            get
            {
                // A background brush provider, when present, supplies the color in place of the
                // stored value.
                if (this.BackBrushProvider != null)
                    return this.BackBrushProvider.BackColor;

                return (Color)this.GetProperty("BackColor");
            }
            set
            {
                // Removing the provider first ensures the assigned color takes effect rather than
                // staying hidden.
                this.BackBrushProvider = null;
                this.SetProperty(value, "BackColor");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:BackColor"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBackColor()
        {
            // Persisted only when it differs from the default, so the designer emits no unchanged
            // colors.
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
        /// Gets the border color of a style element
        /// </summary>
        [C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Color BorderColor
        {
            // Virtual, so derived element styles can supply their own border color.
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
        #endregion //Public Properties
    }
}
