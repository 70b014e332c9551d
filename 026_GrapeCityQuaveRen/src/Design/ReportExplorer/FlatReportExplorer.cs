/*
 * Builds the flat explorer: designer controls are created, toolbar buttons are wired to commands,
 * the model is bound, and the add popup panel is made before the first toolbar update. The toolbar
 * and popup panel together supply the elements used for theming.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	partial class FlatReportExplorer
	{
		/// <summary>
		/// Offsets handed to each PopUpDropDown that the toolbar update builds for the add button.
		/// </summary>
		int addPanelVerticalOffset = 5;
		int addPanelHorizontalOffset = 4;
		public FlatReportExplorer()
		{
			InitializeComponent();
			InitializeToolbar();
			BindToModel();
			InitTooltips();
			// Created before the first toolbar update, which calls _addPanel.UpdateModel whenever
			// the model is not a DummyModel.
			_addPanel = new FlatReportExplorerAddPopupPanel(null);
			toolbarPanel.Paint += OnPaint;
			UpdateToolbarCommandsAvailability();
		}

		/// <summary>
		/// These overrides are empty, so visibility requests reaching this explorer change nothing.
		/// </summary>
		internal override void SetToolbarVisibility(bool visible)
		{
		}

		internal override void SetAddDataSourceMenuVisibility(bool visible)
		{
		}

		internal override void SetAddParameterMenuVisibility(bool visible)
		{
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override IEnumerable<ColorableElement> GetElements()
		{
			// Relies on _addPanel, which the constructor sets, so calling this before construction
			// finishes would fail.
			return
				toolbarPanel.GetComponentElements()
				.Concat(_addPanel.GetComponentElements());
		}
	}
}
