using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Designer panel to configure quiet zone options.
	/// </summary>
	internal sealed class QuietZoneEditor : TableLayoutContainer
	{
		/// <summary>Initializes a new instance of the 
		/// <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel.QuietZoneEditor"/> class.</summary>
		/// <param name="serviceProvider">Provides runtime services for this component.</param>
		/// <param name="owner">The property's owner.</param>
		public QuietZoneEditor(IServiceProvider serviceProvider, object owner)
			: base(serviceProvider, owner, true, 2, 2)
		{
		}

		/// <summary>Called when SectionReportModel text domains are initialized (to override in child control as necessary)</summary>
		/// <param name="owner">The property's owner.</param>
		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.QuietZone;
			// These names have no parent and no page-barcode variant; they are always read
			// directly on the owner.
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QuietZoneLeft, owner, "QuietZoneLeft") { Indentions = 1 };
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QuietZoneRight, owner, "QuietZoneRight") { Indentions = 1 };
			// Row 0 holds Left and Right, row 1 holds Top and Bottom, in a 2 by 2 [column, row]
			// grid.
			Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QuietZoneTop, owner, "QuietZoneTop") { Indentions = 1 };
			Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QuietZoneBottom, owner, "QuietZoneBottom") { Indentions = 1 };
		}
	}
}
