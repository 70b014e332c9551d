using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    // The type converters that the input cell types' properties name in their TypeConverter
    // attributes, written from those properties: text conversion for the property grid, and
    // InstanceDescriptors (the constructor and its arguments) for designer code.

    /// <summary>
    /// Expands an object in the property grid and writes it to designer code through the public
    /// constructor whose parameters are the given properties, in order.
    /// </summary>
    internal class InstanceDescriptorConverter : ExpandableObjectConverter
    {
        private readonly string[] _properties;

        protected InstanceDescriptorConverter(params string[] properties)
        {
            _properties = properties;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException(nameof(destinationType));
            if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                Type type = value.GetType();
                PropertyInfo[] properties = _properties.Select(p => type.GetProperty(p)).ToArray();
                if (properties.All(p => p != null))
                {
                    ConstructorInfo ctor = type.GetConstructor(properties.Select(p => p.PropertyType).ToArray());
                    if (ctor != null)
                        return new InstanceDescriptor(ctor, properties.Select(p => p.GetValue(value, null)).ToArray(), true);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal class HolidayConverter : InstanceDescriptorConverter
    {
        public HolidayConverter() : base("Name", "StartMonth", "StartDay", "EndMonth", "EndDay") { }
    }

    internal class ForceHolidayConverter : InstanceDescriptorConverter
    {
        public ForceHolidayConverter() : base("Name", "Start", "End") { }
    }

    internal class ForceWorkdayConverter : InstanceDescriptorConverter
    {
        public ForceWorkdayConverter() : base("Name", "Start", "End") { }
    }

    internal class DayOfWeekHolidayConverter : InstanceDescriptorConverter
    {
        public DayOfWeekHolidayConverter() : base("Name", "Month", "DayOfWeekInMonth", "DayOfWeek") { }
    }

    internal class ForceDayOfWeekHolidayConverter : InstanceDescriptorConverter
    {
        public ForceDayOfWeekHolidayConverter() : base("Name", "Year", "Month", "DayOfWeekInMonth", "DayOfWeek") { }
    }

    internal class ForceDayOfWeekWorkdayConverter : InstanceDescriptorConverter
    {
        public ForceDayOfWeekWorkdayConverter() : base("Name", "Year", "Month", "DayOfWeekInMonth", "DayOfWeek") { }
    }

    /// <summary>Expandable objects written to designer code by their parameterless constructor and properties.</summary>
    internal class SubItemValueConverter : ExpandableObjectConverter { }


    internal class PostalFieldsTypeConverter : ExpandableObjectConverter { }

    internal class NumberFieldsTypeConverter : ExpandableObjectConverter { }

    internal class ListSkinConverter : ExpandableObjectConverter { }



    /// <summary>A TimeSpan as text ("d.hh:mm:ss"), with an empty text for null.</summary>
    internal class TimeSpanExConverter : TimeSpanConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text && text.Trim().Length == 0)
                return null;
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>A date and time for the property grid.</summary>
    internal class DateTimeConverter : System.ComponentModel.DateTimeConverter { }

    /// <summary>A nullable date and time: an empty text is null.</summary>
    internal class NullableDateTimeConverter : System.ComponentModel.DateTimeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text && text.Trim().Length == 0)
                return null;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null && destinationType == typeof(string))
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>A date without its time, as the culture's short date.</summary>
    internal class DateConverter : System.ComponentModel.DateTimeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is DateTime date && destinationType == typeof(string))
                return date.ToString("d", culture ?? CultureInfo.CurrentCulture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>A nullable date without its time: an empty text is null.</summary>
    internal class NullableDateConverter : DateConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text && text.Trim().Length == 0)
                return null;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null && destinationType == typeof(string))
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>A nullable decimal: an empty text is null.</summary>
    internal class NullableDecimalConverter : DecimalConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text && text.Trim().Length == 0)
                return null;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null && destinationType == typeof(string))
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>A fraction (0.5) shown as a percentage ("50%").</summary>
    internal class PercentageFloatConverter : SingleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                text = text.Trim().TrimEnd('%').Trim();
                return float.Parse(text, NumberStyles.Float, culture ?? CultureInfo.CurrentCulture) / 100f;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is float f && destinationType == typeof(string))
                return (f * 100f).ToString(culture ?? CultureInfo.CurrentCulture) + "%";
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>The sign texts offered for a number's negative pattern: the culture's negative sign.</summary>
    internal class NumberFormatNegativePatternConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new[] { NumberFormatInfo.CurrentInfo.NegativeSign });
        }
    }

    /// <summary>The sign texts offered for a number's positive pattern: none, or the culture's positive sign.</summary>
    internal class NumberFormatPositivePatternConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new[] { string.Empty, NumberFormatInfo.CurrentInfo.PositiveSign });
        }
    }

    /// <summary>The system format strings offered for a display field: the standard date and number formats.</summary>
    internal class SystemFormatTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new[] { "d", "D", "t", "T", "f", "F", "g", "G" });
        }
    }

    /// <summary>The header formats offered for the drop-down calendar: the culture's year-month pattern and its long date.</summary>
    internal class HeaderFormatTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            DateTimeFormatInfo info = DateTimeFormatInfo.CurrentInfo;
            return new StandardValuesCollection(new[] { info.YearMonthPattern, info.LongDatePattern });
        }
    }

    /// <summary>Mask patterns offered in the property grid; there is no stock list, so the grid offers none.</summary>
    internal class MaskFormatPatternTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new string[0]);
        }
    }

    /// <summary>An image property that holds an Image or the path of one.</summary>
    internal class ImageObjectTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string path)
                return path.Length == 0 ? null : path;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                    return string.Empty;
                if (value is Image)
                    return "(" + value.GetType().Name + ")";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }



    /// <summary>Names the ImageList property that an image index property indexes into.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ImageListMemberInfoAttribute : Attribute
    {
        public ImageListMemberInfoAttribute()
            : this("ImageList")
        {
        }

        public ImageListMemberInfoAttribute(string imageListMember)
        {
            ImageListMember = imageListMember;
        }

        public string ImageListMember { get; }
    }
}

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using GrapeCity.Win.Spread.InputMan.CellType.Design;

    /// <summary>
    /// A year-month format as one text, the year format and the month format joined by the
    /// culture's list separator; to designer code through its (year, month) constructor.
    /// </summary>
    internal class YearMonthFormatConverter : InstanceDescriptorConverter
    {
        public YearMonthFormatConverter()
            : base("YearFormat", "MonthFormat")
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                text = text.Trim();
                if (text.Length == 0)
                    return null;
                string separator = (culture ?? CultureInfo.CurrentCulture).TextInfo.ListSeparator;
                int at = text.IndexOf(separator, StringComparison.Ordinal);
                if (at < 0)
                    return new YearMonthFormat(text, string.Empty);
                return new YearMonthFormat(text.Substring(0, at).Trim(), text.Substring(at + separator.Length).Trim());
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is YearMonthFormat format)
            {
                string separator = (culture ?? CultureInfo.CurrentCulture).TextInfo.ListSeparator;
                return format.YearFormat + separator + format.MonthFormat;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal class SideButtonConverter : ExpandableObjectConverter { }

    internal class InputBoxTypeConverter : ExpandableObjectConverter { }

    internal class GridConverter : ExpandableObjectConverter { }

    /// <summary>An encoding's code page shown by the encoding's name; the installed encodings are offered.</summary>
    internal class EncodingCodePageConverter : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Encoding.GetEncodings().Select(e => e.CodePage).Distinct().OrderBy(c => c).ToArray());
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string name && !int.TryParse(name, out _))
                return Encoding.GetEncoding(name.Trim()).CodePage;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is int codePage && destinationType == typeof(string))
                return Encoding.GetEncoding(codePage).WebName;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>An Encoding shown by its name.</summary>
    internal class EncodingConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string name)
                return name.Trim().Length == 0 ? null : Encoding.GetEncoding(name.Trim());
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value is Encoding encoding ? encoding.WebName : string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Encoding.GetEncodings().Select(e => e.GetEncoding()).ToArray());
        }
    }
}
