namespace C1.Win.Input
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using C1.Win.Input.Base;
    using C1.Win.Input.Styles;
    using C1.Win.Input.UIAutomation;

    /// <summary>
    /// Text box that holds a number of <see cref="C1TextBoxBase.DataType"/> (decimal unless set).
    /// While it has the focus, keys are edited digit by digit through NumericInputHandler and
    /// NumericEditLogic in the format that FormatType/CustomFormat give; on leaving, the edited
    /// number becomes the Value, which the base logic formats, parses and validates.
    /// </summary>
    internal class NumericEdit : C1TextBoxBase, ITextEditorBase, IUiaElementHost
    {
        private readonly NumericInputHandler _input;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericEdit"/> class.
        /// </summary>
        public NumericEdit()
            : base(new NumericEditThemeProvider())
        {
            _input = new NumericInputHandler(this);
            SetView(new TextBoxBaseView());
            DataType = typeof(decimal);
            HostedTextBox.KeyDown += HostedTextBox_KeyDown;
            HostedTextBox.KeyPress += HostedTextBox_KeyPress;
            ApplyStyle();
        }

        /// <summary>
        /// Gets or sets the numeric edit styles.
        /// </summary>
        public NumericEditStyles Styles
        {
            get
            {
                return ThemeProvider.CurrentTheme as NumericEditStyles;
            }
            set
            {
                if (ThemeProvider.CurrentTheme != value)
                {
                    ThemeProvider.CurrentTheme.Copy(value);
                }
            }
        }

        /// <summary>
        /// The numeric text box view: its first child is the layout grid of editor and buttons.
        /// </summary>
        internal new TextBoxBaseView View => (TextBoxBaseView)base.View;

        protected override UiaControl CreateUiaControl() => new NumericEditorProvider(this);

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            BeginNumericEdit();
        }

        protected override void OnLeave(EventArgs e)
        {
            EndNumericEdit();
            base.OnLeave(e);
        }

        /// <summary>
        /// Puts the current Value into the edit logic in the edit format. A value of another type
        /// is converted to DataType first; null or DBNull edits an empty number.
        /// </summary>
        internal bool BeginNumericEdit()
        {
            if (ReadOnly || !_input.TryApplyFormat(FormatType, CustomFormat, DataType))
                return false;
            object value = Value;
            if (value != null && value != DBNull.Value && value.GetType() != DataType)
                value = Convert.ChangeType(value, DataType, CultureInfo);
            _input.SetValue(value);
            return true;
        }

        /// <summary>
        /// Ends digit editing: empty text gives a null value, otherwise the edited number is
        /// stored as Value.
        /// </summary>
        internal void EndNumericEdit()
        {
            if (!_input.IsEditing)
                return;
            _input.IsValidInput();
            object value = _input.GetValue();
            _input.IsEditing = false;
            Value = value;
        }

        private void HostedTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            _input.HandleKeyDown(e);
        }

        private void HostedTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            _input.HandleKeyPress(e);
        }

        #region ITextEditorBase

        CultureInfo ITextEditorBase.CultureInfo => CultureInfo;

        /// <summary>
        /// The edit logic reads this as the longest text it may write: MaxLength, or no limit.
        /// </summary>
        int ITextEditorBase.GetCaretIndex()
        {
            return MaxLength <= 0 ? int.MaxValue : MaxLength;
        }

        string ITextEditorBase.Text => HostedTextBox.Text;

        void ITextEditorBase.SetText(string text, bool raiseChanged)
        {
            HostedTextBox.Text = text;
            if (raiseChanged)
                Modified = true;
        }

        int ITextEditorBase.SelectionStart => HostedTextBox.SelectionStart;

        int ITextEditorBase.SelectionLength => HostedTextBox.SelectionLength;

        void ITextEditorBase.ClearSelection()
        {
            HostedTextBox.SelectionLength = 0;
        }

        void ITextEditorBase.SelectRange(int start, int length)
        {
            HostedTextBox.Select(start, length);
        }

        bool ITextEditorBase.HasSelection()
        {
            return HostedTextBox.SelectionLength > 0;
        }

        #endregion
    }
}
