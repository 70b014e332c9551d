/*
 * Lets the property grid open the spreadsheet's About dialog on the server. When the edited
 * instance is an object proxy with a spreadsheet aspect, it sends a show request through that
 * aspect's client.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.EndPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class AboutEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context.Instance is ObjectProxy proxy
                && proxy.TryGetAspect(out SpreadsheetAspect aspect))
            {
                aspect.Client.SendRequest<ShowAboutEditorResponse>(new ShowAboutEditorRequest(context.Instance));
            }

            // The property value is returned as passed whether or not the request was sent, so
            // this editor never changes it.
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
