/*
 * Adds to a ValueEffect a transparency held as a double between 0 and 1, which subclasses expose
 * as value index 0 and their integer setting as index 1. Within this class Enabled is that double.
 * Import reads trans in 1/100000 units, and Export writes each attribute only when it differs from
 * its starting value.
 */
using GrapeCity;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal abstract class TransparencyEffect : ValueEffect
{
    double transparency;

    public TransparencyEffect() : base()
    {
        // Runs after ValueEffect's constructor has set the integer default, and picks up the
        // subclass override of InitialTransparency.
        Enabled = InitialTransparency;
    }

    private protected virtual double InitialTransparency => 0.0d;

    public double Enabled { get => transparency; set => transparency = value; }

    private protected override bool ReadAttribute(string key, string value)
    {
        if (key == "trans")
        {
            // "25000" becomes 0.25; text that is not an integer makes int.Parse throw.
            Enabled = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0d;
            return true;
        }

        return base.ReadAttribute(key, value);
    }

    internal override void Export(XmlWriter writer, PackagePart part, ExportContext context)
    {
        writer.WriteStartElement("a14", XmlName, null);
        if (Enabled != InitialTransparency)
        {
            writer.WriteAttributeString("trans", OpenXmlHelper.ToExportPercentage(Enabled));
        }
        if (currentValue != DefaultValue)
        {
            writer.WriteAttributeString(AttributeName, currentValue.ToString(SpreadsheetHelper.InvariantCultureInfo));
        }
        writer.WriteEndElement();
    }

    internal override string GetValueName(int propId)
    {
        if (propId == 0)
        {
            return "Transparency";
        }
        return null;
    }

    internal override void SetValue(int propId, object value)
    {
        if (propId == 0)
        {
            // Unboxes as double, so value must be a boxed double; the result is clamped to 0–1.
            Enabled = MathHelper.Clamp(0.0, 1.0, (double)value);
        }
        else
        {
            base.SetValue(propId, value);
        }
    }

    internal override object GetValue(int propId)
    {
        if (propId == 0)
        {
            return Enabled;
        }
        return null;
    }
}
