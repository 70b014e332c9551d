/*
 * Designer wrapper around a map tile layer that exposes its settings to the property grid and to a
 * smart-panel wizard. The constructor registers the property descriptors, picks the initial source
 * from whether the layer has tiles, and creates a ConfigurableTileProvidersManager from the
 * configuration service. Changing Provider drops the cached tile provider, reloads the provider's
 * style list and resets the style. The TileStyle, UseSecureConnection and Provider setters write
 * through to the layer and then ask the MapDesigner to re-embed tiles. The visible property list
 * is filtered by visibility flags in the provider's settings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using MapTileLayerModel = GrapeCity.QuaveRen.PageReportModel.MapTile;
using MapTileLayer = GrapeCity.QuaveRen.PageReportModel.MapTileLayer;
using TileProviderInfo = GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders.TileProviderInfo;
using GrapeCity.QuaveRen.Configuration;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.TileLayerPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages;
using MapTileLayerStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapTileStyle;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    [Editor(typeof(SmartPanelComponentEditor), typeof(System.ComponentModel.ComponentEditor))]
    internal sealed class TileLayerDesigner : LayerDesigner
    {
        /// <summary>
        /// Tile provider created lazily for the current Provider value; it is cleared when Provider
        /// changes.
        /// </summary>
        private IMapTileProvider _provider;
        /// <summary>
        /// Backing field for Source; it is set once from the tile count and not derived again
        /// afterwards.
        /// </summary>
        private TileLayerSource _source;
        private readonly MapTileLayer _layer;
        private readonly ITileProvidersManager _tileProvidersManager;

        public override PropertyDescriptorCollection GetProperties()
        {
            return FilterPropertyCollection(base.GetProperties());
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return FilterPropertyCollection(base.GetProperties(attributes));
        }
        
        /// <summary>
        /// Hides UseSecureConnection or TileStyle when the provider settings
        /// "UseSecureConnection.IsVisible" or "Style.IsVisible" equal "false", ignoring case;
        /// "true" or a missing setting keeps the property.
        /// </summary>
        private PropertyDescriptorCollection FilterPropertyCollection(PropertyDescriptorCollection props)
        {
            // Until the constructor assigns the manager, the list is returned unfiltered.
            if(_tileProvidersManager == null)
            {
                return props;
            }
            var filteredProps = props.Cast<PropertyDescriptor>().ToArray();
            // If creating the provider or reading its settings throws, a warning is traced and the
            // unfiltered list is returned, so the grid still shows every property.
            try
            {
                var provider = EnsureTileProviderExists();
                if((bool.FalseString).Equals(provider.Settings.Get("UseSecureConnection.IsVisible"), StringComparison.InvariantCultureIgnoreCase))
                {
                    filteredProps = filteredProps.Where(p => p.Name != UseSecureConnectionProperty.Name).ToArray();
                }
                if((bool.FalseString).Equals(provider.Settings.Get("Style.IsVisible"), StringComparison.InvariantCultureIgnoreCase))
                {
                    // TypeProperty is the descriptor registered for TileStyle.
                    filteredProps = filteredProps.Where(p => p.Name != TypeProperty.Name).ToArray();
                }
            }
            catch(Exception exception)
            {
                Trace.TraceWarning(exception.Message);
                return props;
            }
            return new PropertyDescriptorCollection(filteredProps);
        }

        public TileLayerDesigner(MapDesigner mapDesigner, MapTileLayer layer)
            : base(layer)
        {
            if(layer == null)
            {
                throw new ArgumentNullException("layer");
            }
            if(mapDesigner == null)
            {
                throw new ArgumentNullException("mapDesigner");
            }
            _layer = layer;
            MapDesigner = mapDesigner;
            // A layer with at least one tile starts as Embedded, otherwise as TileServer. The
            // field is assigned directly, so the Source setter's embed or reset side effects do
            // not run during construction.
            _source = layer.MapTiles.Count > 0 ? TileLayerSource.Embedded : TileLayerSource.TileServer;
            Tiles = TileCollection.New(layer);
            SourceProperty = this.AddProperty(this, x => x.Source, Categories.Spatial);
            TilesProperty = this.AddProperty(this, x => x.Tiles, new BrowsableAttribute(false));
            TypeProperty = this.AddProperty(this, x => x.TileStyle, Categories.Spatial, new TypeConverterAttribute(typeof(StylesTypeConverter)));
            UseSecureConnectionProperty = this.AddProperty(this, x => x.UseSecureConnection, Categories.Spatial);
            ProviderProperty = this.AddProperty(this, x => x.Provider, new TypeConverterAttribute(typeof(TileProviderExpressionInfoConverter)));
            var configurationManager = GlobalServices.Instance.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
            _tileProvidersManager = new ConfigurableTileProvidersManager(configurationManager);
            // The handler is attached last, after every descriptor is registered and the manager
            // exists.
            ProviderProperty.AddValueChanged(this, OnProviderChanged);
        }

        private void OnProviderChanged(object sender, EventArgs eventArgs)
        {
            // The cache is cleared first so that EnsureTileProviderExists builds a provider for
            // the new Provider value instead of returning the old one.
            _provider = null;
            _provider = EnsureTileProviderExists();
            Styles = null;
            // Each TileStyle assignment re-embeds tiles; Road is the fallback when the provider
            // lists no styles.
            TileStyle = MapTileLayerStyle.Road.ToString();
            var stylesString = _provider.Settings.Get("Styles");
            if(!string.IsNullOrEmpty(stylesString))
            {
                // Styles are separated by semicolons and empty entries are dropped, so "A;;B;"
                // gives {A, B} and TileStyle becomes A.
                Styles = stylesString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // The length check covers a string of separators only: ";;" gives an empty array
                // and an empty TileStyle.
                TileStyle = Styles.Length > 0 ? Styles[0] : string.Empty;
            }
        }

        private IMapTileProvider EnsureTileProviderExists()
        {
            if(_provider != null)
            {
                return _provider;
            }
            // The provider is created from the Provider expression text with the Road style, then
            // cached until Provider changes.
            _provider = _tileProvidersManager.CreateTileProvider(Provider.ToString(), false, MapTileLayerStyle.Road, string.Empty);
            return _provider;
        }

        internal enum TileLayerSource
        {
            TileServer,
            Embedded
        }

        public string[] Styles { get; private set; }
        public PropertyDescriptor SourceProperty { get; private set; }
        public PropertyDescriptor TypeProperty { get; private set; }
        public PropertyDescriptor UseSecureConnectionProperty { get; private set; }
        public PropertyDescriptor TilesProperty { get; private set; }
        public PropertyDescriptor ProviderProperty { get; private set; }
        
        public TileCollection Tiles { get; set; }
        [DefaultValue(TileLayerSource.TileServer)]
        public TileLayerSource Source
        {
            get { return _source; }
            set
            {
                // The value is stored first. Embedded asks the MapDesigner to embed tiles, any
                // other value resets the embedded tiles, and assigning the same value again
                // repeats the work.
                _source = value;
                if(value == TileLayerSource.Embedded)
                {
                    MapDesigner.EmbedTiles(this);
                }
                else
                {
                    MapDesigner.ResetEmbededTiles(this);
                }
            }
        }

        [DefaultValue(typeof(ExpressionInfo), "Road")]
        public ExpressionInfo TileStyle
        {
            get { return _layer.TileStyle; }
            set
            {
                // Writes through to the layer model, then re-embeds so that embedded tiles match
                // the new style.
                _layer.TileStyle = value;
                MapDesigner.ReembedTiles(this);
            }
        }

        [DefaultValue(typeof(ExpressionInfo), "False")]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo UseSecureConnection
        {
            get { return _layer.UseSecureConnection; }
            set
            {
                _layer.UseSecureConnection = value;
                MapDesigner.ReembedTiles(this);
            }
        }

        [DefaultValue(typeof(ExpressionInfo), "Bing")]
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Provider
        {
            get { return _layer.Provider; }
            set
            {
                // Re-embedding happens here; the provider cache and style list are refreshed
                // separately by OnProviderChanged through the descriptor's value-changed event.
                _layer.Provider = value;
                MapDesigner.ReembedTiles(this);
            }
        }

        /// <summary>
        /// Set once in the constructor; the property setters depend on it being non-null.
        /// </summary>
        private MapDesigner MapDesigner { get; set; }

        /// <summary>
        /// Builds a two-step wizard, General and then Visibility, with both pages attached to this
        /// designer.
        /// </summary>
        public override IWizardNavigator CreateWizard()
        {
            var caption = MapSmartPanel.TileLayerPagesTitle;
            WizardGroup group = new WizardGroup(null, null, Site);
            var generalPage = new GeneralPage(Site).Attach(this);
            group.AddStep(generalPage, caption, MapSmartPanel.StepGeneral, MapSmartPanel.General_16);
            var visibilityPage = new VisibilityPage(Site).Attach(this);
            group.AddStep(visibilityPage, caption, MapSmartPanel.StepVisibility, MapSmartPanel.Visibility_16);
            return group;
        }

        /// <summary>
        /// Design-time collection over the layer's MapTiles, with one TileDesigner per tile.
        /// </summary>
        internal sealed class TileCollection : DesignCollection<MapTileLayerModel,TileDesigner>
        {
            private TileCollection(MapTileLayer tileLayer)
            {
                Layer = tileLayer;
            }

            /// <summary>
            /// Uses a factory so that Initialize runs on a fully constructed collection, loading
            /// the layer's current tiles.
            /// </summary>
            public static TileCollection New(MapTileLayer layer)
            {
                var c = new TileCollection(layer);
                c.Initialize(layer.MapTiles);
                return c;
            }

            private MapTileLayer Layer { get; set; }

            public override TileDesigner CreateDesigner(MapTileLayerModel item)
            {
                return new TileDesigner(item);
            }

        }

        /// <summary>
        /// Exposes a tile's Name, TileData and MIMEType as property descriptors bound to the tile
        /// model itself.
        /// </summary>
        internal sealed class TileDesigner : ItemDesignerBase, IItemDesigner<MapTileLayerModel>
        {

            public TileDesigner(MapTileLayerModel tile)
            {
                if (tile == null)
                {
                    throw new ArgumentNullException("tile");
                }
                Component = tile;
                Name = this.AddProperty(tile, x => x.Name);                
                TileData = this.AddProperty(tile, x => x.TileData);
                MIMEType = this.AddProperty(tile,x=>x.MIMEType);
            }

            public PropertyDescriptor Name { get; private set; }
            public PropertyDescriptor TileData { get; private set; }
            public PropertyDescriptor MIMEType { get; private set; }

            [Browsable(false)]
            public MapTileLayerModel Component { get; private set; }

        }


        /// <summary>
        /// Offers the provider's parsed Styles when there are any, otherwise every name of the
        /// MapTileStyle enum.
        /// </summary>
        internal sealed class StylesTypeConverter : StringExpressionInfoConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // An instance that is not a TileLayerDesigner, or a designer with no styles, falls
                // back to the enum names.
                var designer = context.Instance as TileLayerDesigner;
                if(designer?.Styles != null && designer.Styles.Length > 0)
                {
                    return new StandardValuesCollection(designer.Styles);
                }
                return new StandardValuesCollection(Enum.GetNames(typeof(MapTileLayer.MapTileStyle)));
            }
        }
    }
}
