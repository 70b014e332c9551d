using FarPoint.Win.Spread;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar
    {
        /// <summary>
        /// Attaches the ribbon to a spreadsheet: the ribbon follows the state and shape changes its workbook's UI
        /// manager reports (when one is registered) and its tabs are built again for it.
        /// </summary>
        /// <param name="spread">The spreadsheet the ribbon commands act on.</param>
        /// <param name="createQat">Whether the Quick Access Toolbar is built too (as <see cref="RebuildRibbon"/> takes it).</param>
        public void Attach(RalraNo spread, bool createQat)
        {
            this.spreadControl = spread;
            this.formulaBar?.AttachSpread(spread);
            GrapeCity.Spreadsheet.UI.UIManager uiManager = this.Workbook.WorkbookSet.UIManager;
            if (uiManager != null)
            {
                uiManager.StateChanged += this.ForwardStateChange;
                uiManager.ShapeChanged += this.OnShapeChanged;
            }
            this.RebuildRibbon(createQat);
        }

        /// <summary>Detaches the ribbon from its spreadsheet; nothing happens when none is attached.</summary>
        public void Detach()
        {
            if (this.spreadControl == null)
                return;
            this.UnhookSpread(this.spreadControl);
            this.formulaBar?.DetachSpread();
            this.spreadControl = null;
        }

        /// <summary>Takes the ribbon's handlers off the spreadsheet's workbook UI manager.</summary>
        private void UnhookSpread(RalraNo spread)
        {
            GrapeCity.Spreadsheet.UI.UIManager uiManager = ((GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook()).WorkbookSet.UIManager;
            if (uiManager != null)
            {
                uiManager.StateChanged -= this.ForwardStateChange;
                uiManager.ShapeChanged -= this.OnShapeChanged;
            }
        }
    }
}
