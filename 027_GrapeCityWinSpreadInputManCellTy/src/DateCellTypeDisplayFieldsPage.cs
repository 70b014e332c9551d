/*
 * Edits the display fields of a GcDateTimeCellType through a generic collection editor control.
 * OnLoad gives the editor a typed array copied from the cell type's DisplayFields. Whenever the
 * editor reports a field change or a collection change, the cell type's list is cleared and
 * refilled with the editor's full field set. If the edited component is not a GcDateTimeCellType,
 * loading and both handlers do nothing.
 */
using System;
using System.Collections;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;



namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    using IbmDesign = GrapeCity.Win.Spread.InputMan.CellType.Design;

    partial class DateCellTypeDisplayFieldsPage : CellTypePropertyPageBase
    {
        public DateCellTypeDisplayFieldsPage()
        {
            // Designer setup runs first so the editor control exists and is docked before the page
            // itself is set to fill its host.
            this.InitializeComponent();

            this.Dock = System.Windows.Forms.DockStyle.Fill;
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

        private global::GrapeCity.Win.Spread.InputMan.CellType.Design.CollectionEditorControl<DateDisplayFieldInfo> _dateDisplayFieldsCollectionEditor = new global::GrapeCity.Win.Spread.InputMan.CellType.Design.CollectionEditorControl<DateDisplayFieldInfo>();
        #endregion

        #region event methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var dt = EditComponent as GcDateTimeCellType;
            if (dt != null)
            {
                // Copying through an ArrayList produces a DateDisplayFieldInfo array, so the
                // editor works on its own array and not on the live collection.
                var list = new ArrayList(dt.DisplayFields);
                var fields = (DateDisplayFieldInfo[])list.ToArray(typeof(DateDisplayFieldInfo));
                this._dateDisplayFieldsCollectionEditor.SetUpContent(fields);
            }
        }
        /// <summary>
        /// Replaces the whole collection instead of patching single entries, so the order and count
        /// of DisplayFields always match the editor after an edit.
        /// </summary>
        private void _dateDisplayFieldsCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<DateDisplayFieldInfo> e)
        {
            var dt = EditComponent as GcDateTimeCellType;
            if (dt != null)
            {
                dt.DisplayFields.Clear();
                dt.DisplayFields.AddRange(e.Fields);
                return;
            }
        }
        /// <summary>
        /// The same replace-all step as for a field change, run for collection-level changes
        /// reported by the editor.
        /// </summary>
        private void _dateDisplayFieldsCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<DateDisplayFieldInfo> e)
        {
            var dt = EditComponent as GcDateTimeCellType;
            if (dt != null)
            {
                dt.DisplayFields.Clear();
                dt.DisplayFields.AddRange(e.Fields);
                return;
            }

        }
        #endregion event methods
    }
}
