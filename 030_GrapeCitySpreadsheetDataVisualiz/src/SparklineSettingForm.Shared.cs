/*
 * Two small WinForms controls used by the sparkline setting dialogs. ToggleFlatButton is a flat,
 * borderless button; each click flips IsToggled, and the button shows a light gray background
 * while toggled. UnitNumericUpDown is a NumericUpDown that places a unit label, "%" by default,
 * just after the typed number and moves it as the text changes. It also shows the minimum value as
 * cue text in its inner text box through a Win32 message, and caps the typed length at the number
 * of characters in the maximum.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Spread.Controls;

[ToolboxItem(false)]
internal class ToggleFlatButton : Button
{
    private bool _isChecked; 
    private Color _checkColor = Color.LightGray;
    public ToggleFlatButton()
    {
        this.FlatAppearance.BorderSize = 0;
        this.FlatStyle = FlatStyle.Flat;
        // Hover and press colors match the toggled color, so the button looks the same whether it
        // is pressed, hovered or toggled on.
        this.FlatAppearance.MouseDownBackColor = this._checkColor;
        this.FlatAppearance.MouseOverBackColor = this._checkColor;
    }
    public bool IsToggled
    {
        get { return this._isChecked; }
        set
        {
            // The background is repainted only when the state actually changes.
            if (this._isChecked != value)
            {
                this._isChecked = value;
                this.BackColor = this._isChecked ? this._checkColor : Color.Transparent;
            }
        }
    }

    protected override void OnClick(EventArgs e)
    {
        // The state flips before base.OnClick raises Click, so Click handlers already see the new
        // value.
        this.IsToggled = !this.IsToggled;
        base.OnClick(e);
    }
    protected override void OnMouseHover(EventArgs e)
    {
        base.OnMouseHover(e);
    }
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        this.FlatAppearance.BorderColor = Color.White;
    }
}

[ToolboxItem(false)]
internal class UnitNumericUpDown : NumericUpDown
{
    private Label _labelHelper;
    private const int PADDING = 16;
    internal TextBox InnerTextBox;
    /// <summary>
    /// Win32 message that sets a text box's cue banner; the wParam of 1 keeps the cue visible while
    /// the box has focus.
    /// </summary>
    private const int EM_SETCUEBANNER = 0x1501;
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

    public UnitNumericUpDown() : this("%") { }

    private int labelMargin = 7;

    public UnitNumericUpDown(string label)
    {
        bool hasLabel = !string.IsNullOrEmpty(label);
        if (hasLabel)
        {
            // The label starts as a 16-pixel square; once the inner text box is found it is moved
            // and resized to match it.
            _labelHelper = new Label() { Text = label };
            _labelHelper.Width = PADDING;
            _labelHelper.BackColor = Color.Transparent;
            _labelHelper.Height = PADDING;
            _labelHelper.Padding = new Padding(0, 0, 0, 0);
            _labelHelper.Font = this.Font; 
            this.Controls.Add(_labelHelper);
            _labelHelper.BringToFront();
            _labelHelper.Left = labelMargin;
            _labelHelper.Top = 2;
            _labelHelper.Click += _labelHelper_Click;
        }
        // The inner editing text box is found among the child controls; its length starts at 3
        // characters, and MaximumValue later replaces that cap.
        foreach (Control ctrl in Controls)
        {
            if (ctrl is TextBox txtbox)
            {
                InnerTextBox = txtbox;
                txtbox.MaxLength = 3;
                txtbox.TextChanged += OnTextBoxTextChanged;
                if (hasLabel)
                {
                    // The label sits at the wider of the minimum's text and the current text, so
                    // with a minimum of 0 and an empty box it still sits just past the width of
                    // "0".
                    this._labelHelper.Left = GetTextWidth(txtbox, this.MinimumValue.ToString());
                    this._labelHelper.Height = txtbox.Height;
                    this._labelHelper.Top = txtbox.Top;
                    this._labelHelper.TextAlign = ContentAlignment.TopLeft;
                }
            }
        }
        SendMessage(this.InnerTextBox.Handle, EM_SETCUEBANNER, 1, this.MinimumValue.ToString());
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged(e);
        if (this._labelHelper != null)
            this._labelHelper.Width = this.Enabled ? PADDING : 0;
    }

    public decimal MinimumValue
    {
        get { return base.Minimum; }
        set
        {
            base.Minimum = value;
            SendMessage(this.InnerTextBox.Handle, EM_SETCUEBANNER, 1, this.MinimumValue.ToString());
        }
    }
    public decimal MaximumValue
    {
        get { return base.Maximum; }
        set
        {
            base.Maximum = value;
            // The cap is the length of the maximum's text: a maximum of 100 gives 3 characters and
            // 1000 gives 4.
            this.InnerTextBox.MaxLength = value.ToString().Length;
        }
    }
    private void _labelHelper_Click(object sender, EventArgs e)
    {
        // Clicking the unit label moves focus to the control, as if the number itself had been
        // clicked.
        base.Focus();
    }
    private void OnTextBoxTextChanged(object sender, EventArgs e)
    {
        var txtbox = sender as TextBox;
        if (txtbox != null && _labelHelper != null)
        {
            this._labelHelper.Left = GetTextWidth(txtbox, this.MinimumValue.ToString());
        }
    }

    /// <summary>
    /// Measures both strings in the control's font on a Graphics made from this control's window
    /// and returns the larger width, truncated to whole pixels.
    /// </summary>
    private int GetTextWidth(TextBox control, string v)
    {
        using (var g = Graphics.FromHwnd(Handle))
        {
            int textWidth = (int)g.MeasureString(v, control.Font).Width;
            int valueWidth = (int)g.MeasureString(control.Text, control.Font).Width;
            return Math.Max(textWidth, valueWidth);
        }
    }

    private int GetTextHeight(Label control)
    {
        using (var g = Graphics.FromHwnd(Handle))
        {
            int height = (int)g.MeasureString(control.Text, control.Font).Height;
            return height;
        }
    }
}
