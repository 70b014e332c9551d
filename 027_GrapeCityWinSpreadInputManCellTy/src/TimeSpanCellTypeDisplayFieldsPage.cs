/*
 * Shows the DisplayFields of a GcTimeSpanCellType in a collection editor and writes the editor's
 * list back after each collection change. Unlike the side-button page, it loads in OnLoad. Context
 * menus are built by TimeSpanCollectionEditorMenuHelper, with the edited component passed as the
 * target.
 */
using GrapeCity.Win.Spread.InputMan.CellType;

using System.Collections;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// TimeSpanCellType プロパティ - DisplayFields
    /// </summary>
    internal partial class TimeSpanCellTypeDisplayFieldsPage : CellTypePropertyPageBase
    {
        /// <summary>
        /// initialize
        /// </summary>
        public TimeSpanCellTypeDisplayFieldsPage()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            GcTimeSpanCellType gcTimeSpanCellType = EditComponent as GcTimeSpanCellType;
            if (gcTimeSpanCellType != null)
            {
                // The fields are copied into a typed array through ArrayList. A non-matching
                // element makes ToArray throw.
                TimeSpanDisplayFieldInfo[] ntdfs = (TimeSpanDisplayFieldInfo[])new ArrayList(gcTimeSpanCellType.DisplayFields).ToArray(
                    typeof(TimeSpanDisplayFieldInfo));
                _timeSpanDisplayFieldsCollectionEditor.SetUpContent(ntdfs);
            }
        }

        private void _timeSpanDisplayFieldsCollectionEditor_UpdateMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            // The target is set before the helper runs, so the helper can build the menu for the
            // cell type being edited.
            e.Target = EditComponent;
            TimeSpanCollectionEditorMenuHelper.UpdateTimeSpanDisplayFieldInfosMenu(menu, e);
        }

        private void _timeSpanDisplayFieldsCollectionEditor_FieldsCollectionChanged(object sender,
            FieldsCollectionChangeEventArgs<TimeSpanDisplayFieldInfo> e)
        {
            GcTimeSpanCellType gcTimeSpanCellType = EditComponent as GcTimeSpanCellType;
            if (gcTimeSpanCellType != null)
            {
                gcTimeSpanCellType.DisplayFields.Clear();
                gcTimeSpanCellType.DisplayFields.AddRange(e.Fields);
            }
        }
    }
}
