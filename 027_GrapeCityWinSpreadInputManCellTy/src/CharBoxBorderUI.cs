/*
 * Edits a four-sided border value (Top, Bottom, Left, Right, each a Line of style and color)
 * inside a drop-down opened through an IWindowsFormsEditorService. Start stores the service and
 * passes the incoming value to the Value setter. The setter keeps the original object and works on
 * a new CharBoxBorderInfo, then ResetEditorState syncs the side buttons, style list and color
 * combo from it. Side buttons, the None and Outline presets and clicks on the nested preview's
 * edges apply the current style and color to the working value, and each change ends in
 * OnValueChanged, which repaints the preview and marks the edit. Enter closes the drop-down
 * keeping the edit; Escape restores the original first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using GrapeCity.Win.Spread.InputMan.CellType;
using static GrapeCity.Win.Spread.InputMan.CellType.Grid;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class CharBoxBorderUI : UserControl
	{
        #region ===LineUI===

        private LineButton lineButtonOutline;
        private LineButton lineButtonNone;
        private LineButton lineButtonTop;
        private LineButton lineButtonBottom;
        private LineButton lineButtonRight;
        private LineButton lineButtonLeft;
        private GroupBox grpLine;
        private ColorComboBox colorComboBox;
        private LineStyleListBox lineStyleListBox;
        private Label lblColor;
        private Label lblBorderLine;
        private Label lblPresetsLine;
        private Label lblPresets;
        private Label lblBorder;
        private Label lblNone;
        /// <summary>
        /// Holds the same CharBoxBorderInfo object as _value (assigned in the Value setter), so the
        /// toggle handlers' changes appear once OnValueChanged refreshes it.
        /// </summary>
        private CharBoxBorderUI.CharBoxBorderPreview charBoxBorderPreview;
        private Label lblOutline;
        private ErrorProvider errorProvider;

        public event EventHandler ValueChanged;

        /// <summary>
        /// Color the combo held when it gained focus; colorComboBox_Leave restores it if the typed
        /// entry left an error.
        /// </summary>
        private Color CachedColor = Color.Empty;

        /// <summary>
        /// Working value mutated by the side and preset handlers; the Value getter returns it only
        /// after at least one edit.
        /// </summary>
        private CharBoxBorderInfo _value = new CharBoxBorderInfo(new Line(LineStyle.None, Color.Empty));
        /// <summary>
        /// Color given to the next side that is switched on; it follows the color combo and is
        /// re-derived by ResetEditorState.
        /// </summary>
        private Color _lineColor = SystemColors.ActiveBorder;
        /// <summary>
        /// The object passed to the Value setter. The getter returns it while nothing has been
        /// edited, and Escape assigns it back.
        /// </summary>
        private CharBoxBorderInfo _oldValue = new CharBoxBorderInfo(new Line(LineStyle.None, Color.Empty));

        private IContainer components;

        /// <summary>
        /// False while code itself sets check states, list selection or combo value. The
        /// CheckedChanged, SelectedIndexChanged and ModifiedChanged handlers then return at once
        /// instead of treating the change as a click, and OnValueChanged raises no event.
        /// </summary>
        private bool _isChangedByUser = true;
        private LineStyle _lineStyle;
        private IWindowsFormsEditorService _edSvc;
        private CharBoxBorderTypeEditor _editor;
        /// <summary>
        /// Set by OnValueChanged and cleared by the Value setter; it chooses whether the getter
        /// returns _oldValue or _value.
        /// </summary>
        private bool _valueChanged;


        #region UI init

        /// <summary>
        /// Designer-style layout. The preview's TopLineClick, BottomLineClick, LeftLineClick and
        /// RightLineClick are wired to the same handlers as the four side buttons, so clicking an
        /// edge in the preview toggles that side exactly like its button.
        /// </summary>
        private void InitializeComponent()
        {
            CharBoxBorderInfo charBoxBorderInfo4 = new CharBoxBorderInfo();
            this.grpLine = new System.Windows.Forms.GroupBox();
            this.colorComboBox = new ColorComboBox();
            this.lineStyleListBox = new LineStyleListBox();
            this.lblColor = new System.Windows.Forms.Label();
            this.lblBorderLine = new System.Windows.Forms.Label();
            this.lblPresetsLine = new System.Windows.Forms.Label();
            this.lblPresets = new System.Windows.Forms.Label();
            this.lblBorder = new System.Windows.Forms.Label();
            this.lblNone = new System.Windows.Forms.Label();
            this.lblOutline = new System.Windows.Forms.Label();
            this.lineButtonOutline = new LineButton();
            this.lineButtonNone = new LineButton();
            this.lineButtonTop = new LineButton();
            this.lineButtonBottom = new LineButton();
            this.lineButtonLeft = new LineButton();
            this.lineButtonRight = new LineButton();
            this.charBoxBorderPreview = new CharBoxBorderUI.CharBoxBorderPreview();
            this.grpLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.colorComboBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.charBoxBorderPreview).BeginInit();
            base.SuspendLayout();
            this.grpLine.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.grpLine.Controls.Add(this.colorComboBox);
            this.grpLine.Controls.Add(this.lineStyleListBox);
            this.grpLine.Controls.Add(this.lblColor);
            this.grpLine.Location = new System.Drawing.Point(174, 3);
            this.grpLine.Name = "grpLine";
            this.grpLine.Size = new System.Drawing.Size(174, 211);
            this.grpLine.TabIndex = 0;
            this.grpLine.TabStop = false;
            this.grpLine.Text = "Line";
            this.colorComboBox.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.colorComboBox.DropDown.AllowResize = false;
            this.colorComboBox.ImageWidth = 32;
            this.colorComboBox.Location = new System.Drawing.Point(6, 183);
            this.colorComboBox.Name = "colorComboBox";
            this.colorComboBox.Size = new System.Drawing.Size(162, 22);
            this.colorComboBox.TabIndex = 2;
            this.colorComboBox.TextBoxStyle = TextBoxStyle.Editable;
            this.colorComboBox.Value = Color.Empty;
            this.colorComboBox.ErrorDisappered += new System.EventHandler(this.colorComboBox_ErrorDisappered);
            this.colorComboBox.ModifiedChanged += new System.EventHandler(this.colorComboBox_ModifiedChanged);
            this.colorComboBox.ErrorRaised += new EventHandler<System.IO.ErrorEventArgs>(this.colorComboBox_ErrorRaised);
            this.colorComboBox.Leave += new System.EventHandler(this.colorComboBox_Leave);
            this.colorComboBox.Enter += new System.EventHandler(this.colorComboBox_Enter);
            this.lineStyleListBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.lineStyleListBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.lineStyleListBox.FormattingEnabled = true;
            this.lineStyleListBox.ItemHeight = DpiHelper.ScaleY(16);
            this.lineStyleListBox.LineColor = SystemColors.ControlText;
            this.lineStyleListBox.Location = new System.Drawing.Point(6, 18);
            this.lineStyleListBox.Name = "lineStyleListBox";
            this.lineStyleListBox.Size = new System.Drawing.Size(162, 132);
            this.lineStyleListBox.TabIndex = 0;
            this.lineStyleListBox.SelectedIndexChanged += new System.EventHandler(this.lineStyleListBox_SelectedIndexChanged);
            this.lblColor.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new System.Drawing.Point(6, 167);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(34, 13);
            this.lblColor.TabIndex = 1;
            this.lblColor.Text = "Color:";
            this.lblBorderLine.BackColor = SystemColors.Control;
            this.lblBorderLine.BorderStyle = BorderStyle.Fixed3D;
            this.lblBorderLine.Location = new System.Drawing.Point(41, 70);
            this.lblBorderLine.Name = "lblBorderLine";
            this.lblBorderLine.Size = new System.Drawing.Size(105, 2);
            this.lblBorderLine.TabIndex = 8;
            this.lblPresetsLine.BackColor = SystemColors.Control;
            this.lblPresetsLine.BorderStyle = BorderStyle.Fixed3D;
            this.lblPresetsLine.Location = new System.Drawing.Point(41, 11);
            this.lblPresetsLine.Name = "lblPresetsLine";
            this.lblPresetsLine.Size = new System.Drawing.Size(105, 2);
            this.lblPresetsLine.TabIndex = 2;
            this.lblPresets.AutoSize = true;
            this.lblPresets.ForeColor = SystemColors.ActiveCaption;
            this.lblPresets.Location = new System.Drawing.Point(3, 3);
            this.lblPresets.Name = "lblPresets";
            this.lblPresets.Size = new System.Drawing.Size(42, 13);
            this.lblPresets.TabIndex = 1;
            this.lblPresets.Text = "Presets";
            this.lblBorder.AutoSize = true;
            this.lblBorder.ForeColor = SystemColors.ActiveCaption;
            this.lblBorder.Location = new System.Drawing.Point(3, 61);
            this.lblBorder.Name = "lblBorder";
            this.lblBorder.Size = new System.Drawing.Size(38, 13);
            this.lblBorder.TabIndex = 7;
            this.lblBorder.Text = "Border";
            this.lblNone.AutoSize = true;
            this.lblNone.Location = new System.Drawing.Point(47, 50);
            this.lblNone.Name = "lblNone";
            this.lblNone.Size = new System.Drawing.Size(33, 13);
            this.lblNone.TabIndex = 6;
            this.lblNone.Text = "&None";
            this.lblOutline.AutoSize = true;
            this.lblOutline.Location = new System.Drawing.Point(116, 50);
            this.lblOutline.Name = "lblOutline";
            this.lblOutline.Size = new System.Drawing.Size(40, 13);
            this.lblOutline.TabIndex = 4;
            this.lblOutline.Text = "&Outline";
            this.lineButtonOutline.Appearance = Appearance.Button;
            this.lineButtonOutline.LineStyle = LineStyles.Outline;
            this.lineButtonOutline.Location = new System.Drawing.Point(117, 18);
            this.lineButtonOutline.Name = "lineButtonOutline";
            this.lineButtonOutline.Size = new System.Drawing.Size(29, 29);
            this.lineButtonOutline.TabIndex = 3;
            this.lineButtonOutline.CheckedChanged += new System.EventHandler(this.lineButtonOutline_CheckedChanged);
            this.lineButtonNone.Appearance = Appearance.Button;
            this.lineButtonNone.Location = new System.Drawing.Point(48, 18);
            this.lineButtonNone.Name = "lineButtonNone";
            this.lineButtonNone.Size = new System.Drawing.Size(29, 29);
            this.lineButtonNone.TabIndex = 5;
            this.lineButtonNone.CheckedChanged += new System.EventHandler(this.lineButtonNone_CheckedChanged);
            this.lineButtonTop.Appearance = Appearance.Button;
            this.lineButtonTop.LineStyle = LineStyles.Top;
            this.lineButtonTop.Location = new System.Drawing.Point(10, 80);
            this.lineButtonTop.Name = "lineButtonTop";
            this.lineButtonTop.Size = new System.Drawing.Size(25, 25);
            this.lineButtonTop.TabIndex = 9;
            this.lineButtonTop.CheckedChanged += new System.EventHandler(this.lineButtonTop_CheckedChanged);
            this.lineButtonBottom.Appearance = Appearance.Button;
            this.lineButtonBottom.LineStyle = LineStyles.Bottom;
            this.lineButtonBottom.Location = new System.Drawing.Point(10, 160);
            this.lineButtonBottom.Name = "lineButtonBottom";
            this.lineButtonBottom.Size = new System.Drawing.Size(25, 25);
            this.lineButtonBottom.TabIndex = 10;
            this.lineButtonBottom.CheckedChanged += new System.EventHandler(this.lineButtonBottom_CheckedChanged);
            this.lineButtonLeft.Appearance = Appearance.Button;
            this.lineButtonLeft.LineStyle = LineStyles.Left;
            this.lineButtonLeft.Location = new System.Drawing.Point(41, 189);
            this.lineButtonLeft.Name = "lineButtonLeft";
            this.lineButtonLeft.Size = new System.Drawing.Size(25, 25);
            this.lineButtonLeft.TabIndex = 11;
            this.lineButtonLeft.CheckedChanged += new System.EventHandler(this.lineButtonLeft_CheckedChanged);
            this.lineButtonRight.Appearance = Appearance.Button;
            this.lineButtonRight.LineStyle = LineStyles.Right;
            this.lineButtonRight.Location = new System.Drawing.Point(121, 189);
            this.lineButtonRight.Name = "lineButtonRight";
            this.lineButtonRight.Size = new System.Drawing.Size(25, 25);
            this.lineButtonRight.TabIndex = 12;
            this.lineButtonRight.CheckedChanged += new System.EventHandler(this.lineButtonRight_CheckedChanged);
            this.charBoxBorderPreview.BackColor = SystemColors.Window;
            this.charBoxBorderPreview.CharBoxBorder = charBoxBorderInfo4;
            this.charBoxBorderPreview.Location = new System.Drawing.Point(41, 80);
            this.charBoxBorderPreview.Name = "charBoxBorderPreview";
            this.charBoxBorderPreview.Size = new System.Drawing.Size(105, 105);
            this.charBoxBorderPreview.TabIndex = 13;
            this.charBoxBorderPreview.TabStop = false;
            this.charBoxBorderPreview.RightLineClick += new EventHandler(this.lineButtonRight_CheckedChanged);
            this.charBoxBorderPreview.LeftLineClick += new EventHandler(this.lineButtonLeft_CheckedChanged);
            this.charBoxBorderPreview.BottomLineClick += new EventHandler(this.lineButtonBottom_CheckedChanged);
            this.charBoxBorderPreview.TopLineClick += new EventHandler(this.lineButtonTop_CheckedChanged);
            base.Controls.Add(this.charBoxBorderPreview);
            base.Controls.Add(this.grpLine);
            base.Controls.Add(this.lblOutline);
            base.Controls.Add(this.lblNone);
            base.Controls.Add(this.lblBorder);
            base.Controls.Add(this.lblBorderLine);
            base.Controls.Add(this.lineButtonOutline);
            base.Controls.Add(this.lineButtonNone);
            base.Controls.Add(this.lineButtonTop);
            base.Controls.Add(this.lineButtonBottom);
            base.Controls.Add(this.lineButtonLeft);
            base.Controls.Add(this.lineButtonRight);
            base.Controls.Add(this.lblPresets);
            base.Controls.Add(this.lblPresetsLine);
            base.Name = "CharBoxBorderUI";
            base.Size = new System.Drawing.Size(354, 224);
            this.grpLine.ResumeLayout(false);
            this.grpLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.colorComboBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.charBoxBorderPreview).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Clearing the message matters because colorComboBox_Leave treats any non-empty error text
        /// as a pending invalid entry.
        /// </summary>
        private void colorComboBox_ErrorDisappered(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.colorComboBox, string.Empty);
        }

        /// <summary>
        /// Shows the combo's exception message beside it until the combo reports the error gone or
        /// focus leaves.
        /// </summary>
        private void colorComboBox_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
        {
            this.errorProvider.SetError(this.colorComboBox, e.GetException().Message);
        }

        /// <summary>
        /// If the combo still shows an error when focus leaves, it reverts to the color cached on
        /// Enter and the error is cleared. The combo then holds a color it held before.
        /// </summary>
        private void colorComboBox_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.colorComboBox) != string.Empty)
            {
                this.colorComboBox.Value = this.CachedColor;
                this.errorProvider.SetError(this.colorComboBox, string.Empty);
            }
        }

        /// <summary>
        /// The cast assumes the combo's Value is a Color; this snapshot is what Leave restores.
        /// </summary>
        private void colorComboBox_Enter(object sender, EventArgs e)
        {
            this.CachedColor = (Color)this.colorComboBox.Value;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


        /// <summary>
        /// The ErrorProvider is created after InitializeComponent because the layout code does not
        /// create it. Setting the combo to ActiveBorder matches the initial _lineColor, and the
        /// label and group texts are then replaced with resource strings.
        /// </summary>
        public CharBoxBorderUI(CharBoxBorderTypeEditor editor)
        {
            this.InitializeComponent();
            this.errorProvider = new System.Windows.Forms.ErrorProvider();
            this.errorProvider.ContainerControl = this;
            this._editor = editor;
            this.colorComboBox.Value = SystemColors.ActiveBorder;

            this.BackColor = SystemColors.Control;
            // Res
            this.lblBorder.Text = SR.GetString("CharBoxBorderTypeEditor.CharBoxBorderUI.lblBorder");
            this.lblColor.Text = SR.GetString("CharBoxBorderTypeEditor.CharBoxBorderUI.lblColor");
            this.lblNone.Text = SR.GetString("CharBoxBorderTypeEditor.CharBoxBorderUI.lblNone");
            this.lblOutline.Text = SR.GetString("CharBoxBorderTypeEditor.CharBoxBorderUI.lblOutline");
            this.lblPresets.Text = SR.GetString("CharBoxBorderTypeEditor.CharBoxBorderUI.lblPresets");
            this.grpLine.Text = SR.GetString("CharBoxBorderTypeEditor.CharBoxBorderUI.grpLine");
        }

        /// <summary>
        /// An untouched editor hands back the very object it was given, and an edited one returns
        /// the working copy. For example, Start with border B and press Enter without clicking:
        /// Value is B itself.
        /// </summary>
        public CharBoxBorderInfo Value
        {
            get
            {
                if (!_valueChanged)
                {
                    return this._oldValue;
                }

                return this._value;
            }
            set
            {
                //old value
                _oldValue = value;
                // A new value starts with no edits, so the getter falls back to the original
                // object again.
                _valueChanged = false;
                // Edits go to a separate CharBoxBorderInfo that receives the four sides. For a
                // null value it keeps its defaults, while _oldValue stays null and the getter
                // returns null until something is edited.
                this._value = new CharBoxBorderInfo();
                if (value != null)
                {
                    _value.Bottom = value.Bottom;
                    _value.Left = value.Left;
                    _value.Right = value.Right;
                    _value.Top = value.Top;
                }

                // Syncs the controls before the preview gets the new working value.
                // ResetEditorState reads _value, so it must run after the copy above.
                ResetEditorState();
                this.charBoxBorderPreview.CharBoxBorder = this._value;
            }
        }
        /// <summary>
        /// The service must be stored before any Enter or Escape reaches ProcessDialogKey, which
        /// calls CloseDropDown on it. A value that is not a CharBoxBorderInfo reaches the setter as
        /// null through the as cast.
        /// </summary>
        public void Start(System.Windows.Forms.Design.IWindowsFormsEditorService edSvc, object value)
        {
            this._edSvc = edSvc;

            //The inital value of this editor is the value of the cell borders.
            Value = value as CharBoxBorderInfo;
        }
        /// <summary>
        /// Read Value before calling End. After an edit _valueChanged stays true, so the getter
        /// would then return this reset all-None border instead of the user's result.
        /// </summary>
        public void End()
        {
            this._edSvc = null;
            this._value = new CharBoxBorderInfo(new Line(LineStyle.None, System.Drawing.Color.Empty));
        }

        /// <summary>
        /// Enter closes the drop-down and keeps the current Value. Escape first assigns _oldValue
        /// back, which clears _valueChanged so the getter returns the original object, then closes.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            int intKeyData = (int)keyData;

            // The low 16 bits of Keys are the key code without modifier flags.
            int intKey = intKeyData & 0x0000ffff;
            // The mask takes only the Control and Alt bits, so Enter and Shift+Enter close the
            // drop-down while Ctrl+Enter or Alt+Enter go to the base handling. Escape, by
            // contrast, must match with no modifier at all.
            int intMod = intKeyData & 0x00060000;
            if (intKey == (int)Keys.Enter && intMod == 0)
            {
                _edSvc.CloseDropDown();
                return true;
            }
            else if (keyData == Keys.Escape)
            {
                this.Value = _oldValue;
                _edSvc.CloseDropDown();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Derives the current style and color from the sides in the order Bottom, Right, Top,
        /// Left; the last side that is not None wins. Example: Bottom dashed red and Left thin blue
        /// give style thin and color blue. With all sides None, the defaults Outline and
        /// ActiveBorder stay.
        /// </summary>
        private void ResetEditorState()
        {
            this._isChangedByUser = false;
            this._lineStyle = LineStyle.Outline;
            this._lineColor = SystemColors.ActiveBorder;


            if (_value.Bottom.Style != LineStyle.None)
            {
                _lineStyle = _value.Bottom.Style;
                _lineColor = _value.Bottom.Color;
                lineButtonBottom.CheckState = CheckState.Checked;
            }
            else
            {
                lineButtonBottom.CheckState = CheckState.Unchecked;
            }

            if (_value.Right.Style != LineStyle.None)
            {
                _lineStyle = _value.Right.Style;
                _lineColor = _value.Right.Color;
                lineButtonRight.CheckState = CheckState.Checked;
            }
            else
            {
                lineButtonRight.CheckState = CheckState.Unchecked;
            }


            if (_value.Top.Style != LineStyle.None)
            {
                _lineStyle = _value.Top.Style;
                _lineColor = _value.Top.Color;
                lineButtonTop.CheckState = CheckState.Checked;
            }
            else
            {
                lineButtonTop.CheckState = CheckState.Unchecked;
            }


            if (_value.Left.Style != LineStyle.None)
            {
                _lineStyle = _value.Left.Style;
                _lineColor = _value.Left.Color;
                lineButtonLeft.CheckState = CheckState.Checked;
            }
            else
            {
                lineButtonLeft.CheckState = CheckState.Unchecked;
            }

            // These assignments would fire the combo and list handlers, which _isChangedByUser
            // being false makes return early.
            this.colorComboBox.Value = this._lineColor;
            this.lineStyleListBox.LineColor = _lineColor;
            this.lineStyleListBox.SelectedItem = _lineStyle;
            this._isChangedByUser = true;

        }

        /// <summary>
        /// Toggle rule: a side that already has exactly the current style and color is switched off
        /// (None, Empty), and any other side is set to the current style and color. So a dashed
        /// side clicked while the current style is thin turns thin instead of off. The check state
        /// is forced to match because the button's own toggle may disagree with this decision.
        /// </summary>
        private void lineButtonRight_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isChangedByUser)
            {
                return;
            }
            this._isChangedByUser = false;

            if (_lineStyle == _value.Right.Style && _lineColor == _value.Right.Color)
            {
                this.lineButtonRight.CheckState = CheckState.Unchecked;
                this._value.Right = new Line(LineStyle.None, System.Drawing.Color.Empty);
            }
            else
            {
                this.lineButtonRight.CheckState = CheckState.Checked;
                this._value.Right = new Line(_lineStyle, _lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// Same toggle rule as the right side, applied to Left; it also runs for clicks on the
        /// preview's left edge.
        /// </summary>
        private void lineButtonLeft_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isChangedByUser)
            {
                return;
            }
            this._isChangedByUser = false;
            if (_lineStyle == _value.Left.Style && _lineColor == _value.Left.Color)
            {
                this.lineButtonLeft.CheckState = CheckState.Unchecked;
                this._value.Left = new Line(LineStyle.None, System.Drawing.Color.Empty);
            }
            else
            {
                this.lineButtonLeft.CheckState = CheckState.Checked;
                this._value.Left = new Line(_lineStyle, _lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// Same toggle rule, applied to Bottom and the preview's bottom edge.
        /// </summary>
        private void lineButtonBottom_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isChangedByUser)
            {
                return;
            }
            this._isChangedByUser = false;
            if (_lineStyle == _value.Bottom.Style && _lineColor == _value.Bottom.Color)
            {
                this.lineButtonBottom.CheckState = CheckState.Unchecked;
                this._value.Bottom = new Line(LineStyle.None, System.Drawing.Color.Empty);
            }
            else
            {
                this.lineButtonBottom.CheckState = CheckState.Checked;
                this._value.Bottom = new Line(_lineStyle, _lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// Same toggle rule, applied to Top and the preview's top edge.
        /// </summary>
        private void lineButtonTop_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isChangedByUser)
            {
                return;
            }
            this._isChangedByUser = false;
            if (_lineStyle == _value.Top.Style && _lineColor == _value.Top.Color)
            {
                this.lineButtonTop.CheckState = CheckState.Unchecked;
                this._value.Top = new Line(LineStyle.None, System.Drawing.Color.Empty);
            }
            else
            {
                this.lineButtonTop.CheckState = CheckState.Checked;
                this._value.Top = new Line(_lineStyle, _lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// Clears all four sides. The None button is unchecked again so it behaves as a momentary
        /// action rather than a sticky toggle.
        /// </summary>
        private void lineButtonNone_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isChangedByUser)
            {
                return;
            }
            _value.SetAllLines(Color.Empty, LineStyle.None);
            this._isChangedByUser = false;
            this.lineButtonNone.CheckState = CheckState.Unchecked;
            this.lineButtonTop.CheckState = CheckState.Unchecked;
            this.lineButtonBottom.CheckState = CheckState.Unchecked;
            this.lineButtonLeft.CheckState = CheckState.Unchecked;
            this.lineButtonRight.CheckState = CheckState.Unchecked;
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// Applies the current style and color to all four sides. When the current style is None,
        /// the side buttons are unchecked, since the sides are now empty.
        /// </summary>
        private void lineButtonOutline_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isChangedByUser)
            {
                return;
            }
            _value.SetAllLines(_lineColor, _lineStyle);
            this._isChangedByUser = false;
            bool checkBoxState = _lineStyle == LineStyle.None;
            this.lineButtonOutline.CheckState = CheckState.Unchecked;
            this.lineButtonTop.CheckState = checkBoxState ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonBottom.CheckState = checkBoxState ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonLeft.CheckState = checkBoxState ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonRight.CheckState = checkBoxState ? CheckState.Unchecked : CheckState.Checked;
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// Only updates the style used by later clicks; _value and ValueChanged are untouched. A
        /// lost selection (index -1) reselects Outline, which re-enters this handler and sets
        /// _lineStyle to Outline.
        /// </summary>
        private void lineStyleListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isChangedByUser)
            {
                return;
            }

            if (this.lineStyleListBox.SelectedIndex >= 0)
            {
                this._lineStyle = (LineStyle)lineStyleListBox.SelectedItem;
            }
            else
            {
                this.lineStyleListBox.SelectedItem = LineStyle.Outline;
            }
        }

        /// <summary>
        /// Reacts only when the combo reports a user modification. It then resets Modified so the
        /// next edit raises the event again, and recolors the style list samples.
        /// </summary>
        private void colorComboBox_ModifiedChanged(object sender, EventArgs e)
        {
            if (!_isChangedByUser)
            {
                return;
            }
            if (colorComboBox.Modified)
            {
                this._lineColor = (Color)colorComboBox.Value;
                lineStyleListBox.LineColor = _lineColor;
                colorComboBox.Modified = false;
            }

        }

        /// <summary>
        /// The preview is refreshed because it draws the shared _value. The event is raised only
        /// while _isChangedByUser is true; the handlers restore it to true just before calling
        /// here.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            this.charBoxBorderPreview.Refresh();
            this._valueChanged = true;
            if (this.ValueChanged != null && this._isChangedByUser)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region ===CharBoxBorderPreview===

        /// <summary>
        /// Square picture of one cell with corner tick marks and the four border lines. Mouse
        /// movement picks the edge band under the cursor into _flag, painting copies it to _oldFlag
        /// and draws a dotted rectangle there, and a click raises the event for that highlighted
        /// edge.
        /// </summary>
        internal class CharBoxBorderPreview : PictureBox
        {
            /// <summary>
            /// Inset of the border lines from the control's edges; hit bands along each edge are 2
            /// * BorderMargin wide.
            /// </summary>
            private static readonly int BorderMargin = 10;
            /// <summary>
            /// Length of the tick marks drawn outward from each corner.
            /// </summary>
            private static readonly int MarginLineLength = 5;

            private Point _leftTop;
            private Point _leftBottom;
            private Point _rightTop;
            private Point _rightBottom;
            private CharBoxBorderInfo _charBoxBorder;
            private int _flag;//left = 1, top = 2,right = 4,bottom = 8;
            /// <summary>
            /// The flag value last painted as highlighted. OnClick uses it, so a click acts on the
            /// edge the user saw outlined.
            /// </summary>
            private int _oldFlag;
            private Rectangle _leftLineFocusRect;
            private Rectangle _rightLineFocusRect;
            private Rectangle _topLineRect;
            private Rectangle _bottomLineRect;
            private Pen _focusPen;
            public event EventHandler LeftLineClick;
            public event EventHandler RightLineClick;
            public event EventHandler TopLineClick;
            public event EventHandler BottomLineClick;
            public CharBoxBorderPreview()
            {
                _focusPen = new Pen(SystemColors.ControlText);
                _focusPen.DashStyle = DashStyle.Dot;
                this.BackColor = System.Drawing.SystemColors.Window;
                this.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.Width = this.Height = 100;
                SetStyle(ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.FixedHeight, this.AutoSize);
            }

            /// <summary>
            /// Lazily creates an all-None border when nothing has been assigned, so painting never
            /// reads a null value.
            /// </summary>
            public CharBoxBorderInfo CharBoxBorder
            {
                get
                {
                    if (_charBoxBorder == null)
                    {
                        _charBoxBorder = new CharBoxBorderInfo(new Line(LineStyle.None, SystemColors.ActiveBorder));
                    }

                    return _charBoxBorder;
                }
                set
                {
                    _charBoxBorder = value;
                    this.Refresh();
                }
            }

            /// <summary>
            /// Forces a square by setting both sides to the larger dimension. Example at 105 x 105:
            /// the corners are (10,10), (10,94), (94,10) and (94,94), the left band is (0,10,19,84)
            /// and the right band starts at x 85. The top and bottom bands use Height for their
            /// width, which holds only because the control is square.
            /// </summary>
            protected override void OnResize(EventArgs e)
            {
                this.Width = this.Height = this.Width > this.Height ? this.Width : this.Height;

                this._leftTop = new Point(BorderMargin, BorderMargin);
                this._leftBottom = new Point(BorderMargin, this.Height - BorderMargin - 1);

                this._rightTop = new Point(this.Width - BorderMargin - 1, BorderMargin);
                this._rightBottom = new Point(this.Width - BorderMargin - 1, this.Height - BorderMargin - 1);

                this._leftLineFocusRect = new Rectangle(0, BorderMargin, 2 * BorderMargin - 1,
                    this.Height - 2 * BorderMargin - 1);
                this._rightLineFocusRect = new Rectangle(this.Width - 2 * BorderMargin, BorderMargin,
                    2 * BorderMargin - 1, this.Height - 2 * BorderMargin - 1);

                this._topLineRect = new Rectangle(BorderMargin, 0, this.Height - 2 * BorderMargin - 1,
                    2 * BorderMargin - 1);
                this._bottomLineRect = new Rectangle(BorderMargin, this.Height - 2 * BorderMargin,
                    this.Height - 2 * BorderMargin - 1, 2 * BorderMargin - 1);

                base.OnResize(e);
            }

            /// <summary>
            /// Paint order: the visual-style frame, then the corner ticks, then the border lines,
            /// and the dotted focus rectangle last so it sits on top.
            /// </summary>
            protected override void OnPaint(PaintEventArgs pe)
            {
                base.OnPaint(pe);
                Graphics g = pe.Graphics;

                // Cell border
                Pen borderPen = SystemPens.GradientActiveCaption;
                Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                ControlPaint.DrawVisualStyleBorder(g, rect);

                //Four signs
                g.DrawLine(borderPen, this._leftTop.X - MarginLineLength, this._leftTop.Y, this._leftTop.X, this._leftTop.Y);
                g.DrawLine(borderPen, this._leftTop.X, this._leftTop.Y - MarginLineLength, this._leftTop.X, this._leftTop.Y);

                g.DrawLine(borderPen, this._leftBottom.X - MarginLineLength, this._leftBottom.Y, this._leftBottom.X, this._leftBottom.Y);
                g.DrawLine(borderPen, this._leftBottom.X, this._leftBottom.Y + MarginLineLength, this._leftBottom.X, this._leftBottom.Y);

                g.DrawLine(borderPen, this._rightTop.X + MarginLineLength, this._rightTop.Y, this._rightTop.X, this._rightTop.Y);
                g.DrawLine(borderPen, this._rightTop.X, this._rightTop.Y - MarginLineLength, this._rightTop.X, this._rightTop.Y);

                g.DrawLine(borderPen, this._rightBottom.X + MarginLineLength, this._rightBottom.Y, this._rightBottom.X, this._rightBottom.Y);
                g.DrawLine(borderPen, this._rightBottom.X, this._rightBottom.Y + MarginLineLength, this._rightBottom.X, this._rightBottom.Y);

                //cell border
                DrawCharBoxBorder(g);

                //LineFocusRect
                DrawLineFocus(g);

            }

            /// <summary>
            /// Raises the event for the edge highlighted at the last paint; with no edge
            /// highlighted (0), nothing is raised.
            /// </summary>
            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);

                switch (_oldFlag)
                {
                    case 1:
                        if (LeftLineClick != null) LeftLineClick(this, EventArgs.Empty);
                        break;
                    case 2:
                        if (TopLineClick != null) TopLineClick(this, EventArgs.Empty);
                        break;
                    case 3:

                        break;
                    case 4:
                        if (RightLineClick != null) RightLineClick(this, EventArgs.Empty);
                        break;

                    case 8:
                        if (BottomLineClick != null) BottomLineClick(this, EventArgs.Empty);
                        break;

                }


            }

            /// <summary>
            /// Bands are tested in the order left, top, right, bottom, so where bands overlap near
            /// a corner the first test wins. Example at 105 x 105: point (15,15) lies in both the
            /// left and top bands and selects left (1). A repaint happens only when the edge under
            /// the cursor changes.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
            {
                if (e.X <= 2 * BorderMargin && e.Y >= BorderMargin && e.Y <= this.Height - BorderMargin)
                {
                    _flag = 1;
                }
                else if (e.Y <= 2 * BorderMargin && e.X >= BorderMargin && e.X <= this.Width - BorderMargin)
                {
                    _flag = 2;
                }
                else if (e.X >= this.Width - 2 * BorderMargin && e.Y >= BorderMargin && e.Y <= this.Height - BorderMargin)
                {
                    _flag = 4;
                }
                else if (e.Y >= this.Height - 2 * BorderMargin && e.X >= BorderMargin && e.X <= this.Width - BorderMargin)
                {
                    _flag = 8;
                }
                else
                {
                    _flag = 0;
                }

                if (_flag != _oldFlag)
                {
                    this.Refresh();
                }

                base.OnMouseMove(e);
            }

            /// <summary>
            /// Clearing both flags removes the highlight, so a click arriving after the mouse
            /// leaves raises no edge event.
            /// </summary>
            protected override void OnMouseLeave(EventArgs e)
            {
                _flag = _oldFlag = 0;
                this.Refresh();
                base.OnMouseLeave(e);
            }

            /// <summary>
            /// Records the painted flag so a later click matches what is on screen.
            /// </summary>
            protected virtual void DrawLineFocus(Graphics g)
            {
                _oldFlag = _flag;
                switch (_oldFlag)
                {
                    case 1:
                        g.DrawRectangle(_focusPen, _leftLineFocusRect);
                        break;
                    case 2:
                        g.DrawRectangle(_focusPen, _topLineRect);
                        break;
                    case 3:

                        break;
                    case 4:
                        g.DrawRectangle(_focusPen, _rightLineFocusRect);
                        break;

                    case 8:
                        g.DrawRectangle(_focusPen, _bottomLineRect);
                        break;

                }
            }

            /// <summary>
            /// Builds one S_Line per side from CharBoxBorder between the stored corner points; top
            /// and bottom share their endpoints with left and right. The GDI+ Graphics is wrapped
            /// for GridPainter, which draws all four lines, and the wrapper is disposed afterward.
            /// </summary>
            protected virtual void DrawCharBoxBorder(Graphics g)
            {
                GrapeCity.Win.Spread.InputMan.CellType.Grid.S_Line leftLine =
                    new GrapeCity.Win.Spread.InputMan.CellType.Grid.S_Line();
                leftLine.LineStyle = this.CharBoxBorder.Left.Style;
                leftLine.LineColor = this.CharBoxBorder.Left.Color;
                leftLine.StartPoint = _leftTop;
                leftLine.EndPoint = _leftBottom;

                GrapeCity.Win.Spread.InputMan.CellType.Grid.S_Line rightLine =
                    new GrapeCity.Win.Spread.InputMan.CellType.Grid.S_Line();
                rightLine.LineStyle = this.CharBoxBorder.Right.Style;
                rightLine.LineColor = this.CharBoxBorder.Right.Color;
                rightLine.StartPoint = _rightTop;
                rightLine.EndPoint = _rightBottom;

                GrapeCity.Win.Spread.InputMan.CellType.Grid.S_Line topLine =
                    new GrapeCity.Win.Spread.InputMan.CellType.Grid.S_Line();
                topLine.LineStyle = this.CharBoxBorder.Top.Style;
                topLine.LineColor = this.CharBoxBorder.Top.Color;
                topLine.StartPoint = _leftTop;
                topLine.EndPoint = _rightTop;

                GrapeCity.Win.Spread.InputMan.CellType.Grid.S_Line bottomLine =
                    new GrapeCity.Win.Spread.InputMan.CellType.Grid.S_Line();
                bottomLine.LineStyle = this.CharBoxBorder.Bottom.Style;
                bottomLine.LineColor = this.CharBoxBorder.Bottom.Color;
                bottomLine.StartPoint = _leftBottom;
                bottomLine.EndPoint = _rightBottom;

                ArrayList lines = new ArrayList();
                lines.Add(leftLine);
                lines.Add(rightLine);
                lines.Add(topLine);
                lines.Add(bottomLine);

                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics grpGraphic = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.FromGdiplusGraphics(g);

                GridPainter.Draw(grpGraphic, lines);

                grpGraphic.Dispose();

            }
        }
        #endregion

    }
}
