/*
 * Base for picture effects: each subclass reports its type, an indexed set of values with display
 * names, and how it reads and writes its own OpenXML element. ParseEffectType turns an element's
 * local name into a PictureEffectType, and CreateEffect turns that type into a fresh instance, so
 * a reader builds an effect by chaining the two and then calling Import. Import passes attributes
 * to ReadAttribute and child content to ReadElement; Export writes nothing unless a subclass
 * overrides it.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal abstract class PictureEffect
{
    /// <summary>
    /// A single list instance built by the static constructor, so any change made to it is seen by
    /// every holder of this reference.
    /// </summary>
    internal static PictureEffect Empty;

    static PictureEffect() => Empty = new PictureEffectList();
    /// <summary>
    /// Visibility flag, true by default. PictureEffectList sets it from the imgEffect visible
    /// attribute and writes visible="0" when it is false. Subclasses that declare their own Enabled
    /// hide it, so it is reached through a PictureEffect-typed reference.
    /// </summary>
    private bool enabled = true;
    public bool Enabled { get => enabled; set => enabled = value; }

    internal abstract PictureEffectType EffectType { get; }
    /// <summary>
    /// Ordering key for PictureEffectList.InsertSorted; it is 0 unless a subclass overrides it.
    /// </summary>
    internal virtual int SortKey => 0;

    /// <summary>
    /// Valid propId values run from 0 to ValueCount - 1 for GetValue, SetValue and GetValueName.
    /// </summary>
    public abstract int ValueCount { get; }
    internal abstract object GetValue(int propId);
    internal abstract void SetValue(int propId, object value);
    internal abstract string GetValueName(int propId);

    /// <summary>
    /// Matching is exact and case-sensitive, and any name not listed gives None.
    /// </summary>
    static internal PictureEffectType ParseEffectType(string name)
    {
        switch (name)
        {
            case "artisticBlur":
                return PictureEffectType.Blur;
            case "artisticCement":
                return PictureEffectType.Cement;
            case "artisticChalkSketch":
                return PictureEffectType.ChalkSketch;
            case "artisticCrisscrossEtching":
                return PictureEffectType.CrisscrossEtching;
            case "artisticCutout":
                return PictureEffectType.Cutout;
            case "artisticFilmGrain":
                return PictureEffectType.FilmGrain;
            case "artisticGlass":
                return PictureEffectType.Glass;
            case "artisticGlowDiffused":
                return PictureEffectType.GlowDiffused;
            case "artisticGlowEdges":
                return PictureEffectType.GlowEdges;
            case "artisticLightScreen":
                return PictureEffectType.LightScreen;
            case "artisticLineDrawing":
                return PictureEffectType.LineDrawing;
            case "artisticMarker":
                return PictureEffectType.Marker;
            case "artisticMosiaicBubbles":
                return PictureEffectType.MosaicBubbles;
            case "artisticPaintStrokes":
                return PictureEffectType.PaintStrokes;
            case "artisticPaintBrush":
                return PictureEffectType.PaintBrush;
            case "artisticPastelsSmooth":
                return PictureEffectType.PastelsSmooth;
            case "artisticPencilGrayscale":
                return PictureEffectType.PencilGrayscale;
            case "artisticPencilSketch":
                return PictureEffectType.PencilSketch;
            case "artisticPhotocopy":
                return PictureEffectType.Photocopy;
            case "artisticPlasticWrap":
                return PictureEffectType.PlasticWrap;
            case "artisticTexturizer":
                return PictureEffectType.Texturizer;
            case "artisticWatercolorSponge":
                return PictureEffectType.WatercolorSponge;
            case "backgroundRemoval":
                return PictureEffectType.BackgroundRemoval;
            case "brightnessContrast":
                return PictureEffectType.BrightnessContrast;
            case "colorTemperature":
                return PictureEffectType.ColorTemperature;
            case "saturation":
                return PictureEffectType.Saturation;
            case "sharpenSoften":
                return PictureEffectType.SharpenSoften;
            default:
                return PictureEffectType.None;
        }
    }

    /// <summary>
    /// Returns a new effect holding its defaults. None, or any type not listed, gives null, which
    /// PictureEffectList.Import treats as an unknown element to skip.
    /// </summary>
    static internal PictureEffect CreateEffect(PictureEffectType type)
    {
        switch (type)
        {
            case PictureEffectType.Blur:
                return new BlurEffect2();
            case PictureEffectType.Cement:
                return new CementEffect();
            case PictureEffectType.ChalkSketch:
                return new ChalkSketchEffect();
            case PictureEffectType.CrisscrossEtching:
                return new CrisscrossEtchingEffect();
            case PictureEffectType.Cutout:
                return new CutoutEffect();
            case PictureEffectType.FilmGrain:
                return new FilmGrainEffect2();
            case PictureEffectType.Glass:
                return new GlassEffect();
            case PictureEffectType.GlowDiffused:
                return new GlowDiffusedEffect();
            case PictureEffectType.GlowEdges:
                return new GlowEdgesEffect();
            case PictureEffectType.LightScreen:
                return new LightScreenEffect();
            case PictureEffectType.LineDrawing:
                return new LineDrawingEffect();
            case PictureEffectType.Marker:
                return new MarkerEffect();
            case PictureEffectType.MosaicBubbles:
                return new MosaicBubblesEffect();
            case PictureEffectType.PaintStrokes:
                return new PaintStrokesEffect();
            case PictureEffectType.PaintBrush:
                return new PaintBrushEffect();
            case PictureEffectType.PastelsSmooth:
                return new PastelsSmoothEffect();
            case PictureEffectType.PencilGrayscale:
                return new PencilGrayscaleEffect();
            case PictureEffectType.PencilSketch:
                return new PencilSketchEffect();
            case PictureEffectType.Photocopy:
                return new PhotocopyEffect();
            case PictureEffectType.PlasticWrap:
                return new PlasticWrapEffect();
            case PictureEffectType.Texturizer:
                return new TexturizerEffect();
            case PictureEffectType.WatercolorSponge:
                return new WatercolorSpongeEffect();
            case PictureEffectType.BackgroundRemoval:
                return new BackgroundRemovalEffect();
            case PictureEffectType.BrightnessContrast:
                return new BrightnessContrastSettings();
            case PictureEffectType.ColorTemperature:
                return new ColorTemperatureEffect2();
            case PictureEffectType.Saturation:
                return new SaturationEffect2();
            case PictureEffectType.SharpenSoften:
                return new SharpenSoftenEffect();
            default:
                return null;
        }
    }

    /// <summary>
    /// Hook for one attribute. The return value says whether the attribute was consumed, though
    /// Import ignores it; the base consumes nothing.
    /// </summary>
    private protected virtual bool ReadAttribute(string key, string value)
    {
        return false;
    }

    /// <summary>
    /// Hook for the content of a non-empty element. Returning false, as the base does, makes Import
    /// skip that content.
    /// </summary>
    private protected virtual bool ReadElement(XmlReader reader, PackagePart part, UnitConverter converter)
        => false;

    /// <summary>
    /// Expects the reader on the effect's start tag. Each attribute goes to ReadAttribute by local
    /// name, so prefixes are dropped; a non-empty element is then offered to ReadElement or
    /// skipped.
    /// </summary>
    internal virtual void Import(XmlReader reader, PackagePart part, ImportContext context)
    {
        // Captured before moving to the attributes, because once the reader sits on an attribute
        // node IsEmptyElement no longer describes the element.
        var isEmpty = reader.IsEmptyElement;

        if (reader.MoveToFirstAttribute())
        {
            do
            {
                var key = reader.LocalName;
                ReadAttribute(key, reader.Value);
            }
            while (reader.MoveToNextAttribute());
        }
        // An empty element has no content or end tag, so nothing more is read for it.
        if (!isEmpty && !ReadElement(reader, part, context.UnitConverter))
        {
            OpenXmlHelper.IgnoreReadingElement(reader);
        }
    }

    /// <summary>
    /// Writes nothing by default; the value effects override it to write their a14 element.
    /// </summary>
    internal virtual void Export(XmlWriter writer, PackagePart part, ExportContext context)
    {
    }
}
