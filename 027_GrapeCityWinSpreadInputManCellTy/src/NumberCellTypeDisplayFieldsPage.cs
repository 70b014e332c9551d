/*
 * Lets a designer edit the display fields of a GcNumberCellType through a collection editor
 * control. OnLoad copies the cell type's DisplayFields into a typed array and hands it to the
 * editor. When the editor reports a changed collection, the handler rebuilds DisplayFields from
 * the event's array. The menu handler points each menu update at the edited component. Loading and
 * writing back only happen when EditComponent is a GcNumberCellType.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// CellTypePropertyPageBase of NumberCellType
    /// </summary>
    internal partial class NumberCellTypeDisplayFieldsPage : CellTypePropertyPageBase
    {
        /// <summary>
        /// ユーザー コントロールの初期化
        /// </summary>
        public NumberCellTypeDisplayFieldsPage()
        {
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// If not rewritten, Properties to be displayed in the PropertyGridview is displayed .
        /// To keep that, OnLoad必ず呼び出してください。Please call surely.
        /// </summary>
        /// <param name="e">null</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var num = this.EditComponent as GcNumberCellType;
            if (num != null)
            {
                // Copying through an ArrayList turns the collection into a typed array;
                // ToArray(Type) throws InvalidCastException if an element is not a
                // NumberDisplayFieldInfo.
                var fieldInfos =
                    (NumberDisplayFieldInfo[])
                        new ArrayList(num.DisplayFields).ToArray(typeof(NumberDisplayFieldInfo));
                _numberFieldsCollectionEditor.SetUpContent(fieldInfos);
            }
        }
        #region events


        private void _numberSideButtonCollectionEditor_FieldsChanged(object sender,
                                                                     FieldsChangeEventArgs<NumberDisplayFieldInfo> e)
        {
        }

        private void _numberSideButtonCollectionEditor_FieldsCollectionChanged(object sender,
                                                                              FieldsCollectionChangeEventArgs
                                                                                  <NumberDisplayFieldInfo> e)
        {
            var num = this.EditComponent as GcNumberCellType;
            if (num != null)
            {
                // Clearing before adding makes DisplayFields match the editor's list exactly and
                // in the same order; an empty array leaves it empty.
                num.DisplayFields.Clear();
                for (int i = 0; i < e.Fields.Length; i++)
                    num.DisplayFields.Add(e.Fields[i]);
            }
        }

        #endregion

        private void _numberFieldsCollectionEditor_UpdateMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            // Target is set before the helper runs, so the menu is built against the cell type
            // being edited.
            e.Target = this.EditComponent;
            CollectionEditorMenuHelper.UpdateNumberDisplayFieldsMenu(menu, e);
        }
    }
}
