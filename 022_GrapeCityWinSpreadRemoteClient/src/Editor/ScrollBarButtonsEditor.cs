using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class ScrollBarButtonsEditor : UITypeEditor
    {
        #region Override
        /// <summary>
        /// Unlike ProjectionEditor, this sends the instance being edited rather than the value. A
        /// cancelled dialog returns the original value. If the instance has no
        /// scroll bar aspect, the value is passed back untouched.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context.Instance is ObjectProxy proxy && proxy.TryGetAspect<FpScrollBarAspect>(out var scrollBarAspect))
            {
                var response = scrollBarAspect.Client.SendRequest<ShowScrollBarButtonsEditorResponse>(
                    new ShowScrollBarButtonsEditorRequest(context.Instance));

                return response.IsCancelled ? value : response.Instance;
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
