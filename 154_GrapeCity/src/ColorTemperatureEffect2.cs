/*
 * Color-temperature picture effect built on ValueEffect, stored as the colorTemperature element's
 * colorTemp attribute with a default of 6500 and a range of 1500 to 11500.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class ColorTemperatureEffect2 : ValueEffect
{
    private protected override string XmlName => "colorTemperature";
    private protected override string AttributeName => "colorTemp";
    private protected override int DefaultValue => 6500;
    private protected override int MaxValue => 11500;
    private protected override int MinValue => 1500;

    /// <summary>
    /// Exposes the stored value unscaled, and GetValue returns it as an int whatever index is
    /// asked.
    /// </summary>
    public int Enabled
    {
        get { return currentValue; }
        set { currentValue = value; }
    }

    internal override PictureEffectType EffectType => PictureEffectType.ColorTemperature;

    internal override object GetValue(int index)
    {
        return Enabled;
    }

    internal override string GetValueName(int index)
    {
        return "ColorTemperature";
    }
}
