/*
 * Serves the fill editor request. The request's instance is cast to Fill and edited in a
 * FillDialog shown through UIUtility's ShowDialog helper. The edited Fill is returned only when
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
    [ExportRequestHandler("FarPoint.Win.Chart.Design.FillEditor/ShowFillEditor")]
    internal class ShowFillEditorHandler : RequestHandler<ShowFillEditorRequest, ShowFillEditorResponse>
    {
        public ShowFillEditorHandler() : base()
        {
        }
        /// <summary>
        /// OK yields a response of false plus the dialog's Fill. Cancel or any other result yields
        /// true plus null. A non-Fill instance reaches the dialog as null because of the as cast.
        /// </summary>
        public override ShowFillEditorResponse HandleRequest(ShowFillEditorRequest request)
        {
            var fill = request.Instance as Fill;

            var dlg = new FarPoint.Win.Chart.Design.FillDialog();
            dlg.Fill = fill;
            var result = FarPoint.Win.Chart.Design.UIUtility.Instance.ShowDialog(
                dlg, null, null);
            if (result == DialogResult.OK) {
                fill = dlg.Fill;
                return new ShowFillEditorResponse(false, fill);
            }
            return new ShowFillEditorResponse(true, null);
        }
        /// <summary>
        /// Removes its own Shown subscription first, then activates the form, so the form is
        /// activated once per subscription.
        /// </summary>
        private void Editor_Shown(object sender, System.EventArgs e)
        {
            Form form = sender as Form;
            form.Shown -= new EventHandler(Editor_Shown);
            form.Activate();
        }
    }
}
