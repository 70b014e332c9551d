/*
 * Lets design-time serialization recreate a HolidayStyle through its (string, HolidayCollection,
 * SubStyle) constructor. Holidays are rebuilt through the HolidayCollection converter, and
 * SubStyle is cloned.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class HolidayStyleConverter : TypeConverter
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
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(InstanceDescriptor) && value is HolidayStyle)
            {
                HolidayStyle style = (HolidayStyle)value;
                System.Reflection.MemberInfo ctor = typeof(HolidayStyle).GetConstructor(new Type[] { typeof(string), typeof(HolidayCollection), typeof(SubStyle) });
                HolidayCollection holday = null;
                if (style.Holidays != null)
                {
                    // The collection's own converter yields an InstanceDescriptor. Invoking it
                    // builds a new HolidayCollection, which is passed in place of the original.
                    TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(HolidayCollection));
                    InstanceDescriptor desc = (InstanceDescriptor)typeConverter.ConvertTo(style.Holidays, typeof(InstanceDescriptor));
                    holday = (HolidayCollection)desc.Invoke();
                }
                if (ctor != null)
                {
                    // A null SubStyle is passed as null; otherwise a clone goes into the
                    // descriptor.
                    return new InstanceDescriptor(ctor, new object[] { style.Name, holday, style.SubStyle == null ? null : style.SubStyle.Clone() });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
