/*
 * Wraps a plot's configuration for the renderer. Numeric settings, flags and enums read through to
 * the model on each access. The style, symbol style, text and tooltip wrappers are built once in
 * the constructor. The evaluator is passed to the styles and text but not to the tooltip. The plot
 * style uses a nested DesignStyle subclass that changes how the default border color is resolved.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class PlotConfig : IPlotConfig
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.PlotConfig _plotConfig;

		public PlotConfig(GrapeCity.QuaveRen.PageReportModel.DV.PlotConfig plotConfig, IExpressionEvaluatorService evaluatorService)
		{
			_plotConfig = plotConfig;
			Style = new PlotDesignStyle(plotConfig.Style, evaluatorService);
			SymbolStyle = new DesignStyle(plotConfig.SymbolStyle, evaluatorService);
			Text = new TextConfig(plotConfig.Text, evaluatorService);
			Tooltip = new TooltipConfig(plotConfig.Tooltip);
		}

		/// <summary>
		/// The model's Action object is returned as it is, without a wrapper.
		/// </summary>
		public GrapeCity.QuaveRen.PageReportModel.Action Action => _plotConfig.Action;

		public bool BarLines => _plotConfig.BarLines;

		public ClippingMode ClippingMode => _plotConfig.ClippingMode;

		public double Offset => _plotConfig.Offset;

		public double Opacity => _plotConfig.Opacity;

		public double SymbolOpacity => _plotConfig.SymbolOpacity;

		public ShowNulls ShowNulls => _plotConfig.ShowNulls;

		public bool Radial => _plotConfig.Radial;

		public int StartAngle => _plotConfig.StartAngle;

		public int Sweep => _plotConfig.Sweep;

		public double InnerRadius => _plotConfig.InnerRadius;

		public IStyle Style { get; }

		public IStyle SymbolStyle { get; }

		public SymbolShape SymbolShape => _plotConfig.SymbolShape;

		public bool SwapAxes => _plotConfig.SwapAxes;

		public bool Symbols => _plotConfig.Symbols;

		public LineAspect LineAspect => _plotConfig.LineAspect;

		public ITextConfig Text { get; }

		public ITooltipConfig Tooltip { get; }

		/// <summary>
		/// Overrides only DefaultBorderColor. It evaluates the wrapped style's BorderColor.Default
		/// expression through the base class's Evaluator, passing "" to Utils.Evaluate as the
		/// default. Every other style member keeps the base DesignStyle behavior.
		/// </summary>
		private class PlotDesignStyle : DesignStyle
		{
			public PlotDesignStyle(Style style, IExpressionEvaluatorService evaluator) : base(style, evaluator)
			{
			}

			public override string DefaultBorderColor => 
				Utils.Evaluate<string>(this.Evaluator, this.Style.BorderColor.Default, "");
		}
	}
}
