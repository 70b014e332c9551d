/*
 * Edits the side buttons of a GcDateTimeCellType. On load the cell type's SideButtons are copied
 * into an array and passed to the collection editor; whenever the editor reports a change to a
 * field or to the collection, the cell type's whole SideButtons list is replaced with the editor's
 * current fields. EditComponent is inherited, and when it is not a GcDateTimeCellType nothing is
 * loaded or written back.
 */
#nullable enable
#pragma warning disable CS8600, CS8618, CS8629, CS8632 // Adjust to C# version in .csproj
using System;
using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// サイドボタンのプロパティエディタです。
    /// </summary>
    partial class DateCellTypeSideButtonPage : CellTypePropertyPageBase
    {
        private CollectionEditorControl<SideButtonBaseInfo> _dateSideButtonCollectionEditor = new CollectionEditorControl<SideButtonBaseInfo>();

        #region DateCellTypeSideButtonPage
        /// <summary>
        /// 初期値
        /// </summary>
        public DateCellTypeSideButtonPage()
        {
            InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GcDateTimeCellType dateTime = EditComponent as GcDateTimeCellType;
            if (dateTime != null)
            {
                // Builds a new typed array holding the same button objects, so the editor does not
                // work on the cell type's own collection.
                SideButtonBaseInfo[] sidebuttons = (SideButtonBaseInfo[])new ArrayList(dateTime.SideButtons)
                    .ToArray(typeof(SideButtonBaseInfo));
                this._dateSideButtonCollectionEditor.SetUpContent(sidebuttons);
            }
        }

        private void _dateSideButtonCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<SideButtonBaseInfo> e)
        {
            GcDateTimeCellType dateTime = EditComponent as GcDateTimeCellType;
            if (dateTime != null)
            {
                // Clearing first makes the cell type end up with exactly the editor's list, in its
                // order, instead of appending duplicates.
                dateTime.SideButtons.Clear();
                dateTime.SideButtons.AddRange(e.Fields);
            }
        }

        private void _dateSideButtonCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<SideButtonBaseInfo> e)
        {
            GcDateTimeCellType dateTime = EditComponent as GcDateTimeCellType;
            if (dateTime != null)
            {
                dateTime.SideButtons.Clear();
                dateTime.SideButtons.AddRange(e.Fields);
            }
        }
        #endregion
    }
}
