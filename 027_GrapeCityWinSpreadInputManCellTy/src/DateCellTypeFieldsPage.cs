/*
 * Edits the input fields of a GcDateTimeCellType with a collection editor control. OnLoad seeds
 * the editor with a DateFieldInfo array copied from the cell type's Fields. Each collection change
 * clears Fields and refills it from the editor. Menu updates go to a shared helper with the edited
 * component as target, and non-date components are ignored on load and on change.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;



namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    using IbmDesign = GrapeCity.Win.Spread.InputMan.CellType.Design;

    partial class DateCellTypeFieldsPage : CellTypePropertyPageBase
    {
        public DateCellTypeFieldsPage()
        {
            this.InitializeComponent();

            this.Dock = DockStyle.Fill;
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region CollectionEditorControls

        private CollectionEditorControl<DateFieldInfo> _dateFieldsCollectionEditor = new CollectionEditorControl<DateFieldInfo>();
        #endregion

        #region event methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var dt = EditComponent as GcDateTimeCellType;
            if (dt != null)
            {
                // The ArrayList copy yields the typed DateFieldInfo array that SetUpContent takes
                // and keeps the editor off the live Fields collection.
                var list = new ArrayList(dt.Fields);
                var fields = (DateFieldInfo[])list.ToArray(typeof(DateFieldInfo));
                this._dateFieldsCollectionEditor.SetUpContent(fields);
            }
        }
        /// <summary>
        /// Clearing and then adding the editor's fields keeps Fields in the editor's order and
        /// count, with no leftovers from earlier entries.
        /// </summary>
        private void _dateFieldsCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<DateFieldInfo> e)
        {
            var dt = EditComponent as GcDateTimeCellType;
            if (dt != null)
            {
                dt.Fields.Clear();
                dt.Fields.AddRange(e.Fields);
                return;
            }

        }
        private void _dateFieldsCollectionEditor_UpdateMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            // The target is set before the helper runs, because the helper receives the menu
            // together with these event args.
            e.Target = this.EditComponent;
            CollectionEditorMenuHelper.UpdateDateFieldInfosMenu(menu, e);
        }
        #endregion event methods
    }
}
