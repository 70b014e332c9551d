/*
 * Provides helpers that build data-engine definitions for map and matrix report items.
 * DelegateCache exposes one shared instance whose methods pair map layers with their vector form,
 * filter layers by data region name, and gather the field expressions of border skins, layers,
 * shapefiles and spatial data regions. MemberRegionEnumerator is a hand-written iterator that
 * yields at most one List region per map member, recursing into child members through BuildMember.
 * MapSpatialContext merges a spatial data set's fields with its spatial field. Matrix.Build turns
 * a matrix into a Tablix: it builds the corner fields and body first, then the column and row
 * members, whose per-index contexts feed the cell contexts used for the body rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.DataVisualization.Chart.Model.Annotations;
using GrapeCity.DataVisualization.Chart.Model.Charts;
using GrapeCity.DataVisualization.Chart.Model.Elements;
using GrapeCity.DataVisualization.Chart.Model.Elements.Localization;
using GrapeCity.DataVisualization.Chart.Model.Elements.Media;
using GrapeCity.DataVisualization.Chart.Model.Elements.Paths;
using GrapeCity.DataVisualization.Chart.Model.Elements.Tooltips;
using GrapeCity.DataVisualization.Chart.Model.Fill;
using GrapeCity.Enterprise.Data.Expressions;
using ChartFill = GrapeCity.DataVisualization.Chart.Model.Fill.Fill;
using AxisArrow = GrapeCity.DataVisualization.Chart.Model.Elements.Paths.AxisArrow;
using Chart = GrapeCity.DataVisualization.Chart.Model.Charts.Chart;
using ChartArea = GrapeCity.DataVisualization.Chart.Model.Annotations.ChartArea;
using ChartAxis = GrapeCity.DataVisualization.Chart.Model.Elements.Axis;
using ChartDataLabel = GrapeCity.DataVisualization.Chart.Model.Elements.DataLabel;
using ChartDataPoint = GrapeCity.DataVisualization.Chart.Model.Charts.DataPoint;
using ChartLegend = GrapeCity.DataVisualization.Chart.Model.Elements.Legend;
using ChartTitle = GrapeCity.DataVisualization.Chart.Model.Elements.Title;
using MapLayer = GrapeCity.QuaveRen.PageReportModel.MapLayer;
using MapPolygon = GrapeCity.QuaveRen.PageReportModel.MapPolygon;
using MapViewport = GrapeCity.QuaveRen.PageReportModel.MapViewport;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using ReportItemsContainer = GrapeCity.QuaveRen.PageReportModel.ReportItemsContainer;
using RowGroup = GrapeCity.QuaveRen.PageReportModel.RowGroup;
using BarBase = GrapeCity.QuaveRen.PageReportModel.BarBase;
using IDictionary = System.Collections.IDictionary;
using Region = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;
using Tablix = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix;
using TablixMember = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember;
using TablixRow = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow;
using GrapeCity.QuaveRen.PageReportModel.MapExpressions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		private static partial class Map
		{
			/// <summary>
			/// Holds no per-instance state: Instance is the one shared object, and its instance
			/// methods match the signatures of the static Func fields below.
			/// </summary>
			[Serializable]
			internal sealed class DelegateCache
			{
				/// <summary>
				/// Created once by the static constructor, which the runtime runs at most once for
				/// the type.
				/// </summary>
				public static readonly ReportBuilder.Map.DelegateCache Instance;

				/// <summary>
				/// Each Func field's signature mirrors an instance method; for example, this one
				/// matches CreateLayerPair, and the next two match IsMissingDataRegion and
				/// SelectLayer.
				/// </summary>
				public static Func<MapLayer, LayerPair<MapLayer, MapVectorLayer>> LayerToVectorPairSelector;

				public static Func<LayerPair<MapLayer, MapVectorLayer>, bool> MissingDataRegionPredicate;

				public static Func<LayerPair<MapLayer, MapVectorLayer>, MapLayer> PairLayerSelector;

				public static Func<MapBorderSkin, IEnumerable<ExpressionInfo>> BorderSkinExpressions;

				public static Func<MapLayer, IEnumerable<ExpressionInfo>> LayerExpressions;

				public static Func<MapVectorLayer, bool> HasDataRegionNamePredicate;

				public static Func<MapVectorLayer, string> DataRegionNameSelector;

				public static Func<MapVectorLayer, NamedDataSetPair<string, MapSpatialDataSet>> SpatialDataPairSelector;

				public static Func<NamedDataSetPair<string, MapSpatialDataSet>, bool> HasSpatialDataPair;

				public static Func<MapSize, IEnumerable<ExpressionInfo>> SizeExpressions;

				public static Func<MapLocation, IEnumerable<ExpressionInfo>> LocationExpressions;

				public static Func<MapDockableSubItem, IEnumerable<ExpressionInfo>> DockableSubItemExpressions;

				public static Func<MapTitle, IEnumerable<ExpressionInfo>> TitleExpressions;

				public static Func<MapColorScaleTitle, IEnumerable<ExpressionInfo>> ColorScaleTitleExpressions;

				public static Func<MapColorScale, IEnumerable<ExpressionInfo>> ColorScaleExpressions;

				public static Func<MapDistanceScale, IEnumerable<ExpressionInfo>> DistanceScaleExpressions;

				public static Func<MapLegendTitle, IEnumerable<ExpressionInfo>> LegendTitleExpressions;

				public static Func<MapLegend, IEnumerable<ExpressionInfo>> LegendExpressions;

				public static Func<MapLimits, IEnumerable<ExpressionInfo>> LimitsExpressions;

				public static Func<MapViewport, IEnumerable<ExpressionInfo>> ViewportExpressions;

				public static Func<MapCustomView, IEnumerable<ExpressionInfo>> CustomViewExpressions;

				public static Func<MapBindingFieldPair, IEnumerable<ExpressionInfo>> BindingPairExpressions;

				public static Func<MapElementView, IEnumerable<ExpressionInfo>> ElementViewExpressions;

				public static Func<MapVectorLayer, IEnumerable<ExpressionInfo>> VectorLayerExpressions;

				public static Func<MapBindingFieldPair, IEnumerable<ExpressionInfo>> BindingPairFieldExpressions;

				public static Func<MapPointLayer, IEnumerable<ExpressionInfo>> PointLayerExpressions;

				public static Func<MapLineRules, IEnumerable<ExpressionInfo>> LineRulesExpressions;

				public static Func<MapLineLayer, IEnumerable<ExpressionInfo>> LineLayerExpressions;

				public static Func<MapPolygonRules, IEnumerable<ExpressionInfo>> PolygonRulesExpressions;

				public static Func<MapPolygonLayer, IEnumerable<ExpressionInfo>> PolygonLayerExpressions;

				public static Func<MapShapefile, IEnumerable<ExpressionInfo>> ShapefileExpressions;

				public static Func<MapSpatialDataRegion, IEnumerable<ExpressionInfo>> SpatialDataRegionExpressions;

				public static Func<MapField, IEnumerable<ExpressionInfo>> FieldExpressions;

				public static Func<MapPoint, IEnumerable<ExpressionInfo>> PointExpressions;

				public static Func<MapLine, IEnumerable<ExpressionInfo>> LineExpressions;

				public static Func<MapPolygon, IEnumerable<ExpressionInfo>> PolygonExpressions;

				public static Func<MapMarkerImage, IEnumerable<ExpressionInfo>> MarkerImageExpressions;

				public static Func<MapPointTemplate, IEnumerable<ExpressionInfo>> PointTemplateExpressions;

				public static Func<MapLineTemplate, IEnumerable<ExpressionInfo>> LineTemplateExpressions;

				public static Func<MapPolygonTemplate, IEnumerable<ExpressionInfo>> PolygonTemplateExpressions;

				public static Func<MapMarkerTemplate, IEnumerable<ExpressionInfo>> MarkerTemplateExpressions;

				public static Func<MapColorRule, IEnumerable<ExpressionInfo>> ColorRuleExpressions;

				public static Func<MapColorPaletteRule, IEnumerable<ExpressionInfo>> ColorPaletteRuleExpressions;

				public static Func<MapColorRangeRule, IEnumerable<ExpressionInfo>> ColorRangeRuleExpressions;

				public static Func<MapCustomColorRule, IEnumerable<ExpressionInfo>> CustomColorRuleExpressions;

				public static Func<MapSizeRule, IEnumerable<ExpressionInfo>> SizeRuleExpressions;

				public static Func<MapMarkerRule, IEnumerable<ExpressionInfo>> MarkerRuleExpressions;

				static DelegateCache()
				{
					Instance = new ReportBuilder.Map.DelegateCache();
				}

				/// <summary>
				/// Casts once and carries both views together, so later predicates read vectorLayer
				/// without repeating the cast; vectorLayer is null when the layer is not a
				/// MapVectorLayer.
				/// </summary>
				internal LayerPair<MapLayer, MapVectorLayer> CreateLayerPair(MapLayer layer)
				{
					return new LayerPair<MapLayer, MapVectorLayer>(layer, layer as MapVectorLayer);
				}

				/// <summary>
				/// A non-vector layer always counts as missing. A vector layer counts as missing
				/// when its name is null or empty: "" gives true and "Sales" gives false.
				/// </summary>
				internal bool IsMissingDataRegion(LayerPair<MapLayer, MapVectorLayer> a)
				{
					if (a.vectorLayer != null)
					{
						return string.IsNullOrEmpty(a.vectorLayer.MapDataRegionName);
					}
					return true;
				}

				internal MapLayer SelectLayer(LayerPair<MapLayer, MapVectorLayer> a)
				{
					return a.layer;
				}

				/// <summary>
				/// Yields the style fields first, then the skin type fields.
				/// </summary>
				internal IEnumerable<ExpressionInfo> GetBorderSkinFields(MapBorderSkin t)
				{
					return ReportBuilder.Concat<ExpressionInfo>(new IEnumerable<ExpressionInfo>[]
					{
						ReportBuilder.Fields(t.Style),
						ReportBuilder.Fields(t.MapBorderSkinType)
					});
				}

				/// <summary>
				/// Non-vector layers contribute only their visibility, zoom range and transparency
				/// expressions; vector layers are handed to Map.LayerFields instead.
				/// </summary>
				internal IEnumerable<ExpressionInfo> GetLayerFields(MapLayer layer)
				{
					if (!(layer is MapVectorLayer))
					{
						return ReportBuilder.Fields(new ExpressionInfo[]
						{
							layer.VisibilityMode,
							layer.MinimumZoom,
							layer.MaximumZoom,
							layer.Transparency
						});
					}
					return ReportBuilder.Map.LayerFields((MapVectorLayer)layer);
				}

				/// <summary>
				/// Unlike IsMissingDataRegion, this dereferences t directly, so callers must pass a
				/// non-null vector layer.
				/// </summary>
				internal bool HasDataRegionName(MapVectorLayer t)
				{
					return !string.IsNullOrEmpty(t.MapDataRegionName);
				}

				internal string GetDataRegionName(MapVectorLayer t)
				{
					return t.MapDataRegionName;
				}

				/// <summary>
				/// The "as" cast turns spatial data of any other type into null, and HasSpatialData
				/// then filters such pairs out.
				/// </summary>
				internal NamedDataSetPair<string, MapSpatialDataSet> CreateSpatialDataPair(MapVectorLayer t)
				{
					return new NamedDataSetPair<string, MapSpatialDataSet>(t.Name, t.MapSpatialData as MapSpatialDataSet);
				}

				internal bool HasSpatialData(NamedDataSetPair<string, MapSpatialDataSet> t)
				{
					return t.MapSpatialData != null;
				}

				internal IEnumerable<ExpressionInfo> GetShapefileFields(MapShapefile shapefile)
				{
					return ReportBuilder.Fields(shapefile.MapFieldNames);
				}

				internal IEnumerable<ExpressionInfo> GetDataRegionFields(MapSpatialDataRegion dataRegion)
				{
					return ReportBuilder.Fields(dataRegion.VectorData);
				}
			}

			/// <summary>
			/// Acts as both enumerable and enumerator. The Owner* fields are templates that
			/// GetEnumerator copies into the working fields for each enumeration, so repeated
			/// enumeration starts from the same inputs.
			/// </summary>
			internal sealed class MemberRegionEnumerator : IEnumerable<Region>, System.Collections.IEnumerable, IEnumerator<Region>, IDisposable, System.Collections.IEnumerator
			{
				/// <summary>
				/// MoveNext reads 0 as ready to yield, 1 as after the single yield, and -1 as
				/// finished; GetEnumerator reads -2 as a fresh object that may serve as its own
				/// enumerator.
				/// </summary>
				private int state;

				private Region current;

				/// <summary>
				/// Captured at construction so that only the creating thread can reuse this object
				/// as its own enumerator.
				/// </summary>
				private int initialThreadId;

				private MapMember member;

				public MapMember OwnerMember;

				private ExpressionInfo[] fields;

				public ExpressionInfo[] OwnerFields;

				private ReportBuilder.Context ctx;

				public ReportBuilder.Context OwnerContext;

				/// <summary>
				/// The caller chooses the starting state: GetEnumerator passes 0 when it needs a
				/// separate ready enumerator.
				/// </summary>
				[DebuggerHidden]
				public MemberRegionEnumerator(int a)
				{
					this.state = a;
					this.initialThreadId = Environment.CurrentManagedThreadId;
				}

				[DebuggerHidden]
				void IDisposable.Dispose()
				{
				}

				/// <summary>
				/// Yields nothing when member is null, and otherwise yields exactly one region; the
				/// second call moves state from 1 to -1 and returns false.
				/// </summary>
				bool System.Collections.IEnumerator.MoveNext()
				{
					switch (this.state)
					{
					case 0:
						// Set before any work, so the enumerator ends up finished even if building
						// the region throws.
						this.state = -1;
						if (this.member == null)
						{
							break;
						}
						// Builds a List with an empty name, a header Content holding the fields
						// and no regions, the member's group, and a body Content whose regions
						// come from BuildMember on the child member, recursing with the same
						// fields.
						this.current = new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List(string.Empty, new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content(this.fields, Enumerable.Empty<Region>()), null, ReportBuilder.Group(this.member.Group), null, new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content(this.fields, ReportBuilder.Map.BuildMember(this.ctx, this.member.ChildMember, this.fields)));
						this.state = 1;
						return true;
					case 1:
						this.state = -1;
						break;
					}
					return false;
				}

				Region IEnumerator<Region>.Current
				{
					[DebuggerHidden]
					get
					{
						return this.current;
					}
				}

				/// <summary>
				/// Restarting needs a fresh enumerator from GetEnumerator instead.
				/// </summary>
				[DebuggerHidden]
				void System.Collections.IEnumerator.Reset()
				{
					throw new NotSupportedException();
				}

				object System.Collections.IEnumerator.Current
				{
					[DebuggerHidden]
					get
					{
						return this.current;
					}
				}

				[DebuggerHidden]
				IEnumerator<Region> IEnumerable<Region>.GetEnumerator()
				{
					ReportBuilder.Map.MemberRegionEnumerator enumerator;
					// Reuses this object only on first use from its creating thread; any other
					// case gets a new instance in state 0, so concurrent or repeated enumerations
					// never share state.
					if (this.state != -2 || this.initialThreadId != Environment.CurrentManagedThreadId)
					{
						enumerator = new ReportBuilder.Map.MemberRegionEnumerator(0);
					}
					else
					{
						this.state = 0;
						enumerator = this;
					}
					// These copies happen on both branches, so a reused or new enumerator always
					// starts from the current Owner* values.
					enumerator.ctx = this.OwnerContext;
					enumerator.member = this.OwnerMember;
					enumerator.fields = this.OwnerFields;
					return enumerator;
				}

				[DebuggerHidden]
				System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
				{
					return ((IEnumerable<Region>)this).GetEnumerator();
				}
			}

			/// <summary>
			/// ctx is assigned by the caller after construction; GetSpatialDataSetFields tolerates
			/// it being null through the null-conditional call.
			/// </summary>
			internal sealed class MapSpatialContext
			{
				public ReportBuilder.Context ctx;

				public MapSpatialContext()
				{
				}

				/// <summary>
				/// Builds the spatial field expression first, then appends it to the data set's
				/// fields and removes duplicates with Deduplicator.Uniq.
				/// </summary>
				internal ExpressionInfo[] GetSpatialDataSetFields(MapSpatialDataSet dataSet)
				{
					ExpressionInfo expressionInfo;
					if (dataSet.SpatialField != null)
					{
						if (!dataSet.SpatialField.IsExpression)
						{
							// A plain field name is wrapped as a field reference: for example,
							// "Geo" becomes "=Fields!Geo.Value".
							expressionInfo = ExpressionInfo.FromString(string.Format("=Fields!{0}.Value", dataSet.SpatialField.Expression));
						}
						else
						{
							expressionInfo = dataSet.SpatialField;
						}
					}
					else
					{
						// A null entry is still placed in the array passed to Concat below.
						expressionInfo = null;
					}
					ExpressionInfo expressionInfo2 = expressionInfo;
					// If ctx is null, the first element of the Concat input is null, not an empty
					// sequence.
					return Deduplicator.Uniq<ExpressionInfo>(ReportBuilder.Concat<ExpressionInfo>(new IEnumerable<ExpressionInfo>[]
					{
						this.ctx?.GetDataSetFields((string)dataSet.DataSetName),
						new ExpressionInfo[]
						{
							expressionInfo2
						}
					}));
				}
			}
		}

		private static partial class Matrix
		{
			/// <summary>
			/// Order matters here: Members fills rIdxCtxs and cIdxCtxs as it walks the hierarchies,
			/// and CreateCellsContexts reads both dictionaries, so cell contexts can only be built
			/// after the column and row members.
			/// </summary>
			public static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region Build(ReportBuilder.Context ctx, GrapeCity.QuaveRen.PageReportModel.Matrix matrix)
			{
				// The resolved definition supplies the column and row hierarchies and the body
				// rows used below.
				MatrixDefinition types = MatrixDefinitionProvider.GetMatrixDef(matrix, ctx.Report);
				// Materialized once because the corner items are used three times: for fields, for
				// toggle and sort registration, and for regions.
				ReportItem[] items = GetItems(matrix.Corner).ToArray<ReportItem>();
				ExpressionInfo[] array = Deduplicator.Uniq<ExpressionInfo>(ReportBuilder.Concat<ExpressionInfo>(new IEnumerable<ExpressionInfo>[]
				{
					ReportBuilder.Fields(matrix),
					ReportBuilder.Fields(matrix.NoRows),
					ReportBuilder.Fields(items)
				}));
				// Corner regions, members and cells all hang off this child context and not off
				// ctx directly.
				ReportBuilder.Context context = ctx.MakeChildContext(string.Empty);
				// Runs before Regions builds the corner items, so they are built with their
				// toggles and sorts already registered.
				context.RegisterToggleAndSort(items);
				// Falls back to Content.Empty only when there are no fields and no corner at all;
				// a corner with no fields still gets a real Content.
				Content body = ((array.Length > 0) || (matrix.Corner != null)) ?
					new Content(array, ReportBuilder.Regions(context, items, false, true)) :
					Content.Empty;
				// Keyed with the provider's own comparer, so the row and column lookups in
				// CreateCellsContexts rely on that notion of equality.
				Dictionary<MatrixDefinitionProvider, ReportBuilder.Context> rIdxCtxs = new Dictionary<MatrixDefinitionProvider, ReportBuilder.Context>(MatrixDefinitionProvider.EqualityComparer);
				Dictionary<MatrixDefinitionProvider, ReportBuilder.Context> cIdxCtxs = new Dictionary<MatrixDefinitionProvider, ReportBuilder.Context>(MatrixDefinitionProvider.EqualityComparer);
				TablixMember[] columns = Members(context, types.ColumnHierarchy, cIdxCtxs).ToArray<TablixMember>();
				TablixMember[] rows = Members(context, types.RowHierarchy, rIdxCtxs).ToArray<TablixMember>();
				IDictionary<ReportComponentContainer, ReportBuilder.Context> cellCtxs = CreateCellsContexts(rIdxCtxs, cIdxCtxs, types);
				TablixRow[] rowsData = types.Body.Rows.Select(delegate (MatrixRow row)
				{
					// Each cell is looked up as a key in cellCtxs, so every body cell needs an
					// entry produced by CreateCellsContexts.
					return new TablixRow(row.MatrixCells.Select((MatrixCell cell) => Cell(cellCtxs[cell], cell)));
				}).ToArray<TablixRow>();
				// Column and row members, the corner body and the cell rows are combined with the
				// matrix name and its converted filters.
				return new Tablix(matrix.Name, Filters(matrix.Filters), columns, rows, body, rowsData);
			}
		}
	}
}
