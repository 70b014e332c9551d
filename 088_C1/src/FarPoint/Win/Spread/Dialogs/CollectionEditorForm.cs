using System.Linq;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// The grid's collection editor: a list of the items it opens on and a property grid over the chosen one. The
    /// sheets (Sheets), the active sheet alone (ActiveSheet), or the active sheet's columns (ActiveSheetItems:
    /// callers show no other item kind; the columns are the sheet's items the grid keeps settings for).
    /// </summary>
    public class CollectionEditorForm : DialogForm
    {
        public CollectionEditorForm(object target, CollectionEditorOptions options) : base("CollectionEditor")
        {
            object[] items;
            string[] names;
            if (options == CollectionEditorOptions.ActiveSheetItems)
            {
                var sheet = (SheetView)target;
                items = Enumerable.Range(0, sheet.ColumnCount).Select(c => (object)sheet.Columns[c]).ToArray();
                names = Enumerable.Range(0, sheet.ColumnCount).Select(c => c.ToString()).ToArray();
            }
            else
            {
                SheetView[] sheets = options == CollectionEditorOptions.Sheets ? ((RalraNo)target).Sheets.ToArray() : new[] { (SheetView)target };
                items = sheets;
                names = sheets.Select(s => s.SheetName).ToArray();
            }
            var list = AddField(null, new ListBox { Width = 360, Height = 120 });
            var grid = AddField(null, new PropertyGrid { Width = 360, Height = 320 });
            list.Items.AddRange(names);
            list.SelectedIndexChanged += (s, e) => grid.SelectedObject = items[list.SelectedIndex];
            if (items.Length > 0)
                list.SelectedIndex = 0;
        }
    }
}
