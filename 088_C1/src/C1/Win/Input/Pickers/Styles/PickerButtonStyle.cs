using System.ComponentModel;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;

namespace C1.Win.Input.Pickers.Styles
{
    /// <summary>
    /// The style of a picker's buttons (color swatches, tabs): the five item states, corners and margins of ItemStyle, plus
    /// the button's border and padding.
    /// </summary>
    internal class PickerButtonStyle : ItemStyle<StateElementStyle>
    {
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Border
        {
            get { return (Thickness)GetProperty("Border"); }
            set { SetProperty(value, "Border"); }
        }

        protected bool ShouldSerializeBorder() { return !IsDefaultProperty("Border"); }

        protected void ResetBorder() { ResetProperty("Border"); }

        [C1Description("Style.Padding", "The thickness of the padding between the element edges and its content.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Padding
        {
            get { return (Thickness)GetProperty("Padding"); }
            set { SetProperty(value, "Padding"); }
        }

        protected bool ShouldSerializePadding() { return !IsDefaultProperty("Padding"); }

        protected void ResetPadding() { ResetProperty("Padding"); }
    }
}
