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
    /// Represents appearance of the underline during different states.
    /// </summary>
    internal class StateUnderlineStyle : StateElementBaseStyle
    {
        #region Public Properties
        /// <summary>
        /// Gets the with of the underline element
        /// </summary>
        [C1Description("StateUnderlineStyle.Width", "Width of the underline.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Width
        {
            get
            {
                // The cast expects an int to be stored under "Width"; a value of any other type
                // makes the unboxing fail.
                return (int)this.GetProperty("Width");
            }
            set
            {
                this.SetProperty(value, "Width");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="P:Width"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeWidth()
        {
            // Width is written by the designer only when it differs from its default.
            return !IsDefaultProperty("Width");
        }
        /// <summary>
        /// Resets the <see cref="P:Width"/> property to its default value.
        /// </summary>
        protected void ResetForeWidth()
        {
            ResetProperty("Width");
        }

        /// <summary>
        /// Gets the lft and right indentation of the underline element.
        /// </summary>
        [C1Description("StateUnderlineStyle.Indent", "Left and right indentation of the underline.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Indent
        {
            get
            {
                // Indent is one int used for both the left and the right side.
                return (int)this.GetProperty("Indent");
            }
            set
            {
                this.SetProperty(value, "Indent");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="P:Indent"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeIndent()
        {
            // Only a non-default indent is persisted.
            return !IsDefaultProperty("Indent");
        }
        /// <summary>
        /// Resets the <see cref="P:Indent"/> property to its default value.
        /// </summary>
        protected void ResetForeIndent()
        {
            ResetProperty("Indent");
        }

        /// <summary>
        /// Gets the color used to draw the underline.
        /// </summary>
        [C1Description("StateUnderlineStyle.Color", "The System.Drawing.Color used to draw underline.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color Color
        {
            get
            {
                return (Color)this.GetProperty("Color");
            }
            set
            {
                this.SetProperty(value, "Color");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="P:Color"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeColor()
        {
            // The underline color is persisted only when it differs from its default.
            return !IsDefaultProperty("Color");
        }
        /// <summary>
        /// Resets the <see cref="P:Color"/> property to its default value.
        /// </summary>
        protected void ResetColor()
        {
            ResetProperty("Color");
        }
        #endregion
    }
}
