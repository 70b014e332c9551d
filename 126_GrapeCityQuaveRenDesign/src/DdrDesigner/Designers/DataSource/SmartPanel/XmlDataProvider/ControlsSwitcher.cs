/*
 * Shows one set of controls at a time on a designer action page. Select asks the factory for the
 * controls that belong to a key and puts them in place of the current ones.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlDataProvider
{
    internal class ControlsSwitcher<TKey> : Services.UI.DesignerActionUI.DesignerActionPage
    {
        public ControlsSwitcher(IServiceProvider serviceProvider, Func<TKey, Control[]> factory)
            : base(serviceProvider)
        {
            AutoSize = true;
            _factory = factory;

            //To prevent unimplemented UI automation. Short time stub.
            AccessibleName = "switcher";
        }

        public void Select(TKey key)
        {
            // Layout is suspended while the old controls are cleared and the new ones are added,
            // each docked to the top.
            using (new Controls.SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                foreach (var item in _factory.Invoke(key))
                {
                    item.Dock = DockStyle.Top;
                    Controls.Add(item);
                }
            }
        }

        private ReportViewerWinForms.UI.Controls.LabelEx _stub;
        private readonly Func<TKey, Control[]> _factory;
    }
}
