/*
 * Lays out the DataMatrix options as eight typed-value editors in a grid of two columns and four
 * rows. This matches the 2 and 4 passed to the base constructor and the indexes used in
 * CreateControls. The isPageBarcode flag picks how each property is addressed. For a page barcode,
 * each property name gets a DataMatrix prefix on the owner and the parent name is left empty.
 * Otherwise the bare name is passed with DataMatrix as the parent property. Every editor puts its
 * label above and is indented one level.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class DataMatrixOptionsEditor : TableLayoutContainer
	{
		private readonly bool _isPageBarcode;
		private readonly string _parentPropertyName;

		public DataMatrixOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, false, 2, 4)
		{
			_isPageBarcode = isPageBarcode;
			_parentPropertyName = isPageBarcode ? string.Empty : "DataMatrix";
			InitializeComponent();
		}

		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.DataMatrixOptions;
			// For example, with isPageBarcode true the error-correction mode editor binds
			// "DataMatrixEccMode" with an empty parent. With false it binds "EccMode" under
			// "DataMatrix".
			var prependStr = _isPageBarcode ? "DataMatrix" : string.Empty;
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEccMode, owner, prependStr + "EccMode", _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEcc200SymbolSize, owner, prependStr + "Ecc200SymbolSize", _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEcc200EncodingMode, owner, prependStr + "Ecc200EncodingMode", _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEcc000_140SymbolSize, owner, prependStr + "Ecc000_140SymbolSize", _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[0, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsStructuredAppend, owner, prependStr + "StructuredAppend", _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[1, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsStructureNumber, owner, prependStr + "StructureNumber", _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[0, 3] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsFileIdentifier, owner, prependStr + "FileIdentifier", _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[1, 3] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEncoding, owner, prependStr + "EncodingCodePage", _parentPropertyName)
			{
				Indentions = 1
			};
		}
	}
}
