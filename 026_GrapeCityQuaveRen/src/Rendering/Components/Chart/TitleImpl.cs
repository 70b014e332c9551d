using TitlePosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TitlePosition;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Represents a title of a chart.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TitleImpl : ITitle
	{
		/// <summary>
		/// May be null only when the chart-based constructor is used; the other constructor rejects
		/// null.
		/// </summary>
		private readonly Title _title;
		private readonly IExpressionEvaluatorService _expressionEvaluator;
		/// <summary>
		/// Not null-checked, yet Style calls it the first time a style is requested.
		/// </summary>
		private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

		private IStyle _style;
		/// <summary>
		/// Caches the caption. Null means not yet evaluated, so an empty no-rows message is stored
		/// as null and the title is evaluated instead.
		/// </summary>
		private string _caption;

		/// <summary>
		/// Initializes a new instance of the <see cref="TitleImpl"/> class.
		/// </summary>
		/// <param name="title">The <see cref="Title"/> object.</param>
		/// <param name="expressionEvaluator">The expression evaluator.</param>
		public TitleImpl(Title title, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
		{
			if (title == null)
				throw new ArgumentNullException(nameof(title));
			if (expressionEvaluator == null)
				throw new ArgumentNullException(nameof(expressionEvaluator));

			_title = title;
			_expressionEvaluator = expressionEvaluator;
			_styleEvaluatorFactory = styleEvaluatorFactory;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TitleImpl"/> class.
		/// </summary>
		/// <param name="chart">The <see cref="IChart"/> object.</param>
		/// <param name="title">The <see cref="Title"/> object.</param>
		/// <param name="expressionEvaluator">The expression evaluator.</param>
		public TitleImpl(IChart chart, Title title, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory renderingContext)
		{
			if (chart == null)
				throw new ArgumentNullException(nameof(chart));
			if (expressionEvaluator == null)
				throw new ArgumentNullException(nameof(expressionEvaluator));

			_title = title;
			_expressionEvaluator = expressionEvaluator;
			_styleEvaluatorFactory = renderingContext;
			// With no data rows, a non-empty no-rows message replaces the title caption.
			if (chart.NoRows)
			{
				_caption = chart.NoRowsMessage;
				if (string.IsNullOrEmpty(_caption))
					_caption = null;
			}
			// Without a title the chart's own style is used, because Style would otherwise
			// dereference a null title.
			if (_title == null)
				_style = chart.Style;
		}

		/// <summary>
		/// Gets the title text.
		/// </summary>
		public string Caption
		{
			get
			{
				if (_caption == null)
				{
					if (_title != null && _title.Caption != null)
					{
						// Turns the two-character sequence backslash-n into a real line break, so
						// "A\nB" becomes two lines.
						_caption = EvaluateExpressionAsString(_title.Caption).Replace("\\n", "\n");
					}
					else
					{
						// Cached as empty so a missing title is not looked up again on later
						// reads.
						_caption = string.Empty;
					}
				}
				return _caption;
			}
		}

		/// <summary>
		/// Gets the title style.
		/// </summary>
		public IStyle Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_title.Style, _expressionEvaluator));

		/// <summary>
		/// Gets the title position.
		/// </summary>
		public TitlePosition Position
		{
			get
			{
				if (_title != null) return (TitlePosition)_title.Position;
				return TitlePosition.Center;
			}
		}

		/// <summary>
		/// Indicates whether the title is vertical.
		/// </summary>
		public bool Vertical => _title != null && _title.Vertical;


		/// <summary>
		/// A null result becomes an empty string so that Caption can always call Replace on it.
		/// </summary>
		private string EvaluateExpressionAsString(ExpressionInfo expression)
		{
			var result = _expressionEvaluator.Evaluate(expression);

			if (result == null)
				return string.Empty;

			return result.ToString();
		}
	}
}
