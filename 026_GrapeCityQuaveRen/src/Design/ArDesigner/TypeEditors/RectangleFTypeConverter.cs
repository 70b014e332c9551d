/*
 * Lets code serialization describe a RectangleF as a call to its four-float constructor,
 * RectangleF(x, y, width, height). All other conversions go to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    internal sealed class RectangleFTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                Type[] paramTypes = new Type[] { typeof(System.Single), typeof(System.Single), typeof(System.Single), typeof(System.Single) };
                ConstructorInfo ctorInfo = typeof(RectangleF).GetConstructor(paramTypes);

                // The value must be a RectangleF, or this unboxing cast throws.
                RectangleF ret = (RectangleF)value;
                return new InstanceDescriptor(ctorInfo, new object[] { ret.X, ret.Y, ret.Width, ret.Height });
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
