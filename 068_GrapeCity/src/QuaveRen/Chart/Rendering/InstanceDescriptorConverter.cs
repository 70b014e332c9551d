/*
 * Type converters that let designer code serialization recreate chart objects through their public
 * parameterless constructors. The abstract base answers any conversion to InstanceDescriptor with
 * TargetType's no-argument constructor and leaves every other conversion to TypeConverter, so most
 * subclasses only name a type. AxisScrollConverter and TitleConverter derive from
 * TxExpandableObjectConverter instead, so they stay expandable and their properties are wrapped
 * for change notification. TitleConverter and SeriesConverter also pass the property collection
 * and some property names to ConverterHelper.kng under a condition.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    internal abstract class InstanceDescriptorConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return new InstanceDescriptor(TargetType.GetConstructor(Type.EmptyTypes), null, false);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Subclasses must return a type with a public parameterless constructor, since
        /// GetConstructor with Type.EmptyTypes only finds such a constructor.
        /// </summary>
        internal abstract Type TargetType { get; }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    internal sealed class WallRangeConverter : InstanceDescriptorConverter
    {
        internal override Type TargetType
        {
            get { return typeof(WallRange); }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    internal sealed class LegendItemConverter : InstanceDescriptorConverter
    {
        internal override Type TargetType
        {
            get { return typeof(LegendItem); }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    internal sealed class AnnotationLineConverter : InstanceDescriptorConverter
    {
        internal override Type TargetType
        {
            get { return typeof(Annotations.AnnotationLine); }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    internal sealed class AxisScrollConverter : TxExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // String is reported as a supported target as well, so the grid asks this converter
            // for the display text.
            if (destinationType == typeof(InstanceDescriptor) ||
                destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The display text of an axis scroll is always empty, rather than whatever the base
            // conversion would produce.
            if (destinationType == typeof(string))
                return string.Empty;
            if (destinationType == typeof(InstanceDescriptor))
                return new InstanceDescriptor(typeof(AxisScroll).GetConstructor(Type.EmptyTypes), null, false);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    internal sealed class TitleConverter : TxExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return new InstanceDescriptor(typeof(Title).GetConstructor(Type.EmptyTypes), null, false);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Starts from the wrapped, change-notifying properties built by
        /// TxExpandableObjectConverter.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var properties = base.GetProperties(context, value, attributes);
            var graphItem = value as IGraphItem;
            if (graphItem != null)
            {
                // Only a title whose parent is a Legend has its three layout property names passed
                // to kng; other titles get the full collection.
                if (graphItem.Parent is Legend)
                {
                    return ConverterHelper.kng(properties,
                        "MinimumWidth",
                        "MinimumHeight",
                        "LocationFlags");
                }
            }
            return properties;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    internal sealed class SeriesConverter : InstanceDescriptorConverter
    {
        internal override Type TargetType
        {
            get { return typeof(Series); }
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var properties = base.GetProperties(context, value, attributes);
            // The Points name goes to kng only when the series reports that its points should not
            // be serialized.
            if (value is Series s && !s.ShouldSerializePoints())
                return ConverterHelper.kng(properties, "Points");
            return properties;
        }
    }
}
