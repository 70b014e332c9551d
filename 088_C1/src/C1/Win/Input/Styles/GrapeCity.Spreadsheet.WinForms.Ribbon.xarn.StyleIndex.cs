/*
 * Supplies the concrete style objects for individual input controls and the nested styles they
 * contain. Each control-level constructor that takes a provider passes it up to the shared bases
 * and then sets Root to a backslash-separated path naming that control. Nested styles such as
 * ButtonStyle, CheckBoxStyle and CheckBoxTextStyle derive directly from BaseC1FrameworkStyle and
 * build their sub-styles in their constructors. ButtonStyle is the only class here that overrides
 * ApplyToStyle. It pushes its corners and border into each state sub-style of a target Style
 * before applying the matching state values.
 */
namespace C1.Win.Input.Styles
{
    using C1.Framework;
    using C1.Win.Input.Localization;
    using C1.Win.Themes;
    using C1.Win.C1Themes;
    using System.ComponentModel;
    using System.Drawing;
    using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
    using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

    #region ButtonStyles

    /// <summary>
    /// Top-level button styles. The inherited state styles describe the standard look, and Accent
    /// and Subtle add two further complete ButtonStyle sets.
    /// </summary>
    class ButtonStyles : ButtonBaseStyles
    {
        #region constructors

        /// <summary>
        /// Runs ButtonBaseStyles' parameterless constructor, which passes a null provider. Root,
        /// Accent and Subtle are not assigned on this path.
        /// </summary>
        protected ButtonStyles() {}

        internal ButtonStyles(ButtonThemeProvider styles)
            : base(styles)
        {
            // The doubled backslash is a C# escape, so the stored Root text is C1Input\C1Button
            // with a single separator.
            Root = "C1Input\\C1Button";
            // Both variants are created here because ShouldSerializeAccent, ShouldSerializeSubtle
            // and their Reset methods call into them with no null check.
            Accent = new ButtonStyle();
            Subtle = new ButtonStyle();
        }

        #endregion

        #region public properties

        [C1Description("ButtonStyles.Accent",
            "The style containing display attributes that determine the overall appearance of the C1Button when the ButtonType property has the Accent value.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonStyle Accent
        {
            get
            {
                return (ButtonStyle)GetProperty("Accent");
            }
            set
            {
                SetProperty(value, "Accent");
            }
        }

        /// <summary>
        /// Defers to the nested object's IsDefault, so Accent is written by the designer as soon as
        /// any of its own properties, or those of its state styles, differ from their defaults.
        /// </summary>
        protected bool ShouldSerializeAccent()
        {
            return !Accent.IsDefault;
        }

        protected void ResetAccent()
        {
            Accent.Reset();
        }

        [C1Description("ButtonStyles.Subtle",
            "The style containing display attributes that determine the overall appearance of the C1Button when the ButtonType property has the Subtle value.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonStyle Subtle
        {
            get
            {
                return (ButtonStyle)GetProperty("Subtle");
            }
            set
            {
                SetProperty(value, "Subtle");
            }
        }

        protected bool ShouldSerializeSubtle()
        {
            return !Subtle.IsDefault;
        }

        protected void ResetSubtle()
        {
            Subtle.Reset();
        }

        #endregion
    }

    #endregion

    #region CheckBoxStyles

    /// <summary>
    /// Adds nothing except the Root path. Its Normal and Button styles come from
    /// CheckBoxBaseStyles.
    /// </summary>
    class CheckBoxStyles : CheckBoxBaseStyles
    {
        #region constructors

        internal CheckBoxStyles(CheckBoxThemeProvider styles)
            : base(styles)
        {
            Root = "C1Input\\C1CheckBox";
        }

        #endregion
    }

    #endregion

    #region ComboBoxStyles

    /// <summary>
    /// Extends the drop-down control styles with a style for the items in the list.
    /// </summary>
    class ComboBoxStyles : DropDownControlStyles
    {
        #region constructors

        internal ComboBoxStyles(ComboBoxThemeProvider styles) : base(styles)
        {
            // This runs after DropDownControlStyles' constructor body has already set Root to
            // C1Input\C1DropDownControl. The later assignment wins, so a combo box ends up with
            // C1Input\C1ComboBox.
            Root = "C1Input\\C1ComboBox";
            // Item is created here because ShouldSerializeItem and ResetItem call into it
            // directly.
            Item = new ComboBoxItemStyle();
        }

        #endregion

        #region public properties

        [C1Description("ComboBoxStyles.Item",
            "The style containing display attributes that determine the drop down item on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboBoxItemStyle Item
        {
            get
            {
                return (ComboBoxItemStyle)GetProperty("Item");
            }
            set
            {
                SetProperty(value, "Item");
            }
        }

        protected bool ShouldSerializeItem()
        {
            return !Item.IsDefault;
        }

        protected void ResetItem()
        {
            Item.Reset();
        }

        #endregion
    }

    #endregion

    #region ComboBoxItemStyle

    /// <summary>
    /// An ItemStyle with one extra setting that controls how a selected item is shown.
    /// </summary>
    class ComboBoxItemStyle : ItemStyle
    {
        public ComboBoxItemStyle()
        {
            // Sets the starting selection view so the getter's cast has a stored value under the
            // "SelectionView" key from construction onward.
            this.SelectionView = SelectionView.Default;
        }
        #region These properties appear when viewed from the designer

        [C1Description("Style.SelectionView",
            "The item's selection view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public SelectionView SelectionView
        {
            get
            {
                return (SelectionView)GetProperty("SelectionView");
            }
            set
            {
                SetProperty(value, "SelectionView");
            }
        }

        protected bool ShouldSerializeSelectionView()
        {
            return !IsDefaultProperty("SelectionView");
        }

        protected void ResetSelectionView()
        {
            ResetProperty("SelectionView");
        }

        #endregion
    }

    #endregion


    #region DropDownControlStyles

    /// <summary>
    /// Closes the generic drop-down styles over DropDownStyle and sets the drop-down control's
    /// Root. ComboBoxStyles derives from this class and replaces that Root in its own constructor.
    /// </summary>
    class DropDownControlStyles : DropDownControlStyles<DropDownStyle>
    {
        protected internal DropDownControlStyles(BaseThemeProvider provider) : base(provider)
        {
            Root = "C1Input\\C1DropDownControl";
        }
    }

    #endregion

    #region DropDownControlStyles
    /// <summary>
    /// Adds a DropDown style of type T on top of the text-box styles. The new() constraint is what
    /// allows the constructor to create the T instance, and the class implements
    /// IDropDown&lt;T&gt;.
    /// </summary>
    class DropDownControlStyles<T> : TextBoxStyles, IDropDown<T> where T : DropDownStyle, new()
    {
        protected internal DropDownControlStyles(BaseThemeProvider provider) : base(provider)
        {
            // Created eagerly so that ShouldSerializeDropDown and ResetDropDown, which call into
            // DropDown directly, find an object. For T = DropDownStyle this is simply new
            // DropDownStyle().
            DropDown = new T();

        }

        [C1Description("SplitButtonStyles.DropDown",
            "The style containing display attributes that determine the general appearance of the drop down form form on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public T DropDown
        {
            get
            {
                return (T)GetProperty("DropDown");
            }
            set
            {
                SetProperty(value, "DropDown");
            }
        }

        protected bool ShouldSerializeDropDown()
        {
            return !DropDown.IsDefault;
        }

        protected void ResetDropDown()
        {
            DropDown.Reset();
        }
    }

    #endregion

    #region LabelStyles

    /// <summary>
    /// Derives straight from InputStyles, so unlike ButtonBaseStyles it has no focus-border
    /// settings. It keeps only Default and Disabled state styles.
    /// </summary>
    class LabelStyles : InputStyles
    {
        #region constructors

        internal LabelStyles(LabelThemeProvider styles)
            : base(styles)
        {
            // Root is set before the other values; the order of these assignments does not change
            // the result.
            Root = "C1Input\\C1Label";
            Border = Thickness.Empty;
            Corners = Corners.Empty;

            // Only two states are created, matching the two nested properties below. No
            // ApplyToStyle override in this class layers them onto a target.
            Default = new StateElementStyle();
            Disabled = new StateElementStyle();
        }

        #endregion

        #region public properties

        [C1Description("Style.Border",
            "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get
            {
                return (Thickness)GetProperty("Border");
            }
            set
            {
                SetProperty(value, "Border");
            }
        }

        protected bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }

        protected void ResetBorder()
        {
            ResetProperty("Border");
        }

        [C1Description("Style.Corners",
            "The radii of the element corners.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Corners Corners
        {
            get
            {
                return (Corners)GetProperty("Corners");
            }
            set
            {
                SetProperty(value, "Corners");
            }
        }

        protected bool ShouldSerializeCorners()
        {
            return !IsDefaultProperty("Corners");
        }

        protected void ResetCorners()
        {
            ResetProperty("Corners");
        }

        [C1Description("Style.Default",
            "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Default
        {
            get
            {
                return (StateElementStyle)GetProperty("Default");
            }
            set
            {
                SetProperty(value, "Default");
            }
        }

        protected bool ShouldSerializeDefault()
        {
            return !Default.IsDefault;
        }

        protected void ResetDefault()
        {
            Default.Reset();
        }

        [C1Description("Style.Disabled",
            "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Disabled
        {
            get
            {
                return (StateElementStyle)GetProperty("Disabled");
            }
            set
            {
                SetProperty(value, "Disabled");
            }
        }

        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        protected void ResetDisabled()
        {
            Disabled.Reset();
        }

        #endregion
    }

    #endregion

    #region NumericEditStyles

    /// <summary>
    /// Text-box styles plus a separate foreground colour for negative values.
    /// </summary>
    class NumericEditStyles : TextBoxStyles
    {
        #region constructors

        internal NumericEditStyles(NumericEditThemeProvider styles)
            : base(styles)
        {
		Root = "C1Input\\C1NumericEdit";
		// Color.Empty is the System.Drawing value whose IsEmpty is true. It differs from the
		// Transparent starting colour that FocusedBaseStyles uses for the focus border.
		NegativeColor = Color.Empty;	
        }

        #endregion

        #region public properties


        [C1Description("Style.NegativeColor",
            "The foreground color of the control which contains negative value.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color NegativeColor
        {
            get
            {
                return (Color)GetProperty("NegativeColor");
            }
            set
            {
                SetProperty(value, "NegativeColor");
            }
        }

        protected bool ShouldSerializeNegativeColor()
        {
            return !IsDefaultProperty("NegativeColor");
        }

        protected void ResetNegativeColor()
        {
            ResetProperty("NegativeColor");
        }

 
        #endregion
    }

    #endregion

    #region ButtonStyle

    /// <summary>
    /// A nested button look with a border, corners and five state styles. ButtonStyles uses it for
    /// Accent and Subtle, and CheckBoxBaseStyles uses it for Button. It reports its Owner both as
    /// its Parent and as the collection behind ICustomStyleHost.
    /// </summary>
    class ButtonStyle : BaseC1FrameworkStyle, ICustomStyleHost
    {
        #region constructor

        /// <summary>
        /// The states are created here because the ShouldSerialize and Reset pairs below, and
        /// ApplyToStyle through Copy, dereference them. Border and Corners are not assigned in this
        /// constructor.
        /// </summary>
        internal ButtonStyle()
        {
            Default = new StateElementStyle();
            Hot = new StateElementStyle();
            Pressed = new StateElementStyle();
            HotPressed = new StateElementStyle();
            Disabled = new StateElementStyle();
        }

        #endregion

        #region public override methods

        /// <summary>
        /// Here dst is the source state style and style is the target. When the target exists, it
        /// first receives this object's Corners and Border, and then the state style is applied
        /// onto it. A null target makes the call do nothing, which is how an absent sub-style such
        /// as a missing dst.Hot is handled.
        /// </summary>
        void Copy(Style style, BaseC1FrameworkStyle dst)
        {
            if (style != null)
            {
                style.Corners = Corners;
                style.Border = Border;
                // This is applied after Corners and Border are written, so any Corners or Border
                // the state style writes itself is the one that remains.
                dst.ApplyToStyle(style);
            }
        }

        /// <summary>
        /// Returns false for a null dst. Otherwise the base values go to dst, Default plus this
        /// style's corners and border go to dst itself, and each existing state sub-style gets
        /// corners, border and its matching state. Unlike ButtonBaseStyles.ApplyToStyle, base
        /// values are not reapplied to the sub-styles. For example, with only dst.Hot present, dst
        /// gets Default, dst.Hot gets Hot, the other three Copy calls return at once, and the
        /// method returns true.
        /// </summary>
        public override bool ApplyToStyle(Style dst)
        {
            if (dst == null)
                return false;

            base.ApplyToStyle(dst);
            Copy(dst, Default);
            Copy(dst.Hot, Hot);
            Copy(dst.Pressed, Pressed);
            Copy(dst.HotPressed, HotPressed);
            Copy(dst.Disabled, Disabled);

            return true;
        }

        #endregion

        #region public properties

        /// <summary>
        /// An explicit interface member that returns the same Owner object the Parent property
        /// exposes.
        /// </summary>
        StyledPropertyCollection ICustomStyleHost.GetStyledProperties()
        {
            return Owner;
        }

        /// <summary>
        /// Browsable(false) keeps this out of the property grid, and the ExcludeFromStyledProperty
        /// attribute keeps it out of the styled-property set.
        /// </summary>
        [Browsable(false)]
        [StyledPropertyCollection.ExcludeFromStyledProperty]
        protected override StyledPropertyCollection Parent
        {
            get
            {
                return Owner;
            }
        }

        /// <summary>
        /// Copy reads this for the target and for every state sub-style, so one Border value set
        /// here reaches all five sub-styles of a target Style.
        /// </summary>
        [C1Description("Style.Border",
            "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get
            {
                return (Thickness)GetProperty("Border");
            }
            set
            {
                SetProperty(value, "Border");
            }
        }

        protected bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }

        protected void ResetBorder()
        {
            ResetProperty("Border");
        }

        /// <summary>
        /// Like Border, Corners is copied into the target and into each existing state sub-style by
        /// ApplyToStyle.
        /// </summary>
        [C1Description("Style.Corners",
            "The radii of the element corners.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Corners Corners
        {
            get
            {
                return (Corners)GetProperty("Corners");
            }
            set
            {
                SetProperty(value, "Corners");
            }
        }

        protected bool ShouldSerializeCorners()
        {
            return !IsDefaultProperty("Corners");
        }

        protected void ResetCorners()
        {
            ResetProperty("Corners");
        }

        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Default
        {
            get
            {
                return (StateElementStyle)GetProperty("Default");
            }
            set
            {
                SetProperty(value, "Default");
            }
        }

        /// <summary>
        /// Defers to the nested style's IsDefault rather than the keyed IsDefaultProperty, so only
        /// the contents of Default decide whether it is persisted.
        /// </summary>
        protected bool ShouldSerializeDefault()
        {
            return !Default.IsDefault;
        }

        protected void ResetDefault()
        {
            Default.Reset();
        }

        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Hot
        {
            get
            {
                return (StateElementStyle)GetProperty("Hot");
            }
            set
            {
                SetProperty(value, "Hot");
            }
        }

        protected bool ShouldSerializeHot()
        {
            return !Hot.IsDefault;
        }

        protected void ResetHot()
        {
            Hot.Reset();
        }

        [C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Pressed
        {
            get
            {
                return (StateElementStyle)GetProperty("Pressed");
            }
            set
            {
                SetProperty(value, "Pressed");
            }
        }

        protected bool ShouldSerializePressed()
        {
            return !Pressed.IsDefault;
        }

        protected void ResetPressed()
        {
            Pressed.Reset();
        }

        [C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle HotPressed
        {
            get
            {
                return (StateElementStyle)GetProperty("HotPressed");
            }
            set
            {
                SetProperty(value, "HotPressed");
            }
        }

        protected bool ShouldSerializeHotPressed()
        {
            return !HotPressed.IsDefault;
        }

        protected void ResetHotPressed()
        {
            HotPressed.Reset();
        }

        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Disabled
        {
            get
            {
                return (StateElementStyle)GetProperty("Disabled");
            }
            set
            {
                SetProperty(value, "Disabled");
            }
        }

        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        protected void ResetDisabled()
        {
            Disabled.Reset();
        }

        #endregion
    }

    #endregion

    #region CheckBoxStyle
    /// <summary>
    /// The normal check-box look, made of a border plus separate Text and Glyph styles.
    /// </summary>
    class CheckBoxStyle : BaseC1FrameworkStyle
    {
        #region constructor

        internal CheckBoxStyle()
        {
            // Border starts empty. Text and Glyph must exist before ShouldSerializeText,
            // ShouldSerializeGlyph or their Reset methods run, since those call into them
            // directly.
            Border = Thickness.Empty;
            Text = new CheckBoxTextStyle();
            Glyph = new CheckBoxGlyphStyle();
        }

        #endregion

        #region public properties

        [C1Description("Style.Border",
            "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get
            {
                return (Thickness)GetProperty("Border");
            }
            set
            {
                SetProperty(value, "Border");
            }
        }

        protected bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }

        protected void ResetBorder()
        {
            ResetProperty("Border");
        }

        [C1Description("CheckBoxStyle.Text",
            "The style containing display attributes that determine the general appearance of the text.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxTextStyle Text
        {
            get
            {
                return (CheckBoxTextStyle)GetProperty("Text");
            }
            set
            {
                SetProperty(value, "Text");
            }
        }

        protected bool ShouldSerializeText()
        {
            return !Text.IsDefault;
        }

        protected void ResetText()
        {
            Text.Reset();
        }

        [C1Description("CheckBoxStyle.Glyph",
            "The style containing display attributes that determine the general appearance of the glyph")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxGlyphStyle Glyph
        {
            get
            {
                return (CheckBoxGlyphStyle)GetProperty("Glyph");
            }
            set
            {
                SetProperty(value, "Glyph");
            }
        }

        protected bool ShouldSerializeGlyph()
        {
            return !Glyph.IsDefault;
        }

        protected void ResetGlyph()
        {
            Glyph.Reset();
        }

        #endregion
    }

    #endregion

    #region CheckBoxTextStyle
    /// <summary>
    /// Text styling for a check box with only Default and Disabled states; unlike ButtonStyle, it
    /// has no Hot, Pressed or HotPressed members.
    /// </summary>
    class CheckBoxTextStyle : BaseC1FrameworkStyle
    {
        #region constructor

        internal CheckBoxTextStyle()
        {
            // Both state styles are created so that the ShouldSerialize and Reset pairs below have
            // objects to query.
            Default = new StateElementStyle();
            Disabled = new StateElementStyle();
        }

        #endregion

        #region public properties

        [C1Description("Style.Default",
            "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Default
        {
            get
            {
                return (StateElementStyle)GetProperty("Default");
            }
            set
            {
                SetProperty(value, "Default");
            }
        }

        protected bool ShouldSerializeDefault()
        {
            return !Default.IsDefault;
        }

        protected void ResetDefault()
        {
            Default.Reset();
        }

        [C1Description("Style.Disabled",
            "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Disabled
        {
            get
            {
                return (StateElementStyle)GetProperty("Disabled");
            }
            set
            {
                SetProperty(value, "Disabled");
            }
        }

        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        /// <summary>
        /// Resets the existing Disabled object in place, so any reference held to it remains the
        /// same instance.
        /// </summary>
        protected void ResetDisabled()
        {
            Disabled.Reset();
        }

        #endregion
    }

    #endregion
}
