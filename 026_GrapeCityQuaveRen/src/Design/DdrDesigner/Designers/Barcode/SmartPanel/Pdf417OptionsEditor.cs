using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Designer panel to configure PDF417 barcode options.
	/// </summary>
	internal sealed class Pdf417OptionsEditor : TableLayoutContainer
	{
		private readonly string _columnsProperty;

		private readonly string _rowsProperty;

		private readonly string _errorLevelProperty;

		private readonly string _typeProperty;

		private readonly string _parentPropertyName;

		/// <summary>Initializes a new instance of the 
		/// <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel.Pdf417OptionsEditor"/> class.</summary>
		/// <param name="serviceProvider">Provides runtime services for this component.</param>
		/// <param name="owner">The property's owner.</param>
		/// <param name="isPageBarcode">Indicates whether the editor is used for PageBarcode element.</param>
		public Pdf417OptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode)
			: base(serviceProvider, owner, false, 2, 2)
		{
			// Page barcodes use flat "Pdf417Options…" names on the owner; others use short names
			// such as "Column" and "Row" under the "PDF417" parent.
			_columnsProperty = isPageBarcode ? "Pdf417OptionsColumns" : "Column";
			_rowsProperty = isPageBarcode ? "Pdf417OptionsRows" : "Row";
			_errorLevelProperty = isPageBarcode ? "Pdf417OptionsErrorCorrectionLevel" : "ErrorLevel";
			_typeProperty = isPageBarcode ? "Pdf417OptionsType" : "Type";
			_parentPropertyName = isPageBarcode ? string.Empty : "PDF417";
			// Must come after the name fields, because CreateControls reads them.
			InitializeComponent();
		}

		/// <summary>Called when SectionReportModel text domains are initialized (to override in child control as necessary)</summary>
		/// <param name="owner">The property's owner.</param>
		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.Pdf417Options;

			// The 2 by 2 grid is indexed [column, row], so Columns and Rows share the first row.
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Pdf417OptionsColumns, owner, _columnsProperty, _parentPropertyName) { Indentions = 1 };
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Pdf417OptionsRows, owner, _rowsProperty, _parentPropertyName) { Indentions = 1 };
			Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Pdf417OptionsErrorCorrectionLevel, owner, _errorLevelProperty, _parentPropertyName) { Indentions = 1 };
			Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Pdf417OptionsType, owner, _typeProperty, _parentPropertyName) { Indentions = 1 };
		}
	}
}
