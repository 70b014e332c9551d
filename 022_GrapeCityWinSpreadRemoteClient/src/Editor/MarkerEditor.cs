/*
 * Opens a modal marker editor on the server for a property value. EditValue sends the current
 * value when the edited instance is an ObjectProxy and returns the response's Instance unless the
 * dialog was cancelled; in every other case the original value comes back unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.EndPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class MarkerEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var instance = context.Instance as ObjectProxy;
            if (instance is not null)
            {
                var response = instance.Client.SendRequest<ShowMarkerEditorResponse>(new ShowMarkerEditorRequest(value));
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
    }
}
