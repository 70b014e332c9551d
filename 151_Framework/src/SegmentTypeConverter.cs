/*
 * Two type converters let a property grid show fixed dropdown lists of value objects and turn the
 * chosen text back into an object. Each builds fresh instances of its candidate classes, both for
 * the list and on every conversion, and matches text against each candidate's ToString result.
 * Because both derive from ExpandableObjectConverter, the chosen object's own properties can also
 * be expanded.
 */
using System;
using System.ComponentModel;
using System.Globalization;

#region Barcode

/// <summary>
/// Maps text to one of three StandardValue subclasses.
/// </summary>
internal class NgValueConverter : ExpandableObjectConverter
{
    public override Boolean GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        // Returning true publishes the list, but exclusivity is not overridden, so
        // GetStandardValuesExclusive keeps the base result.
        return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return new StandardValuesCollection(new StandardValue[]
        {
            new StandardValueFirst(),
            new StandardValueSecond(),
            new StandardValueThird(),
        });
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string)
        {
            string s = value as string;
            // Null or empty text clears the property instead of failing the lookup.
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            StandardValue[] services =
            {
                new StandardValueFirst(),
                new StandardValueSecond(),
                new StandardValueThird(),
            };
            // The comparison uses string ==, so it is ordinal and case-sensitive. The first
            // candidate whose ToString equals the text wins, and a new instance is returned each
            // time.
            for (int i = 0; i < services.Length; i++)
            {
                if (s == services[i].ToString())
                {
                    return services[i];
                }
            }
        }
        // Non-string input, or text that matches no candidate, reaches the base converter, which
        // throws NotSupportedException for a string it cannot convert.
        return base.ConvertFrom(context, culture, value);
    }
}

/// <summary>
/// Uses the same scheme as NgValueConverter, but for six StandardModeValue subclasses.
/// </summary>
internal class NhValueConverter : ExpandableObjectConverter
{
    public override Boolean GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return new StandardValuesCollection(new StandardModeValue[]
        {
            new ModeFirst(),
            new ModeSecond(),
            new ModeThird(),
            new ModeFourth(),
            new ModeFifth(),
            new ModeSixth(),
        });
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string)
        {
            string s = value as string;
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            // This list must stay in step with GetStandardValues, or entries picked from the
            // dropdown would fail to convert back.
            StandardModeValue[] services =
                {
                       new ModeFirst(),
                       new ModeSecond(),
                       new ModeThird(),
                       new ModeFourth(),
                       new ModeFifth(),
                new ModeSixth(),
                };
            for (int i = 0; i < services.Length; i++)
            {
                if (s == services[i].ToString())
                {
                    return services[i];
                }
            }
        }
        return base.ConvertFrom(context, culture, value);
    }
}
#endregion
