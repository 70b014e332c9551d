/*
 * Supplies the dropdown lists of map layer field names that the designer's property editing
 * offers. The abstract base keeps a LayerFieldType and an optional formatter for spatial field
 * names, and passes both to MapFieldsResolver.GetMapLayerFields whenever standard values are
 * requested. Each of the four subclasses fixes one field type. Only the combined converter
 * supplies a formatter.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal abstract class MapFieldListStringExpressionInfoConverter : Tools.StringExpressionInfoConverter
    {
        private readonly LayerFieldType _layerFieldType;
        /// <summary>
        /// Null when the one-argument constructor is used; it is passed to the resolver as it is.
        /// </summary>
        private readonly Func<string, string> _spatialFieldFormatter;

        protected MapFieldListStringExpressionInfoConverter(LayerFieldType layerFieldType)
            : this(layerFieldType, null)
        {
        }

        protected MapFieldListStringExpressionInfoConverter(LayerFieldType layerFieldType, Func<string, string> spatialFieldFormatter)
        {
            _layerFieldType = layerFieldType;
            _spatialFieldFormatter = spatialFieldFormatter;
        }

        /// <summary>
        /// The list is rebuilt on every call, so it follows the context's current layers.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(
                MapFieldsResolver.GetMapLayerFields(context, _layerFieldType, _spatialFieldFormatter));
        }

        /// <summary>
        /// Returning true makes the property grid offer the values as a dropdown.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    internal class CombinedFieldListTypeConverter : MapFieldListStringExpressionInfoConverter
    {
        public CombinedFieldListTypeConverter()
            : base(LayerFieldType.All, (spatialField) => "#" + spatialField)
        { }
    }

    internal class AnalyticalFieldListTypeConverter : MapFieldListStringExpressionInfoConverter
    {
        public AnalyticalFieldListTypeConverter()
            : base(LayerFieldType.Analytical)
        { }
    }

    internal class SpatialFieldListTypeConverter : MapFieldListStringExpressionInfoConverter
    {
        public SpatialFieldListTypeConverter()
            : base(LayerFieldType.Spatial)
        { }
    }

    internal class DatasetFieldListTypeConverter : MapFieldListStringExpressionInfoConverter
    {
        public DatasetFieldListTypeConverter()
            : base(LayerFieldType.Dataset)
        { }

        /// <summary>
        /// Any string, including an empty one, comes back unchanged instead of being parsed by the
        /// base converter. Other value types still go to the base.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                return value;
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
