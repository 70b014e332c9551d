/*
 * Keeps the two ends of a connector shape attached to other shapes on a drawing, storing each end
 * as a target shape name plus a connection-site index, and moves the connector onto those sites.
 * AttachStart and AttachEnd check the index against a per-AutoShapeType table of site counts. They
 * then evaluate the target's preset geometry guide formulas, in EMU, to find the site's point and
 * reset the connector bounds. The start must be attached first, because the end calculation uses
 * the connector's current Left and Top as the opposite corner. Apply reads attachments from a
 * ChartOptions2 model, locating shapes by z-order, and Create writes them back using each shape's
 * ShapeId.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System.Linq;
    using GrapeCity.Documents.Excel.Resources;
    /// <summary>
    /// 连接符
    /// </summary>
    internal class ConnectorConnections : ChartObjectHolder, IConverter<ChartOptions2>
    {
        /// <summary>
        /// Drawing whose Shapes collection is used to look up the attached shapes by name or by
        /// z-order; no shape reference is held between calls.
        /// </summary>
        private readonly DrawingContext m_sheet;

        /// <summary>
        /// The connector itself, whose bounds are overwritten by UpdateStartBounds and
        /// UpdateEndBounds.
        /// </summary>
        private readonly ShapeBase m_connectorShape;

        /// <summary>
        /// Copied from Flags.AutoSize in Apply and written back as Flags.AutoSize by Create, which
        /// writes it only when true.
        /// </summary>
        private bool m_left_toright_flipH;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConnectorConnections(DrawingContext wb, ShapeBase shape)
        {
            m_sheet = wb;
            m_connectorShape = shape;
        }


        /// <summary>
        /// Virtual so a derived holder can report another kind; this class always answers
        /// Connector.
        /// </summary>
        public virtual ShapeKind Kind => ShapeKind.Connector;

        #region connctor以及beginsite,endsite

        /// <summary>
        /// Plain stored value; nothing in this class reads it when attaching or serializing.
        /// </summary>
        public ConnectorType Style { get; set; }

        /// <summary>
        /// True once a start shape name has been recorded by AttachStart or Apply, even if no shape
        /// with that name can currently be found.
        /// </summary>
        public bool HasStartShape
        {
            get
            {
                return _beginShapeName != null;
            }
        }

        /// <summary>
        /// Resolved through FindShapeByName on every read, so it reflects the drawing's current
        /// shapes rather than a cached object.
        /// </summary>
        public ShapeBase StartShape
        {
            get
            {
                if (_beginShapeName == null)
                {
                    return null;
                }

                return m_sheet.Shapes.FindShapeByName(_beginShapeName);
            }
        }

        /// <summary>
        /// Zero-based connection-site index on the start shape, or -1 when nothing is attached; the
        /// internal setter skips the range check that AttachStart performs.
        /// </summary>
        public int StartSite
        {
            get
            {
                return _connectionSiteId;
            }
            internal set
            {
                _connectionSiteId = value;
            }
        }

        /// <summary>
        /// Mirrors HasStartShape for the end side.
        /// </summary>
        public bool HasEndShape
        {
            get
            {
                return _endShapeName != null;
            }
        }

        /// <summary>
        /// Resolved by name on each read, like StartShape.
        /// </summary>
        public ShapeBase EndShape
        {
            get
            {
                if (_endShapeName == null)
                {
                    return null;
                }

                return m_sheet.Shapes.FindShapeByName(_endShapeName);
            }
        }

        /// <summary>
        /// Zero-based connection-site index on the end shape, or -1 when detached; the internal
        /// setter does no range check.
        /// </summary>
        public int EndSite
        {
            get
            {
                return _connectionSiteId2;
            }
            internal set
            {
                _connectionSiteId2 = value;
            }
        }

        #endregion

        #region 属性以及方法
        /// <summary>
        /// Built on first access by init and reused afterwards; maps each AutoShapeType to how many
        /// connection sites it offers, so valid indexes run from 0 to count minus 1.
        /// </summary>
        internal IDictionary<AutoShapeType, int> ConnectionSiteCounts
        {
            get
            {
                if (m_connectionSiteCount == null)
                {
                    init();
                }

                return m_connectionSiteCount;
            }
        }

        /// <summary>
        /// Null means the start end is free; set by AttachStart or Apply and cleared by
        /// DetachStart.
        /// </summary>
        private string _beginShapeName;
        private string _endShapeName;
        /// <summary>
        /// Lazily created table; stays null until ConnectionSiteCounts is read.
        /// </summary>
        private IDictionary<AutoShapeType, int> m_connectionSiteCount;
        /// <summary>
        /// Fills the site-count table. A type absent from the table makes the indexer in
        /// CheckConnectionSite throw KeyNotFoundException. A count of 0, as for Funnel or the Chart
        /// shapes, means every index is rejected. Each key is added once, since Dictionary.Add
        /// throws on a duplicate.
        /// </summary>
        private void init()
        {
            m_connectionSiteCount = new Dictionary<AutoShapeType, int>();
            m_connectionSiteCount.Add(AutoShapeType.Rectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.Parallelogram, 6);
            m_connectionSiteCount.Add(AutoShapeType.Trapezoid, 4);
            m_connectionSiteCount.Add(AutoShapeType.Diamond, 4);
            m_connectionSiteCount.Add(AutoShapeType.RoundedRectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.Octagon, 8);
            m_connectionSiteCount.Add(AutoShapeType.IsoscelesTriangle, 6);
            m_connectionSiteCount.Add(AutoShapeType.RightTriangle, 6);
            m_connectionSiteCount.Add(AutoShapeType.Oval, 8);
            m_connectionSiteCount.Add(AutoShapeType.Hexagon, 6);
            m_connectionSiteCount.Add(AutoShapeType.Cross, 4);
            m_connectionSiteCount.Add(AutoShapeType.RegularPentagon, 6);
            m_connectionSiteCount.Add(AutoShapeType.Can, 5);
            m_connectionSiteCount.Add(AutoShapeType.Cube, 6);
            m_connectionSiteCount.Add(AutoShapeType.Bevel, 8);
            m_connectionSiteCount.Add(AutoShapeType.FoldedCorner, 4);
            m_connectionSiteCount.Add(AutoShapeType.SmileyFace, 8);
            m_connectionSiteCount.Add(AutoShapeType.Donut, 8);
            m_connectionSiteCount.Add(AutoShapeType.NoSymbol, 8);
            m_connectionSiteCount.Add(AutoShapeType.BlockArc, 3);
            m_connectionSiteCount.Add(AutoShapeType.Heart, 2);
            m_connectionSiteCount.Add(AutoShapeType.LightningBolt, 7);
            m_connectionSiteCount.Add(AutoShapeType.Sun, 4);
            m_connectionSiteCount.Add(AutoShapeType.Moon, 4);
            m_connectionSiteCount.Add(AutoShapeType.Arc, 3);
            m_connectionSiteCount.Add(AutoShapeType.DoubleBracket, 4);
            m_connectionSiteCount.Add(AutoShapeType.DoubleBrace, 4);
            m_connectionSiteCount.Add(AutoShapeType.Plaque, 4);
            m_connectionSiteCount.Add(AutoShapeType.LeftBracket, 3);
            m_connectionSiteCount.Add(AutoShapeType.RightBracket, 3);
            m_connectionSiteCount.Add(AutoShapeType.LeftBrace, 3);
            m_connectionSiteCount.Add(AutoShapeType.RightBrace, 3);
            m_connectionSiteCount.Add(AutoShapeType.RightArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.LeftArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.UpArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.DownArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.LeftRightArrow, 8);
            m_connectionSiteCount.Add(AutoShapeType.UpDownArrow, 8);
            m_connectionSiteCount.Add(AutoShapeType.QuadArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.LeftRightUpArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.BentArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.UTurnArrow, 5);
            m_connectionSiteCount.Add(AutoShapeType.LeftUpArrow, 8);
            m_connectionSiteCount.Add(AutoShapeType.BentUpArrow, 6);
            m_connectionSiteCount.Add(AutoShapeType.CurvedRightArrow, 5);
            m_connectionSiteCount.Add(AutoShapeType.CurvedLeftArrow, 5);
            m_connectionSiteCount.Add(AutoShapeType.CurvedUpArrow, 5);
            m_connectionSiteCount.Add(AutoShapeType.CurvedDownArrow, 5);
            m_connectionSiteCount.Add(AutoShapeType.StripedRightArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.NotchedRightArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.Pentagon, 4);
            m_connectionSiteCount.Add(AutoShapeType.Chevron, 4);
            m_connectionSiteCount.Add(AutoShapeType.RightArrowCallout, 4);
            m_connectionSiteCount.Add(AutoShapeType.LeftArrowCallout, 4);
            m_connectionSiteCount.Add(AutoShapeType.UpArrowCallout, 4);
            m_connectionSiteCount.Add(AutoShapeType.DownArrowCallout, 4);
            m_connectionSiteCount.Add(AutoShapeType.LeftRightArrowCallout, 4);
            m_connectionSiteCount.Add(AutoShapeType.UpDownArrowCallout, 4);
            m_connectionSiteCount.Add(AutoShapeType.QuadArrowCallout, 4);
            m_connectionSiteCount.Add(AutoShapeType.CircularArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartProcess, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartAlternateProcess, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartDecision, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartData, 6);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartPredefinedProcess, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartInternalStorage, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartDocument, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartMultidocument, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartTerminator, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartPreparation, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartManualInput, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartManualOperation, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartConnector, 8);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartOffpageConnector, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartCard, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartPunchedTape, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartSummingJunction, 8);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartOr, 8);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartCollate, 3);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartSort, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartExtract, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartMerge, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartStoredData, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartDelay, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartSequentialAccessStorage, 4);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartMagneticDisk, 5);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartDirectAccessStorage, 5);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartDisplay, 4);
            m_connectionSiteCount.Add(AutoShapeType.Explosion1, 4);
            m_connectionSiteCount.Add(AutoShapeType.Explosion2, 4);
            m_connectionSiteCount.Add(AutoShapeType.Shape4pointStar, 4);
            m_connectionSiteCount.Add(AutoShapeType.Shape5pointStar, 5);
            m_connectionSiteCount.Add(AutoShapeType.Shape8pointStar, 8);
            m_connectionSiteCount.Add(AutoShapeType.Shape16pointStar, 16);
            m_connectionSiteCount.Add(AutoShapeType.Shape24pointStar, 4);
            m_connectionSiteCount.Add(AutoShapeType.Shape32pointStar, 4);
            m_connectionSiteCount.Add(AutoShapeType.UpRibbon, 4);
            m_connectionSiteCount.Add(AutoShapeType.DownRibbon, 4);
            m_connectionSiteCount.Add(AutoShapeType.CurvedUpRibbon, 4);
            m_connectionSiteCount.Add(AutoShapeType.CurvedDownRibbon, 4);
            m_connectionSiteCount.Add(AutoShapeType.VerticalScroll, 4);
            m_connectionSiteCount.Add(AutoShapeType.HorizontalScroll, 4);
            m_connectionSiteCount.Add(AutoShapeType.Wave, 4);
            m_connectionSiteCount.Add(AutoShapeType.DoubleWave, 4);
            m_connectionSiteCount.Add(AutoShapeType.RectangularCallout, 5);
            m_connectionSiteCount.Add(AutoShapeType.RoundedRectangularCallout, 5);
            m_connectionSiteCount.Add(AutoShapeType.OvalCallout, 9);
            m_connectionSiteCount.Add(AutoShapeType.CloudCallout, 5);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout1, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout2, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout3, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout4, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout1AccentBar, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout2AccentBar, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout3AccentBar, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout4AccentBar, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout1NoBorder, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout2NoBorder, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout3NoBorder, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout4NoBorder, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout1BorderandAccentBar, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout2BorderandAccentBar, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout3BorderandAccentBar, 4);
            m_connectionSiteCount.Add(AutoShapeType.LineCallout4BorderandAccentBar, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonCustom, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonHome, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonHelp, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonInformation, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonBackorPrevious, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonForwardorNext, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonBeginning, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonEnd, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonReturn, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonDocument, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonSound, 4);
            m_connectionSiteCount.Add(AutoShapeType.ActionButtonMovie, 4);
            m_connectionSiteCount.Add(AutoShapeType.Balloon, 5);
            m_connectionSiteCount.Add(AutoShapeType.FlowchartOfflineStorage, 4);
            m_connectionSiteCount.Add(AutoShapeType.LeftRightRibbon, 6);
            m_connectionSiteCount.Add(AutoShapeType.DiagonalStripe, 4);
            m_connectionSiteCount.Add(AutoShapeType.Pie, 4);
            m_connectionSiteCount.Add(AutoShapeType.NonIsoscelesTrapezoid, 4);
            m_connectionSiteCount.Add(AutoShapeType.Decagon, 10);
            m_connectionSiteCount.Add(AutoShapeType.Heptagon, 7);
            m_connectionSiteCount.Add(AutoShapeType.Dodecagon, 12);
            m_connectionSiteCount.Add(AutoShapeType.Star6Point, 6);
            m_connectionSiteCount.Add(AutoShapeType.Star7Point, 7);
            m_connectionSiteCount.Add(AutoShapeType.Star10Point, 10);
            m_connectionSiteCount.Add(AutoShapeType.Star12Point, 12);
            m_connectionSiteCount.Add(AutoShapeType.Round1Rectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.Round2SameRectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.Round2DiagRectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.SnipRoundRectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.Snip1Rectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.Snip2SameRectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.Snip2DiagRectangle, 4);
            m_connectionSiteCount.Add(AutoShapeType.Frame, 4);
            m_connectionSiteCount.Add(AutoShapeType.HalfFrame, 4);
            m_connectionSiteCount.Add(AutoShapeType.Tear, 8);
            m_connectionSiteCount.Add(AutoShapeType.Chord, 3);
            m_connectionSiteCount.Add(AutoShapeType.Corner, 4);
            m_connectionSiteCount.Add(AutoShapeType.MathPlus, 4);
            m_connectionSiteCount.Add(AutoShapeType.MathMinus, 4);
            m_connectionSiteCount.Add(AutoShapeType.MathMultiply, 4);
            m_connectionSiteCount.Add(AutoShapeType.MathDivide, 4);
            m_connectionSiteCount.Add(AutoShapeType.MathEqual, 6);
            m_connectionSiteCount.Add(AutoShapeType.MathNotEqual, 6);
            m_connectionSiteCount.Add(AutoShapeType.CornerTabs, 12);
            m_connectionSiteCount.Add(AutoShapeType.SquareTabs, 16);
            m_connectionSiteCount.Add(AutoShapeType.PlaqueTabs, 12);
            m_connectionSiteCount.Add(AutoShapeType.Gear6, 6);
            m_connectionSiteCount.Add(AutoShapeType.Gear9, 9);
            m_connectionSiteCount.Add(AutoShapeType.Funnel, 0);
            m_connectionSiteCount.Add(AutoShapeType.PieWedge, 2);
            m_connectionSiteCount.Add(AutoShapeType.LeftCircularArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.LeftRightCircularArrow, 6);
            m_connectionSiteCount.Add(AutoShapeType.SwooshArrow, 4);
            m_connectionSiteCount.Add(AutoShapeType.Cloud, 4);
            m_connectionSiteCount.Add(AutoShapeType.ChartX, 0);
            m_connectionSiteCount.Add(AutoShapeType.ChartStar, 0);
            m_connectionSiteCount.Add(AutoShapeType.ChartPlus, 0);
            m_connectionSiteCount.Add(AutoShapeType.LineInverse, 2);
        }

        /// <summary>
        /// Start site index; -1 marks the unattached state and is restored by DetachStart.
        /// </summary>
        private int _connectionSiteId = -1;
        /// <summary>
        /// End site index, with the same -1 convention as the start.
        /// </summary>
        private int _connectionSiteId2 = -1;

        /// <summary>
        /// Name and index are stored before CheckConnectionSite runs, so if the check throws, these
        /// new values stay in place. After a passing check, UpdateStartBounds moves the connector's
        /// top-left onto the site.
        /// </summary>
        public void AttachStart(ShapeBase shape, int connectionSite)
        {
            _beginShapeName = shape.Name;
            _connectionSiteId = connectionSite;
            CheckConnectionSite(shape.AutoShapeType, connectionSite);
            UpdateStartBounds(shape);
        }

        /// <summary>
        /// Finds the site point in the start shape's own EMU coordinates from its preset geometry,
        /// converts it to points and offsets it by the shape's Left and Top. The connector is then
        /// placed with that point as its top-left, sized to the start shape's width and height. For
        /// example, a site at 457200 EMU (36 pt) on a shape at Left 100 gives X = 136.
        /// </summary>
        private void UpdateStartBounds(ShapeBase beginShape)
        {
            ChartModel geometry = PresetGeometryFactory.Instance.GetAutoShapeGeometry(beginShape.AutoShapeType);
            Dictionary<string, double> guideValues = BuildGuideValues(geometry, beginShape, beginShape.Width, beginShape.Height);
            // Site index selects an entry of LinkedStyles, whose Link carries the x formula
            // operand in Address and the y operand in DisplayText; an index past the list end
            // throws.
            LinkTarget site = geometry.LegendDetails.LinkedStyles[_connectionSiteId].Link;
            // The operand is either a guide name or a literal number; the cast to long drops any
            // fractional EMU before conversion to points.
            double startX = FormulaUtil.EmuToPoints((long)ResolveOperand(guideValues, site.Address)) + beginShape.Left;
            double startY = FormulaUtil.EmuToPoints((long)ResolveOperand(guideValues, site.DisplayText)) + beginShape.Top;
            m_connectorShape.SetBounds(startX, startY, beginShape.Width, beginShape.Height);
        }

        /// <summary>
        /// Produces the name-to-value table that every guide and site formula reads. It seeds h and
        /// w in EMU, then evaluates the shared factory guides in order, then this geometry's Items
        /// and SecondaryItems. Order matters because each formula can only reference names already
        /// present; an unknown name falls through to numeric parsing in ResolveOperand. The sp
        /// parameter is not read.
        /// </summary>
        private Dictionary<string, double> BuildGuideValues(ChartModel geometry, ShapeBase sp, double shapewidth, double shapeheight)
        {
            Dictionary<string, double> guideValues = new Dictionary<string, double>();
            long shapewEmu = FormulaUtil.PointsToEmu(shapewidth);
            long shapehEmu = FormulaUtil.PointsToEmu(shapeheight);
            // Seeded first so that the formulas that follow can refer to the shape size.
            guideValues.Add("h", shapehEmu);
            guideValues.Add("w", shapewEmu);
            // Added with Add, so a shared guide whose name is already present, such as h or w,
            // throws ArgumentException.
            foreach (NameValuePair guide in PresetGeometryFactory.Instance.Guides)
            {
                string name = guide.Name;
                double value = EvaluateGuide(guideValues, guide);
                guideValues.Add(name, value);
            }
            List<NameValuePair> adjElements = new List<NameValuePair>();
            if (geometry != null)
            {
                if (geometry.Items != null)
                {
                    adjElements.AddRange(geometry.Items.Items);
                }
                if (geometry.SecondaryItems != null)
                {
                    adjElements.AddRange(geometry.SecondaryItems.Items);
                }
            }

            // Geometry-specific entries use the indexer, so they replace any earlier value of the
            // same name instead of throwing. Items are evaluated before SecondaryItems, so a later
            // formula can read an earlier one.
            foreach (NameValuePair guide in adjElements)
            {
                string name = guide.Name;
                double value = EvaluateGuide(guideValues, guide);
                guideValues[name] = value;
            }
            return guideValues;
        }

        /// <summary>
        /// Evaluates one guide formula: the value is split on single spaces, and the token count
        /// picks the operator group (1, 2 or 3 operands). An unknown operator, or any other token
        /// count, yields 0. Angles use 60000ths of a degree, so 5400000 is 90 degrees.
        /// </summary>
        private double EvaluateGuide(Dictionary<string, double> guideValues, NameValuePair pct)
        {
            double y = 0;
            string[] fmlString = pct.Value.Split(' ');

            if (fmlString.Length == 2)
            {
                string name = fmlString[0];
                if (name == "val")
                {
                    y = ResolveOperand(guideValues, fmlString[1]);
                }
                else if (name == "abs")
                {
                    y = Math.Abs(ResolveOperand(guideValues, fmlString[1]));
                }
                else if (name == "sqrt")
                {
                    y = Math.Sqrt(ResolveOperand(guideValues, fmlString[1]));
                }
            }
            else if (fmlString.Length == 3)
            {
                string name = fmlString[0];
                double left = ResolveOperand(guideValues, fmlString[1]);
                double right = ResolveOperand(guideValues, fmlString[2]);
                if (name == "at2")
                {
                    // The result is converted from radians to degrees and scaled by 60000; for
                    // example, atan2(1, 1) = 45 degrees gives 2700000.
                    y = FormulaUtil.RadiansToDegrees(Math.Atan2(right, left)) * 60000;
                }
                else if (name == "cos")
                {
                    // Angle in degrees; values above 180 are shifted down by 360, so 16200000 (270
                    // degrees) becomes -90, which leaves the cosine unchanged.
                    var rV = right / 60000;
                    if (rV > 180)
                    {
                        rV -= 360;
                    }
                    y = left * Math.Cos(FormulaUtil.DegreesToRadians(rV));
                }
                else if (name == "max")
                {
                    y = Math.Max(left, right);
                }
                else if (name == "min")
                {
                    y = Math.Min(left, right);
                }
                else if (name == "sin")
                {
                    var rV = right / 60000;
                    if (rV > 180)
                    {
                        rV -= 360;
                    }
                    y = left * Math.Sin(FormulaUtil.DegreesToRadians(rV));
                }
                else if (name == "tan")
                {
                    var rV = right / 60000;
                    if (rV > 180)
                    {
                        rV -= 360;
                    }
                    y = left * Math.Tan(FormulaUtil.DegreesToRadians(rV));
                }
            }
            else if (fmlString.Length == 4)
            {
                string name = fmlString[0];
                double op1 = ResolveOperand(guideValues, fmlString[1]);
                double op2 = ResolveOperand(guideValues, fmlString[2]);
                double op3 = ResolveOperand(guideValues, fmlString[3]);
                // Operands are resolved up front, so every name must exist or parse even when an
                // operator ignores one.
                if (name == "*/")
                {
                    // Multiply then divide, e.g. w 1 2 with w = 914400 gives 457200; a zero
                    // divisor yields infinity or NaN rather than an exception, because the values
                    // are doubles.
                    y = op1 * op2 / op3;
                }
                else if (name == "+-")
                {
                    y = op1 + op2 - op3;
                }
                else if (name == "+/")
                {
                    y = (op1 + op2) / op3;
                }
                else if (name == "?:")
                {
                    // Picks op2 when op1 is strictly positive; 0 and negatives choose op3.
                    y = op1 > 0 ? op2 : op3;
                }
                else if (name == "cat2")
                {
                    // Scales op1 by the cosine of the angle of the vector (op2, op3), e.g. op1 =
                    // 10 with (3, 4) gives 10 * 3/5 = 6.
                    y = op1 * Math.Cos(Math.Atan2(op3, op2));
                }
                else if (name == "mod")
                {
                    // Euclidean length of the three operands, e.g. 2, 3, 6 gives 7.
                    y = Math.Sqrt(op1 * op1 + op2 * op2 + op3 * op3);
                }
                else if (name == "pin")
                {
                    // Clamps op2 into the range op1..op3, e.g. pin 0 150 100 gives 100 and pin 0
                    // -5 100 gives 0.
                    if (op2 < op1)
                    {
                        y = op1;
                    }
                    else if (op2 > op3)
                    {
                        y = op3;
                    }
                    else
                    {
                        y = op2;
                    }
                }
                else if (name == "sat2")
                {
                    // Sine counterpart of cat2: 10 with (3, 4) gives 10 * 4/5 = 8.
                    y = op1 * Math.Sin(Math.Atan2(op3, op2));
                }
            }
            return y;
        }


        /// <summary>
        /// A known guide name wins over parsing; otherwise the token is parsed with the invariant
        /// culture, so "0.5" works under any locale, and a name that is neither defined nor numeric
        /// throws FormatException.
        /// </summary>
        private double ResolveOperand(Dictionary<string, double> guideValues, string expr)
        {
            double x = 0;
            if (!guideValues.TryGetValue(expr, out x))
            {
                x = double.Parse(expr, System.Globalization.CultureInfo.InvariantCulture);
            }
            return x;
        }

        /// <summary>
        /// Valid indexes are 0 up to the table count minus 1, e.g. Rectangle with 4 sites accepts 0
        /// to 3 and rejects 4 or -1.
        /// </summary>
        private void CheckConnectionSite(AutoShapeType st, int connectionSite)
        {
            if (connectionSite < 0 || connectionSite >= ConnectionSiteCounts[st])
            {
                throw new System.ArgumentOutOfRangeException("connectionSite", ResourceStrings.ExceptionShapeInvalidConnectionSite2);
            }
        }

        /// <summary>
        /// Only clears the stored link; the connector's bounds are left where the last attach put
        /// them.
        /// </summary>
        public void DetachStart()
        {
            _beginShapeName = null;
            _connectionSiteId = -1;
        }

        /// <summary>
        /// Same store-then-check order as AttachStart. UpdateEndBounds then treats the connector's
        /// current Left and Top as the start point, so AttachStart must have run first for the
        /// result to span both sites.
        /// </summary>
        public void AttachEnd(ShapeBase shape, int connectionSite)
        {
            _endShapeName = shape.Name;
            _connectionSiteId2 = connectionSite;
            CheckConnectionSite(shape.AutoShapeType, connectionSite);
            UpdateEndBounds(shape);
        }

        /// <summary>
        /// Computes the end site point as in UpdateStartBounds, then sets the connector to the
        /// rectangle spanning the current top-left and that point. Example: connector at Left 100,
        /// Top 50 with the end point at (40, 80) gives bounds (40, 50, 60, 30). Both start and end
        /// shapes are read from their current positions.
        /// </summary>
        private void UpdateEndBounds(ShapeBase endShape)
        {
            ChartModel geometry = PresetGeometryFactory.Instance.GetAutoShapeGeometry(endShape.AutoShapeType);
            Dictionary<string, double> guideValues = BuildGuideValues(geometry, endShape, endShape.Width, endShape.Height);
            LinkTarget site = geometry.LegendDetails.LinkedStyles[_connectionSiteId2].Link;
            double startX = FormulaUtil.EmuToPoints((long)ResolveOperand(guideValues, site.Address)) + endShape.Left;
            double startY = FormulaUtil.EmuToPoints((long)ResolveOperand(guideValues, site.DisplayText)) + endShape.Top;
            m_connectorShape.SetBounds(Math.Min(startX, m_connectorShape.Left), Math.Min(startY, m_connectorShape.Top), Math.Abs(startX - m_connectorShape.Left), Math.Abs(startY - m_connectorShape.Top));
        }

        public void DetachEnd()
        {
            _endShapeName = null;
            _connectionSiteId2 = -1;
        }
        #endregion

        /// <summary>
        /// Loads attachments from the serialized model: Height holds the site index and Width the
        /// target's z-order position. The site index is stored even when no shape is found at that
        /// z-order, and then the previous shape name is kept. Nothing here runs the range check or
        /// recomputes bounds.
        /// </summary>
        public void Apply(ChartOptions2 oox, WorkbookContext3 context)
        {
            if (oox.Primary != null)
            {
                _connectionSiteId = oox.Primary.Height;
                ShapeBase begShape = m_sheet.Shapes.FindShapeByZOrder(oox.Primary.Width);
                if (begShape != null)
                {
                    _beginShapeName = begShape.Name;
                }
            }
            if (oox.Secondary != null)
            {
                _connectionSiteId2 = oox.Secondary.Height;
                ShapeBase endShape = m_sheet.Shapes.FindShapeByZOrder(oox.Secondary.Width);
                if (endShape != null)
                {
                    _endShapeName = endShape.Name;
                }
            }

            if (oox.Flags != null)
            {
                // When CustomData is still null it becomes a boxed 0 if AutoSize is true and true
                // otherwise; an existing CustomData is left untouched.
                m_left_toright_flipH = oox.Flags.AutoSize;
                if (m_connectorShape.CustomData == null)
                {
                    m_connectorShape.CustomData = oox.Flags.AutoSize ? (object)0 : true;
                }
            }
        }

        /// <summary>
        /// Builds the serialized model from the current state, writing Flags only when
        /// m_left_toright_flipH is true. Each attached end becomes a SizePair with the site index
        /// in Height and the target's ShapeId in Width. If the named shape can no longer be found,
        /// Width keeps its default. Neither parameter is read.
        /// </summary>
        public ChartOptions2 Create(WorkbookContext3 private_part, bool does_all_part = true)
        {
            ChartOptions2 result = new ChartOptions2();
            if (m_left_toright_flipH)
            {
                result.Flags = new ShapeFlagsA() { AutoSize = m_left_toright_flipH };
            }

            // With no attachments, only the optional Flags are emitted and Primary and Secondary
            // stay null.
            if (_beginShapeName == null && _endShapeName == null)
            {
                return result;
            }
            if (_beginShapeName != null)
            {
                result.Primary = new SizePair();
                result.Primary.Height = _connectionSiteId;
                ShapeBase begShape = m_sheet.Shapes.FindShapeByName(_beginShapeName);
                if (begShape != null)
                {
                    result.Primary.Width = begShape.ShapeId;
                }
            }
            if (_endShapeName != null)
            {
                result.Secondary = new SizePair();
                result.Secondary.Height = _connectionSiteId2;
                ShapeBase endShape = m_sheet.Shapes.FindShapeByName(_endShapeName);
                if (endShape != null)
                {
                    result.Secondary.Width = endShape.ShapeId;
                }
            }
            return result;
        }
    }
}
