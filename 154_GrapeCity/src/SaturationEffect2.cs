/*
 * Saturation picture effect built on ValueEffect, stored as the saturation element's sat
 * attribute. The integer is scaled by 100000 and exposed as a double through Enabled.
 */
using GrapeCity;
using System;
using System.Globalization;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class SaturationEffect2 : ValueEffect
{
    private protected override string XmlName => "saturation";
    private protected override string AttributeName => "sat";
    private protected override int DefaultValue => 100;
    private protected override int MaxValue => 400000;
    internal override int SortKey => 2;

    /// <summary>
    /// Converts between the stored integer and a ratio: 150000 reads as 1.5, and setting 1.5 stores
    /// 150000, rounding half away from zero.
    /// </summary>
    public double Enabled
    {
        get { return currentValue / 100000.0; }
        set { currentValue = (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero); }
    }

    internal override PictureEffectType EffectType => PictureEffectType.Saturation;

    internal override void SetValue(int index, object value)
    {
        // The index is ignored. The value must be a boxed double and is clamped with
        // MathHelper.Clamp to 0 to 4, which matches MaxValue 400000 at this scale.
        Enabled = MathHelper.Clamp(0, 4, (double)value);
    }

    internal override object GetValue(int index)
    {
        return Enabled;
    }

    internal override string GetValueName(int index)
    {
        return "Saturation";
    }
}
