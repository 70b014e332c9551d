using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The zoom dialog: the active sheet's zoom in percent (10 to 400), set on the sheet with OK.
    /// Its texts are not in the sources: the controls show none.
    /// </summary>
    public class Zoom : Form
    {
        private readonly RalraNo spread;
        private readonly NumericUpDown percent;

        public Zoom(RalraNo spread)
        {
            this.spread = spread;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(200, 70);
            percent = new NumericUpDown { Minimum = 10, Maximum = 400, Left = 10, Top = 10, Width = 180 };
            percent.Value = Math.Max(percent.Minimum, Math.Min(percent.Maximum, (decimal)Math.Round(spread.ActiveSheet.ZoomFactor * 100)));
            Button ok = new Button { DialogResult = DialogResult.OK, Left = 30, Top = 40, Width = 75 };
            Button cancel = new Button { DialogResult = DialogResult.Cancel, Left = 115, Top = 40, Width = 75 };
            ok.Click += (s, e) => this.spread.ActiveSheet.ZoomFactor = (float)percent.Value / 100f;
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { percent, ok, cancel });
        }
    }
}
