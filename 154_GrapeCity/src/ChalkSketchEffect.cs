/*
 * Chalk sketch setting with transparency at index 0 and an integer pressure at index 1, written as
 * the pressure attribute of artisticChalkSketch with default 0 and maximum 4.
 * CrisscrossEtchingEffect, MosaicBubblesEffect and PencilSketchEffect derive from it and keep its
 * attribute and value names.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal class ChalkSketchEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticChalkSketch";
    private protected override string AttributeName => "pressure";
    private protected override int DefaultValue => 0;
    private protected override int MaxValue => 4;


    /// <summary>
    /// Integer pressure, hiding TransparencyEffect's double Enabled.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.ChalkSketch;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Pressure";
        return base.GetValueName(propId);
    }

    internal override object GetValue(int propId)
    {
        if (propId == 1)
        {
            return Enabled;
        }
        return base.GetValue(propId);
    }
}
