/*
 * Type converters for the map designer's property grid, mostly supplying drop-down lists of
 * standard values. The layer-name and legend-name lists are read from the map that is the primary
 * selection of the designer's ISelectionService. The field lists are delegated to
 * MapFieldsResolver with a field-type filter chosen by each subclass. The marker-image converter
 * evaluates the image's Source expression to pick an ImageSource. The tile-provider converter
 * translates between provider display names shown to the user and provider names stored as
 * expressions, using the ITileProvidersManager obtained from the designer host.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Extensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    using MapVectorLayer = GrapeCity.QuaveRen.PageReportModel.MapVectorLayer;
    /// <summary>
    /// Offers the names of the selected map's vector layers as standard values; only MapVectorLayer
    /// instances are listed.
    /// </summary>
    internal class MapVectorLayerListStringExpressionInfoConverter : StringExpressionInfoConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var component = GetComponent(context);
            // With no selection service, or a selection that is not a report component, an empty
            // list is returned rather than null, so the drop-down still opens.
            if (component == null)
            {
                return new StandardValuesCollection(new StringCollection());
            }
            return new StandardValuesCollection(MapVectorLayersResolver.GetMapLayerNames(component));
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The component comes from the designer's primary selection, not from context.Instance.
        /// </summary>
        private static IReportComponent GetComponent(ITypeDescriptorContext context)
        {
            var srv = Utils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
            if (srv == null)
            {
                return null;
            }
            return srv.PrimarySelection as IReportComponent;
        }


        private static class MapVectorLayersResolver
        {
            public static StringCollection GetMapLayerNames(object component)
            {
                var result = new StringCollection();
                // A selected component that is not a Map gives an empty collection.
                var viewModel = component as GrapeCity.QuaveRen.PageReportModel.Map;
                if (viewModel == null)
                {
                    return result;
                }
                // OfType both filters and casts, so layers of any other type are skipped.
                var areaLayers = viewModel.MapLayers.OfType<MapVectorLayer>();
                foreach (var areaLayer in areaLayers)
                {
                    // Names are added in layer order; empty or duplicate names are kept as they
                    // are.
                    result.Add(areaLayer.Name);
                }
                return result;
            }

        }
    }

    /// <summary>
    /// The LayerFieldType fixed by each subclass decides which fields MapFieldsResolver returns,
    /// and the optional formatter is passed along with it.
    /// </summary>
    internal abstract class MapFieldListStringExpressionInfoConverter : StringExpressionInfoConverter
    {
        private readonly LayerFieldType _layerFieldType;
        private readonly Func<string, string> _spatialFieldFormatter;

        /// <summary>
        /// A subclass that has no formatter passes null through to the full constructor.
        /// </summary>
        protected MapFieldListStringExpressionInfoConverter(LayerFieldType layerFieldType) : this(layerFieldType, null)
        {

        }

        protected MapFieldListStringExpressionInfoConverter(LayerFieldType layerFieldType, Func<string, string> spatialFieldFormatter)
        {
            _layerFieldType = layerFieldType;
            _spatialFieldFormatter = spatialFieldFormatter;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is rebuilt on every call rather than cached, so it follows changes to the
            // layers and datasets.
            return new StandardValuesCollection(MapFieldsResolver.GetMapLayerFields(context, _layerFieldType, _spatialFieldFormatter));
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    internal class CombinedFieldListTypeConverter : MapFieldListStringExpressionInfoConverter
    {
        /// <summary>
        /// The formatter prefixes spatial field names, so a spatial field "Geometry" becomes
        /// "#Geometry" in the combined list.
        /// </summary>
        public CombinedFieldListTypeConverter() : base(LayerFieldType.All, spatialField => "#" + spatialField) { }
    }

    internal class AnalyticalFieldListTypeConverter : MapFieldListStringExpressionInfoConverter
    {
        public AnalyticalFieldListTypeConverter() : base(LayerFieldType.Analytical) { }
    }

    internal class SpatialFieldListTypeConverter : MapFieldListStringExpressionInfoConverter
    {
        public SpatialFieldListTypeConverter() : base(LayerFieldType.Spatial) { }
    }

    internal class DatasetFieldListTypeConverter : MapFieldListStringExpressionInfoConverter
    {
        public DatasetFieldListTypeConverter() : base(LayerFieldType.Dataset) { }

        /// <summary>
        /// String input is returned unchanged instead of being converted to an ExpressionInfo; any
        /// other value goes through the base conversion.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string))
            {
                return base.ConvertFrom(context, culture, value);
            }
            return value;
        }
    }

    internal sealed class MarkerImageValueExpressionInfoConverter : ImageValueExpressionInfoConverterBase
    {
        protected override ImageSource? GetSource(ITypeDescriptorContext context)
        {
            // Without a context, or when no MapMarkerImage can be found, the designer default
            // source is used.
            if (context == null)
            {
                return DesignerDefaults.ImageSource;
            }
            var image = ResolveImage(context);
            if (image == null)
            {
                return DesignerDefaults.ImageSource;
            }

            // The image's Source is an expression, so it is evaluated to a string before it is
            // matched against the enum.
            var evaluator = new ExpressionEvaluator(context);
            var source = evaluator.EvaluateAsString(image.Source);
            // Enum.IsDefined is case-sensitive while Enum.Parse ignores case, so only exactly
            // cased names pass; a differently cased or unrecognised string falls back to the
            // default.
            if (Enum.IsDefined(typeof(ImageSource), source))
            {
                return (ImageSource)Enum.Parse(typeof(ImageSource), source, ignoreCase: true);
            }
            return DesignerDefaults.ImageSource;
        }

        /// <summary>
        /// The instance may be the marker image itself, or a custom type descriptor wrapping it; in
        /// the second case the owner of the property being edited is asked for.
        /// </summary>
        private static MapMarkerImage ResolveImage(ITypeDescriptorContext context)
        {
            var image = context.Instance as MapMarkerImage;
            if (image != null)
            {
                return image;
            }

            var customTypeDescriptor = context.Instance as ICustomTypeDescriptor;
            if (customTypeDescriptor != null)
            {
                // The property is looked up by the name of context.PropertyDescriptor.
                var prop = customTypeDescriptor.GetProperties()[context.PropertyDescriptor.Name];
                return customTypeDescriptor.GetPropertyOwner(prop) as MapMarkerImage;
            }

            return null;
        }
    }

    /// <summary>
    /// GetStandardValuesExclusive returns false, so the user may also type a legend name that is
    /// not in the list.
    /// </summary>
    internal sealed class LegendsNamesConverter : StringConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var component = GetComponent(context);
            var values = component == null ? new StringCollection() : GetMapLegendsNames(component);
            return new StandardValuesCollection(values);
        }

        private static IReportComponent GetComponent(ITypeDescriptorContext context)
        {
            var srv = Utils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
            if (srv == null)
            {
                return null;
            }
            return srv.PrimarySelection as IReportComponent;
        }

        public static StringCollection GetMapLegendsNames(object component)
        {
            var result = new StringCollection();
            var map = component as GrapeCity.QuaveRen.PageReportModel.Map;
            if (map == null)
            {
                return result;
            }
            // Names follow the map's legend order and include empty or duplicate names.
            foreach (var legend in map.MapLegends)
            { 
                result.Add(legend.Name);
            }
            return result;
        }
    }

    /// <summary>
    /// Shows tile providers by their display names while storing the provider Name as an
    /// expression.
    /// </summary>
    internal sealed class TileProviderExpressionInfoConverter : StringExpressionInfoConverter
    {
        /// <summary>
        /// Standard values are cached for the converter's lifetime, whereas _tileProviders is
        /// refilled on every GetTileProviders call.
        /// </summary>
        private StandardValuesCollection _standardValues;
        private TileProviderInfo[] _tileProviders;

        private TileProviderInfo[] GetTileProviders(ITypeDescriptorContext context)
        {
            var manager = (Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as
                IDesignerHost).GetService<ITileProvidersManager>();
            // When the host has no tile providers manager, an empty array is used, so lookups find
            // nothing and the list is empty.
            _tileProviders = manager != null ? manager.Providers.ToArray() : new TileProviderInfo[0];
            return _tileProviders;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var providerName = (string) value;
            // Display names are matched exactly and case-sensitively. A chosen display name is
            // stored as an expression of its provider's Name; text that matches no provider is
            // handled by the base conversion.
            var selectedProvider = GetTileProviders(context).FirstOrDefault(p => p.DisplayName == providerName);
            return selectedProvider != null ? ExpressionInfo.FromString(selectedProvider.Name) : base.ConvertFrom(context, culture, value);                                                        
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // This is the reverse mapping: the expression text is compared with provider Name, and
            // a match is shown by its DisplayName.
            if(destinationType == typeof(string) && value is ExpressionInfo)
            {
                var providerName = value.ToString();
                var selectedProvider = GetTileProviders(context).FirstOrDefault(p => p.Name == providerName);
                if(selectedProvider != null)
                {
                    return selectedProvider.DisplayName;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is built once, so providers added later are not offered by the same
            // converter instance.
            return _standardValues ??
                (_standardValues = new StandardValuesCollection(GetTileProviders(context).Select(p => p.DisplayName).ToArray()));
        }        
    }
}
