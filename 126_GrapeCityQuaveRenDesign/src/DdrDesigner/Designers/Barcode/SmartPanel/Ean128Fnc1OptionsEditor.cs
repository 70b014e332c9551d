/*
 * Shows three EAN-128 FNC1 settings, resolution, module size and bar adjustment, as a single
 * column of labelled editors bound to the owner. For a page barcode each property carries an
 * Ean128Fnc1 prefix and sits directly on the owner; otherwise the short name is used under the
 * Code128 parent. The constructor resolves all of these names, so CreateControls only places the
 * editors.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
    internal sealed class Ean128Fnc1OptionsEditor : TableLayoutContainer
    {
        private readonly string _dpiProperty;
        private readonly string _moduleSizeProperty;
        private readonly string _barAdjustProperty;
        private readonly string _parentPropertyName;

        public Ean128Fnc1OptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, false, rows: 3, columns: 1)
        {
            // Example: isPageBarcode true gives Ean128Fnc1Dpi with an empty parent, and false
            // gives Dpi under Code128.
            _dpiProperty = isPageBarcode ? "Ean128Fnc1Dpi" : "Dpi";
            _moduleSizeProperty = isPageBarcode ? "Ean128Fnc1ModuleSize" : "ModuleSize";
            _barAdjustProperty = isPageBarcode ? "Ean128Fnc1BarAdjust" : "BarAdjust";
            _parentPropertyName = isPageBarcode ? string.Empty : "Code128";

            InitializeComponent();
            AccessibleName = "Ean128Fnc1Panel";
        }

        protected override void CreateControls(object owner)
        {
            LabelText = BarcodeSmartPanel.Ean128Fnc1Options;
            // Rows 0 to 2 of the single column match rows: 3, columns: 1 in the base call. The
            // Resolution caption labels the Dpi property.
            Editors[0, 0] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.Resolution, owner, _dpiProperty, _parentPropertyName)
            {
                Indentions = 1,
                Dock = DockStyle.Bottom

            };
            Editors[1, 0] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.Ean128Fnc1OptionsModuleSize, owner, _moduleSizeProperty, _parentPropertyName)
            {
                Indentions = 1,
                Dock = DockStyle.Bottom

            };
            Editors[2, 0] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.Ean128Fnc1OptionsBarAdjust, owner, _barAdjustProperty, _parentPropertyName)
            {
                Indentions = 1,
                Dock = DockStyle.Bottom

            };
        }
    }
}
