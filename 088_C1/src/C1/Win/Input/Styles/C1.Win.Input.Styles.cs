/*
 * Holds the shared and abstract style layers for the input controls. Each property is stored
 * through the base class's GetProperty and SetProperty under a string key equal to the property
 * name. InputStyles adds padding, margins and font. FocusedBaseStyles adds corner radii and
 * focus-border settings, and ButtonBaseStyles and CheckBoxBaseStyles build on it;
 * InputEditorStyles branches straight from InputStyles. The constructors assign starting values
 * for most of the properties they add. Plain values are persisted and reset by key through
 * IsDefaultProperty and ResetProperty, while nested styles use their own IsDefault and Reset.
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

    #region ButtonBaseStyles

    /// <summary>
    /// Adds a border thickness and five per-state sub-styles to the focus-aware base, and layers
    /// them onto a target Style in ApplyToStyle.
    /// </summary>
    abstract class ButtonBaseStyles : FocusedBaseStyles
    {
        #region constructors

        /// <summary>
        /// Chains to the internal constructor with a null provider, so a derived type built without
        /// a provider still gets its border and state styles created.
        /// </summary>
        protected ButtonBaseStyles()
            : this(null)
        {
        }

        internal ButtonBaseStyles(BaseThemeProvider styles)
            : base(styles)
        {
            // Thickness.Empty is the starting border for every button-like style that derives from
            // this class.
            Border = Thickness.Empty;
            // The state objects are created up front because the ShouldSerialize and Reset methods
            // below call IsDefault and Reset on them with no null check.
            Default = new StateElementStyle();
            Hot = new StateElementStyle();
            Pressed = new StateElementStyle();
            HotPressed = new StateElementStyle();
            Disabled = new StateElementStyle();
        }

        #endregion

        #region public override methods

        /// <summary>
        /// First writes the shared values from the base chain into dst, then the Default state's
        /// values. It then does the same pair of steps for each state sub-style that dst actually
        /// has. For example, if dst.Hot exists but dst.Pressed is null, the Hot branch runs,
        /// Pressed is skipped, and HotPressed and Disabled are still checked. The base's return
        /// value is ignored and true is always returned. dst itself must be non-null, since its
        /// state members are read directly.
        /// </summary>
        public override bool ApplyToStyle(Style dst)
        {
            base.ApplyToStyle(dst);
            Default.ApplyToStyle(dst);

            if (dst.Hot != null)
            {
                // The shared values are applied to the sub-style first and the state-specific ones
                // second, so where both write the same attribute, the state's value is the last
                // one written.
                base.ApplyToStyle(dst.Hot);
                Hot.ApplyToStyle(dst.Hot);
            }

            if (dst.Pressed != null)
            {
                base.ApplyToStyle(dst.Pressed);
                Pressed.ApplyToStyle(dst.Pressed);
            }

            if (dst.HotPressed != null)
            {
                base.ApplyToStyle(dst.HotPressed);
                HotPressed.ApplyToStyle(dst.HotPressed);
            }

            if (dst.Disabled != null)
            {
                base.ApplyToStyle(dst.Disabled);
                Disabled.ApplyToStyle(dst.Disabled);
            }

            return true;
        }

        #endregion

        #region public properties

        /// <summary>
        /// The getter, setter, ShouldSerializeBorder and ResetBorder all use the key "Border". The
        /// four strings must be renamed together.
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

        /// <summary>
        /// The Windows Forms designer finds ShouldSerialize and Reset methods by naming convention.
        /// It persists Border only when this returns true, meaning the keyed value differs from its
        /// default.
        /// </summary>
        protected bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }

        protected void ResetBorder()
        {
            ResetProperty("Border");
        }

        /// <summary>
        /// Content visibility makes the designer write the nested object's own properties instead
        /// of assigning a new instance. This fits ResetDefault, which resets the existing object in
        /// place.
        /// </summary>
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

        /// <summary>
        /// Nested styles are reset through their own Reset rather than the keyed ResetProperty, so
        /// the same StateElementStyle instance stays attached after a reset.
        /// </summary>
        protected void ResetDefault()
        {
            Default.Reset();
        }

        [C1Description("Style.Hot",
            "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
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

        [C1Description("Style.Pressed",
            "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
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

        [C1Description("Style.HotPressed",
            "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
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

        /// <summary>
        /// Disabled follows the same pattern as the other four states. ApplyToStyle layers it only
        /// when the target's Disabled sub-style is non-null.
        /// </summary>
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

    #region CheckBoxBaseStyles

    /// <summary>
    /// Holds two alternative check-box looks, a Normal check-box style and a Button style. Both are
    /// created in the constructor, and this class adds no ApplyToStyle override of its own.
    /// </summary>
    abstract class CheckBoxBaseStyles : FocusedBaseStyles
    {
        #region constructors

        /// <summary>
        /// Only this provider-taking constructor exists, so every derived type must pass a
        /// BaseThemeProvider through it.
        /// </summary>
        internal CheckBoxBaseStyles(BaseThemeProvider styles) : base(styles)
        {
            Normal = new CheckBoxStyle();
            Button = new ButtonStyle();
        }

        #endregion

        #region public properties

        [C1Description("CheckBoxBaseStyles.Normal",
            "The style containing display attributes that determine the general appearance of the element in the normal appearance.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxStyle Normal
        {
            get
            {
                return (CheckBoxStyle)GetProperty("Normal");
            }
            set
            {
                SetProperty(value, "Normal");
            }
        }

        protected bool ShouldSerializeNormal()
        {
            return !Normal.IsDefault;
        }

        protected void ResetNormal()
        {
            Normal.Reset();
        }
              

        /// <summary>
        /// Typed as ButtonStyle, the same nested type ButtonStyles uses for Accent and Subtle. It
        /// brings its own border, corners and five state styles.
        /// </summary>
        [C1Description("CheckBoxBaseStyles.Button",
            "The style containing display attributes that determine the general appearance of the element in the button appearance.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonStyle Button
        {
            get
            {
                return (ButtonStyle)GetProperty("Button");
            }
            set
            {
                SetProperty(value, "Button");
            }
        }

        protected bool ShouldSerializeButton()
        {
            return !Button.IsDefault;
        }

        protected void ResetButton()
        {
            Button.Reset();
        }
        #endregion
    }

    #endregion

    #region FocusedBaseStyles

    /// <summary>
    /// A non-abstract layer that adds corner radii and focus-rectangle settings to InputStyles.
    /// ButtonBaseStyles and CheckBoxBaseStyles both build on it.
    /// </summary>
    class FocusedBaseStyles : InputStyles
    {
        #region constructors

        /// <summary>
        /// The parameterless path passes a null provider down to InputStyles. Because it is
        /// protected, only derived styles can use it.
        /// </summary>
        protected FocusedBaseStyles()
            : this(null)
        {
        }
        
        internal FocusedBaseStyles(BaseThemeProvider styles)
            : base(styles)
        {
            // ShowFocusBorder must receive a value here, because its getter unboxes the stored
            // object to bool, and unboxing throws if GetProperty hands back null.
            ShowFocusBorder = false;
            Corners = Corners.Empty;
            // The starting focus colour is Transparent, whose alpha component is zero.
            FocusBorderColor = Color.Transparent;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Corners is keyed by "Corners" in all four members that handle it.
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

        [C1Description("Style.ShowFocusBorder",
            "The value indicating whether a control should show the focus rectangle or not.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual bool ShowFocusBorder
        {
            get
            {
                return (bool)GetProperty("ShowFocusBorder");
            }
            set
            {
                SetProperty(value, "ShowFocusBorder");
            }
        }

        protected bool ShouldSerializeShowFocusBorder()
        {
            return !IsDefaultProperty("ShowFocusBorder");
        }

        protected void ResetShowFocusBorder()
        {
            ResetProperty("ShowFocusBorder");
        }

        [C1Description("Style.FocusBorderColor",
            "The color of the focus rectangle.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Color FocusBorderColor
        {
            get
            {
                return (Color)GetProperty("FocusBorderColor");
            }
            set
            {
                SetProperty(value, "FocusBorderColor");
            }
        }

        protected bool ShouldSerializeFocusBorderColor()
        {
            return !IsDefaultProperty("FocusBorderColor");
        }

        protected void ResetFocusBorderColor()
        {
            ResetProperty("FocusBorderColor");
        }

        #endregion
    }

    #endregion

    #region InputEditorStyles

    /// <summary>
    /// A style base for editors that adds border, corners, a Button item style and an Underline
    /// style directly on InputStyles, without the focus-border settings of FocusedBaseStyles.
    /// </summary>
    abstract class InputEditorStyles : InputStyles
    {
        #region constructors

        internal InputEditorStyles(BaseThemeProvider styles)
            : base(styles)
        {
            // Border and Corners start empty. The two nested styles are created so that
            // ShouldSerializeButton and ShouldSerializeUnderline can call IsDefault on them.
            Border = Thickness.Empty;
            Corners = Corners.Empty;

            Button = new ItemStyle();
            Underline = new UnderlineStyle();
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

        /// <summary>
        /// Here Button is typed as ItemStyle, not the ButtonStyle used by
        /// CheckBoxBaseStyles.Button, and it carries no description attribute.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Button
        {
            get
            {
                return (ItemStyle)GetProperty("Button");
            }
            set
            {
                SetProperty(value, "Button");
            }
        }

        protected bool ShouldSerializeButton()
        {
            return !Button.IsDefault;
        }

        protected void ResetButton()
        {
            Button.Reset();
        }

        [C1Description("InputEditorStyles.Underline",
            "Style containing display attributes that determine the general appearance of underline.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UnderlineStyle Underline
        {
            get
            {
                return (UnderlineStyle)GetProperty("Underline");
            }
            set
            {
                SetProperty(value, "Underline");
            }
        }

        protected bool ShouldSerializeUnderline()
        {
            return !Underline.IsDefault;
        }

        protected void ResetUnderline()
        {
            Underline.Reset();
        }

        #endregion
    }

    #endregion

    #region InputStyles

    /// <summary>
    /// The first input-specific layer below BaseC1FrameworkStyle. It adds padding, margins and
    /// font, which the control-level style classes built on it inherit.
    /// </summary>
    abstract class InputStyles : BaseC1FrameworkStyle
    {
        #region constructors

        /// <summary>
        /// Padding and Margins start empty; Font is left unassigned in this constructor.
        /// </summary>
        internal InputStyles(BaseThemeProvider styles)
            : base(styles)
        {
            Padding = Thickness.Empty;
            Margins = Thickness.Empty;
        }

        #endregion
       
        #region These properties appear when viewed from the designer

        [C1Description("Style.Padding",
            "The thickness of the padding between the element edges and its content.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Padding
        {
            get
            {
                return (Thickness)GetProperty("Padding");
            }
            set
            {
                SetProperty(value, "Padding");
            }
        }

        protected bool ShouldSerializePadding()
        {
            return !IsDefaultProperty("Padding");
        }

        protected void ResetPadding()
        {
            ResetProperty("Padding");
        }

        [C1Description("Style.Margins",
            "The thickness of the margins around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Margins
        {
            get
            {
                return (Thickness)GetProperty("Margins");
            }
            set
            {
                SetProperty(value, "Margins");
            }
        }

        protected bool ShouldSerializeMargins()
        {
            return !IsDefaultProperty("Margins");
        }

        protected void ResetMargins()
        {
            ResetProperty("Margins");
        }

        /// <summary>
        /// Font is a reference type, so the cast in this getter passes a null result through
        /// instead of throwing as the bool and Color unboxing casts would.
        /// </summary>
        [C1Description("Style.Font",
            "The text font of the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font Font
        {
            get
            {
                return (Font)GetProperty("Font");
            }
            set
            {
                SetProperty(value, "Font");
            }
        }

        /// <summary>
        /// Font is persisted by the designer only when IsDefaultProperty reports that the "Font"
        /// key differs from its default.
        /// </summary>
        protected bool ShouldSerializeFont()
        {
            return !IsDefaultProperty("Font");
        }

        protected void ResetFont()
        {
            ResetProperty("Font");
        }

        #endregion
    }

    #endregion
}
