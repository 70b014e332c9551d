/*
 * Presents a ChartObject model through the public IChart interface. Most members forward to a
 * model property, sometimes one with a different name, and sub-objects such as axes, legend, walls
 * and chart groups are handed out as wrappers from GetOrCreateExtension. SetSourceData turns a
 * range's areas into CellRange4 blocks for the model. The Add methods create shape models with
 * this chart as container and wrap them, and RemoveShape maps a wrapper back to its model before
 * removal. The only state kept beside owner is a lazily created PivotOptionsImpl.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartImpl : ExtensionFactory, IChart
    {
        /// <summary>
        /// Typed view of owner; the as-cast gives null for any other type, which makes every member
        /// below throw NullReferenceException.
        /// </summary>
        ChartObject ChartObj
        {
            get
            {
                return owner as ChartObject;
            }
            set
            {
                owner = value;
            }
        }

        /// <summary>
        /// Name returns the model's QualifiedName and has no setter.
        /// </summary>
        public string Name
        {
            get
            {
                return ChartObj.QualifiedName;
            }
        }

        /// <summary>
        /// Unlike the other navigation members, Parent calls GetExistingExtension rather than
        /// GetOrCreateExtension, and it looks for a ShapeBase2 wrapper of ChartObj.Owner.
        /// </summary>
        public IShape Parent
        {
            get => GetExistingExtension<ShapeBase2>(ChartObj.Owner);
        }

        public ChartType ChartType { get => ChartObj.ChartKind; set => ChartObj.ChartKind = value; }
        public ISeriesCollection SeriesCollection => GetOrCreateExtension<SeriesCollection>(ChartObj.SeriesCollection);
        public IAxes Axes => GetOrCreateExtension<AxisCollection2>(ChartObj.Axes);
        /// <summary>
        /// ChartArea wraps the model's ChartFormat, and DataTable below wraps the model's
        /// UserShapes.
        /// </summary>
        public IChartArea ChartArea => GetOrCreateExtension<ChartAreaImpl>(ChartObj.ChartFormat);
        public IChartTitle ChartTitle => GetOrCreateExtension<ChartTitleImpl>(ChartObj.Title);
        public IPlotArea PlotArea => GetOrCreateExtension<PlotArea>(ChartObj.PlotArea);
        public ILegend Legend => GetOrCreateExtension<Legend2>(ChartObj.Legend);
        public IDataTable DataTable => GetOrCreateExtension<DataTableImpl>(ChartObj.UserShapes);
        public IFloor Floor => GetOrCreateExtension<FloorImpl>(ChartObj.Floor);
        /// <summary>
        /// Walls and BackWall both come back as BackWallImpl but wrap different models: Walls wraps
        /// the model's BackWall and BackWall wraps its FrontWall, while SideWall wraps SideWall.
        /// </summary>
        public IWall Walls => GetOrCreateExtension<BackWallImpl>(ChartObj.BackWall);
        public IWall SideWall => GetOrCreateExtension<BackWallImpl>(ChartObj.SideWall);
        public IWall BackWall => GetOrCreateExtension<BackWallImpl>(ChartObj.FrontWall);

        /// <summary>
        /// Several properties below forward to model members with other names: AutoScaling to
        /// IsRightAngled, PlotVisibleOnly to SeriesVisible, DisplayNaAsBlank to RoundedCorners,
        /// GapDepth to GapWidth, HasDataTable to HasUserShapes, RightAngleAxes to AutoScale and
        /// ShowDataLabelsOverMaximum to AutoUpdate.
        /// </summary>
        public bool AutoScaling
        {
            get => ChartObj.IsRightAngled;
            set => ChartObj.IsRightAngled = value;
        }
        public BarShape BarShape
        {
            get => ChartObj.Bar3DShape;
            set => ChartObj.Bar3DShape = value;
        }

        public bool PlotVisibleOnly
        {
            get => ChartObj.SeriesVisible;
            set => ChartObj.SeriesVisible = value;
        }

        public bool DisplayNaAsBlank
        {
            get => ChartObj.RoundedCorners;
            set => ChartObj.RoundedCorners = value;
        }

        public int DepthPercent
        {
            get => ChartObj.DepthPercent;
            set => ChartObj.DepthPercent = value;
        }

        public DisplayBlanksAs DisplayBlanksAs
        {
            get => ChartObj.BlanksDisplay;
            set => ChartObj.BlanksDisplay = value;
        }

        /// <summary>
        /// Elevation uses RotationY and Rotation uses RotationX; values pass through without
        /// clamping in this wrapper.
        /// </summary>
        public double Elevation
        {
            get => ChartObj.RotationY;
            set => ChartObj.RotationY = value;
        }

        public int GapDepth
        {
            get => ChartObj.GapWidth;
            set => ChartObj.GapWidth = value;
        }

        public bool HasLegend
        {
            get => ChartObj.HasLegend;
            set => ChartObj.HasLegend = value;
        }

        public bool HasDataTable
        {
            get => ChartObj.HasUserShapes;
            set => ChartObj.HasUserShapes = value;
        }

        public bool HasTitle
        {
            get => ChartObj.HasTitle;
            set => ChartObj.HasTitle = value;
        }

        public int HeightPercent
        {
            get => ChartObj.HeightPercent;
            set => ChartObj.HeightPercent = value;
        }

        public int Perspective
        {
            get => ChartObj.Perspective;
            set => ChartObj.Perspective = value;
        }

        public bool RightAngleAxes
        {
            get => ChartObj.AutoScale;
            set => ChartObj.AutoScale = value;
        }

        public double Rotation
        {
            get => ChartObj.RotationX;
            set => ChartObj.RotationX = value;
        }

        public bool ShowDataLabelsOverMaximum
        {
            get => ChartObj.AutoUpdate;
            set => ChartObj.AutoUpdate = value;
        }

        /// <summary>
        /// Each 3D group property wraps one model ChartGroup, while the plural group properties
        /// below wrap a whole collection per chart type as ChartGroupsImpl.
        /// </summary>
        public IChartGroup Area3DGroup => GetOrCreateExtension<ChartGroupImpl>(ChartObj.Area3DChartGroup);
        public IChartGroup Bar3DGroup => GetOrCreateExtension<ChartGroupImpl>(ChartObj.Bar3DChartGroup);
        public IChartGroup Column3DGroup => GetOrCreateExtension<ChartGroupImpl>(ChartObj.Column3DChartGroup);
        public IChartGroup Line3DGroup => GetOrCreateExtension<ChartGroupImpl>(ChartObj.Line3DChartGroup);
        public IChartGroup Pie3DGroup => GetOrCreateExtension<ChartGroupImpl>(ChartObj.Pie3DChartGroup);
        public IChartGroup SurfaceGroup => GetOrCreateExtension<ChartGroupImpl>(ChartObj.SurfaceChartGroup);
        public IChartGroups AreaGroups => GetOrCreateExtension<ChartGroupsImpl>(ChartObj.AreaSeriesGroups);
        public IChartGroups BarGroups => GetOrCreateExtension<ChartGroupsImpl>(ChartObj.BarSeriesGroups);
        public IChartGroups ColumnGroups => GetOrCreateExtension<ChartGroupsImpl>(ChartObj.ColumnSeriesGroups);
        public IChartGroups DoughnutGroups => GetOrCreateExtension<ChartGroupsImpl>(ChartObj.DoughnutSeriesGroups);
        public IChartGroups LineGroups => GetOrCreateExtension<ChartGroupsImpl>(ChartObj.LineSeriesGroups);
        public IChartGroups PieGroups => GetOrCreateExtension<ChartGroupsImpl>(ChartObj.PieSeriesGroups);
        public IChartGroups RadarGroups => GetOrCreateExtension<ChartGroupsImpl>(ChartObj.RadarSeriesGroups);
        public IChartGroups XYGroups => GetOrCreateExtension<ChartGroupsImpl>(ChartObj.XYSeriesGroups);
        /// <summary>
        /// ChartGroups wraps NonEmptyChartGroups through AllChartGroupsImpl, whereas the typed
        /// collections above use ChartGroupsImpl.
        /// </summary>
        public IChartGroups ChartGroups => GetOrCreateExtension<AllChartGroupsImpl>(ChartObj.NonEmptyChartGroups);

        /// <summary>
        /// Every read of Shapes walks ChartObj.Extension anew and picks a wrapper type for each
        /// element.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IShape> Shapes
        {
            get
            {
                foreach (var shape in ChartObj.Extension)
                {
                    // Cases are tested from top to bottom and the first matching type wins, so a
                    // model type that derives from an earlier case's type gets that case's
                    // wrapper.
                    switch (shape)
                    {
                        case AutoShape2 autoShape:
                            yield return GetOrCreateExtension<AutoShape3>(autoShape);
                            break;
                        case ChartShape chart:
                            yield return GetOrCreateExtension<ChartShape2>(chart);
                            break;
                        case ConnectorShape connector:
                            yield return GetOrCreateExtension<AutoShapeConnector>(connector);
                            break;
                        case CommentShape comment:
                            yield return GetOrCreateExtension<CommentShape2>(comment);
                            break;
                        case GroupShape group:
                            yield return GetOrCreateExtension<GroupShape2>(group);
                            break;
                        case PictureShape picture:
                            yield return GetOrCreateExtension<PictureShape3>(picture);
                            break;
                        case GroupModel slicer:
                            yield return GetOrCreateExtension<SlicerShape>(slicer);
                            break;
                        // An element of no listed type still produces an entry, as null, so
                        // callers get one item per element and must allow for nulls.
                        default:
                            yield return null;
                            break;
                    }
                }
            }
        }

        public IPivotTable PivotTable
        {
            get
            {
                // When there is no linked table, PivotTable returns null, and PivotOptions then
                // returns null as well.
                var pt = ChartObj.LinkedTable;
                if (pt == null)
                    return null;

                // With no Tag, the table is looked up by the model's DataHeader in the PivotTables
                // of the worksheet obtained from ParentSheet's Loader, which needs ParentSheet to
                // be a DrawingContext and its Loader an IWorksheet. A non-null Tag is used
                // directly and yields null if it is not an IPivotTable.
                if (pt.Tag == null)
                    return (((DrawingContext)ChartObj.ParentSheet).Loader as IWorksheet).PivotTables[pt.DataHeader];
                else
                    return pt.Tag as IPivotTable;
            }
        }

        /// <summary>
        /// Cache for PivotOptions; it stays null until the first read that finds a pivot table.
        /// </summary>
        private PivotOptionsImpl pivotOptions;

        public IPivotOptions PivotOptions
        {
            get
            {
                // PivotTable is recomputed on every read, so this check repeats the whole lookup
                // each time.
                if (PivotTable == null)
                    return null;
                // Built once over the model's SeriesFlags; later reads return the same instance
                // while a pivot table is found and return null whenever none is found.
                if (pivotOptions == null)
                    pivotOptions = new PivotOptionsImpl(ChartObj.SeriesFlags);
                return pivotOptions;
            }
        }

        #region IChart
        /// <summary>
        /// Each area of a multi-area range becomes one CellRange4 (row, column, row count, column
        /// count), all taken from the source's worksheet name.
        /// </summary>
        public void SetSourceData(IRange source, RowCol rowCol)
        {
            var ra = new System.Collections.Generic.List<CellRange4>();
            foreach (IRange range in source.Areas)
            {
                // For a source of B2:C4 plus E2:E4, two entries are added: one with 3 rows and 2
                // columns and one with 3 rows and 1 column, each with that area's own Row and
                // Column.
                ra.Add(new CellRange4(range.Row, range.Column, range.Rows.Count, range.Columns.Count));
            }

            // Only the source worksheet's name is passed, so every area is read against that one
            // sheet.
            ChartObj.SetSeriesData(source.Worksheet.Name, ra, rowCol);
        }

        /// <summary>
        /// Builds the same CellRange4 list as the overload above, but hands it to
        /// UpdateSeriesValues, which takes no row/column argument.
        /// </summary>
        public void SetSourceData(IRange source)
        {
            var ra = new System.Collections.Generic.List<CellRange4>();
            foreach (IRange range in source.Areas)
            {
                ra.Add(new CellRange4(range.Row, range.Column, range.Rows.Count, range.Columns.Count));
            }

            ChartObj.UpdateSeriesValues(source.Worksheet.Name, ra);
        }

        /// <summary>
        /// Removal is left entirely to the model; this wrapper does not touch its cached
        /// pivotOptions.
        /// </summary>
        public void Delete()
        {
            ChartObj.Delete();
        }

        public IShape AddShape(AutoShapeType shapeType, double left, double top, double width, double height)
        {
            // The default enum value is rejected with an ArgumentException whose message ends with
            // that value; every other value goes on to the model.
            if (shapeType == default(AutoShapeType))
                throw new System.ArgumentException(Resources.ResourceStrings.ExceptionInvalidArgument2 + shapeType);

            // Each Add method follows the same steps: it creates the shape model with the owner
            // worksheet, ChartObj as container and a name from the sheet's Shapes name generator
            // checked against ChartObj.SeriesNames, then wraps the model in the matching public
            // type.
            var shape = new AutoShape2(ChartObj.Owner.OwnerWorksheet, ChartObj, ChartObj.Owner.OwnerSheet.Shapes.NextAutoShapeNameIn(shapeType, ChartObj.SeriesNames), shapeType, left, top, width, height, true);
            return GetOrCreateExtension<AutoShape3>(shape);
        }

        public IShape AddChart(ChartType chartType, double left, double top, double width, double height)
        {
            // Chart names come from NextUniqueName with the fixed prefix "Chart ", and the
            // pictures below use "Picture ".
            ShapeBase shape = new ChartShape(ChartObj.Owner.OwnerWorksheet, ChartObj, ChartObj.Owner.OwnerSheet.Shapes.NextUniqueName("Chart ", ChartObj.SeriesNames), chartType, left, top, width, height, true);
            return GetOrCreateExtension<ChartShape2>(shape);
        }

        public IShape AddConnector(ConnectorType connectorType, double left, double top, double width, double height)
        {
            ShapeBase shape = new ConnectorShape(ChartObj.Owner.OwnerWorksheet, ChartObj, ChartObj.Owner.OwnerSheet.Shapes.NextConnectorNameIn(connectorType, ChartObj.SeriesNames), connectorType, left, top, width, height, true);
            return GetOrCreateExtension<AutoShapeConnector>(shape);
        }

        /// <summary>
        /// The two picture overloads share naming and placement and differ only in the image
        /// source: a file path, or a stream together with its ImageType.
        /// </summary>
        public IShape AddPicture(string filePath, double left, double top, double width, double height)
        {
            ShapeBase shape = new PictureShape(ChartObj.Owner.OwnerWorksheet, ChartObj, ChartObj.Owner.OwnerSheet.Shapes.NextUniqueName("Picture ", ChartObj.SeriesNames), filePath, left, top, width, height, true);
            return GetOrCreateExtension<PictureShape3>(shape);
        }

        public IShape AddPicture(System.IO.Stream stream, ImageType type, double left, double top, double width, double height)
        {
            ShapeBase shape = new PictureShape(ChartObj.Owner.OwnerWorksheet, ChartObj, ChartObj.Owner.OwnerSheet.Shapes.NextUniqueName("Picture ", ChartObj.SeriesNames), stream, type, left, top, width, height, true);
            return GetOrCreateExtension<PictureShape3>(shape);
        }

        public IShape AddShapeInPixel(AutoShapeType shapeType, double left, double top, double width, double height)
        {
            // Pixel overloads convert every coordinate to points with FormulaUtil.PointsToPixels and
            // then delegate, so validation and naming stay in one place.
            return AddShape(shapeType, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        /// <summary>
        /// Same pattern as AddShapeInPixel: all four values go through PointsToPixels(value, -1)
        /// and the chart type passes through unchanged.
        /// </summary>
        public IShape AddChartInPixel(ChartType chartType, double left, double top, double width, double height)
        {
            return AddChart(chartType, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        public IShape AddConnectorInPixel(ConnectorType connectorType, double left, double top, double width, double height)
        {
            return AddConnector(connectorType, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        public IShape AddPictureInPixel(string filePath, double left, double top, double width, double height)
        {
            return AddPicture(filePath, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        public IShape AddPictureInPixel(System.IO.Stream stream, ImageType type, double left, double top, double width, double height)
        {
            return AddPicture(stream, type, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        /// <summary>
        /// Matches the wrapper type and passes its underlying model to RemoveSeries; the slicer
        /// case passes Model, and the auto shape case passes AutoShapeData where the others pass
        /// Core. A null shape or any other IShape type matches no branch and is ignored without
        /// error.
        /// </summary>
        public void RemoveShape(IShape shape)
        {
            if (shape is AutoShape3 autoShape)
                ChartObj.RemoveSeries(autoShape.AutoShapeData);
            else if (shape is ChartShape2 chart)
                ChartObj.RemoveSeries(chart.Core);
            else if (shape is AutoShapeConnector connector)
                ChartObj.RemoveSeries(connector.Core);
            else if (shape is CommentShape2 comment)
                ChartObj.RemoveSeries(comment.Core);
            else if (shape is GroupShape2 groupShape)
                ChartObj.RemoveSeries(groupShape.Core);
            else if (shape is PictureShape3 picture)
                ChartObj.RemoveSeries(picture.Core);
            else if (shape is SlicerShape slicer)
                ChartObj.RemoveSeries(slicer.Model);
        }
        #endregion
    }
}
