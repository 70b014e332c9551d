/*
 * Implements a designer toolbar strip that switches between the designer, script and preview tabs,
 * toggles dimension lines, grid mode, snapping and mouse mode, and drives zoom through a slider.
 * Button clicks go through ExecuteAction, and button states come back through QueryActionChecked
 * and QueryActionValue. Both prefer an IReportDesignerImpl service from the designer host and fall
 * back to a ReportDesigner's command processor. Which toolbar parts are shown follows the
 * Designer.ToolPanel flags. The constructor records the design-time Left positions of the
 * switchable controls, so each visibility update can restore that layout before shifting controls
 * left to close gaps. A ColorsChanged callback rebuilds icons against the current background and
 * repaints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using static System.Math;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal partial class CustomLayoutContainer : CustomLayoutPanel, IObservableColorableControl, IColorableControl, IIconicControl
    {
        #region fields

        /// <summary>
        /// Resolves the Designer (IARDesignerService) and IReportDesignerImpl services lazily; the
        /// first of these is unsubscribed from again on dispose.
        /// </summary>
        private readonly IDesignerHost _designerHost;

        /// <summary>
        /// Owns the current tab; the tab buttons write SelectedDesignerTab and then read it back to
        /// set their Checked states.
        /// </summary>
        private readonly DesignerTabController _designerTabController;

        /// <summary>
        /// Used only through CommandProcessor, and only when it is a ReportDesigner; the
        /// two-argument constructor leaves it null.
        /// </summary>
        private readonly object _reportDesigner;

        /// <summary>
        /// Each of the preview button and its separator has two positions: Right is the design-time
        /// spot, and Left is shifted by the code button's width plus the separator's width, for
        /// when the script button is hidden.
        /// </summary>
        private readonly Point _previewButtonLeftLocation;
        private readonly Point _previewButtonRightLocation;
        private readonly Point _scriptPreviewSeparationPanelLeftLocation;
        private readonly Point _scriptPreviewSeparationPanelRightLocation;

        /// <summary>
        /// Cached by the Designer property; stays null until the host returns a Designer.
        /// </summary>
        private Designer _designer;
        private IReportDesignerImpl _reportDesignerImpl;

        /// <summary>
        /// Order matters: ShiftSwitchControls treats index 0 (dimension lines), 1 (grid group), 2
        /// (snap group) and 3 (mouse group) as a left-to-right row.
        /// </summary>
        private readonly Control[] _switchControls;
        /// <summary>
        /// Filled once by SaveControlSettings; a second Add with the same key would throw, and
        /// RestoreControlSettings throws if a key is missing.
        /// </summary>
        private readonly Dictionary<string, int> _switchControlsSettings = new Dictionary<string, int>();

        #endregion

        #region ctor

        /// <summary>
        /// With no report designer, CommandProcessor is null, so actions and states go only through
        /// IReportDesignerImpl.
        /// </summary>
        public CustomLayoutContainer(DesignerTabController designerTabController, IDesignerHost designerHost) : this(designerTabController, designerHost, null)
        {
            
        }

        public CustomLayoutContainer(DesignerTabController designerTabController, IDesignerHost designerHost, object reportDesigner)
        {
            _designerHost = designerHost;
            _designerTabController = designerTabController;
            _reportDesigner = reportDesigner;
            // Selecting index 0 happens only when the controller has panels.
            if (_designerTabController.Panels.Count > 0)
            {
                _designerTabController.SelectedIndex = 0;
            }
            // Must run before any line below that reads control locations, widths or Left values.
            InitializeComponent();
            // A theme change re-inverts the icons against the new BackColor and repaints.
            ColorsChanged += () => { UpdateIcons(); Refresh(); };
            // For example, with the preview button at X=160, a code button width of 70 and a
            // separator width of 2, the left location is X=88.
            _previewButtonLeftLocation =
                new Point(_previewButton.Location.X - _codeButton.Width - _scriptPreviewSeparationPanel.Width,
                    _previewButton.Location.Y);
            _previewButtonRightLocation = new Point(_previewButton.Location.X, _previewButton.Location.Y);
            _scriptPreviewSeparationPanelLeftLocation =
                new Point(
                    _scriptPreviewSeparationPanel.Location.X - _codeButton.Width - _scriptPreviewSeparationPanel.Width,
                    _scriptPreviewSeparationPanel.Location.Y);
            _scriptPreviewSeparationPanelRightLocation = new Point(_scriptPreviewSeparationPanel.Location.X,
                _scriptPreviewSeparationPanel.Location.Y);
            // Syncs the tab buttons with whatever tab the controller already has selected.
            UpdateReportTabButtonsStates();
            FillAnchorGroupsAndPriorities();

            // Built after InitializeComponent so it holds the created controls; the index order is
            // used by ShiftSwitchControls.
            _switchControls = new Control[]
                {_showDimensionLinesButton, _gridModeButtonsGroup, _snapModeButtonsGroup, _mouseModeButtonGroup};

            // Must come before UpdateControlsVisibility, which restores from these saved values
            // through ResetControls.
            SaveControlSettings();
            UpdateControlsVisibility();
            // Subscribed only when the Designer service resolves; later ToolPanel changes re-run
            // the visibility and layout update.
            if (Designer != null) Designer.ToolPanelChanged += DesignerOnToolPanelChanged;
        }

        #endregion

        #region IObservableColorableControl Implementation

        /// <summary>
        /// Exposes one colorable element, this panel's background, which is applied by setting
        /// BackColor.
        /// </summary>
        public IEnumerable<ColorableElement> GetElements()
        {
            return new[]
            {
                new ColorableElement()
                {
                    ControlType = ControlType.DesignerPanel,
                    ElementType = ElementType.Background,
                    ApplyColor = color => { BackColor = color; },
                },
            };
        }

        /// <summary>
        /// These are the children that theming descends into; the group panels and separators are
        /// not listed, so they get no colors of their own.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            return new IColorableControl[]
            {
                _previewButton,
                _codeButton,
                _designerButton,
                _showDimensionLinesButton,
                _emptyButton,
                _linesButton,
                _dotsButton,
                _snapToGridButton,
                _snapToLinesButton,
                _panModeButton,
                _selectModeButton,
                _zoomSlider,
            };
        }

        public Action<IColorableControl> ReApplyColors { get; set; }
        public Action ColorsChanged { get; set; }
        #endregion

        #region Icon and control visibility

        /// <summary>
        /// Assigned from outside; while it is null, UpdateIcons does nothing and the buttons keep
        /// their design-time images.
        /// </summary>
        public Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }

        /// <summary>
        /// Each icon is rebuilt from its resource bitmap, not from the button's current Image, so
        /// inversion does not compound over repeated color changes.
        /// </summary>
        private void UpdateIcons()
        {
            if (InvertIcon == null) return;

            var setIcon = new Action<ButtonBase, Bitmap>((button, image) =>
            {
                if (button != null)
                    button.Image = InvertIcon(image, BackColor);
            });

            setIcon(_codeButton, Resources.Images.CmdCodeTab);
            setIcon(_designerButton, Resources.Images.CmdDesignerTab);

            setIcon(_dotsButton, CommonResources.GridDotIcon);

            setIcon(_emptyButton, CommonResources.GridEmptyIcon);
            setIcon(_linesButton, CommonResources.GridLinesIcon);
            setIcon(_previewButton, Resources.Images.CmdPreviewTab);

            setIcon(_snapToGridButton, CommonResources.SnapToGrid);
            setIcon(_snapToLinesButton, CommonResources.SnapToLines);
        }

        /// <summary>
        /// The snap group stores both Left and Width, because UpdateControlLocations shrinks its
        /// width when a snap button is turned off.
        /// </summary>
        private void SaveControlSettings()
        {
            _switchControlsSettings.Add("_showDimensionLinesButton", _showDimensionLinesButton.Left);
            _switchControlsSettings.Add("_gridModeButtonsGroup", _gridModeButtonsGroup.Left);
            _switchControlsSettings.Add("_snapModeButtonsGroup.Left", _snapModeButtonsGroup.Left);
            _switchControlsSettings.Add("_snapModeButtonsGroup.Width", _snapModeButtonsGroup.Width);
            _switchControlsSettings.Add("_snapToGridButton", _snapToGridButton.Left);
            _switchControlsSettings.Add("_snapToLinesButton", _snapToLinesButton.Left);
            _switchControlsSettings.Add("_mouseModeButtonGroup", _mouseModeButtonGroup.Left);
        }

        /// <summary>
        /// Undoes the shifts and shrinking done by UpdateControlLocations, putting every switchable
        /// control back at its recorded position.
        /// </summary>
        private void RestoreControlSettings()
        {
            _showDimensionLinesButton.Left = _switchControlsSettings["_showDimensionLinesButton"];
            _gridModeButtonsGroup.Left = _switchControlsSettings["_gridModeButtonsGroup"];
            _snapModeButtonsGroup.Left = _switchControlsSettings["_snapModeButtonsGroup.Left"];
            _snapModeButtonsGroup.Width = _switchControlsSettings["_snapModeButtonsGroup.Width"];
            _snapToGridButton.Left = _switchControlsSettings["_snapToGridButton"];
            _snapToLinesButton.Left = _switchControlsSettings["_snapToLinesButton"];
            _mouseModeButtonGroup.Left = _switchControlsSettings["_mouseModeButtonGroup"];
        }

        /// <summary>
        /// Handler for Designer.ToolPanelChanged; it recomputes which toolbar parts are shown and
        /// where they sit.
        /// </summary>
        private void DesignerOnToolPanelChanged(object sender, EventArgs eventArgs)
        {
            UpdateControlsVisibility();
        }

        #endregion

        /// <summary>
        /// Because of the ??, a null lookup is not cached, so the host is queried again on every
        /// access until a Designer is found.
        /// </summary>
        private Designer Designer
        {
            get { return _designer ?? (_designer = (_designerHost.GetService(typeof(IARDesignerService) as Type)) as Designer); }
        }

        /// <summary>
        /// The separator between the designer and script buttons is shown or hidden together with
        /// the designer button.
        /// </summary>
        public bool DesignerTabButtonVisible
        {
            get
            {
                return _designerButton.Visible;
            }
            set
            {
                _designerScriptSeparationPanel.Visible = value;
                _designerButton.Visible = value;
            }
        }

        /// <summary>
        /// Acts only on an actual change. It moves the preview button and its separator between the
        /// precomputed positions so no gap is left where the code button was, and it batches the
        /// moves inside SuspendLayout/ResumeLayout(false).
        /// </summary>
        public bool ScriptTabButtonVisible
        {
            get
            {
                return _codeButton.Visible;
            }
            set
            {
                if (value != _codeButton.Visible)
                {
                    SuspendLayout();
                    _designerScriptSeparationPanel.Visible = value;
                    _codeButton.Visible = value;
                    _previewButton.Location = value ? _previewButtonRightLocation : _previewButtonLeftLocation;
                    _scriptPreviewSeparationPanel.Location = value ? _scriptPreviewSeparationPanelRightLocation : _scriptPreviewSeparationPanelLeftLocation;
                    ResumeLayout(false);
                }
            }
        }

        /// <summary>
        /// The separator before the preview button is shown or hidden together with it.
        /// </summary>
        public bool PreviewTabButtonVisible
        {
            get
            {
                return _previewButton.Visible;
            }
            set
            {
                _scriptPreviewSeparationPanel.Visible = value;
                _previewButton.Visible = value;
            }
        }

        /// <summary>
        /// Takes a scale factor and stores it as a percentage: 1.25 becomes 125, and 0.333 becomes
        /// 33.3, rounded to 33.
        /// </summary>
        internal void UpdateZoomSliderValue(float value)
        {
            if (_zoomSlider == null)
                return;

            _zoomSlider.Value = (int) Round(value*100f);
        }

        /// <summary>
        /// Re-reads every toggle and tab state from the designer, for use after the state has
        /// changed elsewhere.
        /// </summary>
        internal void UpdateButtonStates()
        {
            UpdateDimensionLinesButtonsState();
            UpdateReportTabButtonsStates();
            UpdateGridModeButtonsState();
            UpdateSnapToGridButtonsStates();
            UpdateMouseModeButtonsStates();
        }

        /// <summary>
        /// The tab buttons are left out, so switching tabs stays possible while the editing tools
        /// are disabled.
        /// </summary>
        internal void SetEnabled(bool isEnabled)
        {
            _zoomSlider.Enabled = isEnabled;
            _gridModeButtonsGroup.Enabled = isEnabled;
            _showDimensionLinesButton.Enabled = isEnabled;
            _snapModeButtonsGroup.Enabled = isEnabled;
            _mouseModeButtonGroup.Enabled = isEnabled;
        }

        internal ZoomSlider ZoomSlider
        {
            get { return _zoomSlider; }
        }

        /// <summary>
        /// The three collections are cleared first so they are rebuilt from scratch; the zoom
        /// slider alone anchors right and the other five anchor left.
        /// </summary>
        private void FillAnchorGroupsAndPriorities()
        {
            Priorities.Clear();
            RightAnchorGroup.Clear();
            LeftAnchorGroup.Clear();
            Priorities.Add(_reportTabButtonsGroup, 0);
            Priorities.Add(_showDimensionLinesButton, 2);
            Priorities.Add(_gridModeButtonsGroup, 2);
            Priorities.Add(_snapModeButtonsGroup, 2);
            Priorities.Add(_mouseModeButtonGroup, 2);
            Priorities.Add(_zoomSlider, 1);
            RightAnchorGroup.AddRange(new Control[] {_zoomSlider});
            LeftAnchorGroup.AddRange(new Control[]
                {
                    _reportTabButtonsGroup,
                    _showDimensionLinesButton,
                    _gridModeButtonsGroup,
                    _snapModeButtonsGroup,
                    _mouseModeButtonGroup
                });
        }

        /// <summary>
        /// Shows everything again and restores the saved positions, so each update starts from the
        /// design-time layout instead of shifting already shifted controls.
        /// </summary>
        private void ResetControls()
        {
            _showDimensionLinesButton.Visible = true;
            _gridModeButtonsGroup.Visible = true;
            _snapToGridButton.Visible = true;
            _snapToLinesButton.Visible = true;
            _mouseModeButtonGroup.Visible = true;
            _zoomSlider.Visible = true;
            RestoreControlSettings();
        }

        /// <summary>
        /// Order: reset to the full layout, then close the gaps with UpdateControlLocations, then
        /// hide each part whose ToolPanel flag is off. Without a Designer nothing changes.
        /// </summary>
        private void UpdateControlsVisibility()
        {
            if (Designer != null)
            {
                var toolPanelButtons = Designer.ToolPanel;
                ResetControls();
                UpdateControlLocations();
                if ((toolPanelButtons & ToolPanelButton.DimensionLines) == 0) _showDimensionLinesButton.Visible = false;
                if ((toolPanelButtons & ToolPanelButton.GridMode) == 0) _gridModeButtonsGroup.Visible = false;
                if ((toolPanelButtons & ToolPanelButton.SnapGrid) == 0) _snapToGridButton.Visible = false;
                if ((toolPanelButtons & ToolPanelButton.SnapLines) == 0) _snapToLinesButton.Visible = false;
                if ((toolPanelButtons & ToolPanelButton.MouseMode) == 0) _mouseModeButtonGroup.Visible = false;
                if ((toolPanelButtons & ToolPanelButton.ZoomSlider) == 0) _zoomSlider.Visible = false;
            }
        }

        /// <summary>
        /// Returns false only for the six controls whose ToolPanel flag is off; any other control,
        /// or a missing Designer, gives true.
        /// </summary>
        protected override bool CanChangeVisibility(Control c)
        {
            if (Designer == null) return true;
            ToolPanelButton toolPanelButtons = Designer.ToolPanel;
            bool isVisible = !(((c == _showDimensionLinesButton) && ((toolPanelButtons & ToolPanelButton.DimensionLines) == 0))
                               || ((c == _gridModeButtonsGroup) && ((toolPanelButtons & ToolPanelButton.GridMode) == 0))
                               || ((c == _snapToGridButton) && ((toolPanelButtons & ToolPanelButton.SnapGrid) == 0))
                               || ((c == _snapToLinesButton) && ((toolPanelButtons & ToolPanelButton.SnapLines) == 0))
                               || ((c == _mouseModeButtonGroup) && ((toolPanelButtons & ToolPanelButton.MouseMode) == 0))
                               || ((c == _zoomSlider) && ((toolPanelButtons & ToolPanelButton.ZoomSlider) == 0)));
            return isVisible;
        }

        /// <summary>
        /// Example: with dimension lines at Left 250 and the grid group at 280,
        /// ShiftSwitchControls(0) moves the grid, snap and mouse groups 30 left. If grid mode is
        /// also off, ShiftSwitchControls(1) still measures the original gap, because both the grid
        /// and snap groups have already moved by 30.
        /// </summary>
        private void UpdateControlLocations()
        {
            if (Designer != null)
            {
                ToolPanelButton toolPanelButtons = Designer.ToolPanel;
                if ((toolPanelButtons & ToolPanelButton.DimensionLines) == 0) ShiftSwitchControls(0);
                if ((toolPanelButtons & ToolPanelButton.GridMode) == 0) ShiftSwitchControls(1);
                // With snap lines off, the grid-snap button moves onto the lines button's slot.
                // For example, lines at 0 and grid at 24 give a shift of 24, and the group narrows
                // and the mouse group moves left by the same amount.
                if ((toolPanelButtons & ToolPanelButton.SnapLines) == 0)
                {
                    var shiftLength = _snapToGridButton.Left - _snapToLinesButton.Left;
                    _snapToGridButton.Left -= shiftLength;
                    _snapModeButtonsGroup.Width -= shiftLength;
                    _mouseModeButtonGroup.Left -= shiftLength;
                }
                // With grid snapping off, the group narrows by the grid button's width; if both
                // snap flags are off, the two reductions add up.
                if ((toolPanelButtons & ToolPanelButton.SnapGrid) == 0)
                {
                    var shiftLength = _snapToGridButton.Width;
                    _snapModeButtonsGroup.Width -= shiftLength;
                    _mouseModeButtonGroup.Left -= shiftLength;
                }
            }
        }

        /// <summary>
        /// Moves every control after startIndex left by the gap between startIndex and the next
        /// control; it is called here with 0 and 1.
        /// </summary>
        private void ShiftSwitchControls(int startIndex)
        {
            if ((startIndex < 0) || (startIndex > (_switchControls.Length - 1)))
                return;

            var shiftLength = _switchControls[startIndex + 1].Left - _switchControls[startIndex].Left;
            for (var i = startIndex + 1; i < _switchControls.Length; ++i)
            {
                _switchControls[i].Left -= shiftLength;
            }
        }

        /// <summary>
        /// The slider holds a percentage, so dividing by 100 gives the scale factor that is passed
        /// to ZoomValues.FloatToPercent.
        /// </summary>
        private void ZoomSliderOnValueChanged(object sender, EventArgs eventArgs)
        {
            ExecuteAction(DesignerAction.ZoomValue, ZoomValues.FloatToPercent(_zoomSlider.Value / 100f));
        }

        private void ShowDimensionLinesButtonOnClick(object sender, EventArgs eventArgs)
        {
            ExecuteAction(DesignerAction.ToggleDimensionLines);
        }

        /// <summary>
        /// Keeps the zoom slider flush with the right edge before the base class handles the new
        /// size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            _zoomSlider.Left = Size.Width - _zoomSlider.Width;
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// The state is re-queried after the action rather than flipped locally, so the button
        /// shows the designer's actual setting.
        /// </summary>
        private void SnapToGridButtonClick(object sender, EventArgs e)
        {
            ExecuteAction(DesignerAction.ToggleSnapToGrid);
            UpdateSnapToGridButtonsStates();
        }

        private void SnapToLinesButtonClick(object sender, EventArgs e)
        {
            ExecuteAction(DesignerAction.ToggleSnapToLines);
            UpdateSnapToGridButtonsStates();
        }

        private void UpdateDimensionLinesButtonsState()
        {
            QueryActionChecked(_showDimensionLinesButton, DesignerAction.ToggleDimensionLines);
        }

        private void UpdateSnapToGridButtonsStates()
        {
            QueryActionChecked(_snapToGridButton, DesignerAction.ToggleSnapToGrid);
            QueryActionChecked(_snapToLinesButton, DesignerAction.ToggleSnapToLines);
        }

        /// <summary>
        /// Sets the grid mode first and then makes sure the grid is visible, so picking Dots on a
        /// hidden grid also shows it.
        /// </summary>
        private void DotsButtonClicked(object sender, EventArgs e)
        {
            ExecuteAction(DesignerAction.GridMode, GridMode.Dots);
            ToggleViewGrid();
        }

        private void LinesButtonClicked(object sender, EventArgs e)
        {
            ExecuteAction(DesignerAction.GridMode, GridMode.Lines);
            ToggleViewGrid();
        }

        /// <summary>
        /// If the grid is shown, toggling it hides it. Otherwise the states are only re-synced,
        /// which re-checks the empty button after its own check-box click.
        /// </summary>
        private void EmptyButtonClicked(object sender, EventArgs e)
        {
            var viewGridChecked = QueryActionChecked(DesignerAction.ToggleViewGrid);
            if (viewGridChecked != null && (bool)viewGridChecked)
            {
                ExecuteAction(DesignerAction.ToggleViewGrid);
            }
            else
            {
                UpdateGridModeButtonsState();
            }
        }

        /// <summary>
        /// Turns the grid on only when it is known to be off; an unknown state (null) leaves it
        /// alone, and the buttons are always re-synced.
        /// </summary>
        private void ToggleViewGrid()
        {
            var viewGridChecked = QueryActionChecked(DesignerAction.ToggleViewGrid);
            if (viewGridChecked != null && !(bool)viewGridChecked)
            {
                ExecuteAction(DesignerAction.ToggleViewGrid);
            }
            UpdateGridModeButtonsState();
        }

        /// <summary>
        /// Defaults to grid hidden and Dots when no state is available. If the grid is shown with a
        /// mode other than Dots or Lines, no button is changed.
        /// </summary>
        private void UpdateGridModeButtonsState()
        {
            var viewGridChecked = false;
            var gridMode = GridMode.Dots;
            var qacRes = QueryActionChecked(DesignerAction.ToggleViewGrid);
            if (qacRes.HasValue)
            {
                viewGridChecked = (bool)qacRes;
            }
            var qavRes = QueryActionValue(DesignerAction.GridMode);
            if (qavRes != null)
            {
                gridMode = (GridMode)qavRes;
            }
            if (viewGridChecked)
            {
                switch (gridMode)
                {
                    case GridMode.Dots:
                        {
                            _emptyButton.Checked = false;
                            _dotsButton.Checked = true;
                            _linesButton.Checked = false;
                            break;
                        }
                    case GridMode.Lines:
                        {
                            _emptyButton.Checked = false;
                            _dotsButton.Checked = false;
                            _linesButton.Checked = true;
                            break;
                        }
                }
            }
            else
            {
                _emptyButton.Checked = true;
                _dotsButton.Checked = false;
                _linesButton.Checked = false;
            }
        }

        #region ReportTabButtons

        /// <summary>
        /// Each tab button writes the tab to the controller and then re-derives all three Checked
        /// states, so exactly the selected tab's button stays checked.
        /// </summary>
        private void DesignerButtonClick(object sender, EventArgs e)
        {
            _designerTabController.SelectedDesignerTab = DesignerTab.Designer;
            UpdateReportTabButtonsStates();
        }

        private void CodeButtonClick(object sender, EventArgs e)
        {
            _designerTabController.SelectedDesignerTab = DesignerTab.Script;
            UpdateReportTabButtonsStates();
        }

        private void PreviewButtonClick(object sender, EventArgs e)
        {
            _designerTabController.SelectedDesignerTab = DesignerTab.Preview;
            UpdateReportTabButtonsStates();
        }

        private void UpdateReportTabButtonsStates()
        {
            _designerButton.Checked = (_designerTabController.SelectedDesignerTab == DesignerTab.Designer);
            _codeButton.Checked = (_designerTabController.SelectedDesignerTab == DesignerTab.Script);
            _previewButton.Checked = (_designerTabController.SelectedDesignerTab == DesignerTab.Preview);
        }

        #endregion

        #region MouseModeButtons

        /// <summary>
        /// Like the other toggles, the mode is set through the action route and then both
        /// mouse-mode buttons are re-read.
        /// </summary>
        private void SelectModeButtonClick(object sender, EventArgs e)
        {
            ExecuteAction(DesignerAction.MouseModeSelect);
            UpdateMouseModeButtonsStates();
        }

        private void PanModeButtonClick(object sender, EventArgs e)
        {
            ExecuteAction(DesignerAction.MouseModePan);
            UpdateMouseModeButtonsStates();
        }

        private void UpdateMouseModeButtonsStates()
        {
            QueryActionChecked(_selectModeButton, DesignerAction.MouseModeSelect);
            QueryActionChecked(_panModeButton, DesignerAction.MouseModePan);
        }

        #endregion

        /// <summary>
        /// A null lookup is not cached, so the host is asked again on each access while the service
        /// is missing.
        /// </summary>
        private IReportDesignerImpl ReportDesignerImpl
        {
            get
            {
                if (_reportDesignerImpl == null && _designerHost != null)
                {
                    _reportDesignerImpl = _designerHost.GetService(typeof(IReportDesignerImpl)) as IReportDesignerImpl;
                }
                return _reportDesignerImpl;
            }
        }

        /// <summary>
        /// Null when no report designer was given or it is not a ReportDesigner.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get
            {
                var reportDesigner = _reportDesigner as ReportDesigner;
                return reportDesigner != null ? reportDesigner.CommandProcessor : null;
            }
        }

        /// <summary>
        /// IReportDesignerImpl takes priority. Otherwise the action is mapped through Designer.Map
        /// and sent with its value wrapped in a one-element array. With neither route, nothing
        /// happens.
        /// </summary>
        private void ExecuteAction(DesignerAction action, object value = null)
        {
            if (ReportDesignerImpl != null)
            {
                ReportDesignerImpl.ExecuteAction(action, value);
            }
            else if (CommandProcessor != null)
            {
                CommandProcessor.ProcessMenuCommand(Designer.Map(action), new[] { value });
            }
        }

        /// <summary>
        /// Null means unknown: either there is no route, or the command state value is not a bool.
        /// </summary>
        private bool? QueryActionChecked(DesignerAction action)
        {
            if (ReportDesignerImpl != null)
            {
                return ReportDesignerImpl.QueryActionChecked(action);
            }
            else if (CommandProcessor != null)
            {
                var value = CommandProcessor.GetCommandState(Designer.Map(action)).Value;
                if (value is bool) return (bool)value;
            }
            return null;
        }

        /// <summary>
        /// Unlike the overload above, both branches can run, so a bool from the command processor
        /// overrides the service's answer; with no answer the button keeps its state.
        /// </summary>
        private void QueryActionChecked(FlatButton button, DesignerAction action)
        {
            if (ReportDesignerImpl != null)
            {
                button.Checked = ReportDesignerImpl.QueryActionChecked(action);
            }
            if (CommandProcessor != null)
            {
                var value = CommandProcessor.GetCommandState(Designer.Map(action)).Value;
                if (value is bool) button.Checked = (bool)value;
            }
        }

        /// <summary>
        /// Returns the raw command state value; UpdateGridModeButtonsState casts it to GridMode.
        /// </summary>
        private object QueryActionValue(DesignerAction action)
        {
            if (ReportDesignerImpl != null)
            {
                return ReportDesignerImpl.QueryActionValue(action);
            }

            if (CommandProcessor != null)
            {
                return CommandProcessor.GetCommandState(Designer.Map(action)).Value;
            }
            return null;
        }
    }
}
