/*
 * Supplies a modal property editor that sends the current value to the server through the proxy's
 * client, where the editor dialog is shown. If the edited instance is not an ObjectProxy, or the
 * dialog is cancelled, the original value is returned unchanged; otherwise the response's Instance
 * becomes the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class ProjectionEditor : UITypeEditor
    {
        #region Override
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var proxy = context.Instance as ObjectProxy;

            if (proxy != null)
            {
                var response = proxy.Client.SendRequest<ShowProjectionEditorResponse>(
                    new ShowProjectionEditorRequest(value));

                if (!response.IsCancelled)
                {
                    return response.Instance;
                }
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        #endregion
    }
}
