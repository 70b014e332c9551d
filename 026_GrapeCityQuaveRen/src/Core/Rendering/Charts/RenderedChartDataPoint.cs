/*
 * Renders one chart data point from its DataPoint definition and the data cell where its series
 * and category meet. The cell doubles as the expression evaluator, so every expression is
 * evaluated in that cell's scope. Data values, style, marker, data label, action and tooltip are
 * computed on first access and then cached in fields. StyleProperties is the exception and
 * re-evaluates on each enumeration. Instances are created by the data point collection, which
 * chooses the cell and the definition.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using ChartItem = GrapeCity.QuaveRen.Rendering.Components.Chart.Chart;
using CustomPropertyCollection = GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using IDataScopeInternal = GrapeCity.QuaveRen.Rendering.IDataScopeInternal;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class RenderedChartDataPoint : IChartDataPoint
	{
		private readonly ChartItem _chart;

		private readonly IDataScopeInternal _dataScope;

		private readonly DataPoint _definition;

		/// <summary>
		/// Holds one evaluated value per definition data value, in definition order, and is filled
		/// on the first DataValues read.
		/// </summary>
		private object[] _dataValues;

		private IAction _action;

		private string _toolTip;

		private IStyle _style;

		private IMarker _marker;

		private IDataLabel _dataLabel;

		private Collection<ImageMapArea> _mapAreas;

		public DataElementOutput DataElementOutput => DataElementOutput.Output;

		public object[] DataValues
		{
			get
			{
				object[] dataValues = _dataValues;
				if (dataValues == null)
				{
					_dataValues = dataValues = (from it in _definition.DataValues
						select _dataScope.Evaluate(it.Value)).ToArray();
				}
				return dataValues;
			}
		}

		CustomPropertyCollection IChartDataPoint.CustomProperties => CustomProperties;

		/// <summary>
		/// This member and DataElementName throw on access rather than returning a value.
		/// </summary>
		public CustomPropertyCollection CustomProperties => throw new NotSupportedException();

		public string DataElementName => throw new NotSupportedException();

		/// <summary>
		/// Created empty on first access and returned as the same instance afterwards, so callers
		/// fill it in place.
		/// </summary>
		public Collection<ImageMapArea> MapAreas =>_mapAreas = (_mapAreas ?? new Collection<ImageMapArea>());

		/// <summary>
		/// The style evaluator is built from the point's own definition style, evaluated in this
		/// cell's scope.
		/// </summary>
		public IStyle Style => _style = (_style ?? _chart.RenderingContext.CreateStyleEvaluator(_definition.Style, ExpressionEvaluator));

		public IMarker Marker
		{
			get
			{
				// With no marker defined, this returns null and caches nothing.
				if (_definition.Marker == null)
				{
					return null;
				}
				// The rendering context is passed as the adapter's style evaluator factory.
				IMarker result = (_marker = (_marker ?? new MarkerAdapter(_definition.Marker, ExpressionEvaluator, _chart.RenderingContext)));
				return result;
			}
		}

		public IDataLabel DataLabel => _dataLabel = (_dataLabel ?? new DataLabelImpl(_definition.DataLabel, ExpressionEvaluator, _chart.RenderingContext));

		public IEnumerable<KeyValuePair<string, string>> StyleProperties
		{
			get
			{
				// Not cached: each enumeration evaluates the chart's supported properties again. A
				// property whose value evaluates to null is skipped.
				foreach (Property property in _chart.Definition.Properties)
				{
					if (ChartPropertyNames.IsSupported(property.Name))
					{
						string value = ExpressionEvaluator.Evaluate(property.Value)?.ToString();
						if (value != null)
							yield return new KeyValuePair<string, string>(property.Name, value);
					}
				}
			}
		}

		public bool ShowBeginEndMarkersOnly => _definition.ShowBeginEndMarkersOnly;

		private IExpressionEvaluatorService ExpressionEvaluator => _dataScope;

		public IAction Action
		{
			get
			{
				// An empty action returns null on every read; otherwise the action is created once
				// from the chart, the action definition and this scope.
				if (ActionExtensions.IsEmpty(_definition.Action))
				{
					return null;
				}
				IAction action = _action = (_action ?? _chart.RenderingContext.CreateAction(_chart, _definition.Action, _dataScope, null));
				return action;
			}
		}

		public string ToolTip
		{
			get
			{
				// A tooltip equal to ExpressionInfo.EmptyString yields null; otherwise it is
				// evaluated in the cell, formatted through the chart's FormatString and cached.
				if (_definition.ToolTip == ExpressionInfo.EmptyString)
				{
					return null;
				}
				string result = (_toolTip = (_toolTip ?? _chart.FormatString(_dataScope.Evaluate(_definition.ToolTip))));
				return result;
			}
		}

		/// <summary>
		/// All three arguments are required; the owner must also be a Chart, because the cast below
		/// throws for any other IChart.
		/// </summary>
		public RenderedChartDataPoint(IChart owner, DataPoint definition, IDataScopeInternal dataCell)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			if (definition == null)
			{
				throw new ArgumentNullException("definition");
			}
			if (dataCell == null)
			{
				throw new ArgumentNullException("dataCell");
			}
			_chart = (ChartItem)owner;
			_definition = definition;
			_dataScope = dataCell;
		}
	}
}
