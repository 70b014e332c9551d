/*
 * Shows the side buttons of a GcTextBoxCellType in a collection editor and writes the editor's
 * list back to the cell type. When a field changes or the collection changes, the cell type's
 * SideButtons is rebuilt from the event's fields. The editor's order becomes the stored order. If
 * EditComponent is not a GcTextBoxCellType, loading and writing back do nothing.
 */
using GrapeCity.Win.Spread.InputMan.CellType;

using System.Collections;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// TextBoxCellType プロパティ - サイド ボタン
    /// </summary>
    internal partial class TextBoxCellTypeSideButtonPage : CellTypePropertyPageBase
    {
        /// <summary>
        /// initialize
        /// </summary>
        public TextBoxCellTypeSideButtonPage()
        {
            InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        protected override void LoadComponent()
        {
            base.LoadComponent();

            GcTextBoxCellType gcTextBoxCellType = EditComponent as GcTextBoxCellType;
            if (gcTextBoxCellType != null)
            {
                // Builds a typed array from the collection through ArrayList.ToArray. This throws
                // InvalidCastException if any element is not a SideButtonBaseInfo.
                CellType.SideButtonBaseInfo[] sideButtons = (CellType.SideButtonBaseInfo[])new ArrayList(gcTextBoxCellType.SideButtons).ToArray(typeof(CellType.SideButtonBaseInfo));
                _textBoxSideButtonCollectionEditor.SetUpContent(sideButtons);
            }
        }

        private void _numberSideButtonCollectionEditor_FieldsChanged(object sender,
            FieldsChangeEventArgs<CellType.SideButtonBaseInfo> e)
        {
            GcTextBoxCellType gcTextBoxCellType = EditComponent as GcTextBoxCellType;
            if (gcTextBoxCellType != null)
            {
                // The collection is replaced, not merged. After Clear and AddRange it holds
                // exactly e.Fields, for example three buttons become two if the editor removed
                // one.
                gcTextBoxCellType.SideButtons.Clear();
                gcTextBoxCellType.SideButtons.AddRange(e.Fields);
            }
        }

        private void _numberSideButtonCollectionEditor_FieldsCollectionChanged(object sender, 
            FieldsCollectionChangeEventArgs<CellType.SideButtonBaseInfo> e)
        {
            GcTextBoxCellType gcTextBoxCellType = EditComponent as GcTextBoxCellType;
            if (gcTextBoxCellType != null)
            {
                // Clear then AddRange makes DisplayFields equal e.Fields in the editor's order.
                // When EditComponent is another type, the change is dropped.
                gcTextBoxCellType.SideButtons.Clear();
                gcTextBoxCellType.SideButtons.AddRange(e.Fields);
            }
        }
    }
}
