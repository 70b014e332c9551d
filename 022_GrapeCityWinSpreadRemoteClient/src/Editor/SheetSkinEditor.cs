using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.EndPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Opens the sheet skin dialog on the designer server for the sheet being edited; the dialog applies the
    /// skin to the sheet itself, so the property value is returned as it was.
    /// </summary>
    public class SheetSkinEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context?.Instance is ObjectProxy sheet)
            {
                sheet.Client.SendRequest<ShowSheetSkinEditorResponse>(new ShowSheetSkinEditorRequest(sheet));
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
