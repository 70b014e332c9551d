using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Designer of TimeSpanCellType field.
    /// </summary>
    internal partial class TimeSpanCellTypeFieldsPage : CellTypePropertyPageBase
    {
        /// <summary>
        /// Initializes a new instance of the TimeSpanCellTypeFieldsPage class.
        /// </summary>
        public TimeSpanCellTypeFieldsPage()
            : base()
        {
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Scales the control methods.
        /// </summary>
        /// <param name="factor">The factor.</param>
        /// <param name="specified">The specified.</param>
        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Raises the System.Windows.Forms.Control.Load event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            if (EditComponent is GcTimeSpanCellType ct)
            {
                // ct.Fields is copied into a typed array, so the editor starts from a snapshot
                // instead of the cell's live collection.
                TimeSpanFieldInfo[] fields = (TimeSpanFieldInfo[])new ArrayList(ct.Fields).ToArray(typeof(TimeSpanFieldInfo));
                this._timeSpanFieldsCollectionEditor.SetUpContent(fields);
            }
        }

        private void _timeSpanFieldsCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<CellType.Fields.TimeSpanFieldInfo> e)
        {
            if (EditComponent is GcTimeSpanCellType ct)
            {
                // The cell's fields are cleared and then refilled from e.Fields, so after each
                // change they match the editor's order and content.
                ct.Fields.Clear();
                ct.Fields.AddRange(e.Fields);
            }
        }

        private void _timeSpanFieldsCollectionEditor_UpdateMenu(System.Windows.Forms.ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            // The target is set before the helper runs, so the menu can be built against the cell
            // type being edited.
            e.Target = EditComponent;
            TimeSpanCollectionEditorMenuHelper.UpdateTimeSpanFieldInfosMenu(menu, e);
        }

        private void _timeSpanFieldsCollectionEditor_FieldsCollectionChanging(object sender, FieldsCollectionChangeEventArgs<CellType.Fields.TimeSpanFieldInfo> e)
        {
            if (e.Action == CollectionChangeAction.Remove)
            {
                // This builds a preview of the fields left after removal. It is a copy, so
                // e.Fields itself is not changed here.
                List<TimeSpanFieldInfo> fields = new List<TimeSpanFieldInfo>(e.Fields);
                foreach (var field in e.ChangeFields)
                {
                    fields.Remove(field);
                }

                // Restrictions to remove TimeSpanInputFieldInfo
                List<TimeSpanFieldInfo> list = fields.FindAll(field => field is TimeSpanInputFieldInfo);
                // Count==1 means a single input field would be left, and the exact type match
                // leaves out subclasses of the decimal type. In that case the decimal field is
                // removed as well, so no edit can leave it as the only input field.
                if ((list.Count == 1) && (list[0].GetType() == typeof(TimeSpanDecimalFieldInfo)))
                {
                    // Only the decimal point field would remain as an input field,
                    // so it is removed together with the other fields.
                    TimeSpanFieldInfo[] changeFields = new TimeSpanFieldInfo[e.ChangeFields.Length + 1];
                    e.ChangeFields.CopyTo(changeFields, 0);
                    changeFields[changeFields.Length - 1] = list[0];
                    e.ChangeFields = changeFields;
                }
            }
        }
    }
}
