/*
 * Hosts a name box in the left panel of a split container and, in the right panel, a bordered
 * strip of cancel, confirm and insert-function buttons followed by an edit panel that holds the
 * formula text box and an expand chevron. The constructor measures one text line at the current
 * DPI to size every part. UpdateLayout and ComputeHeight recompute the bar height from the line
 * height, the padding and the expanded state. AttachSpread wires the text box, name box, tooltips
 * and edit-mode events to a RalraNo, and those events, RefreshButtonStates and the text box focus
 * handlers together decide which buttons are enabled. Mouse-down remembers the focused control so
 * mouse-up can hand focus back, and both the bar and its buttons swallow mouse messages while the
 * root workbook reports a modeless form showing.
 */
using System.ComponentModel;
using FarPoint.Win.Spread;

using FarPoint.Win.Spread.Dialogs;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Layout;
using System.Diagnostics.CodeAnalysis;
using FarPoint.Win.DPISupporting;

using System.Windows.Forms.VisualStyles;
using System.ComponentModel.Design;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// FormulaBar.
    /// </summary>
    [System.ComponentModel.DesignerCategory("code")]
    internal sealed class FormulaBar : SplitContainer
    {
        /// <summary>
        /// Gap used to place the name box and button strip, and the base of the vertical padding in
        /// ComputeHeight, where it is multiplied by _scale.
        /// </summary>
        private const int Spacing = 4;
        /// <summary>
        /// Lower bound for the padding around the text, so the edit panel is never exactly as tall
        /// as one line.
        /// </summary>
        private const int MinPadding = 2;
        /// <summary>
        /// Width of the name box; it also sets SplitterDistance (100 + 12 - 4 = 108).
        /// </summary>
        private const int NameBoxWidth = 100;
        private FormulaTextBox _formulaTextBox;
        private NameBox _nameBox;
        /// <summary>
        /// Preferred height of one line of the formula text box, measured in the constructor and
        /// again on a parent font change; ComputeHeight multiplies it by the visible line count.
        /// </summary>
        private int _lineHeight;
        private RalraNo _spread;
        private FormulaBarButton _cancelButton;
        private FormulaBarButton _confirmButton;
        private FormulaBarButton _functionButton;
        private FormulaBarButton _expandButton;
        /// <summary>
        /// When true, ComputeHeight sizes the text area for _expandedLines lines instead of one; it
        /// is toggled by the chevron and set by LineCount and ComputeHeight.
        /// </summary>
        private bool _expanded;
        /// <summary>
        /// Line count used while expanded; it is kept while collapsed so expanding again restores
        /// it.
        /// </summary>
        private int _expandedLines;
        /// <summary>
        /// Vertical factor from the last ScaleControl call; it scales the Spacing padding in
        /// ComputeHeight.
        /// </summary>
        private float _scale = 1;
        /// <summary>
        /// Innermost focused control found in OnMouseDown; OnMouseUp refocuses it and clears the
        /// field.
        /// </summary>
        private Control _previousFocus;
        private RibbonBar _ribbonBar;

        public FormulaBar(RibbonBar ribbonbar)
        {
            _ribbonBar = ribbonbar;
            _expandedLines = 3;
            Width = 815;
            Dock = DockStyle.Top;
            var dpiScale = DPIUtils.ScaleFactor;

            _formulaTextBox = new FormulaTextBox();
            // One character is needed so GetPreferredSize reports the height of a single line; the
            // text is cleared again after measuring.
            _formulaTextBox.Text = "a"; // for calc height
            _formulaTextBox.ScrollBars = RichTextBoxScrollBars.None;
            _nameBox = new NameBox();

            _formulaTextBox.BorderStyle = BorderStyle.None;

            _formulaTextBox.LanguageOption |= RichTextBoxLanguageOptions.UIFonts;

            var textHeight = this._formulaTextBox.GetPreferredSize(Size.Empty).Height;
            // Measured height converted to unscaled units, rounded up; for example 30 pixels at
            // scale 1.5 gives 20.
            var proportionate = (int)Math.Ceiling(textHeight / dpiScale);
            this._formulaTextBox.Clear();

            var nameboxHeight = this._nameBox.GetPreferredSize(Size.Empty).Height;
            var npetiteNamebox = (int)Math.Ceiling(nameboxHeight / dpiScale);
            _nameBox.Size = new Size(NameBoxWidth, npetiteNamebox);
            // The line height is kept as measured, while the control sizes below use the unscaled
            // values.
            this._lineHeight = textHeight;
            // Height of the edit panel: the larger of the text plus MinPadding and the name box;
            // for a text height of 20 and a name box height of 23 this gives max(22, 23) = 23, so
            // the bar is 31 high.
            var n = Math.Max(proportionate + MinPadding, npetiteNamebox);

            var formulaHeight = n + 8;
            // Keeps the name box side at a fixed width when the bar is resized, so extra width
            // goes to the formula side.
            this.FixedPanel = FixedPanel.Panel1;
            Height = formulaHeight;


            Panel1.Controls.Add(_nameBox); // Namebox - panel1

            SplitterDistance = NameBoxWidth + 12 - Spacing;

            _nameBox.Location = new Point(Spacing, Spacing);
            // Anchored on every side so the name box stretches with Panel1 when the splitter
            // moves.
            _nameBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // Grows and shrinks to fit the three buttons; its right edge later positions the edit
            // panel.
            var panel = new Panel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                BackColor = SystemColors.Window,
                BorderStyle = BorderStyle.FixedSingle,
            };

            // Passing false makes cancel and confirm non-selectable, so clicking them does not
            // take focus from the text being edited; the function button uses the default and can
            // take focus.
            var cancelButton = new FormulaBarButton(this, false);
            cancelButton.Image = GetImage("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.FormulaBar.Cancel.ico");

            var confirmButton = new FormulaBarButton(this, false);
            confirmButton.Image = GetImage("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.FormulaBar.Confirm.ico");

            var function = new FormulaBarButton(this);
            function.Image = GetImage("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.FormulaBar.Function.ico");

            this._cancelButton = cancelButton;
            this._confirmButton = confirmButton;
            this._functionButton = function;

            // Buttons are as wide as the measured name box height and two pixels shorter, which
            // fits them inside the bordered panel.
            cancelButton.Size = confirmButton.Size = function.Size = new Size(nameboxHeight, nameboxHeight - 2);
            cancelButton.FlatStyle = confirmButton.FlatStyle = function.FlatStyle = FlatStyle.Flat;

            confirmButton.FlatAppearance.BorderSize = function.FlatAppearance.BorderSize = cancelButton.FlatAppearance.BorderSize = 0;

            // Cancel and confirm start disabled; OnSpreadEditModeOn or a focused formula on a
            // chart enables them.
            cancelButton.Enabled = confirmButton.Enabled = false;

            confirmButton.Margin = function.Margin = cancelButton.Margin = Padding.Empty;

            // Buttons are placed side by side: cancel at 0, confirm at one button width, function
            // at two.
            confirmButton.Left = nameboxHeight;
            function.Left = 2 * nameboxHeight;

            panel.Location = new Point(Spacing, Spacing);

            cancelButton.Click += OnCancelClick;
            confirmButton.Click += OnConfirmClick;
            function.Click += OnFunctionClick;

            panel.Controls.Add(function);
            panel.Controls.Add(confirmButton);
            panel.Controls.Add(cancelButton);

            Panel2.Controls.Add(panel);

            // The edit panel starts one Spacing gap to the right of the button strip.
            var left_ = panel.Right + Spacing;
            var panel2 = new Panel();
            {
                panel2.BackColor = SystemColors.Window;
                panel2.BorderStyle = BorderStyle.FixedSingle;
                // Fills the rest of Panel2 less a trailing gap, with height n from the measurement
                // above.
                panel2.Size = new Size(Panel2.Width - left_ - Spacing, n);
                panel2.Location = new Point(left_, Spacing);
                panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }

            var scrollBarWidth = SystemInformation.VerticalScrollBarWidth;

            // Centers the text vertically in the panel; with n = 23 and a text height of 20 the
            // top is (23 - 20) / 2 = 1.
            _formulaTextBox.Location = new Point(0, (n - proportionate) / 2);
            // Leaves room on the right for the expand button, which is one vertical scroll bar
            // wide.
            _formulaTextBox.Size = new Size(panel2.Width - scrollBarWidth, proportionate);
            _formulaTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            var expandButton = new FormulaBarButton(this, false);
            {
                _expandButton = expandButton;
                expandButton.Paint += OnExpandButtonPaint;
                expandButton.MouseDown += OnExpandButtonMouseDown;
                expandButton.FlatStyle = FlatStyle.Flat;
                expandButton.FlatAppearance.BorderSize = 0;
                expandButton.Size = new Size(scrollBarWidth, nameboxHeight);
                // Anchored top-right so the chevron stays at the right edge when the edit panel
                // widens.
                expandButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                panel2.Controls.Add(expandButton);
            }

            panel2.Controls.Add(_formulaTextBox);
            Panel2.Controls.Add(panel2);

            // The name box side never gets narrower than 104 units scaled by DPI, rounding halves
            // up; at scale 1.25 this is 130.
            Panel1MinSize = (int)Math.Round(104 * dpiScale, MidpointRounding.AwayFromZero);
            // Keeps room for the three buttons plus the panel border on the formula side.
            Panel2MinSize = nameboxHeight * 3 + 2;
            TabStop = false;
        }

        /// <summary>
        /// Raises the ParentFontChanged event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnParentFontChanged(EventArgs e)
        {
            base.OnParentFontChanged(e);
            // A font change alters the text box line height, so it is measured again before the
            // layout is recomputed.
            this._lineHeight = this._formulaTextBox.GetPreferredSize(Size.Empty).Height;
            UpdateLayout();
        }

        /// <summary>
        /// Deletes the selected text in the formula bar.
        /// </summary>
        internal void DeleteSelection()
        {
            this._formulaTextBox.SelectedText = "";
        }

        /// <summary>
        /// Moves the selected text in the formula bar to the clipboard.
        /// </summary>
        internal void CutText()
        {
            this._formulaTextBox.Cut();
        }

        /// <summary>
        /// Inserts the contents of the clipboard into the formula bar.
        /// </summary>
        internal void PasteText()
        {
            this._formulaTextBox.Paste();
        }

        /// <summary>
        /// Copies the selected text in the formula bar to the clipboard.
        /// </summary>
        internal void CopyText()
        {
            this._formulaTextBox.Copy();
        }

        /// <summary>
        /// Moves the focus to the formula bar.
        /// </summary>
        internal void FocusEditor()
        {
            this._formulaTextBox.Focus();
        }

        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        /// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Get source
            var control = this.ActiveControl;
            // Finds the control that held focus before the click: first this container's active
            // control, else the active control of each enclosing container control walking
            // outward.
            var owner = this.Parent;
            while (control == null && owner != null)
            {
                var root = owner.GetContainerControl();
                if (root == null)
                {
                    break;
                }
                control = root.ActiveControl;
                owner = (root as Control)?.Parent;
            }
            // Descends through nested containers to the innermost active control, since focusing
            // an outer container would not restore the caret where it was.
            while (control is IContainerControl ic)
            {
                if (ic.ActiveControl == null)
                {
                    break;
                }
                control = ic.ActiveControl;
            }
            _previousFocus = control;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the MouseUp event.
        /// </summary>
        /// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // If the click left focus on the bar itself, for example after dragging the splitter,
            // focus goes back to the remembered control; the reference is dropped either way.
            if (_previousFocus != null)
            {
                // Revert focus
                if (this.Focused)
                {
                    _previousFocus.Focus();
                }
                _previousFocus = null;
            }
        }

        /// <summary>
        /// Gets or sets the number of visible lines to display in the formula bar, when expanded.
        /// </summary>
        internal int LineCount
        {
            // Reports 1 while collapsed even though _expandedLines keeps its last value.
            get { return _expanded ? _expandedLines : 1; }
            set
            {
                // Zero and negative values are ignored; 1 collapses, and anything larger expands
                // and stores the count. The setter only changes these fields, so the layout shows
                // the change on the next UpdateLayout.
                if (value > 0)
                {
                    if (value == 1)
                        _expanded = false;
                    else
                    {
                        _expanded = true;
                        _expandedLines = value;
                    }
                }
            }
        }

        /// <summary>
        /// Scales the control and remembers the vertical scale factor.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="specified"></param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The factor is stored before base scaling so later height computations pad with the
            // scaled Spacing.
            _scale = factor.Height;
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Updates the controls after collapsing or expanding.
        /// </summary>
        internal void UpdateLayout()
        {
            // Repaints the chevron so its direction matches the current expanded state.
            _expandButton.Invalidate();
            var textHeight_ = 0; var paddingHeight_ = 0;
            // The default height_ of 0 makes ComputeHeight derive the height from the current
            // state instead of changing it.
            Height = ComputeHeight(out textHeight_, out paddingHeight_);

            var height_ = textHeight_ + paddingHeight_;
            // The edit panel gets the text area plus both padding halves, and the text box sits
            // half the padding from its top.
            _formulaTextBox.Parent.Height = height_;

            _formulaTextBox.Height = textHeight_;
            _formulaTextBox.Top = paddingHeight_ >> 1;
        }

        private void OnExpandButtonMouseDown(object sender, EventArgs e)
        {
            // Toggles on mouse down rather than click, and the button is non-selectable, so focus
            // stays in the text box.
            this._expanded = !(this._expanded);
            this.UpdateLayout();
        }

        internal int ComputeHeight(out int textHeight_, out int paddingHeight_, int height_ = 0)
        {
            int nameHeight_ = this._nameBox.Height;
            // Outer padding is Spacing scaled and rounded half away from zero; 4 at scale 1.5
            // gives 6.
            var paddingHeight = (int)Math.Round(Spacing * this._scale, MidpointRounding.AwayFromZero);
            textHeight_ = this._lineHeight;
            // Inner padding is whatever the name box is taller than one text line, but at least
            // MinPadding; with 23 and 20 it is 3.
            paddingHeight_ = Math.Max(MinPadding, nameHeight_ - textHeight_);
            // When a target height is given, the outer padding on both sides is taken off before
            // counting lines.
            var height = height_ - 2 * paddingHeight; // from relative height
            if (height > 0)
            {
                var n = Math.Max(1, height / textHeight_);
                textHeight_ = n * textHeight_;
                if (n > 1)
                {
                    this._expandedLines = n;
                    this._expanded = true;
                }
                else
                {
                    this._expanded = false;
                }
                // UpdateLayout calls back in with height_ 0, so this branch runs only once per
                // call.
                this.UpdateLayout();
            }
            else if (this._expanded)
            {
                textHeight_ = textHeight_ * this._expandedLines;
            }
            // The bar is never shorter than the name box; with 3 expanded lines of 20, max(23, 60
            // + 3) + 8 = 71, and collapsed it is max(23, 23) + 8 = 31.
            var totalHeight_ = Math.Max(nameHeight_, textHeight_ + paddingHeight_);
            return totalHeight_ + (2 * paddingHeight);
        }

        /// <summary>
        /// Attaches the formula bar to a RalraNo control.
        /// </summary>
        /// <param name="spread"></param>
        public void AttachSpread(RalraNo spread)
        {
            // The text box handlers are hooked before the text box is attached.
            this._formulaTextBox.ReadOnlyChanged += OnFormulaTextBoxReadOnlyChanged;
            this._formulaTextBox.GotFocus += OnFormulaTextBoxGotFocus;
            this._formulaTextBox.LostFocus += OnFormulaTextBoxLostFocus;
            this._formulaTextBox.Attach(spread);
            this._nameBox.Attach(spread);
            this._spread = spread;
            if (spread != null)
            {
                // Tooltip texts come from this type's resources; the chevron and the text box
                // share the FormulaBar string.
                var resources = new System.Resources.ResourceManager(typeof(FormulaBar));
                var tooltip = spread.GetMouseToolTip(true);
                tooltip.SetToolTip(_cancelButton, resources.GetString("Cancel"));
                tooltip.SetToolTip(_confirmButton, resources.GetString("Enter"));
                tooltip.SetToolTip(_functionButton, resources.GetString("InsertFunction"));
                var formulabarString = resources.GetString("FormulaBar");
                tooltip.SetToolTip(_expandButton, formulabarString);
                tooltip.SetToolTip(_formulaTextBox, formulabarString);
                tooltip.SetToolTip(_nameBox, resources.GetString("NameBox"));
                spread.EditModeOn += OnSpreadEditModeOn;
                spread.EditModeOff += OnSpreadEditModeOff;
                // The function button follows whether the spread allows user formulas;
                // RefreshButtonStates at the end sets it again from the ribbon bar.
                this._functionButton.Enabled = this._spread.AllowUserFormulas;
            }
            else
            {
                this._functionButton.Enabled = true;
            }
            this.RefreshButtonStates();
        }

        private void OnFormulaTextBoxLostFocus(object sender, EventArgs e)
        {
            // With the chart switch icon present, leaving the text box disables confirm and cancel
            // unless the spread is still in edit mode.
            if (this._ribbonBar.HasChartSwitchIcon && !this._spread.EditMode2)
            {
                this._confirmButton.Enabled = this._cancelButton.Enabled = false;
            }
        }

        private void OnFormulaTextBoxGotFocus(object sender, EventArgs e)
        {
            if (this._ribbonBar.HasChartSwitchIcon)
            {
                var worksheet = this._ribbonBar.ActiveWorksheet;
                // Confirm and cancel are enabled only when exactly one drawing object is selected
                // and it supports a formula; any other selection disables them.
                if (worksheet.Drawing.SelectedDrawingObjectCount == 1)
                {
                    var drawing = worksheet.Drawing.GetProcessingDrawingObjects();
                    this._confirmButton.Enabled = this._cancelButton.Enabled = (drawing != null && drawing.Length == 1 && drawing[0].IsSupportedFormula());
                }
                else
                {
                    this._confirmButton.Enabled = this._cancelButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether a formula is being edited in the formula bar.
        /// </summary>
        internal bool IsEditingFormula => this._formulaTextBox.Focused && this._confirmButton.Enabled;

        private void OnFormulaTextBoxReadOnlyChanged(object sender, EventArgs e)
        {
            RefreshButtonStates();
        }

        /// <summary>
        /// Updates the insert function, confirm and cancel button states.
        /// </summary>
        public void RefreshButtonStates()
        {
            // This method only enables the function button; confirm and cancel are only switched
            // off here, when the spread has left edit mode.
            this._functionButton.Enabled = this._ribbonBar.CanEditFormula();
            var spread = this._ribbonBar.Spread;
            if (spread != null && !spread.EditMode2 && this._confirmButton.Enabled)
            {
                this._confirmButton.Enabled = this._cancelButton.Enabled = false;
            }
        }

        /// <summary>
        /// Detaches the formula bar from a RalraNo control.
        /// </summary>
        public void DetachSpread()
        {
            this._formulaTextBox.Detach();
            this._nameBox.Detach();
            var spread = this._spread;
            if (spread != null)
            {
                spread.EditModeOn -= OnSpreadEditModeOn;
                spread.EditModeOff -= OnSpreadEditModeOff;
                var tooltip = spread.GetMouseToolTip(true);
                tooltip.SetToolTip(_cancelButton, null);
                tooltip.SetToolTip(_confirmButton, null);
                tooltip.SetToolTip(_functionButton, null);
                tooltip.SetToolTip(_expandButton, null);
                tooltip.SetToolTip(_formulaTextBox, null);
                tooltip.SetToolTip(_nameBox, null);
            }
            this._formulaTextBox.ReadOnlyChanged -= OnFormulaTextBoxReadOnlyChanged;
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">An <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Skipped while the mouse is captured, such as during a splitter drag.
            if (!Capture)
            {
                var graColor = System.Drawing.Color.FromArgb(-10198429);
                var graBrush = new SolidBrush(graColor);
                var darkGray = System.Drawing.Color.FromArgb(-12961224);
                var darkGrayPen = new Pen(darkGray);
                var pr = e.ClipRectangle;
                var lNameBox = this._nameBox.Bounds;
                // Three grip marks are drawn at the horizontal center of the clip rectangle,
                // vertically centered on the name box: marks 3 high with 5 between starts span 13
                // pixels, hence the 13.
                var x = pr.X + (pr.Width / 2);
                var y = lNameBox.Y + ((lNameBox.Height - 13) / 2);
                var g = e.Graphics;
                for (int n = 0; n < 3; n++)
                {
                    g.FillRectangle(graBrush, x - 1, y, 3, 3);
                    g.DrawLine(darkGrayPen, x, y, x, y + 2);
                    y += 5;
                }
                graBrush.Dispose();
                darkGrayPen.Dispose();
            }
        }

        /// <summary>
        /// Raises the SizeChanged event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Layout waits until the bar has a parent, because the child panels are positioned
            // against Panel2's width.
            if (Parent != null)
            {
                ArrangeControls();
            }
        }

        /// <summary>
        /// Raises the ParentVisibleChanged event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnParentVisibleChanged(EventArgs e)
        {
            base.OnParentVisibleChanged(e);
        }

        private void ArrangeControls()
        {
            // Heights are recomputed first, because the button size below comes from the current
            // name box height.
            UpdateLayout();
            var panelEditing = _formulaTextBox.Parent;
            var panelButtons = _cancelButton.Parent;

            var lNameBoxHeight = this._nameBox.Height;
            int lButtonHeight = lNameBoxHeight - 2;
            this._cancelButton.Size = this._confirmButton.Size = this._functionButton.Size = new Size(lNameBoxHeight, lButtonHeight);

            this._confirmButton.Left = lNameBoxHeight;
            this._functionButton.Left = 2 * lNameBoxHeight;

            var panelButtonLeft_ = panelButtons.Left;
            // The gap between the button strip and the edit panel equals the strip's own left
            // margin, and the same gap is kept on the right.
            var left_ = panelButtons.Right + panelButtonLeft_;
            panelEditing.Left = left_;
            panelEditing.Width = Panel2.Width - left_ - panelButtonLeft_;

            // The chevron matches the button strip height and is pinned to the right edge of the
            // edit panel's client area.
            _expandButton.Size = new Size(SystemInformation.VerticalScrollBarWidth, panelButtons.Height);
            _expandButton.Left = panelEditing.ClientSize.Width - _expandButton.Width;
        }

        private void OnExpandButtonPaint(object sender, PaintEventArgs e)
        {
            var r = (RectangleF)_expandButton.ClientRectangle;
            var g = e.Graphics;
            // Margin is Spacing scaled by screen DPI; at 144 DPI it is 6.
            var d = (int)Math.Round(Spacing * g.DpiX / 96f, MidpointRounding.AwayFromZero);
            // Chevron half-width is a third of the height left after both margins; a height of 23
            // at 96 DPI gives (23 - 8) / 3 = 5, so the lines run 5 pixels either side of center.
            var w = (r.Height - 2 * d) / 3;
            var path = new GraphicsPath();
            var x_ = r.Left + (r.Width / 2f);
            var x1 = x_ - w;
            var x2 = x_ + w;
            var y1 = r.Top + ((r.Height - w) / 2f);
            var y2 = y1 + w;
            // Expanded draws a V pointing down and collapsed one pointing up, from the same three
            // points.
            if (_expanded)
            {
                path.AddLine(x1, y1, x_, y2);
                path.AddLine(x_, y2, x2, y1);
            }
            else
            {
                path.AddLine(x1, y2, x_, y1);
                path.AddLine(x_, y1, x2, y2);
            }
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawPath(SystemPens.ControlText, path);
            path.Dispose();
        }

        private void OnConfirmClick(object sender, EventArgs e)
        {
            var spread = _spread; if (spread == null) return;
            // Commits the edit, then returns focus to the spread if it left edit mode and focus is
            // elsewhere, as it is after typing in the bar.
            spread.StopEditing();
            if (!spread.EditMode && !spread.ContainsFocus)
            {
                spread.Focus();
            }
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            var spread = _spread; if (spread == null) return;
            // Same as confirm but discards the edit; the check here uses EditMode2.
            spread.CancelEditing();
            if (!spread.EditMode2 && !spread.ContainsFocus)
            {
                spread.Focus();
            }
        }

        private void OnFunctionClick(object sender, EventArgs e)
        {
            var spread = _spread; if (spread == null) return;
            // A null form means no dialog is shown, so focus goes back to the spread.
            var form = BuiltInDialogs.ToggleInsertFunction(spread, null);
            if (form == null && !spread.EditMode && !spread.ContainsFocus)
            {
                spread.Focus();
            }
        }

        private void OnSpreadEditModeOff(object sender, EventArgs e)
        {
            // Both are disabled before the refresh, because RefreshButtonStates disables them only
            // while confirm is still enabled.
            this._confirmButton.Enabled = this._cancelButton.Enabled = false;
            this.RefreshButtonStates();
        }

        private void OnSpreadEditModeOn(object sender, EventArgs e)
        {
            // Hides any tooltip shown for the bar before the buttons change state.
            this._spread.HideMouseToolTip(this);
            this._confirmButton.Enabled = this._cancelButton.Enabled = true;
        }

        private System.Drawing.Bitmap GetImage(string resPath)
        {
            var asm = typeof(RibbonBar).Assembly;
            // Icons are 16 pixels scaled by DPI, rounding halves up; at scale 1.5 they are 24.
            var x = (int)Math.Round(DPIUtils.ScaleFactor * 16, MidpointRounding.AwayFromZero);
            return DPIUtils.GetIcon(asm, resPath, x, x).ToBitmap();
        }

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">
        /// The Windows <see cref="Message"/> to process.
        /// </param>
        protected override void WndProc(ref Message m)
        {
            // Filtered messages are handled entirely here and never reach the base split
            // container.
            if (FilterSpreadMessage(ref m, this._spread))
                return;

            base.WndProc(ref m);
        }

        /// <summary>
        /// Returns true when the message is swallowed, with m.Result already set; it returns false
        /// whenever spread is null.
        /// </summary>
        internal static bool FilterSpreadMessage(ref Message m, RalraNo spread)
        {
            switch (m.Msg)
            {
                // Cancel mouse messages while a modeless form is showing.
                case 512:
                case 513:
                case 514:
                case 515:
                case 516:
                case 517:
                case 518:
                case 519:
                case 520:
                case 521:
                case 522:
                case 526:
                case 0x2A1: // WM_MOUSEHOVER
                    if (spread != null)
                    {
                        var child = spread.GetRootWorkbook();
                        if (child.IsModelessFormShowing)
                        {
                            m.Result = new IntPtr(0);
                            return true;
                        }
                    }
                    break;
                // WM_MOUSEACTIVATE
                // Do not activate on mouse click while a modeless form is showing.
                case 0x21:
                    if (spread != null)
                    {
                        var child = spread.GetRootWorkbook();
                        if (child.IsModelessFormShowing)
                        {
                            m.Result = new IntPtr(0x0004); // MA_NOACTIVATEANDEAT
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Button.
        /// </summary>
        private sealed class FormulaBarButton : Button
        {
            private FormulaBar _owner;

            /// <summary>
            /// Button class.
            /// </summary>
            /// <param name="owner"></param>
            /// <param name="selectable"></param>
            public FormulaBarButton(FormulaBar owner, bool selectable = true)
            {
                // A non-selectable button cannot receive focus, so clicking it leaves focus in the
                // text box.
                SetStyle(ControlStyles.Selectable, selectable);
                // The owner's current _spread is read on each message, so attaching or detaching
                // the bar also changes what the buttons filter.
                this._owner = owner;
            }

            /// <summary>
            /// Processes Windows messages.
            /// </summary>
            /// <param name="m">
            /// The Windows <see cref="Message"/> to process.
            /// </param>
            protected override void WndProc(ref Message m)
            {
                if (FormulaBar.FilterSpreadMessage(ref m, this._owner._spread))
                    return;

                base.WndProc(ref m);
            }
        }
    }
}
