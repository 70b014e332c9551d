using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    /// <summary>
    /// RectangleFTypeConverter is a TypeConverter class that converts <c cref="RectangleF">System.Drawing.RectangleF</c> to an InstanceDescriptor.
    /// </summary>
    internal sealed class RectangleFTypeConverter : TypeConverter
    {
        #region method: CanConvertTo
        /// <summary>
        /// Determines if this converter can convert an object to a different type.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the destination type.</param>
        /// <returns><c cref="bool">bool</c> true if the conversion is supported; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only InstanceDescriptor is added here. Every other destination, string included, is
            // left to the base converter.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        #endregion

        #region method: ConvertTo
        /// <summary>
        /// Converts the given object to another type.
        /// </summary>
        /// <param name="context"><c cref="ITypeDescriptorContext">System.ComponentModel.ITypeDescriptorContext</c> An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture"><c cref="System.Globalization.CultureInfo">System.Globalization.CultureInfo</c> The CultureInfo to use as the current culture.</param>
        /// <param name="value"><c cref="object">System.Object</c> The Object to convert.</param>
        /// <param name="destinationType"><c cref="Type">System.Type</c> The Type to convert the value to.</param>
        /// <returns><c cref="object">System.Object</c> The converted object.</returns>
        /// <remarks>
        /// <para>Converts the given object to another type. The most common types to convert
        /// are to and from a string object.  The default implementation will make a call
        /// to ToString on the object if the object is valid and if the destination
        /// type is string.  If this cannot convert to the  destination type, this will 
        /// throw a NotSupportedException.
        /// </para>
        /// </remarks>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // Selects the RectangleF(x, y, width, height) constructor that takes four floats.
                // The argument array below must follow this same order.
                Type[] types = new Type[] { typeof(float), typeof(float), typeof(float), typeof(float) };
                System.Reflection.ConstructorInfo member = typeof(RectangleF).GetConstructor(types);
                // Unboxing throws if value is null or is not a RectangleF.
                RectangleF rect = (RectangleF)value;
                // The two-argument InstanceDescriptor is complete, so the serializer writes only
                // the constructor call. For X 1, Y 2, Width 3 and Height 4 it emits new
                // RectangleF(1F, 2F, 3F, 4F).
                return new InstanceDescriptor(member, new object[] { rect.X, rect.Y, rect.Width, rect.Height });
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }
}
