using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        private object dataSource;

        /// <summary>
        /// The data the sheet shows: a table (a DataSet gives its first table) or a list. Setting it
        /// fills the sheet, a row a record and a column a field under the field's name; null drops
        /// the source and leaves the cells as they are.
        /// </summary>
        [DefaultValue(null), AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                if (value != null)
                    Fill(value is DataSet set && set.Tables.Count > 0 ? set.Tables[0] : value);
            }
        }

        private void Fill(object source)
        {
            var list = ListBindingHelper.GetList(source) as System.Collections.IList;
            PropertyDescriptorCollection fields = ListBindingHelper.GetListItemProperties(source);
            cells.Clear();
            RowCount = list?.Count ?? 0;
            ColumnCount = fields.Count;
            for (int c = 0; c < fields.Count; c++)
                SetColumnLabel(c, fields[c].DisplayName);
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < fields.Count; c++)
                    SetValue(r, c, fields[c].GetValue(list[r]));
            Parent?.Invalidate();
        }
    }

    public partial class RalraNo
    {
        private object dataSource;

        /// <summary>The data the grid shows, in its first sheet (see SheetView.DataSource); null drops it.</summary>
        [DefaultValue(null), AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                if (Sheets.Count > 0)
                    Sheets[0].DataSource = value;
            }
        }
    }
}
