/*
 * A two-cell location editor for a map sub-item that places a Position editor and a
 * dock-outside-viewport editor side by side in row 0 of a TableLayoutContainer. The constructor
 * builds the outside-viewport label text from the caller's component name before
 * InitializeComponent, and CreateControls fills the two grid cells.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	/// <summary>
	/// Editor for the <see cref="MapLocationDesigner"/>.
	/// </summary>
	sealed class MapSubItemLocationEditor : TableLayoutContainer
	{
		private readonly string _outsideViewportText;

		public MapSubItemLocationEditor(IServiceProvider serviceProvider, MapLocationDesigner desgnr, string componentTypeName)
			: base(serviceProvider, desgnr, false, 1, 2)
		{
			// Set before InitializeComponent so the text is ready when CreateControls reads it for
			// the second editor's label.
			_outsideViewportText = string.Format(MapSmartPanel.MapSubitemLocationEditor_OutsideViewport, componentTypeName);
			InitializeComponent();
		}

		protected override void CreateControls(object mapSubItemLocation)
		{
			LabelText = MapSmartPanel.MapSubItemlLocationLabel;
			var lEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, MapSmartPanel.MapSubItemPositionLabel, mapSubItemLocation, "Position") { Indentions = 1 };
			var mEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, _outsideViewportText, mapSubItemLocation, Constants.DockOutsideViewport) { Indentions = 1 };
			Editors[0, 0] = lEditor;
			Editors[0, 1] = mEditor;
		}
	}
}
