using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Designer panel to configure MicroPDF417 barcode options.
	/// </summary>
	internal sealed class MicroPdf417OptionsEditor : TableLayoutContainer
	{
		private readonly string _compactionModeProperty;

		private readonly string _versionProperty;

		private readonly string _segmentIndexProperty;

		private readonly string _segmentCountProperty;

		private readonly string _fileIDProperty;

		private readonly string _parentPropertyName;

		/// <summary>Initializes a new instance of the 
		/// <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel.MicroPdf417OptionsEditor"/> class.</summary>
		/// <param name="serviceProvider">Provides runtime services for this component.</param>
		/// <param name="owner">The property's owner.</param>
		/// <param name="isPageBarcode">Indicates whether the editor is used for PageBarcode element.</param>
		public MicroPdf417OptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode)
			: base(serviceProvider, owner, false, 2, 3)
		{
			// Page barcodes keep these options flat with a "MicroPDF417" prefix; other barcodes
			// use the short names under the "MicroPDF417" parent. Every name must be set before
			// InitializeComponent, which builds the editors from them.
			_compactionModeProperty = isPageBarcode ? "MicroPDF417CompactionMode" : "CompactionMode";
			_versionProperty = isPageBarcode ? "MicroPDF417Version" : "Version";
			_segmentIndexProperty = isPageBarcode ? "MicroPDF417SegmentIndex" : "SegmentIndex";
			_segmentCountProperty = isPageBarcode ? "MicroPDF417SegmentCount" : "SegmentCount";
			_fileIDProperty = isPageBarcode ? "MicroPDF417FileID" : "FileID";
			_parentPropertyName = isPageBarcode ? string.Empty : "MicroPDF417";
			InitializeComponent();
		}

		/// <summary>Called when SectionReportModel text domains are initialized (to override in child control as necessary)</summary>
		/// <param name="owner">The property's owner.</param>
		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.MicroPDF417Options;

			// The grid is 2 columns by 3 rows, indexed [column, row]; FileID is alone in the last
			// row, so cell [1, 2] stays empty.
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.MicroPDF417OptionsCompactionMode, owner, _compactionModeProperty, _parentPropertyName) { Indentions = 1 };
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.MicroPDF417OptionsVersion, owner, _versionProperty, _parentPropertyName) { Indentions = 1 };
			Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.MicroPDF417OptionsSegmentIndex, owner, _segmentIndexProperty, _parentPropertyName) { Indentions = 1 };
			Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.MicroPDF417OptionsSegmentCount, owner, _segmentCountProperty, _parentPropertyName) { Indentions = 1 };
			Editors[0, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.MicroPDF417OptionsFileID, owner, _fileIDProperty, _parentPropertyName) { Indentions = 1 };
		}
	}
}
