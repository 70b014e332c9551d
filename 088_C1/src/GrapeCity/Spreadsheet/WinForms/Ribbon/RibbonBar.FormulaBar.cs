namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>The formula bar under the ribbon: the View tab's Show group shows and hides it.</summary>
    public partial class RibbonBar
    {
        private bool formulaBarShown;

        /// <summary>Whether the formula bar is shown under the ribbon.</summary>
        public bool ShowFormulaBar => formulaBar != null && formulaBarShown;

        /// <summary>
        /// Shows or hides the formula bar. It is made the first time it is shown, attached to the spreadsheet and docked
        /// under the ribbon, which grows by its height (and shrinks again when it is hidden).
        /// </summary>
        /// <param name="visible">Whether the bar is shown.</param>
        /// <param name="focus">Whether the focus moves into the bar's editor when it is shown.</param>
        public void SetFormulaBarVisibility(bool visible, bool focus)
        {
            if (visible && formulaBar == null)
            {
                formulaBar = new FormulaBar(this);
                formulaBar.Visible = false;
                Controls.Add(formulaBar);
                // first in the z-order, so it docks after (under) the ribbon
                formulaBar.BringToFront();
                if (spreadControl != null)
                    formulaBar.AttachSpread(spreadControl);
            }
            if (formulaBar == null)
                return;
            if (visible != formulaBarShown)
                Height += visible ? formulaBar.Height : -formulaBar.Height;
            formulaBarShown = visible;
            formulaBar.Visible = visible;
            if (visible && focus)
                formulaBar.FocusEditor();
        }
    }
}
