using System;
using System.ComponentModel;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Localization;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Represents the appearance of the range slider's bar element during 
    /// different states.
    /// </summary>
    internal class RangeSliderBarStyle : BaseC1FrameworkStyle
    {
        #region Object Lifetime

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeSliderBarStyle"/> class.
        /// </summary>
        internal RangeSliderBarStyle() : base()
        {
            // Border and thickness start at zero before the state styles are created.
            this.Border = 0;
            // Assigns 0 to a double property, so the stored value is the double 0.0 that the
            // getter's cast expects.
            this.Thickness = 0;
            this.Default = new StateBarStyle();
            this.Selected = new StateBarStyle();
            this.Disabled = new StateBarStyle();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Applies the bar's single border width and then one state's values onto the target; a
        /// null target is skipped.
        /// </summary>
        private void MergeStyle(Style style, BaseC1FrameworkStyle barStyle)
        {
            if (style != null)
            {
                // The int border is converted to a Thickness before it is assigned to the style's
                // Border.
                style.Border = (C1.Framework.Thickness)this.Border;
                // State values are applied after the border, so a border set by the state takes
                // precedence.
                barStyle.ApplyToStyle(style);
            }
        }
        #endregion

        #region Public Methods
        public override bool ApplyToStyle(Style dst)
        {
            // A null target returns false without applying anything.
            if (dst == null)
            {
                return false;
            }

            // Shared values go on first so the Default state can override them.
            base.ApplyToStyle(dst);

            // The Default state goes onto dst itself; a missing dst.Disabled is skipped inside
            // MergeStyle.
            MergeStyle(dst, Default);
            // Selected is not applied by this method, only Default and Disabled.
            MergeStyle(dst.Disabled, Disabled);

            return true;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the border of the range slider bar element.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Border
        {
            get
            {
                // Stored as an int, so the value stored under "Border" must be an int for this
                // cast to succeed.
                return (int)this.GetProperty("Border");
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

        /// <summary>
        /// Gets the thickness of the range slider bar.
        /// </summary>
        [C1Description("RangeSliderBarStyle.Thickness", "The thickness of the range slider bar.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public double Thickness
        {
            get
            {
                // Stored as a double, so the value stored under "Thickness" must be a double for
                // this cast to succeed.
                return (double)this.GetProperty("Thickness");
            }
            set
            {
                this.SetProperty(value, "Thickness");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Thickness"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeThickness()
        {
            return !IsDefaultProperty("Thickness");
        }
        /// <summary>
        /// Resets the <see cref="P:Thickness"/> property to its default value.
        /// </summary>
        protected void ResetThickness()
        {
            ResetProperty("Thickness");
        }

        /// <summary>
        /// Gets the style usually applied for the default appearance.
        /// </summary>
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Default
        {
            get { return (StateBarStyle)this.GetProperty("Default"); }
            set { this.SetProperty(value, "Default"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Default"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeDefault()
        {
            // The nested state is persisted only when it differs from its defaults.
            return !this.Default.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Default"/> property to its default value.
        /// </summary>
        protected void ResetDefault()
        {
            this.Default.Reset();
        }

        /// <summary>
        /// Gets the style usually applied for the selected appearance
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the selected area on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Selected
        {
            // Selected is stored and persisted like the other states but is not applied by
            // ApplyToStyle.
            get { return (StateBarStyle)this.GetProperty("Selected"); }
            set { this.SetProperty(value, "Selected"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Selected"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeSelected()
        {
            return !this.Selected.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Selected"/> property to its default value.
        /// </summary>
        protected void ResetSelected()
        {
            this.Selected.Reset();
        }

        /// <summary>
        /// Gets the style usually applied for the disabled appearance
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Disabled
        {
            get { return (StateBarStyle)this.GetProperty("Disabled"); }
            set { this.SetProperty(value, "Disabled"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Disabled"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeDisabled()
        {
            // Disabled is persisted only when its nested values are not the defaults.
            return !this.Disabled.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Disabled"/> property to its default value.
        /// </summary>
        protected void ResetDisabled()
        {
            this.Disabled.Reset();
        }
        #endregion
    }
}
