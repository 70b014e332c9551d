/*
 * Groups the BarHeight, NarrowBarWidth and NWRatio editors of a barcode into one three-cell
 * column.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class BarcodeSettingsEditor : TableLayoutContainer
	{
		public BarcodeSettingsEditor(IServiceProvider serviceProvider, object owner) : base(serviceProvider, owner, true, 3, 1)
		{
		}

		protected override void CreateControls(object owner)
		{
			// Property names are plain string literals, so each must match the owner's property
			// name exactly. The three editors fill cells [0,0], [1,0] and [2,0] of the 3-by-1
			// grid.
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.BarHeight, owner, "BarHeight") { Indentions = 1, Dock = DockStyle.Top };
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.NarrowBarWidth, owner, "NarrowBarWidth") { Indentions = 1, Dock = DockStyle.Top };
			Editors[2, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.NWRatio, owner, "NWRatio") { Indentions = 1, Dock = DockStyle.Top };
		}
	}
}
