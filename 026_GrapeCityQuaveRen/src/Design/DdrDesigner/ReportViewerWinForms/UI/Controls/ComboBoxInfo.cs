/*
 * Supplies the combo box height used in layout by building a ComboBoxEx once, without a theme
 * manager, and caching the height it reports.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal sealed class ComboBoxInfo : ServicedControlInfo
    {
        private int _comboBoxHeight = -1;

        public ComboBoxInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
        {
        }

        public override int Height
        {
            get
            {
                if (_comboBoxHeight == -1)
                {
                    // Minus one in the field means "not yet measured", so this control is built at
                    // most once per info object.
                    ComboBoxEx comboBoxEx = new ComboBoxEx(ServiceProvider, null);
                    // The height is read back after the assignment, so the cached value is
                    // whatever the control actually keeps rather than the constant.
                    comboBoxEx.Height = 22;
                    _comboBoxHeight = comboBoxEx.Height;
                }
                return _comboBoxHeight;
            }
        }
    }
}
