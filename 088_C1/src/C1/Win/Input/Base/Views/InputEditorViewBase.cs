/*
 * Builds the visual shell of an input editor. A grid places an optional icon strip, a floating
 * placeholder row above the editor content that a subclass supplies, and up/down, drop-down, modal
 * and custom buttons in fixed columns. ButtonsSettings decides which buttons show, their width,
 * enabled state, icons and up/down arrangement, and its change notifications go into the same
 * apply methods the constructor uses. Holding an up or down button starts a timer whose ticks
 * raise repeated steps at a rising rate until the press ends. ApplyStyle registers named per-state
 * styles that GetActualStyle and UpdateStyle resolve at paint time, Layout sizes the icon column
 * and decides whether the placeholder fits, and Render draws a state-dependent underline.
 */
namespace C1.Win.Input.Base.Views
{
    using C1.Framework;
    using C1.Framework.Accessibility;
    using C1.Win.Input.Styles;
    using C1.Win.Themes;
    using C1.Win.C1Themes;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using System.Drawing;
    using VerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment;

    #region Original InputEditorViewBase

    /// <summary>
    /// Abstract base for editor views: a subclass only provides the editor element through
    /// GetEditorElement, and the base owns layout, buttons, spin repetition, styling and
    /// accessibility order.
    /// </summary>
    internal abstract class InputEditorViewBase : InputPanel, IInputEditorViewBase, IAccessibleElementsHolder
    {
        #region Fields

        /// <summary>
        /// Spin repeat timing in milliseconds and tick counts. The first repeat waits 330 ms, then
        /// ticks run every 100 ms until tick 15, every 30 ms until tick 125, and every 10 ms after
        /// that. Traced, tick 1 fires at about 330 ms, tick 15 at about 1730 ms and tick 125 at
        /// about 5030 ms.
        /// </summary>
        private const int SPIN_BUTTON_DEFAULT_INTERVAL = 330;
        private const int SPIN_BUTTON_PERIOD_1_INTERVAL = 100;
        private const int SPIN_BUTTON_PERIOD_1_COUNTER = 15;
        private const int SPIN_BUTTON_PERIOD_2_INTERVAL = 30;
        private const int SPIN_BUTTON_COUNTER = 125;
        private const int SPIN_BUTTON_PERIOD_3_INTERVAL = 10;

        private C1Icon _icon;
        /// <summary>
        /// Backing values for the public alignment properties, kept apart from the editor style so
        /// the setters can skip unchanged values.
        /// </summary>
        private VerticalAlignment TextVerticalAlignment;
        private HorizontalAlignment TextHorizontalAlignment;
        private ContentAlignment _imageAlign;
        /// <summary>
        /// View-level enable flag set by ChangeEnabledButtonState; each button's Enabled is its own
        /// setting ANDed with this flag.
        /// </summary>
        private bool _isEnabled = true;
        /// <summary>
        /// Grid of two rows and seven columns. Row 0 holds the placeholder and the row-spanning
        /// icon and button cells, and row 1 holds the editor. The columns are left spin, icon,
        /// content, right spin, drop-down, modal and custom.
        /// </summary>
        private readonly GridPanel _layout;
        private readonly IInputEditorElement _editorElement;
        private readonly InputButton _upButton;
        private readonly InputButton _downButton;
        /// <summary>
        /// _leftButtonUpDown and _leftButton are the up and down pair for the UpRightDownLeft
        /// arrangement; _upButton and _downButton serve UpLeftDownRight, and _upDownButton is the
        /// stacked LeftTopRightBottom panel.
        /// </summary>
        private readonly InputButton _leftButtonUpDown;
        private readonly InputButton _leftButton;
        private readonly InputButton _modalButton;
        private readonly InputButton _customButton;
        private readonly InputButton _dropDownButton;
        private readonly SpinButtonPanel _upDownButton;
        private readonly TextElement _placeholderElement;
        private bool _isWatermarksEnabled;
        /// <summary>
        /// Number of repeat ticks in the current press; it picks the next timer interval and stops
        /// growing once it passes SPIN_BUTTON_COUNTER.
        /// </summary>
        private int _timerCounter;
        private Timer _timer;
        /// <summary>
        /// Underline colors and widths captured in ApplyStyle and read by Render; while null, no
        /// underline is drawn.
        /// </summary>
        private UnderlineStyle _underlineStyle;
        private string _placeholder;

        #endregion Fields

        /// <summary>
        /// Called from the base constructor before a subclass constructor body runs, so
        /// implementations must not rely on state that their own constructor sets.
        /// </summary>
        protected abstract IInputEditorElement GetEditorElement();

        #region Constructor

        /// <summary>
        /// Builds every child element and button once. The buttons are placed in their grid cells
        /// before UpdateUpDownButton runs, because ApplyButtonSettings finds a button's column from
        /// its position in its parent row.
        /// </summary>
        protected InputEditorViewBase(ButtonsSettings buttonsSettings = null)
        {
            HitTestable = true; // E.g. to get default cursor (Arrow), otherwise will always get Hand cursor.

            // ExtraIcons is created by its initializer before this body runs, so the handler can
            // be attached here; any add, remove or replace rebuilds the whole icon panel.
            ExtraIcons.CollectionChanged += (s, e) => IconPanelUpdateUI();

            // create and setup timer
            _timer = new Timer();

            // repeat interval of the spin buttons, shortened while a button is held
            _timer.Interval = SPIN_BUTTON_DEFAULT_INTERVAL;
            // The timer is started only by a left mouse-down on a spin button and stopped by
            // ResetTimerState, so a quick click yields just the single step raised by the Click
            // handler.
            _timer.Tick += TimerTickCallback;

            // create table to lay out The Image, the Content, and the buttons
            GridPanel layout = new GridPanel();
            AddChild(layout, DockStyle.Fill);
            _layout = layout;

            layout.Rows.Add();
            // Row 0 is the placeholder row; during Layout, _isPlaceholderVisible switches it
            // between a fixed font height and auto height.
            layout.Rows[0].AutoHeight = false;
            layout.Rows.Add();

            // Up/down button, left
            layout.Columns.Add();
            layout.Columns[0].Width = 16;
            // Every button column starts hidden; the Visible settings applied at the end of the
            // constructor reveal the ones in use.
            layout.Columns[0].Visible = false;

            // Image
            layout.Columns.Add();
            layout.Columns[1].Width = -1;
            // The icon column stays hidden until IconPanelUpdateUI finds an icon, and Layout
            // replaces its width with the laid-out IconPanel width.
            layout.Columns[1].Visible = false;

            // Content
            layout.Columns.Add();

            // Up/down button, right
            layout.Columns.Add();
            layout.Columns[3].Width = 16;
            layout.Columns[3].Visible = false;

            // DropDown button
            layout.Columns.Add();
            layout.Columns[4].Width = 16;
            layout.Columns[4].Visible = false;

            // Modal button
            layout.Columns.Add();
            layout.Columns[5].Width = 16;
            layout.Columns[5].Visible = false;

            // Custom button
            layout.Columns.Add();
            layout.Columns[6].Width = 16;
            layout.Columns[6].Visible = false;

            IconPanel = new RowPanel
            {
                Style = new Style(),
            };
            // The backing field starts at the enum default, so this assignment passes the change
            // check and writes MiddleCenter into IconPanel.Style.
            ImageAlign = ContentAlignment.MiddleCenter;

            // add image panel
            var iconCell = layout[0, 1];
            iconCell.Element = IconPanel;
            // Spanning both rows keeps the icon beside both the placeholder and the editor; the
            // button cells below do the same.
            iconCell.RowSpan = 2;

            // add placeholder
            _placeholderElement = new TextElement();
            var placeholderCell = layout[0, 2];
            placeholderCell.Element = _placeholderElement;

            // add content
            _editorElement = GetEditorElement();
            var editorElement = layout[1, 2];
            // The editor sits under the placeholder in the content column, so a visible
            // placeholder row pushes it down.
            editorElement.Element = _editorElement.GetElement();

            C1PathIcon upArrow = StandardIcons.ArrowUpIcon;
            upArrow.Size = UiMetrics.ArrowUpSize;

            C1PathIcon downArrow = StandardIcons.ArrowDownIcon;
            // Both arrows take the up-arrow size, so the pair renders at matching dimensions.
            downArrow.Size = UiMetrics.ArrowUpSize;

            // Settings must exist before any button is built, because the constructor ends by
            // applying them. A missing argument falls back to a settings object built with four
            // false arguments.
            ButtonsSettings = buttonsSettings ?? new ButtonsSettings(false, false, false, false);
            // Any later change to a button setting reaches the view through this handler.
            ButtonsSettings.PropertyChanged += UpDownButtonSettings_PropertyChanged;

            _dropDownButton = new InputButton(downArrow) {Caption = "DropDown button"};
            _dropDownButton.Click += ButtonDropDown_Click;
            var dropDownButtonCell = layout[0, 4];
            dropDownButtonCell.Element = _dropDownButton;
            dropDownButtonCell.RowSpan = 2;

            C1PathIcon modalButtonPath = StandardIcons.MoreIcon;
            modalButtonPath.Size = UiMetrics.MoreIconSize;
            _modalButton = new InputButton(modalButtonPath) {Caption = "Modal button"};
            _modalButton.Click += ButtonModal_Click;
            var modalButtonCell = layout[0, 5];
            modalButtonCell.Element = _modalButton;
            modalButtonCell.RowSpan = 2;

            // The custom button starts with the same icon instance as the modal button; SetIcon
            // falls back to it when its settings icon is null.
            _customButton = new InputButton(modalButtonPath) {Caption = "Custom button"};
            _customButton.Click += ButtonCustom_Click;
            var customButtonCell = layout[0, 6];
            customButtonCell.Element = _customButton;
            customButtonCell.RowSpan = 2;

            _upDownButton = new SpinButtonPanel(upArrow, downArrow);

            // Each spin button gets both handlers: MouseDown starts repetition, and Click stops it
            // and raises one step. The up handlers raise +1 and the down handlers -1.
            _upDownButton.UpButton.MouseDownHandler += ButtonUp_OnMouseDown;
            _upDownButton.UpButton.Click += ButtonUp_OnClick;

            _upDownButton.DownButton.MouseDownHandler += ButtonDown_OnMouseDown;
            _upDownButton.DownButton.Click += ButtonDown_OnClick;

            C1PathIcon upArrowIcon = StandardIcons.PlusIcon;
            upArrowIcon.Size = UiMetrics.PlusIconSize;
            _upButton = new InputButton(upArrowIcon) {Caption = "Up button"};
            _upButton.MouseDownHandler += ButtonUp_OnMouseDown;
            _upButton.Click += ButtonUp_OnClick;
            C1PathIcon downArrowIcon = StandardIcons.MinusIcon;
            downArrowIcon.Size = UiMetrics.PlusIconSize;
            _downButton = new InputButton(downArrowIcon) {Caption = "Down button"};
            _downButton.MouseDownHandler += ButtonDown_OnMouseDown;
            _downButton.Click += ButtonDown_OnClick;

            // The right-hand up button reuses the plus icon and the left-hand down button reuses
            // the minus icon.
            _leftButtonUpDown = new InputButton(upArrowIcon) {Caption = "Up button"};
            _leftButtonUpDown.MouseDownHandler += ButtonUp_OnMouseDown;
            _leftButtonUpDown.Click += ButtonUp_OnClick;
            _leftButton = new InputButton(downArrowIcon) {Caption = "Down button"};
            _leftButton.MouseDownHandler += ButtonDown_OnMouseDown;
            _leftButton.Click += ButtonDown_OnClick;

            // Applies Visible first, which also places the spin buttons in their cells, then
            // applies Width to all buttons.
            UpdateUpDownButton();
        }

        /// <summary>
        /// Runs the teardown only once and returns at once when the view is already disposed. It
        /// clears children and disposes the styles of the icon panel, the spin panel's buttons and
        /// each direct child, then the view's own style. Finally it stops the timer and detaches
        /// its handler so no tick reaches a disposed view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                ElementExtensions.ClearChildren(IconPanel);
                IconPanel.Style?.Dispose();
                foreach (Element child in _upDownButton.Children)
                {
                    ElementExtensions.ClearChildren(child);
                    child.Style?.Dispose();
                }
                foreach (Element child in Children)
                {
                    ElementExtensions.ClearChildren(child);
                    child.Style?.Dispose();
                }
                Style?.Dispose();
                ElementExtensions.ClearChildren(this);
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer.Tick -= TimerTickCallback;
                    _timer.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion Constructor

        #region Properties

        public IInputEditorElement EditorElement => _editorElement;

        protected StackPanel IconPanel { get; }

        /// <summary>
        /// Text for the floating placeholder row. A change marks the view for layout only when the
        /// floating placeholder is on, because Layout ignores the text otherwise.
        /// </summary>
        public string PlaceHolder
        {
            get { return _placeholder; }
            set
            {
                if (_placeholder != value)
                {
                    _placeholder = value;
                    if (FloatingPlaceHolderEnabled)
                    {
                        SetDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Maps the WinForms alignment onto the editor style (Left to Near, Center to Center, Right
        /// to Far), then reapplies the editor style. Any other value is stored but leaves the style
        /// unchanged.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return TextHorizontalAlignment; }
            set
            {
                if (TextHorizontalAlignment != value)
                {
                    TextHorizontalAlignment = value;
                    var contentStyle = _editorElement.Style;
                    switch (value)
                    {
                        case HorizontalAlignment.Left:
                            contentStyle.HorizontalAlignment = Alignment.Near;
                            break;
                        case HorizontalAlignment.Center:
                            contentStyle.HorizontalAlignment = Alignment.Center;
                            break;
                        case HorizontalAlignment.Right:
                            contentStyle.HorizontalAlignment = Alignment.Far;
                            break;
                    }
                    _editorElement.ApplyStyle();
                }
            }
        }

        /// <summary>
        /// Same mapping for vertical alignment: Top to Near, Center to Center, Bottom to Far.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get { return TextVerticalAlignment; }
            set
            {
                if (TextVerticalAlignment != value)
                {
                    TextVerticalAlignment = value;
                    var contentStyle = _editorElement.Style;
                    switch (value)
                    {
                        case VerticalAlignment.Top:
                            contentStyle.VerticalAlignment = Alignment.Near;
                            break;
                        case VerticalAlignment.Center:
                            contentStyle.VerticalAlignment = Alignment.Center;
                            break;
                        case VerticalAlignment.Bottom:
                            contentStyle.VerticalAlignment = Alignment.Far;
                            break;
                    }
                    _editorElement.ApplyStyle();
                }
            }
        }

        /// <summary>
        /// Primary icon, placed before ExtraIcons in the icon panel; setting a different value
        /// rebuilds the panel.
        /// </summary>
        public C1Icon Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    IconPanelUpdateUI();
                }
            }
        }

        public ObservableCollection<C1Icon> ExtraIcons { get; } = new ObservableCollection<C1Icon>();

        /// <summary>
        /// Stores the alignment and pushes it into the icon panel style only when it changes.
        /// </summary>
        public ContentAlignment ImageAlign
        {
            get
            {
                return _imageAlign;
            }
            set
            {
                if (_imageAlign != value)
                {
                    _imageAlign = value;
                    StyleExtensions.SetContentAlignment(IconPanel.Style, value);
                }
            }
        }

        public ButtonsSettings ButtonsSettings { get; }

        /// <summary>
        /// Turning the floating placeholder off hides its element at once. In both directions the
        /// view is marked dirty so Layout recomputes the placeholder row.
        /// </summary>
        public bool FloatingPlaceHolderEnabled
        {
            get { return _isWatermarksEnabled; }
            set
            {
                if (_isWatermarksEnabled != value)
                {
                    _isWatermarksEnabled = value;
                    if (!_isWatermarksEnabled)
                    {
                        _placeholderElement.Visible = false;
                    }
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// Exposes the stacked spin panel so other code in the assembly can reach its buttons.
        /// </summary>
        internal SpinButtonPanel SpinButtons => _upDownButton;
        #endregion Properties

        #region Methods

        public Element GetElement()
        {
            return this;
        }

        /// <summary>
        /// Records the host-level enabled state and reapplies Enabled to every button, so a button
        /// is enabled only when both its setting and this flag are true.
        /// </summary>
        public void ChangeEnabledButtonState(bool isEnabled)
        {
            _isEnabled = isEnabled;
            ApplyUpDownButtonSettings("Enabled");
            ApplyButtonSettings("Enabled", _dropDownButton, ButtonsSettings.DropDownButton);
            ApplyButtonSettings("Enabled", _modalButton, ButtonsSettings.ModalButton);
            ApplyButtonSettings("Enabled", _customButton, ButtonsSettings.CustomButton);
        }
        #region Events handlers

        /// <summary>
        /// Raises one repeat step per tick while an enabled, visible spin button stays pressed,
        /// then shortens the interval on ticks 1, 15 and 125. If the view is disabled or no such
        /// button is pressed, the timer is reset and no step is raised.
        /// </summary>
        private void TimerTickCallback(object sender, System.EventArgs e)
        {
            if (!Enabled)
            {
                ResetTimerState();
                return;
            }
            if (IsTopArrowButtonPressed())
            {
                // Up buttons are checked first, so if an up and a down button both read as
                // pressed, the step is +1.
                UpDownButtonClick?.Invoke(this, new UpDownButtonClickEventArgs(1, false));
            }
            else if (IsBottomArrowButtonPressed())
            {
                UpDownButtonClick?.Invoke(this, new UpDownButtonClickEventArgs(-1, false));
            }
            else
            {
                ResetTimerState();
                return;
            }
            // The counter stops at 126: after tick 125 sets the last interval, one more increment
            // happens, and later ticks return here keeping the 10 ms interval.
            if (_timerCounter > SPIN_BUTTON_COUNTER)
            {
                return;
            }
            _timerCounter++;
            if (_timerCounter == 1)
            {
                _timer.Interval = SPIN_BUTTON_PERIOD_1_INTERVAL;
            }
            else if (_timerCounter == SPIN_BUTTON_PERIOD_1_COUNTER)
            {
                _timer.Interval = SPIN_BUTTON_PERIOD_2_INTERVAL;
            }
            else if (_timerCounter == SPIN_BUTTON_COUNTER)
            {
                _timer.Interval = SPIN_BUTTON_PERIOD_3_INTERVAL;
            }
        }

        /// <summary>
        /// Setting names arrive as a button prefix and a property joined by an underscore. For
        /// example, DropDown_Width applies Width to the drop-down button. An unknown prefix is
        /// ignored.
        /// </summary>
        private void UpDownButtonSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var splitName = e.PropertyName.Split('_');
            var button = splitName[0];
            switch (button)
            {
                case "UpDown":
                    ApplyUpDownButtonSettings(splitName[1]);
                    break;
                case "DropDown":
                    ApplyButtonSettings(splitName[1], _dropDownButton, ButtonsSettings.DropDownButton);
                    break;
                case "Modal":
                    ApplyButtonSettings(splitName[1], _modalButton, ButtonsSettings.ModalButton);
                    break;
                case "Custom":
                    ApplyButtonSettings(splitName[1], _customButton, ButtonsSettings.CustomButton);
                    break;
            }
        }

        /// <summary>
        /// Stops any repetition started by mouse-down and raises a single -1 step.
        /// </summary>
        private void ButtonDown_OnClick(object sender, System.EventArgs e)
        {
            ResetTimerState();
            UpDownButtonClick?.Invoke(this, new UpDownButtonClickEventArgs(-1, false));
        }

        private void ButtonUp_OnClick(object sender, System.EventArgs e)
        {
            ResetTimerState();
            UpDownButtonClick?.Invoke(this, new UpDownButtonClickEventArgs(1, false));
        }

        /// <summary>
        /// Only the left mouse button starts repetition; the first timed step follows after the
        /// default 330 ms interval.
        /// </summary>
        private void ButtonDown_OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _timer.Start();
            }
        }

        private void ButtonUp_OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// Forwards the click with the view as sender.
        /// </summary>
        private void ButtonModal_Click(object sender, System.EventArgs e)
        {
            ModalButtonClick?.Invoke(this, e);
        }

        private void ButtonCustom_Click(object sender, System.EventArgs e)
        {
            CustomButtonClick?.Invoke(this, e);
        }

        private void ButtonDropDown_Click(object sender, System.EventArgs e)
        {
            DropDownButtonClick?.Invoke(this, e);
        }
        #endregion Events handlers

        #region Private Methods

        /// <summary>
        /// Rebuilds the icon panel from scratch: the primary icon first, then a snapshot of
        /// ExtraIcons in order, skipping nulls. The icon column is shown when Icon or any extra
        /// icon is set.
        /// </summary>
        private void IconPanelUpdateUI()
        {
            IconPanel.Children.Clear();
            AddIconToIconPanel(Icon);
            ExtraIcons.ToList().ForEach(AddIconToIconPanel);
            _layout.Columns[1].Visible = _icon != null || ExtraIcons.Count > 0;
        }

        /// <summary>
        /// Applies Visible to the drop-down, modal and custom buttons and to the spin arrangement,
        /// then applies all widths.
        /// </summary>
        private void UpdateUpDownButton()
        {
            ApplyButtonSettings("Visible", _dropDownButton, ButtonsSettings.DropDownButton);
            ApplyButtonSettings("Visible", _modalButton, ButtonsSettings.ModalButton);
            ApplyButtonSettings("Visible", _customButton, ButtonsSettings.CustomButton);

            ApplyUpDownButtonSettings("Visible");
            UpdateDropDownButton();
        }

        /// <summary>
        /// Reapplies DPI-scaled widths to every button and its matching column; also called after a
        /// DPI change.
        /// </summary>
        private void UpdateDropDownButton()
        {
            ApplyButtonSettings("Width", _dropDownButton, ButtonsSettings.DropDownButton);
            ApplyButtonSettings("Width", _modalButton, ButtonsSettings.ModalButton);
            ApplyButtonSettings("Width", _customButton, ButtonsSettings.CustomButton);
            ApplyUpDownButtonSettings("Width");
        }

        /// <summary>
        /// Applies one named setting to a single-column button. Width and Visible also update the
        /// grid column, found from the button's index in its parent row. This relies on the button
        /// already sitting in its cell and on row child order matching column order. Enabled
        /// combines the setting with the view flag, Icon swaps the icon, and any other name is
        /// ignored.
        /// </summary>
        private void ApplyButtonSettings(string buttonProperty, InputButton button, ButtonSettings buttonSettings)
        {
            int layoutColumnIndex;
            switch (buttonProperty)
            {
                case "Width":
                    button.Width = ScaleToDeviceDPI(buttonSettings.Width);
                    layoutColumnIndex = ((GridRow)button.Parent).Children.IndexOf(button);
                    // The column takes the scaled button width, so the column and button stay
                    // equal.
                    _layout.Columns[layoutColumnIndex].Width = button.Width;
                    break;
                case "Visible":
                    button.Visible = buttonSettings.Visible;
                    layoutColumnIndex = ((GridRow)button.Parent).Children.IndexOf(button);
                    _layout.Columns[layoutColumnIndex].Visible = buttonSettings.Visible;
                    break;
                case "Enabled":
                    button.Enabled = buttonSettings.Enabled && _isEnabled;
                    break;
                case "Icon":
                    button.SetIcon(buttonSettings.Icon);
                    break;
            }
        }

        /// <summary>
        /// Applies one named setting to all the up/down buttons together, since which of them is
        /// shown depends on the chosen arrangement.
        /// </summary>
        private void ApplyUpDownButtonSettings(string buttonProperty)
        {
            var upDownButtonSettings = ButtonsSettings.UpDownButton;
            switch (buttonProperty)
            {
                case "Width":
                    _leftButtonUpDown.Width = ScaleToDeviceDPI(upDownButtonSettings.Width);
                    _upButton.Width = ScaleToDeviceDPI(upDownButtonSettings.Width);
                    _upDownButton.UpButton.Width = ScaleToDeviceDPI(upDownButtonSettings.Width);
                    _upDownButton.DownButton.Width = ScaleToDeviceDPI(upDownButtonSettings.Width);
                    _downButton.Width = ScaleToDeviceDPI(upDownButtonSettings.Width);
                    _leftButton.Width = ScaleToDeviceDPI(upDownButtonSettings.Width);

                    // Both spin columns take the shared scaled width.
                    _layout.Columns[0].Width = _leftButton.Width;
                    _layout.Columns[3].Width = _leftButton.Width;
                    break;
                // Alignment and Visible share one path because both decide which buttons occupy
                // columns 0 and 3.
                case "Alignment":
                case "Visible":
                    _leftButtonUpDown.Visible = false;
                    _upButton.Visible = false;
                    _upDownButton.Visible = false;
                    _downButton.Visible = false;
                    _leftButton.Visible = false;

                    // Reset column visibility to reset alignment, otherwise the last shown layout stays
                    _layout.Columns[0].Visible = false;
                    _layout.Columns[3].Visible = false;

                    // UpRightDownLeft puts the up button in column 3 and the down button in column
                    // 0. UpLeftDownRight puts up in column 0 and down in column 3.
                    // LeftTopRightBottom puts the stacked panel in column 3 and leaves column 0
                    // hidden. Any other alignment leaves every spin button hidden.
                    if (upDownButtonSettings.Visible)
                    {
                        if (upDownButtonSettings.Alignment == UpDownButtonAlignment.UpRightDownLeft)
                        {
                            _leftButtonUpDown.Visible = true;
                            _layout.Columns[3].Visible = true;
                            // Reassigning a cell's element replaces whatever the previous
                            // arrangement put there.
                            var leftButtonUpDownCell = _layout[0, 3];
                            leftButtonUpDownCell.Element = _leftButtonUpDown;
                            leftButtonUpDownCell.RowSpan = 2;

                            _leftButton.Visible = true;
                            _layout.Columns[0].Visible = true;
                            var leftButtonDownCell = _layout[0, 0];
                            leftButtonDownCell.Element = _leftButton;
                            leftButtonDownCell.RowSpan = 2;
                        }

                        if (upDownButtonSettings.Alignment == UpDownButtonAlignment.UpLeftDownRight)
                        {
                            _upButton.Visible = true;
                            _layout.Columns[0].Visible = true;
                            var leftButtonUpDownCell = _layout[0, 0];
                            leftButtonUpDownCell.Element = _upButton;
                            leftButtonUpDownCell.RowSpan = 2;

                            _downButton.Visible = true;
                            _layout.Columns[3].Visible = true;
                            var leftButtonDownCell = _layout[0, 3];
                            leftButtonDownCell.Element = _downButton;
                            leftButtonDownCell.RowSpan = 2;
                        }

                        if (upDownButtonSettings.Alignment == UpDownButtonAlignment.LeftTopRightBottom)
                        {
                            _upDownButton.Visible = true;
                            _layout.Columns[3].Visible = true;
                            var leftButtonUpDownCell = _layout[0, 3];
                            leftButtonUpDownCell.Element = _upDownButton;
                            leftButtonUpDownCell.RowSpan = 2;
                        }
                    }
                    break;
                case "Enabled":
                    // Every spin button gets the same result, including hidden ones, so switching
                    // arrangement keeps the enabled state.
                    _leftButtonUpDown.Enabled = upDownButtonSettings.Enabled && _isEnabled;
                    _upButton.Enabled = upDownButtonSettings.Enabled && _isEnabled;
                    _upDownButton.Enabled = upDownButtonSettings.Enabled && _isEnabled;
                    _downButton.Enabled = upDownButtonSettings.Enabled && _isEnabled;
                    _leftButton.Enabled = upDownButtonSettings.Enabled && _isEnabled;
                    break;
                // Each icon setting updates the matching button in all three arrangements; a null
                // icon restores each button's constructor icon.
                case "DownIcon":
                    _downButton.SetIcon(upDownButtonSettings.DownIcon);
                    _leftButton.SetIcon(upDownButtonSettings.DownIcon);
                    _upDownButton.DownButton.SetIcon(upDownButtonSettings.DownIcon);
                    break;
                case "UpIcon":
                    _leftButtonUpDown.SetIcon(upDownButtonSettings.UpIcon);
                    _upButton.SetIcon(upDownButtonSettings.UpIcon);
                    _upDownButton.UpButton.SetIcon(upDownButtonSettings.UpIcon);
                    break;
            }
        }

        /// <summary>
        /// True when any up button of any arrangement is pressed, enabled and visible; hidden
        /// buttons do not count.
        /// </summary>
        private bool IsTopArrowButtonPressed()
        {
            return IsUpDownButtonPressed(_upDownButton.UpButton) || IsUpDownButtonPressed(_leftButtonUpDown) || IsUpDownButtonPressed(_upButton);
        }

        private bool IsBottomArrowButtonPressed()
        {
            return IsUpDownButtonPressed(_upDownButton.DownButton) || IsUpDownButtonPressed(_downButton) || IsUpDownButtonPressed(_leftButton);
        }

        private bool IsUpDownButtonPressed(InputButton button)
        {
            return button.IsPressed && button.IsEnabled && button.IsVisible;
        }

        /// <summary>
        /// Stops repetition and restores the 330 ms first interval and a zero count, so the next
        /// press starts slow again.
        /// </summary>
        internal void ResetTimerState()
        {
            _timer.Stop();
            _timer.Interval = SPIN_BUTTON_DEFAULT_INTERVAL;
            _timerCounter = 0;
        }
        #endregion Private Methods

        /// <summary>
        /// The step is +1 for up and -1 for down; every raise in this class passes false as the
        /// second argument.
        /// </summary>
        public event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;

        public event EventHandler ModalButtonClick;

        public event EventHandler CustomButtonClick;

        public event EventHandler DropDownButtonClick;

        /// <summary>
        /// Creates the style of a button and the styles of its states
        /// </summary>
        private void SetButtonStyles(ItemStyle itemStyle, InputButton uiElement, string name, Thickness border)
        {
            // Creates the base style only once, naming it and centering the content with a
            // DPI-scaled border. Later calls keep that border but refresh margins and corners.
            if (uiElement.Style == null)
            {
                uiElement.Style = new Style(uiElement)
                {
                    Name = name,
                    HorizontalAlignment = Alignment.Center,
                    VerticalAlignment = Alignment.Center,
                    Border = ScaleToDeviceDPI(border)
                };
            }
            uiElement.Style.Margins = itemStyle.Margins;
            uiElement.Style.Corners = itemStyle.Corners;

            // Five state styles are registered as the name plus Default, Hot, Pressed, HotPressed
            // and Disabled. Each copies the base border so every state keeps the same thickness,
            // and GetActualStyle looks them up by the same names.
            var defaultStyle = CreateStyle(name + "Default");
            itemStyle.Default.ApplyToStyle(defaultStyle);
            defaultStyle.Border = uiElement.Style.Border;

            var hotStyle = CreateStyle(name + "Hot");
            itemStyle.Hot.ApplyToStyle(hotStyle);
            hotStyle.Border = uiElement.Style.Border;

            var pressedStyle = CreateStyle(name + "Pressed");
            itemStyle.Pressed.ApplyToStyle(pressedStyle);
            pressedStyle.Border = uiElement.Style.Border;

            var hotPressedStyle = CreateStyle(name + "HotPressed");
            itemStyle.HotPressed.ApplyToStyle(hotPressedStyle);
            hotPressedStyle.Border = uiElement.Style.Border;

            var disabledStyle = CreateStyle(name + "Disabled");
            itemStyle.Disabled.ApplyToStyle(disabledStyle);
            disabledStyle.Border = uiElement.Style.Border;
        }

        /// <summary>
        /// Copies font, border and corners from the editor styles onto the view. It also sets the
        /// placeholder color and horizontal padding, registers state styles for all nine buttons
        /// and captures the underline style.
        /// </summary>
        public override void ApplyStyle(BaseStyle style)
        {
            base.ApplyStyle(style);
            var _inputStyle = style as InputEditorStyles;
            Style.Name = "InputEditor";
            Style.Font = _inputStyle.Font;
            Style.Border = _inputStyle.Border;
            Style.Corners = _inputStyle.Corners;

            var textBoxStyles = style as TextBoxStyles;

            if (_placeholderElement.Style == null)
            {
                _placeholderElement.Style = new Style()
                {
                    Name = "LabelElement"
                };
            }
            // The placeholder uses the disabled text color when the styles are TextBoxStyles and
            // set one, else the system gray text color. Top and bottom padding are zero.
            _placeholderElement.Style.ForeColor = textBoxStyles?.Disabled?.ForeColor ?? System.Drawing.SystemColors.GrayText;
            _placeholderElement.Style.Padding = new Thickness(_inputStyle.Padding.Left, 0, _inputStyle.Padding.Right, 0);

            if (EditorElement.Style == null)
            {
                EditorElement.Style = new Style()
                {
                    Name = "ContentElement"
                };
            }
            // Stacked spin buttons get a left border plus a bottom edge for up and a top edge for
            // down, in the left, top, right, bottom order seen in the placeholder padding.
            // Side-placed spin buttons get no border.
            SetButtonStyles(_inputStyle.Button, _upButton, "UpLeftButton", new Thickness(0));
            SetButtonStyles(_inputStyle.Button, _leftButtonUpDown, "UpRightButton", new Thickness(0));
            SetButtonStyles(_inputStyle.Button, _upDownButton.UpButton, "UpButton", new Thickness(1, 0, 0, 1));

            SetButtonStyles(_inputStyle.Button, _leftButton, "DownLeftButton", new Thickness(0));
            SetButtonStyles(_inputStyle.Button, _downButton, "DownRightButton", new Thickness(0));
            SetButtonStyles(_inputStyle.Button, _upDownButton.DownButton, "DownButton", new Thickness(1, 1, 0, 0));

            // The drop-down, modal and custom buttons carry a one-unit left border only.
            SetButtonStyles(_inputStyle.Button, _dropDownButton, "DropDownButton", new Thickness(1, 0, 0, 0));

            SetButtonStyles(_inputStyle.Button, _modalButton, "ModalButton", new Thickness(1, 0, 0, 0));

            SetButtonStyles(_inputStyle.Button, _customButton, "CustomButton", new Thickness(1, 0, 0, 0));

            _underlineStyle = _inputStyle.Underline;

            // Reserves the placeholder row until the next Layout decides its final state.
            if (FloatingPlaceHolderEnabled)
            {
                _isPlaceholderVisible = true;
            }
        }
        /// <summary>
        /// For any style name ending in Button, picks the state style in priority order: Disabled
        /// when the view or element is disabled, then HotPressed, Pressed, Hot, and Default. For
        /// example, an enabled, hovered and pressed UpButton resolves to UpButtonHotPressed. Other
        /// names go to the base lookup.
        /// </summary>
        protected override Style GetActualStyle(string name, Element targetElement)
        {
            if (name.EndsWith("Button"))
            {
                var style = GetStyle(name + "Default");

                if (!IsEnabled || !targetElement.IsEnabled)
                {
                    style = GetStyle(name + "Disabled");
                }
                else if (targetElement.IsHot && targetElement.IsPressed)
                {
                    style = GetStyle(name + "HotPressed");
                }
                else if (targetElement.IsPressed)
                {
                    style = GetStyle(name + "Pressed");
                }
                else if (targetElement.IsHot)
                {
                    style = GetStyle(name + "Hot");
                }
                return style;
            }

            return base.GetActualStyle(name, targetElement);
        }

        /// <summary>
        /// Write-only switch for row 0: true fixes its height to the font height, and false makes
        /// it auto-sized with zero height. It does nothing while the grid has no rows.
        /// </summary>
        private bool _isPlaceholderVisible
        {
            set
            {
                if (_layout.Rows.Count == 0)
                {
                    return;
                }
                if (value)
                {
                    _layout.Rows[0].AutoHeight = false;
                    _layout.Rows[0].Height = Style.Font.Height;
                }
                else
                {
                    _layout.Rows[0].AutoHeight = true;
                    _layout.Rows[0].Height = 0;
                }
            }
        }

        /// <summary>
        /// Refreshes a button's dynamic style from its current state style: back brush, fore color,
        /// border brush, and a border thickness forced to zero when the border color is
        /// transparent. Other names go to the base.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
        {
            if (ds.Name.EndsWith("Button"))
            {
                var style = GetActualStyle(ds.Name, targetElement);
                ds.BackBrushProvider = style.BackBrushProvider;
                ds.ForeColor = style.ForeColor;
                ds.Border = style.BorderColor == System.Drawing.Color.Transparent ? 0 : style.Border;
                ds.BorderBrush = style.BorderBrush;
                return true;
            }
            return base.UpdateStyle(ds, targetElement);
        }

        /// <inheritdoc/>
        public override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus changes the placeholder text and the focused underline, so the view repaints
            // and, with the floating placeholder on, is marked for layout again.
            Invalidate();
            if (FloatingPlaceHolderEnabled)
            {
                SetDirty();
            }
        }

        /// <inheritdoc/>
        public override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
            if (FloatingPlaceHolderEnabled)
            {
                SetDirty();
            }
        }

        /// <inheritdoc/>
        public override void Layout(Graphics g)
        {
            // When dirty, lays out the icon panel first so the icon column can take its measured
            // width.
            if (IsDirty)
            {
                IconPanel.Layout(g);
                _layout.Columns[1].Width = IconPanel.Width;
            }
            // Without the floating feature, or with no placeholder text, row 0 collapses and one
            // layout pass is enough.
            if (!FloatingPlaceHolderEnabled || string.IsNullOrEmpty(PlaceHolder))
            {
                _isPlaceholderVisible = _placeholderElement.Visible = false;
                base.Layout(g);
                return;
            }
            _isPlaceholderVisible = _placeholderElement.Visible = true;
            // The first pass, with the row reserved, gives the editor its real bounds. The
            // placeholder stays only if the editor height still fits the font height as inflated
            // by the editor style, and the second pass applies that result.
            base.Layout(g);
            bool botherTestingPlaceholder = _editorElement.Style.InflateHeight(Style.Font.Height) <= _editorElement.Bounds.Height;
            // The placeholder text shows only while the host is focused or its text is not blank;
            // otherwise the row can stay reserved but empty.
            bool alwaysHasContent = HostControl.Focused || !string.IsNullOrEmpty(HostControl.Text?.Trim());
            _isPlaceholderVisible = _placeholderElement.Visible = botherTestingPlaceholder;
            _placeholderElement.Text = alwaysHasContent ? PlaceHolder : null;
            base.Layout(g);
        }

        /// <summary>
        /// Rescale data for dpi change
        /// </summary>
        /// <param name="deviceDpiOld"></param>
        /// <param name="deviceDpiNew"></param>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            // Rescales base constants first, then recomputes button widths at the new DPI.
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateDropDownButton();
        }

        /// <inheritdoc />
        public override void Render(Graphics g, Rectangle r)
        {
            // Draws the underline on top of the base rendering.
            base.Render(g, r);
            if (_underlineStyle == null)
            {
                return;
            }
            if (SystemInformation.HighContrast)
            {
                // don't show the underline in high contrast mode to respect the users color choice
                return;
            }
            // State priority: Disabled; then Readonly when the host implements ITextBoxBase and is
            // read-only; then Focused when the view or host has focus; then Hot; else Default.
            var state = _underlineStyle.Default;
            if (!IsEnabled)
            {
                state = _underlineStyle.Disabled;
            }
            else 
            {
                var textBox = HostControl as ITextBoxBase;
                if (textBox != null && textBox.ReadOnly)
                {
                    state = _underlineStyle.Readonly;
                }
                else if (Focused || (HostControl != null && HostControl.Focused))
                {
                    state = _underlineStyle.Focused;
                }
                else if (IsHot)
                {
                    state = _underlineStyle.Hot;
                }
            }
            var scaledWidth = ScaleToDeviceDPI(state.Width);
            // A scaled width of zero or less means no underline for this state.
            if (scaledWidth <= 0)
            {
                return;
            }
            var color = state.Color;
            // if the underline style is configured to use transparent, don't paint
            if (color == Color.Transparent || color.A == 0)
            {
                return;
            }
            int indent = ScaleToDeviceDPI(state.Indent);
            // A strip along the bottom edge, indented on both sides. For a 200 by 30 view with
            // indent 4 and width 2, it sits at x 4, y 28, and is 192 wide and 2 high.
            var bottomRectangle = new Rectangle(indent, Height - scaledWidth, Width - (indent * 2), scaledWidth);
            // Drawing happens only when the clip rectangle holds the whole strip; a repaint
            // covering just part of it leaves the underline undrawn.
            if (!r.Contains(bottomRectangle)) //Don't repaint if not in visibility rect!
            {
                return;
            }
            using (var brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, bottomRectangle);
            }
        }

        /// <summary>
        /// Lists the visible accessible children, editor row first and then row 0, where the
        /// row-spanning icon, placeholder and button cells are placed. Children that are hidden or
        /// not accessible are left out.
        /// </summary>
        List<IAccessibleElement> IAccessibleElementsHolder.GetAccessibleElements()
        {
            var result = new List<IAccessibleElement>();
            var rowEditor = _layout.Rows[1];
            foreach (C1.Framework.Element child in rowEditor.Children)
            {
                var element = child as IAccessibleElement;
                if (element != null && child.Visible)
                {
                    result.Add(element);
                }
            }
            var rowButton = _layout.Rows[0];
            foreach (C1.Framework.Element child in rowButton.Children)
            {
                var element = child as IAccessibleElement;
                if (element != null && child.Visible)
                {
                    result.Add(element);
                }
            }

            return result;
        }

        /// <summary>
        /// Skips a null icon and an icon that IconElement cannot turn into an element.
        /// </summary>
        private void AddIconToIconPanel(C1Icon icon)
        {
            if (icon != null)
            {
                var iconElement = IconElement.CreateElement(icon);
                if (iconElement != null)
                {
                    IconPanel.Children.Add(iconElement);
                }
            }
        }
        #endregion Methods

        #region Up down button
        /// <summary>
        /// Button of the editor that reports mouse down and ignores double clicks
        /// </summary>
        internal class InputButton : LabeledButtonElement
        {
            /// <summary>
            /// Icon given at construction, which SetIcon restores when passed null; the
            /// parameterless constructor leaves it null.
            /// </summary>
            private readonly C1Icon _originalIcon;

            public InputButton() { }

            public InputButton(C1Icon icon) : this()
            {
                _originalIcon = icon;
                Children.Add(IconElement.CreateElement(icon));
            }

            /// <summary>
            /// Replaces the current icon. A null icon falls back to the constructor icon, and if
            /// that yields no element the button is left empty.
            /// </summary>
            public void SetIcon(C1Icon icon)
            {
                Children.Clear();
                icon ??= _originalIcon;
                var iconElement = IconElement.CreateElement(icon);
                if (iconElement != null)
                {
                    Children.Add(iconElement);
                }
            }

            /// <summary>
            /// Double clicks are swallowed and never reach the base button handling.
            /// </summary>
            public override void OnDoubleClick(EventArgs e) { }

            /// <summary>
            /// Runs the base handling first, then notifies the view so it can start the repeat
            /// timer.
            /// </summary>
            public override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                MouseDownHandler?.Invoke(this, e);
            }

            /// <summary>
            /// Public delegate field rather than an event; the view adds its mouse-down handlers
            /// here.
            /// </summary>
            public MouseEventHandler MouseDownHandler;
        }

        /// <summary>
        /// Stacked up/down pair used by the LeftTopRightBottom arrangement: one column, with the up
        /// button in row 0 and the down button in row 1.
        /// </summary>
        internal class SpinButtonPanel : GridPanel
        {
            private readonly InputButton _buttonUp;
            private readonly InputButton _buttonDown;

            public SpinButtonPanel(C1Icon upIcon, C1Icon downIcon)
            {
                _buttonUp = new InputButton(upIcon) { Caption = "Up button" };
                _buttonDown = new InputButton(downIcon) { Caption = "Down button" };

                Columns.Add();

                Rows.Add();
                Rows.Add();

                this[0, 0].Element = UpButton;
                this[1, 0].Element = DownButton;
            }

            public InputButton UpButton => _buttonUp;

            public InputButton DownButton => _buttonDown;
        }

        #endregion Up down button
    }
    #endregion Original InputEditorViewBase
}
