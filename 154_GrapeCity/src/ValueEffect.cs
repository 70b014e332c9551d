/*
 * Base for effects that carry one integer setting, written as a single attribute on an a14
 * element. The constructor seeds it from DefaultValue, ReadAttribute parses it with the invariant
 * culture, SetValue clamps it, and Export leaves it out when it equals the default.
 */
using GrapeCity;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal abstract class ValueEffect : PictureEffect
{
    private protected int currentValue;

    private protected abstract string XmlName { get; }
    private protected abstract string AttributeName { get; }
    private protected abstract int DefaultValue { get; }

    /// <summary>
    /// Calls the virtual DefaultValue during construction; the overrides shown return constants, so
    /// the subclass default is what gets stored.
    /// </summary>
    public ValueEffect() => currentValue = DefaultValue;

    public override int ValueCount => 1;
    private protected virtual int MaxValue => 100;
    private protected virtual int MinValue => 0;

    private protected override bool ReadAttribute(string key, string value)
    {
        if (key == AttributeName)
        {
            // Text that is not an integer makes int.Parse throw.
            currentValue = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo);
        }
        else
        {
            return false;
        }
        return true;
    }

    internal override void Export(XmlWriter writer, PackagePart part, ExportContext context)
    {
        writer.WriteStartElement("a14", XmlName, null);
        if (currentValue != DefaultValue)
        {
            writer.WriteAttributeString(AttributeName, currentValue.ToString(SpreadsheetHelper.InvariantCultureInfo));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Ignores propID, and value must be a boxed int. With MaxValue 10, an input of 12 stores 10.
    /// </summary>
    internal override void SetValue(int propID, object value)
    {
        currentValue = MathHelper.Clamp(MinValue, MaxValue, (int)value);
    }
}
