using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// The plain frame of the built-in dialogs: a column of labelled fields over OK and Cancel. The dialogs'
    /// localized strings are not in the sources, so captions and labels show their resource names.
    /// </summary>
    public class DialogForm : Form
    {
        private readonly TableLayoutPanel fields;

        public DialogForm(string name)
        {
            Name = name;
            Text = name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            fields = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Top, Padding = new Padding(8) };
            var ok = new Button { Name = "OK", Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Bottom, Padding = new Padding(8) };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(fields);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ok.Click += (s, e) => { if (!Apply()) DialogResult = DialogResult.None; };
        }

        /// <summary>Adds a field under a label (its resource name); a null name spans both columns.</summary>
        protected T AddField<T>(string name, T control) where T : Control
        {
            if (name != null)
                control.Name = name;
            if (control is TextBox || control is NumericUpDown || control is ComboBox)
                control.Width = 160;
            if (name == null)
            {
                fields.Controls.Add(control);
                fields.SetColumnSpan(control, 2);
            }
            else
            {
                fields.Controls.Add(new Label { Text = name, AutoSize = true, Anchor = AnchorStyles.Left });
                fields.Controls.Add(control);
            }
            return control;
        }

        /// <summary>Called on OK: does the dialog's work; false keeps the dialog open.</summary>
        protected virtual bool Apply() => true;

        /// <summary>A number box for sizes in pixels.</summary>
        protected static NumericUpDown SizeBox(float value) =>
            new NumericUpDown { Minimum = 0, Maximum = 4096, DecimalPlaces = 0, Value = (decimal)System.Math.Min(4096f, System.Math.Max(0f, value)) };
    }
}
