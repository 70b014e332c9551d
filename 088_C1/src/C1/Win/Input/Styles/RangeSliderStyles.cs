using System;
using System.ComponentModel;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Input.Localization;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Top-level range slider style that groups the control, bar and thumb parts under one theme
    /// root.
    /// </summary>
    internal class RangeSliderStyles : BaseC1FrameworkStyle
    {
        internal RangeSliderStyles(RangeSliderThemeProvider manager)
            : base(manager, null)
        {
            // The theme root path for range sliders; the nested styles are created right after it.
            this.Root = @"C1Input\C1RangeSlider";
            // All three parts are created here, so ShouldSerialize and Reset can call them
            // directly.
            this.Common = new RangeSliderCommonStyle();
            this.Bar = new RangeSliderBarStyle();
            this.Thumb = new RangeSliderThumbStyle();
        }

        #region Public Properties

        /// <summary>
        /// Gets the appearance of the <see cref="C1.Win.Range.RangeSliderBase"/> 
        /// object during different states.
        /// </summary>        
        [C1Description("Style.Common", "The style containing display attributes that determine the general appearance of the control on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderCommonStyle Common
        {
            get
            {
                return (RangeSliderCommonStyle)this.GetProperty("Common");
            }
            set
            {
                this.SetProperty(value, "Common");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Common"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeCommon()
        {
            // The designer writes Common only when something inside it has changed.
            return !Common.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Common"/> property to its default value.
        /// </summary>
        protected void ResetCommon()
        {
            // Resets the nested values in place; the Common instance stays the same.
            Common.Reset();
        }

        /// <summary>
        /// Gets the appearance of the bar element in the range slider during the different states.
        /// </summary>
        [C1Description("RangeSliderStyles.Bar", "The style containing display attributes that determine the general appearance of bar element on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderBarStyle Bar
        {
            get
            {
                return (RangeSliderBarStyle)this.GetProperty("Bar");
            }
            set
            {
                this.SetProperty(value, "Bar");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Bar"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBar()
        {
            // Bar is persisted only when it holds non-default values.
            return !Bar.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Bar"/> property to its default value.
        /// </summary>
        protected void ResetBar()
        {
            Bar.Reset();
        }

        /// <summary>
        /// Gets the appearance of the thumb element in the range slider during the different states.
        /// </summary>
        [C1Description("RangeSliderStyles.Thumb", "The style containing display attributes that determine the general appearance of thumb element on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderThumbStyle Thumb
        {
            get
            {
                return (RangeSliderThumbStyle)this.GetProperty("Thumb");
            }
            set
            {
                this.SetProperty(value, "Thumb");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Thumb"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeThumb()
        {
            // Thumb is persisted only when it holds non-default values.
            return !Thumb.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Thumb"/> property to its default value.
        /// </summary>
        protected void ResetThumb()
        {
            Thumb.Reset();
        }
        #endregion
    }
}
