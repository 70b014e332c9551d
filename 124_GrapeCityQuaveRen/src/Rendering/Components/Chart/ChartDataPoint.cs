/*
 * Presents one chart data point to rendering, built from the owning chart, the point's definition
 * and the data cell at its series and category position. The data cell doubles as the expression
 * evaluator, so every expression here is evaluated in that cell's scope. Data values, style,
 * marker, label, action and tooltip are computed on first read and cached in fields, so later
 * reads return the same object. Style properties are the exception: they are evaluated again on
 * each enumeration. The nested marker wrapper follows the same lazy pattern for its own style.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using MarkerType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType;
using ImageMapArea = GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity.ImageMapArea;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal sealed partial class ChartDataPoint : IChartDataPoint
    {
        private readonly Chart _owner;
        private readonly IDataScopeInternal _dataCell;
        private readonly DataPoint _rdlDataPoint;
        /// <summary>
        /// Stays null until DataValues is first read, then holds the evaluated values for the rest
        /// of this point's life.
        /// </summary>
        private object[] _dataValues;
        private IAction _action;
        private string _toolTip;
        private IStyle _style;
        private IMarker _marker;
        private IDataLabel _dataLabel;
        private Collection<ImageMapArea> _imageMapAreas;

        public ChartDataPoint(IChart owner, DataPoint definition, IDataScopeInternal dataCell)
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
            // The owner must be the concrete Chart type; any other IChart implementation passes
            // the null check but fails this cast with an InvalidCastException.
            _owner = (Chart)owner;
            _rdlDataPoint = definition;
            _dataCell = dataCell;
        }

        public DataElementOutput DataElementOutput
        {
            get
            {
                return DataElementOutput.Output;
            }
        }

        public object[] DataValues
        {
            get
            {
                // Each definition data value is evaluated in the data cell, keeping the
                // definition's order. An empty definition list yields an empty, non-null array,
                // which is cached and not rebuilt.
                return _dataValues ?? (_dataValues =
                       _rdlDataPoint.DataValues.Select(it => _dataCell.Evaluate(it.Value)).ToArray());
            }
        }

        CustomPropertyCollection IChartDataPoint.CustomProperties
        {
            get
            {
                return CustomProperties;
            }
        }

        public Collection<ImageMapArea> MapAreas
        {
            get
            {
                // Created on first read; callers add areas to the returned collection, which is
                // kept, so those additions persist on this point.
                if (_imageMapAreas == null)
                {
                    _imageMapAreas = new Collection<ImageMapArea>();
                }
                return _imageMapAreas;
            }
        }
        public IStyle Style
        {
            get
            {
                // The style evaluator is built once against this point's data cell, so any style
                // expressions resolve per point, not per chart.
                return _style ?? (_style = _owner.RenderingContext.CreateStyleEvaluator(_rdlDataPoint.Style, ExpressionEvaluator));
            }
        }
        public IMarker Marker
        {
            get
            {
                // With no marker in the definition, this returns null on every read without
                // caching, and no MarkerImpl is built (its constructor would reject a null
                // marker).
                if (_rdlDataPoint.Marker == null)
                {
                    return null;
                }

                return _marker ?? (_marker = new MarkerImpl(_rdlDataPoint.Marker, ExpressionEvaluator, _owner.RenderingContext));
            }
        }
        public IDataLabel DataLabel
        {
            get
            {
                // There is no null check here; a definition with no DataLabel makes the
                // DataLabelImpl constructor throw ArgumentNullException on first read.
                return _dataLabel ?? (_dataLabel = new DataLabelImpl(_rdlDataPoint.DataLabel, ExpressionEvaluator, _owner.RenderingContext));
            }
        }

        /// <summary>
        /// Reads the chart-level custom properties, not the point's own, and yields only names in
        /// the supported list. Values are re-evaluated on every enumeration, and a null result
        /// is skipped.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> StyleProperties
        {
            get
            {
                foreach (var rdlProperty in _owner.Definition.Properties)
                {
                    if (StylePropertyNames.IsSupported(rdlProperty.Name))
                    {
                        // The null-conditional means a property that evaluates to null produces no
                        // pair rather than an empty string.
                        string value = ExpressionEvaluator.Evaluate(rdlProperty.Value)?.ToString();
                        if (value != null)
                            yield return new KeyValuePair<string, string>(rdlProperty.Name, value);
                    }
                }
            }
        }
        public bool ShowBeginEndMarkersOnly
        {
            get
            {
                return _rdlDataPoint.ShowBeginEndMarkersOnly;
            }
        }

        private IExpressionEvaluatorService ExpressionEvaluator
        {
            get
            {
                // The data cell is returned as the evaluator, which is what binds the style,
                // marker and label expressions to this point's scope.
                return _dataCell;
            }
        }

        public IAction Action
        {
            get
            {
                // An empty action gives null on each read and is never cached, so only a non-empty
                // action creates the action object.
                if (_rdlDataPoint.Action.IsEmpty())
                {
                    return null;
                }

                return _action ?? (_action = _owner.RenderingContext.CreateAction(_owner, _rdlDataPoint.Action, _dataCell, null));
            }
        }

        public string ToolTip
        {
            get
            {
                // A tooltip equal to ExpressionInfo.EmptyString means no tooltip, and null is
                // returned without evaluating anything.
                if (_rdlDataPoint.ToolTip == ExpressionInfo.EmptyString)
                {
                    return null;
                }

                // The evaluated value is formatted through the chart's text layout service, so
                // tooltips follow the chart's formatting.
                return _toolTip ?? (_toolTip = ChartExtension.FormatString(_owner, _dataCell.Evaluate(_rdlDataPoint.ToolTip)));
            }
        }

        /// <summary>
        /// Wraps a marker definition; type and size are read from it on each access, and only the
        /// style evaluator is cached.
        /// </summary>
        private sealed class MarkerImpl : IMarker
        {
            private readonly Marker _marker;
            private readonly IExpressionEvaluatorService _expressionEvaluator;
            private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
            private IStyle _style;

            public MarkerImpl(Marker marker, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
            {
                if (marker == null)
                {
                    throw new ArgumentNullException("marker");
                }
                if (expressionEvaluator == null)
                {
                    throw new ArgumentNullException("expressionEvaluator");
                }
                _marker = marker;
                _expressionEvaluator = expressionEvaluator;
                _styleEvaluatorFactory = styleEvaluatorFactory;
            }

            public MarkerType Type
            {
                get
                {
                    // Converts through byte between the model enum and the extensibility enum, so
                    // the result depends on both enums using the same numeric values.
                    return (MarkerType)(byte)_marker.Type;
                }
            }

            public IStyle Style
            {
                get
                {
                    // Built once with the evaluator given at construction, which for a data point
                    // is its data cell.
                    return _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_marker.Style, _expressionEvaluator));
                }
            }

            public Length Size
            {
                get
                {
                    return _marker.Size;
                }
            }
        }
    }
}
