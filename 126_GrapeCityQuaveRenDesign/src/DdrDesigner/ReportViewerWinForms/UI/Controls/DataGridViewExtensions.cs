/*
 * Adds a DataGridView extension that applies one height to the row template and to every existing
 * row.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal static class DataGridViewExtensions
    {
        public static void UpdateRowsHeight(this DataGridView dataGridView, int rowHeight)
        {
            // When the template already has this height, existing rows are not revisited, so rows
            // sized separately keep their height.
            if (rowHeight == dataGridView.RowTemplate.Height)
                return;

            dataGridView.RowTemplate.Height = rowHeight;
            for (int rowIndex = 0; rowIndex < dataGridView.RowCount; rowIndex++)
            {
                dataGridView.Rows[rowIndex].Height = rowHeight;
            }
        }
    }
}
