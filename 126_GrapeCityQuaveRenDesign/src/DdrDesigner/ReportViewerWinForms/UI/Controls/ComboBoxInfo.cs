/*
 * Reports the height of a combo box control by measuring a temporary ComboBoxEx once and caching
 * it, and passes the service provider and rendering to the base class.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Rendering.Ddr.Commands;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal sealed class ComboBoxInfo : ServicedControlInfo
    {
        private int _comboBoxHeight = -1;

        public ComboBoxInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
            : base(serviceProvider, controlRendering)
        {
        }

        public override int Height
        {
            get
            {
                // -1 means not yet measured; the value read back after requesting 22 is what gets
                // cached, not 22 itself, and the temporary control is disposed right away.
                if (_comboBoxHeight == -1)
                {
                    using (var tempComboBox = new ComboBoxEx(ServiceProvider, null) {Height = 22})
                        _comboBoxHeight = tempComboBox.Height;
                }

                return _comboBoxHeight;
            }
        }
    }
}
