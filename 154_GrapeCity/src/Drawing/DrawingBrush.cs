/*
 * Defines drawing fills that serialize to DrawingML: a group-fill marker, an inherited fill
 * holding bounds and a nested brush, a two-color pattern fill, a composite of several brushes and
 * a gradient stop value. The pattern fill carries most of the logic. It reads its preset and
 * colors from XML and writes them back as a:pattFill. It also offers merging (Union), subtraction
 * (Exclude) and several color-resolution passes, each returning either this instance or a new
 * brush. Hidden group and pattern fills that aren't written as placeholders fall back to Empty's
 * output. Gradient stops keep positions as integers in 1/100000 units.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;

/// <summary>
/// A fill with no settings of its own, so Clone and WithSchemeColor hand back the same object, and
/// Equals and IsSameKind test only the type.
/// </summary>
internal sealed class GroupFillBrush : Brush
{
    internal GroupFillBrush()
    {
        Visible = true;
    }
    override private protected Brush CreateInstance()
    {
        return null;
    }

    public override bool Equals(Brush other)
    {
        return other is GroupFillBrush;
    }

    internal override Brush WithSchemeColor(ref SchemeColor colorTransform)
    {
        return this;
    }

    internal override bool IsSameKind(Brush brush)
    {
        return brush is GroupFillBrush;
    }

    public override Brush Clone()
    {
        return this;
    }

    internal override void WriteXml(XmlWriter writer, PackagePart part, ExportContext context, bool renderingForSheet, ref int index, string zname = "a", bool writePlaceholder = false)
    {
        // The zname argument is not used; both branches write with the "a" prefix, and a hidden
        // fill writes Empty's markup unless a placeholder is requested.
        if (!writePlaceholder && !Visible)
        {
            Empty.WriteXml(writer, part, context, renderingForSheet, ref index, "a", false);
            return;
        }
        writer.WriteSelfCloseElement("a", "grpFill");
    }

    /// <summary>
    /// Union yields the incoming brush unchanged, so merging anything onto a group fill replaces
    /// it.
    /// </summary>
    internal override Brush Union(Brush bru)
    {
        return bru;
    }
}

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Holds a rectangle and a nested brush as plain settable state; Clone returns this instance,
    /// so every holder shares both, and WriteXml writes nothing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class InheritedBrush : Brush
    {
        private Rectangle _bounds;
        private Brush _fill;

        public Rectangle Bounds
        {
            get
            {
                return _bounds;
            }

            set
            {
                _bounds = value;
            }
        }

        public Brush Brush
        {
            get
            {
                return _fill;
            }

            set
            {
                _fill = value;
            }
        }

        internal InheritedBrush()
        {
            Visible = true;
        }

        override private protected Brush CreateInstance()
        {
            return null;
        }

        public override bool Equals(Brush other)
        {
            return other is GroupFillBrush;
        }

        internal override Brush WithSchemeColor(ref SchemeColor colorTransform)
        {
            return this;
        }

        internal override bool IsSameKind(Brush brush)
        {
            return brush is GroupFillBrush;
        }

        public override Brush Clone()
        {
            return this;
        }

        internal override void WriteXml(XmlWriter writer, PackagePart part, ExportContext context, bool renderingForSheet, ref int index, string zname = "a", bool writePlaceholder = false)
        {
        }

        internal override Brush Union(Brush bru)
        {
            return bru;
        }
    }

    /// <summary>
    /// A preset pattern drawn in a foreground color over a background color. WithSchemeColor
    /// changes this instance, while ApplyColor, ApplyColorStyle, ApplyColorTransform and Union
    /// build new brushes when they change anything.
    /// </summary>
    public sealed class PatternBrush : Brush
    {
        internal PatternType presetType;
        internal SchemeColor backgroundColor;
        internal SchemeColor foregroundColor;

        /// <summary>
        /// Produces the part of this brush that differs from source. Each field equal to source's
        /// is reset, colors to SchemeColor.Default and the preset to Unspecified. A clone is
        /// returned only if at least one field actually changed; otherwise, or when source is not a
        /// pattern brush, this instance comes back.
        /// </summary>
        internal override Brush Exclude(Brush source)
        {
            var bru = source as PatternBrush;
            if (bru != null)
            {
                // Example: this Percent5 with a red background and a blue foreground, against a
                // source Percent5 red/green, gives a clone with preset Unspecified, background
                // Default and foreground still blue.
                var background = backgroundColor.Equals(ref bru.backgroundColor, false) ? SchemeColor.Default : backgroundColor;
                var foreground = foregroundColor.Equals(ref bru.foregroundColor, false) ? SchemeColor.Default : foregroundColor;
                var preset = presetType == bru.presetType ? PatternType.Unspecified : presetType;
                if (preset != this.presetType || !backgroundColor.Equals(ref background, false) || !foregroundColor.Equals(ref foreground, false))
                {
                    // The base copy supplies the shared Brush state; the three pattern fields are
                    // then overwritten with the reduced values.
                    var brush = (PatternBrush)base.Clone();
                    brush.backgroundColor = background;
                    brush.foregroundColor = foreground;
                    brush.presetType = preset;
                    return brush;
                }
            }
            return this;
        }

        /// <summary>
        /// Changes this brush in place and returns it. The foreground always takes the new color.
        /// The background is replaced only when it already had transforms, and then it keeps those
        /// old transforms merged after the new color's own.
        /// </summary>
        internal override Brush WithSchemeColor(ref SchemeColor color)
        {
            foregroundColor = color;

            if (backgroundColor.Transforms != null)
            {
                var previewColorTransform = backgroundColor.Transforms;
                var currentColorTransform = color.Transforms;
                backgroundColor = color;
                // A color with no Transforms array but a non-default single Transform still
                // contributes that one transform to the merge.
                if (currentColorTransform == null && color.Transform.Type != default)
                {
                    currentColorTransform = new ColorTransform[] { color.Transform };
                }
                backgroundColor.Transforms = ArrayHelper.Union<ColorTransform>(currentColorTransform, previewColorTransform);
            }
            return this;
        }

        /// <summary>
        /// Transform scheme color of brush into specified scheme color.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public override Brush ApplyColor(SchemeColor color)
        {
            // Both colors pass through MixColor with the given color, and the result is a new
            // brush with the same preset and visibility.
            var background = MixColor(backgroundColor, color);
            var foreground = MixColor(foregroundColor, color);
            Brush bru = new PatternBrush(presetType, background, foreground);
            bru.Visible = this.Visible;
            return bru;
        }

        internal override bool IsSameKind(Brush brush)
        {
            return brush is PatternBrush;
        }

        /// <summary>
        /// Only colors marked as style-based (IsColorStyle1) or as references (IsColorRef) are
        /// resolved through ResolveColor, and the others are kept as they are. If neither color
        /// qualifies, this instance is returned rather than a new brush.
        /// </summary>
        internal override Brush ApplyColorStyle(ColorStyle colorStyle, SchemeColor color)
        {
            var hasColorStyle = false;
            SchemeColor background;
            if (backgroundColor.IsColorStyle1() || backgroundColor.IsColorRef())
            {
                hasColorStyle = true;
                background = ResolveColor(colorStyle, backgroundColor, color);
            }
            else
            {
                background = backgroundColor;
            }
            SchemeColor foreground;
            if (foregroundColor.IsColorStyle1() || foregroundColor.IsColorRef())
            {
                hasColorStyle = true;
                foreground = ResolveColor(colorStyle, foregroundColor, color);
            }
            else
            {
                foreground = foregroundColor;
            }
            if (hasColorStyle)
            {
                Brush bru = new PatternBrush(this.presetType, background, foreground);
                bru.Visible = Visible;
                return bru;
            }
            return this;
        }

        /// <summary>
        /// A ChartLine foreground takes precedence over a ChartLine background. The style color is
        /// looked up for that color with the series and data point indexes, and ApplyColorStyle
        /// then resolves both colors against it. With neither color in ChartLine space, the brush
        /// is returned as is.
        /// </summary>
        internal override Brush ApplyStyleColors(ColorStyle colorStyle, int seriesIndex, int dataPointIndex)
        {
            if (foregroundColor.Space == ColorDefaults.ChartLine)
            {
                var color2 = colorStyle.GetStyleColor(foregroundColor, seriesIndex, dataPointIndex);
                return ApplyColorStyle(colorStyle, color2);
            }
            else if (backgroundColor.Space == ColorDefaults.ChartLine)
            {
                var color1 = colorStyle.GetStyleColor(backgroundColor, seriesIndex, dataPointIndex);
                return ApplyColorStyle(colorStyle, color1);
            }
            return this;
        }

        /// <summary>
        /// The foreground stands for the brush's color; the background is never reported here.
        /// </summary>
        public override SchemeColor GetColor()
        {
            return foregroundColor;
        }

        /// <summary>
        /// Apply runs on locals taken from both colors, and a new brush with the same preset is
        /// built from them.
        /// </summary>
        public override Brush ApplyColorTransform(ColorTransform colorTransform)
        {
            var background = backgroundColor;
            background.Apply(colorTransform);
            var foreground = foregroundColor;
            foreground.Apply(colorTransform);
            return new PatternBrush(presetType, background, foreground);
        }

        #region Public Properties

        /// <summary>
        /// Gets the transparency of the fill. Default value is 0.
        /// The transparency is between 0 and 1, where 0 indicates no transparency
        /// and 1 indicates total transparency.
        /// </summary>
        public override double Transparency
        {
            // The getter reads only the background's transparency, while the setter writes the
            // same value to both colors, keeping them in step.
            get { return backgroundColor.Transparency; }
            set { backgroundColor.Transparency = foregroundColor.Transparency = value; }
        }


        /// <summary>
        /// Retrieve color specified by the "bkColor" attribute on the fill.
        /// </summary>
        public SchemeColor BackgroundThemeColor
        {
            get { return backgroundColor; }
        }

        /// <summary>
        /// Retrieve color specified by the fgColor" attribute on the fill.
        /// </summary>
        public SchemeColor ForegroundThemeColor
        {
            get { return foregroundColor; }
        }

        /// <summary>
        /// Get the pattern type specified by the "patternType" attribute on the fill.
        /// </summary>
        public PatternType Preset
        {
            get { return presetType; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a PatternBrush given the provided pattern and foreground and
        /// background colors.
        ///</summary>
        ///<param name="pattern">Pattern type.</param>
        ///<param name="background">Background color for the pattern.</param>
        ///<param name="foreground">Foregound color for the pattern.</param>

        internal PatternBrush(PatternType pattern, SchemeColor background, SchemeColor foreground)
        {
            this.presetType = pattern;
            this.backgroundColor = background;
            this.foregroundColor = foreground;
        }

        internal PatternBrush(PatternType preset)
        {
            presetType = preset;
        }

        internal PatternBrush()
        {
        }
        #endregion Constructors
        /// <summary>
        /// Reads the preset from the prst attribute when the element has any attributes, then scans
        /// child elements by the first letter of their local name. Names starting with 'b' fill the
        /// background, names starting with 'f' fill the foreground, and all others are skipped. It
        /// stops at the first end tag it meets, expected to be the element's own closing tag once
        /// each child has been consumed.
        /// </summary>
        internal void ReadXml(XmlReader reader)
        {
            if (reader.AttributeCount != 0)
            {
                SwitchMapper.ST_PresetPatternValMap.TryGetValue(reader.GetAttribute("prst"), out presetType);
            }
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName[0])
                            {
                                case 'b':
                                    ImportSchemeColor(ref backgroundColor, reader);
                                    break;
                                case 'f':
                                    ImportSchemeColor(ref foregroundColor, reader);
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Every child element of the color wrapper is handed to SchemeColor.Import on the same
        /// color in turn, and reading stops at the next end tag.
        /// </summary>
        void ImportSchemeColor(ref SchemeColor color, XmlReader reader)
        {
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            color.Import(reader);
                            break;
                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }
        /// <summary>
        /// Writes a:pattFill with prst looked up in _presetTypes by the enum's integer value, then
        /// fgClr and bgClr children only for non-empty colors, foreground first.
        /// </summary>
        internal override void WriteXml(XmlWriter writer, PackagePart part, ExportContext context, bool renderingForSheet, ref int index, string zname = "a", bool writePlaceholder = false)
        {
            // A hidden brush writes Empty's markup instead, unless the caller asked for a
            // placeholder.
            if (!writePlaceholder && !Visible)
            {
                Empty.WriteXml(writer, part, context, renderingForSheet, ref index, "a", false);
                return;
            }

            writer.WriteStartElement("a", "pattFill", null);
            writer.WriteAttributeString("prst", _presetTypes[(int)presetType]);
            if (!foregroundColor.IsEmpty)
            {
                writer.WriteStartElement("a", "fgClr", null);
                foregroundColor.Export(writer, null, "a");
                writer.WriteEndElement();
            }
            if (!backgroundColor.IsEmpty)
            {
                writer.WriteStartElement("a", "bgClr", null);
                backgroundColor.Export(writer, null, "a");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// WriteXml indexes this table by (int)PatternType, so the entries must stay in the same
        /// order as the enum's values.
        /// </summary>
        internal static string[] _presetTypes = new string[]
            {
                "pct5",
                "pct10",
                "pct20",
                "pct25",
                "pct30",
                "pct40",
                "pct50",
                "pct60",
                "pct70",
                "pct75",
                "pct80",
                "pct90",
                "horz",
                "vert",
                "ltHorz",
                "ltVert",
                "dkHorz",
                "dkVert",
                "narHorz",
                "narVert",
                "cross",
                "dnDiag",
                "upDiag",
                "ltDnDiag",
                "ltUpDiag",
                "dkDnDiag",
                "dkUpDiag",
                "wdDnDiag",
                "wdUpDiag",
                "dashHorz",
                "dashVert",
                "dashDnDiag",
                "dashUpDiag",
                "diagCross",
                "smCheck",
                "lgCheck",
                "smGrid",
                "lgGrid",
                "dotGrid",
                "smConfetti",
                "lgConfetti",
                "horzBrick",
                "diagBrick",
                "solidDmnd",
                "openDmnd",
                "dotDmnd",
                "plaid",
                "sphere",
                "weave",
                "divot",
                "shingle",
                "wave",
                "trellis",
                "zigZag"
            };

        /// <summary>
        /// Public equality passes a null color style and a default reference color to the overload
        /// below.
        /// </summary>
        public override bool Equals(Brush other)
        {
            return Equals(other, null, default(SchemeColor));
        }

        /// <summary>
        /// Matches when the other brush is a pattern with the same preset and both colors compare
        /// equal under the given color style; Visible is not part of the comparison.
        /// </summary>
        override internal bool Equals(Brush brush, ColorStyle colorStyle, SchemeColor colorStyleRef)
        {
            if (brush is PatternBrush other && presetType == other.presetType &&
                backgroundColor.Equals(other.backgroundColor, colorStyle, colorStyleRef) && foregroundColor.Equals(other.foregroundColor, colorStyle, colorStyleRef))
                return true;

            return false;
        }

        override private protected Brush CreateInstance()
        {
            return new PatternBrush();
        }

        public override Brush Clone()
        {
            // The base copy is cast to PatternBrush and then given this brush's preset and both
            // colors.
            var fill = (PatternBrush)base.Clone();
            fill.backgroundColor = backgroundColor;
            fill.foregroundColor = foregroundColor;
            fill.presetType = presetType;
            return fill;
        }

        /// <summary>
        /// Merges source onto this brush: each of source's colors wins unless it IsDefault, and its
        /// preset wins unless it is Unspecified. Example: this Percent50 red/blue with a source of
        /// Unspecified, a default background and a green foreground yields Percent50 red/green. A
        /// non-pattern source is returned as is.
        /// </summary>
        internal override Brush Union(Brush fill)
        {
            if (fill is PatternBrush source)
            {
                var background = source.backgroundColor.IsDefault() ? backgroundColor : source.backgroundColor;
                var foreground = source.foregroundColor.IsDefault() ? foregroundColor : source.foregroundColor;
                return new PatternBrush(source.presetType == PatternType.Unspecified ? presetType : source.presetType, background, foreground);
            }
            return fill;
        }

        /// <summary>
        /// This check and the two below report true when either color is of the tested kind:
        /// style-based, reference or range.
        /// </summary>
        internal override bool IsSchemeBased()
        {
            return backgroundColor.IsColorStyle1() || foregroundColor.IsColorStyle1();
        }
        internal override bool IsPresetBased()
        {
            return backgroundColor.IsColorRef() || foregroundColor.IsColorRef();
        }
        internal override bool IsSystemBased()
        {
            return backgroundColor.IsColorRange() || foregroundColor.IsColorRange();
        }
        /// <summary>
        /// Converts the specified OOXML pattern type into v# value.
        /// </summary>
        /// <param name="patternType"></param>
        /// <returns></returns>
        internal static PatternType MapPatternType(Spreadsheet.PatternType patternType)
        {
            // Gray shades map to percentage fills: MediumGray to 50, DarkGray to 75, LightGray to
            // 25, Gray125 to 10 and Gray0625 to 5 percent. Most directional kinds map by name.
            // DarkGrid, DarkTrellis, LightGrid and LightTrellis become SmallGrid, DiagonalCross,
            // LargeGrid and Trellis. Any value not listed yields Unspecified.
            switch (patternType)
            {
                case Spreadsheet.PatternType.MediumGray:
                    return PatternType.Percent50;
                case Spreadsheet.PatternType.DarkGray:
                    return PatternType.Percent75;
                case Spreadsheet.PatternType.LightGray:
                    return PatternType.Percent25;
                case Spreadsheet.PatternType.DarkHorizontal:
                    return PatternType.DarkHorizontal;
                case Spreadsheet.PatternType.DarkVertical:
                    return PatternType.DarkVertical;
                case Spreadsheet.PatternType.DarkDown:
                    return PatternType.DarkDownwardDiagonal;
                case Spreadsheet.PatternType.DarkUp:
                    return PatternType.DarkUpwardDiagonal;
                case Spreadsheet.PatternType.DarkGrid:
                    return PatternType.SmallGrid;
                case Spreadsheet.PatternType.DarkTrellis:
                    return PatternType.DiagonalCross;
                case Spreadsheet.PatternType.LightHorizontal:
                    return PatternType.LightHorizontal;
                case Spreadsheet.PatternType.LightVertical:
                    return PatternType.LightVertical;
                case Spreadsheet.PatternType.LightDown:
                    return PatternType.LightDownwardDiagonal;
                case Spreadsheet.PatternType.LightUp:
                    return PatternType.LightUpwardDiagonal;
                case Spreadsheet.PatternType.LightGrid:
                    return PatternType.LargeGrid;
                case Spreadsheet.PatternType.LightTrellis:
                    return PatternType.Trellis;
                case Spreadsheet.PatternType.Gray125:
                    return PatternType.Percent10;
                case Spreadsheet.PatternType.Gray0625:
                    return PatternType.Percent5;
                default:
                    return PatternType.Unspecified;
            }
        }
    }


    /// <summary>
    /// Wraps an array of brushes read through Count and the indexer. The constructor keeps the
    /// caller's array reference, so later changes to that array show through. Equality and kind
    /// checks go by reference, Union keeps this brush and ignores the argument, and WriteXml emits
    /// nothing.
    /// </summary>
    public sealed class CombinedBrush : Brush
    {
        private Brush[] _brushes;

        internal CombinedBrush(Brush[] brushes)
        {
            this._brushes = brushes;
        }

        public int Count
        {
            get { return this._brushes.Length; }
        }

        public Brush this[int index]
        {
            get { return this._brushes[index]; }
        }

        internal override bool IsSameKind(Brush brush)
        {
            return brush == this;
        }

        /// <summary>
        /// Each inner brush is given the same color and the results go into a new combined brush.
        /// Whether the inner brushes change too depends on their own WithSchemeColor; PatternBrush,
        /// for one, modifies itself.
        /// </summary>
        internal override Brush WithSchemeColor(ref SchemeColor colorTransform)
        {
            int count = this._brushes.Length;
            Brush[] brushes = new Brush[count];
            for (int i = 0; i < count; i++)
                brushes[i] = this._brushes[i].WithSchemeColor(ref colorTransform);
            return new CombinedBrush(brushes);
        }

        internal override void WriteXml(XmlWriter writer, PackagePart part, ExportContext context, bool renderingForSheet, ref int index, string zname = "a", bool writePlaceholder = false)
        {
        }

        /// <summary>
        /// Compares two brush objects. The equality is based on comparing the handles 
        /// of the brushes.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(Brush other)
        {
            return other == this;
        }

        override private protected Brush CreateInstance()
        {
            return null;
        }

        internal override Brush Union(Brush bru)
        {
            return this;
        }

        /// <summary>
        /// Clones every inner brush into a new array, so the copy shares no element with the
        /// original unless an inner Clone returns itself, as GroupFillBrush's does.
        /// </summary>
        public override Brush Clone()
        {
            int count = this._brushes.Length;
            Brush[] brushes = new Brush[count];
            for (int i = 0; i < count; i++)
                brushes[i] = this._brushes[i].Clone();
            return new CombinedBrush(brushes);
        }
    }

    /// <summary>
    /// Keeps the position as an integer count of 1/100000 steps, so equality and ordering use exact
    /// integer comparison rather than doubles.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct SchemeGradientStop : IEquatable<SchemeGradientStop>, IComparable<SchemeGradientStop>
    {
        internal int positionUnits;
        internal SchemeColor stopColor;

        /// <summary>
        /// Gets the color for this gradient stop.
        /// </summary>
        public SchemeColor Color
        {
            get { return stopColor; }
        }

        /// <summary>
        /// Gets or sets the position (0-1) where this gradient stop occurs.
        /// </summary>
        public double Position
        {
            get { return positionUnits * 0.00001; }
            // Rounds half away from zero: 0.123456 becomes 12345.6, then 12346 units, which reads
            // back as 0.12346.
            set { positionUnits = (int)Math.Round(value * 100000, MidpointRounding.AwayFromZero); }
        }

        /// <summary>
        /// Takes the position already in units, so 50000 means 0.5.
        /// </summary>
        internal SchemeGradientStop(SchemeColor color, int position)
        {
            positionUnits = position;
            stopColor = color;
        }

        public SchemeGradientStop(SchemeColor color, double position)
        {
            positionUnits = (int)Math.Round(position * 100000, MidpointRounding.AwayFromZero);
            stopColor = color;
        }

        /// <summary>
        /// Two stops are equal when their colors match and their unit counts are identical, so
        /// positions that round to the same count are equal.
        /// </summary>
        public bool Equals(SchemeGradientStop other)
        {
            return stopColor.Equals(ref other.stopColor, false) && positionUnits == other.positionUnits;
        }

        /// <summary>
        /// Same test, but the colors are compared under a color style and reference color.
        /// </summary>
        internal bool EqualsWithStyle(SchemeGradientStop other, ColorStyle colorStyle, SchemeColor colorStyleRef)
        {
            return this.stopColor.Equals(other.stopColor, colorStyle, colorStyleRef) && positionUnits == other.positionUnits;
        }

        /// <summary>
        /// Orders by position alone; stops at the same position compare as 0 whatever their colors.
        /// </summary>
        int IComparable<SchemeGradientStop>.CompareTo(SchemeGradientStop other)
        {
            return positionUnits.CompareTo(other.positionUnits);
        }
    }
}
