using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Designer panel to configure Supplement barcode options.
	/// </summary>
	internal sealed class SupplementOptionsEditor : TableLayoutContainer
	{
		private readonly string _valuePropertyName;

		private readonly string _captionLocationPropertyName;

		/// <summary>
		/// Chooses between a five-editor layout with a data field and a four-editor layout without
		/// one.
		/// </summary>
		private readonly bool _isSectionReport;

		/// <summary>Initializes a new instance of the 
		/// <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel.SupplementOptionsEditor"/> class.</summary>
		/// <param name="serviceProvider">Provides runtime services for this component.</param>
		/// <param name="owner">The property's owner.</param>
		/// <param name="valuePropertyName">Name of the barcode's value property.</param>
		/// <param name="captionLocationPropertyName">Name of the barcode's caption location property.</param>
		/// <param name="isSectionReport">Indicates whether the editor is used for SectionReport.</param>
		public SupplementOptionsEditor(
			IServiceProvider serviceProvider, object owner, string valuePropertyName, string captionLocationPropertyName, bool isSectionReport)
			: base(serviceProvider, owner, false, 3, 2)
		{
			_valuePropertyName = valuePropertyName;
			_captionLocationPropertyName = captionLocationPropertyName;
			_isSectionReport = isSectionReport;
			InitializeComponent();
		}

		/// <summary>Called when SectionReportModel text domains are initialized (to override in child control as necessary)</summary>
		/// <param name="owner">The property's owner.</param>
		protected override void CreateControls(object owner)
		{
			// A single space rather than an empty string, so the panel still shows a label.
			LabelText = " ";
			// Only section reports get the SupplementDataField editor. It takes [0, 0], which
			// pushes the other editors right and puts Spacing in the third column.
			if (_isSectionReport)
			{
				Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementDataField, owner, "SupplementDataField") { Indentions = 1 };
				Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementValue, owner, _valuePropertyName) { Indentions = 1 };
				Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementCaptionLocation, owner, _captionLocationPropertyName) { Indentions = 1 };
				Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementBarHeight, owner, "SupplementBarHeight") { Indentions = 1 };
				Editors[2, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementSpacing, owner, "SupplementSpacing") { Indentions = 1 };
			}
			else
			{
				// This layout leaves column 2 empty in both rows.
				Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementValue, owner, _valuePropertyName) { Indentions = 1 };
				Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementCaptionLocation, owner, _captionLocationPropertyName) { Indentions = 1 };
				Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementBarHeight, owner, "SupplementBarHeight") { Indentions = 1 };
				Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
					.SupplementSpacing, owner, "SupplementSpacing") { Indentions = 1 };
			}
		}

		/// <summary>
		/// Lets the columns fit the panel, so the unused third column in the four-editor layout
		/// doesn't reserve empty space.
		/// </summary>
		protected override bool FitColumns => true;
	}
}
