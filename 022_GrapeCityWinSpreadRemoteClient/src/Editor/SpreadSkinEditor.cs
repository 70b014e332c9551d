/*
 * Property type editor that asks the server to open a skin editor for the edited spreadsheet and
 * returns the incoming value unchanged.
 */
using Ja = GrapeCity.Win.Spread.Protocol.EndPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class SpreadSkinEditor : System.Drawing.Design.UITypeEditor
    {
        public override object EditValue(
            System.ComponentModel.ITypeDescriptorContext context,
            System.IServiceProvider provider,
            object value)
        {
            // Nothing is sent unless the instance is an object proxy carrying a SpreadsheetAspect,
            // whose client carries the request.
            if (context.Instance is Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy vmProxy &&
                vmProxy.TryGetAspect(out SpreadsheetAspect viewModel))
            {
                var remoteResponse = viewModel.Client.SendRequest<Ja.ShowSpreadSkinEditorResponse>(new Ja.ShowSpreadSkinEditorRequest(context.Instance));
                bool cancelled = remoteResponse.IsCancelled;
                if (cancelled)
                {
                    // Cancelling returns the previous value, so the property keeps it.
                    return value;
                }
            }

            return value;
        }

        /// <summary>
        /// Modal style makes the property grid show an ellipsis button that calls EditValue.
        /// </summary>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
            System.ComponentModel.ITypeDescriptorContext context) =>
            System.Drawing.Design.UITypeEditorEditStyle.Modal;
    }
}
