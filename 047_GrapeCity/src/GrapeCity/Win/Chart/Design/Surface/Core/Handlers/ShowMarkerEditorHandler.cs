/*
 * Handles the marker editor request. The request's instance is cast to Marker and placed in a
 * MarkerDialog shown via UIUtility's ShowDialog helper. The response carries the edited Marker
 * only when the dialog closes with OK.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using System.Windows.Forms;
using System;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.MarkerEditor/ShowMarkerEditor")]
    internal class ShowMarkerEditorHandler : RequestHandler<ShowMarkerEditorRequest, ShowMarkerEditorResponse>
    {
        public ShowMarkerEditorHandler() : base()
        {
        }
        /// <summary>
        /// After OK the response holds false and the dialog's Marker. Otherwise it holds true and
        /// null. If the instance is not a Marker, the as cast hands the dialog null.
        /// </summary>
        public override ShowMarkerEditorResponse HandleRequest(ShowMarkerEditorRequest request)
        {
            var marker = request.Instance as Marker;

            var dlg = new FarPoint.Win.Chart.Design.MarkerDialog();
            dlg.Marker = marker;
            var result = FarPoint.Win.Chart.Design.UIUtility.Instance.ShowDialog(
                dlg, null, null);
            if (result == DialogResult.OK) {
                marker = dlg.Marker;
                return new ShowMarkerEditorResponse(false, marker);
            }
            return new ShowMarkerEditorResponse(true, null);
        }
        /// <summary>
        /// Unhooks itself from the form's Shown event and then activates the form, so it fires once
        /// per subscription.
        /// </summary>
        private void Editor_Shown(object sender, System.EventArgs e)
        {
            Form form = sender as Form;
            form.Shown -= new EventHandler(Editor_Shown);
            form.Activate();
        }
    }
}
