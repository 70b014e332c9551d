/*
 * Adapts a report-model chart axis to the IAxis rendering interface for the designer. Plain
 * settings such as flags, angles, enums and the plot list are read from the wrapped model each
 * time they are accessed. Expression-backed values (format, tick sizes, units, bounds, origin and
 * title) go through the stored evaluator service on every getter call, so they follow the current
 * expressions. The nine style wrappers are built once in the constructor and kept for the object's
 * lifetime.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class Axis : IAxis
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.Axis _axis;
		private readonly IExpressionEvaluatorService _evaluatorService;

		/// <summary>
		/// Each style wrapper is built from the matching model style and shares this evaluator.
		/// Because the properties are get-only, a style object that is later replaced on the model
		/// is not picked up.
		/// </summary>
		public Axis(GrapeCity.QuaveRen.PageReportModel.DV.Axis axis, IExpressionEvaluatorService evaluatorService)
		{
			_axis = axis;
			_evaluatorService = evaluatorService;
			LabelStyle = new DesignStyle(axis.LabelStyle, evaluatorService);
			LineStyle = new DesignStyle(axis.LineStyle, evaluatorService);
			MajorGridStyle = new DesignStyle(axis.MajorGridStyle, evaluatorService);
			MajorTickStyle = new DesignStyle(axis.MajorTickStyle, evaluatorService);
			MinorGridStyle = new DesignStyle(axis.MinorGridStyle, evaluatorService);
			MinorTickStyle = new DesignStyle(axis.MinorTickStyle, evaluatorService);
			Style = new DesignStyle(axis.Style, evaluatorService);
			TextStyle = new DesignStyle(axis.TextStyle, evaluatorService);
			TitleStyle = new DesignStyle(axis.TitleStyle, evaluatorService);
		}

		public bool AxisLine => _axis.AxisLine;

		/// <summary>
		/// An empty string is passed to Utils.Evaluate as the default value.
		/// </summary>
		public string Format => Utils.Evaluate<string>(_evaluatorService, _axis.Format, "");

		public int LabelAngle => _axis.LabelAngle;

		public IStyle LabelStyle { get; }

		public bool Labels => _axis.Labels;

		public IStyle LineStyle { get; }

		public double LogBase => _axis.LogBase;

		public bool MajorGrid => _axis.MajorGrid;

		public IStyle MajorGridStyle { get; }

		/// <summary>
		/// The evaluated tick size is converted to Length with an explicit cast on every read.
		/// MinorTickSize below works the same way.
		/// </summary>
		public Length MajorTickSize => (Length)_evaluatorService.EvaluateLength(_axis.MajorTickSize);

		public IStyle MajorTickStyle { get; }

		public TickMark MajorTicks => _axis.MajorTicks;

		/// <summary>
		/// MajorUnit, Max, Min, MinorUnit and Origin return the raw evaluated object. Its runtime
		/// type depends on the expression, and no conversion happens here.
		/// </summary>
		public object MajorUnit => _evaluatorService.Evaluate(_axis.MajorUnit);

		public object Max => _evaluatorService.Evaluate(_axis.Max);

		public object Min => _evaluatorService.Evaluate(_axis.Min);

		public bool MinorGrid => _axis.MinorGrid;

		public IStyle MinorGridStyle { get; }

		public Length MinorTickSize => (Length)_evaluatorService.EvaluateLength(_axis.MinorTickSize);

		public IStyle MinorTickStyle { get; }

		public TickMark MinorTicks => _axis.MinorTicks;

		public object MinorUnit => _evaluatorService.Evaluate(_axis.MinorUnit);

		public object Origin => _evaluatorService.Evaluate(_axis.Origin);

		public AxisOverlappingLabels OverlappingLabels => _axis.OverlappingLabels;

		public IEnumerable<string> Plots => _axis.Plots;

		public AxisPosition Position => _axis.Position;

		public bool Reversed => _axis.Reversed;

		public ValueScaleType Scale => _axis.Scale;

		public IStyle Style { get; }

		public IStyle TextStyle { get; }

		/// <summary>
		/// A null evaluation result becomes an empty string, so Title never returns null. Format,
		/// by contrast, passes its fallback as an argument.
		/// </summary>
		public string Title => Utils.Evaluate<string>(_evaluatorService, _axis.Title) ?? string.Empty;

		public IStyle TitleStyle { get; }

		public AxisType Type => _axis.Type;
	}
}
