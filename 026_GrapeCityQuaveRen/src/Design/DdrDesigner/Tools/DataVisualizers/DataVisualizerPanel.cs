using System.Windows.Forms;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	/// <summary>
	/// Panel that wraps a specific data visualizer panel and changes it based on
	/// the selected visualizer name.
	/// </summary>
	internal class DataVisualizerPanel : TableLayoutPanel
	{
		private readonly IServiceProvider _provider;
		private readonly IExpressionEvaluatorService _expressionEvaluator;
		private readonly ReportItem _reportItem;

		public DataVisualizerPanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator, ReportItem reportItem)
		{
			AutoSize = true;
			_provider = provider;
			_expressionEvaluator = expressionEvaluator;
			_reportItem = reportItem;
		}

		/// <summary>
		/// Selected data visualizer (i.e. Icon Sets, Color Scale etc.)
		/// </summary>
		public DataVisualizerBasePanel SelectedVisualizer { get; private set; }

		/// <summary>
		/// Set this panel to represent a specific data visualizer
		/// </summary>
		public void SetVisualizer(string name)
		{
			SuspendLayout();
			// The old panel is removed from the controls but not disposed here.
			Controls.Remove(SelectedVisualizer);
			// An unknown name keeps the previous SelectedVisualizer, which is added back
			// unchanged.
			switch (name)
			{
				case "Color Scale":
					SelectedVisualizer = new ColorScalePanel(_provider, _expressionEvaluator, _reportItem);
					break;
				case "Data Bar":
					SelectedVisualizer = new DataBarPanel(_provider, _expressionEvaluator);
					break;
				case "Range Bar":
					SelectedVisualizer = new RangeBarPanel(_provider, _expressionEvaluator);
					break;
				case "Icon Set":
					SelectedVisualizer = new IconSetPanel(_provider, _expressionEvaluator);
					break;
				case "Gradient":
					SelectedVisualizer = new GradientPanel(_provider, _expressionEvaluator);
					break;
				case "Hatch":
					SelectedVisualizer = new HatchPanel(_provider, _expressionEvaluator);
					break;
			}
			Controls.Add(SelectedVisualizer, 0, 0);
			ResumeLayout();
		}

		internal void ClearTooltips()
		{
			// Disposes the selected panel; it must have been set by SetVisualizer first.
			SelectedVisualizer.Dispose();
		}
	}
}
