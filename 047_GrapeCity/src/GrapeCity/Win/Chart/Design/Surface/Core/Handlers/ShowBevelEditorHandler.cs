/*
 * Answers the design protocol's bevel editor request. The request's instance is cast to Bevel and
 * loaded into a BevelDialog, which is shown through UIUtility's ShowDialog helper. The edited
 * bevel is sent back only when the dialog closes with OK.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using System.Windows.Forms;
using System;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.BevelEditor/ShowBevelEditor")]
    internal class ShowBevelEditorHandler : RequestHandler<ShowBevelEditorRequest, ShowBevelEditorResponse>
    {
        public ShowBevelEditorHandler() : base()
        {
        }
        /// <summary>
        /// On OK the response carries false and the dialog's bevel. For any other result it carries
        /// true and null. An instance that is not a Bevel becomes null through the as cast, so the
        /// dialog starts with a null Bevel.
        /// </summary>
        public override ShowBevelEditorResponse HandleRequest(ShowBevelEditorRequest request)
        {
            var bevel = request.Instance as Bevel;

            var dlg = new FarPoint.Win.Chart.Design.BevelDialog();
            dlg.Bevel = bevel;
            var result = FarPoint.Win.Chart.Design.UIUtility.Instance.ShowDialog(
                dlg, null, null);
            if (result == DialogResult.OK) {
                bevel = dlg.Bevel;
                return new ShowBevelEditorResponse(false, bevel);
            }
            return new ShowBevelEditorResponse(true, null);
        }
        /// <summary>
        /// Unsubscribes itself from the form's Shown event before activating the form, so each
        /// subscription activates the form at most once.
        /// </summary>
        private void Editor_Shown(object sender, System.EventArgs e)
        {
            Form form = sender as Form;
            form.Shown -= new EventHandler(Editor_Shown);
            form.Activate();
        }
    }
}
