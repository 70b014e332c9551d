/*
 * Opens a fill editor for a remote designer property by sending the current value, through the
 * proxied object's client, in a ShowFillEditorRequest, shown as a modal edit.
 */
using GrapeCity.Win.Spread;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class FillEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context.Instance is ObjectProxy instance)
            {
                var response = instance.Client.SendRequest<ShowFillEditorResponse>(new ShowFillEditorRequest(value));
                if (!response.IsCancelled)
                    return response.Instance;
            }

            // Reached when the instance is not an ObjectProxy or the dialog was cancelled, so the
            // incoming value is returned unchanged.
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
