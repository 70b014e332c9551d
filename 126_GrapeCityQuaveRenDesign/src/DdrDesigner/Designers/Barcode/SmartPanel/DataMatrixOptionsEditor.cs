/*
 * Lays out a barcode's Data Matrix settings as a 2-row by 4-column grid of labelled editors, one
 * per option. The isPageBarcode flag chooses how each property is addressed: as a prefixed
 * property directly on the owner, or as an unprefixed property under a DataMatrix parent. The
 * constructor fixes the parent name and CreateControls adds the matching prefix, so the two
 * choices must agree for a property path to resolve.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
    internal sealed class DataMatrixOptionsEditor : TableLayoutContainer
    {
        private readonly bool _isPageBarcode;
        private readonly string _parentPropertyName;

        public DataMatrixOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, false, rows: 2, columns: 4)
        {
            _isPageBarcode = isPageBarcode;
            // An empty parent makes the editors bind directly on the owner; otherwise they bind
            // beneath its DataMatrix property.
            _parentPropertyName = isPageBarcode ? string.Empty : "DataMatrix";

            InitializeComponent();
            AccessibleName = "DataMatrixPanel";
        }

        protected override void CreateControls(object owner)
        {
            LabelText = BarcodeSmartPanel.DataMatrixOptions;
            // Example: for a page barcode the first editor edits DataMatrixEccMode with no parent;
            // otherwise it edits EccMode under DataMatrix.
            var propertyPrefix = _isPageBarcode ? "DataMatrix" : string.Empty;
            // Cells are indexed [row, column], matching rows: 2, columns: 4 in the base call, so
            // these eight editors fill the grid two per column.
            Editors[0, 0] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEccMode, owner, propertyPrefix + "EccMode", _parentPropertyName)
            { Indentions = 1, Dock = DockStyle.Bottom, };
            Editors[1, 0] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEcc200SymbolSize, owner, propertyPrefix + "Ecc200SymbolSize", _parentPropertyName)
            { Indentions = 1, Dock = DockStyle.Bottom, };
            Editors[0, 1] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEcc200EncodingMode, owner, propertyPrefix + "Ecc200EncodingMode", _parentPropertyName)
            { Indentions = 1, Dock = DockStyle.Bottom, };
            Editors[1, 1] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEcc000_140SymbolSize, owner, propertyPrefix + "Ecc000_140SymbolSize", _parentPropertyName)
            { Indentions = 1, Dock = DockStyle.Bottom, };
            Editors[0, 2] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsStructuredAppend, owner, propertyPrefix + "StructuredAppend", _parentPropertyName)
            { Indentions = 1, Dock = DockStyle.Bottom, };
            Editors[1, 2] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsStructureNumber, owner, propertyPrefix + "StructureNumber", _parentPropertyName)
            { Indentions = 1, Dock = DockStyle.Bottom, };
            Editors[0, 3] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsFileIdentifier, owner, propertyPrefix + "FileIdentifier", _parentPropertyName)
            { Indentions = 1, Dock = DockStyle.Bottom, };
            // The caption here comes from the Encoding resource, while the bound property is
            // EncodingCodePage.
            Editors[1, 3] = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEncoding, owner, propertyPrefix + "EncodingCodePage", _parentPropertyName)
            { Indentions = 1, Dock = DockStyle.Bottom, };
        }
    }
}
