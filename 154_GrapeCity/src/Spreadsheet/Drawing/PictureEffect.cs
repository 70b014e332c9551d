/*
 * Reads the image effects nested under a picture's imgEffect elements from Open XML and models
 * each effect as a small class. PictureLayer.Import walks the child elements, asks
 * PictureEffect.Create for an instance matching each element name and lets that instance read its
 * own attributes. Each artistic effect class defined here keeps one integer setting in the shared
 * _threshold field and only renames it through ThresholdName, ThresholdDefaultValue and a typed
 * property; those under the transparency base also keep a fraction read from trans. Export writes
 * an a14-prefixed element and leaves out a threshold equal to its default.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Xml;

namespace GrapeCity.Spreadsheet.Drawing
{
    // blipFill -> blip -> extLst -> ext -> imgEffect -> artisticBlur
    // inspire by DocumentFormat.OpenXml.Drawing.Picture.BlipExtensionList.
    internal sealed class PictureLayer
    {
        private Media _media;
        /// <summary>
        /// Effect list that CombinedPictureEffect takes through Clone when it is built.
        /// </summary>
        internal DynamicArray<PictureEffect> _imgEffects;

        public PictureLayer()
        {
            _imgEffects = new DynamicArray<PictureEffect>(0);
        }

        internal void Import(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
        {
            const string namespaceRelationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // Read before MoveToAttribute, because IsEmptyElement reports false once the reader
            // sits on an attribute node.
            bool empty = reader.IsEmptyElement;

            // Leaves the reader on the embed attribute in the relationships namespace if there is
            // one; the next Read still continues with the element's first child.
            reader.MoveToAttribute(Literal.embed, namespaceRelationships);

            if (!empty)
            {
                while (reader.Read())
                {
                    XmlNodeType nodeType = reader.NodeType;
                    // The first end tag met at this level is taken as this element's own close,
                    // which relies on each child element being consumed in full by the branches
                    // below.
                    if (nodeType == XmlNodeType.EndElement)
                    {
                        // leave
                        break;
                    }
                    // Text, whitespace and comment nodes match neither check and are passed over.
                    if (nodeType == XmlNodeType.Element)
                    {
                        // Only a direct child named imgEffect is examined; its own children are
                        // the effect elements.
                        if (reader.LocalName == Literal.imgEffect)
                        {
                            while (reader.Read())
                            {
                                XmlNodeType effectNodeType = reader.NodeType;
                                // Ends at the imgEffect close tag; the outer loop then resumes
                                // with the next sibling.
                                if (effectNodeType == XmlNodeType.EndElement)
                                {
                                    // go ahead
                                    break;
                                }
                                if (effectNodeType == XmlNodeType.Element)
                                {
                                    // reads a2:imgEffect
                                    PictureEffect imageEffect = PictureEffect.Create(reader.LocalName);
                                    // Create returns null for names it does not map, so such
                                    // elements are skipped rather than imported; an unmapped
                                    // self-closing element needs no skipping because the next Read
                                    // already moves past it.
                                    if (imageEffect != null)
                                    {
                                        // The new effect reads its own attributes and, through
                                        // Import, decides whether its content is skipped.
                                        imageEffect.Import(reader, packagePart, unitConverter);
                                    }
                                    else if (!reader.IsEmptyElement)
                                    {
                                        reader.IgnoreReadingElement();
                                    }
                                }
                            }
                        }
                        else if (!reader.IsEmptyElement)
                        {
                            // Non-empty children other than imgEffect go to IgnoreReadingElement;
                            // self-closing ones need nothing since the next Read passes them.
                            reader.IgnoreReadingElement();
                        }
                    }
                }
            }
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
        }
    }

    /// <summary>
    /// Base for a single effect: Import runs the attribute loop and the visible flag, while
    /// subclasses supply ImportAttribute and ImportCore to take everything else.
    /// </summary>
    internal abstract class PictureEffect
    {
        private bool _visible;

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Maps an element local name to a new effect instance on every call; the match is
        /// case-sensitive, and any name not listed yields null.
        /// </summary>
        internal static PictureEffect Create(string localName)
        {
            switch (localName)
            {
                case Literal.artisticBlur:
                    return new PictureEffectBlur();
                case Literal.artisticCement:
                    return new PictureEffectCement();
                case Literal.artisticChalkSketch:
                    return new PictureEffectChalkSketch();
                case Literal.artisticCrisscrossEtching:
                    return new PictureEffectCrisscrossEtching();
                case Literal.artisticCutout:
                    return new PictureEffectCutout();
                case Literal.artisticFilmGrain:
                    return new PictureEffectFilmGrain();
                case Literal.artisticGlass:
                    return new PictureEffectGlass();
                case Literal.artisticGlowDiffused:
                    return new PictureEffectGlowDiffused();
                case Literal.artisticGlowEdges:
                    return new PictureEffectGlowEdges();
                case Literal.artisticLightScreen:
                    return new PictureEffectLightScreen();
                case Literal.artisticLineDrawing:
                    return new PictureEffectLineDrawing();
                case Literal.artisticMarker:
                    return new PictureEffectMarker();
                case Literal.artisticMosiaicBubbles:
                    return new PictureEffectMosiaicBubbles();
                case Literal.artisticPaintStrokes:
                    return new PictureEffectPaintStrokes();
                case Literal.artisticPaintBrush:
                    return new PictureEffectPaintBrush();
                case Literal.artisticPastelsSmooth:
                    return new PictureEffectPastelsSmooth();
                case Literal.artisticPencilGrayscale:
                    return new PictureEffectPencilGrayscale();
                case Literal.artisticPencilSketch:
                    return new PictureEffectPencilSketch();
                case Literal.artisticPhotocopy:
                    return new PictureEffectPhotocopy();
                case Literal.artisticPlasticWrap:
                    return new PictureEffectPlasticWrap();
                case Literal.artisticTexturizer:
                    return new PictureEffectTexturizer();
                case Literal.artisticWatercolorSponge:
                    return new PictureEffectWatercolorSponge();
                case Literal.backgroundRemoval:
                    return new PictureEffectBackgroundRemoval();
                case Literal.brightnessContrast:
                    return new PictureEffectBrightnessContrast();
                case Literal.colorTemperature:
                    return new PictureEffectColorTemperature();
                case Literal.saturation:
                    return new PictureEffectSaturation();
                case Literal.sharpenSoften:
                    return new PictureEffectSharpenSoften();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true when a subclass consumed the attribute, which stops Import from also
        /// testing it against visible; the base consumes nothing.
        /// </summary>
        private protected virtual bool ImportAttribute(string name, string value)
        {
            return false;
        }

        /// <summary>
        /// Returns true when the override has read the element's content itself; returning false,
        /// as here, makes Import skip the content.
        /// </summary>
        private protected virtual bool ImportCore(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
        {
            return false;
        }

        internal void Import(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
        {
            // Captured before the attribute walk, since IsEmptyElement is false while the reader
            // is positioned on an attribute.
            bool empty = reader.IsEmptyElement;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string localName = reader.LocalName;
                    // Subclass attributes take priority; the empty branch means the attribute was
                    // already handled.
                    if (ImportAttribute(localName, reader.Value))
                    {
                    }
                    else if (localName == Literal.visible)
                    {
                        // ReadAttributeAsBoolean converts the current attribute's text; attributes
                        // neither claimed above nor named visible are dropped.
                        Visible = reader.ReadAttributeAsBoolean();
                    }
                } while (reader.MoveToNextAttribute());
            }

            // Content is skipped only for a non-empty element whose ImportCore did not read it; a
            // self-closing element leaves the reader on its last attribute, or on the element when
            // it has none, and the caller's next Read moves on.
            if (!(empty || ImportCore(reader, packagePart, unitConverter)))
            {
                reader.IgnoreReadingElement();
            }
        }

        /// <summary>
        /// Writes nothing by default; the threshold-based classes override it.
        /// </summary>
        internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
        }
    }

    /// <summary>
    /// Read-only view over the effects of a PictureLayer, taken when it is constructed.
    /// </summary>
    internal sealed class CombinedPictureEffect : PictureEffect
    {
        private DynamicArray<PictureEffect> _effects;

        internal CombinedPictureEffect(PictureLayer pictureLayer)
        {
            // Takes the list through DynamicArray.Clone instead of holding the layer's field
            // itself.
            _effects = pictureLayer._imgEffects.Clone();
        }

        /// <summary>
        /// Number of effects; valid indexes run from 0 to Count - 1.
        /// </summary>
        public int Count => _effects._size;

        /// <summary>
        /// Reads the backing array with no range check against Count, so callers keep the index
        /// below Count.
        /// </summary>
        public PictureEffect this[int index] => _effects._innerArray[index];
    }

    /// <summary>
    /// Gives an effect one integer setting stored in _threshold, with the attribute name and
    /// default picked by each subclass, so a subclass only overrides the three abstract properties
    /// and may add a typed accessor.
    /// </summary>
    internal abstract class PictureEffectThresholdBase : PictureEffect
    {
        private protected int _threshold;

        public PictureEffectThresholdBase()
        {
            // Calls the subclass's ThresholdDefaultValue during base construction; this works
            // because every override here returns a constant without touching derived state, so a
            // new Blur starts with _threshold at 10.
            _threshold = ThresholdDefaultValue;
        }

        private protected abstract string EffectName { get; }

        private protected abstract string ThresholdName { get; }

        private protected abstract int ThresholdDefaultValue { get; }

        private protected virtual int ThresholdMaxValue => 100;

        private protected virtual int ThresholdMinValue => 0;

        /// <summary>
        /// Claims only the attribute named by ThresholdName; its text goes through int.Parse with
        /// the invariant culture, so text such as "12.5" or a value beyond the int range throws
        /// instead of being skipped.
        /// </summary>
        private protected override bool ImportAttribute(string name, string value)
        {
            if (name == ThresholdName)
            {
                _threshold = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The element is written with the a14 prefix and a null namespace, so the prefix has to be
        /// bound already by an enclosing element.
        /// </summary>
        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
            // a14:artisticBlur
            writer.WriteStartElement("a14", EffectName, null);
            // The attribute is left out at its default: a Blur with radius 10 writes an element
            // with no attributes, while radius 25 writes its ThresholdName attribute as "25".
            if (_threshold != ThresholdDefaultValue)
            {
                writer.WriteAttributeString(ThresholdName, _threshold.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            writer.WriteEndElement();
        }
    }

    // threshold + transparency
    internal abstract class PictureEffectThresholdTransparencyBase : PictureEffectThresholdBase
    {
        private const double DefaultTransparencyValue = 0; // 0%

        private double _transparency;

        public PictureEffectThresholdTransparencyBase()
        {
            // Starts from the overridable default, for example 0.75 for CrisscrossEtching and 0
            // for Cutout.
            Transparency = TransparencyDefaultValue;
        }

        /// <summary>
        /// Default as a fraction, where 1 stands for 100 percent.
        /// </summary>
        private protected virtual double TransparencyDefaultValue => 0;

        public double Transparency
        {
            get { return _transparency; }
            set { _transparency = value; }
        }

        /// <summary>
        /// Checks trans first, then passes other names to the threshold handling and, failing that,
        /// to Import's visible test.
        /// </summary>
        private protected override bool ImportAttribute(string name, string value)
        {
            if (name == Literal.trans)
            {
                // The file value is divided by 100000, so "75000" becomes 0.75; non-integer text
                // makes int.Parse throw.
                Transparency = (int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000d);
                return true;
            }
            return base.ImportAttribute(name, value);
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
            writer.WriteStartElement("a14", EffectName, null);

            // Written whenever Transparency is non-zero rather than compared with
            // TransparencyDefaultValue, so a CrisscrossEtching left at its default 0.75 still
            // writes trans.
            if (Transparency != 0)
            {
                writer.WriteAttributeString(Literal.trans, OpenXmlHelper.ToExportPercentage(Transparency));
            }
            // The threshold follows trans and, as in the base class, is left out at its default.
            if (_threshold != ThresholdDefaultValue)
            {
                writer.WriteAttributeString(ThresholdName, _threshold.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Blur derives from the plain threshold base, so it has no Transparency and never reads or
    /// writes trans.
    /// </summary>
    internal sealed class PictureEffectBlur : PictureEffectThresholdBase
    {
        private protected override string EffectName => Literal.artisticBlur;

        private protected override string ThresholdName => Literal.radius;

        private protected override int ThresholdDefaultValue => 10;

        public int Radius { get { return _threshold; } set { _threshold = value; } }
    }

    internal sealed class PictureEffectCement : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticCement;

        private protected override string ThresholdName => Literal.crackSpacing;

        private protected override int ThresholdDefaultValue => 24;

        private protected override int ThresholdMaxValue => 100;

        public int CrackSpacing { get { return _threshold; } set { _threshold = value; } }
    }

    /// <summary>
    /// Not sealed: CrisscrossEtching, MosiaicBubbles and PencilSketch inherit its threshold
    /// attribute name and the Pressure accessor, overriding only the element name and defaults.
    /// </summary>
    internal class PictureEffectChalkSketch : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticChalkSketch;

        private protected override string ThresholdName => Literal.pressure;

        private protected override int ThresholdDefaultValue => 0;

        private protected override int ThresholdMaxValue => 4;

        public int Pressure { get { return _threshold; } set { _threshold = value; } }
    }

    /// <summary>
    /// Keeps ChalkSketch's threshold attribute and Pressure property but starts at 30 with a
    /// transparency of 0.75.
    /// </summary>
    internal sealed class PictureEffectCrisscrossEtching : PictureEffectChalkSketch
    {
        private protected override string EffectName => Literal.artisticCrisscrossEtching;

        private protected override double TransparencyDefaultValue => 0.75; // 75

        private protected override int ThresholdDefaultValue => 30;

        private protected override int ThresholdMaxValue => 100;
    }

    internal sealed class PictureEffectCutout : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticCutout;

        private protected override string ThresholdName => Literal.numberOfShades;

        private protected override int ThresholdDefaultValue => 2;

        private protected override int ThresholdMaxValue => 6;

        public int NumberOfShades { get { return _threshold; } set { _threshold = value; } }
    }

    internal sealed class PictureEffectFilmGrain : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticFilmGrain;

        private protected override string ThresholdName => Literal.grainSize;

        private protected override int ThresholdDefaultValue => 40;

        private protected override int ThresholdMaxValue => 100;

        public int GrainSize { get { return _threshold; } set { _threshold = value; } }
    }

    /// <summary>
    /// Parent of PastelsSmooth and Texturizer, which reuse its scaling attribute and default 34
    /// under other element names.
    /// </summary>
    internal class PictureEffectGlass : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticGlass;

        private protected override string ThresholdName => Literal.scaling;

        private protected override int ThresholdDefaultValue => 34;

        private protected override int ThresholdMaxValue => 100;

        public int Scaling { get { return _threshold; } set { _threshold = value; } }
    }

    /// <summary>
    /// Parent of PaintStrokes, which reuses its intensity attribute and default 5 under another
    /// element name.
    /// </summary>
    internal class PictureEffectGlowDiffused : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticGlowDiffused;

        private protected override string ThresholdName => Literal.intensity;

        private protected override int ThresholdDefaultValue => 5;

        private protected override int ThresholdMaxValue => 10;

        public int Intensity { get { return _threshold; } set { _threshold = value; } }
    }

    /// <summary>
    /// Parent of PlasticWrap, which keeps the smoothness attribute but changes both defaults.
    /// </summary>
    internal class PictureEffectGlowEdges : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticGlowEdges;

        private protected override string ThresholdName => Literal.smoothness;

        private protected override int ThresholdDefaultValue => 3;

        private protected override int ThresholdMaxValue => 10;

        /// <summary>
        /// As a fraction, 0.15 is 15 percent, the same scale as the 0.75 used for 75 percent elsewhere.
        /// </summary>
        private protected override double TransparencyDefaultValue => 0.15;

        public int Smoothness { get { return _threshold; } set { _threshold = value; } }
    }

    internal sealed class PictureEffectLightScreen : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticLightScreen;

        private protected override string ThresholdName => Literal.gridSize;

        private protected override int ThresholdDefaultValue => 4;

        private protected override int ThresholdMaxValue => 10;

        public int GridSize { get { return _threshold; } set { _threshold = value; } }
    }

    /// <summary>
    /// Parent of PencilGrayscale, which keeps its ThresholdName and PencilSize accessor with
    /// another default.
    /// </summary>
    internal class PictureEffectLineDrawing : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticLineDrawing;

        private protected override string ThresholdName => Literal.pencilSize;

        private protected override int ThresholdDefaultValue => 4;

        private protected override int ThresholdMaxValue => 100;

        public int PencilSize { get { return _threshold; } set { _threshold = value; } }
    }

    internal sealed class PictureEffectMarker : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticMarker;

        private protected override string ThresholdName => Literal.size;

        private protected override int ThresholdDefaultValue => 4;

        private protected override int ThresholdMaxValue => 100;

        public int Size { get { return _threshold; } set { _threshold = value; } }
    }

    /// <summary>
    /// Reads and writes the same threshold attribute as ChalkSketch, starting at 14.
    /// </summary>
    internal sealed class PictureEffectMosiaicBubbles : PictureEffectChalkSketch
    {
        private protected override string EffectName => Literal.artisticMosiaicBubbles;

        private protected override int ThresholdDefaultValue => 14;

        private protected override int ThresholdMaxValue => 100;
    }

    // same signature as GlowDiffused.
    internal sealed class PictureEffectPaintStrokes : PictureEffectGlowDiffused
    {
        private protected override string EffectName => Literal.artisticPaintStrokes;
    }

    /// <summary>
    /// Parent of WatercolorSponge, which shares its brush size attribute and default 2.
    /// </summary>
    internal class PictureEffectPaintBrush : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticPaintBrush;

        private protected override string ThresholdName => Literal.brushSize;

        private protected override int ThresholdDefaultValue => 2;

        private protected override int ThresholdMaxValue => 10;

        public int BrushSize { get { return _threshold; } set { _threshold = value; } }
    }

    // same signature as Glass.
    internal sealed class PictureEffectPastelsSmooth : PictureEffectGlass
    {
        private protected override string EffectName => Literal.artisticPastelsSmooth;
    }

    internal sealed class PictureEffectPencilGrayscale : PictureEffectLineDrawing
    {
        private protected override string EffectName => Literal.artisticPencilGrayscale;

        /// <summary>
        /// Only the default differs from LineDrawing, so an imported value of 27 is not written
        /// back on export.
        /// </summary>
        private protected override int ThresholdDefaultValue => 27;
    }

    // https://docs.microsoft.com/en-us/dotnet/api/documentformat.openxml.drawing.pictureeffect, see effect scope
    internal sealed class PictureEffectPencilSketch : PictureEffectChalkSketch
    {
        private protected override string EffectName => Literal.artisticPencilSketch;

        /// <summary>
        /// A PencilSketch read with threshold 22 exports without that attribute.
        /// </summary>
        private protected override int ThresholdDefaultValue => 22;

        private protected override int ThresholdMaxValue => 100;
    }

    internal sealed class PictureEffectPhotocopy : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => Literal.artisticPhotocopy;

        private protected override string ThresholdName => Literal.detail;

        private protected override int ThresholdDefaultValue => 3;

        private protected override int ThresholdMaxValue => 10;

        public int Detail { get { return _threshold; } set { _threshold = value; } }
    }

    /// <summary>
    /// Inherits the smoothness attribute from GlowEdges with default 5 and sets the transparency
    /// default back to 0, so a new instance exports no trans attribute.
    /// </summary>
    internal sealed class PictureEffectPlasticWrap : PictureEffectGlowEdges
    {
        private protected override string EffectName => Literal.artisticPlasticWrap;

        private protected override int ThresholdDefaultValue => 5;

        private protected override double TransparencyDefaultValue => 0;
    }

    // same signature as Glass.
    internal sealed class PictureEffectTexturizer : PictureEffectGlass
    {
        private protected override string EffectName => Literal.artisticTexturizer;
    }

    // same signature as PaintBrush.
    internal sealed class PictureEffectWatercolorSponge : PictureEffectPaintBrush
    {
        private protected override string EffectName => Literal.artisticWatercolorSponge;
    }
}
