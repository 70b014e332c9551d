using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The symbol dialog: the characters of the control's font from U+0021 to U+00FF (and the general
    /// punctuation, arrows and mathematical operators blocks), one button each; a click puts the
    /// character into the text being edited.
    /// </summary>
    public static class SymbolDialog
    {
        /// <summary>Shows the dialog; the character picked goes into the cell editor (started on the active cell when none is open).</summary>
        public static void Insert(RalraNo spread)
        {
            string symbol = null;
            using (Form form = new Form { FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(520, 360) })
            {
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
                foreach (int[] block in new[] { new[] { 0x21, 0x7E }, new[] { 0xA1, 0xFF }, new[] { 0x2010, 0x206F }, new[] { 0x2190, 0x21FF }, new[] { 0x2200, 0x22FF } })
                {
                    for (int c = block[0]; c <= block[1]; c++)
                    {
                        Button button = new Button { Text = ((char)c).ToString(), Width = 28, Height = 28, Font = spread.Font, Margin = new Padding(1) };
                        button.Click += (s, e) =>
                        {
                            symbol = ((Button)s).Text;
                            form.DialogResult = DialogResult.OK;
                        };
                        panel.Controls.Add(button);
                    }
                }
                form.Controls.Add(panel);
                if (form.ShowDialog(spread) != DialogResult.OK)
                    return;
            }
            if (!spread.EditMode)
                spread.StartCellEditing();
            if (spread.EditingControl2 is TextBoxBase editor)
                editor.SelectedText = symbol;
        }
    }
}
