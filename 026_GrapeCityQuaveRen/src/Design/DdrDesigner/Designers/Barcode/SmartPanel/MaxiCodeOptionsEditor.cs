using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Designer panel to configure MaxiCode barcode options.
	/// </summary>
	internal sealed class MaxiCodeOptionsEditor : TableLayoutContainer
	{
		private readonly string _modeProperty;

		private readonly string _parentPropertyName;

		/// <summary>Initializes a new instance of the 
		/// <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel.MaxiCodeOptionsEditor"/> class.</summary>
		/// <param name="serviceProvider">Provides runtime services for this component.</param>
		/// <param name="owner">The property's owner.</param>
		/// <param name="isPageBarcode">Indicates whether the editor is used for PageBarcode element.</param>
		public MaxiCodeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode)
			: base(serviceProvider, owner, false, 1, 1)
		{
			// A page barcode names the property "MaxiCodeMode" directly on the owner; otherwise it
			// is "Mode" under the "MaxiCode" parent.
			_modeProperty = isPageBarcode ? "MaxiCodeMode" : "Mode";
			_parentPropertyName = isPageBarcode ? string.Empty : "MaxiCode";
			// Must follow the field assignments because CreateControls reads them.
			InitializeComponent();
		}

		/// <summary>Called when SectionReportModel text domains are initialized (to override in child control as necessary)</summary>
		/// <param name="owner">The property's owner.</param>
		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.MaxiCodeOptions;
			// The grid is 1 by 1, so this single editor is the whole panel.
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.MaxiCodeOptionsMode, owner, _modeProperty, _parentPropertyName) { Indentions = 1 };
		}
	}
}
