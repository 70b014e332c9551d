/*
 * Exposes map layers to the designer. LayerDesigner registers a layer's transparency, zoom range,
 * visibility and name as categorized property descriptors. LayerCollection handles four layer
 * types. It seeds itself from the map's layers and builds each new layer by applying the map
 * designer's default styles. It then names the layer with a type prefix and the first unused
 * number, and pairs each layer with its type-specific designer subclass.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    /// <summary>
    /// Concrete subclasses exist per layer type and must supply CreateWizard.
    /// </summary>
    internal abstract class LayerDesigner : ItemDesignerBase, IItemDesigner<MapLayer>, IWizardProvider
    {
        public abstract IWizardNavigator CreateWizard();

        /// <summary>
        /// Component is set before the descriptors are built. Each descriptor binds one layer
        /// member to a property-grid category.
        /// </summary>
        protected LayerDesigner(MapLayer layer)
        {
            Component = layer;
            TransparencyProperty = AddProperty(layer, l => l.Transparency, Categories.Appearance);
            MaximumZoomProperty = AddProperty(layer, l => l.MaximumZoom, Categories.Behavior);
            MinimumZoomProperty = AddProperty(layer, l => l.MinimumZoom, Categories.Behavior);
            VisibilityProperty = AddProperty(layer, l => l.VisibilityMode, Categories.Behavior);
            LayerNameProperty = AddProperty(layer, l => l.Name, Categories.General);
        }

        public PropertyDescriptor TransparencyProperty { get; private set; }
        public PropertyDescriptor MaximumZoomProperty { get; private set; }
        public PropertyDescriptor MinimumZoomProperty { get; private set; }
        public PropertyDescriptor VisibilityProperty { get; private set; }
        public PropertyDescriptor LayerNameProperty { get; private set; }

        /// <summary>
        /// Hides the base Component with a MapLayer-typed one and keeps it out of property
        /// browsing.
        /// </summary>
        [Browsable(false)]
        new public MapLayer Component { get; private set; }
    }

    internal sealed class LayerCollection : DesignCollection<MapLayer, LayerDesigner>
    {
        private LayerCollection(PageReportModel.Map map, MapDesigner mapDesigner)
        {
            Map = map;
            MapDesigner = mapDesigner;
        }

        public static LayerCollection New(PageReportModel.Map map, MapDesigner mapDesigner, ISite site)
        {
            var layerCollection = new LayerCollection(map, mapDesigner) {Site = site};
            layerCollection.Initialize(map.MapLayers);
            return layerCollection;
        }

        private PageReportModel.Map Map { get; set; }
        private MapDesigner MapDesigner { get; set; }

        protected override MapLayer CreateItem(Type type)
        {
            var layer = base.CreateItem(type);
            // Default styles are applied before the name is chosen, so the loop below decides the
            // final Name.
            MapDesigner.DefaultStyles.Apply(layer);
            var prefix = GetPrefix(type);
            var index = 1;
            string name;
            // Numbering starts at 1 for each prefix and fills gaps. With PointLayer1 and
            // PointLayer3 present, a new point layer becomes PointLayer2. Layers of other types
            // never block the name, because their prefixes differ.
            do
            {
                name = prefix + index++;
            }
            while (Map.MapLayers.Any(x => x.Name.Equals(name)));
            layer.Name = name;
            return layer;
        }

        /// <summary>
        /// Any type outside the four known ones falls back to its own CLR type name as the prefix.
        /// </summary>
        private static string GetPrefix(Type type)
        {
            if (type == typeof(MapPointLayer))
                return "PointLayer";
            if (type == typeof(MapLineLayer))
                return "LineLayer";
            if (type == typeof(MapPolygonLayer))
                return "PolygonLayer";
            if (type == typeof(MapTileLayer))
                return "TileLayer";
            return type.Name;
        }

        /// <summary>
        /// Exact layer type decides the designer. The tile designer receives the MapDesigner, while
        /// the others receive the Map. Items matching none of the four types yield null.
        /// </summary>
        public override LayerDesigner CreateDesigner(MapLayer item)
        {
            if (item is MapPointLayer pointLayer)
            {
                return new PointLayerDesigner(pointLayer, Map);
            }
            if (item is MapLineLayer lineLayer)
            {
                return new LineLayerDesigner(lineLayer, Map);
            }
            if (item is MapPolygonLayer polygonLayer)
            {
                return new PolygonLayerDesigner(polygonLayer, Map);
            }
            if (item is MapTileLayer tileLayer)
            {
                return new TileLayerDesigner(MapDesigner, tileLayer);
            }

            return null;
        }

        /// <summary>
        /// A fresh array is returned on each read. It lists the four layer types that CreateItem,
        /// GetPrefix and CreateDesigner recognize.
        /// </summary>
        public override Type[] ItemTypes
        {
            get
            {
                return new Type[] { typeof(MapPolygonLayer), typeof(MapLineLayer), typeof(MapPointLayer), typeof(MapTileLayer) };
            }
        }
    }
}
