/*
 * Builds a one-column smart-panel section holding a single editor, captioned with the given label,
 * that edits the named property of the owner object. SymbologyEditor hands that editor back to
 * callers.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
    internal sealed class BarcodeSymbologyEditor : TableLayoutContainer
    {
        private readonly string _labelText;
        private readonly string _propertyName;

        public BarcodeSymbologyEditor(IServiceProvider serviceProvider, object owner, string labelText, string propertyName) : base(serviceProvider, owner, false, rows: 3, columns: 1)
        {
            _labelText = labelText;
            _propertyName = propertyName;
            InitializeComponent();
            AccessibleName = "SymbologyPanel";
        }

        protected override void CreateControls(object owner)
        {
            // Only cell [0, 0] is filled. SymbologyEditor casts this cell back to
            // TypedValueEditor, so putting another control type here would make that cast throw.
            Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, _labelText, owner, _propertyName) { Indentions = 1, };
        }

        public TypedValueEditor SymbologyEditor => (TypedValueEditor)Editors[0, 0];
    }
}
