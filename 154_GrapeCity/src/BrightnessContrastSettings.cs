using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

/// <summary>
/// Brightness and contrast, each stored as a fraction from -1 to 1 (an attribute of 40000 is 0.4);
/// a zero value is not written.
/// </summary>
internal sealed class BrightnessContrastSettings : PictureEffect
{
    private double brightness;
    private double contrast;

    /// <summary>
    /// Sort key 3 orders this after saturation (2) and sharpen and soften (1).
    /// </summary>
    internal override int SortKey => 3;

    public double Brightness { get => brightness; set => brightness = value; }
    public double Contrast { get => contrast; set => contrast = value; }

    internal override PictureEffectType EffectType => PictureEffectType.BrightnessContrast;

    public override int ValueCount => 2;

    private protected override bool ReadAttribute(string key, string value)
    {
        switch (key)
        {
            case "bright":
                brightness = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                break;
            case "contrast":
                contrast = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                break;
            default:
                return false;
        }
        return true;
    }

    internal override void Export(XmlWriter writer, PackagePart part, ExportContext context)
    {
        writer.WriteStartElement("a14", "brightnessContrast", null);
        if (brightness != 0)
            writer.WriteAttributeString("bright", OpenXmlHelper.ToExportPercentage(brightness));
        if (contrast != 0)
            writer.WriteAttributeString("contrast", OpenXmlHelper.ToExportPercentage(contrast));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Index 0 is the brightness and 1 the contrast; other indices are ignored. The value must be a
    /// boxed double.
    /// </summary>
    internal override void SetValue(int index, object value)
    {
        switch (index)
        {
            case 0: Brightness = (double)value; break;
            case 1: Contrast = (double)value; break;
        }
    }

    internal override object GetValue(int index)
    {
        switch (index)
        {
            case 0: return Brightness;
            case 1: return Contrast;
        }
        return null;
    }

    internal override string GetValueName(int index)
    {
        switch (index)
        {
            case 0: return "Brightness";
            case 1: return "Contrast";
        }
        return null;
    }
}
