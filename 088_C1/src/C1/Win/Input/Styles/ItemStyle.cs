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
    /// Represents the appearance of the element.
    /// </summary>
    internal class ItemStyle : ItemStyle<StateElementStyle>
    {
    }

    /// <summary>
    /// Represents the appearance of an element using the five primary UI states: 
    /// normal, hot, pressed, hot and pressed, and disabled.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the nested states.
    /// </typeparam>
    internal class ItemStyle<T> : BaseC1FrameworkStyle, ICustomStyleHost
        where T : BaseC1FrameworkStyle, new()
    {
        internal ItemStyle() 
        {
            // Corners and margins start empty before the state styles are created, giving every
            // item the same baseline.
            this.Corners = Corners.Empty;
            this.Margins = Thickness.Empty;

            // The new() constraint on T lets each of the five states get its own instance, so the
            // state getters never return null unless replaced with null.
            this.Default = new T();
            this.Hot = new T();
            this.Pressed = new T();
            this.HotPressed = new T();
            this.Disabled = new T();
        }

        #region ** ICustomStyleHost
        /// <summary>
        /// The host exposes Parent, which derived items such as CheckBoxGlyphItemStyle override to
        /// enable fallback to a sibling style.
        /// </summary>
        StyledPropertyCollection ICustomStyleHost.GetStyledProperties()
        {
            return this.Parent;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the radii of the element corners.
        /// </summary>
        [C1Description("Style.Corners", "The radii of the element corners.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Corners Corners
        {
            get
            {
                return (Corners)this.GetProperty("Corners");
            }
            set
            {
                this.SetProperty(value, "Corners");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Corners"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeCorners()
        {
            return !IsDefaultProperty("Corners");
        }
        /// <summary>
        /// Resets the <see cref="P:Corners"/> property to its default value.
        /// </summary>
        protected void ResetCorners()
        {
            ResetProperty("Corners");
        }

        /// <summary>
        /// Gets the margins around the element.
        /// </summary>
        [C1Description("Style.Margins", "The thickness of the margins around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Margins
        {
            get
            {
                return (Thickness)this.GetProperty("Margins");
            }
            set
            {
                this.SetProperty(value, "Margins");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Margins"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeMargins()
        {
            return !IsDefaultProperty("Margins");
        }
        /// <summary>
        /// Resets the <see cref="P:Margins"/> property to its default value.
        /// </summary>
        protected void ResetMargins()
        {
            ResetProperty("Margins");
        }

        /// <summary>
        /// Gets the style usualy applied for the default appearance.
        /// </summary>
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public T Default
        {
            get { return (T)this.GetProperty("Default"); }
            set { this.SetProperty(value, "Default"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Default"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeDefault()
        {
            // Persisted only when the nested state holds non-default values, which keeps designer
            // code limited to real changes.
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
        /// Gets the style usualy applied for hot appearance
        /// </summary>
        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public T Hot
        {
            get { return (T)this.GetProperty("Hot"); }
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
        /// Gets the style usualy applied for pressed appearance.
        /// </summary>
        [C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public T Pressed
        {
            get { return (T)this.GetProperty("Pressed"); }
            set { this.SetProperty(value, "Pressed"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Pressed"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializePressed()
        {
            return !this.Pressed.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Pressed"/> property to its default value.
        /// </summary>
        protected void ResetPressed()
        {
            this.Pressed.Reset();
        }

        /// <summary>
        /// Gets the style usualy applied for hot pressed appearance
        /// </summary>
        [C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public T HotPressed
        {
            get { return (T)this.GetProperty("HotPressed"); }
            set { this.SetProperty(value, "HotPressed"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:HotPressed"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeHotPressed()
        {
            return !this.HotPressed.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:HotPressed"/> property to its default value.
        /// </summary>
        protected void ResetHotPressed()
        {
            this.HotPressed.Reset();
        }

        /// <summary>
        /// Gets the style usualy applied for disabled appearance
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public T Disabled
        {
            get { return (T)this.GetProperty("Disabled"); }
            set { this.SetProperty(value, "Disabled"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Disabled"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeDisabled()
        {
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

        #region Public Methods
        /// <summary>
        /// Order matters: the shared values from base go first, then the state values, so state
        /// values win where both are set.
        /// </summary>
        public override bool ApplyToStyle(Style dst)
        {
            base.ApplyToStyle(dst);
            // The Default state applies to dst itself rather than to a sub-style.
            this.Default.ApplyToStyle(dst);
            // Each state sub-style in dst is optional; a missing one is skipped and its state
            // values from this item are not applied.
            if (dst.Hot != null)
            {
                // The shared values are repeated on each state sub-style so that it does not lose
                // them when it is rendered without dst.
                base.ApplyToStyle(dst.Hot);
                this.Hot.ApplyToStyle(dst.Hot);
            }
            if (dst.Pressed != null)
            {
                base.ApplyToStyle(dst.Pressed);
                this.Pressed.ApplyToStyle(dst.Pressed);
            }
            if (dst.HotPressed != null)
            {
                base.ApplyToStyle(dst.HotPressed);
                this.HotPressed.ApplyToStyle(dst.HotPressed);
            }
            if (dst.Disabled != null)
            {
                base.ApplyToStyle(dst.Disabled);
                this.Disabled.ApplyToStyle(dst.Disabled);
            }
            // Always reports success; no branch above returns false.
            return true;
        }
        #endregion //Public Methods
    }
}
