/*
 * Builds a one-row panel that edits a map sub-item's location, placing a position editor and an
 * outside-viewport docking editor side by side, both bound to the same location object.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	internal sealed class MapSubItemLocationEditor : TableLayoutContainer
	{
		private readonly string _outsideViewportText;

		public MapSubItemLocationEditor(
			IServiceProvider serviceProvider, 
			MapLocationDesigner desgnr,
			string componentTypeName)
			: base(serviceProvider, desgnr, false, 1, 2)
		{
			// The resource text is a format string, and componentTypeName fills it so the second
			// editor's label names the sub-item's type.
			_outsideViewportText = string.Format(
				MapSmartPanel.MapSubitemLocationEditor_OutsideViewport, componentTypeName);
			InitializeComponent();
		}
		protected override void CreateControls(object mapSubItemLocation)
		{
			LabelText = MapSmartPanel.MapSubItemlLocationLabel;
			var posEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, 
				MapSmartPanel.MapSubItemPositionLabel, mapSubItemLocation, 
				"Position") { Indentions = 1 };
			var docViewportEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, 
				_outsideViewportText, mapSubItemLocation, 
				Win.Internal.MapPropertyNames.DockOutsideViewport) { Indentions = 1 };

			// Both editors share row 0, filling columns 0 and 1.
			Editors[0, 0] = posEditor;
			Editors[0, 1] = docViewportEditor;
		}
	}
}
