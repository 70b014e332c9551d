using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>The move-chart dialog: the sheets of the control in a list; OK moves the chart onto the chosen sheet.</summary>
    public class MoveChart : Form
    {
        private readonly RalraNo spread;
        private readonly SpreadChart chart;
        private readonly ComboBox sheetList = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public MoveChart(RalraNo spread, SpreadChart chart)
        {
            this.spread = spread;
            this.chart = chart;
            Text = "MoveChart";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 84);
            sheetList.SetBounds(12, 12, 296, 24);
            foreach (SheetView sheet in spread.Sheets)
                sheetList.Items.Add(sheet.SheetName);
            SheetView current = chart?.GetSheetView();
            if (current != null)
                sheetList.SelectedIndex = spread.Sheets.IndexOf(current);
            Button ok = new Button { Text = DialogResult.OK.ToString(), DialogResult = DialogResult.OK };
            ok.SetBounds(152, 48, 75, 24);
            Button cancel = new Button { Text = DialogResult.Cancel.ToString(), DialogResult = DialogResult.Cancel };
            cancel.SetBounds(233, 48, 75, 24);
            Controls.AddRange(new Control[] { sheetList, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && chart != null && sheetList.SelectedIndex >= 0)
                Move(spread.Sheets[sheetList.SelectedIndex]);
            base.OnFormClosing(e);
        }

        /// <summary>Takes the chart out of its sheet's drawing container and puts it into the target sheet's.</summary>
        internal void Move(SheetView target)
        {
            SheetView source = chart.GetSheetView();
            if (source == target)
                return;
            source?.DrawingContainer.ContainedObjects.Remove(chart);
            if (spread.ActiveWindowlessObject == chart)
                spread.ActiveWindowlessObject = null;
            target.DrawingContainer.ContainedObjects.Add(chart);
            chart.Sheet = target;
            spread.Invalidate();
        }
    }
}
