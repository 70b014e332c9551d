/*
 * Shows a tooltip over the embedded editor's data text box explaining that editing is disabled
 * while the box is disabled. Mouse movement over the editor finds the child under the pointer and
 * shows the message once per visit, and leaving hides it and resets the flag so it can show again.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.EmbeddedEditors;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
    internal class JsonSchemaEmbeddedEditor : EmbeddedEditor
    {
        private readonly ToolTip _tooltip;
        /// <summary>
        /// Stops the tooltip from being shown again on every mouse move while it is already up.
        /// </summary>
        private bool _tooltipIsShown;

        public JsonSchemaEmbeddedEditor(IServiceProvider serviceProvider,
            XmlAndJsonConnectionBuilder connectionBuilder, string dataPropertyName, string dradeVopertyName) : base(
            serviceProvider, connectionBuilder, dataPropertyName, dradeVopertyName)
        {
            _tooltip = new ToolTip();
            MouseMove += OnEmbeddedEditorMouseMove;
            MouseLeave += OnEmbeddedEditorMouseLeave;
        }

        private void OnEmbeddedEditorMouseMove(object sender, MouseEventArgs e)
        {
            // The editor's own MouseMove is used because a disabled child control gets no mouse
            // events of its own.
            Control targetControl = GetChildAtPoint(e.Location);
            TextBoxEx control = _tbData;
            if (targetControl != control)
                return;

            if (_tbData.Enabled || _tooltipIsShown)
                return;

            // Shown at an offset of 50 by 100 pixels relative to the data text box.
            _tooltip.Show(GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel
                .ConnectionString_EditDisabledMessage, _tbData, 50, 100);
            _tooltipIsShown = true;
        }

        private void OnEmbeddedEditorMouseLeave(object sender, EventArgs e)
        {
            _tooltip.Hide(_tbData);
            _tooltipIsShown = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached before the base class disposes the control.
            MouseMove -= OnEmbeddedEditorMouseMove;
            MouseLeave -= OnEmbeddedEditorMouseLeave;
            base.Dispose(disposing);
        }
    }
}
