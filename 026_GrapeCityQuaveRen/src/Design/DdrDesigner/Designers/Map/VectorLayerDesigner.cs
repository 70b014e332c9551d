/*
 * Supports design-time editing of a map's vector layer (points, lines or polygons). It exposes the
 * layer's data binding and its spatial data source as property-grid properties. The data binding
 * is a generated map data region with a data set, grouping, filters and binding field pairs. The
 * spatial data source is embedded, a shapefile, a data set or a data region. EmbedSpatialData
 * reads shapes from the current external source, either by decoding the shapefile or by running
 * the data set's query through a provider factory. It can keep only shapes inside a square
 * viewport derived from a custom view. Then, in one transacted action, it switches the source to
 * Embedded, replaces the field definitions, and hands the shapes to the layer-specific
 * SpatialDataDesigner subclass, which turns them into map points, lines or polygons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.Dbf;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.ESRI;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.Dbf;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	using EsriDataDecoder = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI.EsriDataDecoder;
	using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
    using Map = GrapeCity.QuaveRen.PageReportModel.Map;

    /// <summary>
    /// Abstract base for the per-geometry layer designers. A subclass supplies SpatialData, and
    /// most of the spatial-data logic reaches the layer through it. As an IServiceProvider, it
    /// hands a spatial data provider to editors that ask this designer for one.
    /// </summary>
    internal abstract class VectorLayerDesigner : LayerDesigner, IServiceProvider
    {
        private readonly Map _map;

        protected VectorLayerDesigner(MapVectorLayer layer, Map map)
            : base(layer)
        {
            _map = map;
            // LayerDataDesigner reads this designer's Component and its MapBindingFieldPairs while
            // it is being built. That is why it can only be created after base(layer) has stored
            // the component.
            LayerData = new LayerDataDesigner(this, map);
            this.AddProperty(this, x => x.LayerData, Categories.Data);
            // The descriptor is kept so LayerDataDesigner can write the data region name through
            // it when it creates or removes the layer's map data region.
            DataRegionNameProperty = this.AddProperty(this, x => x.DataRegionName);
        }

        internal Map Map => _map;

        public LayerDataDesigner LayerData { get; private set; }

        public PropertyDescriptor DataRegionNameProperty { get; private set; }

        /// <summary>
        /// This is the same collection object that SpatialData holds. EmbedSpatialData clears and
        /// refills it here, which edits the spatial designer's embedded field definitions directly.
        /// </summary>
        public MapFieldDefinitionCollection FieldDefinitions => SpatialData.FieldDefinitions;

        public abstract SpatialDataDesigner SpatialData { get; }

        #region Properties

        /// <summary>
        /// Holds the name of the map data region the layer is bound to.
        /// LayerDataDesigner.DataRegionDesigner resolves its region by matching this name, and
        /// RetrieveDataFromDataRegion does the same.
        /// </summary>
        [Browsable(false)]
        public string DataRegionName
        {
            get => Component.MapDataRegionName;
            set => Component.MapDataRegionName = value;
        }

        [Browsable(false)]
        public new MapVectorLayer Component => (MapVectorLayer)base.Component;

        #endregion

        #region Methods

        /// <summary>
        /// Answers only IMapSpatialDataProvider and returns null for every other service type. A
        /// new SpatialDataProvider wrapping this designer is created on each request.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType != typeof(IMapSpatialDataProvider)) return null;
            return new SpatialDataProvider(this);
        }

        #endregion

        #region Spatial Data

        /// <summary>
        /// Copies the shapes of the current file, data set or data region source into the layer as
        /// embedded elements. With OnlyVisible, only shapes intersecting the current custom
        /// viewport are kept. Nothing happens when there is no spatial designer, when the source is
        /// already embedded, or when the matching Retrieve method returns null (for example, an
        /// empty source path or data set name, or no provider factory).
        /// </summary>
        public void EmbedSpatialData(SpatialDataVisibility visibility)
        {
            if (SpatialData == null || SpatialData.Type == SpatialDataDesigner.SpatialDataSourceType.Embedded) return;

            EmbeddedDataInfo data = null;

            if (Component.MapSpatialData is MapShapefile shapefile)
            {
                data = RetrieveDataFromShapefile(shapefile);
            }

            if (Component.MapSpatialData is MapSpatialDataSet dataSetSpatialData)
            {
                data = RetrieveDataFromDataSet(dataSetSpatialData);
            }

            if (Component.MapSpatialData is MapSpatialDataRegion dataRegionSpatialData)
            {
                data = RetrieveDataFromDataRegion(dataRegionSpatialData);
            }

            if (data == null) return;

            // The type switch, field definition replacement and element embedding all run inside
            // one TransactedAction on this designer's site.
            TransactedAction.Invoke(Site, () =>
            {
                // Setting Type through its descriptor runs SetDataSource. Going from a
                // non-embedded type to Embedded restores any stashed elements and field
                // definitions there. The two lines after this one, and ClearEmbeddedElements
                // inside EmbedElements, then discard those restored items in favor of the
                // retrieved data.
                SpatialData.TypeProperty.SetValue(this, SpatialDataDesigner.SpatialDataSourceType.Embedded);
                FieldDefinitions.ClearWithNotify();
                FieldDefinitions.AddRangeWithNotify(data.FieldDefinitions);
                // The viewport is computed once and captured by the lazy filter below. When
                // visibility is All, the predicate short-circuits and IsShapeVisible is never
                // called.
                var viewportRect = GetViewportRect();
                SpatialData.EmbedElements(data.Elements.Where(x =>
                    visibility != SpatialDataVisibility.OnlyVisible ||
                    IsShapeVisible(x.Shape, viewportRect)));
            });
        }

        /// <summary>
        /// An empty rectangle means no custom view was found, so every shape counts as visible.
        /// Otherwise the shape's bounds must intersect the viewport.
        /// </summary>
        private static bool IsShapeVisible(GeoShape shape, RectangleF viewportRect)
        {
            if (viewportRect.IsEmpty) return true;
            return viewportRect.IntersectsWith(shape.Bounds);
        }

        /// <summary>
        /// Builds the visible area in longitude and latitude degrees from the custom view's Zoom,
        /// CenterX and CenterY, each evaluated as text and treated as a percentage. For any other
        /// view type, it returns RectangleF.Empty, so nothing gets filtered out.
        /// </summary>
        private RectangleF GetViewportRect()
        {
            if (!(_map.MapViewport.MapView is MapCustomView customView)) return RectangleF.Empty;

            // If an evaluated value is not numeric text, double.Parse throws. The exception
            // propagates out of EmbedSpatialData's transacted action.
            var viewportZoom = double.Parse(EvaluateAsString(_map.MapViewport.MapView.Zoom)) / 100;
            var centerX = double.Parse(EvaluateAsString(customView.CenterX)) / 100;
            var centerY = double.Parse(EvaluateAsString(customView.CenterY)) / 100;

            const double fullWorldLongitude = 360.0;
            const double fullWorldLatitude = 180.0;
            const double longitudeStart = -180.0;
            const double latitudeStart = -90.0;
            // The full world runs from -180 to 180 longitude and from -90 to 90 latitude, which
            // gives a width of 360 and a height of 180.
            var mapRect = new RectangleF((float)longitudeStart, (float)latitudeStart,
                (float)fullWorldLongitude, (float)fullWorldLatitude);

            // Zoom 200 gives viewportZoom 2, so the viewport is 180 wide and 90 high. Zoom 100
            // covers the full 360 by 180.
            var viewportWidth = mapRect.Width / viewportZoom;
            var viewportHeight = mapRect.Height / viewportZoom;

            // The larger side is used for both dimensions, so the viewport is a square. At zoom
            // 200 the side is 180, and at zoom 100 it is 360.
            var viewportSide = Math.Max(viewportWidth, viewportHeight);

            // CenterX 50 gives 0.5, so centerLongitude is -180 + 360 * 0.5 = 0. CenterX 75 gives
            // 90.
            var centerLongitude = mapRect.Left + mapRect.Width * centerX;
            // The sign flip reverses the vertical axis. CenterY 25 gives (-90 + 45) * -1 = 45, and
            // CenterY 75 gives -45, so a larger CenterY moves the center south.
            var centerLatitude = (mapRect.Top + mapRect.Height * centerY) * -1;

            // Centered square. With zoom 200 and both centers at 50, the result is x -90, y -90,
            // width and height 180.
            return new RectangleF(
                (float)(centerLongitude - viewportSide / 2.0),
                (float)(centerLatitude - viewportSide / 2.0),
                (float)viewportSide, (float)viewportSide);
        }

        /// <summary>
        /// Decodes the whole shapefile named by the evaluated Source. The Uri constructor needs an
        /// absolute URI or path, and its LocalPath is what gets passed to the decoder. An empty
        /// Source returns null, so EmbedSpatialData does nothing.
        /// </summary>
        private EmbeddedDataInfo RetrieveDataFromShapefile(MapShapefile shapefile)
        {
            var source = EvaluateAsString(shapefile.Source);
            if (string.IsNullOrEmpty(source)) return null;

            var uri = new Uri(source);

            var records = EsriDataDecoder.Decode(uri.LocalPath).ToList();

            ICollection<MapFieldDefinition> fieldDefinitions = new List<MapFieldDefinition>();
            // Field types come only from the first record. An empty shapefile produces no field
            // definitions and no elements.
            var record = records.FirstOrDefault();

            if (record != null)
            {
                // Only names listed in the shapefile's MapFieldNames are considered. Names missing
                // from the record, or with a DBF type IsCompatibleForEmbedding rejects, get no
                // definition.
                foreach (var fieldName in shapefile.MapFieldNames)
                {
                    var field = record.Data.Fields.FirstOrDefault(x => x.Name == fieldName);
                    if (field == null || !IsCompatibleForEmbedding(field.Type)) continue;

                    fieldDefinitions.Add(new MapFieldDefinition
                    {
                        Name = fieldName,
                        DataType = Convert(field.Type)
                    });
                }
            }

            // Elements is a lazy projection. It is enumerated later inside EmbedElements, and each
            // element's field values are taken from its own record as strings.
            return new EmbeddedDataInfo
            {
                FieldDefinitions = fieldDefinitions,
                Elements = records.Select(rec => new EmbeddedShapeInfo
                {
                    Fields = fieldDefinitions.Any() ? fieldDefinitions.Select(x => new MapField
                    {
                        Name = x.Name,
                        Value = rec.Data[x.Name].ToString()
                    }) : Enumerable.Empty<MapField>(),
                    Shape = rec.Shape
                })
            };
        }

        /// <summary>
        /// Evaluates the spatial source's data set name and spatial field. It then delegates to the
        /// shared data set reader together with the source's MapFieldNames. An empty data set name
        /// returns null.
        /// </summary>
        private EmbeddedDataInfo RetrieveDataFromDataSet(MapSpatialDataSet dataSetSpatialData)
        {
            var dataSetName = EvaluateAsString(dataSetSpatialData.DataSetName);
            if (string.IsNullOrEmpty(dataSetName)) return null;

            return RetrieveDataFromDataSet(
                FindDataSetByName(dataSetName),
                EvaluateAsString(dataSetSpatialData.SpatialField),
                dataSetSpatialData.MapFieldNames);
        }

        /// <summary>
        /// Requires a VectorData expression, a layer DataRegionName, and a map data region with
        /// that name and a data set. The spatial field is the first field referenced in VectorData:
        /// "=Fields!Geo.Value" gives "Geo". Passing null map field names means no field definitions
        /// are produced, and every element gets an empty field list.
        /// </summary>
        private EmbeddedDataInfo RetrieveDataFromDataRegion(MapSpatialDataRegion spatialDataRegion)
        {
            if (string.IsNullOrEmpty((string)spatialDataRegion.VectorData)) return null;

            if (string.IsNullOrEmpty(DataRegionName)) return null;
            var dataRegion = _map.MapDataRegions.FirstOrDefault(x => x.Name == DataRegionName);
            if (dataRegion == null || string.IsNullOrEmpty(dataRegion.DataSetName)) return null;

            return RetrieveDataFromDataSet(
                FindDataSetByName(dataRegion.DataSetName),
                GetReferencedFieldsFromExpression((string)spatialDataRegion.VectorData).FirstOrDefault(),
                null);
        }

        /// <summary>
        /// Runs the data set's query on a live connection and collects each row whose spatial
        /// column holds a GeoShape. It returns null when the spatial field name, the query, its
        /// data source name, the data source, its provider name or the provider factory is missing.
        /// </summary>
        private EmbeddedDataInfo RetrieveDataFromDataSet(
            IDataSet dataSet, string spatialFieldName, ICollection<ExpressionInfo> mapFieldNames)
        {
            if (string.IsNullOrEmpty(spatialFieldName)) return null;

            if (dataSet?.Query == null || dataSet.Query.DataSourceName == null) return null;
            var dataSource = FindDataSourceByName(dataSet.Query.DataSourceName);
            if (dataSource == null || string.IsNullOrEmpty(dataSource.ConnectionProperties.DataProvider)) return null;

            ResourceLocator locator = null;
            // The ResourceLocator is only looked up when the designer is sited. Otherwise the
            // factory lookup gets null.
            if (Site != null) locator = Site.GetService<ResourceLocator>();

            // The provider name is resolved against the providers registered in the global
            // configuration. GetAvailableProviders returns an empty array when no configuration
            // manager exists.
            var factory = DataProviderFactories.GetFactory(
                dataSource.ConnectionProperties.DataProvider, GetAvailableProviders(), locator);
            if (factory == null) return null;

            IList<MapFieldDefinition> fieldDefinitions = new List<MapFieldDefinition>();
            IList<EmbeddedShapeInfo> elements = new List<EmbeddedShapeInfo>();

            // The connection, command and reader are all disposed when this block ends, including
            // when Open or ExecuteReader throws, in which case the exception escapes to the
            // caller.
            using (var connection = factory.CreateConnection())
            {
                connection.ConnectionString = dataSource.ConnectionProperties.ConnectString;
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = dataSet.Query.CommandText;
                    command.CommandTimeout = dataSet.Query.Timeout;

                    using (var reader = command.ExecuteReader())
                    {
                        var rowNumber = 0;
                        while (reader.Read())
                        {
                            // Field definitions are built from the first row's schema only, and
                            // only when map field names were passed in. A name that is not a
                            // column of the result makes GetOrdinal throw, and columns of a type
                            // IsCompatibleForEmbedding rejects are skipped.
                            if (rowNumber == 0 && mapFieldNames != null)
                            {
                                var fieldNames = mapFieldNames.Select(x => EvaluateAsString(x));
                                foreach (var fieldName in fieldNames)
                                {
                                    var fieldOrdinal = reader.GetOrdinal(fieldName);
                                    var fieldType = reader.GetFieldType(fieldOrdinal);
                                    if (!IsCompatibleForEmbedding(fieldType)) continue;

                                    fieldDefinitions.Add(new MapFieldDefinition()
                                    {
                                        Name = fieldName,
                                        DataType = Convert(fieldType)
                                    });
                                }
                            }

                            // The spatial column's ordinal is looked up on every row. Rows whose
                            // value is not a GeoShape are skipped but still counted, so
                            // definitions still come from row 0 even if that row has no shape.
                            var ordinal = reader.GetOrdinal(spatialFieldName);
                            if (reader.GetValue(ordinal) is GeoShape shape)
                            {
                                var elementFields = new List<MapField>();
                                foreach (var fieldDef in fieldDefinitions)
                                {
                                    var fieldOrdinal = reader.GetOrdinal(fieldDef.Name);
                                    var fieldValue = reader.GetValue(fieldOrdinal);
                                    // Database nulls arrive as DBNull.Value. That is not null, so
                                    // such a value passes this check and is stored as an empty
                                    // string.
                                    if (fieldValue != null)
                                    {
                                        elementFields.Add(new MapField
                                        {
                                            Name =  fieldDef.Name,
                                            Value = fieldValue.ToString()
                                        });
                                    }
                                }
                                elements.Add(new EmbeddedShapeInfo { Shape = shape, Fields = elementFields });
                            }

                            rowNumber++;
                        }
                    }
                }
            }

            // Unlike the shapefile path, both lists here are fully built before returning. An
            // empty result set yields two empty lists, not null.
            return new EmbeddedDataInfo
            {
                FieldDefinitions = fieldDefinitions,
                Elements = elements
            };
        }

        /// <summary>
        /// Matches the data set by exact name in the report hosted by the designer. It returns null
        /// when there is no site, host or report, or no match.
        /// </summary>
        private IDataSet FindDataSetByName(string dataSetName)
        {
            var report = GetReport();
            if (report == null) return null;
            return report.DataSets.Cast<IDataSet>().FirstOrDefault(dataSet => dataSet.Name == dataSetName);
        }

        /// <summary>
        /// Same lookup as FindDataSetByName, but over the report's data sources. The first data
        /// source whose name matches is returned.
        /// </summary>
        private DataSource FindDataSourceByName(string dataSourceName)
        {
            var report = GetReport();
            if (report == null) return null;
            return report.DataSources.Cast<DataSource>().FirstOrDefault(dataSource => dataSource.Name == dataSourceName);
        }

        private Report GetReport()
        {
            var reportDefinition = GetReportDefinition();
            return reportDefinition?.Report;
        }

        /// <summary>
        /// The report definition is the designer host's root component, and only when that
        /// component is a PageReport.
        /// </summary>
        private PageReport GetReportDefinition()
        {
            if (Site == null) return null;
            var host = Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null) return null;
            return host.RootComponent as PageReport;
        }

        /// <summary>
        /// Reads the data provider list from the global configuration manager service. Returns an
        /// empty array when that service is not registered.
        /// </summary>
        private static DataProviderInfo[] GetAvailableProviders()
        {
            var configurationManager = GlobalServices.Instance.GetService(typeof (IConfigurationManager)) as IConfigurationManager;
            if (configurationManager == null) return new DataProviderInfo[0];

            return configurationManager.DataProviders.ToArray();
        }

        /// <summary>
        /// Captures the word after "Fields" plus any non-word separators, with an optional "Item"
        /// step, case-insensitively. For example, "=Fields!Geo.Value" gives Geo, and
        /// "Fields.Item(\"Geo\")" also gives Geo.
        /// </summary>
        private static readonly Regex ReferencedFieldsRegex = new Regex(@"\bFields[\W]+(?:Item[\W]+)?(?<name>\w+)", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture);
        /// <summary>
        /// Collects every match in order and keeps duplicates. An expression without a "Fields"
        /// reference yields an empty array, so RetrieveDataFromDataRegion gets a null spatial field
        /// name and returns null.
        /// </summary>
        private static IEnumerable<string> GetReferencedFieldsFromExpression(string expression)
        {
            var fields = new List<string>();
            var match = ReferencedFieldsRegex.Match(expression);
            while (match.Success)
            {
                fields.Add(match.Groups["name"].Value);
                match = match.NextMatch();
            }
            return fields.ToArray();
        }

        /// <summary>
        /// Only these seven DBF types can be embedded as map fields. Any other DBF type causes the
        /// shapefile field to be skipped. Each accepted type has its own case in Convert(DbfType).
        /// </summary>
        private static bool IsCompatibleForEmbedding(DbfType type)
        {
            switch (type)
            {
                case DbfType.Char:
                case DbfType.Date:
                case DbfType.Float:
                case DbfType.Long:
                case DbfType.Logical:
                case DbfType.Numeric:
                case DbfType.Double:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Accepts Boolean, the integer kinds, floating point, Decimal, DateTime and String.
        /// Anything else is rejected, such as Char, Guid or byte[] (TypeCode.Object), and its
        /// column is skipped.
        /// </summary>
        private static bool IsCompatibleForEmbedding(Type type)
        {
            switch (System.Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.DateTime:
                case TypeCode.String:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps DBF types to map field types. Long becomes Integer, Float and Double become Float,
        /// Numeric becomes Decimal, Logical becomes Boolean, and Date becomes DateTime. Anything
        /// else falls back to String, as Char also does.
        /// </summary>
        private static MapDataType Convert(DbfType type)
        {
            switch (type)
            {
                case DbfType.Char:
                    return MapDataType.String;
                case DbfType.Long:
                    return MapDataType.Integer;
                case DbfType.Float:
                case DbfType.Double:
                    return MapDataType.Float;
                case DbfType.Numeric:
                    return MapDataType.Decimal;
                case DbfType.Logical:
                    return MapDataType.Boolean;
                case DbfType.Date:
                    return MapDataType.DateTime;
                default:
                    return MapDataType.String;
            }
        }

        /// <summary>
        /// Groups CLR types the same way. Every signed or unsigned integer width, from SByte to
        /// UInt64, becomes Integer. Single and Double become Float, and String and unlisted codes
        /// become String.
        /// </summary>
        private static MapDataType Convert(Type type)
        {
            switch (System.Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return MapDataType.Boolean;
                case TypeCode.DateTime:
                    return MapDataType.DateTime;
                case TypeCode.Decimal:
                    return MapDataType.Decimal;
                case TypeCode.Single:
                case TypeCode.Double:
                    return MapDataType.Float;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return MapDataType.Integer;
                default:
                    return MapDataType.String;
            }
        }

        /// <summary>
        /// Embeds shapes as MapPoint elements and exposes them as the Points collection while the
        /// source is Embedded. Any shape other than GeoPoint or GeoMultiPoint, or a layer that is
        /// not a PointLayerDesigner, yields null, which EmbedElements drops.
        /// </summary>
        internal class PointLayerSpatialDataDesigner : SpatialDataDesigner
        {
            private ShadowProperty _pointsProperty;
            private PointLayerDesigner.PointsCollection _points;

            public PointLayerSpatialDataDesigner(PointLayerDesigner layerDesigner)
                : base(layerDesigner)
            {
                // The property is registered before the collection exists. GetPointsCollection
                // later swaps it for one bound to the created collection through UpdateProperty.
                _pointsProperty = AddProperty(this, x => x.Points);
            }

            public PointLayerDesigner.PointsCollection Points => GetPointsCollection();

            /// <summary>
            /// The base constructor calls this override before this class's constructor body has
            /// assigned _pointsProperty. That is why the null check is needed.
            /// </summary>
            protected override void UpdateOptionalPropertiesVisibility()
            {
                base.UpdateOptionalPropertiesVisibility();
                if (_pointsProperty != null)
                    _pointsProperty.SetVisibility(Type == SpatialDataSourceType.Embedded);
            }

            protected override MapSpatialElement EmbedElement(
                VectorLayerDesigner layerDesigner, GeoShape shape, IEnumerable<MapField> fields)
            {
                if (!(layerDesigner is PointLayerDesigner) ||
                    !(shape is GeoPoint) && !(shape is GeoMultiPoint))
                    return null;

                // The shape's geometry is stored on the element as VectorData, encoded by
                // WkCoder.ToBase64String in the shared SpatialElementDesigner byte order.
                var result = new MapPoint
                {
                    VectorData = WkCoder.ToBase64String(shape, SpatialElementDesigner.ByteOrder)
                };
                result.MapFields.AddRange(fields);
                return result;
            }

            public override void ClearEmbeddedElements()
            {
                Points.ClearWithNotify();
            }

            public override void AddEmbeddedElements(IEnumerable<MapSpatialElement> elements)
            {
                // OfType discards any elements from the sequence that are not MapPoint. The same
                // applies to the restored stash passed in by SetDataSource.
                Points.AddRangeWithNotify(elements.OfType<MapPoint>());
            }

            /// <summary>
            /// Creates the collection on first use, over the layer's field definitions. If the
            /// layer designer is not a PointLayerDesigner, it stays null and Points returns null.
            /// </summary>
            private PointLayerDesigner.PointsCollection GetPointsCollection()
            {
                if (_points == null)
                {
                    var layerDesigner = LayerDesigner as PointLayerDesigner;
                    if (layerDesigner != null)
                    {
                        _points = PointLayerDesigner.PointsCollection.New(layerDesigner, FieldDefinitions);
                        _pointsProperty =
                            UpdateProperty(this, _pointsProperty, _points);
                    }
                }
                return _points;
            }
        }


        /// <summary>
        /// The line counterpart of the point designer. It embeds GeoLineString and
        /// GeoMultiLineString shapes as MapLine elements for a LineLayerDesigner and exposes them
        /// as Lines while the source is Embedded.
        /// </summary>
        internal class LineLayerSpatialDataDesigner : SpatialDataDesigner
        {
            private ShadowProperty _linesProperty;
            private LineLayerDesigner.LinesCollection _lines;

            public LineLayerSpatialDataDesigner(LineLayerDesigner layerDesigner)
                : base(layerDesigner)
            {
                _linesProperty = AddProperty(this, x => x.Lines);
            }

            public LineLayerDesigner.LinesCollection Lines => GetLinesCollection();

            /// <summary>
            /// Runs from the base constructor too, before _linesProperty is set, so the null check
            /// is required here as well.
            /// </summary>
            protected override void UpdateOptionalPropertiesVisibility()
            {
                base.UpdateOptionalPropertiesVisibility();
                if (_linesProperty != null)
                    _linesProperty.SetVisibility(Type == SpatialDataSourceType.Embedded);
            }

            protected override MapSpatialElement EmbedElement(
                VectorLayerDesigner layerDesigner, GeoShape shape, IEnumerable<MapField> fields)
            {
                if (!(layerDesigner is LineLayerDesigner) ||
                    !(shape is GeoLineString) && !(shape is GeoMultiLineString))
                    return null;

                var result = new MapLine
                {
                    VectorData = WkCoder.ToBase64String(shape, SpatialElementDesigner.ByteOrder)
                };
                result.MapFields.AddRange(fields);
                return result;
            }

            public override void ClearEmbeddedElements()
            {
                Lines.ClearWithNotify();
            }

            public override void AddEmbeddedElements(IEnumerable<MapSpatialElement> elements)
            {
                Lines.AddRangeWithNotify(elements.OfType<MapLine>());
            }

            /// <summary>
            /// Created lazily on first access of Lines. It stays null when the owning layer
            /// designer is not a LineLayerDesigner.
            /// </summary>
            private LineLayerDesigner.LinesCollection GetLinesCollection()
            {
                if (_lines == null)
                {
                    var layerDesigner = LayerDesigner as LineLayerDesigner;
                    if (layerDesigner != null)
                    {
                        _lines = LineLayerDesigner.LinesCollection.New(layerDesigner, FieldDefinitions);
                        _linesProperty =
                            UpdateProperty(this, _linesProperty, _lines);
                    }
                }
                return _lines;
            }
        }

        /// <summary>
        /// Embeds GeoPolygon and GeoMultiPolygon shapes as MapPolygon elements and exposes them as
        /// Polygons while the source is Embedded.
        /// </summary>
        internal class PolygonLayerSpatialDataDesigner : SpatialDataDesigner
        {
            private ShadowProperty _polygonsProperty;
            private PolygonLayerDesigner.PolygonsCollection _polygons;

            public PolygonLayerSpatialDataDesigner(PolygonLayerDesigner layerDesigner)
                : base(layerDesigner)
            {
                _polygonsProperty = AddProperty(this, x => x.Polygons);
            }

            public PolygonLayerDesigner.PolygonsCollection Polygons => GetPolygonsCollection();

            protected override void UpdateOptionalPropertiesVisibility()
            {
                base.UpdateOptionalPropertiesVisibility();
                if (_polygonsProperty != null)
                    _polygonsProperty.SetVisibility(Type == SpatialDataSourceType.Embedded);
            }

            protected override MapSpatialElement EmbedElement(
                VectorLayerDesigner layerDesigner, GeoShape shape, IEnumerable<MapField> fields)
            {
                // Unlike the point and line designers, this checks only the shape type, not the
                // layer designer's type.
                if (!(shape is GeoPolygon) && !(shape is GeoMultiPolygon)) return null;

                var result = new MapPolygon
                {
                    VectorData = WkCoder.ToBase64String(shape, SpatialElementDesigner.ByteOrder)
                };
                result.MapFields.AddRange(fields);
                return result;
            }

            public override void ClearEmbeddedElements()
            {
                Polygons.ClearWithNotify();
            }

            public override void AddEmbeddedElements(IEnumerable<MapSpatialElement> elements)
            {
                Polygons.AddRangeWithNotify(elements.OfType<MapPolygon>());
            }

            /// <summary>
            /// Lazily builds the polygon collection over the layer's field definitions and rebinds
            /// the registered property to it through UpdateProperty.
            /// </summary>
            private PolygonLayerDesigner.PolygonsCollection GetPolygonsCollection()
            {
                if (_polygons == null)
                {
                    var layerDesigner = LayerDesigner as PolygonLayerDesigner;
                    if (layerDesigner != null)
                    {
                        _polygons = PolygonLayerDesigner.PolygonsCollection.New(layerDesigner, FieldDefinitions);
                        _polygonsProperty =
                            UpdateProperty(this, _polygonsProperty, _polygons);
                    }
                }
                return _polygons;
            }
        }

        /// <summary>
        /// All embeds every retrieved shape. OnlyVisible keeps only shapes intersecting the custom
        /// view's viewport, or all shapes when there is no custom view.
        /// </summary>
        internal enum SpatialDataVisibility
        {
            All,
            OnlyVisible
        }
        #endregion

        #region Helper classes

        /// <summary>
        /// Manages the map data region that binds the layer to a report data set: its data set
        /// name, grouping, filters and binding field pairs. It publishes Filters, Group and
        /// BindingFieldPairs only while a data set is chosen.
        /// </summary>
        internal class LayerDataDesigner : ItemDesignerBase, IWizardProvider
        {
            private readonly VectorLayerDesigner _layerDesigner;
            private readonly DataRegionCollection _mapDataRegions;
            private readonly Map _map;

            private CoreNotificationService _notificationService;

            /// <summary>
            /// Holds the properties added by the last PublishOptionalProperties call, so the next
            /// call can remove them by name before adding the new set.
            /// </summary>
            private List<ShadowProperty> _switchProperties = new List<ShadowProperty>();

            public LayerDataDesigner(VectorLayerDesigner layerDesigner, Map map)
            {
                if (layerDesigner == null)
                    throw new ArgumentNullException(nameof(layerDesigner));
                if (map == null)
                    throw new ArgumentNullException(nameof(map));

                _map = map;
                _layerDesigner = layerDesigner;
                // The notification service can only be found once a site exists, so it is fetched
                // in the SiteChanged handler instead of here.
                _layerDesigner.SiteChanged += OnLayerDesignerSiteChanged;

                _mapDataRegions = DataRegionCollection.New(map, Site);

                DataSetNameProperty = this.AddProperty(this, x => x.DataSetName, Categories.Data);
                BindingFieldPairs = MapBindingFieldPairCollection.New(_layerDesigner);
                // When a pair is added or removed, the corresponding group expression is added or
                // removed through OnBindingFieldPairsChanged.
                BindingFieldPairs.ListChanged += OnBindingFieldPairsChanged;
                Filters = new List<Filter>();

                // Runs once at construction so the initial property set matches whether a data set
                // is already chosen.
                PublishOptionalProperties();
            }

            /// <summary>
            /// Looks up the CoreNotificationService through this designer's own Site. It subscribes
            /// only when the service is available.
            /// </summary>
            private void OnLayerDesignerSiteChanged(ISite site)
            {
                _notificationService = Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
                if (_notificationService != null)
                {
                    _notificationService.ComponentChanged += OnComponentChanged;
                }
            }

            /// <summary>
            /// Reacts only to edits of a binding pair designer's BindingExpression. The old
            /// expression goes through RemoveGrouping, which keeps it while another pair still uses
            /// it, and the new one goes through AddGrouping.
            /// </summary>
            private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
            {
                if (e == null) return;
                if (!(e.Component is MapBindingFieldPairDesigner fieldPairDesigner)) return;

                // Don't handle changes to BindingField (layer element).
                if (e.Member != null && e.Member.Name == fieldPairDesigner.BindingExpressionProperty.Name) {
                    if (e.OldValue is ExpressionInfo oldValue)
                        RemoveGrouping(oldValue);

                    if (e.NewValue is ExpressionInfo newValue)
                        AddGrouping(newValue);
                }
            }

            public PropertyDescriptor DataSetNameProperty { get; private set; }

            public GroupDesigner Group { get; private set; }

            public MapBindingFieldPairCollection BindingFieldPairs { get; private set; }

            public MapFieldDefinitionCollection FieldDefinitions => _layerDesigner.FieldDefinitions;

            #region Properties

            [TypeConverter(typeof(DataSetNameConverter))]
            [RefreshProperties(RefreshProperties.All)]
            public string DataSetName
            {
                // Null while the layer has no resolvable data region.
                get => DataRegion?.DataSetName;
                // An empty value removes the region and clears the layer's region name. Otherwise,
                // with map "Map1" and layer "Layer1", a new region "Map1_Layer1_DataRegion" is
                // created with group "Map1_Layer1_Group". An existing region instead gets the new
                // data set name and a fresh MapMember, so its previous grouping is replaced.
                set
                {
                    if (DataSetName == value)
                        return;

                    if (string.IsNullOrEmpty(value))
                    {
                        _mapDataRegions.Remove(DataRegionDesigner);
                        _layerDesigner.DataRegionNameProperty.SetValue(_layerDesigner.Component, null);
                    }
                    else
                    {
                        var mapMember = new MapMember
                        {
                            Group = new Grouping { Name = $"{_map.Name}_{_layerDesigner.Component.Name}_Group" }
                        };

                        if (DataRegion == null)
                        {
                            var name = $"{_map.Name}_{_layerDesigner.Component.Name}_DataRegion";
                            _mapDataRegions.Add(new DataRegionDesigner(new MapDataRegion
                            {
                                Name = name,
                                DataSetName = value,
                                MapMember = mapMember
                            }));
                            _layerDesigner.DataRegionNameProperty.SetValue(_layerDesigner.Component, name);
                        }
                        else
                        {
                            DataRegion.DataSetName = ExpressionInfo.Parse(value, ExpressionResultType.String);
                            DataRegion.MapMember = mapMember;
                        }
                    }
                    // Republishing rebuilds Group over the region's current grouping and shows or
                    // hides the data-dependent properties.
                    PublishOptionalProperties();
                }
            }

            [Editor(typeof(SmartPanelUITypeEditor), typeof(UITypeEditor))]
            public List<Filter> Filters { get; private set; }

            #endregion

            /// <summary>
            /// Detaches all three event subscriptions so the layer designer, notification service
            /// and collection no longer call into a disposed designer.
            /// </summary>
            public override void Dispose()
            {
                BindingFieldPairs.ListChanged -= OnBindingFieldPairsChanged;
                if (_layerDesigner != null)
                    _layerDesigner.SiteChanged -= OnLayerDesignerSiteChanged;
                if (_notificationService != null)
                    _notificationService.ComponentChanged -= OnComponentChanged;
                base.Dispose();
            }

            /// <summary>
            /// Only change events that carry the affected pair are handled, and only for additions
            /// and deletions. Pairs without a binding expression are ignored.
            /// </summary>
            private void OnBindingFieldPairsChanged(object sender, ListChangedEventArgs e)
            {
                var itemArgs = e as ListChangedEventArgsWithItem<MapBindingFieldPairDesigner>;
                if (itemArgs == null) return;

                switch (itemArgs.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        if (itemArgs.Item.BindingExpression != null)
                            AddGrouping(itemArgs.Item.BindingExpression);
                        break;
                    case ListChangedType.ItemDeleted:
                        if (itemArgs.Item.BindingExpression != null)
                            RemoveGrouping(itemArgs.Item.BindingExpression);
                        break;
                }
            }

            /// <summary>
            /// Needs a published Group designer and a region grouping, and skips an expression the
            /// grouping already has. A copy of the current group expressions with the new
            /// expression appended is wrapped in a GroupExpressionDesigner and added through
            /// Group.GroupExpressions.
            /// </summary>
            private void AddGrouping(ExpressionInfo bindingExpression)
            {
                if (Group == null) return;

                var dataRegion = DataRegion;
                if (dataRegion?.MapMember?.Group == null) return;

                if (dataRegion.MapMember.Group.GroupExpressions.Any(x => x == bindingExpression)) return;

                var collectionCopy = new ExpressionInfoCollection();
                collectionCopy.AddRange(dataRegion.MapMember.Group.GroupExpressions);
                collectionCopy.Add(bindingExpression);

                Group.GroupExpressions.Add(new GroupExpressionDesigner(collectionCopy));
            }

            /// <summary>
            /// The group expression is kept while any binding pair still uses the same expression,
            /// so two pairs sharing a binding keep it until neither uses it. Only the first
            /// matching group expression designer is removed.
            /// </summary>
            private void RemoveGrouping(ExpressionInfo bindingExpression)
            {
                if (Group == null) return;

                var dataRegion = DataRegion;
                if (dataRegion?.MapMember?.Group == null) return;

                if (BindingFieldPairs.Count(x => x.BindingExpression == bindingExpression) > 0) return;

                var groupDesigner = Group.GroupExpressions.FirstOrDefault(x => x.GroupingExpression == bindingExpression);
                if (groupDesigner != null) Group.GroupExpressions.Remove(groupDesigner);
            }

            /// <summary>
            /// Removes the last published switch properties, then republishes them based on the
            /// current data set. With a data set, Filters and Group are shown, and
            /// BindingFieldPairs too unless the spatial source is a data region. Without one, all
            /// binding pairs are cleared and the collection is detached from its site.
            /// </summary>
            internal void PublishOptionalProperties()
            {
                foreach (var property in _switchProperties)
                {
                    RemoveProperty(property.Name);
                }

                var dataSetIsSet = !string.IsNullOrEmpty(DataSetName);
                if (dataSetIsSet)
                {
                    if (DataRegion != null)
                    {
                        // The cast requires the region's Filters to actually be a List<Filter>.
                        // Group is rebuilt on each call over the region's current grouping.
                        Filters = (List<Filter>)DataRegion.Filters;
                        Group = new GroupDesigner(DataRegion.MapMember.Group);
                    }

                    _switchProperties = new List<ShadowProperty>
                    {
                        AddProperty(this, x => x.Filters, Categories.Data),
                        AddProperty(this, x => x.Group, Categories.Data)
                    };
                    if (_layerDesigner.SpatialData.Type != SpatialDataDesigner.SpatialDataSourceType.DataRegion)
                        _switchProperties.Add(AddProperty(this, x => x.BindingFieldPairs, Categories.Data));
                }
                else
                {
                    BindingFieldPairs.ClearWithNotify();
                    BindingFieldPairs.Site = null;
                }
            }

            /// <summary>
            /// Builds a three-step wizard with general, analytical data and filter pages, each
            /// attached to the layer designer and sharing one title.
            /// </summary>
            public IWizardNavigator CreateWizard()
            {
                var title = MapSmartPanel.MapLayerDataProperties;
                var group = new WizardGroup(null, null, Site);

                var page1 = new SmartPanel.LayerDataPages.GeneralPage(Site).Attach(_layerDesigner);
                group.AddStep(page1, title, MapSmartPanel.StepGeneral, MapSmartPanel.Layers_16);

                var page2 = new SmartPanel.LayerDataPages.AnalyticalPage(Site).Attach(_layerDesigner);
                group.AddStep(page2, title, MapSmartPanel.AnalyticalData, MapSmartPanel.LayerDataAnalyticalIcon);

                var page3 = new SmartPanel.LayerDataPages.FilterPage(Site).Attach(_layerDesigner);
                group.AddStep(page3, title, MapSmartPanel.StepFilters, CommonSmartPanel.Filters_16);

                return group;
            }

            private MapVectorLayer Layer => _layerDesigner.Component;

            internal MapDataRegion DataRegion => DataRegionDesigner?.Component;

            /// <summary>
            /// Resolved again on every access by comparing the evaluated layer region name with the
            /// names in the map's region collection. Null when the layer has no region name or
            /// nothing matches.
            /// </summary>
            internal DataRegionDesigner DataRegionDesigner =>
                string.IsNullOrEmpty(Layer.MapDataRegionName) ? null :
                _mapDataRegions.FirstOrDefault(x => x.Component.Name == EvaluateAsString(Layer.MapDataRegionName));

            /// <summary>
            /// Wraps a Grouping. Its name is edited directly on the grouping, while expressions and
            /// filters are hidden from the grid and edited through the two wizard pages.
            /// </summary>
            internal sealed class GroupDesigner : ItemDesignerBase, IWizardProvider
            {
                public readonly PropertyDescriptor NameProperty;
                private readonly Grouping _grouping;

                public GroupDesigner(Grouping grouping)
                {
                    _grouping = grouping;
                    NameProperty = this.AddProperty(_grouping, x => x.Name, new BrowsableAttribute(false));
                    Filters = _grouping.Filters;
                    GroupExpressions = new GroupExpressionCollection(_grouping);
                    this.AddProperty(this, x => x.GroupExpressions, new BrowsableAttribute(false));
                    this.AddProperty(this, x => x.Filters, new BrowsableAttribute(false));
                }

                public GroupExpressionCollection GroupExpressions { get; private set; }

                public IList<Filter> Filters { get; private set; }

                #region Wizard

                public IWizardNavigator CreateWizard()
                {
                    var mapSmartPanel = MapSmartPanel.GroupPagesTitle;
                    var group = new WizardGroup(null, null, Site);

                    var groupingPage1 = new SmartPanel.GroupingPages.GeneralPage(Site).Attach(this);
                    group.AddStep(groupingPage1, mapSmartPanel, MapSmartPanel.StepGeneral, MapSmartPanel.General_16);

                    var groupingPage2 = new SmartPanel.GroupingPages.FilterPage(Site).Attach(this);
                    group.AddStep(groupingPage2, mapSmartPanel, MapSmartPanel.StepFilters, CommonSmartPanel.Filters_16);

                    return group;
                }

                #endregion
            }

            /// <summary>
            /// Edits one entry of a group expression list. The designer stores no position of its
            /// own and finds its entry through its site's name.
            /// </summary>
            internal class GroupExpressionDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>
            {
                public PropertyDescriptor GroupingExpressionProperty { get; private set; }

                private readonly ExpressionInfoCollection _expressions;

                public GroupExpressionDesigner(ExpressionInfoCollection expressions)
                {
                    _expressions = expressions;
                    GroupingExpressionProperty = this.AddProperty(this, x => x.GroupingExpression);
                }

                /// <summary>
                /// The index is the number after the last '.' in the site name: a name ending in
                /// ".2" gives 2. With no site or no dot it returns -1, and a non-numeric suffix
                /// makes int.Parse throw.
                /// </summary>
                private int Index
                {
                    get
                    {
                        if (Site == null)
                            return -1;
                        var index = Site.Name.LastIndexOf('.');
                        if (index < 0) return -1;
                        return int.Parse(Site.Name.Substring(index + 1));
                    }
                }

                #region Properties

                [Browsable(false)]
                public ExpressionInfo Component
                {
                    // An index outside the list yields a fresh empty expression rather than
                    // throwing, so an unsited designer reads as empty.
                    get
                    {
                        var index = Index;
                        if (index < 0 || index >= _expressions.Count)
                            return ExpressionInfo.FromString(string.Empty);

                        return _expressions[index];
                    }
                }

                [GrapeCity.QuaveRen.Rdl.ExpressionBaseType(typeof(string))]
                public ExpressionInfo GroupingExpression
                {
                    get => Component;
                    // Writes straight into the shared expression list at the site's index. Throws
                    // when there is no usable index; an index past the end is left to the list's
                    // own indexer.
                    set
                    {
                        var index = Index;
                        if (index < 0)
                            throw new InvalidOperationException();
                        _expressions[index] = value;
                    }
                }

                #endregion
            }

            /// <summary>
            /// Design collection over a grouping's GroupExpressions. New items start as empty
            /// expressions, and every designer it creates shares the grouping's own list, so edits
            /// go into the grouping directly.
            /// </summary>
            internal sealed class GroupExpressionCollection : DesignCollection<ExpressionInfo, GroupExpressionDesigner>
            {
                private readonly Grouping _grouping;

                internal GroupExpressionCollection(Grouping grouping)
                {
                    _grouping = grouping;
                    Initialize(_grouping.GroupExpressions);
                }

                protected override ExpressionInfo CreateItem(Type type)
                {
                    return ExpressionInfo.FromString(string.Empty);
                }

                public override GroupExpressionDesigner CreateDesigner(ExpressionInfo item)
                {
                    return new GroupExpressionDesigner(_grouping.GroupExpressions);
                }
            }
        }

        /// <summary>
        /// Pairs a spatial field of the layer (FieldName, with choices from
        /// SpatialFieldListTypeConverter) with an analytical expression (BindingExpression, with
        /// choices from AnalyticalFieldListTypeConverter). Both are stored directly on the wrapped
        /// MapBindingFieldPair.
        /// </summary>
        internal class MapBindingFieldPairDesigner : ItemDesignerBase, IItemDesigner<MapBindingFieldPair>, IServiceProvider
        {
            private readonly VectorLayerDesigner _layerDesigner;

            public MapBindingFieldPairDesigner(MapBindingFieldPair definition, VectorLayerDesigner layerDesigner)
            {
                _layerDesigner = layerDesigner;
                Component = definition;
                this.AddProperty(this, x => x.Name, new BrowsableAttribute(false));
                FieldNameProperty = this.AddProperty(this, x => x.FieldName,
                    Categories.Data, new TypeConverterAttribute(typeof(SpatialFieldListTypeConverter)));
                BindingExpressionProperty = this.AddProperty(this, x => x.BindingExpression,
                    Categories.Data, new TypeConverterAttribute(typeof(AnalyticalFieldListTypeConverter)));
            }

            public PropertyDescriptor FieldNameProperty { get; private set; }

            public PropertyDescriptor BindingExpressionProperty { get; private set; }

            #region Properties

            /// <summary>
            /// The display name embeds the evaluated field name, so a pair on field NAME shows as
            /// "BindingFieldPair(NAME)".
            /// </summary>
            [Browsable(false)]
            public string Name => $"BindingFieldPair({EvaluateAsString(FieldName)})";

            [GrapeCity.QuaveRen.Rdl.ExpressionBaseType(typeof(string))]
            public ExpressionInfo FieldName
            {
                get => Component.FieldName;
                set => Component.FieldName = value;
            }

            [GrapeCity.QuaveRen.Rdl.ExpressionBaseType(typeof(string))]
            public ExpressionInfo BindingExpression
            {
                get => Component.BindingExpression;
                set => Component.BindingExpression = value;
            }

            [Browsable(false)]
            public MapBindingFieldPair Component { get; private set; }

            #endregion

            /// <summary>
            /// Gives the field-list converters access to the layer's spatial data by answering
            /// IMapSpatialDataProvider with a provider over the owning layer designer.
            /// </summary>
            public object GetService(Type serviceType)
            {
                if (serviceType != typeof(IMapSpatialDataProvider)) return null;
                return new SpatialDataProvider(_layerDesigner);
            }
        }

        /// <summary>
        /// Design collection over the layer's MapBindingFieldPairs. New pairs are pre-filled with
        /// the first spatial field and the first analytical field the resolver reports, when there
        /// are any.
        /// </summary>
        internal sealed class MapBindingFieldPairCollection : DesignCollection<MapBindingFieldPair, MapBindingFieldPairDesigner>
        {
            private VectorLayerDesigner _layerDesigner;

            public static MapBindingFieldPairCollection New(VectorLayerDesigner layerDesigner)
            {
                var result = new MapBindingFieldPairCollection { _layerDesigner = layerDesigner };
                result.Initialize(layerDesigner.Component.MapBindingFieldPairs);
                return result;
            }

            protected override MapBindingFieldPair CreateItem(Type type)
            {
                var item = base.CreateItem(type);

                var spatialFields = MapFieldsResolver.GetMapLayerFields(_layerDesigner, LayerFieldType.Spatial, null);
                if (spatialFields != null && spatialFields.Count > 0)
                    item.FieldName = spatialFields[0];

                var analyticalFields = MapFieldsResolver.GetMapLayerFields(_layerDesigner, LayerFieldType.Analytical, null);
                if (analyticalFields != null && analyticalFields.Count > 0)
                    item.BindingExpression = analyticalFields[0];

                return item;
            }

            public override MapBindingFieldPairDesigner CreateDesigner(MapBindingFieldPair item)
            {
                return new MapBindingFieldPairDesigner(item, _layerDesigner)
                {
                    Site = new ItemSite(() => Site, null, string.Empty)
                };
            }
        }

        /// <summary>
        /// Intermediate result of the Retrieve methods: the field definitions to put on the layer
        /// and the shapes with their field values. EmbedSpatialData applies it.
        /// </summary>
        private class EmbeddedDataInfo
        {
            public IEnumerable<MapFieldDefinition> FieldDefinitions { get; set; }

            public IEnumerable<EmbeddedShapeInfo> Elements { get; set; }
        }

        /// <summary>
        /// One retrieved shape and its field values, before EmbedElement converts it into a
        /// layer-specific spatial element.
        /// </summary>
        internal class EmbeddedShapeInfo
        {
            public GeoShape Shape { get; set; }

            public IEnumerable<MapField> Fields { get; set; }
        }

        /// <summary>
        /// Base for the per-geometry spatial designers. It edits which source the layer's spatial
        /// data comes from and shows only the properties relevant to the chosen type. When the
        /// layer leaves Embedded, it keeps the embedded elements and field definitions so they can
        /// be restored on return.
        /// </summary>
        internal abstract class SpatialDataDesigner : ItemDesignerBase
        {
            private readonly MapVectorLayer _layer;
            private readonly MapShapefile _shapefileSpatialData;
            private readonly MapSpatialDataSet _dataSetSpatialData;
            private readonly MapSpatialDataRegion _dataRegionSpatialData;
            /// <summary>
            /// Stashed embedded elements and field definitions. They are filled when the type
            /// changes away from Embedded and read back when it returns.
            /// </summary>
            private List<MapSpatialElement> _embeddedElements;
            private List<MapFieldDefinition> _fieldDefinitions;

            public ShadowProperty ShapeFileSourceProperty { get; private set; }

            public ShadowProperty ShapeFileFieldNamesProperty { get; private set; }

            public ShadowProperty DataRegionVectorDataProperty { get; private set; }

            public ShadowProperty DataSetNameProperty { get; private set; }

            public ShadowProperty DataSetSpatialFieldProperty { get; private set; }

            public ShadowProperty DataSetFieldNamesProperty { get; private set; }

            public ShadowProperty EmbeddedFieldDefinitionsProperty { get; private set; }

            public ShadowProperty TypeProperty { get; private set; }

            protected VectorLayerDesigner LayerDesigner { get; private set; }

            protected SpatialDataDesigner(VectorLayerDesigner layer)
            {
                LayerDesigner = layer;

                _layer = layer.Component;
                // One source object of each kind exists for the designer's whole lifetime.
                // Whichever kind the layer already has is reused and the others start new, so
                // switching Type back and forth keeps the values edited on each.
                _shapefileSpatialData = _layer.MapSpatialData as MapShapefile ?? new MapShapefile();
                _dataSetSpatialData = _layer.MapSpatialData as MapSpatialDataSet ?? new MapSpatialDataSet();
                _dataRegionSpatialData = _layer.MapSpatialData as MapSpatialDataRegion ?? new MapSpatialDataRegion();

                TypeProperty = AddProperty(this, x => x.Type,
                    Categories.Data,
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_Type_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_Type_Description)));

                // Same value as the property's DefaultValue attribute, so the grid does not show
                // it as modified.
                DesignerMaxRowCount = 1000;
                AddProperty(this, x => x.DesignerMaxRowCount, 
                    Categories.Data,
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_DesignerMaxRowCount_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_DesignerMaxRowCount_Description)));

                ShapeFileSourceProperty = AddProperty(this, x => x.ShapefileSource,
                    Categories.Data,
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_Source_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_Source_Description)));

                // Building the shapefile field names reads the DBF file beside the current
                // shapefile. A DBF that cannot be decoded throws out of this constructor.
                ShapeFileFieldNames = FieldNamesCollection.New(this, _shapefileSpatialData);
                ShapeFileFieldNamesProperty = AddProperty(this, x => x.ShapeFileFieldNames,
                    Categories.Data,
                    new EditorAttribute(typeof(FieldNamesCollection.EsriFieldEditor), typeof(UITypeEditor)),
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_FieldNames_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_FieldNames_Description)));

                DataSetNameProperty = AddProperty(this, x => x.DataSetName,
                    Categories.Data,
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_DataSetName_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_DataSetName_Description)));

                DataSetSpatialFieldProperty = AddProperty(this, x => x.DataSetSpatialField,
                    Categories.Data,
                    new EditorAttribute(typeof(SpatialFieldUITypeEditor), typeof(UITypeEditor)),
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.MapSpatialDataSet_SpatialField_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.MapSpatialDataSet_SpatialField_Description)),
                    new TypeConverterAttribute(typeof(SpatialFieldListTypeConverter)));

                DataSetFieldNames = FieldNamesCollection.New(this, _dataSetSpatialData);
                DataSetFieldNamesProperty = AddProperty(this, x => x.DataSetFieldNames,
                    Categories.Data,
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_FieldNames_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_FieldNames_Description)));

                DataRegionVectorDataProperty = AddProperty(_dataRegionSpatialData, x => x.VectorData,
                    Categories.Data,
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.MapSpatialDataRegion_VectorData_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.MapSpatialDataRegion_VectorData_Description)));

                FieldDefinitions = MapFieldDefinitionCollection.New(layer);
                EmbeddedFieldDefinitionsProperty = AddProperty(this, x => x.FieldDefinitions,
                    Categories.Data,
                    new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_FieldDefinitions_DisplayName)),
                    new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.SpatialDataDesigner_FieldDefinitions_Description)));

                // This virtual call runs the subclass override before the subclass constructor
                // body has run. That is why the overrides null-check their own property fields.
                UpdateOptionalPropertiesVisibility();
            }

            #region General (User) Properties

            [DefaultValue(SpatialDataSourceType.Embedded)]
            [RefreshProperties(RefreshProperties.All)]
            public SpatialDataSourceType Type
            {
                // The type is derived from the runtime type of the layer's spatial data each time.
                // No spatial data, or an unrecognized kind, counts as Embedded.
                get
                {
                    if (_layer.MapSpatialData is MapShapefile) return SpatialDataSourceType.File;
                    if (_layer.MapSpatialData is MapSpatialDataSet) return SpatialDataSourceType.DataSet;
                    if (_layer.MapSpatialData is MapSpatialDataRegion) return SpatialDataSourceType.DataRegion;
                    return SpatialDataSourceType.Embedded;
                }
                set
                {
                    SetDataSource(value);
                }
            }

            [DefaultValue(1000)]
            public int DesignerMaxRowCount { get; set; }

            #endregion

            #region Embedded Field Designers

            public MapFieldDefinitionCollection FieldDefinitions { get; private set; }

            #endregion

            #region ShapeFile Field Designers

            public FieldNamesCollection ShapeFileFieldNames { get; private set; }

            [RefreshProperties(RefreshProperties.All)]
            [GrapeCity.QuaveRen.Rdl.ExpressionBaseType(typeof(string))]
            public ExpressionInfo ShapefileSource
            {
                get => _shapefileSpatialData.Source;
                // A new source reloads the field names, replacing MapFieldNames with every field
                // of the new shapefile's DBF file.
                set
                {
                    _shapefileSpatialData.Source = value;
                    ShapeFileFieldNames = FieldNamesCollection.New(this, _shapefileSpatialData, true);
                }
            }

            #endregion

            #region DataSet Field Designers

            [TypeConverter(typeof(DataSetNameConverter))]
            [RefreshProperties(RefreshProperties.All)]
            public string DataSetName
            {
                get => EvaluateAsString(_dataSetSpatialData.DataSetName);
                // Stores the name as a string expression, then reloads the field names from the
                // matching report data set's fields, replacing earlier ones.
                set
                {
                    _dataSetSpatialData.DataSetName = ExpressionInfo.Parse(value, ExpressionResultType.String);
                    DataSetFieldNames = FieldNamesCollection.New(this, _dataSetSpatialData, true);
                }
            }

            [RefreshProperties(RefreshProperties.All)]
            public ExpressionInfo DataSetSpatialField
            {
                get => _dataSetSpatialData.SpatialField;
                set => _dataSetSpatialData.SpatialField = value;
            }

            public FieldNamesCollection DataSetFieldNames { get; private set; }

            #endregion

            #region Other Methods

            /// <summary>
            /// Attaches the matching source object, or null for Embedded. Moving from Embedded to
            /// another type stashes and clears the embedded elements and field definitions. Moving
            /// back restores them. A switch between two non-embedded types leaves the stash
            /// untouched.
            /// </summary>
            private void SetDataSource(SpatialDataSourceType dataSourceType)
            {
                var oldDataSourceType = Type;
                switch (dataSourceType)
                {
                    case SpatialDataSourceType.Embedded:
                        _layer.MapSpatialData = null;
                        break;
                    case SpatialDataSourceType.File:
                        _layer.MapSpatialData = _shapefileSpatialData;
                        break;
                    case SpatialDataSourceType.DataSet:
                        _layer.MapSpatialData = _dataSetSpatialData;
                        break;
                    case SpatialDataSourceType.DataRegion:
                        _layer.MapSpatialData = _dataRegionSpatialData;
                        break;
                }

                if (oldDataSourceType == SpatialDataSourceType.Embedded && dataSourceType != SpatialDataSourceType.Embedded)
                {
                    // store elements and clear collections
                    _embeddedElements = _layer.Elements.ToList();
                    if (_embeddedElements.Count != 0)
                    {
                        ClearEmbeddedElements();
                    }

                    _fieldDefinitions = _layer.MapFieldDefinitions.ToList();
                    if (_fieldDefinitions.Count != 0)
                    {
                        FieldDefinitions.Clear();
                    }
                }
                else if (oldDataSourceType != SpatialDataSourceType.Embedded && dataSourceType == SpatialDataSourceType.Embedded)
                {
                    if (_embeddedElements != null && _embeddedElements.Count != 0)
                    {
                        AddEmbeddedElements(_embeddedElements);
                    }

                    if (_fieldDefinitions != null && _fieldDefinitions.Count != 0)
                    {
                        FieldDefinitions.AddRangeWithNotify(_fieldDefinitions);
                    }
                }

                UpdateOptionalPropertiesVisibility();

                // BindingFieldPairs visibility depends on whether the source is a data region, so
                // the layer data properties are republished after every type change.
                if (this.LayerDesigner != null && this.LayerDesigner.LayerData != null)
                    this.LayerDesigner.LayerData.PublishOptionalProperties();
            }

            /// <summary>
            /// Each source type shows only its own property group. For example, File shows just the
            /// shapefile source and field names, and Embedded shows just the field definitions.
            /// </summary>
            protected virtual void UpdateOptionalPropertiesVisibility()
            {
                var embedded = Type == SpatialDataSourceType.Embedded;
                var shapefile = Type == SpatialDataSourceType.File;
                var dataSetProperty = Type == SpatialDataSourceType.DataSet;
                var dataRegionProperty = Type == SpatialDataSourceType.DataRegion;

                ShapeFileSourceProperty.SetVisibility(shapefile);
                ShapeFileFieldNamesProperty.SetVisibility(shapefile);
                DataSetNameProperty.SetVisibility(dataSetProperty);
                DataSetSpatialFieldProperty.SetVisibility(dataSetProperty);
                DataSetFieldNamesProperty.SetVisibility(dataSetProperty);
                DataRegionVectorDataProperty.SetVisibility(dataRegionProperty);
                EmbeddedFieldDefinitionsProperty.SetVisibility(embedded);
            }

            protected abstract MapSpatialElement EmbedElement(
                VectorLayerDesigner layer, GeoShape shape, IEnumerable<MapField> fields);

            public abstract void ClearEmbeddedElements();

            public abstract void AddEmbeddedElements(IEnumerable<MapSpatialElement> elements);

            /// <summary>
            /// Replaces all embedded elements with the converted shapes and drops any stash, since
            /// it is superseded.
            /// </summary>
            public void EmbedElements(IEnumerable<EmbeddedShapeInfo> elements)
            {
                _embeddedElements = null;

                ClearEmbeddedElements();

                // The projection is lazy, so EmbedElement runs while AddEmbeddedElements
                // enumerates, after the clear. Shapes that the subclass cannot convert come back
                // null and are filtered out.
                var embeddedElements =
                    elements.Select(e => EmbedElement(LayerDesigner, e.Shape, e.Fields)).Where(e => e != null);

                AddEmbeddedElements(embeddedElements);
            }

            #endregion

            /// <summary>
            /// Edits one entry of a field name list. When built with supported values, FieldName
            /// gets a converter that offers exactly those values as choices.
            /// </summary>
            internal class FieldNameDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>
            {
                private readonly List<ExpressionInfo> _supportedValues;

                public FieldNameDesigner(ExpressionInfo expression)
                {
                    Component = expression;
                    AddProperty(this, x => x.Name, new BrowsableAttribute(false));
                    AddProperty(this, x => x.FieldName, Categories.Data);
                }

                public FieldNameDesigner(ExpressionInfo expression, IEnumerable<ExpressionInfo> supportedValues)
                {
                    _supportedValues = new List<ExpressionInfo>(supportedValues);
                    Component = expression;
                    AddProperty(this, x => x.Name, new BrowsableAttribute(false));
                    AddProperty(this, x => x.FieldName, Categories.Data, new TypeConverterAttribute(typeof(FieldNameTypeConverter)));
                }

                #region Properties

                [Browsable(false)]
                public ExpressionInfo Component { get; private set; }

                [GrapeCity.QuaveRen.Rdl.ExpressionBaseType(typeof(string))]
                public ExpressionInfo FieldName
                {
                    get => Component;
                    set => Component = value;
                }

                [Browsable(false)]
                public string Name
                {
                    get
                    {
                        var fieldName = EvaluateAsString(FieldName);
                        // An empty name, or the literal two-quote text, is shown as the
                        // placeholder "MapFieldName".
                        return string.IsNullOrEmpty(fieldName) || fieldName == @"""""" ? "MapFieldName" : fieldName;
                    }
                }

                internal ICollection SupportedValues => _supportedValues.AsReadOnly();
                #endregion

                public sealed class FieldNameTypeConverter  : StringExpressionInfoConverter
                {
                    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
                    {
                        return true;
                    }

                    /// <summary>
                    /// Offers the designer's supported values as the choice list, or an empty
                    /// collection when the instance is not a FieldNameDesigner.
                    /// </summary>
                    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
                    {
                        var item = context.Instance as FieldNameDesigner;
                        if (item != null && item.SupportedValues != null)
                            return new StandardValuesCollection(item.SupportedValues);

                        return new StandardValuesCollection(null);
                    }

                    /// <summary>
                    /// A value is accepted only if it equals one of the offered standard values.
                    /// </summary>
                    public override bool IsValid(ITypeDescriptorContext context, object value)
                    {
                        var supportedValues = GetStandardValues(context);
                        if (supportedValues == null)
                            return base.IsValid(context, value);

                        return supportedValues.OfType<ExpressionInfo>().Contains((ExpressionInfo)value);
                    }
                }
            }

            /// <summary>
            /// Field name list for a shapefile or data set source. New fills the source's
            /// MapFieldNames when the list is empty or a reload is requested. For a shapefile it
            /// also keeps the DBF field names as the values offered in the editor.
            /// </summary>
            internal sealed class FieldNamesCollection : DesignCollection<ExpressionInfo, FieldNameDesigner>
            {
                private FieldNamesCollection() { }

                private IEnumerable<ExpressionInfo> SupportedValues { get; set; }

                public static FieldNamesCollection New(
                    ItemDesignerBase parentDesigner, MapSpatialData spatialData, bool reload = false)
                {
                    var result = new FieldNamesCollection();
                    var source = spatialData as MapShapefile;
                    if (source != null)
                    {
                        // The DBF field names are read whenever a shapefile collection is created,
                        // even when the existing MapFieldNames are kept.
                        var supportedValues = ReadShapefileFields(parentDesigner.EvaluateAsString(source.Source));
                        if (source.MapFieldNames.Count == 0 | reload)
                        {
                            source.MapFieldNames.Clear();
                            foreach (var item in supportedValues)
                            {
                                source.MapFieldNames.Add(item);
                            }
                        }
                        result.SupportedValues = supportedValues;
                        result.Initialize(source.MapFieldNames);
                    }
                    if (spatialData is MapSpatialDataSet dataSetSpatialData)
                    {
                        // The non-short-circuit | has the same effect here as ||, since both
                        // operands are plain booleans without side effects.
                        if (dataSetSpatialData.MapFieldNames.Count == 0 | reload)
                        {
                            dataSetSpatialData.MapFieldNames.Clear();
                            var dataSetName = parentDesigner.EvaluateAsString(dataSetSpatialData.DataSetName);
                            var spatialFieldName = parentDesigner.EvaluateAsString(dataSetSpatialData.SpatialField);
                            if (parentDesigner.Site != null)
                            {
                                var report = Utils.GetReportFromServiceProvider(parentDesigner.Site);
                                if (report != null)
                                {
                                    // Only the first report data set with the evaluated name is
                                    // used, and all of its fields become map field names. No site
                                    // or no report leaves the list empty.
                                    foreach (var dataSet in report.DataSets.Cast<IDataSet>()
                                        .Where(dataSet => dataSet.Name == dataSetName))
                                    {
                                        foreach (var field in dataSet.Fields)
                                        {
                                            dataSetSpatialData.MapFieldNames.Add(field.Name);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        result.Initialize(dataSetSpatialData.MapFieldNames);
                    }
                    return result;
                }

                /// <summary>
                /// Reads the field names from the DBF file that shares the shapefile's path. For
                /// example, "world.shp" becomes "world.dbf". A missing file or a non-".shp"
                /// extension (compared case-insensitively) is traced and gives an empty list.
                /// </summary>
                private static IList<ExpressionInfo> ReadShapefileFields(string source)
                {
                    var fieldList = new List<ExpressionInfo>();

                    if (string.IsNullOrEmpty(source)) return fieldList;
                    var ext = System.IO.Path.GetExtension(source.TrimEnd());
                    if (ext != null && (!System.IO.File.Exists(source) || ext.ToLowerInvariant() != @".shp"))
                    {
                        System.Diagnostics.Trace.TraceError(@"Esri shape file does not exist.");
                        return fieldList;
                    }

                    var dbfName = System.IO.Path.ChangeExtension(source, @"dbf");
                    if (!System.IO.File.Exists(dbfName))
                    {
                        System.Diagnostics.Trace.TraceError(@"Esri dbf file does not exist.");
                        return fieldList;
                    }
                    // Any decoding failure is traced and rethrown as a plain Exception carrying
                    // the localized read-error message.
                    try
                    {
                        using (var dbf = new DbfReader(dbfName))
                        {
                            fieldList.AddRange(dbf.Fields.Select(x => ExpressionInfo.FromString(x.Name)));
                        }
                    }
                    catch (Exception)
                    {
                        System.Diagnostics.Trace.TraceError(@"Unable to decode geo data.");
                        throw new Exception(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.ErrorReadingGeoDatasetDataMessage));
                    }
                    return fieldList;
                }

                #region Base class members

                /// <summary>
                /// A new entry added in the editor starts as the placeholder field name
                /// "MapFieldName".
                /// </summary>
                protected override ExpressionInfo CreateItem(Type type)
                {
                    return ExpressionInfo.FromString("MapFieldName");
                }

                /// <summary>
                /// Collections with supported values produce designers that show those values as a
                /// dropdown. Data set collections have none and produce free-text designers.
                /// </summary>
                public override FieldNameDesigner CreateDesigner(ExpressionInfo item)
                {
                    return SupportedValues == null
                        ? new FieldNameDesigner(item)
                        : new FieldNameDesigner(item, SupportedValues);
                }

                #endregion

                /// <summary>
                /// Collection editor for shapefile field names. When the dialog is confirmed, it
                /// keeps only entries whose field is supported and drops repeats.
                /// </summary>
                internal class EsriFieldEditor : CollectionTypeEditor
                {
                    private CollectionEditor.CollectionForm _form;

                    public EsriFieldEditor(Type type)
                        : base(type)
                    {
                    }

                    /// <summary>
                    /// The form is kept so SetItems can tell whether the user confirmed the dialog.
                    /// </summary>
                    protected override CollectionEditor.CollectionForm CreateCollectionForm()
                    {
                        return _form = base.CreateCollectionForm();
                    }

                    protected override object SetItems(object editValue, object[] value)
                    {
                        // Only an OK result filters the items. Any other call passes the items
                        // through unchanged.
                        if (_form?.DialogResult == DialogResult.OK)
                        {
                            return base.SetItems(
                                editValue, 
                                Filter(((FieldNamesCollection) editValue).SupportedValues, value));
                        }
                        return base.SetItems(editValue, value);
                    }

                    /// <summary>
                    /// Where runs lazily per item, so removing a matched value blocks later
                    /// duplicates. With supported {A, B} and items [A, C, A, B], the result is [A,
                    /// B].
                    /// </summary>
                    private static object[] Filter(IEnumerable<ExpressionInfo> domain, IEnumerable<object> values)
                    {
                        var availableValues = new HashSet<ExpressionInfo>(domain);
                        var result = new List<object>();
                        foreach (
                            var item in
                            values.OfType<FieldNameDesigner>()
                                .Where(value => availableValues.Contains(value.Component)))
                        {
                            availableValues.Remove(item.Component);
                            result.Add(item);
                        }

                        return result.ToArray();
                    }
                }
            }

            /// <summary>
            /// Offers the base expression editor's actions only when the spatial field is edited on
            /// a point layer's designer. Other layers get an empty action list.
            /// </summary>
            internal class SpatialFieldUITypeEditor : ExpressionInfoUITypeEditor
            {
                protected override IEnumerable<TypeEditorAction> GetActions(
                    ITypeDescriptorContext context, IServiceProvider provider)
                {
                    if (!(context.Instance is PointLayerSpatialDataDesigner))
                        return new List<TypeEditorAction>();

                    return base.GetActions(context, provider);
                }
            }

            /// <summary>
            /// Embedded keeps elements on the layer itself. File, DataSet and DataRegion attach a
            /// MapShapefile, MapSpatialDataSet or MapSpatialDataRegion as the layer's spatial data.
            /// </summary>
            internal enum SpatialDataSourceType
            {
                Embedded,
                File,
                DataSet,
                DataRegion
            }
        }

        #endregion
    }
}
