/*
 * Shows the barcode report item's visibility settings in the smart panel. A single
 * VisibilityEditor, bound through a VisibilityWrapper over ReportItem.Visibility and the item
 * itself, fills the page. UserContext ties the page to the barcode visibility context.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win;
using GrapeCity.QuaveRen.Design.Win.Internal;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
    internal class BarcodeVisibilityPage : BarcodePageBase
    {
        VisibilityEditor _visibilityEditor;

        public BarcodeVisibilityPage(BarcodeDesigner designer)
            : base(designer, "Visibility_Panel")
        {
            _visibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(ReportItem.Visibility, ReportItem));
            // The editor is added under a suspended layout, so the page lays out once.
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Add(_visibilityEditor);

            }

        }
        public override Guid UserContext
        {
            get { return BarcodeContexts.BarcodeSPVisibilityContext; }
        }
    }
}
