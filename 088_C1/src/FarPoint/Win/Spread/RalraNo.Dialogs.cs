using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>The Format Cells page the ribbon opens when its command names none (no file sets it yet: the first page).</summary>
        public FormatCells.FormatCellsTab LastFormatCellsTab { get; set; }

        /// <summary>
        /// The renderer of the grid's interface parts, handed on by the tab strip dialog to its preview. No renderer
        /// type stands in the sources and the grid paints with its skin, so it is only held.
        /// </summary>
        public object InterfaceRenderer { get; set; }

        /// <summary>The grid's child control that holds the focus, other than the cell editor; null when none.</summary>
        public Control ActiveChildControl => Controls.Cast<Control>().FirstOrDefault(c => c != EditingControl && c.ContainsFocus);

        /// <summary>
        /// Shows the help topic of a dialog (owner, help file or null, the topic's resource key, a keyword). The help
        /// file and the topics' resources are not in the sources, so there is nothing to show.
        /// </summary>
        public static void DisplayHelp(object owner, string helpFile, string topicKey, string keyword)
        {
        }

        /// <summary>Opens the Find dialog on the active sheet with the given text.</summary>
        public void SearchWithDialog(string text)
        {
            using (var form = new SearchForm(this, text))
                form.ShowDialog(TopLevelControl);
        }

        /// <summary>
        /// The Data Validation dialog on the active sheet, for the caller to show (the ribbon shows it modeless over its
        /// window, so the owner is not kept). modifyRange: see DataValidationForm. The last flag is passed false by
        /// every caller and no file shows its meaning: unused.
        /// </summary>
        public Form ShowDataValidationForm(Form owner, bool modifyRange, bool flag)
        {
            return ActiveSheet == null ? null : new DataValidationForm(ActiveSheet, modifyRange);
        }

        /// <summary>The cell validators dialog on the active sheet, for the caller to show; the arguments as ShowDataValidationForm's (the range is not changed by it).</summary>
        public Form ShowCellValidatorsForm(Form owner, bool modifyRange, bool flag)
        {
            return ActiveSheet == null ? null : new CellValidatorsForm(ActiveSheet);
        }

        /// <summary>Opens the input map editor over the owner.</summary>
        public DialogResult ShowInputMapEditor(IWin32Window owner)
        {
            using (var form = new InputMapEditorForm(this))
                return form.ShowDialog(owner);
        }

        /// <summary>Opens the collection editor on the sheets, the active sheet or its items.</summary>
        public void ShowCollectionEditor(object target, CollectionEditorOptions options)
        {
            using (var form = new CollectionEditorForm(target, options))
                form.ShowDialog(TopLevelControl);
        }
    }
}
