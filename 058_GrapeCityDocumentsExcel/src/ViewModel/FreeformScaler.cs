/*
 * Holds the view-model elements that are moved and resized during layout, together with the chart
 * plugins and helpers that the charting library calls back into. Each DrawingElement subclass
 * keeps its own geometry (bounds, points, path commands or handles), updates it in place in Offset
 * and Scale, and makes a fully or partly separate copy in Clone. The four plugins answer
 * queryInterface by name and build a filter, formatter, date parser or formula adapter that reads
 * the workbook or sheet. PrintRangeLayout lays out PageRenderer children for a cell range, and
 * PageSettingsApplier copies an element style onto a form field.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Freeform shape geometry: a bounding rectangle, path commands, adjustment handles and
    /// optional start and end heads, all moved and scaled together.
    /// </summary>
    internal class FreeformScaler : DrawingElement
    {
        public DoubleRect Host;

        public double Rotation;

        public List<ShapePath> Paths = new List<ShapePath>();

        public GrapeCity.Documents.Excel.Drawing.ILineFormat Line;

        public GrapeCity.Documents.Excel.Drawing.IFillFormat Fill;

        /// <summary>
        /// Each handle is a (value, index, position) tuple. Offset and Scale change only the
        /// position, and they replace the whole tuple because tuples cannot be changed.
        /// </summary>
        public List<Tuple<double, int, System.Numerics.Vector2>> Handles = new List<Tuple<double, int, System.Numerics.Vector2>>();

        /// <summary>
        /// Starts at -1, and on each scale is passed through ScaleLength with the direction
        /// Rotation + 90 degrees.
        /// </summary>
        public double Angle = -1d;

        /// <summary>
        /// Optional; when present, it is translated and scaled along with the paths.
        /// </summary>
        public GroupShape StartHead;

        public ImageShape EndHead;

        public string Name;

        public bool IsLocked;

        /// <summary>
        /// Centre of Host; Left 10 and Width 40 give 30.
        /// </summary>
        public double CenterX
        {
            get
            {
                return Host.Left + Host.Width / 2d;
            }
        }

        public double CenterY
        {
            get
            {
                return Host.Top + Host.Height / 2d;
            }
        }

        public FreeformScaler() : base(false)
        {
        }

        /// <summary>
        /// Paths, handles and both heads are copied, so moving or scaling the clone leaves the
        /// original as it is.
        /// </summary>
        public override DrawingElement Clone()
        {
            FreeformScaler copy = new FreeformScaler();
            copy.Host = Host;
            copy.Rotation = Rotation;
            foreach (ShapePath path in Paths)
                copy.Paths.Add(path.Clone());
            // Line and Fill are shared by reference with the original, unlike the copied paths and
            // heads.
            copy.Line = Line;
            copy.Angle = Angle;
            copy.Fill = Fill;
            copy.StartHead = StartHead?.Clone() as GroupShape;
            if (EndHead != null)
            {
                copy.EndHead = EndHead.Clone() as ImageShape;
            }
            // A new list over the same tuples is enough, because neither the tuples nor their
            // Vector2 positions can be changed through the copy.
            copy.Handles = new List<Tuple<double, int, System.Numerics.Vector2>>(Handles);
            copy.Name = Name;
            copy.IsLocked = IsLocked;
            return copy;
        }

        /// <summary>
        /// Path coordinates use a different unit from dx and dy, so each shift goes through
        /// FormulaUtil.PointsToEmu before it is added, while Host and the handle positions take dx
        /// and dy as given. ArcTo commands hold no absolute point and are not moved.
        /// </summary>
        protected override void Offset(double dx, double dy)
        {
            if (StartHead != null)
            {
                StartHead.Translate(dx, dy);
            }
            if (EndHead != null)
            {
                EndHead.Translate(dx, dy);
            }
            Host.Offset(dx, dy);
            foreach (ShapePath path in Paths)
            {
                foreach (PathCommand command in path.Commands)
                {
                    if (command.Kind == PathCommand2.MoveTo || command.Kind == PathCommand2.LnTo)
                    {
                        ((PathPointCommand)command).X = ((PathPointCommand)command).X + FormulaUtil.PointsToEmu(dx);
                        ((PathPointCommand)command).Y = ((PathPointCommand)command).Y + FormulaUtil.PointsToEmu(dy);
                    }
                    // Every point of a Bézier command is replaced by a shifted tuple, since the
                    // stored tuples cannot be changed.
                    if (command.Kind == PathCommand2.CubicBezTo || command.Kind == PathCommand2.QuadBezTo)
                    {
                        for (int index = 0; index < ((PathCurveCommand)command).Points.Count; index++)
                        {
                            Tuple<double, double> point = ((PathCurveCommand)command).Points[index];
                            ((PathCurveCommand)command).Points[index] = new Tuple<double, double>(point.Item1 + FormulaUtil.PointsToEmu(dx), point.Item2 + FormulaUtil.PointsToEmu(dy));
                        }
                    }
                }
            }
            for (int index = 0; index < Handles.Count; index++)
            {
                // Handle positions are floats, so the shift is narrowed to float before it is
                // added.
                System.Numerics.Vector2 position = new System.Numerics.Vector2(Handles[index].Item3.X + (float)dx, Handles[index].Item3.Y + (float)dy);
                Handles[index] = new Tuple<double, int, System.Numerics.Vector2>(Handles[index].Item1, Handles[index].Item2, position);
            }
        }

        /// <summary>
        /// Moves only the path commands and leaves Host, the heads and the handles where they are;
        /// Offset does the same path shift plus all the rest.
        /// </summary>
        public void Translate(double dx, double dy)
        {
            foreach (ShapePath path in Paths)
            {
                foreach (PathCommand command in path.Commands)
                {
                    if (command.Kind == PathCommand2.MoveTo || command.Kind == PathCommand2.LnTo)
                    {
                        ((PathPointCommand)command).X = ((PathPointCommand)command).X + FormulaUtil.PointsToEmu(dx);
                        ((PathPointCommand)command).Y = ((PathPointCommand)command).Y + FormulaUtil.PointsToEmu(dy);
                    }
                    if (command.Kind == PathCommand2.CubicBezTo || command.Kind == PathCommand2.QuadBezTo)
                    {
                        for (int index = 0; index < ((PathCurveCommand)command).Points.Count; index++)
                        {
                            Tuple<double, double> point = ((PathCurveCommand)command).Points[index];
                            ((PathCurveCommand)command).Points[index] = new Tuple<double, double>(point.Item1 + FormulaUtil.PointsToEmu(dx), point.Item2 + FormulaUtil.PointsToEmu(dy));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Coordinates are multiplied directly, so the shape grows away from the origin rather than
        /// from its centre, and unlike Offset no unit conversion is applied.
        /// </summary>
        protected override void Scale(double scaleX, double scaleY)
        {
            if (StartHead != null)
            {
                StartHead.ApplyScale(scaleX, scaleY);
            }
            if (EndHead != null)
            {
                EndHead.ApplyScale(scaleX, scaleY);
            }
            // Angle is rescaled before Host changes, using Rotation turned by 90 degrees and
            // converted to radians.
            Angle = ScaleLength(FormulaUtil.DegreesToRadians(Rotation + 90d), Angle, scaleX, scaleY);
            Host.Scale(scaleX, scaleY);
            foreach (ShapePath path in Paths)
            {
                foreach (PathCommand command in path.Commands)
                {
                    if (command.Kind == PathCommand2.MoveTo || command.Kind == PathCommand2.LnTo)
                    {
                        ((PathPointCommand)command).X = ((PathPointCommand)command).X * scaleX;
                        ((PathPointCommand)command).Y = ((PathPointCommand)command).Y * scaleY;
                    }
                    // Arc radii are not tied to the axes, so each goes through ScaleLength with
                    // its own direction: RadiusX along EndAngle and RadiusY a quarter turn (π/2
                    // radians) from it.
                    if (command.Kind == PathCommand2.ArcTo)
                    {
                        PathArcCommand arc = (PathArcCommand)command;
                        double angle = FormulaUtil.DegreesToRadians(arc.EndAngle);
                        arc.RadiusX = ScaleLength(angle, arc.RadiusX, scaleX, scaleY);
                        arc.RadiusY = ScaleLength(angle + 1.5707963267948966d, arc.RadiusY, scaleX, scaleY);
                    }
                    if (command.Kind == PathCommand2.CubicBezTo || command.Kind == PathCommand2.QuadBezTo)
                    {
                        for (int index = 0; index < ((PathCurveCommand)command).Points.Count; index++)
                        {
                            Tuple<double, double> point = ((PathCurveCommand)command).Points[index];
                            ((PathCurveCommand)command).Points[index] = new Tuple<double, double>(point.Item1 * scaleX, point.Item2 * scaleY);
                        }
                    }
                }
            }
            for (int index = 0; index < Handles.Count; index++)
            {
                // Handles scale about the origin like the path points; (10, 4) with factors 2 and
                // 0.5 becomes (20, 2).
                System.Numerics.Vector2 position = new System.Numerics.Vector2(Handles[index].Item3.X * (float)scaleX, Handles[index].Item3.Y * (float)scaleY);
                Handles[index] = new Tuple<double, int, System.Numerics.Vector2>(Handles[index].Item1, Handles[index].Item2, position);
            }
        }
    }
    /// <summary>
    /// Three points for one corner of a rectangle: the corner chosen by Anchor and one point on
    /// each of the two edges that meet there.
    /// </summary>
    internal class ConnectorHandles : DrawingElement
    {
        public DoubleRect Host;

        public double LineWidth;

        public Color2 Context;

        public ArrowPosition Anchor;

        public ConnectorHandles(DoubleRect bounds, double lineWidth, Color2 color, ArrowPosition position) : base(false)
        {
            // Replaces the array from the field initializer, which runs before this body. The two
            // side points sit half the shorter side away from the corner, so a 100 by 40 box
            // anchored TopLeft at (10, 20) gives (10, 20), (30, 20) and (10, 40).
            Handles = new DoublePoint[3];
            Host = bounds;
            LineWidth = lineWidth;
            Context = color;
            Anchor = position;
            if (position == ArrowPosition.TopLeft)
            {
                Handles[0] = bounds.Location;
                if (bounds.Width >= bounds.Height)
                {
                    Handles[1] = new DoublePoint(Handles[0].X + bounds.Height / 2d, Handles[0].Y);
                    Handles[2] = new DoublePoint(Handles[0].X, Handles[0].Y + bounds.Height / 2d);
                    return;
                }
                Handles[1] = new DoublePoint(Handles[0].X + bounds.Width / 2d, Handles[0].Y);
                Handles[2] = new DoublePoint(Handles[0].X, Handles[0].Y + bounds.Width / 2d);
                return;
            }
            // Right-hand corners step left along their edge instead of right.
            if (position == ArrowPosition.TopRight)
            {
                Handles[0] = new DoublePoint(bounds.Location.X + bounds.Width, bounds.Location.Y);
                if (bounds.Width >= bounds.Height)
                {
                    Handles[1] = new DoublePoint(Handles[0].X - bounds.Height / 2d, Handles[0].Y);
                    Handles[2] = new DoublePoint(Handles[0].X, Handles[0].Y + bounds.Height / 2d);
                    return;
                }
                Handles[1] = new DoublePoint(Handles[0].X - bounds.Width / 2d, Handles[0].Y);
                Handles[2] = new DoublePoint(Handles[0].X, Handles[0].Y + bounds.Width / 2d);
                return;
            }
            // Bottom corners step up the side edge instead of down.
            if (position == ArrowPosition.BottomRight)
            {
                Handles[0] = new DoublePoint(bounds.Location.X + bounds.Width, bounds.Location.Y + bounds.Height);
                if (bounds.Width >= bounds.Height)
                {
                    Handles[1] = new DoublePoint(Handles[0].X - bounds.Height / 2d, Handles[0].Y);
                    Handles[2] = new DoublePoint(Handles[0].X, Handles[0].Y - bounds.Height / 2d);
                    return;
                }
                Handles[1] = new DoublePoint(Handles[0].X - bounds.Width / 2d, Handles[0].Y);
                Handles[2] = new DoublePoint(Handles[0].X, Handles[0].Y - bounds.Width / 2d);
                return;
            }
            // An Anchor outside these four values leaves all three array entries unassigned.
            if (position == ArrowPosition.BottomLeft)
            {
                Handles[0] = new DoublePoint(bounds.Location.X, bounds.Location.Y + bounds.Height);
                if (bounds.Width >= bounds.Height)
                {
                    Handles[1] = new DoublePoint(Handles[0].X + bounds.Height / 2d, Handles[0].Y);
                    Handles[2] = new DoublePoint(Handles[0].X, Handles[0].Y - bounds.Height / 2d);
                    return;
                }
                Handles[1] = new DoublePoint(Handles[0].X + bounds.Width / 2d, Handles[0].Y);
                Handles[2] = new DoublePoint(Handles[0].X, Handles[0].Y - bounds.Width / 2d);
            }
        }

        /// <summary>
        /// This initializer's array is kept only until a constructor assigns its own.
        /// </summary>
        public DoublePoint[] Handles = new DoublePoint[3];

        public ConnectorHandles(DoubleRect bounds, double lineWidth, Color2 color, ArrowPosition position, DoublePoint[] handles) : base(false)
        {
            Host = bounds;
            LineWidth = lineWidth;
            Context = color;
            Anchor = position;
            // The given array is kept as is, not copied, so the caller and this element share it.
            Handles = handles;
        }

        public override DrawingElement Clone()
        {
            // The handle array is copied, so the clone's points move apart from the original's.
            return new ConnectorHandles(Host, LineWidth, Context, Anchor, (DoublePoint[])Handles.Clone());
        }

        /// <summary>
        /// Host and the three handles shift by the same amount, so the handles keep their place
        /// relative to the corner.
        /// </summary>
        protected override void Offset(double dx, double dy)
        {
            Host.Offset(dx, dy);
            Handles[0].Translate(dx, dy);
            Handles[1].Translate(dx, dy);
            Handles[2].Translate(dx, dy);
        }

        /// <summary>
        /// The handles scale about the origin together with Host, and LineWidth is not scaled.
        /// </summary>
        protected override void Scale(double scaleX, double scaleY)
        {
            Handles[0].Scale(scaleX, scaleY);
            Handles[1].Scale(scaleX, scaleY);
            Handles[2].Scale(scaleX, scaleY);
            Host.Scale(scaleX, scaleY);
        }
    }
    /// <summary>
    /// A rectangle with a stroke width and colour, optionally filled.
    /// </summary>
    internal class ScaledShape : DrawingElement
    {
        public DoubleRect Host;

        public double LineWidth;

        public Color2 Context;

        public bool Filled;

        public ScaledShape(DoubleRect bounds, double lineWidth, Color2 color) : base(false)
        {
            Host = bounds;
            LineWidth = lineWidth;
            Context = color;
        }

        public ScaledShape(DoubleRect bounds, double lineWidth, Color2 color, bool filled) : base(false)
        {
            Host = bounds;
            LineWidth = lineWidth;
            Context = color;
            Filled = filled;
        }

        public override DrawingElement Clone()
        {
            return new ScaledShape(Host, LineWidth, Context, Filled);
        }

        protected override void Offset(double dx, double dy)
        {
            Host.Offset(dx, dy);
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Host.Scale(scaleX, scaleY);
            // Line width follows only the horizontal factor; a width of 2 scaled by 3 across and 1
            // down becomes 6.
            LineWidth *= scaleX;
        }
    }
    /// <summary>
    /// Only Host is moved and scaled; LineWidth, Anchor and Picture stay fixed, and Clone shares
    /// the same Picture object.
    /// </summary>
    internal class ImageShapeScaler : DrawingElement
    {
        public DoubleRect Host;

        public double LineWidth;

        public Color2 Context;

        public ArrowPosition Anchor;

        public GrapeCity.Documents.Drawing.IImage Picture;

        public ImageShapeScaler(DoubleRect bounds, double lineWidth, Color2 color, ArrowPosition position, GrapeCity.Documents.Drawing.IImage picture = null) : base(false)
        {
            Host = bounds;
            LineWidth = lineWidth;
            Context = color;
            Anchor = position;
            Picture = picture;
        }

        public override DrawingElement Clone()
        {
            return new ImageShapeScaler(Host, LineWidth, Context, Anchor, Picture);
        }

        protected override void Offset(double dx, double dy)
        {
            Host.Offset(dx, dy);
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Host.Scale(scaleX, scaleY);
        }
    }
    /// <summary>
    /// A key for a font look that compares all five fields, so equal styles match each other as
    /// dictionary keys.
    /// </summary>
    internal class FontStyleKey
    {
        public string FontName;

        public bool Bold;

        public bool Italic;

        public UnderlineType Underline;

        public bool Strikethrough;

        public override bool Equals(object obj)
        {
            FontStyleKey other = obj as FontStyleKey;
            if (other == null)
            {
                return false;
            }
            // All five fields must match, and an object of another type never compares equal.
            return FontName == other.FontName && Bold == other.Bold && Italic == other.Italic && Underline == other.Underline && Strikethrough == other.Strikethrough;
        }

        public override int GetHashCode()
        {
            // XORs the field hashes, which keeps it consistent with Equals; FontName.GetHashCode
            // is called directly, so the key needs a non-null FontName to be hashed.
            return FontName.GetHashCode() ^ Bold.GetHashCode() ^ Italic.GetHashCode() ^ Underline.GetHashCode() ^ Strikethrough.GetHashCode();
        }
    }
    /// <summary>
    /// The constructor does not set Start, which stays 0 until assigned.
    /// </summary>
    internal class LayoutOffset
    {
        public Color2 Context;

        public double Start;

        public double Length;

        public LayoutOffset(Color2 context, double length)
        {
            Context = context;
            Length = length;
        }
    }
    /// <summary>
    /// A chart plugin that hands out DictionaryFilter. queryInterface answers for the builder and
    /// filter names and returns null for any other name.
    /// </summary>
    internal class FilterPlugin : GrapeCity.DataVisualization.Chart.IFilterBuilder, GrapeCity.DataVisualization.Chart.IQueryInterface, GrapeCity.DataVisualization.Chart.IPlugin
    {
        public GrapeCity.DataVisualization.Chart.IQueryInterface queryInterface(string interfaceName)
        {
            if (interfaceName == "IFilterBuilder" || interfaceName == "IFilter")
            {
                return this;
            }
            return null;
        }

        public string name
        {
            get
            {
                return "Filter";
            }
        }

        public string type
        {
            get
            {
                return "Filter";
            }
        }

        public double priority
        {
            get
            {
                return 1d;
            }
        }

        public GrapeCity.DataVisualization.Chart.IFilter build()
        {
            // Builds a new filter on each call; the filter holds no state.
            return new DictionaryFilter();
        }
    }
    internal class DictionaryFilter : GrapeCity.DataVisualization.Chart.IFilter, GrapeCity.DataVisualization.Chart.IQueryInterface
    {
        public GrapeCity.DataVisualization.Chart.IQueryInterface queryInterface(string interfaceName)
        {
            if (interfaceName == "IFilter")
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Keeps an item only when it is a Dictionary&lt;string, object&gt; with a non-null entry
        /// for key. A missing key, a null value, a null item or any other item type all give false.
        /// </summary>
        public bool filter(object item, string key)
        {
            if (item != null && item is Dictionary<string, object>)
            {
                (item as Dictionary<string, object>).TryGetValue(key, out object value);
                if (value != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Registers as StringFormatting and builds a StringFormatter bound to the workbook, so the
    /// workbook's own format lookup supplies the number formats.
    /// </summary>
    internal class StringFormatPlugin : GrapeCity.DataVisualization.Chart.IStringFormatBuilder, GrapeCity.DataVisualization.Chart.IQueryInterface, GrapeCity.DataVisualization.Chart.IPlugin
    {
        private readonly Workbook workbook;

        public StringFormatPlugin(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public GrapeCity.DataVisualization.Chart.IQueryInterface queryInterface(string interfaceName)
        {
            if (interfaceName == "IStringFormatBuilder" || interfaceName == "IStringFormatting")
            {
                return this;
            }
            return null;
        }

        public string name
        {
            get
            {
                return "StringFormatting";
            }
        }

        public string type
        {
            get
            {
                return "StringFormat";
            }
        }

        public double priority
        {
            get
            {
                return 1d;
            }
        }

        public GrapeCity.DataVisualization.Chart.IStringFormatting build()
        {
            // Each call returns a new formatter over the same workbook.
            return new StringFormatter(workbook);
        }
    }
    internal class DateParserPlugin : GrapeCity.DataVisualization.Chart.IDateParserBuilder, GrapeCity.DataVisualization.Chart.IQueryInterface, GrapeCity.DataVisualization.Chart.IPlugin
    {
        private readonly Workbook workbook;

        public DateParserPlugin(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public GrapeCity.DataVisualization.Chart.IQueryInterface queryInterface(string interfaceName)
        {
            if (interfaceName == "IDateParserBuilder" || interfaceName == "IDateParser")
            {
                return this;
            }
            return null;
        }

        public string name
        {
            get
            {
                return "DateParser";
            }
        }

        public string type
        {
            get
            {
                return "DateParser";
            }
        }

        public double priority
        {
            get
            {
                return 1d;
            }
        }

        /// <summary>
        /// The format argument is not used; every parser built here reads its formats from the
        /// workbook culture.
        /// </summary>
        public GrapeCity.DataVisualization.Chart.IDateParser buildDateParser(string format)
        {
            return new DateParser(workbook);
        }
    }
    /// <summary>
    /// Lets the chart library evaluate formulas against the sheet. Its builder pairs the sheet with
    /// the library's proxy, which supplies values for names that belong to the chart.
    /// </summary>
    internal class CalculationEnginePlugin : GrapeCity.DataVisualization.Chart.ICalculationEngineBuilder, GrapeCity.DataVisualization.Chart.IQueryInterface, GrapeCity.DataVisualization.Chart.IPlugin
    {
        private readonly Worksheet2 sheet;

        public CalculationEnginePlugin(Worksheet2 sheet)
        {
            this.sheet = sheet;
        }

        public GrapeCity.DataVisualization.Chart.IQueryInterface queryInterface(string interfaceName)
        {
            if (interfaceName == "ICalculationEngineBuilder" || interfaceName == "ICalculationEngine")
            {
                return this;
            }
            return null;
        }

        public string name
        {
            get
            {
                return "CalculationEngine";
            }
        }

        public string type
        {
            get
            {
                return "CalculationEngine";
            }
        }

        public double priority
        {
            get
            {
                return 1d;
            }
        }

        public GrapeCity.DataVisualization.Chart.ICalculationEngine buildCalculationEngine(string key, GrapeCity.DataVisualization.Chart.ICalculationEngineProxy proxy)
        {
            // The key argument is not passed on; each call gets a new adapter and resolver for the
            // given proxy.
            return new CalculationEnginePlugin.CalculationEngineAdapter(sheet, proxy);
        }

        private class CalculationEngineAdapter : GrapeCity.DataVisualization.Chart.ICalculationEngine
        {
            private readonly Worksheet2 sheet;

            private readonly GrapeCity.DataVisualization.Chart.ICalculationEngineProxy proxy;

            private readonly CalculationEnginePlugin.FormulaResolver resolver;

            public CalculationEngineAdapter(Worksheet2 sheet, GrapeCity.DataVisualization.Chart.ICalculationEngineProxy proxy)
            {
                this.sheet = sheet;
                this.proxy = proxy;
                // The resolver wraps the same proxy, so name lookups made during evaluation go
                // back to the chart library.
                resolver = new CalculationEnginePlugin.FormulaResolver(this.proxy);
            }

            /// <summary>
            /// Returns null when the workbook has calculation turned off. Otherwise the formula
            /// text goes through StringExtension.toString and is evaluated on the sheet, with the
            /// resolver supplying values for names.
            /// </summary>
            object GrapeCity.DataVisualization.Chart.ICalculationEngine.evaluate(string key, string formula)
            {
                if (sheet.Book.EnableCalculation)
                {
                    return sheet.Evaluate(GrapeCity.DataVisualization.TypeScript.StringExtension.toString(formula), resolver);
                }
                return null;
            }
        }

        private class FormulaResolver : IFormulaResolver
        {
            private readonly GrapeCity.DataVisualization.Chart.ICalculationEngineProxy proxy;

            public FormulaResolver(GrapeCity.DataVisualization.Chart.ICalculationEngineProxy proxy)
            {
                this.proxy = proxy;
            }

            public object Evaluate(string name)
            {
                // Turns library values into plain .NET values. A DataValueType is unwrapped by its
                // Type text into a double, string or DateTime; a DataValueType of any other Type
                // falls through to the checks below. A TypeScript Number becomes a double, strings
                // and booleans pass through, and anything else is returned unchanged.
                object value = proxy.getIdentityValue(name);
                if (value is GrapeCity.DataVisualization.Options.DataValueType)
                {
                    GrapeCity.DataVisualization.Options.DataValueType dataValue = (GrapeCity.DataVisualization.Options.DataValueType)value;
                    if (dataValue.Type == "number")
                    {
                        return (double)dataValue;
                    }
                    if (dataValue.Type == "string")
                    {
                        return (string)dataValue;
                    }
                    if (dataValue.Type == "date")
                    {
                        return (DateTime)dataValue;
                    }
                }
                if (value is GrapeCity.DataVisualization.TypeScript.Number)
                {
                    return (double)value;
                }
                if (value is string)
                {
                    return (string)value;
                }
                if (value is bool)
                {
                    return (bool)value;
                }
                return value;
            }

            public bool IsCustomName(string name)
            {
                // The proxy alone decides whether a name counts as custom.
                return proxy.isIdentityExpression(name);
            }
        }
    }
    internal class StringFormatter : GrapeCity.DataVisualization.Chart.IStringFormatting
    {
        private readonly Workbook workbook;

        public StringFormatter(Workbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// For the DataType value 3 it returns 0.00% only when isPercent is true and General
        /// otherwise; the value 5 gives mm/dd/yyyy, and every other value gives null.
        /// </summary>
        public string defaultFormat(GrapeCity.DataVisualization.Options.DataType dataType, bool? isPercent)
        {
            switch (dataType)
            {
                case (GrapeCity.DataVisualization.Options.DataType)3:
                    if (isPercent.HasValue && isPercent.Value)
                    {
                        return "0.00%";
                    }
                    return "General";
                case (GrapeCity.DataVisualization.Options.DataType)5:
                    return "mm/dd/yyyy";
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null value, a NaN number and a null date each give an empty string. Strings come back
        /// as they are, and types other than string, number and date use ToString.
        /// </summary>
        public string format(string formatString, GrapeCity.DataVisualization.Options.DataValueType value, string locale = null)
        {
            if (value == null)
            {
                return "";
            }
            if (value.Type == "string")
            {
                return (string)value.Value;
            }
            if (value.Type == "number")
            {
                double number = Convert.ToDouble(value.Value);
                if (double.IsNaN(number))
                {
                    return "";
                }
                // With no format, whole numbers use n0 and other numbers use n2; 4 gets n0 and 4.5
                // gets n2.
                if (string.IsNullOrEmpty(formatString))
                {
                    formatString = ((number == GrapeCity.DataVisualization.TypeScript.Math.round(number)) ? "n0" : "n2");
                }
                else
                {
                    string text = formatString.ToString();
                    if (text.StartsWith("{", StringComparison.Ordinal))
                    {
                        int unitIndex = text.IndexOf("displayUnitValue", StringComparison.Ordinal);
                        int formatterStart = "{formatter:".Length;
                        int unitValueStart = unitIndex + "displayUnitValue:".Length;
                        formatString = text.Substring(formatterStart, unitIndex - formatterStart - 1);
                        double displayUnit = Convert.ToDouble(text.Substring(unitValueStart, text.Length - unitValueStart - 1));
                        number /= displayUnit;
                    }
                }
                // The format text is resolved to a formatter by the workbook, which then formats
                // the number.
                return workbook.FindNamedItem(formatString).FormatText(number);
            }
            if (value.Type == "date")
            {
                GrapeCity.DataVisualization.TypeScript.Date date = (GrapeCity.DataVisualization.TypeScript.Date)value.Value;
                if (date == null)
                {
                    return "";
                }
                if (string.IsNullOrEmpty(formatString))
                {
                    formatString = defaultFormat((GrapeCity.DataVisualization.Options.DataType)5, null);
                }
                // The date is taken as local time and then turned into an OLE Automation serial
                // number before formatting; when there is no local time, null is formatted
                // instead.
                IFormatter formatter = workbook.FindNamedItem(formatString);
                DateTime? localDate = date.getLocalDateTime();
                double? oaDate;
                if (!localDate.HasValue)
                {
                    oaDate = null;
                }
                else
                {
                    oaDate = localDate.GetValueOrDefault().ToOADate();
                }
                return formatter.FormatText(oaDate);
            }
            return value.ToString();
        }
    }
    internal class DateParser : GrapeCity.DataVisualization.Chart.IDateParser
    {
        private readonly Workbook workbook;

        public DateParser(Workbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// Null and General formats give no date. For any other format the requested format is not
        /// used: the text is tried against the workbook culture's formats. A match is turned from
        /// its OLE Automation serial back into a Date with no time zone, and unparsed text gives
        /// null.
        /// </summary>
        public GrapeCity.DataVisualization.TypeScript.Date parse(string text, string format)
        {
            if (format == null || format == "General")
            {
                return null;
            }
            double value = 0d;
            string matchedFormat = null;
            if (new DateTimeParser().ParseText(text, out value, out matchedFormat, InvariantFormats.ForCulture(workbook.Culture)))
            {
                return new GrapeCity.DataVisualization.TypeScript.Date(DateTime.FromOADate(value), (TimeZoneInfo)null);
            }
            return null;
        }
    }
    /// <summary>
    /// Builds PageRenderer children for a cell range and sizes itself to cover them.
    /// </summary>
    internal class PrintRangeLayout : ViewModelItem
    {
        public PrintRangeLayout(PrintSheetPage page, int startRow, int startColumn, int endRow, int endColumn, PageSettings pageSettings, bool splitRows, bool splitColumns, bool renderOption, Dictionary<BorderLineStyle, CustomBorderStyle> customBorders = null)
        {
            DrawingLayoutEngine layout = page.ViewModel;
            // Start and end are inclusive, so rows 2 to 4 give a count of 3. The loop counts come
            // from the layout's converted range, while each renderer is given row and column
            // numbers offset from the original start.
            CellRange4 range = new CellRange4(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
            CellRange4 cellRange = layout.ToCellRange(range);
            // splitRows and splitColumns choose between one renderer per cell, per row or per
            // column, or a single renderer for the whole range.
            if (splitRows)
            {
                if (splitColumns)
                {
                    double x = 0d;
                    double y = 0d;
                    PageRenderer renderer = null;
                    for (int row = 0; row < cellRange.RowCount; row++)
                    {
                        // Each row starts again at the left edge, and the next row starts lower by
                        // the height of this row's last renderer. The final width is that of the
                        // last row, so two rows of cells 30 and 50 wide and 12 high give 80 by 24.
                        x = 0d;
                        for (int column = 0; column < cellRange.ColumnCount; column++)
                        {
                            renderer = new PageRenderer();
                            renderer.Initialize(page, startRow + row, startColumn + column, startRow + row, startColumn + column, pageSettings, renderOption, true, customBorders, false);
                            renderer.X = x;
                            renderer.Y = y;
                            Children.Add(renderer);
                            x += renderer.Width;
                        }
                        // Null only when no cell has been laid out yet, as with zero columns.
                        if (renderer != null)
                        {
                            y += renderer.Height;
                        }
                    }
                    Width = x;
                    Height = y;
                    return;
                }
                double top = 0d;
                PageRenderer rowRenderer = null;
                for (int row = 0; row < cellRange.RowCount; row++)
                {
                    rowRenderer = new PageRenderer();
                    // Each row renderer spans every column from startColumn to endColumn.
                    rowRenderer.Initialize(page, startRow + row, startColumn, startRow + row, endColumn, pageSettings, renderOption, true, customBorders, false);
                    rowRenderer.X = 0d;
                    rowRenderer.Y = top;
                    Children.Add(rowRenderer);
                    top += rowRenderer.Height;
                }
                // With no rows Width is not assigned, and Height becomes 0.
                if (rowRenderer != null)
                {
                    Width = rowRenderer.Width;
                }
                Height = top;
                return;
            }
            else
            {
                if (splitColumns)
                {
                    double left = 0d;
                    PageRenderer columnRenderer = null;
                    for (int column = 0; column < cellRange.ColumnCount; column++)
                    {
                        columnRenderer = new PageRenderer();
                        // Each column renderer spans every row from startRow to endRow.
                        columnRenderer.Initialize(page, startRow, startColumn + column, endRow, startColumn + column, pageSettings, renderOption, true, customBorders, false);
                        columnRenderer.X = left;
                        columnRenderer.Y = 0d;
                        Children.Add(columnRenderer);
                        left += columnRenderer.Width;
                    }
                    Width = left;
                    // With no columns Height is set to 0.
                    if (columnRenderer != null)
                    {
                        Height = columnRenderer.Height;
                        return;
                    }
                    Height = 0d;
                    return;
                }
                else
                {
                    PageRenderer pageRenderer = new PageRenderer();
                    // A single renderer covers the whole range, and the layout takes its size.
                    pageRenderer.Initialize(page, startRow, startColumn, endRow, endColumn, pageSettings, renderOption, true, customBorders, false);
                    pageRenderer.X = 0d;
                    pageRenderer.Y = 0d;
                    Children.Add(pageRenderer);
                    Width = pageRenderer.Width;
                    Height = pageRenderer.Height;
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Copies an element style and the cell's computed bounds onto a form field.
    /// </summary>
    internal class PageSettingsApplier : CellRenderer
    {
        private readonly ElementStyle style;

        public PageSettingsApplier(ElementStyle style, PrintSheetPage page, PageSettings pageSettings) : base(page, pageSettings)
        {
            this.style = style;
        }

        public void ApplyPageSettings(FormFieldModel field, DrawingContainer container)
        {
            if (X == null)
            {
                Workbook.Book.GetDefinedStyle(0);
            }
            // Bounds start from the cell's full bounds and are narrowed to the content area;
            // border space is then taken from that narrowed area. ClipBounds keeps the unreduced
            // local bounds.
            DoubleRect bounds = new DoubleRect(((CellRenderBase)this).Bounds, ((CellRenderBase)this).LocalBounds, ((ViewModelItem)this).Width, ((ViewModelItem)this).Height);
            bounds = GetContentBounds(bounds);
            bounds = ReserveBorderSpace(container, bounds, this);
            field.Name = style.Name;
            field.AlternateContent = style.AltContent;
            field.Content = style.Content;
            field.Enabled = style.Enabled;
            field.Visible = style.Visible;
            field.Locked = style.Locked;
            field.Printable = style.Printable;
            field.Editable = style.Editable;
            field.Tooltip = style.Tooltip;
            field.ContentBounds = bounds;
            field.ClipBounds = new DoubleRect?(((ViewModelItem)this).LocalBounds);
            field.FontSize = style.Fill.FontSize;
            field.ForeColor = style.Fill.FontColor;
            // Only the name, bold and italic go into the key, so underline and strikethrough keep
            // their default values.
            FontStyleKey value = new FontStyleKey
            {
                Bold = style.Fill.Bold,
                Italic = style.Fill.Italic,
                FontName = style.Fill.FontName
            };
            field.FontKey = value;
            field.BorderWidth = style.Outline.Width;
            field.BorderColor = style.Outline.Color;
            field.BorderStyle = style.Outline.Style;
            field.Color = style.Color;
            field.Actions = style.Actions;
            // Each side value is null when the style has no entry for that side.
            field.LeftValue = ((style.Left != null) ? style.Left.Value : null);
            field.TopValue = ((style.Top != null) ? style.Top.Value : null);
            field.RightValue = ((style.Right != null) ? style.Right.Value : null);
            field.BottomValue = ((style.Bottom != null) ? style.Bottom.Value : null);
            field.Alignment = style.Fill.Alignment;
        }
    }
}
