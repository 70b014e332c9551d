using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>The select-data dialog (modeless): the chart's data range as a reference formula; OK sets it on the chart.</summary>
    public class ChartSelectDataSource : Form
    {
        private readonly SpreadChart chart;
        private readonly TextBox formulaBox = new TextBox();

        public ChartSelectDataSource(RalraNo spread, SpreadChart chart)
        {
            this.chart = chart;
            Text = "ChartSelectDataSource";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 84);
            formulaBox.SetBounds(12, 12, 296, 24);
            formulaBox.Text = chart?.DataFormula ?? string.Empty;
            Button ok = new Button { Text = DialogResult.OK.ToString(), DialogResult = DialogResult.OK };
            ok.SetBounds(152, 48, 75, 24);
            ok.Click += (s, e) => Close();
            Button cancel = new Button { Text = DialogResult.Cancel.ToString(), DialogResult = DialogResult.Cancel };
            cancel.SetBounds(233, 48, 75, 24);
            cancel.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { formulaBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && chart != null)
                chart.DataFormula = formulaBox.Text.Trim();
            base.OnFormClosing(e);
        }
    }
}
