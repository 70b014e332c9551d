/*
 * Moves and resizes a chart's drawing data when the element holding it is offset or scaled.
 * ChartScaler keeps the chart bounds and three caller-supplied lists of option objects. Its Scale
 * pass multiplies, in place, font sizes, stroke widths, symbol sizes, padding, margins, one plugin
 * argument and axis tick sizes, so the lists and Options must be set before Scale runs. The
 * constructor also builds string-format, date-parser and calculation-engine plugins from the
 * sheet. ShapeGroupScaler does the same offset and scale work for a plain array of points.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// The three option lists are held by reference and changed by Scale. Clone passes the same
    /// lists on, so scaling either the clone or its source changes the same option objects.
    /// </summary>
    internal class ChartScaler : DrawingElement
    {
        /// <summary>
        /// Chart bounds, the only geometry that Offset moves; option values are sizes rather than
        /// positions, so a shift leaves them alone.
        /// </summary>
        public DoubleRect Host;

        public Worksheet2 Book;

        /// <summary>
        /// Not set by the constructor. Scale reads Options.config.plotAreas, so this must be
        /// assigned before any scaling.
        /// </summary>
        public GrapeCity.DataVisualization.Options.IDvOption Options;

        public GrapeCity.Documents.Excel.Drawing.ChartObject Shape;

        public StringFormatPlugin StringFormatting;

        public DateParserPlugin DateParsing;

        public CalculationEnginePlugin CalculationEngine;

        /// <summary>
        /// Supplied by the caller. Each entry's fontSize is text that Scale parses and rewrites.
        /// </summary>
        private readonly List<GrapeCity.DataVisualization.Options.ITextStyleOption> textStyles;

        private readonly List<GrapeCity.DataVisualization.Options.IOption> scalableOptions;

        private readonly List<GrapeCity.DataVisualization.Options.IRuleActionPropertyOption> ruleActions;

        /// <summary>
        /// Not passed on by Clone; every instance, a clone included, gets a new FilterPlugin from
        /// this initializer.
        /// </summary>
        public FilterPlugin Filters = new FilterPlugin();

        public ChartScaler(DoubleRect bounds, Worksheet2 sheet, List<GrapeCity.DataVisualization.Options.ITextStyleOption> textStyles, List<GrapeCity.DataVisualization.Options.IOption> options, List<GrapeCity.DataVisualization.Options.IRuleActionPropertyOption> ruleActions) : base(false)
        {
            Host = bounds;
            Book = sheet;
            this.textStyles = textStyles;
            scalableOptions = options;
            this.ruleActions = ruleActions;
            // The string and date plugins take the workbook behind the sheet, while the
            // calculation plugin keeps the sheet itself, because its adapter evaluates formulas
            // through the sheet.
            StringFormatting = new StringFormatPlugin(Book.Book);
            DateParsing = new DateParserPlugin(Book.Book);
            CalculationEngine = new CalculationEnginePlugin(Book);
        }

        public override DrawingElement Clone()
        {
            // Options and Shape are shared by reference with the source, and the plugins are
            // rebuilt by the constructor.
            return new ChartScaler(Host, Book, textStyles, scalableOptions, ruleActions)
            {
                Options = Options,
                Shape = Shape
            };
        }

        protected override void Offset(double dx, double dy)
        {
            Host.Offset(dx, dy);
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Host.Scale(scaleX, scaleY);
            foreach (GrapeCity.DataVisualization.Options.ITextStyleOption textStyle in textStyles)
            {
                // Font sizes are held as text, so each is parsed and rewritten with the invariant
                // culture, and only the vertical factor applies; "10" with scaleY 1.5 becomes
                // "15".
                double fontSize = Convert.ToDouble(textStyle.fontSize, System.Globalization.CultureInfo.InvariantCulture);
                textStyle.fontSize = InvariantNumber.FormatInvariant(fontSize * scaleY, null);
            }
            foreach (GrapeCity.DataVisualization.Options.IRuleActionPropertyOption action in ruleActions)
            {
                // Rule actions are matched by exact property name. The font size carries a string
                // and the three stroke widths carry a boxed double, so each branch casts to its
                // own type; any other name is left as it is.
                if (string.Equals(action.name, "text.textStyle.fontSize"))
                {
                    double fontSize = Convert.ToDouble((string)action.value, System.Globalization.CultureInfo.InvariantCulture);
                    action.value = InvariantNumber.FormatInvariant(fontSize * scaleY, null);
                }
                else if (string.Equals(action.name, "text.style.strokeWidth"))
                {
                    action.value = (double)action.value * scaleY;
                }
                else if (string.Equals(action.name, "text.connectingLine.strokeWidth"))
                {
                    action.value = (double)action.value * scaleY;
                }
                else if (string.Equals(action.name, "style.strokeWidth"))
                {
                    action.value = (double)action.value * scaleY;
                }
            }
            foreach (GrapeCity.DataVisualization.Options.IOption option in scalableOptions)
            {
                // Null entries are skipped. Each option is handled by the first interface it
                // matches, and the continue statements stop a later branch from applying a second
                // factor.
                if (option != null)
                {
                    if (option is GrapeCity.DataVisualization.Options.IStyleOption)
                    {
                        GrapeCity.DataVisualization.Options.IStyleOption style = (GrapeCity.DataVisualization.Options.IStyleOption)option;
                        double? strokeWidth = style.strokeWidth;
                        // A missing stroke width stays null rather than becoming zero.
                        if (!strokeWidth.HasValue)
                        {
                            style.strokeWidth = null;
                            continue;
                        }
                        style.strokeWidth = strokeWidth.GetValueOrDefault() * scaleY;
                        continue;
                    }
                    if (option is GrapeCity.DataVisualization.Options.IDataPointStyleOption)
                    {
                        // Per-side stroke widths follow the axis of each side: left and right take
                        // scaleX, top and bottom take scaleY.
                        if (((GrapeCity.DataVisualization.Options.IDataPointStyleOption)option).strokeWidth != null)
                        {
                            ((GrapeCity.DataVisualization.Options.IDataPointStyleOption)option).strokeWidth.left *= scaleX;
                            ((GrapeCity.DataVisualization.Options.IDataPointStyleOption)option).strokeWidth.right *= scaleX;
                            ((GrapeCity.DataVisualization.Options.IDataPointStyleOption)option).strokeWidth.top *= scaleY;
                            ((GrapeCity.DataVisualization.Options.IDataPointStyleOption)option).strokeWidth.bottom *= scaleY;
                        }
                        // Symbol size and symbol stroke width both take only scaleY, and a null
                        // value stays null.
                        GrapeCity.DataVisualization.Options.IDataPointStyleOption dataPoint = (GrapeCity.DataVisualization.Options.IDataPointStyleOption)option;
                        double? symbolSize = dataPoint.symbolSize;
                        if (!symbolSize.HasValue)
                        {
                            dataPoint.symbolSize = null;
                        }
                        else
                        {
                            dataPoint.symbolSize = symbolSize.GetValueOrDefault() * scaleY;
                        }
                        double? symbolStrokeWidth = dataPoint.symbolStrokeWidth;
                        if (!symbolStrokeWidth.HasValue)
                        {
                            dataPoint.symbolStrokeWidth = null;
                            continue;
                        }
                        dataPoint.symbolStrokeWidth = symbolStrokeWidth.GetValueOrDefault() * scaleY;
                        continue;
                    }
                    if (option is GrapeCity.DataVisualization.Options.IPaddingOption)
                    {
                        ((GrapeCity.DataVisualization.Options.IPaddingOption)option).left.value *= scaleX;
                        ((GrapeCity.DataVisualization.Options.IPaddingOption)option).right.value *= scaleX;
                        ((GrapeCity.DataVisualization.Options.IPaddingOption)option).top.value *= scaleY;
                        ((GrapeCity.DataVisualization.Options.IPaddingOption)option).bottom.value *= scaleY;
                        continue;
                    }
                    if (option is GrapeCity.DataVisualization.Options.IMarginOption)
                    {
                        ((GrapeCity.DataVisualization.Options.IMarginOption)option).left *= scaleX;
                        ((GrapeCity.DataVisualization.Options.IMarginOption)option).right *= scaleX;
                        ((GrapeCity.DataVisualization.Options.IMarginOption)option).top *= scaleY;
                        ((GrapeCity.DataVisualization.Options.IMarginOption)option).bottom *= scaleY;
                        continue;
                    }
                    if (option is GrapeCity.DataVisualization.Options.IConfigPluginOption)
                    {
                        // Only arguments that hold symbolSize.width are rewritten. The new JSON
                        // holds just that width plus showLegendWithoutOverlappingChart set to
                        // false, so other argument properties do not carry over; a width of 8 with
                        // scaleY 2 becomes 16.
                        if (((GrapeCity.DataVisualization.Options.IConfigPluginOption)option).arguments.option().HasValue)
                        {
                            System.Text.Json.JsonElement arguments = ((GrapeCity.DataVisualization.Options.IConfigPluginOption)option).arguments.option().Value;
                            System.Text.Json.JsonElement symbolSizeElement;
                            System.Text.Json.JsonElement widthElement;
                            if (arguments.TryGetProperty("symbolSize", out symbolSizeElement) && symbolSizeElement.TryGetProperty("width", out widthElement))
                            {
                                double width = widthElement.GetDouble();
                                width *= scaleY;
                                // The width is written with JsonSerializer, so the number text
                                // does not depend on the current culture.
                                string json = "{\"showLegendWithoutOverlappingChart\":false,\"symbolSize\":{\"width\":" + System.Text.Json.JsonSerializer.Serialize(width) + "}}";
                                ((GrapeCity.DataVisualization.Options.IConfigPluginOption)option).arguments = new GrapeCity.DataVisualization.Options._Option(System.Text.Json.JsonDocument.Parse(json, default(System.Text.Json.JsonDocumentOptions)).RootElement, null);
                                continue;
                            }
                        }
                    }
                }
            }
            // Tick sizes live on the axes of every plot area in Options rather than in the option
            // lists; null sizes stay null and the rest take scaleY.
            foreach (GrapeCity.DataVisualization.Options.IPlotAreaOption plotArea in Options.config.plotAreas)
            {
                foreach (GrapeCity.DataVisualization.Options.IAxisOption axis in plotArea.axes)
                {
                    double? tickSize = axis.majorTickSize;
                    if (!tickSize.HasValue)
                    {
                        axis.majorTickSize = null;
                    }
                    else
                    {
                        axis.majorTickSize = tickSize.GetValueOrDefault() * scaleY;
                    }
                    tickSize = axis.minorTickSize;
                    if (!tickSize.HasValue)
                    {
                        axis.minorTickSize = null;
                    }
                    else
                    {
                        axis.minorTickSize = tickSize.GetValueOrDefault() * scaleY;
                    }
                }
            }
        }
    }
    /// <summary>
    /// A point set with a colour, whose points are changed in place by Offset and Scale.
    /// </summary>
    internal class ShapeGroupScaler : DrawingElement
    {
        public DoublePoint[] Shapes;

        public Color2 Context;

        public ShapeGroupScaler(DoublePoint[] points, Color2 color) : base(false)
        {
            Shapes = points;
            Context = color;
        }

        public override DrawingElement Clone()
        {
            // A null array stays null in the clone; otherwise the clone gets its own shallow copy
            // of the array.
            return new ShapeGroupScaler(Shapes == null ? null : (DoublePoint[])Shapes.Clone(), Context);
        }

        protected override void Offset(double dx, double dy)
        {
            // Shapes must be non-null here, because these loops read Length even though Clone
            // accepts null.
            for (int index = 0; index < Shapes.Length; index++)
            {
                Shapes[index].Translate(dx, dy);
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            // Each point is scaled about the origin, not about the centre of the set.
            for (int index = 0; index < Shapes.Length; index++)
            {
                Shapes[index].Scale(scaleX, scaleY);
            }
        }
    }
}
