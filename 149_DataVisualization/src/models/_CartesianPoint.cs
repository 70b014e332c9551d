/*
 * Models one point of a cartesian series: it holds its owning series, its dimension, a value
 * computed once from its items, and a mutable offset. It derives three percentages by dividing
 * that value by category, series or plot totals. It also exposes two content sites, one for
 * tooltips and one for data labels, that share token-resolution logic. Each site chooses a
 * configured or generated template, and its fromToken resolves each template token to an
 * ExpandoObject carrying name, value and aggregate. The site reads point values through the point,
 * and reads the plot's definitions through the series.
 */
using DataVisualization.core;
using DataVisualization.options;
using DataVisualization.plugins;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _CartesianPoint : _PointData, ICartesianPointModel
    {
        /// <summary>
        /// Owning series; every percentage, style and token lookup reaches the plot through it via
        /// _series().
        /// </summary>
        private _CartesianSeries ___series;
        /// <summary>
        /// Created on the first Style() call and reused after that.
        /// </summary>
        private _DataPointStyleOption ___style;
        private _Dimension ___dimension;
        /// <summary>
        /// Fixed at construction; null here makes PercentageCategory and PercentageDetail null
        /// through lifted division.
        /// </summary>
        private double? ___value;
        /// <summary>
        /// Starts as NaN; because NaN != NaN, the setter's guard never blocks writing NaN.
        /// </summary>
        private double ___offset = double.NaN;

        /// <summary>
        /// base(items) runs before this body, so _items() already returns the list handed to the
        /// value definition's _toValue.
        /// </summary>
        public _CartesianPoint(_CartesianSeries series, List<object> items, _Dimension dimension) : base(items)
        {
            ___series = series;
            ___value = series._valueDefinition()._toValue(_items());
            ___dimension = dimension;
        }

        public double offset
        {
            get
            {
                return ___offset;
            }
            set
            {
                // The guard skips the write only when the new value equals the stored one, which
                // can never happen while either value is NaN.
                if (___offset != value)
                {
                    ___offset = value;
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation that returns the same series as the public parent
        /// property.
        /// </summary>
        IModel IModel.parent => parent;
        public ICartesianSeriesModel parent => _series();
        public _Dimension dimension => ___dimension;
        public double? value => ___value;

        /// <summary>
        /// Each read builds a new site, so the site's cached literal-token list lives only as long
        /// as that instance.
        /// </summary>
        public override IContentSite tooltipContentSite => new _TooltipContentSite(this);

        public override IContentSite dataLabelContentSite => new _DataLabelContentSite(this);

        /// <summary>
        /// Divides this point's value by the plot total for the value definition at this dimension;
        /// for example, value 5 and total 20 give 0.25; with no dimension the result is null.
        /// </summary>
        public double? PercentageCategory
        {
            get
            {
                if (dimension != null)
                {
                    var value = this.value;
                    var total = _series()._plot()._totalValueByCategoryValue(_series()._valueDefinition(), dimension);
                    return value / total;
                }
                return null;
            }
        }

        public double? PercentageDetail
        {
            get
            {
                // A value is produced only when the plot has at least one detail definition;
                // otherwise the result is null.
                if (_series()._plot()._detailDefinitions() != null && _series()._plot()._detailDefinitions().Count > 0)
                {
                    var value = this.value;
                    // The denominator is this series' own total rather than a plot-wide total.
                    var total = _series()._totalValue();
                    return value / total;
                }
                return null;
            }
        }

        public double PercentagePlot
        {
            get
            {
                var value = this.value;
                var total = _series()._plot()._totalValue(_series()._valueDefinition());
                // The cast throws InvalidOperationException when value is null, which is why
                // _fromTokenByType checks HasValue before reading this.
                return (double)value / total;
            }
        }

        public _CartesianSeries _series()
        {
            return ___series;
        }

        /// <summary>
        /// Returns the same cached option that Style() builds.
        /// </summary>
        public override IDataPointStyleOption _style()
        {
            return Style();
        }

        public _DataPointStyleOption Style()
        {
            if (___style == null)
            {
                // Built from the plot config's style on first use; later calls return this same
                // instance.
                ___style = new _DataPointStyleOption(_series()._plot()._option().config.style);
            }
            return ___style;
        }

        /// <summary>
        /// Shared base of the tooltip and data-label sites; subclasses supply the template and the
        /// definition list that fromToken searches.
        /// </summary>
        private abstract class _XyContentSite : IContentSite
        {
            private List<LiteralToken> ___literalTokens;

            protected readonly _CartesianPoint _point;

            public _XyContentSite(_CartesianPoint point)
            {
                _point = point;
            }

            public string defaultProperty => "value";

            public List<LiteralToken> literalTokens {
                get
                {
                    if (___literalTokens == null)
                    {
                        // If the "Default" string-formatting plugin is absent, the three
                        // percentage tokens get a null defaultFormat; only those three tokens
                        // carry a default format.
                        var stringFormatting = _Plugins._stringFormatting("Default");
                        ___literalTokens = new LiteralToken[]
                                {
                                    new LiteralToken{
                                        name = "xField"
                                    },
                                    new LiteralToken{
                                        name = "valueField"
                                    },
                                    new LiteralToken{
                                        name = "categoryField"
                                    },
                                    new LiteralToken{
                                        name = "colorField"
                                    },
                                    new LiteralToken{
                                        name = "detailFields"
                                    },
                                    new LiteralToken{
                                        name = "shapeField"
                                    },
                                    new LiteralToken{
                                        name = "sizeField"
                                    },
                                    new LiteralToken{
                                        name = "textField"
                                    },
                                    new LiteralToken{
                                        name = "PercentageCategory",
                                        defaultFormat =  stringFormatting == null? null:stringFormatting.defaultFormat(DataType.Number,true)
                                    },
                                    new LiteralToken{
                                        name = "PercentageDetail",
                                        defaultFormat =  stringFormatting == null? null:stringFormatting.defaultFormat(DataType.Number,true)
                                    },
                                    new LiteralToken{
                                        name = "PercentagePlot",
                                        defaultFormat =  stringFormatting == null? null:stringFormatting.defaultFormat(DataType.Number,true)
                                    }
                                }.ToList();
                    }
                    return ___literalTokens;
                }
            }

            public abstract string template { get; set; }

            public abstract object fromToken(string token, double index);

            /// <summary>
            /// Resolves a token in a fixed order: the percentage tokens first, then a name match in
            /// fieldsType, then the literal tokens; a token matching none of these returns name
            /// null, value "" and aggregate null.
            /// </summary>
            protected object _fromTokenByType(string token, double index, List<_ContentDefinition> fieldsType)
            {
                dynamic result = new ExpandoObject();
                result.name = null;
                result.value = "";
                result.aggregate = null;

                if (token == "PercentageCategory")
                {
                    result.name = "PercentageCategory";
                    result.value = _point.PercentageCategory;
                }
                else if (token == "PercentageDetail")
                {
                    result.name = "PercentageDetail";
                    result.value = _point.PercentageDetail;
                }
                else if (token == "PercentagePlot")
                {
                    result.name = "PercentagePlot";
                    // A null value yields a null percentage here instead of letting
                    // PercentagePlot's cast throw.
                    result.value = _point.value.HasValue ? (object)_point.PercentagePlot : null;
                }

                // A non-empty name means a percentage token matched; this holds even when its
                // value is null.
                if (!string.IsNullOrEmpty(result.name))
                {
                    return result;
                }
                // The predicate fills result as a side effect, and Any() stops at the first match,
                // so the first definition with this name wins; fieldsType must be non-null because
                // Where throws on null.
                if (fieldsType.Where(item =>
                {
                    if (item.name == token)
                    {
                        result.name = item._label();
                        result.value = item._toItem(_point._items());
                        result.aggregate = item._aggregate;
                        return true;
                    }
                    return false;
                }).Any())
                {
                    return result;
                }

                // Literal-token names are distinct, so at most one branch below runs; aggregate
                // stays null on every path from here.
                literalTokens.ToList().ForEach(item =>
               {
                   if (item.name == token)
                   {

                       if (item.name == "valueField")
                       {
                           // valueField ignores index and takes its label and item from the
                           // series' value definition.
                           var valueDefinition = _point._series()._valueDefinition();
                           if (valueDefinition != null)
                           {
                               result.name = valueDefinition._label();
                               result.value = valueDefinition._toItem(_point._items());
                           }
                       }
                       else if (item.name == "xField")
                       {
                           // xField also ignores index; its value comes from this point's
                           // dimension, not from the items.
                           var dimensionDefinition = _point._series()._valueDefinition()._dimensionDefinition();
                           if (dimensionDefinition != null)
                           {
                               result.name = dimensionDefinition._label();
                               result.value = _point.dimension._value();
                           }
                       }
                       else if (item.name == "categoryField")
                       {
                           var dimensionDefinition = _point._series()._valueDefinition()._dimensionDefinition();
                           if (dimensionDefinition != null
                               && dimensionDefinition is _CategoriedDimensionDefinition categorizedDimensionDefinition)
                           {
                               // index chooses among several category fields; the range check runs
                               // on the double before truncation, so with 3 fields 2.9 passes and
                               // reads field 2, while -0.5 is rejected.
                               var categoryFields = categorizedDimensionDefinition._categoryFieldDefinitions;
                               if (categoryFields != null
                                  && index >= 0
                                  && index < categoryFields.Count)
                               {
                                   result.name = categoryFields[((int)index)]._label();
                                   result.value = categoryFields[((int)index)]._field()._toItem(_point._items());
                               }
                           }
                       }
                       else
                       {
                           // Handles the remaining literal tokens; textField maps to null in
                           // _fieldsFromToken, so it leaves the defaults in place.
                           var fields = _fieldsFromToken(token);
                           if (fields != null && fields.Count > 0
                              && index >= 0
                              && index < fields.Count)
                           {
                               var fieldDefinition = fields[((int)index)];
                               if (fieldDefinition != null)
                               {
                                   result.name = fieldDefinition._label();
                                   result.value = fieldDefinition._field()._toItem(_point._items());
                               }
                           }
                       }
                   }
               });

                return result;
            }

            /// <summary>
            /// Maps a token to at most one field definition drawn from the plot's detail, color,
            /// shape or size encoding; it returns an empty list when the encoding or its legend
            /// kind is missing, and null for any other token name.
            /// </summary>
            private List<_FieldDefinition> _fieldsFromToken(string tokenName)
            {
                var plot = _point._series()._plot();
                if (tokenName == "detailFields")
                {
                    var detailDefinitions = plot._detailDefinitions();
                    if (detailDefinitions != null && detailDefinitions.Count > 0)
                    {
                        // Only the first detail definition is exposed, so detailFields resolves
                        // only at index 0.
                        return new List<_FieldDefinition>
                        {
                            detailDefinitions[0]._fieldDefinition
                        };
                    }
                    else
                    {
                        return new List<_FieldDefinition>();
                    }
                }
                else if (tokenName == "colorField")
                {
                    // Color accepts any of the three itemized legend kinds; any other kind gives
                    // an empty list.
                    var colorDefinition = plot._colorDefinition();
                    if (colorDefinition != null)
                    {
                        if (colorDefinition is _ItemizedValueLegendDefinition itemizedValueColorDefinition)
                        {
                            return new List<_FieldDefinition>
                            {
                                itemizedValueColorDefinition._fieldDefinition()
                            };
                        }
                        else if (colorDefinition is _ItemizedRangeLegendDefinition itemizedRangeColorDefinition)
                        {
                            return new List<_FieldDefinition>
                            {
                                itemizedRangeColorDefinition._fieldDefinition()
                            };
                        }
                        else if (colorDefinition is _BinItemizedRangeLegendDefinition binItemizedRangeColorDefinition)
                        {
                            return new List<_FieldDefinition>
                            {
                                binItemizedRangeColorDefinition._fieldDefinition()
                            };
                        }
                        else
                        {
                            return new List<_FieldDefinition>();
                        }
                    }
                    else
                    {
                        return new List<_FieldDefinition>();
                    }
                }
                else if (tokenName == "shapeField")
                {
                    var shapeDefinition = plot._shapeDefinition();
                    if (shapeDefinition != null)
                    {
                        // Shape resolves only an itemized value legend.
                        if (shapeDefinition is _ItemizedValueLegendDefinition itemizedValueShapeDefinition)
                        {
                            return new List<_FieldDefinition>
                            {
                                itemizedValueShapeDefinition._fieldDefinition()
                            };
                        }
                    }
                    return new List<_FieldDefinition>();
                }
                else if (tokenName == "sizeField")
                {
                    var sizeDefinition = plot._sizeDefinition();
                    if (sizeDefinition != null)
                    {
                        // Size resolves only an itemized range legend.
                        if (sizeDefinition is _ItemizedRangeLegendDefinition itemizedRangeSizeDefinition)
                        {
                            return new List<_FieldDefinition>
                            {
                                itemizedRangeSizeDefinition._fieldDefinition()
                            };
                        }
                    }
                    return new List<_FieldDefinition>();
                }
                return null;
            }



        }

        /// <summary>
        /// Builds tooltip text from the plot's tooltip definitions.
        /// </summary>
        private class _TooltipContentSite : _XyContentSite, IContentSite
        {
            public _TooltipContentSite(_CartesianPoint point) : base(point)
            {
            }

            public override string template
            {
                get
                {
                    var tooltipDefinitions = _point._series()._plot()._tooltipDefinitions();
                    // Without tooltip definitions there is no template at all, even when a
                    // template is configured.
                    if (tooltipDefinitions == null || tooltipDefinitions.Count == 0)
                    {
                        return null;
                    }
                    var plotOption = _point._series()._plot()._option();
                    // The configured template wins only when tooltip encodings exist and the
                    // config template is non-null; unlike the data-label site, an empty string is
                    // accepted here.
                    if (plotOption != null
                        && plotOption.encodings != null
                        && plotOption.encodings.tooltip != null
                        && plotOption.config != null
                        && plotOption.config.tooltip != null
                        && plotOption.config.tooltip.template != null)
                    {
                        return plotOption.config.tooltip.template;
                    }
                    else
                    {
                        return _defaultTemplate();
                    }

                }
                // Assignments are ignored; the template is always derived on read.
                set
                {
                }
            }

            /// <summary>
            /// Appends an x segment, then a detail segment, then one segment per tooltip field; for
            /// example, an x dimension plus a tooltip field "sales" gives "{xField.name}:
            /// {xField.value} { sales.name}: { sales.value} ", and the result is null when none of
            /// the three parts exist.
            /// </summary>
            private string _defaultTemplate()
            {
                string template = null;
                List<string> fieldNames = new List<string>();
                var s = _point._series();

                var xField = s._valueDefinition()._dimensionDefinition();
                if (xField != null)
                {
                    // Adds a separating space only after an earlier segment; null + "" gives "",
                    // so the first segment starts without a leading space.
                    template = template + (template != null ? " " : "");
                    template += "{xField.name}: {xField.value}";
                    fieldNames.Add(xField._name());
                }

                var detailDimension = s._detailDimension();
                if (detailDimension != null)
                {
                    template = template + (template != null ? " " : "");
                    template += "{detailFields.name}: {detailFields.value}";
                    fieldNames.Add(detailDimension._definition()._fieldDefinition._field()._name);
                }

                var tooltip = s._plot()._tooltipDefinitions();
                if (tooltip != null)
                {
                    tooltip.ForEach(tooltipField =>
                      {
                          var aggregate = tooltipField._aggregate;
                          template += (
                              (" { ") + (
                                  tooltipField.name
                              ) + (".name}: { ") + (
                                  tooltipField.name
                              ) + (".value} "
                              )
                          );
                      });
                }

                return template;
            }

            /// <summary>
            /// Tooltip tokens are matched against the plot's tooltip definitions.
            /// </summary>
            public override object fromToken(string token, double index)
            {
                return _fromTokenByType(token, index, _point._series()._plot()._tooltipDefinitions());
            }
        }

        /// <summary>
        /// Builds data-label text from the plot's text definitions.
        /// </summary>
        private class _DataLabelContentSite : _XyContentSite, IContentSite
        {
            public _DataLabelContentSite(_CartesianPoint point) : base(point)
            {
            }

            public override string template
            {
                get
                {
                    var textDefinition = _point._series()._plot()._textDefinitions();
                    // Without text definitions the label has no template.
                    if (textDefinition == null || textDefinition.Count == 0)
                    {
                        return null;
                    }
                    var plotOption = _point._series()._plot()._option();
                    // A configured text template is used only when it is non-empty and text
                    // encodings exist.
                    if (plotOption != null
                        && plotOption.encodings != null
                        && plotOption.encodings.text != null
                        && plotOption.config != null
                        && plotOption.config.text != null
                        && !string.IsNullOrEmpty(plotOption.config.text.template))
                    {
                        return plotOption.config.text.template;
                    }
                    else
                    {
                        return _defaultTemplate();
                    }
                }
                set
                {
                }
            }

            /// <summary>
            /// Emits one "{field.value}" per text encoding joined by "; "; for example, fields a
            /// and b give "{a.value}; {b.value}", and no encodings give an empty string.
            /// </summary>
            private string _defaultTemplate()
            {
                List<string> texts = new List<string>();
                var encodings = _point._series()._plot()._option().encodings;
                if (encodings != null && encodings.text != null)
                {
                    foreach (var field in encodings.text)
                    {
                        texts.Add("{" + (field.field) + ".value}");
                    }
                }
                return string.Join("; ", texts);
            }

            /// <summary>
            /// Data-label tokens are matched against the plot's text definitions.
            /// </summary>
            public override object fromToken(string token, double index)
            {
                return _fromTokenByType(token, index, _point._series()._plot()._textDefinitions());
            }
        }
    }
}
