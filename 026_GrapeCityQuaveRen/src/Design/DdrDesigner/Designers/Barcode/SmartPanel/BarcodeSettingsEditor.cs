/*
 * Edits bar geometry through a three-row, one-column table container. Rows 0 to 2 hold labelled,
 * indented editors for the owner's "BarHeight", "NarrowBarWidth" and "NWRatio" properties. The
 * constructor only forwards to the base, and the grid cells are filled in CreateControls.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using BarcodeResources = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class BarcodeSettingsEditor : TableLayoutContainer
	{
		public BarcodeSettingsEditor(IServiceProvider serviceProvider, object owner)
			: base(serviceProvider, owner, true, 3, 1)
		{
		}

		protected override void CreateControls(object owner)
		{
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
				BarcodeResources.BarHeight, owner, "BarHeight") {Indentions = 1};
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
				BarcodeResources.NarrowBarWidth, owner, "NarrowBarWidth") {Indentions = 1};
			Editors[2, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeResources.NWRatio,
				owner, "NWRatio") {Indentions = 1};
		}
	}
}
