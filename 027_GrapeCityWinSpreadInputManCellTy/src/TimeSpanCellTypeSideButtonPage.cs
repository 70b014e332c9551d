/*
 * A property page that edits the side buttons of a GcTimeSpanCellType through a collection editor.
 * On load it copies the cell type's buttons into an array for the editor. After either kind of
 * change event it replaces the cell type's whole button list with the editor's list. If
 * EditComponent is not a GcTimeSpanCellType, each step does nothing.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class TimeSpanCellTypeSideButtonPage : CellTypePropertyPageBase
    {
        public TimeSpanCellTypeSideButtonPage()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GcTimeSpanCellType cellType = this.EditComponent as GcTimeSpanCellType;
            if (cellType != null)
            {
                // The ArrayList copy gives the editor its own array, so edits reach the cell type
                // only through the change events. ToArray throws if any element is not a
                // SideButtonBaseInfo.
                SideButtonBaseInfo[] sideButtons = (SideButtonBaseInfo[])new ArrayList(cellType.SideButtons).ToArray(typeof(SideButtonBaseInfo));
                this._timeSpanSideButtonCollectionEditor.SetUpContent(sideButtons);
            }
        }

        private void _timeSpanSideButtonCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<SideButtonBaseInfo> e)
        {
            GcTimeSpanCellType cellType = this.EditComponent as GcTimeSpanCellType;
            if (cellType != null)
            {
                // Clearing before AddRange rebuilds the list, so its order and members match the
                // editor exactly, with no leftover or duplicated buttons.
                cellType.SideButtons.Clear();
                cellType.SideButtons.AddRange(e.Fields);
            }
        }

        private void _timeSpanSideButtonCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<SideButtonBaseInfo> e)
        {
            GcTimeSpanCellType cellType = this.EditComponent as GcTimeSpanCellType;
            if (cellType != null)
            {
                // Same replacement as for field edits, here after buttons are added, removed or
                // reordered.
                cellType.SideButtons.Clear();
                cellType.SideButtons.AddRange(e.Fields);
            }
        }
    }
}
