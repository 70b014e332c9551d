/*
 * Holds the fore, back and border colors of a check-box glyph for one visual state. The ItemStyle
 * constructor that CheckBoxGlyphItemStyle inherits creates one instance each for Default, Hot,
 * Pressed, HotPressed and Disabled. Each color is stored and read by name through GetProperty and
 * SetProperty. The Reset and ShouldSerialize helpers use the same name strings, so those names
 * must stay in step.
 */
using System.ComponentModel;
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Input.Localization;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

namespace C1.Win.Input.Styles
{
    internal class StateGlyphStyle : StateElementBaseStyle
    {
        #region Public Properties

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
        /// Lets the designer persist ForeColor only when its stored value differs from the default.
        /// </summary>
        protected bool ShouldSerializeForeColor()
        {
            return !IsDefaultProperty("ForeColor");
        }
        protected void ResetForeColor()
        {
            ResetProperty("ForeColor");
        }

        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BackColor
        {
            get
            {
                // An attached brush provider takes precedence, so the stored color is returned
                // only when no provider is set.
                if (this.BackBrushProvider != null)
                    return this.BackBrushProvider.BackColor;

                return (Color)this.GetProperty("BackColor");
            }
            set
            {
                // Clearing the provider first makes the getter return the assigned color; for
                // example, assigning Red while a provider is attached drops the provider, and
                // BackColor then reads Red.
                this.BackBrushProvider = null;
                this.SetProperty(value, "BackColor");
            }
        }
        protected bool ShouldSerializeBackColor()
        {
            return !IsDefaultProperty("BackColor");
        }
        protected void ResetBackColor()
        {
            ResetProperty("BackColor");
        }

        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the border.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BorderColor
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
        protected bool ShouldSerializeBorderColorr()
        {
            return !IsDefaultProperty("BorderColor");
        }
        protected void ResetBorderColor()
        {
            ResetProperty("BorderColor");
        }
        #endregion //Public Properties
    }
}
