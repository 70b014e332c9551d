/*
 * Handles the projection editor request. The request's instance is cast to Projection and edited
 * in a ProjectionDialog, which is shown through UIUtility's ShowDialog helper. The edited
 * Projection is returned only on an OK result.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using System.Windows.Forms;
using System;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.ProjectionEditor/ShowProjectionEditor")]
    internal class ShowProjectionEditorHandler : RequestHandler<ShowProjectionEditorRequest, ShowProjectionEditorResponse>
    {
        public ShowProjectionEditorHandler() : base()
        {
        }
        /// <summary>
        /// OK produces a response of false and the dialog's Projection. Any other result produces
        /// true and null. When the instance is not a Projection, the as cast gives the dialog a
        /// null Projection to start from.
        /// </summary>
        public override ShowProjectionEditorResponse HandleRequest(ShowProjectionEditorRequest request)
        {
            var projection = request.Instance as Projection;

            var dlg = new ProjectionDialog();
            dlg.Projection = projection;
            var result = FarPoint.Win.Chart.Design.UIUtility.Instance.ShowDialog(
                dlg, null, null);
            if (result == DialogResult.OK) {
                projection = dlg.Projection;
                return new ShowProjectionEditorResponse(false, projection);
            }
            return new ShowProjectionEditorResponse(true, null);
        }
        /// <summary>
        /// Drops its own Shown subscription before activating the form, so the form is activated
        /// once for each time the handler was attached.
        /// </summary>
        private void Editor_Shown(object sender, System.EventArgs e)
        {
            Form form = sender as Form;
            form.Shown -= new EventHandler(Editor_Shown);
            form.Activate();
        }
    }
}
