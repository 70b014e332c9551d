/*
 * Edits a string through a row of character boxes as a Windows Forms control, forwarding nearly
 * every value, format and behavior property to an inner CharMaskEditor that is created on first
 * use. The editor is placed as the only child of a ControlBorder, which serves as the top-level
 * element and draws the border, background and theme. The control keeps its own BorderStyle and
 * FlatStyle values and pushes them into that border through SyncBorderStyle and SyncUITheme.
 * Sizing relies on a cached size: SetBoundsCore records explicit sizes while ShouldCacheSize is
 * true, and AdjustSize either applies the border's preferred size or restores the cached one.
 * Editor events are wired during InitializeComponents and unwired in Dispose, and editor value
 * changes surface as ValueChanged except while the control is initializing.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using GrapeCity.Framework.Spread.InputMan.CellType;
    using GrapeCity.Framework.Spread.InputMan.CellType.Accessibility;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Security.Authentication;
    using System.Windows.Forms;
    using GrapeCity.Framework;
    using Microsoft.Win32;
    using GrapeCity.Win.Core;

    /// <summary>
    /// Makes Text the default and binding property and TextChanged the default event, while keeping
    /// the type out of the toolbox and out of editor browsing.
    /// </summary>
    [DefaultBindingProperty("Text"), Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcCharMaskDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457"), DefaultEvent("TextChanged"), DefaultProperty("Text"), ToolboxItem(false), ToolboxBitmap(typeof(GcCharMask), "GcCharMask.png"), Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.CharMaskControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.ComponentModel.ComponentEditor)), EditorBrowsable(EditorBrowsableState.Never), SRDescription("ToolboxItemDescription.GcCharMask")]
	public class GcCharMask : EditBase
	{
        /// <summary>
        /// Stays null until the Editor property first reads it, and Dispose disposes and clears it.
        /// UseSystemPasswordChar and PasswordChar read this field directly, so they do not create
        /// the editor.
        /// </summary>
        private GrapeCity.Win.Views.CharMaskEditor _editor;

		/// <summary>
		/// Returns the nested accessible object, which adds read-only and protected states and
		/// refuses to expose the text while a password is in use.
		/// </summary>
		protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new GcCharMaskAccessibleObject(this);
        }

       /// <summary>
       /// The control's own flat and border styles. The border element may show a different style,
       /// because SyncBorderStyle overrides BorderStyle for some flat styles.
       /// </summary>
       private FlatStyleEx _flatStyle = FlatStyleEx.Standard;
        private BorderStyle _borderStyle = BorderStyle.Fixed3D;
        #region Methods

        public GcCharMask()
        {
        }

        public GcCharMask(IContainer container) : base(container)
        {
        }

        /// <summary>
        /// Accepts callers only when CodeAccessAuthorization approves the assembly that called this
        /// constructor, and throws AuthenticationException otherwise. Neither argument is read.
        /// </summary>
        internal GcCharMask(object dummy1, object dummy2)
        {
            bool b = CodeAccessAuthorization.IsAuthorizationAssembly(System.Reflection.Assembly.GetCallingAssembly());
            if (!b)
            {
                throw new AuthenticationException();
            }
        }

        /// <summary>
        /// The base initialization runs first. The control then matches the FixedWidth style to
        /// AutoSize and wires the editor events. It sets the standard flat style and a padding of
        /// one pixel on every side.
        /// </summary>
        internal override void InitializeComponents()
        {
            base.InitializeComponents();
            // FixedWidth starts out matching AutoSize, and the AutoSize setter keeps it in step
            // after that.
            SetStyle(ControlStyles.FixedWidth, AutoSize);
            WireEvent();
            FlatStyle = FlatStyleEx.Standard;
            Padding = new Padding(1, 1, 1, 1);
        }

        internal override void InitializeAdorning()
        {
            base.InitializeAdorning();
            CustomizeDefaultHelper.AddWidget(this);
        }

        /// <summary>
        /// Unwires the editor handlers before it disposes the editor, so that no event reaches a
        /// control being torn down. The base class is disposed last, in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                UnwireEvent();
                if (_editor != null)
                {
                    _editor.Dispose();
                    _editor = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Undefined enum values are rejected before the editor sees them. The same check guards
        /// ClipContent, InputDirection, BorderStyle and FlatStyle.
        /// </summary>
        [SRDescription("EditBase.AcceptsCrLf"), DefaultValue(CrLfMode.NoControl), SRCategory("Category.Behavior")]
        public CrLfMode AcceptsCrLf
        {
            get
            {
                return this.Editor.AcceptsCrLf;
            }
            set
            {
                if (!Enum.IsDefined(typeof(CrLfMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int) value, typeof(CrLfMode));
                }
                this.Editor.AcceptsCrLf = value;
            }
        }
        
        /// <summary>
        /// Toggles FixedWidth only when the value actually changes, and does so before the base
        /// setter raises its notifications.
        /// </summary>
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                if (base.AutoSize != value)
                {
                    this.SetStyle(ControlStyles.FixedWidth, value);
                }
                base.AutoSize = value;
            }
        }

        /// <summary>
        /// Reads false and ignores writes while no editor exists yet. Either way it recomputes IME
        /// availability, because password masking turns the IME off.
        /// </summary>
        [DefaultValue(false), SRDescription("GcCharMask.UseSystemPassword"), SRCategory("Category.Behavior")]
        public bool UseSystemPasswordChar
        {
            get
            {
                return ((null != this._editor) && this._editor.UseSystemPassword);
            }
            set
            {
                if (null != this._editor)
                {
                    this._editor.UseSystemPassword = value;
                }
                UpdateImeEnabled();
            }
        }

        /// <summary>
        /// At design time, or when the system password character is off, returns the editor's own
        /// character. Otherwise it returns the system password character. For example, at run time
        /// with UseSystemPasswordChar true and the editor's character '*', the getter returns the
        /// system character, not '*'. Without an editor it returns '\0'.
        /// </summary>
        [SRDescription("GcCharMask.PasswordChar"), DefaultValue('\0'), SRCategory("Category.Behavior")]
        public char PasswordChar
        {
            get
            {
                if (null != this._editor)
                {
                    return DesignMode || !this.UseSystemPasswordChar ? this._editor.PasswordChar : GrapeCity.Framework.Spread.InputMan.CellType.Drawing.ExtendedSystemInformation.SystemPasswordChar;
                }
                return '\0';
            }
            set
            {
                if (null != this._editor)
                {
                    this._editor.PasswordChar = value;
                }
                UpdateImeEnabled();
            }
        }

        [SRDescription("GcCharMask.AutoConvert"), DefaultValue(true), SRCategory("Category.Behavior")]
        public bool AutoConvert
        {
            get
            {
                return this.Editor.AutoConvert;
            }
            set
            {
                this.Editor.AutoConvert = value;
            }
        }
        
        [SRCategory("Category.Format"), DefaultValue(AllowSpace.Both), SRDescription("GcCharMask.AllowSpace")]
        public AllowSpace AllowSpace
        {
            get
            {
                return this.Editor.AllowSpace;
            }
            set
            {
                this.Editor.AllowSpace = value;
            }
        }

        /// <summary>
        /// An empty color falls back to SystemColors.Window. The result is copied to the border,
        /// which paints the background behind the editor, since the editor is given a transparent
        /// background when it is created.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                if (value.IsEmpty)
                {
                    value = SystemColors.Window;
                }
                base.BackColor = value;
                this.Border.BackColor = base.BackColor;
            }
        }

        /// <summary>
        /// Copies the image to the border for the same reason as BackColor: the border element
        /// draws the background.
        /// </summary>
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
                this.Border.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Stores the value, applies it to the border and raises BorderStyleChanged, but only when
        /// the value differs from the current one.
        /// </summary>
        [DefaultValue(BorderStyle.Fixed3D)]
        public override BorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                if (!Enum.IsDefined(typeof(BorderStyle), value))
                {
                    throw new InvalidEnumArgumentException("value", (int) value, typeof(BorderStyle));
                }
                if ((this._borderStyle != value))
                {
                    this._borderStyle = value;
                    this.SyncBorderStyle();
                    this.OnBorderStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The box collection belongs to the editor. Content serialization makes the designer save
        /// the boxes themselves, not a reference to the collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SRCategory("Category.Data"), SRDescription("GcCharMask.CharBoxes"), MergableProperty(false)]
        public CharBoxCollection CharBoxes
        {
            get
            {
                return this.Editor.CharBoxes;
            }
        }
        
        [SRDescription("GcCharMask.CharBoxSpacing"), DefaultValue(-1), SRCategory("Category.Appearance")]
        public int CharBoxSpacing
        {
            get
            {
                return this.Editor.CharBoxSpacing;
            }
            set
            {
                this.Editor.CharBoxSpacing = value;
            }
        }

        [DefaultValue(ClipContent.IncludeLiterals), SRCategory("Category.Behavior"), SRDescription("GcCharMask.ClipContent")]
        public ClipContent ClipContent
        {
            get
            {
                return this.Editor.ClipContent;
            }
            set
            {
                if (!Enum.IsDefined(typeof(ClipContent), value))
                {
                    throw new InvalidEnumArgumentException("value", (int) value, typeof(ClipContent));
                }
                this.Editor.ClipContent = value;
            }
        }

        /// <summary>
        /// Taken from the base PreferredSize, which is built on GetPreferredSize and therefore on
        /// the border element's measurement.
        /// </summary>
        [Browsable(false), SRDescription("EditBase.PreferredHeight"), SRCategory("Category.Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
        public int PreferredHeight
        {
            get
            {
                return base.PreferredSize.Height;
            }
        }

        /// <summary>
        /// A new control starts at 120 by 23 pixels.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(120, 23);
            }
        }
        
        /// <summary>
        /// Both the text and the value depend on this format. An empty string is the default, as
        /// ResetFormat and ShouldSerializeFormat define it.
        /// </summary>
        [SRCategory("Category.Format"), SRDescription("GcCharMask.Format"), Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.CharMaskFormatTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        public string Format
        {
            get
            {
                return this.Editor.Format;
            }
            set
            {
                this.Editor.Format = value;
            }
        }

        [DefaultValue(false), SRCategory("Category.Behavior"), SRDescription("GcCharMask.HighlightText")]
        public bool HighlightText
        {
            get
            {
                return this.Editor.HighlightText;
            }
            set
            {
                this.Editor.HighlightText = value;
            }
        }

        [SRCategory("Category.Behavior"), DefaultValue(CharMaskInputDirection.LeftToRight), SRDescription("GcCharMask.InputDirection")]
        public CharMaskInputDirection InputDirection
        {
            get
            {
                return this.Editor.InputDirection;
            }
            set
            {
                if (!Enum.IsDefined(typeof(CharMaskInputDirection), value))
                {
                    throw new InvalidEnumArgumentException("value", (int) value, typeof(CharMaskInputDirection));
                }
                this.Editor.InputDirection = value;
            }
        }

        /// <summary>
        /// Transparent is rejected with an ArgumentException. An empty color becomes
        /// SystemColors.WindowFrame, and the border is written only when the color changes.
        /// </summary>
        public override sealed Color SingleBorderColor 
        {
            get 
            {
                return this.Border.SingleBorderColor;
            }
            set
            {
                if(value == Color.Transparent)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException",new object[]{"SingleBorderColor"}));
                }
                if (value.IsEmpty)
                {
                    value = SystemColors.WindowFrame;
                }
                if(SingleBorderColor != value)
                {
                    this.Border.SingleBorderColor = value;
                }
            }
        }

        /// <summary>
        /// Writes are dropped when the designer helper reports that the call comes from
        /// new-component initialization in design mode. Outside that case, the editor owns the
        /// text.
        /// </summary>
        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(true), RefreshProperties(RefreshProperties.Repaint)]
        public override string Text
        {
            get
            {
                return this.Editor.Text;
            }
            set
            {
                if(DesignMode && GrapeCity.Win.Spread.InputMan.CellType.Design.DesignerHelper.IsCalledByInitializeNewComponent())
                {
                    return;
                }
                this.Editor.Text = value;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the editor. Value raises RefreshProperties.All, so the
        /// designer re-reads every property afterwards, because Text and ValueIsFull derive from
        /// it.
        /// </summary>
        [DefaultValue(""), SRDescription("GcCharMask.Value"), RefreshProperties(RefreshProperties.All), Bindable(true), SRCategory("Category.Value")]
        public string Value
        {
            get
            {
                return this.Editor.Value;
            }
            set
            {
                this.Editor.Value = value;
            }
        }

        [Browsable(false)]
        public bool ValueIsFull
        {
            get
            {
                return this.Editor.ValueIsFull;
            }
        }

        /// <summary>
        /// Creates the editor on first access with a transparent background, so that the border's
        /// background color and image show through behind it.
        /// </summary>
        internal GrapeCity.Win.Views.CharMaskEditor Editor
        {
            get
            {
                if (_editor == null)
                {
                    _editor = new GrapeCity.Win.Views.CharMaskEditor();
                    _editor.BackColor = Color.Transparent;
                }
                return _editor;
            }
        }

        /// <summary>
        /// Yields null if the top-level element is not a ControlBorder. CreateTopLevelElement
        /// always builds one, so the members that use Border depend on that element having been
        /// created.
        /// </summary>
        internal GrapeCity.Win.Views.ControlBorder Border
        {
            get
            {
                return TopLevelElement as GrapeCity.Win.Views.ControlBorder;
            }
        }


        /// <summary>
        /// On a change, the border style is synced first, because it depends on the flat style. The
        /// theme is replaced next, then the size is adjusted, and the control is repainted.
        /// </summary>
        [DefaultValue(typeof(FlatStyleEx), "Standard")]
        public override FlatStyleEx FlatStyle
        {
            get
            {
                return _flatStyle;
            }
            set
            {
                if (!Enum.IsDefined(typeof(FlatStyleEx), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FlatStyleEx));
                }
                if (_flatStyle != value)
                {
                    _flatStyle = value;
                    SyncBorderStyle();
                    SyncUITheme();
                    AdjustSize();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The preferred width is used only while AutoSize is on.
        /// </summary>
        internal override bool UsePreferedWitdth
        {
            get
            {
                return AutoSize;
            }
        }

        /// <summary>
        /// The editor shows and applies the recommended value. ApplyRecommendedValue and the
        /// Ctrl+Enter shortcut trigger it.
        /// </summary>
        [SRDescription("GcCharMask.ShowRecommendedValue")]
        [DefaultValue(false)]
        [SRCategory("Category.Behavior")]
        public bool ShowRecommendedValue
        {
            get
            {
                return this.Editor.ShowRecommendedValue;
            }
            set
            {
                this.Editor.ShowRecommendedValue = value;
            }
        }

        [SRDescription("GcCharMask.RecommendedValue")]
        [DefaultValue("")]
        [SRCategory("Category.Behavior")]
        public string RecommendedValue
        {
            get
            {
                return this.Editor.RecommendedValue;
            }
            set
            {
                this.Editor.RecommendedValue = value;
            }
        }

        /// <summary>
        /// Shows the splash form modally and blocks until it is closed.
        /// </summary>
        public void AboutBox()
        {
            SplashForm f = new SplashForm();
            f.ShowDialog();
        }

        /// <summary>
        /// While the inner editor has focus, it decides which characters it consumes. Otherwise the
        /// base control decides.
        /// </summary>
        protected override bool IsInputChar(char charCode)
        {
            if(this.Editor.Focused)
            {
                return this.Editor.IsInputChar(charCode);
            }
            return base.IsInputChar(charCode);
        }

        /// <summary>
        /// The Reset and ShouldSerialize pairs below follow the designer naming convention. Each
        /// pair treats the same system color as the default, so a reset value is never serialized.
        /// </summary>
        public override void ResetBackColor()
        {
            this.BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Resets the cursor on the inner editor as well as on the control, since the editor
        /// element keeps its own cursor.
        /// </summary>
        public override void ResetCursor()
        {
            base.ResetCursor();
            this.Editor.ResetCursor();
        }

        public virtual void ResetDisabledBackColor()
        {
            this.DisabledBackColor = SystemColors.Control;
        }

        public virtual void ResetDisabledForeColor()
        {
            this.DisabledForeColor = SystemColors.GrayText;
        }

        public override void ResetForeColor()
        {
            this.ForeColor = SystemColors.WindowText;
        }

        protected virtual void ResetFormat()
        {
            this.Format = "";
        }

        /// <summary>
        /// An empty format counts as the default, so only a non-empty format is written by the
        /// designer.
        /// </summary>
        protected virtual bool ShouldSerializeFormat()
        {
            return this.Format != "";
        }

        protected virtual bool ShouldSerializeBackColor()
        {
            return this.BackColor != SystemColors.Window;
        }

        protected virtual bool ShouldSerializeDisabledBackColor()
        {
            return this.DisabledBackColor != SystemColors.Control;
        }

        protected virtual bool ShouldSerializeDisabledForeColor()
        {
            return this.DisabledForeColor != SystemColors.GrayText;
        }

        protected virtual bool ShouldSerializeForeColor()
        {
            return this.ForeColor != SystemColors.WindowText;
        }

        public virtual void ResetSingleBorderColor()
        {
            this.SingleBorderColor = SystemColors.WindowFrame;
        }

        protected virtual bool ShouldSerializeSingleBorderColor()
        {
            return this.SingleBorderColor != SystemColors.WindowFrame;
        }

        /// <summary>
        /// Moves focus into the editor only when no inner element already holds keyboard focus.
        /// This keeps focus on an element that the click or keyboard has already chosen.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (((IElementContainer)this).Keyboard.FocusedElement == null)
            {
                this.Editor.Focus();
            }
        }

        /// <summary>
        /// Repaints before the base class raises EnabledChanged, so that handlers see the control
        /// already drawn in its new enabled or disabled colors.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            Refresh();
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// The border measures itself together with its editor child, so its result includes both
        /// the border and the character boxes.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return ((IArrangedElement)Border).GetPreferredSize(proposedSize);
        }

        /// <summary>
        /// When the editor's preferred size changes, layout runs only under AutoSize. A fixed-size
        /// control keeps its bounds.
        /// </summary>
        private void InnerEditor_PreferredSizeChanged(object sender, EventArgs e)
        {
            if (AutoSize)
            {
                PerformLayout();
            }
        }

        /// <summary>
        /// ShouldCacheSize is cleared while the size is applied, so that SetBoundsCore does not
        /// overwrite the user's size with a computed one. The finally blocks restore the flag. For
        /// example, if the cached size is 200 by 30 and AutoSize sizes the control to its preferred
        /// size, turning AutoSize off later restores 200 by 30.
        /// </summary>
        internal override void AdjustSize()
        {
            if (AutoSize)
            {
                try
                {
                    ShouldCacheSize = false;
                    this.Size = new Size(GetPreferredSize(Size.Empty).Width, GetPreferredSize(Size.Empty).Height);
                }
                finally
                {
                    ShouldCacheSize = true;
                }
            }
            else
            {
                try
                {
                    ShouldCacheSize = false;
                    this.Size = new Size(CachedSize.Width, CachedSize.Height);
                }
                finally
                {
                    ShouldCacheSize = true;
                }
            }
        }

        /// <summary>
        /// The ActiveFlat, Professional and three Office2007 styles always draw a Fixed3D border.
        /// For example, BorderStyle None combined with Professional still shows Fixed3D, while the
        /// BorderStyle property keeps reporting None.
        /// </summary>
        private void SyncBorderStyle()
        {
            if (FlatStyle == FlatStyleEx.ActiveFlat || FlatStyle == FlatStyleEx.Professional || FlatStyle == FlatStyleEx.Office2007Blue || FlatStyle == FlatStyleEx.Office2007Black || FlatStyle == FlatStyleEx.Office2007Silver)
            {
                this.Border.BorderStyle = BorderStyle.Fixed3D;
            }
            else
            {
                this.Border.BorderStyle = this.BorderStyle;
            }
        }

        /// <summary>
        /// Creates a new theme object on every call. Standard uses the system theme only when
        /// visual styles are rendering and enabled for the non-client area; otherwise it uses the
        /// standard theme. Any other value leaves the current theme in place.
        /// </summary>
        private void SyncUITheme()
        {
            switch (this.FlatStyle)
            {
                case FlatStyleEx.ActiveFlat:
                    this.Border.UITheme = new ActiveFlatUITheme();
                    return;
                case FlatStyleEx.Flat:
                    this.Border.UITheme = new FlatUITheme();
                    return;
                case FlatStyleEx.Popup:
                    this.Border.UITheme = new PopupUITheme();
                    return;
                case FlatStyleEx.Professional:
                    this.Border.UITheme = new ProfessionalUITheme();
                    return;
                case FlatStyleEx.Standard:
                    if ((Application.RenderWithVisualStyles &&
                        ((Application.VisualStyleState == System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled)
                        || (Application.VisualStyleState == System.Windows.Forms.VisualStyles.VisualStyleState.NonClientAreaEnabled))))
                    {
                        this.Border.UITheme = new SystemUITheme();
                        return;
                    }
                    this.Border.UITheme = new StandardUITheme();
                    return;
                case FlatStyleEx.System:
                    this.Border.UITheme = new SystemUITheme();
                    return;

                case FlatStyleEx.Office2007Blue:
                    this.Border.UITheme = new Office2007BlueUITheme();
                    break;

                case FlatStyleEx.Office2007Black:
                    this.Border.UITheme = new Office2007BlackUITheme();
                    break;

                case FlatStyleEx.Office2007Silver:
                    this.Border.UITheme = new Office2007SilverUITheme();
                    break;
                
                default:
                    return;
            }

        }
        #endregion Methods

        #region Spread Methods
        /// <summary>
        /// Does nothing on a read-only control. The default shortcut table maps Ctrl+Enter to this
        /// action.
        /// </summary>
        [ShortcutAction]
        public void ApplyRecommendedValue()
        {
            if(ReadOnly)
            {
                return;
            }
            this.Editor.ApplyRecommendedValue();
        }
        #endregion

        #region Implementation
        #region IMEReconversion
        /// <summary>
        /// Converts a start and length into a start and end for the editor. For example, start 2
        /// with length 3 selects from 2 to 5.
        /// </summary>
        internal override void ProcessSelectionForIMEReconversion(int start, int length)
        {
            this.Editor.SelectWithStartEnd(start, start + length);
        }
      
        #endregion


        #region Events
        /// <summary>
        /// Re-exposes the inherited event so the designer and IntelliSense show it. Handlers are
        /// stored on the base event unchanged.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler AutoSizeChanged
        {
            add
            {
                base.AutoSizeChanged += value;
            }
            remove
            {
                base.AutoSizeChanged -= value;

            }
        }



        #endregion


        #endregion

        #region Internal Method

        /// <summary>
        /// The ValueChanged handler relays editor changes as this control's ValueChanged event. The
        /// PreferredSizeChanged handler supports AutoSize.
        /// </summary>
        private void WireEvent()
        {
            this.Editor.ValueChanged += new EventHandler(this.InternalOnViewValueChanged);

            //for reacting on AutoSize event
            this.Editor.PreferredSizeChanged += new EventHandler(this.InnerEditor_PreferredSizeChanged);
     }
        /// <summary>
        /// Newly built delegates remove the handlers added in WireEvent, because delegates compare
        /// equal when they have the same target and method.
        /// </summary>
        private void UnwireEvent()
        {
            this.Editor.ValueChanged -= new EventHandler(this.InternalOnViewValueChanged);
            this.Editor.PreferredSizeChanged -= new EventHandler(this.InnerEditor_PreferredSizeChanged);
        }

        private void InternalOnViewValueChanged(object sender, EventArgs e)
        {
            OnValueChanged(e);
        }

        /// <summary>
        /// The editor is notified before the base class raises FontChanged, so it has updated its
        /// font by the time layout or handlers run.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            this.Editor.InternalNotifyFontChanged();
            base.OnFontChanged(e);
        }

        /// <summary>
        /// The editor has its own foreground color, so the control's color is copied to it before
        /// the event is raised. The context menu is handled the same way below.
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
        {
            this.Editor.ForeColor = base.ForeColor;
            base.OnForeColorChanged(e);
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            this.Editor.ContextMenuStrip = base.ContextMenuStrip;
            base.OnContextMenuStripChanged(e);
        }

        /// <summary>
        /// Suppressed while Initializing, so loading property values does not report value changes.
        /// The event is raised only when handlers are attached.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if ((!Initializing)&&(null != ValueChanged))
            {
                ValueChanged(this, e);
            }
        }

        [SRDescription("GcCharMask.ValueChanged"), SRCategory("Category.PropertyChanged")]
        public event EventHandler ValueChanged;

        #endregion

        #region override methods
        /// <summary>
        /// Exposes the editor through the ITextEditor contract that the base class uses for its
        /// text operations.
        /// </summary>
        internal override GrapeCity.Win.Views.ITextEditor TextEditor
        {
            get
            {
                return this.Editor;
            }
        }

        /// <summary>
        /// Reading Editor here creates the editor if needed. The editor becomes the border's only
        /// child, and the border becomes the root of the element tree.
        /// </summary>
        internal override IElement CreateTopLevelElement()
        {
            GrapeCity.Win.Views.ControlBorder border = new GrapeCity.Win.Views.ControlBorder();
            border.Children.Add(this.Editor);
            return border;
        }

        //override Element.NonclientHitTest and use base.NonclientHitTest
        internal sealed override bool NonclientHitTest(Point point)
        {
            return base.NonclientHitTest(point);
        }

        /// <summary>
        /// The IME is enabled only when the control is editable and neither the system password
        /// character nor a custom one is set. For example, a PasswordChar of '*' turns the IME off.
        /// A change notification is sent after the flag is recomputed.
        /// </summary>
        internal override void UpdateImeEnabled()
        {
            ImeEnable = (!ReadOnly && !UseSystemPasswordChar && PasswordChar == 0);
            NotifyImeRestrictedModeChanged();
        }
       
        /// <summary>
        /// After the inner visual layout resumes, the editor is laid out as well whenever the
        /// caller asks for a layout.
        /// </summary>
        internal override void OnInnerVisualLayoutResumed(bool performLayout)
        {
            base.OnInnerVisualLayoutResumed(performLayout);

            if (performLayout)
            {
                (TextEditor as GrapeCity.Win.Views.CharMaskEditor).PerformLayout();
            }
        }
        /// <summary>
        /// Shifts the part of the editor's content that is visible. The offset is passed to the
        /// editor unchanged.
        /// </summary>
        internal void SetInnerEditorViewportOffset(Point viewportOffset)
        {
            this.Editor.ViewPortOffset = viewportOffset;
        }

        #endregion

        #region WndProc

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The flags are set before base processing, because handling the button press can move
            // focus and deliver WM_SETFOCUS. That branch then copies __leftButtonDown into
            // __gotFocusByLeftButtonClick, which records whether the click brought focus.
            if (m.Msg == 0x201 /*WM_LBUTTONDOWN*/)
            {
                Editor.__leftButtonDown = true;
                Editor.__gotFocusByLeftButtonClick = false;
            }
            else if (m.Msg == 0x0007 /*WM_SETFOCUS*/)
            {
                Editor.__gotFocusByLeftButtonClick = Editor.__leftButtonDown;
            }

            base.WndProc(ref m);

            if (m.Msg == 0x201 /*WM_LBUTTONDOWN*/)
            {
                Editor.__leftButtonDown = true;
                Editor.__gotFocusByLeftButtonClick = false;
            }

        }

        #endregion

        #region SetBoundsCore

        /// <summary>
        /// Explicit sizes are cached only while ShouldCacheSize is true. A one-axis request keeps
        /// the other axis from the cache. For example, with a cached size of 120 by 23, a
        /// height-only request of 40 caches 120 by 40 and passes the cached width of 120 to the
        /// base. Location-only requests pass through unchanged.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (ShouldCacheSize)
            {
                switch (specified)
                {
                    case BoundsSpecified.Height:
                        CachedSize = new Size(CachedSize.Width, height);
                        base.SetBoundsCore(x, y, CachedSize.Width, height, specified);
                        break;
                    case BoundsSpecified.Width:
                        CachedSize = new Size(width, CachedSize.Height);
                        base.SetBoundsCore(x, y, width, CachedSize.Height, specified);
                        break;
                    case BoundsSpecified.Size:
                    case BoundsSpecified.All:
                        CachedSize = new Size(width, height);
                        base.SetBoundsCore(x, y, width, height, specified);
                        break;
                    default:
                        base.SetBoundsCore(x, y, width, height, specified);
                        break;
                }
            }
            else
            {
                base.SetBoundsCore(x, y, width, height, specified);
            }
        }
        #endregion

        #region for Serialize
        /// <summary>
        /// By default the control has six input boxes, with a new array and new boxes on every
        /// call.
        /// </summary>
        protected internal virtual CharBox[] GetDefaultCharBoxes()
        {
            CharBox[] charBoxes = new CharBox[6];
            for (int i = 0; i < 6; i++ )
            {
                charBoxes[i] = new InputBox();
            }
            return charBoxes;
        }



        /// <summary>
        /// Builds a new table on each call that maps F2 to ShortcutClear and Ctrl+Enter to
        /// ApplyRecommendedValue.
        /// </summary>
        protected internal override System.Collections.Generic.Dictionary<System.Windows.Forms.Keys, string> GetDefaultShortcuts()
        {
            System.Collections.Generic.Dictionary<System.Windows.Forms.Keys, string> defaultShortcuts = new System.Collections.Generic.Dictionary<System.Windows.Forms.Keys, string>();
            defaultShortcuts.Add(Keys.F2, "ShortcutClear");
            defaultShortcuts.Add(Keys.Enter | Keys.Control, "ApplyRecommendedValue");

            return defaultShortcuts;
        }
        #endregion

        /// <summary>
        /// Always reports a scale of 1 and is hidden from the designer and from serialization.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float TouchDropDownScale { get { return 1f; } }

        #region
        /// <summary>
        /// Reports the control with the Text role. Its state adds ReadOnly when the control is
        /// read-only and Protected while the editor uses a password. Reading Value throws
        /// UnauthorizedAccessException in the password case instead of exposing the text. Writing
        /// Value sets the control's Text without that check.
        /// </summary>
        private class GcCharMaskAccessibleObject : GcControlAccessibleObject
        {
            public GcCharMaskAccessibleObject(GcCharMask charMask) : base(charMask) {}

            private GcCharMask GcCharMask
            {
                get { return this.Owner as GcCharMask; }
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = base.State;
                    if (GcCharMask.ReadOnly)
                    {
                        state |= AccessibleStates.ReadOnly;
                    }
                    if (GcCharMask.Editor.UsePassword())
                    {
                        state |= AccessibleStates.Protected;
                    }
                    return state;
                }
            }

            public override string Value
            {
                get
                {
                    if (GcCharMask.Editor.UsePassword())
                    {
                        throw new System.UnauthorizedAccessException();
                    }
                    return GcCharMask.Text;
                }
                set
                {
                    GcCharMask.Text = value;
                }
            }

            protected override AccessibleRole GetAccessibleRoleImpl()
            {
                return AccessibleRole.Text;
            }
        }
        #endregion
    }
    
}
