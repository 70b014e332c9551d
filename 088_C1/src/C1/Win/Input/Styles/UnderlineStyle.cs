using System.ComponentModel;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Input.Localization;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Represents the appearance of an element's underline using the five primary UI states: 
    /// default, hot, focused, readonly, and disabled.
    /// </summary>
    internal class UnderlineStyle : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Every state is created at construction, so the ShouldSerialize and Reset methods can use
        /// them without null checks.
        /// </summary>
        internal UnderlineStyle() : base()
        {
            this.Default = new StateUnderlineStyle();
            this.Hot = new StateUnderlineStyle();
            this.Focused = new StateUnderlineStyle();
            this.Readonly = new StateUnderlineStyle();
            this.Disabled = new StateUnderlineStyle();
        }

        #region Public Properties

        /// <summary>
        /// Gets the style usually applied for the default appearance.
        /// </summary>
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Default
        {
            // Stored as "Default" in the styled property collection, like the other four states
            // under their own names.
            get { return (StateUnderlineStyle)this.GetProperty("Default"); }
            set { this.SetProperty(value, "Default"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Default"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeDefault()
        {
            // Persisted only when the nested state holds values that differ from its defaults.
            return !this.Default.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Default"/> property to its default value.
        /// </summary>
        protected void ResetDefault()
        {
            // Resets the values inside the existing state object rather than replacing it.
            this.Default.Reset();
        }

        /// <summary>
        /// Gets the style usually applied for hot appearance of the element.
        /// </summary>
        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Hot
        {
            get { return (StateUnderlineStyle)this.GetProperty("Hot"); }
            set { this.SetProperty(value, "Hot"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Hot"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeHot()
        {
            return !this.Hot.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Hot"/> property to its default value.
        /// </summary>
        protected void ResetHot()
        {
            this.Hot.Reset();
        }

        /// <summary>
        /// Gets the style usually applied for focused appearance of the element.
        /// </summary>
        [C1Description("Style.Focused", "The style containing display attributes that determine the general appearance of the focused element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Focused
        {
            // Focused is a state used here but absent from ItemStyle, which uses pressed states
            // instead.
            get { return (StateUnderlineStyle)this.GetProperty("Focused"); }
            set { this.SetProperty(value, "Focused"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Focused"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeFocused()
        {
            return !this.Focused.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Focused"/> property to its default value.
        /// </summary>
        protected void ResetFocused()
        {
            this.Focused.Reset();
        }

        /// <summary>
        /// Gets the style usually applied for readonly appearance of the element
        /// </summary>
        [C1Description("Style.Readonly", "The style containing display attributes that determine the general appearance of the readonly element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Readonly
        {
            // The name "Readonly" is both the property name and the storage key; renaming one
            // without the other breaks lookup.
            get { return (StateUnderlineStyle)this.GetProperty("Readonly"); }
            set { this.SetProperty(value, "Readonly"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Readonly"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeReadonly()
        {
            return !this.Readonly.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Readonly"/> property to its default value.
        /// </summary>
        protected void ResetReadonly()
        {
            this.Readonly.Reset();
        }

        /// <summary>
        /// Gets the style usually applied for disabled appearance of the element.
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Disabled
        {
            get { return (StateUnderlineStyle)this.GetProperty("Disabled"); }
            set { this.SetProperty(value, "Disabled"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Disabled"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeDisabled()
        {
            // Disabled is persisted only when its nested values differ from their defaults.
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
