/*
 * Makes a chart object act as a shape, a shape range, a composite shape, a sheet and a chart by
 * implementing each interface on the same instance. Hit testing runs through FindHitShapes, which
 * turns a ChartHitTestResult into the drawn shapes to select under the rendered ChartShape tree.
 * Deletion, calc-engine detaching and disposal pass from the chart to its title, plot area,
 * associated graphic and user shapes. Most IChartObject members forward to the parent
 * GraphicFrame. The IChart 3D members read and write the shared view3D state and repaint only when
 * a value changes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Printing;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartObject : GraphicObject, IChartObject, IDrawingObject, IShapeRange, IShapeBase, ICompositeShape, ISheet, IShapes, IChart,
        ICellRangeDataSourceOwner<NumberValue>, ICellRangeDataSourceOwner<StringValue>, ICellRangeDataSourceOwner<double>, IChartGroups
    {
        #region 描画

        /// <summary>
        /// Resolves a hit-test result into what should count as hit. The result is a single shape
        /// in targetShape, several shapes in targetShapes, or, for leader lines, both. Both stay
        /// null when the result or the drawn chart is null, or when the hit type has no matching
        /// case. The wall cases also change the selection state of the other wall.
        /// </summary>
        void FindHitShapes(ChartShape drawShape, ChartHitTestResult result, out Shape targetShape, out Shape[] targetShapes)
        {
            // Both outputs are cleared first so every early return leaves them in a defined
            // "nothing hit" state.
            targetShape = null;
            targetShapes = null;

            if (result == null || drawShape == null)
            {
                return;
            }

            switch (result.Type)
            {
                case ChartHitTestType.DataPoint:
                    {
                        // The series is set as the target first. If the point cannot be selected,
                        // the index is negative or no point shape is found, the whole series stays
                        // the result.
                        var series = drawShape.FindSeriesShape(result);
                        targetShape = series;
                        if (result.ChartHit.CanSelectDataPoint())
                        {
                            var index = result.Index;
                            if (index >= 0)
                            {
                                // Sunburst series select groups of points instead of one point.
                                // The group depends on what is already selected.
                                if (series is SunBurstSeriesShape sunBurstSeries)
                                {
                                    Shape[] datapointShapes = null;

                                    // The currently selected element's point is compared with the
                                    // hit point to decide whether the click widens to a whole
                                    // category or narrows to the point's own shapes.
                                    var parentIndex = sunBurstSeries.FindDataPointShape(SelectedElement.Index) as SunBurstDataPointShape;
                                    var hitIndex = sunBurstSeries.FindDataPointShape(index) as SunBurstDataPointShape;
                                    // The first group is taken when nothing is selected (-1), or
                                    // when the selected and hit points differ in both categorized
                                    // index and data level. The else branch is taken when either
                                    // one matches. Because of short-circuiting, parentIndex is not
                                    // read when the selection index is -1.
                                    if (SelectedElement.Index == -1 || (parentIndex.CategorizedIndex != hitIndex.CategorizedIndex &&
                                        parentIndex.DataLevel != hitIndex.DataLevel))
                                    {
                                        var sameCategorizedShape = sunBurstSeries.FindSameCategorizedShape(index);
                                        datapointShapes = sameCategorizedShape;
                                    }
                                    else
                                    {
                                        var datapointShape = sunBurstSeries.FindDataPointShapes(index);
                                        datapointShapes = datapointShape;
                                    }
                                    // The 'as' cast succeeds only when the returned array's
                                    // runtime type is ChartElementShape[] (or derived) and is not
                                    // null. Only then is the series target dropped in favour of
                                    // the array; otherwise the series remains targetShape.
                                    if ((targetShapes = datapointShapes as ChartElementShape[]) != null)
                                    {
                                        targetShape = null;
                                        return;
                                    }
                                }
                                else
                                {
                                    // Non-sunburst series are only searched for a point shape when
                                    // they have children; a childless series stays the target.
                                    if (series.ChildCount > 0)
                                    {
                                        var dataPoint = series.FindDataPointShape(index);
                                        if (dataPoint != null)
                                        {
                                            targetShape = dataPoint;
                                            return;
                                        }
                                    }
                                } // if
                            } // if
                        }
                        break;
                    }
                case ChartHitTestType.DataLabel:
                    {
                        // A data label layer is looked up by chart-group index and series index. A
                        // non-negative index selects one label, and a negative index selects the
                        // layer's whole label selection set. Without a layer, the series itself
                        // supplies the label shapes.
                        var dataLabelLayer = drawShape.FindDataLabelLayerShape(result.ChartHitIndex, result.SeriesIndex);
                        if (dataLabelLayer != null)
                        {
                            if (result.Index >= 0)
                            {
                                targetShape = dataLabelLayer.GetDataLabelShape(result.Index);
                            }
                            else
                            {
                                targetShapes = dataLabelLayer.GetSelectionShapes(ChartHitTestType.DataLabel);
                            }
                        }
                        else
                        {
                            var series = drawShape.FindSeriesShape(result);
                            if (series != null)
                            {
                                targetShapes = series.GetDataLabelShapes(result.Index);
                            }
                        }
                    }
                    break;
                case ChartHitTestType.LeaderLine:
                    {
                        // Leader lines report the data label layer as the single target and its
                        // LeaderLineShape children as the array. Other children of the layer, such
                        // as labels, are filtered out by the type test.
                        targetShape = drawShape.FindDataLabelLayerShape(result.ChartHitIndex, result.SeriesIndex);
                        var items = new List<LeaderLineShape>();
                        for (int i = 0; i < targetShape.ChildCount; i++)
                        {
                            if (targetShape.GetChildShape(i) is LeaderLineShape item)
                            {
                                items.Add(item);
                            }
                        }
                        targetShapes = items.ToArray();
                    }
                    break;
                case ChartHitTestType.Axis:
                    {
                        targetShape = drawShape.FindAxisShape(result.AxisHit);
                    }
                    break;
                case ChartHitTestType.Legend:
                    {
                        // The whole legend is the default. A non-negative index narrows the target
                        // to that legend entry.
                        targetShape = drawShape.LegendShape;
                        if (result.Index >= 0)
                        {
                            targetShape = drawShape.FindLegendEntryShape(result.Index);
                        }
                    }
                    break;
                case ChartHitTestType.ChartTitle:
                    {
                        targetShape = drawShape.TitleShape;
                    }
                    break;
                case ChartHitTestType.AxisTitle:
                    {
                        targetShape = drawShape.FindAxisTitleShape(result.AxisHit.Id);
                    }
                    break;
                case ChartHitTestType.AxisUnitTitle:
                    {
                        targetShape = drawShape.FindAxisUnitShape(result.AxisHit.Id);
                    }
                    break;
                case ChartHitTestType.PlotArea:
                    {
                        targetShape = drawShape.PlotAreaShape;
                    }
                    break;
                case ChartHitTestType.ChartArea:
                    {
                        targetShape = drawShape;
                    }
                    break;
                case ChartHitTestType.ErrorBars:
                    {
                        targetShape = drawShape.FindErrorBarsShape(result.ChartHitIndex, result.SeriesIndex, result.Index);
                    }
                    break;
                case ChartHitTestType.TrendLine:
                    {
                        targetShape = drawShape.FindTrendLineShape(result.ChartHitIndex, result.SeriesIndex, result.Index);
                    }
                    break;
                case ChartHitTestType.TrendLineLabel:
                    {
                        targetShape = drawShape.FindTrendLineLabelShape(result.SeriesIndex, result.Index);
                    }
                    break;
                case ChartHitTestType.MajorGridlines:
                    {
                        targetShape = drawShape.FindGridLineShape(result.AxisHit, true);
                    }
                    break;
                case ChartHitTestType.MinorGridlines:
                    {
                        targetShape = drawShape.FindGridLineShape(result.AxisHit, false);
                    }
                    break;
                // Up bars and down bars share one lookup, and the boolean says which of the two is
                // wanted.
                case ChartHitTestType.UpBars:
                case ChartHitTestType.DownBars:
                    {
                        targetShape = drawShape.FindUpDownBarShape(result, result.Type == ChartHitTestType.UpBars);
                    }
                    break;
                case ChartHitTestType.HiLoLine:
                    {
                        // High-low lines and drop lines share FindHiLowDropLinesShape. false asks
                        // for high-low lines here, and true asks for drop lines below.
                        targetShape = drawShape.FindHiLowDropLinesShape(result, false);
                    }
                    break;
                case ChartHitTestType.DropLines:
                    {
                        targetShape = drawShape.FindHiLowDropLinesShape(result, true);
                    }
                    break;
                case ChartHitTestType.SeriesLine:
                    {
                        // Series lines come back as an array only, so targetShape stays null for
                        // this type.
                        targetShapes = drawShape.FindSeriesLinesShape(result);
                    }
                    break;
                case ChartHitTestType.DataTable:
                    {
                        targetShape = drawShape.PlotAreaShape.DataTableShape;
                    }
                    break;
                case ChartHitTestType.BackWall:
                    {
                        // If the back wall was hit while it and the side wall are both selected,
                        // the side wall is deselected, so the back wall stays selected alone.
                        targetShape = drawShape.PlotAreaShape.BackWall;
                        if (targetShape.Selected && drawShape.PlotAreaShape.SideWall.Selected)
                        {
                            drawShape.PlotAreaShape.SideWall.Selected = false;
                        }
                    }
                    break;
                case ChartHitTestType.SideWall:
                    {
                        // This mirrors the back-wall case: a hit on a selected side wall clears
                        // the back wall's selection when both are selected.
                        targetShape = drawShape.PlotAreaShape.SideWall;
                        if (targetShape.Selected && drawShape.PlotAreaShape.BackWall.Selected)
                        {
                            drawShape.PlotAreaShape.BackWall.Selected = false;
                        }
                    }
                    break;
                case ChartHitTestType.Floor:
                    {
                        targetShape = drawShape.PlotAreaShape.Floor;
                    }
                    break;
                // No hit and unrecognized types leave both outputs at null.
                case ChartHitTestType.None:
                default:
                    break;
            } // switch
        }

        #endregion

        #region Overridiing Methods

        /// <summary>
        /// Deletion cascades to the parts the chart owns. The title and associated graphic are
        /// optional and skipped when null, and the plot area is always deleted.
        /// </summary>
        protected internal override void DeleteCore()
        {
            _title?.Delete();
            _plotArea.Delete();
            associatedGraphic?.Delete();
        }

        #endregion

        #region Common Method

        /// <summary>
        /// Unlinks the chart from formula evaluation. It detaches the title's formula when a title
        /// exists, then lets the plot area detach its own series and axis links.
        /// </summary>
        internal void DetachFromCalcEngine()
        {
            _title?.DetachFormula();
            this._plotArea.DetachFromCalcEngine();
        }

        #region ExternalVariables

        /// <summary>
        /// Passes both flags to every user shape inside the chart. The chart's own title and plot
        /// area are detached only when removeComplete is true, and keepFormula is never applied to
        /// them here.
        /// </summary>
        internal void DeleteExternalVariables(bool keepFormula = false, bool removeComplete = true)
        {
            // The list's backing array can be longer than its size, so only the first _size slots
            // are visited.
            var count = this._userShapes._size;
            if (count > 0)
            {
                var arr = this._userShapes._innerArray;
                for (var i = 0; i < count; i++)
                {
                    arr[i].DeleteExternalVariables(keepFormula, removeComplete);
                }
            }

            if (removeComplete)
            {
                DetachFromCalcEngine();
            }
        }

        #endregion ExternalVariables

        #endregion Common Method

        #region IDisposable

        /// <summary>
        /// The base class is disposed first, then each user shape in list order.
        /// </summary>
        internal override void Dispose()
        {
            base.Dispose();

            int shapeCount = this._userShapes._size;
            if (shapeCount != 0)
            {
                var shArr = this._userShapes._innerArray;
                for (var i = 0; i != shapeCount; i++)
                {
                    shArr[i].Dispose();
                }
            }
        }

        #endregion IDisposable

        #region IShapeRange

        void IShapeRange.Align(AlignCommand com)
        {
        }

        void IShapeRange.Distribute(bool relative)
        {
        }

        IGroupShape IShapeRange.Group(bool noUpdateLockAspectRatio)
        {
            // Grouping and regrouping build a temporary shape range over an array copy of the user
            // shapes and delegate the work to it.
            var range = new ShapeRangeImpl(WorksheetDrawing, 0, this._userShapes.ToArray());
            return range.Group(noUpdateLockAspectRatio);
        }

        IShapeRange IShapeRange.Regroup(bool noUpdateLockAspectRatio)
        {
            var range = new ShapeRangeImpl(WorksheetDrawing, 0, this._userShapes.ToArray());
            return range.Regroup(noUpdateLockAspectRatio);
        }

        IShapeRange IShapeRange.Duplicate()
        {
            return null;
        }

        IShape IShapeRange.this[string name]
        {
            get
            {
                // Names are compared with string ==, which is an ordinal, case-sensitive match.
                // The first shape with that name wins, and null is returned when none matches.
                for (var i = 0; i < this._userShapes._size; i++)
                {
                    if (_userShapes._innerArray[i].Name == name)
                        return _userShapes._innerArray[i];
                }
                return null;
            }
        }

        /// <summary>
        /// The index is a zero-based position in the user shape list, in the same order that the
        /// name indexer searches.
        /// </summary>
        IShape IShapeRange.this[int index] => _userShapes._innerArray[index];

        #endregion IShapeRange

        #region IShapeBase

        void IShapeBase.Apply()
        {
        }

        void IShapeBase.Delete()
        {
        }

        void IShapeBase.Flip(bool horizontal)
        {
        }

        void IShapeBase.IncrementLeft(int increment)
        {
        }

        void IShapeBase.IncrementRotation(double increment)
        {
        }

        void IShapeBase.IncrementTop(int increment)
        {
        }

        void IShapeBase.PickUp()
        {
        }

        void IShapeBase.RerouteConnections()
        {
        }

        void IShapeBase.ScaleHeight(double factor, bool relativeToOriginalSize, ScaleFrom fScale)
        {
        }

        void IShapeBase.ScaleWidth(double factor, bool relativeToOriginalSize, ScaleFrom fScale)
        {
        }

        void IShapeBase.Select(bool replace)
        {
        }

        void IShapeBase.Unselect()
        {
        }

        void IShapeBase.SetShapesDefaultProperties()
        {
        }

        IShapeRange IShapeBase.Ungroup(bool noUpdateLockAspectRatio)
        {
            return null;
        }

        void IShapeBase.ZOrder(ZOrderCommand cmd)
        {
        }

        #endregion IShapeBase

        #region IChartObject

        /// <summary>
        /// Activation, z-ordering, copy, cut, duplicate, delete and selection all act on the parent
        /// frame that hosts the chart, not on the chart itself.
        /// </summary>
        void IChartObject.Activate()
        {
            ((IShapeBase)_parent).Select(true);
        }

        void IChartObject.BringToFront()
        {
            ((IShapeBase)_parent).ZOrder(ZOrderCommand.BringToFront);
        }

        void IChartObject.SendToBack()
        {
            ((IShapeBase)_parent).ZOrder(ZOrderCommand.SendToBack);
        }

        void IChartObject.Copy()
        {
            ((IShape)_parent).Copy();
        }

        void IChartObject.CopyPicture(PictureAppearance appearance, CopyPictureFormat format)
        {
            ((IShape)_parent).CopyPicture(format);
        }

        void IChartObject.Cut()
        {
            ((IShape)_parent).Cut();
        }

        void IChartObject.Delete()
        {
            ((GraphicFrame)_parent).Delete(true, true, true, true);
        }

        void IChartObject.Duplicate()
        {
            ((IShape)_parent).Duplicate();
        }

        void IChartObject.Select(bool replace)
        {
            ((Shape)_parent).Select(replace);
        }

        bool IChartObject.Selected => ((Shape)_parent).Selected;

        #endregion

        #region ICompositeShape

        void ICompositeShape.Add(IShape shape, int index)
        {
            // Legacy shapes are placed in the worksheet's drawing layer rather than inside the
            // chart. All other shapes are inserted into the chart at the given index.
            var f = (Shape)shape;
            if (f.IsLegacy)
            {
                WorksheetDrawing.Add(f, index, true, true);
            }
            else
            {
                InsertShape(f, index);
            }
        }

        void ICompositeShape.Paint(Workbook book, IDrawingContext context, Rectangle clipRect)
        {
            this.PaintContent(book, context, clipRect, false);
        }

        /// <summary>
        /// Turns a rectangle given in outer coordinates into the chart's local space, then updates
        /// the shape's anchor points. The reference bounds come from move bounds on a chart sheet
        /// and from the anchor points on a normal worksheet.
        /// </summary>
        void ICompositeShape.Resize(Shape shape, Rectangle chartRect0, bool preserveTransform)
        {
            var drawing = this.WorksheetDrawing;
            var ws = drawing.Worksheet;

            Rectangle fillRectangle;
            if (ws.Type == _WorksheetType.Chart)
            {
                double order;
                this.GetMoveBounds(out fillRectangle, out order, preserveTransform, false);
            }
            else
            {
                fillRectangle = drawing.GetRectangleFromAnchorPoints(null, this, preserveTransform, true, 1d);
            }

            // The offset makes chartRect0 relative to the chart's own fill rectangle. A point at
            // the chart's top-left corner becomes (0, 0).
            chartRect0.Offset(-fillRectangle.X, -fillRectangle.Y);

            var transform2D = shape.ShapeProperties._transform2D;
            // Rotation is rounded, made positive and divided by 45 to classify it into octants.
            // For example, 100° gives 2.22 and 300° gives 6.67, and both need the swap. 30° gives
            // 0.67 and 180° gives 4, and neither does. Angles from 45° to below 135° and from 225°
            // to below 315° are swapped.
            var rotation = Math.Round(transform2D.Rotation, MidpointRounding.AwayFromZero);
            var mod = GeometryHelper.ToPositiveDegree(rotation) / 45d;
            var needOffsetLength = (1 <= mod && mod < 3) || (5 <= mod && mod < 7);
            if (needOffsetLength)
            {
                var center = new Point(chartRect0.X + chartRect0.Width / 2,
                    chartRect0.Y + chartRect0.Height / 2);
                var width0 = chartRect0.Width;
                var height0 = chartRect0.Height;

                // For quarter-turned shapes, the corners are computed from the old center, using
                // half the old height along X and half the old width along Y.
                chartRect0 = new Rectangle(center.X - height0 / 2, center.Y - width0 / 2,
                    center.X + height0 / 2, center.Y + width0 / 2);
            }
            UpdateDrawingObjectAnchorPoints(shape, ref chartRect0, preserveTransform, true);
        }

        bool IDrawingObject.Visible
        {
            // Visibility is held by the parent, so reading and writing both go through it.
            get { return ((IDrawingObject)this.Parent).Visible; }
            set { ((IDrawingObject)this.Parent).Visible = value; }
        }

        string ICompositeShape.Name => Name;

        #endregion ICompositeShape


        /// <summary>
        /// Counts only the chart's own user shapes.
        /// </summary>
        int IShapeRange.Count => _userShapes._size;

        bool IShapeRange.Visible
        {
            get { return false; }
            set { }
        }

        IArray<double> IShapeBase.Adjustments => null;

        string IShapeBase.AlternativeText
        {
            get { return null; }
            set { }
        }

        AutoShapeType IShapeBase.AutoShapeType
        {
            get { return AutoShapeType.Unspecified; }
            set { }
        }

        ICalloutFormat IShapeBase.Callout => null;

        bool IShapeBase.Child => false;

        int IShapeBase.ConnectionSiteCount => 0;

        bool IShapeBase.Connector => false;

        IConnectorFormat IShapeBase.ConnectorFormat => null;

        IFillFormat IShapeBase.Fill => null;

        IGlowFormat IShapeBase.Glow => null;

        IGroupShapes IShapeBase.GroupItems => null;

        bool IShapeBase.HorizontalFlip => false;

        ILineFormat IShapeBase.Line => null;

        bool IShapeBase.LockAspectRatio
        {
            get { return false; }
            set { }
        }

        IShapeNodes IShapeBase.Nodes => null;

        /// <summary>
        /// The frame hosting the chart is exposed as the shape parent.
        /// </summary>
        IShape IShapeBase.Parent => (GraphicFrame)this._parent;

        IGroupShape IShapeBase.ParentGroup => null;

        IPictureFormat IShapeBase.PictureFormat => null;

        IReflectionFormat IShapeBase.Reflection => null;

        double IShapeBase.Rotation
        {
            get { return double.NaN; }
            set { }
        }

        IShadowFormat IShapeBase.Shadow => null;

        ShapeStyle IShapeBase.ShapeStyle
        {
            get { return ShapeStyle.Unspecified; }
            set { }
        }

        ISoftEdgeFormat IShapeBase.SoftEdge => null;

        string IShapeBase.Title
        {
            get { return null; }
            set { }
        }

        ShapeType IShapeBase.Type => ShapeType.Unspecified;

        bool IShapeBase.VerticalFlip => false;

        ITextEffectFormat IShapeBase.TextEffect => null;

        ITextFrame IShapeBase.TextFrame => null;

        IBindings IShapeBase.Bindings => null;

        bool IShapeBase.Regroupable => false;

        Sizing IShapeBase.CanSize
        {
            // Size and move permissions live on the hosting frame and are forwarded in both
            // directions.
            get { return ((GraphicFrame)this._parent).CanSize; }
            set { ((GraphicFrame)this._parent).CanSize = value; }
        }

        Moving IShapeBase.CanMove
        {
            get { return ((GraphicFrame)this._parent).CanMove; }
            set { ((GraphicFrame)this._parent).CanMove = value; }
        }

        bool IShapeBase.CanRotate
        {
            get { return false; }
            set { }
        }

        IControlFormat IShapeBase.ControlFormat => null;


        /// <summary>
        /// The position of this chart among the worksheet drawing's chart objects, matched by name.
        /// Charts sharing a name all report the first match, and -1 means no entry has this name.
        /// </summary>
        public int Index
        {
            get
            {
                var count = WorksheetDrawing._chartObjects._size;
                for (var i = 0; i < count; i++)
                {
                    if (WorksheetDrawing._chartObjects._innerArray[i].Name == this.Name)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        #region ISheet

        ISheet ISheet.Next => null;

        ISheet ISheet.Previous => null;

        IPageSetup ISheet.PageSetup => null;

        bool ISheet.ProtectDrawingObjects => false;

        ProtectionMode ISheet.ProtectionMode => ProtectionMode.None;

        SheetVisibility ISheet.Visible
        {
            get { return SheetVisibility.Visible; }
            set { }
        }

        WorksheetType ISheet.Type => WorksheetType.Chart;

        void ISheet.Activate()
        {
        }

        bool ISheet.Delete()
        { return false; }

        void ISheet.Copy(int before)
        {
        }

        void ISheet.Move(int before)
        {
        }

        bool ISheet.Protect(string password)
        { return false; }

        bool ISheet.Unprotect(string password)
        { return false; }

        bool IChart.Protect(ChartLocks locks, string password)
        { return false; }

        void ISheet.Select(bool replace)
        {
        }

        bool IChart.AutoScaling
        {
            // Reads false when there is no 3D view. The setter writes and repaints only when the
            // flag actually changes.
            get { return view3D != null && view3D._autoScaling; }
            set
            {
                if (this.view3D._autoScaling != value)
                {
                    this.view3D._autoScaling = value;
                    this.Repaint();
                }
            }
        }

        /// <summary>
        /// Reads 0 without a 3D view, and the setter is ignored then. A write goes through when the
        /// value differs, and also whenever auto scaling is on, even if the value is unchanged.
        /// </summary>
        int IChart.HeightPercent
        {
            get
            {
                if (view3D == null)
                    return 0;
                return view3D.HeightPercent;
            }
            set
            {
                if (view3D != null)
                {
                    if (this.view3D.HeightPercent != value || this.view3D._autoScaling)
                    {
                        this.view3D.HeightPercent = value;
                        Repaint();
                    }
                }
            }
        }

        bool IChart.RightAngleAxes
        {
            // Reads false without a 3D view. A change repaints the chart.
            get { return view3D != null && view3D._rAngAx; }
            set
            {
                if (this.view3D._rAngAx != value)
                {
                    this.view3D._rAngAx = value;
                    Repaint();
                }
            }
        }

        /// <summary>
        /// The while loop returns on its first pass, so the getter reports the first chart group's
        /// gap depth, or 0 when there are no groups. The setter applies the value to every group
        /// and repaints once if any group changed.
        /// </summary>
        int IChart.GapDepth
        {
            get
            {
                int i = 0, count = this._plotArea.ChartCount;
                while (i < count)
                {
                    return _plotArea.GetChart(i).GapDepth;
                }
                return 0;
            }
            set
            {
                var flag = false;

                for (int i = 0, count = this._plotArea.ChartCount; i < count; i++)
                {
                    var c = this._plotArea.GetChart(i);

                    if (c.GapDepth != value)
                    {
                        c.GapDepth = value;
                        flag = true;
                    }
                }

                if (flag)
                {
                    Repaint();
                }
            }
        }

        int IChart.Perspective
        {
            get
            {
                // Reads 0 without a 3D view. The setter repaints only when the perspective
                // changes.
                if (view3D == null)
                    return 0;
                return view3D._perspective;
            }
            set
            {
                if (view3D._perspective != value)
                {
                    view3D._perspective = value;
                    Repaint();
                }
            }
        }

        int IChart.Rotation
        {
            // Reads 0 without a 3D view. A change of the Y rotation first recomputes the vertical
            // axis positions, so the repaint draws the axes in their corrected places.
            get { return view3D == null ? 0 : view3D._rotY; }
            set
            {
                if (view3D._rotY != value)
                {
                    view3D._rotY = value;
                    CorrectVerticalAxisPosition();
                    Repaint();
                }
            }
        }

        /// <summary>
        /// When the chart rotatory changed, AxisPosition of Y-axis to be corrected.
        /// </summary>
        internal void CorrectVerticalAxisPosition()
        {
            // Runs only when there are axes and right-angle axes are off. Each axis whose position
            // is 0 or Left is reassigned to position value 0 or 2.
            var arr = this._plotArea.GetAllAxes();
            double rotY = view3D._rotY;
            if (arr._size > 0 && !view3D._rAngAx)
            {
                for (int i = 0; i < arr._size; i++)
                {
                    var axis = arr._innerArray[i];
                    // Three conditions each flip the choice between 0 and 2: Y rotation in [90,
                    // 270), a reversed crossing axis and crossing at Maximum. For example,
                    // rotation 120° with a non-reversed cross axis crossing at Maximum gives 2,
                    // and the same axis at 30° gives 0.
                    if ((int)axis.Position == 0 || axis.Position == Position.Left)
                    {
                        if (rotY >= 90 && rotY < 270)
                        {
                            var crossAx = this.PlotArea.GetAxis(axis.CrossAx);
                            if (crossAx.ReverseOrder)
                            {
                                axis.Position = (Position)(axis.Crosses == Crosses.Maximum ? 0 : 2);
                            }
                            else
                            {
                                axis.Position = (Position)(axis.Crosses == Crosses.Maximum ? 2 : 0);
                            }
                        }
                        else
                        {
                            var crossAx = this.PlotArea.GetAxis(axis.CrossAx);
                            if (crossAx.ReverseOrder)
                            {
                                axis.Position = (Position)(axis.Crosses == Crosses.Maximum ? 2 : 0);
                            }
                            else
                            {
                                axis.Position = (Position)(axis.Crosses == Crosses.Maximum ? 0 : 2);
                            }
                        }
                    }
                }
            }
        }

        Color ISheet.TabColor
        {
            // The tab colour belongs to the host worksheet. Writes go through its ISheet
            // implementation.
            get { return this.WorksheetDrawing.Worksheet.TabColor; }
            set { ((ISheet)this.WorksheetDrawing.Worksheet).TabColor = value; }
        }

        ISheetView ISheet.View => this.WorksheetDrawing.Worksheet.View;

        /// <summary>
        /// Every form-control collection is the worksheet drawing itself, or null when the workbook
        /// uses modern controls.
        /// </summary>
        IButtons ISheet.Buttons => FormControls;

        IDropDowns ISheet.DropDowns => FormControls;

        ICheckBoxes ISheet.CheckBoxes => FormControls;

        ISpinners ISheet.Spinners => FormControls;

        IListBoxes ISheet.ListBoxes => FormControls;

        IOptionButtons ISheet.OptionButtons => FormControls;

        IGroupBoxes ISheet.GroupBoxes => FormControls;

        ILabels ISheet.Labels => FormControls;

        IScrollBars ISheet.ScrollBars => FormControls;

        #endregion //ISheet

        #region IChart

        IShapes IChart.Shapes
        {
            // Shapes are exposed only when modern controls are off. In that case the chart is its
            // own shape collection.
            get { return Worksheet.Workbook.CompatibleFeatures.IsModernControl ? null : this; }
        }

        private WorksheetDrawing FormControls
        {
            get { return Worksheet.Workbook.CompatibleFeatures.IsModernControl ? (WorksheetDrawing)null : WorksheetDrawing; }
        }

        /// <summary>
        /// Automatic with no name becomes a new sheet. With a name, the current sheet makes this a
        /// no-op, an existing other sheet makes the chart an object there, and an unknown name
        /// makes it a new sheet. Both named cases pass newSheet as false, and explicit locations
        /// pass it as true.
        /// </summary>
        void IChart.Location(ChartLocation location, string name)
        {
            var newSheet = true;
            if (location == ChartLocation.Automatic)
            {
                if (string.IsNullOrEmpty(name))
                {
                    location = ChartLocation.NewSheet;
                }
                else
                {
                    var sheet = WorksheetDrawing.Worksheet;
                    var target = sheet._workbook._worksheets[name];
                    if ((object)sheet == target)
                    {
                        return;
                    }
                    location = target == null ? ChartLocation.NewSheet : ChartLocation.Object;
                    newSheet = false;
                }
            }
            Location(false, location, name, newSheet);
        }

        #endregion //IChart

        #region IShapes

        /// <summary>
        /// The count comes from the composite-shape view of this chart.
        /// </summary>
        int IShapes.Count => ((ICompositeShape)this).Count;

        IShapeRange IShapes.SelectedShapes
        {
            get
            {
                // The selected children are wrapped in a fresh range. It is null when the workbook
                // uses modern controls.
                return !Worksheet.Workbook.CompatibleFeatures.IsModernControl
                    ? new ShapeRangeImpl(WorksheetDrawing, 0, ((ICompositeShape)this).GetSelectedChilds())
                    : null;
            }
        }

        /// <summary>
        /// Same first-match ordinal name search as the shape-range indexer, returning null when no
        /// user shape has the name.
        /// </summary>
        IShape IShapes.this[string name]
        {
            get
            {
                var count = this._userShapes._size;
                for (var i = 0; i < count; i++)
                {
                    if (_userShapes._innerArray[i].Name == name)
                        return _userShapes._innerArray[i];
                }
                return null;
            }
        }

        /// <summary>
        /// Unlike the shape-range indexer, this one goes through the composite-shape indexer
        /// instead of the backing array.
        /// </summary>
        IShape IShapes.this[int index] => ((ICompositeShape)this)[index];

        #endregion //IShapes
    }
}
