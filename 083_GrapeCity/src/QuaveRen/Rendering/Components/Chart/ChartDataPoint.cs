/*
 * Adapts one chart data point definition to the IChartDataPoint rendering interface and evaluates
 * its expressions against the data cell it was built for. Data values, style, marker, data label,
 * action and tooltip are each computed on first access and kept in a field, so later reads reuse
 * that result. The owning chart's rendering context creates the style evaluators and actions. The
 * data cell serves as the expression evaluator throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	internal sealed class ChartDataPoint : IChartDataPoint
	{
		private readonly Chart _owner;
		/// <summary>
		/// The data scope for this point, which doubles as the expression evaluator; every
		/// expression of the point is evaluated in its context.
		/// </summary>
		private readonly IDataScopeInternal _dataCell;
		private readonly GrapeCity.QuaveRen.PageReportModel.DataPoint _rdlDataPoint;

		/// <summary>
		/// Null until DataValues is first read; after that it holds one evaluated value per
		/// definition DataValue, in the same order.
		/// </summary>
		private object[] _dataValues;

		private IAction _action;
		private string _toolTip;

		private IStyle _style;
		private IMarker _marker;
		private IDataLabel _dataLabel;

		private GrapeCity.QuaveRen.Extensibility.Rendering.ImageMapAreaCollection _imageMapAreas;

		public ChartDataPoint(Chart owner, GrapeCity.QuaveRen.PageReportModel.DataPoint definition, IDataScopeInternal dataCell)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");
			if (definition == null)
				throw new ArgumentNullException("definition");
			if (dataCell == null)
				throw new ArgumentNullException("dataCell");

			this._owner = owner;
			this._rdlDataPoint = definition;
			this._dataCell = dataCell;
		}

		public DataElementOutput DataElementOutput
		{
			get { return DataElementOutput.Output; }
		}

		public object[] DataValues
		{
			// Evaluates each DataValue expression once against the data cell; for example, a
			// definition with two values yields a two-element array that later reads return
			// unchanged.
			get { return _dataValues ?? (_dataValues = _rdlDataPoint.DataValues.Select(it=> ((GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService)_dataCell).Evaluate(it.Value)).ToArray()); }
		}

		GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection IChartDataPoint.CustomProperties
		{
			get { return CustomProperties; }
		}
		public GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection CustomProperties
		{
			get { throw new NotSupportedException(); }
		}

		public string DataElementName
		{
			get { throw new NotSupportedException(); }
		}

		public GrapeCity.QuaveRen.Extensibility.Rendering.ImageMapAreaCollection MapAreas
		{
			// Created empty on first read and kept, so callers that add areas across several reads
			// all work on the same collection.
			get { return this._imageMapAreas ?? (this._imageMapAreas = new ImageMapAreaCollectionImp()); }
		}

		public IStyle Style
		{
			get
			{
				return _style ?? (_style = _owner.RenderingContext.CreateStyleEvaluator(
					_rdlDataPoint.Style,
					ExpressionEvaluator));
			}
		}

		public IMarker Marker
		{
			get
			{
				// Checked before the cache on every read: a definition without a marker yields
				// null and no MarkerImpl is built, since its constructor rejects a null marker.
				if (_rdlDataPoint.Marker == null)
					return null;

				return _marker ?? (_marker = new MarkerImpl(
					_rdlDataPoint.Marker,
					ExpressionEvaluator,
					_owner.RenderingContext));
			}
		}

		public IDataLabel DataLabel
		{
			get
			{
				// Unlike Marker, there is no null check here; the definition's DataLabel is passed
				// to DataLabelImpl as it is.
				return _dataLabel ?? (_dataLabel = new DataLabelImpl(_rdlDataPoint.DataLabel, ExpressionEvaluator,
					_owner.RenderingContext));
			}
		}

		public IEnumerable<KeyValuePair<string, string>> StyleProperties
		{
			get
			{
				// Reads the owning chart definition's properties, not this point's, and keeps only
				// names that StylePropertyNames accepts; values are evaluated again against this
				// point's data cell on each enumeration.
				foreach (GrapeCity.QuaveRen.PageReportModel.Property property in _owner.Definition.Properties)
					if (StylePropertyNames.IsSupported(property.Name))
						yield return new KeyValuePair<string, string>(property.Name,
							ExpressionEvaluator.Evaluate(property.Value).ToString());
			}
		}

		public bool ShowBeginEndMarkersOnly
		{
			get { return _rdlDataPoint.ShowBeginEndMarkersOnly; }
		}

		private GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService ExpressionEvaluator
		{
			get { return _dataCell; }
		}

		public IAction Action
		{
			get
			{
				Diagnostics.DiagContext.Data.Assert(_rdlDataPoint != null, "Invalid data point");

				// An empty action definition yields null on every read, so no action object is
				// created or cached.
				if (_rdlDataPoint.Action.IsEmpty())
					return null;

				// The chart is passed as the action's owner and the data cell as its evaluation
				// scope.
				return _action ?? (_action = this._owner.RenderingContext.CreateAction(
						_owner,
						_rdlDataPoint.Action,
						this._dataCell,
						null));
			}
		}

		public string ToolTip
		{
			get
			{
				Diagnostics.DiagContext.Data.Assert(_rdlDataPoint != null, "Invalid data point");

				// A tooltip equal to the empty-string expression means no tooltip, so null is
				// returned instead of an evaluated string.
				if (_rdlDataPoint.ToolTip == GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString)
					return null;

				// The evaluated value is formatted with the chart through CoreUtil.FormatString
				// and cached; a null result is evaluated again on the next read.
				return (_toolTip ?? (_toolTip = CoreUtil.FormatString(
					 ((GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService)_dataCell).Evaluate(_rdlDataPoint.ToolTip),
					_owner)));
			}
		}

		/// <summary>
		/// Pairs the definition's marker with the data point's evaluator; its style is built lazily
		/// through the rendering context, which is passed in as the style evaluator factory.
		/// </summary>
		private sealed class MarkerImpl : IMarker
		{
			private readonly GrapeCity.QuaveRen.PageReportModel.Marker _marker;
			private readonly GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService _expressionEvaluator;
			private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
			private IStyle _style;

			public MarkerImpl(GrapeCity.QuaveRen.PageReportModel.Marker marker, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
			{
				if (marker == null)
					throw new ArgumentNullException("marker");
				if (expressionEvaluator == null)
					throw new ArgumentNullException("expressionEvaluator");

				_marker = marker;
				_expressionEvaluator = expressionEvaluator;
				// The factory is not null-checked; Style needs it on first read.
				_styleEvaluatorFactory = styleEvaluatorFactory;
			}

			public MarkerType Type
			{
				// Casts by underlying value, so the model's marker type and MarkerType must keep
				// matching values.
				get { return (MarkerType)_marker.Type; }
			}

			public IStyle Style
			{
				get { return _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_marker.Style, _expressionEvaluator)); }
			}

			public Length Size
			{
				get { return _marker.Size; }
			}
		}
	}
}
