/*
 * Builds the barcode navigation page, which holds a single document map label and bookmark id
 * editor for the report item. Its constructor accepts any ReportItemDesigner, and it derives from
 * ReportItemPageBase directly.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal class BarcodeNavigationPage : ReportItemPageBase
	{
		private DocumentMapLabelAndBookmarkId _documentMapLabelBookmarkId;

		public BarcodeNavigationPage(ReportItemDesigner designer)
			: base(designer, "Navigation_Panel")
		{
			// Created before the layout scope, then added inside it.
			_documentMapLabelBookmarkId = new DocumentMapLabelAndBookmarkId(ServiceProvider, ReportItem);
			
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Add(_documentMapLabelBookmarkId);
			}
		}

		public override Guid UserContext => SmartPanelHelpConstants.BarcodeSPNavigationContext;
	}
}
