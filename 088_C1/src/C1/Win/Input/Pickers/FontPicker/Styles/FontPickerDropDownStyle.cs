using C1.Win.Input.Pickers.Localization;
using C1.Win.Input.Pickers.Styles;
using C1.Framework;
using System.ComponentModel;
using System.Drawing;

#region NS
namespace C1.Win.Input.Pickers.FontPicker.Styles
{
    /// <summary>
    /// The FontPickerDropDownStyle class represents drop-down style of C1.Win.Input.Pickers.FontPicker.C1FontPicker control.
    /// </summary>
    internal class FontPickerDropDownStyle : PickerDropDownStyle
    {
        #region ctor
        /// <summary>
        /// Initializes a new instance of the FontPickerDropDownStyle class. 
        /// </summary>
        internal FontPickerDropDownStyle() : base()
		{
		}
        #endregion
        #region public

        #region properties

        #region ForeColor
        /// <summary>
        /// Gets or sets System.Drawing.Color used to paint the text.
        /// </summary>
        [C1Description("Style.ForeColor", "The System.Drawing.Color used to paint the text.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ForeColor
        {
            // The value is kept in the base class's property store under the key "ForeColor".
            // ShouldSerializeForeColor and ResetForeColor must use exactly the same key, or
            // designer persistence and reset will act on a different entry.
            get { return (Color)GetProperty("ForeColor"); }
            set { SetProperty(value, "ForeColor"); }
        }

        /// <summary>
        /// Returns a value indicating whether the System.Drawing.Color property should be persisted.
        /// </summary>
        /// <returns>True if the ForeColor property should be persisted, otherwise False.</returns>
        protected bool ShouldSerializeForeColor() { return !IsDefaultProperty("ForeColor"); }

        /// <summary>
        /// Resets the value of the System.Drawing.Color property to default.
        /// </summary>
        protected void ResetForeColor() { ResetProperty("ForeColor"); }
        #endregion ForeColor

        #region Padding
        /// <summary>
        /// Gets or sets C1.Framework.Thickness of the padding between the element edges and its content.
        /// </summary>
        [C1Description("Style.Padding", "The thickness of the padding between the element edges and its content.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Padding
        {
            // The value is stored under the key "Padding" in the base property store. The cast to
            // Thickness assumes the stored value, including the default, is always a Thickness.
            get { return (Thickness)GetProperty("Padding"); }
            set { SetProperty(value, "Padding"); }
        }

        /// <summary>
        /// Returns a value indicating whether the C1.Framework.Thickness property should be persisted.
        /// </summary>
        /// <returns>True if the Padding property should be persisted, otherwise False.</returns>
        protected bool ShouldSerializePadding() { return !IsDefaultProperty("Padding"); }

        /// <summary>
        /// Resets the value of the C1.Framework.Thickness property to default.
        /// </summary>
        protected void ResetPadding() { ResetProperty("Padding"); }
		#endregion
		#endregion
		#endregion
	}
}
#endregion
