/*
 * Collects the data-engine field expressions, data-region names and spatial datasets that a map's
 * layers and members need when a page report is turned into data definitions. Vector layers are
 * split by MapDataRegionName: layers without one (and all non-vector layers) give fields directly,
 * while layers with one are reported only by region name. Spatial datasets are paired with their
 * layer names, and their field lists are built from the dataset's fields plus its spatial field.
 * Map members become nested grouped lists, one level per member.
 */
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using System.Collections.Generic;
using System.Linq;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using Definitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    /// <summary>
    /// Report builder. The class is for internal use.
    /// </summary>
    public static partial class ReportBuilder
    {
        private static partial class Map
        {
            /// <summary>
            /// Non-vector layers contribute their visibility, zoom-range and transparency fields,
            /// and vector layers contribute LayerFields; vector layers with a region name are
            /// skipped here because GetDataRegionNames picks up exactly those.
            /// </summary>
            internal static IEnumerable<ExpressionInfo> GetCoordSystemMapFieldNames(IEnumerable<MapLayer> layers)
            {
                return layers
                    .Select(layer => new { layer, vectorLayer = layer as MapVectorLayer })
                    .Where(b => b.vectorLayer == null || string.IsNullOrEmpty(b.vectorLayer.MapDataRegionName))
                    .Select(b => b.layer)
                    .SelectMany(layer => layer is MapVectorLayer vecLayer
                        ? LayerFields(vecLayer)
                        : Fields(layer.VisibilityMode, layer.MinimumZoom, layer.MaximumZoom, layer.Transparency));
            }

            private static IEnumerable<ExpressionInfo> BorderSkinFields(MapBorderSkin t) => Concat(Fields(t.Style), Fields(t.MapBorderSkinType));

            internal static IEnumerable<string> GetDataRegionNames(IEnumerable<MapLayer> layers)
            {
                return layers
                    .OfType<MapVectorLayer>()
                    .Where(t => !string.IsNullOrEmpty(t.MapDataRegionName))
                    .Select(t => t.MapDataRegionName);
            }

            internal static IEnumerable<ExpressionInfo> GetShapFileFieldNames(MapShapefile shapefile)
            {
                return Fields(shapefile.MapFieldNames);
            }

            /// <summary>
            /// The `as` cast gives null for spatial data that is not a MapSpatialDataSet, so such
            /// layers are dropped; each result keeps the layer name beside its dataset.
            /// </summary>
            internal static IEnumerable<(string name, MapSpatialDataSet dataSet)> GetLayerSpatialData(IEnumerable<MapLayer> layers)
            {
                return layers
                    .OfType<MapVectorLayer>()
                    .Select(t => (t.Name, (t.MapSpatialData as MapSpatialDataSet)))
                    .Where(t => t.Item2 != null);
            }

            internal static ExpressionInfo[] GetSpatialDataFields(Context ctx, MapSpatialDataSet dataSet)
            {
                // A spatial field given as a plain name is wrapped as a field reference, so a name
                // Geo becomes "=Fields!Geo.Value"; an expression or a null field passes through
                // unchanged.
                var rawSpatialField = dataSet.SpatialField != null && dataSet.SpatialField.IsExpression == false
                    ? ExpressionInfo.FromString($"=Fields!{dataSet.SpatialField.Expression}.Value")
                    : dataSet.SpatialField;
                // With a null ctx the null-conditional call yields null for the dataset fields
                // instead of throwing.
                return Concat(ctx?.GetDataSetFields(dataSet.DataSetName), new[] { rawSpatialField }).Uniq();
            }

            internal static IEnumerable<ExpressionInfo> GetSpatialDataRegionFieldNames(MapSpatialDataRegion dataRegion)
            {
                return Fields(dataRegion.VectorData);
            }

            /// <summary>
            /// Recursion follows ChildMember: each member yields one List grouped by its Group,
            /// whose second Content nests the child's list, and a null member ends the chain with
            /// an empty sequence. The same fields array is reused at every level.
            /// </summary>
            internal static IEnumerable<Region> BuildMember(Context ctx, MapMember member, params ExpressionInfo[] fields)
            {
                if (member == null)
                    yield break;
                yield return new Definitions.List(string.Empty,
                    new Definitions.Content(fields, Enumerable.Empty<Region>()), null, Group(member.Group), null,
                    new Definitions.Content(fields, BuildMember(ctx, member.ChildMember, fields)), false);
            }
        }
    }
}
