/*
 * Converts a PointF location to and from the text shown in a property grid, and lets the designer
 * expand it into separate X and Y entries. A string is parsed by Globals.ParseMeasurement into a
 * PointF; a PointF is formatted in inches, or in centimetres when the design units are metric. For
 * code serialization the point becomes an InstanceDescriptor for the PointF(float, float)
 * constructor. GetProperties supplies the X and Y descriptors, and CreateInstance rebuilds the
 * point from them after either one is edited.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    internal sealed class LocationTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            float x, y;
            // Any input that is not a string, or that ParseMeasurement rejects, falls through to
            // the base converter.
            if (value is String && Globals.ParseMeasurement((string)value, out x, out y, culture))
                return new PointF(x, y);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val, Type destinationType)
        {
            // The resource string is passed as the exception's parameter name.
            if (destinationType == null)
                throw new ArgumentNullException(CommonResources.UnitConverterArgumentError);

            if (destinationType == typeof(string) && val is PointF)
            {
                PointF pt = (PointF)val;
                if (culture == null)
                    culture = CultureInfo.CurrentCulture;
                // The list separator comes from the given culture, or from the current culture
                // when none is given, so an en-US grid shows "1, 2 in".
                string separator = culture.TextInfo.ListSeparator + " ";
                float x = pt.X;
                float y = pt.Y;
                // The stored coordinates are in inches, so metric display multiplies by 2.54. For
                // example, (1, 2) shows as "2.54, 5.08 cm", and the "0.###" pattern keeps at most
                // three decimals.
                if (Globals.DesignUnits == MeasurementUnits.Metric) {
                    return String.Format("{0:0.###}{2}{1:0.###} cm", x * 2.54f, y * 2.54f, separator);
                }
                return String.Format("{0:0.###}{2}{1:0.###} in", x, y, separator);
            }
            else if (destinationType == typeof(InstanceDescriptor) && val is PointF)
            {
                PointF pt = (PointF)val;
                var ci = typeof(PointF).GetConstructor(new Type[] { typeof(float), typeof(float) });
                // If the constructor lookup ever fails, the base converter handles the request.
                if (ci != null)
                    return new InstanceDescriptor(ci, new object[] { pt.X, pt.Y });
            }

            return base.ConvertTo(context, culture, val, destinationType);
        }


        /// <summary>
        /// Returning true makes the grid show the location as an expandable node backed by
        /// GetProperties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext aContext)
        {
            return true;
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {

            // After a child edit, the grid passes the current X and Y values here. Each entry must
            // be a boxed float, or the cast throws.
            return new PointF((float)propertyValues["X"], (float)propertyValues["Y"]);
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptor[] pds = new PropertyDescriptor[2];
            // Each coordinate uses FloatTypeConverter, so X and Y are edited through that
            // converter, not as raw floats.
            pds[0] = TypeDescriptor.CreateProperty(typeof(PointF), "X", typeof(float),
                new Attribute[]{
                            BrowsableAttribute.Yes,
                            new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
                            new DescriptionAttribute(CommonResources.DesignerXDesc),
                            new TypeConverterAttribute(typeof(FloatTypeConverter)),
                            Categories.Design
                });
            pds[1] = TypeDescriptor.CreateProperty(typeof(PointF), "Y", typeof(float),
                new Attribute[]{
                            BrowsableAttribute.Yes,
                            new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
                            new DescriptionAttribute(CommonResources.DesignerYDesc),
                            new TypeConverterAttribute(typeof(FloatTypeConverter)),
                            Categories.Design
                });
            var retVal = new PropertyDescriptorCollection(pds);
            // Sorting by this name list fixes the order to X, then Y.
            return retVal.Sort(new string[] { "X", "Y" });
        }

    }
}
