using System.Data;
using System.Text;
using GrapeCity.Win.Editors;

namespace Ns.Controls
{
    /// <summary>
    /// Settings that the product's input controls share: border and colours, the mandatory and
    /// error states, the help id and the tooltip text.
    /// </summary>
    public abstract class ucInputBase : UserControl
    {
        protected static readonly Color MandatoryColor = Color.FromArgb(255, 242, 204);
        protected static readonly Color ErrorColor = Color.FromArgb(255, 220, 220);
        private Color bgColor = Color.White;
        private bool mandatory, disable, border = true;
        private string errorMessage = string.Empty;
        private readonly ToolTip toolTip = new ToolTip();

        protected ucInputBase()
        {
            Padding = new Padding(1);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>The control that takes the input.</summary>
        protected abstract Control Editor { get; }

        public Color BgColor
        {
            get { return bgColor; }
            set { bgColor = value; ShowState(); }
        }

        public bool Border
        {
            get { return border; }
            set { border = value; Invalidate(); }
        }

        public Color BorderColor { get; set; } = Color.LightGray;

        /// <summary>A mandatory input shows the mandatory colour while it is empty.</summary>
        public bool Mandatory
        {
            get { return mandatory; }
            set { mandatory = value; ShowState(); }
        }

        public bool Disable
        {
            get { return disable; }
            set { disable = value; Editor.Enabled = !value; }
        }

        public bool ErrorMessageShow { get; set; } = true;
        public int ErrorMsgFontSize { get; set; }
        public string HelpId { get; set; } = string.Empty;
        public bool HighlightText { get; set; }
        public bool AllowDataCheck { get; set; }
        public bool AllowToolTip { get; set; }
        public bool PlaceHolderShow { get; set; }
        public string PlaceHolderText { get; set; } = string.Empty;

        /// <summary>Enter moves to the next control and Shift+Enter to the previous one.</summary>
        public bool AllowNextBackShortCut { get; set; }

        public string ToolTipMessage
        {
            get { return toolTip.GetToolTip(Editor); }
            set { toolTip.SetToolTip(Editor, value); }
        }

        /// <summary>Raised when the input gets the focus.</summary>
        public event EventHandler UcTextBox_GetFocus;

        /// <summary>Shows a message; as an error it colours the input and shows the message as its tooltip.</summary>
        public void SetMessage(string message, bool error)
        {
            errorMessage = error ? message ?? string.Empty : string.Empty;
            if (ErrorMessageShow)
                toolTip.SetToolTip(Editor, message ?? string.Empty);
            ShowState();
        }

        public bool HasError => errorMessage.Length != 0;

        protected abstract bool IsEmpty { get; }

        protected void ShowState()
        {
            Editor.BackColor = HasError ? ErrorColor : mandatory && IsEmpty ? MandatoryColor : bgColor;
            BackColor = Editor.BackColor;
        }

        protected void HookEditor()
        {
            Editor.Dock = DockStyle.Fill;
            Controls.Add(Editor);
            Editor.GotFocus += (s, e) =>
            {
                if (HighlightText && Editor is TextBoxBase box)
                    box.SelectAll();
                UcTextBox_GetFocus?.Invoke(this, e);
            };
            Editor.KeyDown += (s, e) =>
            {
                if (AllowNextBackShortCut && e.KeyCode == Keys.Enter && !(Editor is TextBox t && t.Multiline))
                {
                    FindForm()?.SelectNextControl(this, !e.Shift, true, true, true);
                    e.SuppressKeyPress = true;
                }
            };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (border)
                using (var pen = new Pen(HasError ? Color.Red : BorderColor))
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }

        /// <summary>Puts the focus into the input.</summary>
        public void SetForcus()
        {
            Editor.Focus();
        }
    }

    /// <summary>
    /// The product's text input: a text box with a length limit in characters or Shift-JIS bytes,
    /// an input format ("9": digits only), spaces allowed or not, and a jump to the next control
    /// when the last character is typed.
    /// </summary>
    public class ucTextBox : ucInputBase
    {
        private static readonly Encoding ShiftJis = CodePagesShiftJis();
        private readonly TextBox box = new TextBox { BorderStyle = BorderStyle.None };
        private int maxLength = 32767;

        public ucTextBox()
        {
            HookEditor();
            box.KeyPress += OnBoxKeyPress;
            box.TextChanged += (s, e) => ShowState();
        }

        protected override Control Editor => box;

        protected override bool IsEmpty => box.TextLength == 0;

        public TextBox InputTextBoxControl => box;

        public string InputText
        {
            get { return box.Text; }
            set { box.Text = value ?? string.Empty; ShowState(); }
        }

        /// <summary>"9" takes digits only; empty takes anything.</summary>
        public string InputTextFormat { get; set; } = string.Empty;

        public AllowSpace AllowSpace { get; set; } = AllowSpace.Both;
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; box.MaxLength = MaxLengthUnit == LengthUnit.Char ? value : 32767; }
        }

        public LengthUnit MaxLengthUnit { get; set; }
        public bool ExitOnLastChar { get; set; }
        public bool ReadOnly { get => box.ReadOnly; set => box.ReadOnly = value; }
        public bool MultiRow { get => box.Multiline; set => box.Multiline = value; }
        public ScrollBars ScrollBars { get => box.ScrollBars; set => box.ScrollBars = value; }
        public int SelectionStart { get => box.SelectionStart; set => box.SelectionStart = value; }
        public int SelectionLength { get => box.SelectionLength; set => box.SelectionLength = value; }
        public bool CaretHide { get; set; }
        public int LineSpace { get; set; }

        public ContentAlignment TextAlignment
        {
            get { return box.TextAlign == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : box.TextAlign == HorizontalAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft; }
            set { box.TextAlign = value.ToString().EndsWith("Right") ? HorizontalAlignment.Right : value.ToString().EndsWith("Center") ? HorizontalAlignment.Center : HorizontalAlignment.Left; }
        }

        public new ImeMode ImeMode
        {
            get { return box.ImeMode; }
            set { box.ImeMode = value; }
        }

        /// <summary>The length of text as MaxLengthUnit counts it.</summary>
        public int LengthOf(string text)
        {
            return MaxLengthUnit == LengthUnit.Byte ? ShiftJis.GetByteCount(text) : text.Length;
        }

        private void OnBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
                return;
            bool narrowSpace = e.KeyChar == ' ', wideSpace = e.KeyChar == '\u3000';
            if (InputTextFormat == "9" && !char.IsDigit(e.KeyChar)
                || narrowSpace && AllowSpace != AllowSpace.Narrow && AllowSpace != AllowSpace.Both
                || wideSpace && AllowSpace != AllowSpace.Wide && AllowSpace != AllowSpace.Both
                || LengthOf(box.Text.Remove(box.SelectionStart, box.SelectionLength) + e.KeyChar) > maxLength)
            {
                e.Handled = true;
                return;
            }
            if (ExitOnLastChar && LengthOf(box.Text.Remove(box.SelectionStart, box.SelectionLength) + e.KeyChar) == maxLength)
                BeginInvoke(new Action(() => FindForm()?.SelectNextControl(this, true, true, true, true)));
        }

        private static Encoding CodePagesShiftJis()
        {
            try
            {
                return Encoding.GetEncoding(932);
            }
            catch (NotSupportedException)
            {
                return Encoding.UTF8;
            }
        }
    }

    /// <summary>
    /// The product's drop-down list over a table: ShowColumn is the column that gives the value
    /// (SelectValue), MultiColumnDispIndex the columns shown ("1" or "0,1"), joined by
    /// MultiColumnSeparator.
    /// </summary>
    public class ucComboBox : ucInputBase
    {
        private readonly ComboBox combo = new ComboBox { FlatStyle = FlatStyle.Flat, DropDownStyle = ComboBoxStyle.DropDownList };
        private DataTable table = new DataTable();

        public ucComboBox()
        {
            HookEditor();
            combo.SelectedIndexChanged += (s, e) => ShowState();
            combo.MouseWheel += (s, e) =>
            {
                if (!SpinOnWheel && e is HandledMouseEventArgs h)
                    h.Handled = true;
            };
        }

        protected override Control Editor => combo;

        protected override bool IsEmpty => combo.SelectedIndex < 0;

        public int ShowColumn { get; set; }
        public string MultiColumnDispIndex { get; set; } = string.Empty;
        public string MultiColumnSeparator { get; set; } = string.Empty;
        public bool ListHeaderShow { get; set; }
        public bool SpinOnWheel { get; set; }

        public ComboBoxStyle DDLStyle
        {
            get { return combo.DropDownStyle; }
            set { combo.DropDownStyle = value; }
        }

        /// <summary>Fills the list with the table's rows.</summary>
        public void ShowControl(DataTable dt)
        {
            table = dt ?? new DataTable();
            int[] shown = MultiColumnDispIndex.Split(',').Select(s => int.TryParse(s.Trim(), out int i) ? i : -1).Where(i => i >= 0 && i < table.Columns.Count).ToArray();
            if (shown.Length == 0)
                shown = new[] { Math.Min(ShowColumn, Math.Max(0, table.Columns.Count - 1)) };
            combo.Items.Clear();
            foreach (DataRow row in table.Rows)
                combo.Items.Add(string.Join(MultiColumnSeparator, shown.Where(i => i < table.Columns.Count).Select(i => Convert.ToString(row[i]))));
            combo.SelectedIndex = -1;
            ShowState();
        }

        public int SelectIndex
        {
            get { return combo.SelectedIndex; }
            set { combo.SelectedIndex = value >= 0 && value < combo.Items.Count ? value : -1; }
        }

        public string SelectText
        {
            get { return combo.SelectedIndex < 0 ? string.Empty : combo.Text; }
            set { combo.SelectedIndex = combo.Items.IndexOf(value ?? string.Empty); }
        }

        /// <summary>The ShowColumn value of the chosen row ("" with none); setting it chooses the row that has it.</summary>
        public object SelectValue
        {
            get { return combo.SelectedIndex < 0 || ShowColumn >= table.Columns.Count ? string.Empty : table.Rows[combo.SelectedIndex][ShowColumn]; }
            set
            {
                string text = Convert.ToString(value);
                int index = -1;
                for (int r = 0; r < table.Rows.Count && ShowColumn < table.Columns.Count; r++)
                    if (Convert.ToString(table.Rows[r][ShowColumn]) == text)
                    {
                        index = r;
                        break;
                    }
                combo.SelectedIndex = index;
            }
        }
    }

    /// <summary>The product's number input: digits, one sign and one decimal point, kept between MinValue and MaxValue.</summary>
    public class ucNumber : ucInputBase
    {
        private readonly TextBox box = new TextBox { BorderStyle = BorderStyle.None, TextAlign = HorizontalAlignment.Right };

        public ucNumber()
        {
            HookEditor();
            box.KeyPress += (s, e) =>
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != '-')
                    e.Handled = true;
            };
            box.Leave += (s, e) => InputValue = InputValue;
        }

        protected override Control Editor => box;

        protected override bool IsEmpty => box.TextLength == 0;

        /// <summary>The number typed, or null; a number past the limits is kept at the limit.</summary>
        public decimal? InputValue
        {
            get { return decimal.TryParse(box.Text, out decimal value) ? value : (decimal?)null; }
            set { box.Text = value == null ? string.Empty : Math.Min(MaxValue, Math.Max(MinValue, value.Value)).ToString(); ShowState(); }
        }

        public decimal MaxValue { get; set; } = decimal.MaxValue;
        public decimal MinValue { get; set; } = decimal.MinValue;
        public int MaxLength { get => box.MaxLength; set => box.MaxLength = value; }
        public bool ReadOnly { get => box.ReadOnly; set => box.ReadOnly = value; }
        public ContentAlignment ContentAlignment { get; set; } = ContentAlignment.MiddleRight;
        public bool AllowSpinButton { get; set; }
        public ButtonVisibility Calculator { get; set; }
        public EditMode EditMode { get; set; }
        public bool ExitOnLastChar { get; set; }
        public object FieldFormat { get; set; }
        public FlatStyleEx FlatStyle { get; set; }
        public MaxMinBehavior InputOverBehavior { get; set; }
        public Color NegativeForeColor { get; set; } = Color.Black;
        public Color PositiveForeColor { get; set; } = Color.Black;
        public int NegativeLength { get; set; }
        public int PositiveLength { get; set; }
        public RoundPattern RoundType { get; set; }
        public decimal SpinIncrement { get; set; } = 1;
        public bool SpinOnKeys { get; set; }
        public bool SpinOnWheel { get; set; }
        public bool SpinOnWrap { get; set; }
        public ValueSignControl ValueSign { get; set; }
    }

    /// <summary>Shows a help entry (subject and text) in a small window over the form.</summary>
    public class ucHelpMessageDisplay : UserControl
    {
        public void ucHelpMessageDisplay_Show(Form owner, string subject, string text)
        {
            using (var form = new Form { Text = subject, StartPosition = FormStartPosition.CenterParent, Size = new Size(480, 320), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                form.Controls.Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Text = text });
                form.ShowDialog(owner);
            }
        }
    }
}
