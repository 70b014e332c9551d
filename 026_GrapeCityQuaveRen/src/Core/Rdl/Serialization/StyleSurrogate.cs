/*
 * Converts a report Style between its XML element and a Style object, in both directions.
 * ReadObject walks the children of a Style element until the matching end tag. It sends each child
 * either to extension-namespace handling or to standard handling, and hands border groups, Border
 * elements and BackgroundImage to dedicated readers that fill sub-objects. WriteObject works the
 * other way: three collector methods gather the properties that are not inherited into name/value
 * lists, and the element is left out entirely when every list is empty and there is no background
 * image. Otherwise it writes standard properties, prefixed extension properties, the background
 * image and then borders, in a format chosen by IsRdl2008. The readers share lineNumber and
 * linePosition for error positions, and the defaultBorderColorMissing flag is reset at the start
 * of each read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.PageReportModel;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  /// <summary>
  /// Serializer for one Style element. Without an instance it creates a fresh Style per read; with
  /// one it fills that object in place.
  /// </summary>
  internal sealed class StyleSurrogate : ReportObjectSerializer
  {
    /// <summary>
    /// Target of ReadObject when supplied. Properties not present in the XML keep whatever values
    /// this instance already had.
    /// </summary>
    readonly Style style;
    /// <summary>
    /// Line of the most recently entered child element. ReadObject, ReadBorder and
    /// ReadBackgroundImage update it, but the ReadBorderColorStyleWidth overloads do not, so inside
    /// a border group it still points at the enclosing element.
    /// </summary>
    int lineNumber;
    /// <summary>
    /// Column paired with lineNumber. It is passed with it to ValueValidator when NumeralVariant or
    /// BackgroundImage Source fails validation.
    /// </summary>
    int linePosition;

    /// <summary>
    /// Local names of the children that ReadObject accepts only in the extension namespace. The
    /// write side uses the same names for the "dd"-prefixed elements, so a round trip keeps them
    /// matched.
    /// </summary>
    private const string NameElementName = "Name";
    private const string ParentElementName = "Parent";
    private const string TypeElementName = "Type";
    private const string CharacterSpacingElementName = "CharacterSpacing";
    private const string LineSpacingElementName = "LineSpacing";
    private const string TextJustifyElementName = "TextJustify";
    private const string WrapModeElementName = "WrapMode";
    private const string HeadingLevelElementName = "HeadingLevel";
    private const string ShrinkToFitElementName = "ShrinkToFit";
    private const string MinCondenseRateElementName = "MinCondenseRate";
    private const string AngleElementName = "Angle";
    private const string NumberingStyleElementName = "NumberingStyle";
    private const string MaxLevelElementName = "MaxLevel";
    private const string LabelExpressionElementName = "LabelExpression";
    private const string LeadingCharElementName = "LeadingChar";
    private const string TextIndentElementName = "TextIndent";
    private const string StyleNameElementName = "StyleName";

    /// <summary>
    /// Used when no existing Style should be filled; each ReadObject call then returns a new Style.
    /// </summary>
    public StyleSurrogate(RdlManager manager)
      : base(manager)
    {
    }

    /// <summary>
    /// Binds the serializer to an existing Style so that reading overlays XML values onto it rather
    /// than building a new object.
    /// </summary>
    public StyleSurrogate(RdlManager manager, Style instance)
      : base(manager)
    {
      style = instance;
    }

    /// <summary>
    /// Besides naming the element, ReadObject compares this value with end-tag local names to know
    /// when the Style element is finished.
    /// </summary>
    public override string ElementName
    {
      get { return "Style"; }
    }

    public override Type ObjectType
    {
      get { return typeof(Style); }
    }

    /// <summary>
    /// Starts true and becomes false only when a BorderColor group with a Default child is read.
    /// Side colours alone leave it true.
    /// </summary>
    private bool defaultBorderColorMissing = true;

    /// <summary>
    /// Reports, after a read, whether the Style had no BorderColor Default. An empty or absent
    /// BorderColor leaves it true.
    /// </summary>
    public bool DefaultBorderColorMissing
    {
      get { return defaultBorderColorMissing; }
    }

    /// <summary>
    /// Expects the reader to sit on the Style start element. The loop consumes children until an
    /// end tag whose local name equals ElementName, comparing local names only, and then returns
    /// the filled Style.
    /// </summary>
    protected override object ReadObject(ReportXmlReader reader)
    {
      Manager.RegisterVerbose("Begin Style Surrogate OnRead");
      // Reusing the bound instance means repeated reads with the same surrogate write into one
      // shared object.
      Style sty = (style ?? new Style());
      // Reset per read so that a value left over from an earlier Style cannot leak into this one.
      defaultBorderColorMissing = true;
      // A self-closed Style has no children. It returns at once, so an instance passed in comes
      // back unchanged and the flag stays true.
      if (reader.IsEmptyElement)
        return sty;
      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            // Captured before the value is read so that later validation errors can point at this
            // element.
            lineNumber = reader.LineNumber;
            linePosition = reader.LinePosition;
            // Elements in the extension namespace are matched against the extension names. An
            // unrecognised extension name falls to the empty default and is passed over with no
            // warning or Skip.
            if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
            {
              switch (reader.LocalName)
              {
                case NameElementName:
                  sty.Name = reader.ReadString();
                  break;
                case ParentElementName:
                  sty.ParentName = reader.ReadString();
                  break;
                case TypeElementName:
                  // Enum.Parse here is case-sensitive with no try/catch, so a Type text that
                  // matches no StyleType member raises ArgumentException out of ReadObject.
                  // "normal" parses because that member exists.
                  var paramParsed = (StyleType)Enum.Parse(typeof(StyleType), reader.ReadString());
                  sty.Type = paramParsed;
                  break;
                case LineSpacingElementName:
                  // LineSpacing and CharacterSpacing are checked against bounds converted to
                  // points with ToPoints. This differs from the fixed numeric bounds used for
                  // FontSize and padding below.
                  sty.LineSpacing = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(sty.LineSpacing),
                                                                            Validator2.lengthMin.ToPoints(),
                                                                            Validator2.lengthMax.ToPoints());
                  break;
                case CharacterSpacingElementName:
                  sty.CharacterSpacing = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(sty.CharacterSpacing),
                                                                                 Validator2.lengthMin.ToPoints(),
                                                                                 Validator2.lengthMax.ToPoints());
                  break;
                case TextJustifyElementName:
                  sty.TextJustify = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case WrapModeElementName:
                  sty.WrapMode = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case StyleNameElementName:
                  sty.StyleName = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case HeadingLevelElementName:
                  sty.HeadingLevel = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case ShrinkToFitElementName:
                  sty.ShrinkToFit = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case MinCondenseRateElementName:
                  // MinCondenseRate is parsed with an Integer result type. Every other extension
                  // property except the two spacings is parsed with the default result type.
                  sty.MinCondenseRate = ExpressionInfo.Parse(reader.ReadString(),
                                                             ExpressionResultType.Integer);
                  break;
                case AngleElementName:
                  sty.Angle = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case NumberingStyleElementName:
                  sty.NumberingStyle = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case MaxLevelElementName:
                  sty.MaxLevel = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case LabelExpressionElementName:
                  sty.LabelExpression = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case LeadingCharElementName:
                  sty.LeadingChar = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case TextIndentElementName:
                  sty.TextIndent = ExpressionInfo.Parse(reader.ReadString());
                  break;
                default:
                  break;
              }
            }
            else
            {
              // Standard-namespace children. Any name not listed triggers a warning and a Skip of
              // its whole subtree, so unknown nested content is never interpreted.
              switch (reader.LocalName)
              {
                case BorderColorElementName:
                  // The three border groups share one method name, and C# overload resolution
                  // picks the body from the static type of the sub-object passed. Each call fills
                  // sty's existing sub-object rather than replacing it.
                  ReadBorderColorStyleWidth(reader, sty.BorderColor);
                  break;
                case BorderStyleElementName:
                  ReadBorderColorStyleWidth(reader, sty.BorderStyle);
                  break;
                case BorderWidthElementName:
                  ReadBorderColorStyleWidth(reader, sty.BorderWidth);
                  break;
                case BackgroundColorElementName:
                  sty.BackgroundColor = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case BackgroundGradientTypeElementName:
                  sty.BackgroundGradientType = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case BackgroundGradientEndColorElementName:
                  sty.BackgroundGradientEndColor = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case BackgroundImageElementName:
                  // BackgroundImage is filled in place like the border groups. Source parse errors
                  // are handled inside the helper.
                  ReadBackgroundImage(reader, sty.BackgroundImage);
                  break;
                case BackgroundHatchTypeElementName:
                  sty.BackgroundHatchType = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case FontStyleElementName:
                  sty.FontStyle = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case FontFamilyElementName:
                  sty.FontFamily = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case FontSizeElementName:
                  // FontSize bounds 1 to 200 go to ValueValidator.ValidateLengthExpression, which
                  // decides how out-of-range or non-numeric text is handled.
                  sty.FontSize = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(sty.FontSize), 1f, 200f);
                  break;
                case FontWeightElementName:
                  sty.FontWeight = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case FormatElementName:
                  sty.Format = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case ShadowOffsetElementName:
                  sty.ShadowOffset = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case TextDecorationElementName:
                  sty.TextDecoration = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case TextAlignElementName:
                  sty.TextAlign = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case VerticalAlignElementName:
                  sty.VerticalAlign = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case ColorElementName:
                  sty.Color = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case PaddingLeftElementName:
                  // All four paddings share bounds 0 to 1000, so a padding of 0 passes while
                  // FontSize and LineHeight require at least 1.
                  sty.PaddingLeft = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(sty.PaddingLeft), 0f, 1000f);
                  break;
                case PaddingRightElementName:
                  sty.PaddingRight = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(sty.PaddingRight), 0f, 1000f);
                  break;
                case PaddingTopElementName:
                  sty.PaddingTop = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(sty.PaddingTop), 0f, 1000f);
                  break;
                case PaddingBottomElementName:
                  sty.PaddingBottom = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(sty.PaddingBottom), 0f, 1000f);
                  break;
                case LineHeightElementName:
                  // LineHeight uses integer bounds 1 and 1000, which convert to the float
                  // parameters.
                  sty.LineHeight = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(sty.LineHeight), 1, 1000);
                  break;
                case DirectionElementName:
                  sty.Direction = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case WritingModeElementName:
                  sty.WritingMode = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case LanguageElementName:
                  sty.Language = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case UnicodeBiDiElementName:
                  sty.UnicodeBiDi = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case CalendarElementName:
                  sty.Calendar = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case NumeralLanguageElementName:
                  sty.NumeralLanguage = ExpressionInfo.Parse(reader.ReadString());
                  break;
                case NumeralVariantElementName:
                  // NumeralVariant is parsed as an Integer expression first, and the range check
                  // applies only to constants. For example "3" is checked against 1 to 7, while an
                  // expression beginning with "=" is stored without a range check.
                  var validationResult = ExpressionInfo.Parse(reader.ReadString(),
                                                              ExpressionResultType.Integer);

                  if (validationResult.IsConstant)
                    ValueValidator.ValidateInteger(validationResult.EvalConst(false).ToString(), nameof(sty.NumeralVariant), 1, 7, lineNumber, linePosition);

                  sty.NumeralVariant = validationResult;
                  break;
                case BorderElementName:
                  // Each Border-type element replaces the corresponding Border property with a
                  // newly built object, unlike the group elements, which are merged into existing
                  // objects.
                  sty.Border = ReadBorder(reader);
                  break;
                case TopBorderElementName:
                  sty.TopBorder = ReadBorder(reader);
                  break;
                case LeftBorderElementName:
                  sty.LeftBorder = ReadBorder(reader);
                  break;
                case RightBorderElementName:
                  sty.RightBorder = ReadBorder(reader);
                  break;
                case BottomBorderElementName:
                  sty.BottomBorder = ReadBorder(reader);
                  break;
                default:
                  Manager.RegisterWarning("Unexpected node for Style: {0},",
                                          reader.LocalName);
                  // Skip moves past the unknown element and its children, so the loop resumes at
                  // the next sibling.
                  reader.Skip();
                  break;
              }
            }
            break;
          case XmlNodeType.EndElement:
            if (this.ElementName == reader.LocalName)
              goto BreakForLoop;
            break;
          default: // ignore all other node types
            break;
        }
      }
    // Reached either through the goto or when the reader runs out of input. In both cases the
    // Style built so far is returned.
    BreakForLoop:
      Manager.RegisterVerbose("End Style Surrogate OnRead");
      return sty;
    }

    /// <summary>
    /// Serves Border, TopBorder, LeftBorder, RightBorder and BottomBorder alike, because the end
    /// tag is found through the captured outer name. The result is always a new Border, and a
    /// self-closed element gives one with default values.
    /// </summary>
    private Border ReadBorder(ReportXmlReader reader)
    {
      Manager.RegisterVerbose("Begin ReadBorder");
      // Captured before reading, because the reader's LocalName changes as children are visited.
      string outerElementName = reader.LocalName;

      Border border = new Border();

      if (reader.IsEmptyElement)
      {
        Manager.RegisterVerbose("End ReadBorder");
        return border;
      }
      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            lineNumber = reader.LineNumber;
            linePosition = reader.LinePosition;
            switch (reader.LocalName)
            {
              // Here StyleElementName is the border's own line-style child, not the outer Style
              // element. Its value is parsed as an expression with no validation, and so are Color
              // and Width.
              case StyleElementName:
                border.Style = ExpressionInfo.Parse(reader.ReadString());
                break;
              case ColorElementName:
                border.Color = ExpressionInfo.Parse(reader.ReadString());
                break;
              case WidthElementName:
                border.Width = ExpressionInfo.Parse(reader.ReadString());
                break;
              default:
                // An unexpected child is warned about and skipped, so one stray element does not
                // abort reading the rest of the border.
                Manager.RegisterWarning("Unexpected node for ReadBorder: {0},",
                                        reader.LocalName);
                reader.Skip();
                break;
            }
            break;
          case XmlNodeType.EndElement:
            if (outerElementName == reader.LocalName)
              goto BreakForLoop;
            break;
          default: // ignore all other node types
            break;
        }
      }
    BreakForLoop:
      Manager.RegisterVerbose("End ReadBorder");
      return border;
    }

    /// <summary>
    /// BorderWidth overload, which validates every value against 0.25 to 20. Sides go through the
    /// local ValidateLengthExpression, which lets an empty value through; Default goes to
    /// ValueValidator directly, with nameof yielding "Default".
    /// </summary>
    private void ReadBorderColorStyleWidth(ReportXmlReader reader,
                                           BorderWidth parent)
    {
      Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}",
                              reader.LocalName);
      string outerElementName = reader.LocalName;
      // A self-closed group jumps straight to the end log, leaving the BorderWidth unchanged.
      if (reader.IsEmptyElement)
        goto BreakForLoop;

      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            switch (reader.LocalName)
            {
              case BottomElementName:
                // For example an empty Bottom element yields ExpressionInfo.EmptyString without
                // validation, while "1pt" is range-checked against 0.25 to 20.
                parent.Bottom = ValidateLengthExpression(reader, BottomElementName, 0.25f, 20f);
                break;
              case TopElementName:
                parent.Top =
                  ValidateLengthExpression(reader, TopElementName, 0.25f, 20f);
                break;
              case RightElementName:
                parent.Right =
                  ValidateLengthExpression(reader, RightElementName, 0.25f, 20f);
                break;
              case LeftElementName:
                parent.Left =
                  ValidateLengthExpression(reader, LeftElementName, 0.25f, 20f);
                break;
              case DefaultElementName:
                // Unlike the sides, an empty Default is not short-circuited and reaches the
                // validator as an empty string.
                parent.Default = ValueValidator.ValidateLengthExpression(reader.ReadString(), nameof(parent.Default), 0.25f, 20f);
                break;
              default:
                Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},",
                                        reader.LocalName);
                reader.Skip();
                break;
            }
            break;
          case XmlNodeType.EndElement:
            if (outerElementName == reader.LocalName)
              goto BreakForLoop;
            break;
          default: // ignore all other node types
            break;
        }
      }
    BreakForLoop:
      Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
    }

    /// <summary>
    /// Reads the element text once and uses FromString only to test for emptiness. Empty text
    /// returns the shared EmptyString, and anything else is validated from the raw string. Being
    /// static, it records no element position.
    /// </summary>
    private static ExpressionInfo ValidateLengthExpression(ReportXmlReader reader, string name, float minLength, float maxLength)
    {
      string expression = reader.ReadString();
      ExpressionInfo exprInfo = ExpressionInfo.FromString(expression);
      return exprInfo.IsEmptyString ? ExpressionInfo.EmptyString : ValueValidator.ValidateLengthExpression(expression, name, minLength, maxLength);
    }

    /// <summary>
    /// BorderStyle overload. Every side and Default are stored as parsed expressions with no range
    /// or value check.
    /// </summary>
    private void ReadBorderColorStyleWidth(ReportXmlReader reader,
                                           BorderStyle parent)
    {
      Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}",
                              reader.LocalName);
      string outerElementName = reader.LocalName;
      if (reader.IsEmptyElement)
        goto BreakForLoop;

      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            switch (reader.LocalName)
            {
              case BottomElementName:
                parent.Bottom = ExpressionInfo.Parse(reader.ReadString());
                break;
              case TopElementName:
                parent.Top = ExpressionInfo.Parse(reader.ReadString());
                break;
              case RightElementName:
                parent.Right = ExpressionInfo.Parse(reader.ReadString());
                break;
              case LeftElementName:
                parent.Left = ExpressionInfo.Parse(reader.ReadString());
                break;
              case DefaultElementName:
                parent.Default = ExpressionInfo.Parse(reader.ReadString());
                break;
              default:
                Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},",
                                        reader.LocalName);
                reader.Skip();
                break;
            }
            break;
          case XmlNodeType.EndElement:
            if (outerElementName == reader.LocalName)
              goto BreakForLoop;
            break;
          default: // ignore all other node types
            break;
        }
      }
    BreakForLoop:
      Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
    }

    /// <summary>
    /// BorderColor overload, which works like the BorderStyle one except that reading Default also
    /// clears defaultBorderColorMissing.
    /// </summary>
    private void ReadBorderColorStyleWidth(ReportXmlReader reader,
                                           BorderColor parent)
    {
      Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}",
                              reader.LocalName);
      string outerElementName = reader.LocalName;
      if (reader.IsEmptyElement)
        goto BreakForLoop;

      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            switch (reader.LocalName)
            {
              case BottomElementName:
                parent.Bottom = ExpressionInfo.Parse(reader.ReadString());
                break;
              case TopElementName:
                parent.Top = ExpressionInfo.Parse(reader.ReadString());
                break;
              case RightElementName:
                parent.Right = ExpressionInfo.Parse(reader.ReadString());
                break;
              case LeftElementName:
                parent.Left = ExpressionInfo.Parse(reader.ReadString());
                break;
              case DefaultElementName:
                parent.Default = ExpressionInfo.Parse(reader.ReadString());
                // Only Default affects the flag; a group that sets only Top, for example, still
                // reports the default as missing.
                defaultBorderColorMissing = false;
                break;
              default:
                Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},",
                                        reader.LocalName);
                reader.Skip();
                break;
            }
            break;
          case XmlNodeType.EndElement:
            if (outerElementName == reader.LocalName)
              goto BreakForLoop;
            break;
          default: // ignore all other node types
            break;
        }
      }
    BreakForLoop:
      Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
    }

    /// <summary>
    /// Fills the Style's existing BackgroundImage. Children absent from the XML keep their previous
    /// values.
    /// </summary>
    private void ReadBackgroundImage(ReportXmlReader reader,
                                     BackgroundImage parent)
    {
      Manager.RegisterVerbose("Begin ReadBackgroundImage");
      string outerElementName = reader.LocalName;
      if (reader.IsEmptyElement)
        goto BreakForLoop;

      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            // The position is recorded here because a bad Source value is reported through
            // ProcessInvalidDataTypeError with these coordinates.
            lineNumber = reader.LineNumber;
            linePosition = reader.LinePosition;
            switch (reader.LocalName)
            {
              case BackgroundRepeatElementName:
                parent.BackgroundRepeat = ExpressionInfo.Parse(reader.ReadString());
                break;
              case MIMETypeElementName:
                parent.MIMEType = ExpressionInfo.Parse(reader.ReadString());
                break;
              case SourceElementName:
                try
                {
                  // Case-sensitive parse of the ImageSource name. When it fails, the
                  // ArgumentException is caught, the error is reported, and Source keeps its
                  // earlier value while reading continues.
                  parent.Source = (ImageSource)Enum.Parse(typeof(ImageSource), reader.ReadString());
                }
                catch (ArgumentException)
                {
                  ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                }
                break;
              case ValueElementName:
                parent.Value = ExpressionInfo.Parse(reader.ReadString());
                break;
              default:
                Manager.RegisterWarning("Unexpected node for BackgroundImage: {0},",
                                        reader.LocalName);
                reader.Skip();
                break;
            }
            break;
          case XmlNodeType.EndElement:
            if (outerElementName == reader.LocalName)
              goto BreakForLoop;
            break;
          default: // ignore all other node types
            break;
        }
      }
    BreakForLoop:
      Manager.RegisterVerbose("End ReadBackgroundImage");
    }

    /// <summary>
    /// Collects name/value pairs for standard properties that are not inherited. The list order
    /// becomes the output element order. A null Style yields an empty list. Values reach the pairs
    /// as strings through ExpressionInfo's conversion.
    /// </summary>
    static List<KeyValuePair<string, string>> GetCollectionOfRegularProperties(Style style)
    {
      List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
      if (style != null)
      {
        if (style.BackgroundColor.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(BackgroundColorElementName,
                                                      style.BackgroundColor));
        }
        if (style.BackgroundGradientEndColor.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(BackgroundGradientEndColorElementName,
                                                      style.BackgroundGradientEndColor));
        }
        if (style.BackgroundGradientType.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(BackgroundGradientTypeElementName,
                                                      style.BackgroundGradientType));
        }
        if (style.BackgroundHatchType.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(BackgroundHatchTypeElementName,
                                                      style.BackgroundHatchType));
        }
        if (style.ShadowOffset.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(ShadowOffsetElementName,
                                                      style.ShadowOffset));
        }
        if (style.Calendar.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(CalendarElementName,
                                                      style.Calendar));
        }
        if (style.Color.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(ColorElementName,
                                                      style.Color));
        }
        if (style.Direction.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(DirectionElementName,
                                                      style.Direction));
        }
        if (style.FontFamily.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(FontFamilyElementName,
                                                      style.FontFamily));
        }
        if (style.FontSize.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(FontSizeElementName,
                                                      style.FontSize));
        }
        if (style.FontStyle.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(FontStyleElementName,
                                                      style.FontStyle));
        }
        // A non-constant FontWeight is written verbatim. A constant is parsed case-insensitively
        // as a FontWeight name or number and written as its integer. For example "700" parses and
        // is written as "700".
        if (style.FontWeight.IsInheritedValue() == false)
        {
          if (!style.FontWeight.IsConstant)
          {
            values.Add(new KeyValuePair<string, string>(FontWeightElementName,
                                                        style.FontWeight));
          }
          else
          {
            try
            {
              // If the constant is neither a member name nor a number, Enum.Parse throws, the
              // empty catch below swallows it, and no FontWeight element is written at all.
              var result = Convert.ToString((int)((FontWeight)Enum.Parse(typeof(FontWeight), style.FontWeight, true)), CultureInfo.InvariantCulture);
              //This condition is needed to exclude fontWeight values like "0" (because FontWeight.normal = 0), "" (because we cannot properly parse it as int) and "1000" (because FontWeight.bolder = 1000)
              if (result.Length == 0 || result == "0" || result == "1000")
                values.Add(new KeyValuePair<string, string>(FontWeightElementName, style.FontWeight));
              else
                values.Add(new KeyValuePair<string, string>(FontWeightElementName, result));
            }
            catch (ArgumentException)
            {
            }
          }
        }
        if (style.Format.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(FormatElementName,
                                                      style.Format));
        }
        if (style.Language.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(LanguageElementName,
                                                      style.Language));
        }
        if (style.LineHeight.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(LineHeightElementName,
                                                      style.LineHeight));
        }
        if (style.NumeralLanguage.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(NumeralLanguageElementName,
                                                      style.NumeralLanguage));
        }
        if (style.NumeralVariant.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(NumeralVariantElementName,
                                                      style.NumeralVariant));
        }
        if (style.PaddingBottom.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(PaddingBottomElementName,
                                                      style.PaddingBottom));
        }
        if (style.PaddingLeft.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(PaddingLeftElementName,
                                                      style.PaddingLeft));
        }
        if (style.PaddingRight.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(PaddingRightElementName,
                                                      style.PaddingRight));
        }
        if (style.PaddingTop.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(PaddingTopElementName,
                                                      style.PaddingTop));
        }
        if (style.TextAlign.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(TextAlignElementName,
                                                      style.TextAlign));
        }
        if (style.TextDecoration.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(TextDecorationElementName,
                                                      style.TextDecoration));
        }
        if (style.UnicodeBiDi.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(UnicodeBiDiElementName,
                                                      style.UnicodeBiDi));
        }
        if (style.VerticalAlign.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(VerticalAlignElementName,
                                                      style.VerticalAlign));
        }
        if (style.WritingMode.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(WritingModeElementName,
                                                      style.WritingMode));
        }
      }
      return values;
    }

    /// <summary>
    /// Collects pairs for the extension-namespace properties. Most use the same not-inherited test,
    /// but Name, Parent, Type and StyleName have their own rules for when a value counts as set.
    /// </summary>
    static List<KeyValuePair<string, string>> GetCollectionOfExtensionProperties(Style style)
    {
      List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
      if (style != null)
      {
        // Name is compared with string.Empty rather than tested with IsNullOrEmpty, so only an
        // exact empty string suppresses it.
        if (style.Name != string.Empty)
        {
          values.Add(new KeyValuePair<string, string>(NameElementName,
                                                      style.Name));
        }
        var parent = style.ParentStyle;
        // A resolved ParentStyle takes precedence, so its current Name is written even if the
        // stored ParentName text differs.
        string parentName = parent == null ? style.ParentName : style.ParentStyle.Name;
        if (!string.IsNullOrEmpty(parentName))
        {
          values.Add(new KeyValuePair<string, string>(ParentElementName,
                                                      parentName));
        }
        // Type is written only when it differs from StyleType.normal, using the enum's member name
        // as text, which the reader's case-sensitive Enum.Parse accepts back.
        if (style.Type != StyleType.normal)
        {
          values.Add(new KeyValuePair<string, string>(TypeElementName,
                                                      style.Type.ToString()));
        }
        if (style.LineSpacing.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(LineSpacingElementName,
                                                      style.LineSpacing));
        }
        if (style.CharacterSpacing.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(CharacterSpacingElementName,
                                                      style.CharacterSpacing));
        }
        if (style.TextJustify.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(TextJustifyElementName,
                                                      style.TextJustify));
        }
        if (style.WrapMode.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(WrapModeElementName,
                                                      style.WrapMode));
        }
        if (style.HeadingLevel.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(HeadingLevelElementName,
                                                      style.HeadingLevel));
        }
        if (style.ShrinkToFit.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(ShrinkToFitElementName,
                                                      style.ShrinkToFit));
        }
        if (style.MinCondenseRate.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(MinCondenseRateElementName,
                                                      style.MinCondenseRate));
        }
        if (style.Angle.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(AngleElementName,
                                                      style.Angle));
        }
        if (style.NumberingStyle.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(NumberingStyleElementName,
                                                      style.NumberingStyle));
        }
        if (style.MaxLevel.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(MaxLevelElementName,
                                                      style.MaxLevel));
        }
        if (style.LabelExpression.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(LabelExpressionElementName,
                                                      style.LabelExpression));
        }
        if (style.LeadingChar.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(LeadingCharElementName,
                                                      style.LeadingChar));
        }
        if (style.TextIndent.IsInheritedValue() == false)
        {
          values.Add(new KeyValuePair<string, string>(TextIndentElementName,
                                                      style.TextIndent));
        }
        // StyleName is tested on its text instead of IsInheritedValue. It is omitted when the text
        // is "normal" or when it equals EmptyString.
        if (style.StyleName.ToString() != "normal" && style.StyleName != ExpressionInfo.EmptyString)
        {
          values.Add(new KeyValuePair<string, string>(StyleNameElementName,
                                                      style.StyleName));
        }
      }
      return values;
    }

    /// <summary>
    /// Returns marker pairs with empty values that name which of the three border groups need
    /// writing. WriteObject uses the count to detect an empty Style and the keys to dispatch
    /// writers, in the order colour, style, width.
    /// </summary>
    static List<KeyValuePair<string, string>> GetCollectionOfBorderColoStyleWidth(Style style, string defaultBorderColor)
    {
      List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
      if (style != null)
      {
        // BorderColor's Default counts as set whenever its text differs from the caller's default.
        // For a plain Style, which passes "Inherit", a Default of "Black" forces the BorderColor
        // group even when every side is inherited.
        bool validStyleColors = style.BorderColor.Default.ToString() != defaultBorderColor;
        if (validStyleColors ||
            !(style.BorderColor.Top.IsInheritedValue() &&
              style.BorderColor.Right.IsInheritedValue() &&
              style.BorderColor.Left.IsInheritedValue() &&
              style.BorderColor.Bottom.IsInheritedValue()))
        {
          values.Add(new KeyValuePair<string, string>(BorderColorElementName,
                                                      string.Empty));
        }
        // BorderStyle and BorderWidth use IsInheritedValue on all five members, so any single
        // non-inherited member triggers the group.
        if (!(style.BorderStyle.Default.IsInheritedValue() &&
              style.BorderStyle.Top.IsInheritedValue() &&
              style.BorderStyle.Right.IsInheritedValue() &&
              style.BorderStyle.Left.IsInheritedValue() &&
              style.BorderStyle.Bottom.IsInheritedValue()))
        {
          values.Add(new KeyValuePair<string, string>(BorderStyleElementName,
                                                      string.Empty));
        }
        if (!(style.BorderWidth.Default.IsInheritedValue() &&
              style.BorderWidth.Top.IsInheritedValue() &&
              style.BorderWidth.Right.IsInheritedValue() &&
              style.BorderWidth.Left.IsInheritedValue() &&
              style.BorderWidth.Bottom.IsInheritedValue()))
        {
          values.Add(new KeyValuePair<string, string>(BorderWidthElementName,
                                                      string.Empty));
        }
      }
      return values;
    }

    /// <summary>
    /// Returns true if the element should not be serialized
    /// </summary>
    private bool ShouldSkipBackgroundImageElement(Style style)
    {
      // Background image output is skipped only when Value, Source, MIMEType and BackgroundRepeat
      // are all inherited. If any one of them is set, the method returns false and the image is
      // written.
      bool mimeTypeEmpty = style.BackgroundImage.MIMEType.IsInheritedValue();
      bool valueIsEmpty = style.BackgroundImage.Value.IsInheritedValue();
      if (valueIsEmpty && style.BackgroundImage.Source == ImageSource.Inherited)
      {
        return mimeTypeEmpty && style.BackgroundImage.BackgroundRepeat.IsInheritedValue();
      }
      return false;
    }

    /// <summary>
    /// Accepts either a Style or a DataPoint, whose Style is written. Any other object, or a null
    /// Style, produces no output.
    /// </summary>
    protected override void WriteObject(object styleObject, XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin Style Surrogate OnWrite");
      var  dataPoint = styleObject as DataPoint;
      Style styleObj = dataPoint != null ? dataPoint.Style : styleObject as Style;
      // A DataPoint's border colour default is compared with EmptyString's text, and any other
      // owner's with "Inherit". This changes what GetCollectionOfBorderColoStyleWidth treats as
      // set.
      string defaultBorderColor = dataPoint != null 
                                    ? (string)ExpressionInfo.EmptyString 
                                    : "Inherit";

      if (styleObj == null)
      {
        Manager.RegisterVerbose("Style object passed in was null");
        return;
      }

      List<KeyValuePair<string, string>> regularProperties = GetCollectionOfRegularProperties(styleObj);
      List<KeyValuePair<string, string>> extensionProperties = GetCollectionOfExtensionProperties(styleObj);
      bool skip = ShouldSkipBackgroundImageElement(styleObj);

      // When all three collections are empty and the background image is skippable, no Style
      // element is emitted at all. The reader treats a missing element and an all-default one
      // alike.
      if (regularProperties.Count == 0 &&
          extensionProperties.Count == 0 &&
          GetCollectionOfBorderColoStyleWidth(styleObj, defaultBorderColor).Count == 0 &&
          skip)
      {
        Manager.RegisterVerbose("Style object passed in was either null or set to default values");
        return;
      }
      // Standard properties come first, then extension properties, then the background image, then
      // borders. Output order therefore differs from the input order.
      writer.WriteStartElement("Style");
      foreach (KeyValuePair<string, string> item in regularProperties)
      {
        writer.WriteElementString(item.Key, item.Value);
      }
      foreach (KeyValuePair<string, string> item in extensionProperties)
      {
        // Extension properties go out with the "dd" prefix in the extension namespace URI, which
        // ReadObject recognises through IsDDRdlExtensionNamespace.
        writer.WriteElementString("dd", item.Key,
                                  Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
                                  item.Value);
      }
      if (!skip)
      {
        WriteBackgroundImage(styleObj.BackgroundImage, writer);
      }
      // When IsRdl2008 is true, only the five Border objects are written and the BorderColor,
      // BorderStyle and BorderWidth groups are ignored. Otherwise the reverse happens. ReadObject
      // accepts both forms whatever the flag.
      if (IsRdl2008)
      {
        WriteBorder(writer, styleObj.Border, BorderElementName);
        WriteBorder(writer, styleObj.TopBorder, TopBorderElementName);
        WriteBorder(writer, styleObj.LeftBorder, LeftBorderElementName);
        WriteBorder(writer, styleObj.RightBorder, RightBorderElementName);
        WriteBorder(writer, styleObj.BottomBorder, BottomBorderElementName);
      }
      else
      {
        // The collection is built again here. Its keys select the group writers, and entries with
        // other keys are not produced.
        foreach (var item in GetCollectionOfBorderColoStyleWidth(styleObj, defaultBorderColor))
        {
          switch (item.Key)
          {
            case BorderColorElementName:
              WriteBorderColor(styleObj.BorderColor, writer, defaultBorderColor);
              break;
            case BorderStyleElementName:
              WriteBorderStyle(styleObj.BorderStyle, writer);
              break;
            case BorderWidthElementName:
              WriteBorderWidth(styleObj.BorderWidth, writer);
              break;
          }
        }
      }
      writer.WriteEndElement();
      Manager.RegisterVerbose("End Style Surrogate OnWrite");
    }

    /// <summary>
    /// Writes one Border-type element. Nothing is written for a null border or when Style, Color
    /// and Width are all empty or inherited, and each child appears only when set.
    /// </summary>
    void WriteBorder(XmlWriter writer, Border border, string elementName)
    {
      Manager.RegisterVerbose("Begin WriteBorder");
      if (border == null)
      {
        return;
      }
      // Computed once and reused, because the same value gates both the early return and the Style
      // child.
      bool styleEmpty = IsEmptyOrInheritedExpression(border.Style);
      if (styleEmpty && IsEmptyOrInheritedExpression(border.Color) && IsEmptyOrInheritedExpression(border.Width))
      {
        return;
      }
      writer.WriteStartElement(elementName);
      if (!styleEmpty)
      {
        writer.WriteElementString(StyleElementName, border.Style.ToString());
      }
      if (!IsEmptyOrInheritedExpression(border.Color))
      {
        writer.WriteElementString(ColorElementName, border.Color.ToString());
      }
      if (!IsEmptyOrInheritedExpression(border.Width))
      {
        writer.WriteElementString(WidthElementName, border.Width.ToString());
      }
      writer.WriteEndElement();
      Manager.RegisterVerbose("End WriteBorder");
    }

    /// <summary>
    /// Counts both the shared EmptyString and an inherited value as unset, so an empty child read
    /// by ReadBorder is not written back as an empty element.
    /// </summary>
    private static bool IsEmptyOrInheritedExpression(ExpressionInfo expr)
    {
      return ExpressionInfo.EmptyString.Equals(expr) || expr.IsInheritedValue();
    }

    /// <summary>
    /// Writes the BackgroundImage element and returns early when every part is inherited, which is
    /// the same test ShouldSkipBackgroundImageElement applies.
    /// </summary>
    private void WriteBackgroundImage(BackgroundImage backgroundImage,
                                      XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin WriteBackgroundImage");
      if (backgroundImage.BackgroundRepeat.IsInheritedValue()
          && backgroundImage.MIMEType.IsInheritedValue()
          && backgroundImage.Source == ImageSource.Inherited
          && backgroundImage.Value.IsInheritedValue())
      {
        return;
      }
      writer.WriteStartElement(BackgroundImageElementName);
      if (backgroundImage.BackgroundRepeat.IsInheritedValue() == false)
      {
        writer.WriteElementString(BackgroundRepeatElementName,
                                  backgroundImage.BackgroundRepeat);
      }
      if (backgroundImage.MIMEType.IsInheritedValue() == false)
      {
        writer.WriteElementString(MIMETypeElementName,
                                  backgroundImage.MIMEType);
      }
      // Source is written by its enum member name, which matches the case-sensitive Enum.Parse in
      // ReadBackgroundImage.
      if (backgroundImage.Source != ImageSource.Inherited)
      {
        writer.WriteElementString(SourceElementName,
                                  backgroundImage.Source.ToString());
      }
      if (backgroundImage.Value.IsInheritedValue() == false)
      {
        writer.WriteElementString(ValueElementName,
                                  backgroundImage.Value);
      }
      else
      {
        // Value is always emitted, empty when inherited. For example an image with only MIMEType
        // set is written with MIMEType and an empty Value child.
        writer.WriteElementString(ValueElementName, "");
      }

      writer.WriteEndElement();
      Manager.RegisterVerbose("End WriteBackgroundImage");
    }

    /// <summary>
    /// Writes the BorderColor element with its children in the order Default, Bottom, Left, Right,
    /// Top, each only if not inherited. The start element is unconditional, so the caller must call
    /// this only when the collector flagged the group.
    /// </summary>
    void WriteBorderColor(BorderColor borderItem,
                          XmlWriter writer,
                          string defaultBorderColor)
    {
      Manager.RegisterVerbose("Begin WriteBorderColor");
      writer.WriteStartElement(BorderColorElementName);
      if (borderItem.Default.IsInheritedValue() == false)
      {
        writer.WriteElementString(DefaultElementName,
                                  borderItem.Default);
      }
      if (borderItem.Bottom.IsInheritedValue() == false)
      {
        writer.WriteElementString(BottomElementName,
                                  borderItem.Bottom);
      }
      if (borderItem.Left.IsInheritedValue() == false)
      {
        writer.WriteElementString(LeftElementName,
                                  borderItem.Left);
      }
      if (borderItem.Right.IsInheritedValue() == false)
      {
        writer.WriteElementString(RightElementName,
                                  borderItem.Right);
      }
      if (borderItem.Top.IsInheritedValue() == false)
      {
        writer.WriteElementString(TopElementName,
                                  borderItem.Top);
      }
      writer.WriteEndElement();
      Manager.RegisterVerbose("End WriteBorderColor");
    }

    /// <summary>
    /// Same layout as WriteBorderColor for BorderWidth. Values are written as stored, with no
    /// re-validation of the 0.25 to 20 range the reader enforces.
    /// </summary>
    void WriteBorderWidth(BorderWidth borderItem,
                          XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin WriteBorderWidth");
      writer.WriteStartElement(BorderWidthElementName);
      if (borderItem.Default.IsInheritedValue() == false)
      {
        writer.WriteElementString(DefaultElementName,
                                  borderItem.Default);
      }
      if (borderItem.Bottom.IsInheritedValue() == false)
      {
        writer.WriteElementString(BottomElementName,
                                  borderItem.Bottom);
      }
      if (borderItem.Left.IsInheritedValue() == false)
      {
        writer.WriteElementString(LeftElementName,
                                  borderItem.Left);
      }
      if (borderItem.Right.IsInheritedValue() == false)
      {
        writer.WriteElementString(RightElementName,
                                  borderItem.Right);
      }
      if (borderItem.Top.IsInheritedValue() == false)
      {
        writer.WriteElementString(TopElementName,
                                  borderItem.Top);
      }
      writer.WriteEndElement();
      Manager.RegisterVerbose("End WriteBorderWidth");
    }

    /// <summary>
    /// Same layout as WriteBorderColor for BorderStyle. It is called only when some member of the
    /// group is not inherited.
    /// </summary>
    void WriteBorderStyle(BorderStyle borderItem,
                          XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin WriteBorderStyle");
      writer.WriteStartElement(BorderStyleElementName);
      if (borderItem.Default.IsInheritedValue() == false)
      {
        writer.WriteElementString(DefaultElementName,
                                  borderItem.Default);
      }
      if (borderItem.Bottom.IsInheritedValue() == false)
      {
        writer.WriteElementString(BottomElementName,
                                  borderItem.Bottom);
      }
      if (borderItem.Left.IsInheritedValue() == false)
      {
        writer.WriteElementString(LeftElementName,
                                  borderItem.Left);
      }
      if (borderItem.Right.IsInheritedValue() == false)
      {
        writer.WriteElementString(RightElementName,
                                  borderItem.Right);
      }
      if (borderItem.Top.IsInheritedValue() == false)
      {
        writer.WriteElementString(TopElementName,
                                  borderItem.Top);
      }
      writer.WriteEndElement();
      Manager.RegisterVerbose("End WriteBorderStyle");
    }
  }
}
