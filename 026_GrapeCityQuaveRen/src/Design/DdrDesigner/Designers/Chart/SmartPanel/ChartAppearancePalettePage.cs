/*
 * Lets the user pick the chart palette, and edit custom colors only while the chosen palette is of
 * the custom type. The palette editor is bound to the chart's Palette property. Each change looks
 * up the chart's palette among the available ones and shows or hides the color editor, which
 * layout stretches over the space below.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using ChartPaletteType = GrapeCity.QuaveRen.ReportsCore.Tools.ChartPaletteType;
	internal class ChartAppearancePalettePage : ChartPageBase
	{
		private TypedValueEditor _typedValuePalette;
		private ChildPanelHeadingLabel _headingLabel;
		private CustomPaletteColorsCollectionEditor _colorEditor;
		/// <summary>
		/// Stays false until every control exists, so OnLayout never touches editors that are still
		/// unset.
		/// </summary>
		private bool _isInitialized;

		public ChartAppearancePalettePage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Palette_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this._isInitialized = false;
			this._typedValuePalette = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartAppearanceSmartPanel.ChartPaletteLabel, this.Chart, "Palette");
			this._headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			var purposePropDescriptor = ComponentProperty.Create(this.Chart, "ChartCustomPaletteColors");
			this._colorEditor = new CustomPaletteColorsCollectionEditor(ServiceProvider, this.Chart.ChartCustomPaletteColors, this.Chart);

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				this._headingLabel.Text = ChartAppearanceSmartPanel.AppearancePaletteTitle;
				this._typedValuePalette.ValueChanged += OnChangedPalette;
				var customPaletteInfo = ChartPaletteHelper.GetAvailablePalettes().FirstOrDefault(p => p.Key == this.Chart.ChartPalette);
				this._colorEditor.Visible = (customPaletteInfo.Type == ChartPaletteType.Custom);
				this.Controls.Add(this._headingLabel);
				this.Controls.Add(this._typedValuePalette);
				this.Controls.Add(this._colorEditor);
			}
			this._isInitialized = true;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (this._isInitialized)
			{
				this._colorEditor.Top = this._typedValuePalette.Bottom;
				// For example, a 400-pixel client with a 50-pixel palette editor and a 30-pixel
				// heading gives the color editor 320 pixels.
				this._colorEditor.Height = this.ClientSize.Height - this._typedValuePalette.Height - this._headingLabel.Height;
			}
		}

		void OnChangedPalette(object sender, EventArgs e)
		{
			var customPaletteInfo = ChartPaletteHelper.GetAvailablePalettes().FirstOrDefault(p => p.Key == this.Chart.ChartPalette);
			this._colorEditor.Visible = (customPaletteInfo.Type == ChartPaletteType.Custom);
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartAppearanceSPPaletteContext;
			}
		}
	}
}
