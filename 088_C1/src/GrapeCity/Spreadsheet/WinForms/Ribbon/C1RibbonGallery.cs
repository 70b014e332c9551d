/*
 * Ribbon gallery whose Dispose reaches the base only when the control is already disposed or its
 * ItemsPanel is null; otherwise the call does nothing.
 */
using C1.Win.Ribbon;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    internal class C1RibbonGallery : RibbonGallery2
    {
        public C1RibbonGallery()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (ItemsPanel == null)
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
