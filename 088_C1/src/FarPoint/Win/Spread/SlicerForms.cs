using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Slicers;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Insert Slicers: the table's columns with check boxes; OK adds a slicer cache on each checked column and its slicer on
    /// the table's worksheet at the given location (drawing pixels).
    /// </summary>
    public class SlicerInsertForm : Dialogs.DialogForm
    {
        private readonly ITable table;
        private readonly Point location;
        private readonly CheckedListBox columns = new CheckedListBox { Name = "Columns", Width = 200, Height = 160, CheckOnClick = true };

        public SlicerInsertForm(ITable table, Point location) : base("InsertSlicers")
        {
            this.table = table;
            this.location = location;
            for (int i = 0; i < table.TableColumns.Count; i++)
                columns.Items.Add(table.TableColumns[i].Name);
            AddField(null, columns);
        }

        protected override bool Apply()
        {
            if (columns.CheckedIndices.Count == 0)
                return false;
            IWorksheet worksheet = table.Worksheet;
            foreach (int column in columns.CheckedIndices)
                worksheet.Workbook.SlicerCaches.Add(table, column).Slicers.Add(worksheet, x: location.X, y: location.Y);
            return true;
        }
    }

    /// <summary>
    /// Slicer Settings for the selected slicers: caption, header shown, item order. OK sets them on every slicer (the
    /// order on each slicer's cache).
    /// </summary>
    public class SlicerSettingsForm : Dialogs.DialogForm
    {
        private readonly IList<ISlicer> slicers;
        private readonly TextBox caption;
        private readonly CheckBox displayHeader;
        private readonly ComboBox sort;

        public SlicerSettingsForm(IList<ISlicer> slicers, IWorkbook workbook) : base("SlicerSettings")
        {
            this.slicers = slicers;
            ISlicer first = slicers.Count > 0 ? slicers[0] : null;
            caption = AddField("Caption", new TextBox { Text = first?.Caption });
            displayHeader = AddField("DisplayHeader", new CheckBox { Checked = first?.DisplayHeader ?? true });
            sort = AddField("SortItems", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            sort.Items.AddRange(new object[] { SlicerSort.Ascending, SlicerSort.Descending, SlicerSort.DataSourceOrder });
            sort.SelectedItem = first?.SlicerCache.SortItems ?? SlicerSort.Ascending;
        }

        protected override bool Apply()
        {
            foreach (ISlicer slicer in slicers)
            {
                slicer.Caption = caption.Text;
                slicer.DisplayHeader = displayHeader.Checked;
                slicer.SlicerCache.SortItems = (SlicerSort)sort.SelectedItem;
            }
            return true;
        }
    }
}
