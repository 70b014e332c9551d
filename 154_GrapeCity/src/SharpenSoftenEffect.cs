/*
 * Sharpen/soften picture effect built on ValueEffect, stored as the sharpenSoften element's amount
 * attribute as an integer from -100000 to 100000.
 */
using GrapeCity;
using System;
using System.Globalization;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class SharpenSoftenEffect : ValueEffect
{
    private protected override string XmlName => "sharpenSoften";
    private protected override string AttributeName => "amount";
    private protected override int DefaultValue => 100;
    private protected override int MaxValue => 100000;
    private protected override int MinValue => -100000;
    internal override int SortKey => 1;

    /// <summary>
    /// Divides by MaxValue to expose a ratio from -1 to 1: -50000 reads as -0.5, and setting 0.25
    /// stores 25000.
    /// </summary>
    public double Enabled
    {
        get { return currentValue / (double)MaxValue; }
        set { currentValue = (int)Math.Round(value * MaxValue, MidpointRounding.AwayFromZero); }
    }

    internal override PictureEffectType EffectType => PictureEffectType.SharpenSoften;

    internal override void SetValue(int index, object value)
    {
        // Any index sets the single value. It must be a boxed double and is clamped to -1 to 1, so
        // the stored integer stays between MinValue and MaxValue.
        Enabled = MathHelper.Clamp(-1, 1, (double)value);
    }

    internal override object GetValue(int index)
    {
        return Enabled;
    }

    internal override string GetValueName(int index)
    {
        return "SharpenSoften";
    }
}
