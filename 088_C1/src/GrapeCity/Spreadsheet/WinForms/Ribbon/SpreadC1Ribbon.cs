/*
 * Ribbon control bound to a RibbonBar that can block ribbon use in two modes: modeless selecting
 * disables the ribbon groups, and modeless form showing also lays a transparent panel over the
 * whole control. Leaving selecting re-enters form-showing mode while the root workbook still shows
 * a modeless form. Painting refreshes pending contextual tabs and runs only with a Spread attached
 * or in design mode.
 */
using C1.Win.Ribbon;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    internal sealed class SpreadC1Ribbon : RibbonControl2
    {
        Panel _overlayPanel;
        /// <summary>
        /// Panel whose empty OnPaintBackground skips the background fill, so the overlay draws
        /// nothing of its own.
        /// </summary>
        private class TransparentPanel : Panel
        {
            protected override void OnPaintBackground(PaintEventArgs e)
            {

            }
        }
        public SpreadC1Ribbon(RibbonBar ribbonBar)
        {
            RibbonBar = ribbonBar;
        }

        public RibbonBar RibbonBar { get; private set; }

        public void EnterModelessSelecting()
        {
            RibbonBar.SetRibbonGroupsEnabled(false);
            ExitModelessFormShowing();
        }

        public void ExitModelessSelecting()
        {
            RibbonBar.SetRibbonGroupsEnabled(true);
            if (RibbonBar.Spread.GetRootWorkbook().IsModelessFormShowing)
                EnterModelessFormShowing();
        }

        public void EnterModelessFormShowing()
        {
            SuspendLayout();
            // Created once, docked to fill and brought to front so it lies over every other child
            // control; later calls only show it again.
            if (_overlayPanel == null)
            {
                _overlayPanel = new TransparentPanel();
                _overlayPanel.Dock = DockStyle.Fill;
                Controls.Add(_overlayPanel);
                _overlayPanel.BringToFront();
            }
            _overlayPanel.Visible = true;
            RibbonBar.SetRibbonGroupsEnabled(false);
            ResumeLayout();
        }
        public void ExitModelessFormShowing()
        {
            if(_overlayPanel != null)
                _overlayPanel.Visible = false;
            RibbonBar.SetRibbonGroupsEnabled(true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (RibbonBar.Pending)
            {
                RibbonBar.RefreshStateContextualTabs();
            }

            if (RibbonBar.Spread != null || (Parent.Site != null && Parent.Site.DesignMode == true))
            {
                base.OnPaint(e);
            }
        }
    }

}
