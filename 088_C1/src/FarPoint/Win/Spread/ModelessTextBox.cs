using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The reference box of the modeless setting forms (030's sparkline dialogs): a text box (<see cref="TextBox"/>) for a
    /// range or formula argument, with the settings of how a range picked on the grid is written into it.
    /// </summary>
    [ToolboxItem(false)]
    public class ModelessTextBox : UserControl
    {
        private readonly TextBox textBox = new TextBox();

        public ModelessTextBox()
            : this(false)
        {
        }

        /// <param name="autoExcludeSheetName">The first value of <see cref="AutoExcludeSheetName"/>.</param>
        public ModelessTextBox(bool autoExcludeSheetName)
        {
            AutoExcludeSheetName = autoExcludeSheetName;
            FormulaAsRelative = true;
            SeparatorChar = ',';
            LastText = string.Empty;
            DisableText = string.Empty;
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(textBox);
            Height = textBox.PreferredHeight;
        }

        /// <summary>The inner text box (the forms hook its events and focus it).</summary>
        [Browsable(false)]
        public TextBox TextBox => textBox;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>A range of the sheet the form works on is written without its sheet name.</summary>
        public bool AutoExcludeSheetName { get; set; }

        /// <summary>Chooses the kind of reference the forms write into the box (the Histogram form: absolute when set, relative when not).</summary>
        public bool FormulaAsRelative { get; set; }

        /// <summary>A picked range is written after an equal sign (false for boxes of plain text, such as a URL).</summary>
        [DefaultValue(false)]
        public bool AutoIncludeEqualSign { get; set; }

        /// <summary>The character between two ranges of the box.</summary>
        [DefaultValue(',')]
        public char SeparatorChar { get; set; }

        /// <summary>A picked range replaces the range reference at the caret instead of being added to the text.</summary>
        [DefaultValue(false)]
        public bool PreferModifyRangeReference { get; set; }

        /// <summary>The box stands alone in the form's compact (collapsed) layout.</summary>
        public bool IsCompact { get; set; }

        /// <summary>The text the box held before a range was picked into it.</summary>
        public string LastText { get; set; }

        /// <summary>The text shown while the box is disabled.</summary>
        public string DisableText { get; set; }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textBox.Focus();
        }
    }
}
