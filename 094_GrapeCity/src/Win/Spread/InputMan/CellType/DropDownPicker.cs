/*
 * Holds the look of a drop-down scroll picker: a scroll-field picker with an OK button below it,
 * framed by a border. Each appearance property has two storage modes: until the child views exist,
 * setters keep values in private fields; after GetRootView first builds the views, the same
 * properties read and write the picker, button, border or root view directly. The build copies the
 * stored fields into the new views, applies the flat-style theme, hooks size and font events and
 * sets an initial size, and every later size or font change re-runs the button-then-picker layout.
 * DateDropDownPicker and TimeDropDownPicker supply their own ScrollFieldPicker through
 * CreatePicker and map DateTime onto it.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Security.Permissions;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using System.ComponentModel.Design;
using System.Reflection;
using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class DateDropDownPicker:DropDownPicker
    {
        /// <summary>
        /// Assigned only by CreatePicker, so the DateTime accessors need the Picker property to
        /// have run first (directly or through GetRootView); before that the field is null.
        /// </summary>
        private ScrollDatePicker _datePicker;

        internal override DateTime DateTime
        {
            get
            {
                return _datePicker.DateTime;
            }
            set
            {
                // The scroll fields are updated with the incoming value first, and only then is
                // DateTime assigned; keep this order when changing the setter.
                _datePicker.UpdateScrollFields(value);
                _datePicker.DateTime = value;
            }
        }

        internal DateDropDownPicker(DateView dateView)
            : base(dateView)
        { 
        
        }

        internal override ScrollFieldPicker CreatePicker()
        {
            _datePicker = new ScrollDatePicker();
            return _datePicker;
        }
    }

    internal class TimeDropDownPicker:DropDownPicker
    {
        private ScrollTimePicker _timePicker;

        internal override DateTime DateTime
        {
            get
            {
                return _timePicker.DateTime;
            }
            set
            {
                // Only the time of day is kept and grafted onto GcTime.DEFAULT_DATE, so two values
                // with the same clock time but different dates give the same picker value.
                TimeSpan ts = value.TimeOfDay;
                _timePicker.DateTime = GcTime.DEFAULT_DATE + ts;
            }
        }

        internal TimeDropDownPicker(DateView dateView)
            : base(dateView)
        {
        
        }

        internal override ScrollFieldPicker CreatePicker()
        {
            _timePicker = new ScrollTimePicker();
            return _timePicker;
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DropDownPicker
    {
        /// <summary>
        /// Scaled once, when the type is initialised, by DpiHelper; GetPreferredSize and
        /// InitRootViewSize start from this size.
        /// </summary>
        internal static Size DEFAULT_SIZE = DpiHelper.Scale(new Size(173, 173));

        /// <summary>
        /// Base OK-button size, multiplied by the same font-height ratio as the picker in
        /// UpdateButtonSize.
        /// </summary>
        internal static Size DEFAULT_BUTTONSIZE = DpiHelper.Scale(new Size(45, 25));

        /// <summary>
        /// Reference font for size scaling only; the measured height of this font counts as scale
        /// 1.0, while the picker's own starting font is Control.DefaultFont.
        /// </summary>
        internal static Font DEFAULT_FONT = new Font("Microsoft Sans Serif", 8.25f);

        internal static BorderStyle DEFAULT_BORDERSTYLE = BorderStyle.FixedSingle;

        internal static Color DEFAULT_BACKCOLOR = SystemColors.Window;

        internal static Color DEFAULT_BUTTONBACKCOLOR = SystemColors.Control;

        internal static Color DEFAULT_BUTTONFORECOLOR = SystemColors.ControlText;

        internal static Color DEFAULT_BORDERCOLOR = SystemColors.WindowFrame;

        internal const FlatStyle DEFAULT_FLAT_STYLE = FlatStyle.Standard;

        /// <summary>
        /// Backing store for the base DateTime only; both subclasses override DateTime and use
        /// their picker instead.
        /// </summary>
        private DateTime _dateTime;
        private DateView _ownerDateView;
        private ControlBorder _border;
        private Control _rootView;

        private DateTimePickerOKButton _button;
        private ScrollFieldPicker _picker;

        /// <summary>
        /// Assigned nowhere in this class, so it keeps its default of zero: the picker sits at the
        /// root view's origin and takes the root's full width.
        /// </summary>
        private int _borderWidth;
        /// <summary>
        /// Decides where Font comes from: true means the stored _font, false means the owner
        /// DateView's font.
        /// </summary>
        private bool _isUserHadSetFont = false;
        private SelectionRenderMode _selectionRenderMode;

        private FlatStyle _flatStyle = DEFAULT_FLAT_STYLE;
        private Font _font = System.Windows.Forms.Control.DefaultFont;
        private Color _backColor = DEFAULT_BACKCOLOR;
        private BorderStyle _borderStyle = DEFAULT_BORDERSTYLE;
        private Color _buttonBackColor = DEFAULT_BUTTONBACKCOLOR;
        private Color _buttonForeColor = DEFAULT_BUTTONFORECOLOR;
        private Color _foreColor = ScrollField.DEFAULT_FORECOLOR;
        private Color _selectedBackColor = ScrollFieldPicker.DEFAULT_SELECTEDBACKCOLOR;
        private Color _selectedForeColor = ScrollField.DEFAULT_SELECTEDFORECOLOR;
        private Color _selectedBorderColor = ScrollFieldPicker.DEFAULT_SELECTEDBORDERCOLOR;
        private Color _singleBorderColor = DEFAULT_BORDERCOLOR;
        /// <summary>
        /// Switch between the two storage modes; becomes true only as the last step of
        /// CreateRootViewAndIntializeChildViews.
        /// </summary>
        private bool _isChildViewsAvailable = false;


        #region public property
        [SRDescription("DropDownPicker.BackColor")]
        public virtual Color BackColor
        {
            get
            {
                // Once the views exist the picker is the source of truth, because the setter
                // writes the same colour to both the root view and the picker.
                if (IsChildViewsNotReady())
                {
                    return _backColor;
                }
                else
                {
                    return Picker.BackColor;
                }
            }
            set
            {
                // Partly transparent colours are refused; Color.Empty passes this check and is
                // then turned into the default.
                if (!(value.IsEmpty) && value.A < 255)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException","BackColor"));
                }
                if (value == Color.Empty)
                {
                    value = DEFAULT_BACKCOLOR;
                }
                if (IsChildViewsNotReady())
                {
                    _backColor = value;
                }
                else
                {
                    // Root view and picker both get the colour, so the space around the picker,
                    // including the button area, matches it.
                    RootView.BackColor = value;
                    Picker.BackColor = value;
                }
            }
        }

        [SRDescription("DropDownPicker.SingleBorderColor")]
        public virtual Color SingleBorderColor
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _singleBorderColor;
                }
                else
                {
                    return Border.SingleBorderColor;
                }
            }
            set
            {
                if (!(value.IsEmpty) && value.A < 255)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException","SingleBorderColor"));
                }
                if (value == Color.Empty)
                {
                    value = DEFAULT_BORDERCOLOR;
                }
                if (IsChildViewsNotReady())
                {
                    _singleBorderColor = value;
                }
                else
                {
                    Border.SingleBorderColor = value;
                    // The border colour is drawn through the root view, so it is repainted to show
                    // the new colour at once.
                    _rootView.Refresh();
                }
            }
        }

        [SRDescription("DropDownPicker.SelectedBackColor")]
        public virtual Color SelectedBackColor
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _selectedBackColor;
                }
                else
                {
                    return _picker.SelectedBackColor;
                }
            }
            set
            {
                // Unlike BackColor there is no alpha check here: Empty maps to the default, and
                // any other colour, transparent or not, is accepted.
                if (value == Color.Empty)
                {
                    value = ScrollFieldPicker.DEFAULT_SELECTEDBACKCOLOR;
                }
                if (IsChildViewsNotReady())
                {
                    _selectedBackColor = value;
                }
                else
                {
                    _picker.SelectedBackColor = value;
                }
            }
        }

        [SRDescription("DropDownPicker.Font")]
        public Font Font
        {
            get
            {
                Font font = null;

                // A user-set font wins; otherwise the font follows the owner DateView, and
                // Control.DefaultFont is the last fallback if that is null.
                if (ShouldSerializeFont())
                {
                    font = _font;
                }
                else
                {
                    font = this.OwnerDateView.Font;
                }

                if (font == null)
                {
                    font = System.Windows.Forms.Control.DefaultFont;
                }

                return font;
            }
            set
            {
                // Null clears the user font: the getter then follows the owner view again, though
                // the root view below is handed Control.DefaultFont.
                if (value == null)
                {
                    _font = System.Windows.Forms.Control.DefaultFont;
                    _isUserHadSetFont = false;
                }
                else
                {
                    this._font = value;
                    this._isUserHadSetFont = true;
                }

                if (IsChildViewsNotReady())
                {
                    return;
                }
                // Only the root view is set here; its FontChanged handler passes this.Font on to
                // the picker and the button.
                RootView.Font = _font;
            }
        }

        [SRDescription("DropDownPicker.BorderStyle")]
        public BorderStyle BorderStyle
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _borderStyle;
                }
                else
                {
                    return Border.BorderStyle;
                }
            }
            set
            {
                if (IsChildViewsNotReady())
                {
                    _borderStyle = value;
                }
                else
                {
                    Border.BorderStyle = value;
                }
            }
        }

        [SRDescription("DropDownPicker.FlatStyle")]
        [DefaultValue(DEFAULT_FLAT_STYLE)]
        public virtual FlatStyle FlatStyle
        {
            // Unlike the other properties, the flat style is always kept in the field and never
            // read back from the child views.
            get
            {
                return _flatStyle;
            }
            set
            {
                // Validation means UpdateUIThemeBasedFlatStyle only ever sees one of the four
                // defined FlatStyle values.
                if (!Enum.IsDefined(typeof(FlatStyle), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FlatStyle));
                }
                // Stored before the readiness check so the value survives until the views are
                // built, where CreateRootViewAndIntializeChildViews applies it.
                _flatStyle = value;
                if (IsChildViewsNotReady())
                {
                    return;
                }
                UpdateUIThemeBasedFlatStyle(_flatStyle);
            }
        }

        [SRDescription("DropDownPicker.ButtonBackColor")]
        public virtual Color ButtonBackColor
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _buttonBackColor;
                }
                else
                {
                    return Button.BackColor;
                }
            }
            set
            {
                if (value == Color.Empty)
                {
                    value = DEFAULT_BUTTONBACKCOLOR;
                }
                if (IsChildViewsNotReady())
                {
                    _buttonBackColor = value;
                }
                else
                {
                    Button.BackColor = value;
                }
            }
        }

        [SRDescription("DropDownPicker.ButtonForeColor")]
        public virtual Color ButtonForeColor
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _buttonForeColor;
                }
                else
                {
                    return Button.ForeColor;
                }
            }
            set
            {
                if (value == Color.Empty)
                {
                    value = DEFAULT_BUTTONFORECOLOR;
                }
                if (IsChildViewsNotReady())
                {
                    _buttonForeColor = value;
                }
                else
                {
                    Button.ForeColor = value;
                }
            }
        }

        [SRDescription("DropDownPicker.SelectionRenderMode")]
        public virtual SelectionRenderMode SelectionRenderMode
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _selectionRenderMode;
                }
                else
                {
                    return _picker.SelectionRenderMode;
                }
            }
            set
            {
                if (IsChildViewsNotReady())
                {
                    _selectionRenderMode = value;
                }
                else
                {
                    _picker.SelectionRenderMode = value;
                }
            }
        }

        [SRDescription("DropDownPicker.SelectedForeColor")]
        public virtual Color SelectedForeColor
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _selectedForeColor;
                }
                else
                {
                    return _picker.SelectedForeColor;
                }
            }
            set
            {
                if (value == Color.Empty)
                {
                    value = ScrollField.DEFAULT_SELECTEDFORECOLOR;
                }
                if (IsChildViewsNotReady())
                {
                    _selectedForeColor = value;
                }
                else
                {
                    _picker.SelectedForeColor = value;
                }
            }
        }

        [SRDescription("DropDownPicker.ForeColor")]
        public virtual Color ForeColor
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _foreColor;
                }
                else
                {
                    return _picker.ForeColor;
                }
            }
            set
            {
                if (value == Color.Empty)
                {
                    value = ScrollField.DEFAULT_FORECOLOR;
                }

                if (IsChildViewsNotReady())
                {
                    _foreColor = value;
                }
                else
                {
                    _picker.ForeColor = value;
                }
            }
        }

        [SRDescription("DropDownPicker.SelectedBorderColor")]
        public virtual Color SelectedBorderColor
        {
            get
            {
                if (IsChildViewsNotReady())
                {
                    return _selectedBorderColor;
                }
                else
                {
                    return _picker.SelectedBorderColor;
                }
            }
            set
            {
                if (value == Color.Empty)
                {
                    value = ScrollFieldPicker.DEFAULT_SELECTEDBORDERCOLOR;
                }
                if (IsChildViewsNotReady())
                {
                    _selectedBorderColor = value;
                }
                else
                {
                    _picker.SelectedBorderColor = value;
                }
            }
        }
        #endregion

        #region internal property

        internal virtual DateTime DateTime
        {
            get { return _dateTime; }
            set
            {
                _dateTime = value;
            }
        }

        internal virtual DateTimePickerOKButton Button
        {
            get
            {
                // Created lazily on first access, so SyncPropertiesToChildViews and the theme code
                // can use it before or after the root view exists.
                if (_button == null)
                {
                    _button = new DateTimePickerOKButton();
                    _button.Margin = DpiHelper.Scale(new Padding(3, 3, 3, 3));
                    _button.Text = SR.GetString("DropDownPicker.OKButton.Text");
                    // Font and container changes re-run the layout, because the button's size and
                    // position drive the picker's size; a click stops scrolling and closes the
                    // drop-down.
                    _button.IsDefaultButton = true;
                    _button.FontChanged += new EventHandler(Button_FontChanged);
                    _button.ContainerChanged += new EventHandler(Button_ContainerChanged);
                    _button.Click += new EventHandler(Button_Click);
                }
                return _button;
            }
        }

        internal virtual Size PreferredSize
        {
            get
            {
                return GetPreferredSize();
            }
        }

        internal virtual ScrollFieldPicker Picker
        {
            get
            {
                // The virtual CreatePicker lets subclasses create, and keep a reference to, their
                // own picker type; the location is set only on this first creation.
                if (_picker == null)
                {
                    _picker = CreatePicker();
                    _picker.Location = new Point(_borderWidth, _borderWidth);
                }
                return _picker;
            }
        }

        internal Control RootView
        {
            get
            {
                return _rootView;
            }
            set
            {
                _rootView = value;
            }
        }

        internal DateView OwnerDateView
        {
            get { return _ownerDateView; }
        }

        internal ControlBorder Border
        {
            get
            {
                return _border;
            }
        }
        #endregion
        /// <summary>
        /// Only the owner is stored; no child view is built until GetRootView or
        /// CreateRootViewAndIntializeChildViews is called.
        /// </summary>
        internal DropDownPicker(DateView dateView)
        {
            _ownerDateView = dateView;
        }

        /// <summary>
        /// Builds the view tree once; later calls return at once because of the flag.
        /// </summary>
        internal void CreateRootViewAndIntializeChildViews()
        {
            if (_isChildViewsAvailable)
            {
                return;
            }
            // The root view and border must exist before the sync step, because it writes to
            // _rootView and Border.
            _rootView = CreateRootView();
            _border = new DateTimePickerBorder();
            // The flag is still false here, so property getters used during the sync return the
            // stored fields rather than half-built views.
            SyncPropertiesToChildViews();
            AddChildrenForRootView();
            AddChildrenForBorder();
            UpdateUIThemeBasedFlatStyle(_flatStyle);
            // Handlers are attached before the initial size is set, so a resulting SizeChanged
            // lays out the button and picker straight away.
            _rootView.SizeChanged += new EventHandler(RootView_SizeChanged);
            _rootView.FontChanged += new EventHandler(RootView_FontChanged);
            InitRootViewSize();
            // Set last: if any step above throws, the flag stays false and the next call starts
            // the build again.
            _isChildViewsAvailable = true;
        }

        /// <summary>
        /// Copies every stored field into the new views; FlatStyle is left out because the caller
        /// applies it separately through UpdateUIThemeBasedFlatStyle.
        /// </summary>
        internal virtual void SyncPropertiesToChildViews()
        {
            Picker.BackColor = _backColor;
            _rootView.BackColor = _backColor;
            Border.SingleBorderColor = _singleBorderColor;
            Picker.SelectedBackColor = _selectedBackColor;
            Picker.SelectionRenderMode = _selectionRenderMode;
            Picker.SelectedForeColor = _selectedForeColor;
            Picker.SelectedBorderColor = _selectedBorderColor;
            Picker.ForeColor = _foreColor;
            Border.BorderStyle = this._borderStyle;
            Button.BackColor = _buttonBackColor;
            Button.ForeColor = _buttonForeColor;
            // Uses the Font getter rather than _font, so a picker with no user font takes the
            // owner DateView's font.
            _rootView.Font = Font;
            Picker.Font = Font;
            Button.Font = Font;
        }

        internal bool IsChildViewsNotReady()
        {
            return !_isChildViewsAvailable;
        }

        internal virtual void Scroll(MouseEventArgs e)
        {
            Picker.Scroll(e);
        }

        internal virtual ScrollFieldPicker CreatePicker()
        {
            return new ScrollFieldPicker(); 
        }

        internal virtual Control CreateRootView()
        {
            return new Control();
        }

        /// <summary>
        /// Main entry point for hosts: builds the views on first use and returns the same root view
        /// afterwards.
        /// </summary>
        internal Control GetRootView()
        {
            if (IsChildViewsNotReady())
            {
                CreateRootViewAndIntializeChildViews();
            }
            return _rootView;
        }

        internal virtual void InitRootViewSize()
        {
            _rootView.Size = new Size(DEFAULT_SIZE.Width, DEFAULT_SIZE.Height);
        }

        internal virtual void Button_Click(object sender, EventArgs e)
        {
            // Scrolling is stopped first so the picker settles on a value before the owner view is
            // told to close the drop-down.
            Picker.StopScroll();
            _ownerDateView.PerformCloseUp(true);
        }

        internal virtual void AddChildrenForRootView()
        {
            _rootView.Children.Add(Picker);
            _rootView.Children.Add(Button);
        }

        internal virtual void AddChildrenForBorder()
        {
            Border.Children.Add(_rootView);
        }

        internal virtual void RootView_SizeChanged(object sender, EventArgs e)
        {
            UpdateButtonAndPicker();
        }

        /// <summary>
        /// Reads this.Font rather than the root view's font, so a missing user font still resolves
        /// to the owner view's font.
        /// </summary>
        internal virtual void RootView_FontChanged(object sender, EventArgs e)
        {
            Picker.Font = this.Font;
            Button.Font = this.Font;
        }

        private void Button_FontChanged(object sender, EventArgs e)
        {
            UpdateButtonAndPicker();
        }

        private void Button_ContainerChanged(object sender, EventArgs e)
        {
            UpdateButtonAndPicker();
        }

        /// <summary>
        /// Scales DEFAULT_SIZE by the ratio of measured text heights; at a DPI where DEFAULT_SIZE
        /// is 173×173, a font measuring 26 pixels against a reference of 13 gives scale 2.0 and a
        /// 346×346 size, with fractions cut off by the int cast.
        /// </summary>
        internal virtual Size GetPreferredSize()
        {
            // Equal heights return DEFAULT_SIZE as is, with no rounding through the double scale.
            if (this.MeasureFontHeight(this.Font) == MeasureFontHeight(DEFAULT_FONT))
            {
                return DEFAULT_SIZE;
            }

            double scale = 1.0;
            scale = (double)MeasureFontHeight(Font) / MeasureFontHeight(DEFAULT_FONT);
            return new Size((int)(DEFAULT_SIZE.Width * scale), (int)(DEFAULT_SIZE.Height * scale));
        }

        internal int MeasureFontHeight(Font font)
        {
            // A proposed size of int.MaxValue both ways means no wrapping, so only one line's
            // height is measured; the width of the sample digits is not used.
            Size fontSize = TextRenderer.MeasureText("2015", font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.Default);
            return fontSize.Height;
        }

        /// <summary>
        /// Order matters: the button is sized first, because both the picker height and the button
        /// position are computed from Button.Height.
        /// </summary>
        internal virtual void UpdateButtonAndPicker()
        {
            UpdateButtonSize();
            UpDatePickerSize();
            UpdateButtonLocation();
        }

        private void UpdateButtonLocation()
        {
            // Bottom-aligned above the margin and centred horizontally with integer division; for
            // a 173×173 root, a 45×25 button and a margin of 3, the button lands at (64, 145).
            int buttonLocationY = _rootView.Height - Button.Height - Button.Margin.Bottom;
            int buttonLocationX = (_rootView.Width - Button.Width) / 2;
            Button.Location = new Point(buttonLocationX, buttonLocationY);
        }

        private void UpdateButtonSize()
        {
            // Same font-height ratio as GetPreferredSize; a scale of 1.5 turns 45×25 into 67×37,
            // since 67.5 and 37.5 are cut to whole pixels.
            double scale = 1.0;
            scale = (double)MeasureFontHeight(Font) / MeasureFontHeight(DEFAULT_FONT);
            Button.Size = new Size((int)((double)(DEFAULT_BUTTONSIZE.Width) * scale), (int)((double)(DEFAULT_BUTTONSIZE.Height) * scale));
        }

        private void UpDatePickerSize()
        {
            // The picker takes all height left above the button and its top and bottom margins;
            // for a 173-high root, a 25-high button and margins of 3, that is 142.
            int heightToSub = _rootView.Height - Button.Height - Button.Margin.Bottom - Button.Margin.Top;
            Picker.Size = new Size(_rootView.Width - 2 * _borderWidth, heightToSub);
        }

        internal bool ShouldSerializeFont()
        {
            // True only after an explicit non-null Font assignment; a font inherited from the
            // owner view is not counted.
            return _isUserHadSetFont;
        }

        internal void ResetFont()
        {
            // Clears the user font so the getter falls back to the owner view; the root view is
            // not updated here.
            this._font = null;
            this._isUserHadSetFont = false;
        }

        internal bool ShouldSerializeBorderStyle()
        {
            // These checks go through the public getters, so once the views exist they compare the
            // live values of the child views, not the stored fields.
            return !(this.BorderStyle == DEFAULT_BORDERSTYLE);
        }

        internal void ResetBorderStyle()
        {
            this.BorderStyle = DEFAULT_BORDERSTYLE;
        }

        internal bool ShouldSerializeSingleBorderColor()
        {
            return SingleBorderColor != DEFAULT_BORDERCOLOR;
        }

        internal void ResetSingleBorderColor()
        {
            SingleBorderColor = DEFAULT_BORDERCOLOR;
        }

        internal bool ShouldSerializeSelectedBackColor()
        {
            return SelectedBackColor != ScrollFieldPicker.DEFAULT_SELECTEDBACKCOLOR;
        }

        internal void ResetSelectedBackColor()
        {
            SelectedBackColor = ScrollFieldPicker.DEFAULT_SELECTEDBACKCOLOR;
        }

        internal bool ShouldSerializeBackColor()
        {
            return this.BackColor != DEFAULT_BACKCOLOR;
        }

        internal void ResetBackColor()
        {
            this.BackColor = DEFAULT_BACKCOLOR;
        }

        internal bool ShouldSerializeButtonBackColor()
        {
            return ButtonBackColor != DEFAULT_BUTTONBACKCOLOR;
        }

        internal void ResetButtonBackColor()
        {
            ButtonBackColor = DEFAULT_BUTTONBACKCOLOR;
        }

        internal bool ShouldSerializeButtonForeColor()
        {
            return ButtonForeColor != DEFAULT_BUTTONFORECOLOR;
        }

        internal void ResetButtonForeColor()
        {
            ButtonForeColor = DEFAULT_BUTTONFORECOLOR;
        }

        internal bool ShouldSerializeSelectionRenderMode()
        {
            // SelectionRenderMode.Border counts as the default here, while the
            // _selectionRenderMode field starts at the enum's default value.
            return this.SelectionRenderMode != SelectionRenderMode.Border;
        }

        internal void ResetSelectionRenderMode()
        {
            this.SelectionRenderMode = SelectionRenderMode.Border;
        }

        internal bool ShouldSerializeSelectedForeColor()
        {
            return SelectedForeColor != ScrollField.DEFAULT_SELECTEDFORECOLOR;
        }

        internal void ResetSelectedForeColor()
        {
            SelectedForeColor = ScrollField.DEFAULT_SELECTEDFORECOLOR;
        }

        internal bool ShouldSerializeForeColor()
        {
            return ForeColor != ScrollField.DEFAULT_FORECOLOR;
        }

        internal void ResetForeColor()
        {
            ForeColor = ScrollField.DEFAULT_FORECOLOR;
        }

        internal bool ShouldSerializeSelectedBorderColor()
        {
            return SelectedBorderColor != ScrollFieldPicker.DEFAULT_SELECTEDBORDERCOLOR;
        }

        internal void ResetSelectedBorderColor()
        {
            SelectedBorderColor = ScrollFieldPicker.DEFAULT_SELECTEDBORDERCOLOR;
        }

        internal virtual bool ShouldSerializeSelf()
        {
            // True when at least one property differs from its default; FlatStyle has no
            // ShouldSerialize method and is compared directly.
            return ShouldSerializeFont() 
                || ShouldSerializeBorderStyle() 
                || ShouldSerializeSingleBorderColor()
                || ShouldSerializeBackColor()
                || ShouldSerializeButtonBackColor()
                || ShouldSerializeButtonForeColor()
                || ShouldSerializeSelectedBackColor()
                || ShouldSerializeSelectionRenderMode()
                || ShouldSerializeSelectedForeColor()
                || ShouldSerializeForeColor()
                || ShouldSerializeSelectedBorderColor()
                || this.FlatStyle != DEFAULT_FLAT_STYLE
                ;
            }

        internal virtual void ResetSelf()
        {
            // Each reset goes through its property setter, so if the views exist the defaults are
            // pushed into the picker, button and border as well.
            this.ResetBackColor();
            this.ResetButtonBackColor();
            this.ResetButtonForeColor();
            this.ResetSingleBorderColor();
            this.ResetBorderStyle();
            this.ResetFont();
            this.ResetSelectedBackColor();
            this.ResetSelectionRenderMode();
            this.ResetSelectedForeColor();
            this.ResetForeColor();
            this.ResetSelectedBorderColor();
            // Setting FlatStyle re-applies the theme when the views exist, so the border theme and
            // the button style follow the reset.
            this.FlatStyle = DEFAULT_FLAT_STYLE;
        }

        internal void UpdateUIThemeBasedFlatStyle(FlatStyle flatStyle)
        {
            UITheme uiTheme = null;
            // The switch reads the current FlatStyle property; both callers pass that same value.
            switch (this.FlatStyle)
            {
                case FlatStyle.Flat:
                    Button.FlatStyle = FlatStyle.Flat;
                    uiTheme = new FlatUITheme();
                    break;
                case FlatStyle.Popup:
                    Button.FlatStyle = FlatStyle.Popup;
                    uiTheme = new PopupUITheme();
                    break;
                case FlatStyle.Standard:

                    // The button is set to System first so that the theme created for it shows
                    // whether a system theme is in use.
                    Button.FlatStyle = FlatStyle.System;

                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Theme theme = UITheme.Default.CreateTheme(this.Button);
                    if (theme is SystemTheme)
                    {
                        uiTheme = new SystemUITheme();
                    }
                    else
                    {
                        // With no system theme the button drops back to Standard drawing, and the
                        // border gets the matching standard UI theme.
                        Button.FlatStyle = FlatStyle.Standard;
                        uiTheme = new StandardUITheme();
                    }
                    break;
                case FlatStyle.System:
                    Button.FlatStyle = FlatStyle.System;
                    uiTheme = new SystemUITheme();
                    break;
                default:
                    break;
            }
            // The chosen theme goes on the border, which hosts the root view; the button's own
            // FlatStyle was set in the matching case above.
            Border.UITheme = uiTheme;

        }
    }
}
