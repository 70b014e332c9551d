/*
 * Holds the settings of a DrawingML bodyPr element, reads them from Open XML and writes them back.
 * Most fields have a "not set" sentinel: -1 or UnsetRotation for rotation, NaN for insets,
 * UnsetOverflow for overflow, and null for the nullable flags. The public getters turn these
 * sentinels into fallback values, while WriteToXml writes only the attributes whose fields are
 * set. ReadFromXml fills an instance from the bodyPr attributes and then from its child elements,
 * converting insets from EMUs to pixels through the given converter, and WriteToXml reverses that
 * conversion. MergeFrom lays the set values of another instance over this one, and
 * RemoveInheritedValues clears values that equal an inherited instance so that only overrides
 * remain.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class TextBodyProperties
{
  /// <summary>
  /// Fallback insets returned by the inset getters while the matching field is NaN. They are in the
  /// same pixel units that ReadFromXml produces with EmusToPixelsFP.
  /// </summary>
  internal const double DefaultHorizontalInset = 9.6;
  internal const double DefaultVerticalInset = 4.8;
  /// <summary>
  /// Sentinel stored when Rotation is set to NaN. The getter maps it back to NaN and
  /// IsRotationUnset tests for it. It is a different value from -1, which the constructor uses to
  /// mean that no rot attribute was given.
  /// </summary>
  internal const int UnsetRotation = -60000000;
  /// <summary>
  /// An enum value outside the named overflow members that means no overflow attribute was read or
  /// set. The overflow switches in WriteToXml have no case for it, so they write nothing.
  /// </summary>
  internal const TextOverflowType UnsetOverflow = (TextOverflowType)(-1);
  private const int DefaultRotation = -1;
  /// <summary>
  /// Raw rotation values are integers scaled by this factor, so a stored 5400000 reads back through
  /// Rotation as 90.
  /// </summary>
  private const double RotationScale = 60000;
  public const int AUTO_ROTATION_DEGREE = -1000;
  /// <summary>
  /// Raw rot attribute value. -1 means not given and is never written, and UnsetRotation means it
  /// was cleared through the Rotation setter.
  /// </summary>
  private int rotation;
  internal bool SpaceFirstLastParagraph;
  internal TextOverflowType HorizontalOverflowValue;
  internal TextOverflowType VerticalOverflowValue;
  /// <summary>
  /// Null means no vert attribute. The VerticalText getter then reports Horizontal.
  /// </summary>
  private TextOrientation? verticalText;
  /// <summary>
  /// Null means wrapping was never specified. WrapText reports false for that state, but
  /// IsWrapEnabled reports true.
  /// </summary>
  private bool? wrap;
  internal bool PercentageInUse;
  /// <summary>
  /// Insets in pixels. NaN marks an inset as not set, which is different from an explicit 0.
  /// </summary>
  private double leftInset;
  private double topInset;
  private double rightInset;
  private double bottomInset;
  /// <summary>
  /// Column count and column spacing as read from numCol and spcCol. A value of 0 is treated as
  /// absent and is not written.
  /// </summary>
  private int columnCount;
  private int columnSpacing;
  internal bool RightToLeftColumns;
  internal bool FromWordArt;
  internal GrapeCity.Spreadsheet.VerticalAlignment AnchorAlignment;
  /// <summary>
  /// Null means no anchorCtr attribute. Once it has a value, even false, it is written back.
  /// </summary>
  internal bool? AnchorCentered;
  private bool forceAntiAlias;
  private bool upright;
  private bool compatibleLineSpacing;
  internal TextWarpPreset PresetWarp;
  /// <summary>
  /// Storage for warp guides. adjustValues holds indexes into this storage in avLst order, and
  /// WriteToXml follows those indexes when it exports the guides.
  /// </summary>
  private ShapeGuideStorage shapeGuides;
  private DynamicArray<ushort> adjustValues;
  /// <summary>
  /// Autofit mode chosen by the child element: None for noAutofit, Normal for normAutofit and Rect
  /// for spAutoFit.
  /// </summary>
  internal ChartDefaults AutoFit;
  /// <summary>
  /// Fractions read from normAutofit. fontScale 1 and lineSpacingReduction 0 mean no scaling, and
  /// WriteToXml then omits both attributes.
  /// </summary>
  private double fontScale;
  private double lineSpacingReduction;

  /// <summary>
  /// Puts every field at its sentinel so a new instance reports nothing as set. AutoFit starts as
  /// None, so WriteToXml on a fresh instance still emits noAutofit.
  /// </summary>
  internal TextBodyProperties()
  {
    this.fontScale = 1;
    this.shapeGuides = ShapeGuideStorage.Create();
    this.adjustValues = new DynamicArray<ushort>(0);
    this.AutoFit = ChartDefaults.None;
    this.leftInset = this.rightInset = this.bottomInset = this.topInset = double.NaN;
    this.rotation = -1;
    this.HorizontalOverflowValue = this.VerticalOverflowValue = UnsetOverflow;
  }

  /// <summary>
  /// Returns true only when each field checked here is at its sentinel, null or zero value.
  /// AutoFit, fontScale, lineSpacingReduction and adjustValues are not checked, so instances that
  /// differ only in those still count as default.
  /// </summary>
  internal bool IsDefault()
  {
    return this.rotation == -1 && !this.SpaceFirstLastParagraph && this.HorizontalOverflowValue == UnsetOverflow && this.VerticalOverflowValue == UnsetOverflow && !this.verticalText.HasValue && !this.wrap.HasValue && !this.PercentageInUse && double.IsNaN(this.leftInset) && double.IsNaN(this.topInset) && double.IsNaN(this.rightInset) && double.IsNaN(this.bottomInset) && this.columnCount == 0 && this.columnSpacing == 0 && !this.RightToLeftColumns && !this.FromWordArt && (byte) this.AnchorAlignment == (byte) 0 && !this.AnchorCentered.HasValue && !this.forceAntiAlias && !this.upright && !this.compatibleLineSpacing && (int) this.PresetWarp == 0 && this.shapeGuides.IsEmpty();
  }

  /// <summary>
  /// Copies the listed fields from source one by one. adjustValues and shapeGuides are assigned as
  /// they stand, so whether the copy shares their storage depends on those types.
  /// </summary>
  internal TextBodyProperties(TextBodyProperties source)
  {
    this.adjustValues = source.adjustValues;
    this.AnchorAlignment = source.AnchorAlignment;
    this.AnchorCentered = source.AnchorCentered;
    this.fontScale = source.fontScale;
    this.lineSpacingReduction = source.lineSpacingReduction;
    this.AutoFit = source.AutoFit;
    this.columnCount = source.columnCount;
    this.RightToLeftColumns = source.RightToLeftColumns;
    this.compatibleLineSpacing = source.compatibleLineSpacing;
    this.forceAntiAlias = source.forceAntiAlias;
    this.FromWordArt = source.FromWordArt;
    this.HorizontalOverflowValue = source.HorizontalOverflowValue;
    this.bottomInset = source.bottomInset;
    this.leftInset = source.leftInset;
    this.rightInset = source.rightInset;
    this.topInset = source.topInset;
    this.SpaceFirstLastParagraph = source.SpaceFirstLastParagraph;
    this.PresetWarp = source.PresetWarp;
    this.rotation = source.rotation;
    this.shapeGuides = source.shapeGuides;
    this.columnSpacing = source.columnSpacing;
    this.upright = source.upright;
    this.wrap = source.wrap;
    this.VerticalOverflowValue = source.VerticalOverflowValue;
    this.verticalText = source.verticalText;
  }

  /// <summary>
  /// Shallow-style clone built on the copy constructor, with the same field coverage.
  /// </summary>
  internal TextBodyProperties Clone() => new TextBodyProperties(this);

  /// <summary>
  /// The getter returns NaN for UnsetRotation, 0 for the -1 default, and otherwise the raw value
  /// divided by 60000, so -2700000 gives -45. Because the setter stores 0 for 0.0, an explicit zero
  /// is written as rot="0", while the -1 default is left out.
  /// </summary>
  public double Rotation
  {
    get
    {
      if (this.rotation == UnsetRotation)
        return double.NaN;
      return this.rotation == -1 ? 0.0 : (double) this.rotation / RotationScale;
    }
    set
    {
      if (double.IsNaN(value))
      {
        this.rotation = UnsetRotation;
      }
      else
      {
        // Rounds away from zero after scaling. For example, 12.345678 * 60000 = 740740.68, which
        // is stored as 740741.
        this.rotation = (int) Math.Round(value * RotationScale, MidpointRounding.AwayFromZero);
      }
    }
  }

  public TextOrientation VerticalText
  {
    // Falls back to Horizontal when unset. The internal setter always makes the value explicit, so
    // WriteToXml then emits a vert attribute even for Horizontal.
    get => !this.verticalText.HasValue ? TextOrientation.Horizontal : this.verticalText.Value;
    internal set => this.verticalText = new TextOrientation?(value);
  }

  /// <summary>
  /// Sentinel tests. MergeFrom uses the inset tests to decide which of the other instance's values
  /// to copy.
  /// </summary>
  internal bool IsRotationUnset => this.rotation == UnsetRotation;

  internal bool IsRotationDefault => this.rotation == -1;

  internal bool IsLeftInsetUnset => double.IsNaN(this.leftInset);

  internal bool IsTopInsetUnset => double.IsNaN(this.topInset);

  internal bool IsRightInsetUnset => double.IsNaN(this.rightInset);

  internal bool IsBottomInsetUnset => double.IsNaN(this.bottomInset);

  /// <summary>
  /// Exposes PercentageInUse. Within this class, only IsDefault reads that field, and nothing here
  /// sets it.
  /// </summary>
  public bool IsUsingPercentage => this.PercentageInUse;

  /// <summary>
  /// Each inset getter returns the stored pixels or the default for its axis. Setting NaN through
  /// the internal setter marks the inset as unset again.
  /// </summary>
  public double InsetLeft
  {
    get => !double.IsNaN(this.leftInset) ? this.leftInset : DefaultHorizontalInset;
    internal set => this.leftInset = value;
  }

  public double InsetRight
  {
    get => !double.IsNaN(this.rightInset) ? this.rightInset : DefaultHorizontalInset;
    internal set => this.rightInset = value;
  }

  public double InsetTop
  {
    get => !double.IsNaN(this.topInset) ? this.topInset : DefaultVerticalInset;
    internal set => this.topInset = value;
  }

  public double InsetBottom
  {
    get => !double.IsNaN(this.bottomInset) ? this.bottomInset : DefaultVerticalInset;
    internal set => this.bottomInset = value;
  }

  public TextOverflowType HorizontalOverflow
  {
    get => this.HorizontalOverflowValue;
    internal set => this.HorizontalOverflowValue = value;
  }

  public TextOverflowType VerticalOverflow
  {
    get => this.VerticalOverflowValue;
    internal set => this.VerticalOverflowValue = value;
  }

  /// <summary>
  /// Treats an explicit Overflow the same as no attribute, so only Clip and Ellipsis make this
  /// return false.
  /// </summary>
  internal bool IsVerticalOverflowUnset() => this.VerticalOverflowValue == TextOverflowType.Overflow || this.VerticalOverflowValue == UnsetOverflow;

  internal bool IsHorizontalOverflowUnset() => this.HorizontalOverflowValue == TextOverflowType.Overflow || this.HorizontalOverflowValue == UnsetOverflow;

  public bool WrapText
  {
    // Null and false both report false here. The setter makes the value explicit, so it is then
    // always written as square or none.
    get => this.wrap.HasValue && this.wrap.Value;
    set => this.wrap = new bool?(value);
  }

  /// <summary>
  /// Unlike WrapText, an unspecified wrap counts as enabled. After ReadFromXml the field always has
  /// a value, so the two differ only for instances built in code.
  /// </summary>
  internal bool IsWrapEnabled() => !this.wrap.HasValue || this.wrap.Value;

  public GrapeCity.Spreadsheet.Drawing.VerticalAnchor VerticalAnchor
  {
    // Converts between the two enums by their underlying values, so their members must line up
    // numerically for the mapping to hold.
    get => (GrapeCity.Spreadsheet.Drawing.VerticalAnchor) this.AnchorAlignment;
    internal set => this.AnchorAlignment = (GrapeCity.Spreadsheet.VerticalAlignment) value;
  }

  public bool HorizontalCenter
  {
    // Reports false when unset. Setting the value, even to false, makes anchorCtr appear in the
    // output.
    get => this.AnchorCentered.HasValue && this.AnchorCentered.Value;
    internal set => this.AnchorCentered = new bool?(value);
  }

  /// <summary>
  /// Maps a prst attribute value to the enum. Unknown names fall to the default case and give
  /// TextNoShape, and so does a missing attribute, because a null string in a switch also reaches
  /// the default case.
  /// </summary>
  private TextWarpPreset ParsePresetWarp(string name)
  {
    switch (name)
    {
      case "textNoShape":
        return TextWarpPreset.TextNoShape;
      case "textPlain":
        return TextWarpPreset.TextPlain;
      case "textStop":
        return TextWarpPreset.TextStop;
      case "textTriangle":
        return TextWarpPreset.TextTriangle;
      case "textTriangleInverted":
        return TextWarpPreset.TextTriangleInverted;
      case "textChevron":
        return TextWarpPreset.TextChevron;
      case "textChevronInverted":
        return TextWarpPreset.TextChevronInverted;
      case "textRingInside":
        return TextWarpPreset.TextRingInside;
      case "textRingOutside":
        return TextWarpPreset.TextRingOutside;
      case "textArchUp":
        return TextWarpPreset.TextArchUp;
      case "textArchDown":
        return TextWarpPreset.TextArchDown;
      case "textCircle":
        return TextWarpPreset.TextCircle;
      case "textButton":
        return TextWarpPreset.TextButton;
      case "textArchUpPour":
        return TextWarpPreset.TextArchUpPour;
      case "textArchDownPour":
        return TextWarpPreset.TextArchDownPour;
      case "textCirclePour":
        return TextWarpPreset.TextCirclePour;
      case "textButtonPour":
        return TextWarpPreset.TextButtonPour;
      case "textCurveUp":
        return TextWarpPreset.TextCurveUp;
      case "textCurveDown":
        return TextWarpPreset.TextCurveDown;
      case "textCanUp":
        return TextWarpPreset.TextCanUp;
      case "textCanDown":
        return TextWarpPreset.TextCanDown;
      case "textWave1":
        return TextWarpPreset.TextWave1;
      case "textWave2":
        return TextWarpPreset.TextWave2;
      case "textDoubleWave1":
        return TextWarpPreset.TextDoubleWave1;
      case "textWave4":
        return TextWarpPreset.TextWave4;
      case "textInflate":
        return TextWarpPreset.TextInflate;
      case "textDeflate":
        return TextWarpPreset.TextDeflate;
      case "textInflateBottom":
        return TextWarpPreset.TextInflateBottom;
      case "textDeflateBottom":
        return TextWarpPreset.TextDeflateBottom;
      case "textInflateTop":
        return TextWarpPreset.TextInflateTop;
      case "textDeflateTop":
        return TextWarpPreset.TextDeflateTop;
      case "textDeflateInflate":
        return TextWarpPreset.TextDeflateInflate;
      case "textDeflateInflateDeflate":
        return TextWarpPreset.TextDeflateInflateDeflate;
      case "textFadeRight":
        return TextWarpPreset.TextFadeRight;
      case "textFadeLeft":
        return TextWarpPreset.TextFadeLeft;
      case "textFadeUp":
        return TextWarpPreset.TextFadeUp;
      case "textFadeDown":
        return TextWarpPreset.TextFadeDown;
      case "textSlantUp":
        return TextWarpPreset.TextSlantUp;
      case "textSlantDown":
        return TextWarpPreset.TextSlantDown;
      case "textCascadeUp":
        return TextWarpPreset.TextCascadeUp;
      case "textCascadeDown":
        return TextWarpPreset.TextCascadeDown;
      default:
        return TextWarpPreset.TextNoShape;
    }
  }

  /// <summary>
  /// Expects the reader on the bodyPr start element. For a non-empty element it returns with the
  /// reader on the matching end element. For an empty element it returns right after the attribute
  /// loop. Malformed numbers in the numeric attributes make long.Parse or int.Parse throw, and
  /// nothing here catches that.
  /// </summary>
  internal void ReadFromXml(
    XmlReader reader,
    PackagePart part,
    GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter unitConverter)
  {
    // Wrap is set to true before the attributes are read, so a bodyPr without a wrap attribute
    // reads as wrapping and is written back as wrap="square". Only "none" turns it off.
    this.wrap = new bool?(true);
    CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
    // Captured before moving to the attributes, because XmlReader reports IsEmptyElement as false
    // while positioned on an attribute.
    bool isEmptyElement = reader.IsEmptyElement;
    if (reader.MoveToFirstAttribute())
    {
      do
      {
        switch (reader.LocalName)
        {
          // Only ctr, b, just and dist are mapped. Any other value, including t, leaves
          // AnchorAlignment as it was.
          case "anchor":
            string str1 = reader.Value;
            if (!(str1 == "ctr"))
            {
              if (!(str1 == "b"))
              {
                if (!(str1 == "just"))
                {
                  if (str1 == "dist")
                  {
                    this.AnchorAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Distributed;
                    continue;
                  }
                  continue;
                }
                this.AnchorAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Justify;
                continue;
              }
              this.AnchorAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Bottom;
              continue;
            }
            this.AnchorAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Center;
            continue;
          case "anchorCtr":
            this.AnchorCentered = new bool?(OpenXmlHelper.ReadAttributeAsBoolean(reader));
            continue;
          // Inset attributes are EMUs and are converted to pixels. For example, the bIns value
          // becomes bottomInset in pixels, and WriteToXml converts it back with PixelsToEmus.
          case "bIns":
            this.bottomInset = unitConverter.EmusToPixelsFP(long.Parse(reader.Value, (IFormatProvider) invariantCultureInfo));
            continue;
          case "compatLnSpc":
            this.compatibleLineSpacing = OpenXmlHelper.ReadAttributeAsBoolean(reader);
            continue;
          case "fromWordArt":
            this.FromWordArt = OpenXmlHelper.ReadAttributeAsBoolean(reader);
            continue;
          case "forceAA":
            this.forceAntiAlias = OpenXmlHelper.ReadAttributeAsBoolean(reader);
            continue;
          // Unrecognised overflow values leave the field as it was, usually UnsetOverflow.
          case "horzOverflow":
            string str2 = reader.Value;
            if (!(str2 == "overflow"))
            {
              if (!(str2 == "clip"))
              {
                if (str2 == "ellipsis")
                {
                  this.HorizontalOverflowValue = TextOverflowType.Ellipsis;
                  continue;
                }
                continue;
              }
              this.HorizontalOverflowValue = TextOverflowType.Clip;
              continue;
            }
            this.HorizontalOverflowValue = TextOverflowType.Overflow;
            continue;
          case "lIns":
            this.leftInset = unitConverter.EmusToPixelsFP(long.Parse(reader.Value, (IFormatProvider) invariantCultureInfo));
            continue;
          case "numCol":
            // Stored as the integer read. A value of 0 is indistinguishable from absent when
            // writing.
            this.columnCount = int.Parse(reader.Value, (IFormatProvider) invariantCultureInfo);
            continue;
          case "rIns":
            this.rightInset = unitConverter.EmusToPixelsFP(long.Parse(reader.Value, (IFormatProvider) invariantCultureInfo));
            continue;
          case "rot":
            // Kept as the raw scaled integer and divided only in the Rotation getter, so reading
            // and writing round-trip the exact value.
            this.rotation = int.Parse(reader.Value, (IFormatProvider) invariantCultureInfo);
            continue;
          case "rtlCol":
            this.RightToLeftColumns = OpenXmlHelper.ReadAttributeAsBoolean(reader);
            continue;
          case "spcCol":
            this.columnSpacing = int.Parse(reader.Value, (IFormatProvider) invariantCultureInfo);
            continue;
          case "spcFirstLastPara":
            this.SpaceFirstLastParagraph = OpenXmlHelper.ReadAttributeAsBoolean(reader);
            continue;
          case "tIns":
            this.topInset = unitConverter.EmusToPixelsFP(long.Parse(reader.Value, (IFormatProvider) invariantCultureInfo));
            continue;
          case "upright":
            this.upright = OpenXmlHelper.ReadAttributeAsBoolean(reader);
            continue;
          // Both vert and mongolianVert become Downward, and Downward is always written as vert,
          // so mongolianVert comes back out as vert. Values not listed leave verticalText
          // unchanged.
          case "vert":
            string str3 = reader.Value;
            if (!(str3 == "horz"))
            {
              if (!(str3 == "vert") && !(str3 == "mongolianVert"))
              {
                if (!(str3 == "eaVert"))
                {
                  if (!(str3 == "vert270"))
                  {
                    if (!(str3 == "wordArtVert"))
                    {
                      if (str3 == "wordArtVertRtl")
                      {
                        this.verticalText = new TextOrientation?(TextOrientation.HorizontalRotatedFarEastRTL);
                        continue;
                      }
                      continue;
                    }
                    this.verticalText = new TextOrientation?(TextOrientation.HorizontalRotatedFarEast);
                    continue;
                  }
                  this.verticalText = new TextOrientation?(TextOrientation.Upward);
                  continue;
                }
                this.verticalText = new TextOrientation?(TextOrientation.Vertical);
                continue;
              }
              this.verticalText = new TextOrientation?(TextOrientation.Downward);
              continue;
            }
            this.verticalText = new TextOrientation?(TextOrientation.Horizontal);
            continue;
          case "vertOverflow":
            string str4 = reader.Value;
            if (!(str4 == "overflow"))
            {
              if (!(str4 == "ellipsis"))
              {
                if (str4 == "clip")
                {
                  this.VerticalOverflowValue = TextOverflowType.Clip;
                  continue;
                }
                continue;
              }
              this.VerticalOverflowValue = TextOverflowType.Ellipsis;
              continue;
            }
            this.VerticalOverflowValue = TextOverflowType.Overflow;
            continue;
          case "wrap":
            // Any value other than none keeps the true that was set before the attribute loop.
            if (!(reader.Value == "none"))
              continue;
            this.wrap = new bool?(false);
            continue;
          default:
            continue;
        }
      }
      while (reader.MoveToNextAttribute());
    }
    if (isEmptyElement)
      return;
    // Walks the children of bodyPr. The first EndElement seen ends the method, and it belongs to
    // bodyPr because unknown children are skipped whole.
    while (reader.Read())
    {
      switch (reader.NodeType)
      {
        case XmlNodeType.Element:
          switch (reader.LocalName)
          {
            // Sets Normal even when there are no attributes, in which case the current fontScale
            // and lineSpacingReduction are kept. The reader is left on the last attribute, and the
            // next Read moves past the element.
            case "normAutofit":
              this.AutoFit = ChartDefaults.Normal;
              if (reader.MoveToFirstAttribute())
              {
                do
                {
                  switch (reader.LocalName)
                  {
                    case "fontScale":
                      // Values are in 100000ths, so 62500 becomes 0.625.
                      this.fontScale = (double) long.Parse(reader.Value, (IFormatProvider) invariantCultureInfo) / 100000.0;
                      break;
                    case "lnSpcReduction":
                      this.lineSpacingReduction = (double) long.Parse(reader.Value, (IFormatProvider) invariantCultureInfo) / 100000.0;
                      break;
                  }
                }
                while (reader.MoveToNextAttribute());
                continue;
              }
              continue;
            case "prstTxWarp":
              // GetAttribute returns null when prst is missing, and ParsePresetWarp turns that
              // into TextNoShape. The guide list import then fills adjustValues and shapeGuides
              // from the element's content.
              this.PresetWarp = this.ParsePresetWarp(reader.GetAttribute("prst"));
              ShapeProperties.ImportShapeGuideList(reader, ref this.adjustValues, ref this.shapeGuides);
              continue;
            case "noAutofit":
              this.AutoFit = ChartDefaults.None;
              continue;
            case "spAutoFit":
              this.AutoFit = ChartDefaults.Rect;
              continue;
            default:
              // Skips the whole unknown element, including nested content, so its end tag never
              // reaches the EndElement case below.
              OpenXmlHelper.IgnoreReadingElement(reader);
              continue;
          }
        case XmlNodeType.EndElement:
          return;
        default:
          continue;
      }
    }
  }

  /// <summary>
  /// Writes a single bodyPr element using the given prefix, but its child elements always use the
  /// "a" prefix. Attributes appear only when their fields are set. After the attributes come
  /// prstTxWarp, when present, and then exactly one autofit element.
  /// </summary>
  internal void WriteToXml(
    XmlWriter writer,
    PackagePart part,
    ExportContext context,
    string prefix = "a")
  {
    CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
    GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter unitConverter = context.UnitConverter;
    writer.WriteStartElement(prefix, "bodyPr", (string) null);
    // Any rotation other than -1 is written as the raw scaled integer.
    if (this.rotation != -1)
      writer.WriteAttributeString("rot", this.rotation.ToString((IFormatProvider) invariantCultureInfo));
    if (this.SpaceFirstLastParagraph)
      writer.WriteAttributeString("spcFirstLastPara", "1");
    // UnsetOverflow has no case here, so an unset overflow writes no attribute.
    switch (this.VerticalOverflowValue)
    {
      case TextOverflowType.Overflow:
        writer.WriteAttributeString("vertOverflow", "overflow");
        break;
      case TextOverflowType.Clip:
        writer.WriteAttributeString("vertOverflow", "clip");
        break;
      case TextOverflowType.Ellipsis:
        writer.WriteAttributeString("vertOverflow", "ellipsis");
        break;
    }
    switch (this.HorizontalOverflowValue)
    {
      case TextOverflowType.Overflow:
        writer.WriteAttributeString("horzOverflow", "overflow");
        break;
      case TextOverflowType.Clip:
        writer.WriteAttributeString("horzOverflow", "clip");
        break;
      case TextOverflowType.Ellipsis:
        writer.WriteAttributeString("horzOverflow", "ellipsis");
        break;
    }
    // Written only when verticalText was read or set. Each value is the reverse of the mapping
    // used in ReadFromXml.
    if (this.verticalText.HasValue)
    {
      switch (this.verticalText.Value)
      {
        case TextOrientation.Horizontal:
          writer.WriteAttributeString("vert", "horz");
          break;
        case TextOrientation.Downward:
          writer.WriteAttributeString("vert", "vert");
          break;
        case TextOrientation.HorizontalRotatedFarEast:
          writer.WriteAttributeString("vert", "wordArtVert");
          break;
        case TextOrientation.HorizontalRotatedFarEastRTL:
          writer.WriteAttributeString("vert", "wordArtVertRtl");
          break;
        case TextOrientation.Vertical:
          writer.WriteAttributeString("vert", "eaVert");
          break;
        case TextOrientation.Upward:
          writer.WriteAttributeString("vert", "vert270");
          break;
      }
    }
    // True is written as square and false as none. A null wrap writes nothing.
    if (this.wrap.HasValue)
    {
      string localName = "wrap";
      bool? nullable = this.wrap;
      int num = nullable.HasValue ? (nullable.GetValueOrDefault() ? 1 : 0) : 0;
      string attributeValue = num != 0 ? "square" : "none";
      writer.WriteAttributeString(localName, attributeValue);
    }
    // Each inset that is not NaN is converted from pixels back to EMUs. Explicit zeros, such as
    // those set by ResetInsets, are written as 0.
    if (!double.IsNaN(this.leftInset))
      writer.WriteAttributeString("lIns", unitConverter.PixelsToEmus(this.leftInset).ToString((IFormatProvider) invariantCultureInfo));
    if (!double.IsNaN(this.topInset))
      writer.WriteAttributeString("tIns", unitConverter.PixelsToEmus(this.topInset).ToString((IFormatProvider) invariantCultureInfo));
    if (!double.IsNaN(this.rightInset))
      writer.WriteAttributeString("rIns", unitConverter.PixelsToEmus(this.rightInset).ToString((IFormatProvider) invariantCultureInfo));
    if (!double.IsNaN(this.bottomInset))
      writer.WriteAttributeString("bIns", unitConverter.PixelsToEmus(this.bottomInset).ToString((IFormatProvider) invariantCultureInfo));
    // Zero column count and zero spacing are left out, matching their constructor default.
    if (this.columnCount != 0)
      writer.WriteAttributeString("numCol", this.columnCount.ToString((IFormatProvider) invariantCultureInfo));
    if (this.columnSpacing != 0)
      writer.WriteAttributeString("spcCol", this.columnSpacing.ToString((IFormatProvider) invariantCultureInfo));
    if (this.RightToLeftColumns)
      writer.WriteAttributeString("rtlCol", "1");
    if (this.FromWordArt)
      writer.WriteAttributeString("fromWordArt", "1");
    // An AnchorAlignment value without a case here writes no anchor attribute.
    switch (this.AnchorAlignment)
    {
      case GrapeCity.Spreadsheet.VerticalAlignment.Top:
        writer.WriteAttributeString("anchor", "t");
        break;
      case GrapeCity.Spreadsheet.VerticalAlignment.Center:
        writer.WriteAttributeString("anchor", "ctr");
        break;
      case GrapeCity.Spreadsheet.VerticalAlignment.Bottom:
        writer.WriteAttributeString("anchor", "b");
        break;
      case GrapeCity.Spreadsheet.VerticalAlignment.Justify:
        writer.WriteAttributeString("anchor", "just");
        break;
      case GrapeCity.Spreadsheet.VerticalAlignment.Distributed:
        writer.WriteAttributeString("anchor", "dist");
        break;
    }
    // Written whenever it has a value: true as 1 and false as 0, so an explicit false survives a
    // round trip.
    if (this.AnchorCentered.HasValue)
    {
      string localName = "anchorCtr";
      bool? nullable = this.AnchorCentered;
      int num = nullable.HasValue ? (nullable.GetValueOrDefault() ? 1 : 0) : 0;
      string attributeValue = num != 0 ? "1" : "0";
      writer.WriteAttributeString(localName, attributeValue);
    }
    if (this.forceAntiAlias)
      writer.WriteAttributeString("forceAA", "1");
    if (this.upright)
      writer.WriteAttributeString("upright", "1");
    if (this.compatibleLineSpacing)
      writer.WriteAttributeString("compatLnSpc", "1");
    // The warp element is written when adjust values exist or a preset other than textNoShape is
    // set, so a preset read with an empty avLst is kept on save.
    if (this.adjustValues._size != 0 || this.PresetWarp != TextWarpPreset.TextNoShape)
    {
      writer.WriteStartElement("a", "prstTxWarp", (string) null);
      this.WritePresetWarp(writer, this.PresetWarp);
      writer.WriteStartElement("a", "avLst", (string) null);
      // Each stored index in adjustValues selects a guide in the shapeGuides storage. Export
      // writes that guide inside avLst, in the order of the indexes.
      ushort[] innerArray = this.adjustValues._innerArray;
      ShapeGuide[] innerArray1 = this.shapeGuides._shapeGuides._innerArray;
      int size = this.adjustValues._size;
      for (int index = 0; index < size; ++index)
        innerArray1[(int) innerArray[index]].Export(writer, ref this.shapeGuides);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
    // None emits noAutofit explicitly rather than leaving the element out.
    switch (this.AutoFit)
    {
      case ChartDefaults.None:
        OpenXmlHelper.WriteSelfCloseElement(writer, "a", "noAutofit");
        break;
      case ChartDefaults.Normal:
        // Defaults (scale 1, reduction 0) write an element without attributes, so normal autofit
        // with default values is kept. For example, fontScale 0.925 is written as 92500.
        writer.WriteStartElement("a", "normAutofit", (string) null);
        if (this.fontScale != 1 || this.lineSpacingReduction != 0)
        {
          // The scaled values are rounded to whole numbers before formatting.
          writer.WriteAttributeString("fontScale", ((long) Math.Round(this.fontScale * 100000.0)).ToString((IFormatProvider) invariantCultureInfo));
          writer.WriteAttributeString("lnSpcReduction", ((long) Math.Round(this.lineSpacingReduction * 100000.0)).ToString((IFormatProvider) invariantCultureInfo));
        }
        writer.WriteEndElement();
        break;
      case ChartDefaults.Rect:
        OpenXmlHelper.WriteSelfCloseElement(writer, "a", "spAutoFit");
        break;
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Reverse of ParsePresetWarp. A value with no case here writes no prst attribute, which leaves
  /// prstTxWarp without one.
  /// </summary>
  private void WritePresetWarp(XmlWriter writer, TextWarpPreset preset)
  {
    switch (preset)
    {
      case TextWarpPreset.TextNoShape:
        writer.WriteAttributeString("prst", "textNoShape");
        break;
      case TextWarpPreset.TextPlain:
        writer.WriteAttributeString("prst", "textPlain");
        break;
      case TextWarpPreset.TextStop:
        writer.WriteAttributeString("prst", "textStop");
        break;
      case TextWarpPreset.TextTriangle:
        writer.WriteAttributeString("prst", "textTriangle");
        break;
      case TextWarpPreset.TextTriangleInverted:
        writer.WriteAttributeString("prst", "textTriangleInverted");
        break;
      case TextWarpPreset.TextChevron:
        writer.WriteAttributeString("prst", "textChevron");
        break;
      case TextWarpPreset.TextChevronInverted:
        writer.WriteAttributeString("prst", "textChevronInverted");
        break;
      case TextWarpPreset.TextRingInside:
        writer.WriteAttributeString("prst", "textRingInside");
        break;
      case TextWarpPreset.TextRingOutside:
        writer.WriteAttributeString("prst", "textRingOutside");
        break;
      case TextWarpPreset.TextArchUp:
        writer.WriteAttributeString("prst", "textArchUp");
        break;
      case TextWarpPreset.TextArchDown:
        writer.WriteAttributeString("prst", "textArchDown");
        break;
      case TextWarpPreset.TextCircle:
        writer.WriteAttributeString("prst", "textCircle");
        break;
      case TextWarpPreset.TextButton:
        writer.WriteAttributeString("prst", "textButton");
        break;
      case TextWarpPreset.TextArchUpPour:
        writer.WriteAttributeString("prst", "textArchUpPour");
        break;
      case TextWarpPreset.TextArchDownPour:
        writer.WriteAttributeString("prst", "textArchDownPour");
        break;
      case TextWarpPreset.TextCirclePour:
        writer.WriteAttributeString("prst", "textCirclePour");
        break;
      case TextWarpPreset.TextButtonPour:
        writer.WriteAttributeString("prst", "textButtonPour");
        break;
      case TextWarpPreset.TextCurveUp:
        writer.WriteAttributeString("prst", "textCurveUp");
        break;
      case TextWarpPreset.TextCurveDown:
        writer.WriteAttributeString("prst", "textCurveDown");
        break;
      case TextWarpPreset.TextCanUp:
        writer.WriteAttributeString("prst", "textCanUp");
        break;
      case TextWarpPreset.TextCanDown:
        writer.WriteAttributeString("prst", "textCanDown");
        break;
      case TextWarpPreset.TextWave1:
        writer.WriteAttributeString("prst", "textWave1");
        break;
      case TextWarpPreset.TextWave2:
        writer.WriteAttributeString("prst", "textWave2");
        break;
      case TextWarpPreset.TextDoubleWave1:
        writer.WriteAttributeString("prst", "textDoubleWave1");
        break;
      case TextWarpPreset.TextWave4:
        writer.WriteAttributeString("prst", "textWave4");
        break;
      case TextWarpPreset.TextInflate:
        writer.WriteAttributeString("prst", "textInflate");
        break;
      case TextWarpPreset.TextDeflate:
        writer.WriteAttributeString("prst", "textDeflate");
        break;
      case TextWarpPreset.TextInflateBottom:
        writer.WriteAttributeString("prst", "textInflateBottom");
        break;
      case TextWarpPreset.TextDeflateBottom:
        writer.WriteAttributeString("prst", "textDeflateBottom");
        break;
      case TextWarpPreset.TextInflateTop:
        writer.WriteAttributeString("prst", "textInflateTop");
        break;
      case TextWarpPreset.TextDeflateTop:
        writer.WriteAttributeString("prst", "textDeflateTop");
        break;
      case TextWarpPreset.TextDeflateInflate:
        writer.WriteAttributeString("prst", "textDeflateInflate");
        break;
      case TextWarpPreset.TextDeflateInflateDeflate:
        writer.WriteAttributeString("prst", "textDeflateInflateDeflate");
        break;
      case TextWarpPreset.TextFadeRight:
        writer.WriteAttributeString("prst", "textFadeRight");
        break;
      case TextWarpPreset.TextFadeLeft:
        writer.WriteAttributeString("prst", "textFadeLeft");
        break;
      case TextWarpPreset.TextFadeUp:
        writer.WriteAttributeString("prst", "textFadeUp");
        break;
      case TextWarpPreset.TextFadeDown:
        writer.WriteAttributeString("prst", "textFadeDown");
        break;
      case TextWarpPreset.TextSlantUp:
        writer.WriteAttributeString("prst", "textSlantUp");
        break;
      case TextWarpPreset.TextSlantDown:
        writer.WriteAttributeString("prst", "textSlantDown");
        break;
      case TextWarpPreset.TextCascadeUp:
        writer.WriteAttributeString("prst", "textCascadeUp");
        break;
      case TextWarpPreset.TextCascadeDown:
        writer.WriteAttributeString("prst", "textCascadeDown");
        break;
    }
  }

  /// <summary>
  /// Sets the insets to zero rather than NaN, so all four count as set. The getters then return 0
  /// instead of the defaults, and WriteToXml writes all four as 0.
  /// </summary>
  internal void ResetInsets()
  {
    this.leftInset = this.rightInset = this.bottomInset = this.topInset = 0.0;
  }

  /// <summary>
  /// Copies from other only the values it has set, and leaves the rest of this instance alone. For
  /// example, if this has left 5 and top unset, and other has left unset and top 2, the result is
  /// left 5 and top 2. Rotation is taken only when it is neither UnsetRotation nor -1.
  /// </summary>
  internal void MergeFrom(TextBodyProperties other)
  {
    if (other.rotation != UnsetRotation && other.rotation != -1 && !double.IsNaN((double) other.rotation))
      this.rotation = other.rotation;
    if (other.AnchorCentered.HasValue)
      this.AnchorCentered = other.AnchorCentered;
    // Copied without any check, so other's AnchorAlignment always replaces this one, even when
    // other's is the default value.
    this.AnchorAlignment = other.AnchorAlignment;
    if (other.HorizontalOverflowValue != UnsetOverflow)
      this.HorizontalOverflowValue = other.HorizontalOverflowValue;
    if (other.VerticalOverflowValue != UnsetOverflow)
      this.VerticalOverflowValue = other.VerticalOverflowValue;
    if (other.verticalText.HasValue)
      this.verticalText = other.verticalText;
    if (other.wrap.HasValue)
      this.wrap = other.wrap;
    if (!other.IsLeftInsetUnset)
      this.leftInset = other.leftInset;
    if (!other.IsTopInsetUnset)
      this.topInset = other.topInset;
    if (!other.IsRightInsetUnset)
      this.rightInset = other.rightInset;
    // The bottom inset is handled through an early return, so any step added after it would be
    // skipped whenever other's bottom inset is unset.
    if (other.IsBottomInsetUnset)
      return;
    this.bottomInset = other.bottomInset;
  }

  /// <summary>
  /// Changes this instance in place. Rotation and each inset that equal the inherited value are
  /// reset to their unset state. For example, with an inherited left of 9.6, an own left of 9.6
  /// becomes NaN, while an own top of 3 stays. Because NaN never equals NaN, an unset inherited
  /// inset never clears anything.
  /// </summary>
  internal TextBodyProperties RemoveInheritedValues(TextBodyProperties inherited)
  {
    if (inherited.rotation == this.rotation)
      this.rotation = -1;
    if (inherited.leftInset == this.leftInset)
      this.leftInset = double.NaN;
    if (inherited.topInset == this.topInset)
      this.topInset = double.NaN;
    if (inherited.rightInset == this.rightInset)
      this.rightInset = double.NaN;
    if (inherited.bottomInset == this.bottomInset)
      this.bottomInset = double.NaN;
    // Returns null when all five values end up unset. Other fields such as wrap or verticalText
    // are not considered, so settings held only in them are lost to a caller that drops the null
    // result.
    return this.rotation == -1 && double.IsNaN(this.leftInset) && double.IsNaN(this.topInset) && double.IsNaN(this.rightInset) && double.IsNaN(this.bottomInset) ? (TextBodyProperties) null : this;
  }
}
