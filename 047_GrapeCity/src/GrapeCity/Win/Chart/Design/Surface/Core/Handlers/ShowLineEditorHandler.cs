/*
 * Handles the line editor request. The request's instance is cast to Line and edited in a
 * LineDialog shown through UIUtility's ShowDialog helper. The edited Line is returned only when
 * the dialog result is OK.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using System.Windows.Forms;
using System;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineEditor/ShowLineEditor")]
    internal class ShowLineEditorHandler : RequestHandler<ShowLineEditorRequest, ShowLineEditorResponse>
    {
        public ShowLineEditorHandler() : base()
        {
        }
        /// <summary>
        /// OK gives a response of false and the dialog's Line. Every other result gives true and
        /// null. A non-Line instance turns into null through the as cast before reaching the
        /// dialog.
        /// </summary>
        public override ShowLineEditorResponse HandleRequest(ShowLineEditorRequest request)
        {
            var line = request.Instance as Line;

            var dlg = new FarPoint.Win.Chart.Design.LineDialog();
            dlg.Line = line;
            var result = FarPoint.Win.Chart.Design.UIUtility.Instance.ShowDialog(
                dlg, null, null);
            if (result == DialogResult.OK) {
                line = dlg.Line;
                return new ShowLineEditorResponse(false, line);
            }
            return new ShowLineEditorResponse(true, null);
        }
        /// <summary>
        /// Detaches from the form's Shown event before calling Activate, so one subscription causes
        /// a single activation.
        /// </summary>
        private void Editor_Shown(object sender, System.EventArgs e)
        {
            Form form = sender as Form;
            form.Shown -= new EventHandler(Editor_Shown);
            form.Activate();
        }
    }
}
