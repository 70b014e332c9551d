/*
 * Lets a designer edit the Fields of a GcNumberCellType through a collection editor control.
 * OnLoad copies the fields into a fixed five-slot array, points the editor's type builder at the
 * cell type, and then loads the array into the editor. Both change handlers have empty bodies, so
 * this class itself does nothing when the editor reports changes.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// CellTypePropertyPageBase of NumberCellType
    /// </summary>
    internal partial class NumberCellTypeFieldsPage : CellTypePropertyPageBase
    {
        /// <summary>
        /// ユーザー コントロールの初期化
        /// </summary>
        public NumberCellTypeFieldsPage()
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
                // The array always has five slots; with fewer fields the trailing slots stay null,
                // so three fields leave indices 3 and 4 null.
                NumberFieldInfo[] fieldInfos = new NumberFieldInfo[5];
                for (int i = 0; i < num.Fields.Count; i++)
                    fieldInfos[i] = num.Fields[i];
                // Target is assigned before SetUpContent, so the type builder already refers to
                // this cell type when the editor loads the array.
                _numberFieldsCollectionEditor.TypesBuilder.Target = num;
                _numberFieldsCollectionEditor.SetUpContent(fieldInfos);
            }
        }
        #region events

        private void _numberSideButtonCollectionEditor_FieldsChanged(object sender,
                                                                     FieldsChangeEventArgs<NumberFieldInfo> e)
        {
        }

        private void _numberSideButtonCollectionEditor_FieldsCollectionChanged(object sender,
                                                                              FieldsCollectionChangeEventArgs
                                                                                  <NumberFieldInfo> e)
        {
        }

        #endregion
    }
}
