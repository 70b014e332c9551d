/*
 * Offers the GS1 Composite type and value as two stacked labelled editors on the owner. When
 * isPageBarcode is set, the properties are GS1CompositeType and GS1CompositeValue on the owner
 * itself; otherwise Type and Value are edited under the GS1Composite parent.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
    internal sealed class GS1CompositeOptionsEditor : TableLayoutContainer
    {
        private readonly string _typeProperty;
        private readonly string _valueProperty;
        private readonly string _parentPropertyName;

        public GS1CompositeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, false, rows: 2, columns: 1)
        {
            _typeProperty = isPageBarcode ? "GS1CompositeType" : "Type";
            _valueProperty = isPageBarcode ? "GS1CompositeValue" : "Value";
            // The parent name and the chosen property names switch together; pairing a prefixed
            // name with the GS1Composite parent would point at a different path.
            _parentPropertyName = isPageBarcode ? string.Empty : "GS1Composite";

            InitializeComponent();
            AccessibleName = "GS1CompositePanel";
        }

        protected override void CreateControls(object owner)
        {
            LabelText = BarcodeSmartPanel.GS1CompositeOptions;
            // Type goes in row 0 above Value in row 1, filling both cells of the 2-by-1 grid.
            Editors[0, 0] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.GS1CompositeOptionsType, owner, _typeProperty, _parentPropertyName)
            {
                Indentions = 1,
                Dock = DockStyle.Bottom
            };
            Editors[1, 0] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.GS1CompositeOptionsValue, owner, _valueProperty, _parentPropertyName)
            {
                Indentions = 1,
                Dock = DockStyle.Bottom
            };
        }
    }
}
