/*
 * Reads and writes the Style element of a report definition, mapping each child element to a
 * property of a Style model object and back. ReadCore walks the children of Style and parses most
 * values as expressions. It checks lengths against fixed ranges and hands the composite
 * BorderColor, BorderStyle, BorderWidth, BackgroundImage and per-edge border elements to helper
 * readers, each of which loops until its own end tag. WriteCore first gathers the non-inherited
 * values into three key/value lists plus a background-image check, and writes nothing when all of
 * them are empty. Otherwise it writes the attributes, the elements and the background image, then
 * either the per-edge Border elements or the BorderColor/Style/Width groups, depending on
 * IsRdl2008. Line and position fields are shared between the readers so that validation errors
 * point at the element being read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using Border = GrapeCity.QuaveRen.PageReportModel.Border;

	#region Report

    /// <summary>
    /// Report Item Style element serializes/deserializes the style object model.
    /// Through it's manager instance supports reuse of the member element reader/writer.
    /// </summary>
    internal sealed class StyleSerializer : RdlSerializer
    {
        /// <summary>
        /// When set by the two-argument constructor, ReadCore fills this existing Style in place
        /// instead of creating a new one; nothing in this class replaces it afterward.
        /// </summary>
        private readonly Style m_instance;
        /// <summary>
        /// Line and column of the most recently started child element, recorded by ReadCore,
        /// ReadLine and ReadBackgroundImage before a value is read. They are passed to the
        /// NumeralVariant and Source checks so that errors report where the element began. The
        /// BorderColor, BorderStyle and BorderWidth readers do not update them.
        /// </summary>
        private int m_lineNumber;
        private int m_linePos;

        /// <summary>
        /// Element names shared by ReadCore and ReadStyleElement, so the names read and written for
        /// these properties stay identical; the switch case labels require them to be constants.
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
        /// Starts true and is set back to true at the start of each ReadCore; only a Default child
        /// inside BorderColor clears it, so after a read it tells whether that default color was
        /// present.
        /// </summary>
        private bool m_defaultBorderColorMissing = true;

        /// <summary>
        /// Without an instance, every ReadCore call builds a fresh Style.
        /// </summary>
        public StyleSerializer(SerializationContext manager) : base(manager)
        {
        }

        public StyleSerializer(SerializationContext manager, Style instance) : base(manager)
        {
            m_instance = instance;
        }

        /// <summary>
        /// Gets element name(Style).
        /// </summary>
        public override string ElementName => "Style";

        /// <summary>
        /// Gets default object type(Style object model type).
        /// </summary>
        public override Type ObjectType => typeof(Style);

        /// <summary>
        /// True if default border color is missing in the style element
        /// detected when reading from XML.
        /// </summary>
        public bool DefaultBorderColorMissing => m_defaultBorderColorMissing;

        /// <summary>
        /// Reads Style element from the XML data snippet.
        /// </summary>
        /// <param name="xr">XML data snippet stream reader.</param>
        /// <returns>Deserialized Style object model.</returns>
        protected override object ReadCore(NamespaceMappingXmlReader xr)
        {
            // An existing instance is filled in place, so properties absent from the XML keep
            // whatever values it already had.
            Style d = m_instance ?? new Style();

            // Reset here so a serializer reused for several reads reports only on the element just
            // read.
            m_defaultBorderColorMissing = true;

            // A self-closing Style element has no children and no separate end tag, so reading on
            // would run into the parent's content; the Style is returned with its current values.
            if (xr.IsEmptyElement)
                return d;

            // Loops over every node until the closing Style tag; text, comments and the end tags
            // of children are passed over, and each child element is dispatched by its local name.
            while (xr.Read())
            {
                if (xr.NodeType != XmlNodeType.Element)
                {
                    // Only the end tag named Style ends the loop; per-edge border elements, which
                    // may hold their own Style child, are read to their end by ReadLine before
                    // control returns here.
                    if (xr.NodeType == XmlNodeType.EndElement && ElementName == xr.LocalName)
                        break;
                    continue;
                }

                // Recorded before the value is consumed, because ReadString moves the reader on
                // from the element's start.
                m_lineNumber = xr.LineNumber;
                m_linePos = xr.LinePosition;
                switch (xr.LocalName)
                {
                    case NameElementName:
                        // Name and Parent are kept as raw text and not parsed as expressions.
                        d.Name = xr.ReadString();
                        break;
                    case ParentElementName:
                        d.ParentName = xr.ReadString();
                        break;
                    case TypeElementName:
                        // Enum.Parse is case-sensitive here, so the text must match a StyleType
                        // member name exactly; an unknown name throws ArgumentException out of
                        // ReadCore.
                        d.Type = (StyleType)Enum.Parse(typeof(StyleType), xr.ReadString());
                        break;
                    case LineSpacingElementName:
                        // Both spacing values are validated against the shared length bounds
                        // converted to points, unlike the fixed numeric ranges used further down
                        // for font size and padding.
                        d.LineSpacing = ValueValidator.ValidateLengthExpression(xr.ReadString(), LineSpacingElementName, ArgumentValidator.lengthMin.ToPoints(), ArgumentValidator.lengthMax.ToPoints());
                        break;
                    case CharacterSpacingElementName:
                        d.CharacterSpacing = ValueValidator.ValidateLengthExpression(xr.ReadString(), CharacterSpacingElementName, ArgumentValidator.lengthMin.ToPoints(), ArgumentValidator.lengthMax.ToPoints());
                        break;
                    case TextJustifyElementName:
                        d.TextJustify = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case WrapModeElementName:
                        d.WrapMode = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case StyleNameElementName:
                        d.StyleName = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case HeadingLevelElementName:
                        d.HeadingLevel = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case ShrinkToFitElementName:
                        d.ShrinkToFit = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case MinCondenseRateElementName:
                        // Parsed with a Float result-type hint, unlike the neighboring properties,
                        // which use the default parse.
                        d.MinCondenseRate = ExpressionInfo.Parse(xr.ReadString(), ExpressionResultType.Float);
                        break;
                    case AngleElementName:
                        d.Angle = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case NumberingStyleElementName:
                        d.NumberingStyle = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case MaxLevelElementName:
                        d.MaxLevel = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case LabelExpressionElementName:
                        d.LabelExpression = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case LeadingCharElementName:
                        d.LeadingChar = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case TextIndentElementName:
                        d.TextIndent = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    // The three border groups are filled into sub-objects the Style already owns
                    // rather than assigned, so their readers receive d.BorderColor, d.BorderStyle
                    // and d.BorderWidth directly.
                    case "BorderColor":
                        ReadBorderColor(xr, d.BorderColor);
                        break;
                    case "BorderStyle":
                        ReadBorderStyle(xr, d.BorderStyle);
                        break;
                    case "BorderWidth":
                        ReadBorderWidth(xr, d.BorderWidth);
                        break;
                    case "BackgroundColor":
                        d.BackgroundColor = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "BackgroundGradientType":
                        d.BackgroundGradientType = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "BackgroundGradientEndColor":
                        d.BackgroundGradientEndColor = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "BackgroundImage":
                        // BackgroundImage is likewise filled in place, not replaced.
                        ReadBackgroundImage(xr, d.BackgroundImage);
                        break;
                    case "BackgroundHatchType":
                        d.BackgroundHatchType = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "FontStyle":
                        d.FontStyle = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "FontFamily":
                        d.FontFamily = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "FontSize":
                        // Font size must fall between 1 and 200; the bounds go to ValueValidator
                        // together with the element name for its messages.
                        d.FontSize = ValueValidator.ValidateLengthExpression(xr.ReadString(), "FontSize", 1f, 200f);
                        break;
                    case "FontWeight":
                        d.FontWeight = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Format":
                        d.Format = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "ShadowOffset":
                        d.ShadowOffset = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "TextDecoration":
                        d.TextDecoration = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "TextAlign":
                        d.TextAlign = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "VerticalAlign":
                        d.VerticalAlign = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Color":
                        d.Color = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "PaddingLeft":
                        // Each padding side accepts 0 to 1000, while LineHeight below starts at 1,
                        // so zero padding passes the check but a zero line height does not.
                        d.PaddingLeft = ValueValidator.ValidateLengthExpression(xr.ReadString(), "PaddingLeft", 0f, 1000f);
                        break;
                    case "PaddingRight":
                        d.PaddingRight = ValueValidator.ValidateLengthExpression(xr.ReadString(), "PaddingRight", 0f, 1000f);
                        break;
                    case "PaddingTop":
                        d.PaddingTop = ValueValidator.ValidateLengthExpression(xr.ReadString(), "PaddingTop", 0f, 1000f);
                        break;
                    case "PaddingBottom":
                        d.PaddingBottom = ValueValidator.ValidateLengthExpression(xr.ReadString(), "PaddingBottom", 0f, 1000f);
                        break;
                    case "LineHeight":
                        d.LineHeight = ValueValidator.ValidateLengthExpression(xr.ReadString(), "LineHeight", 1f, 1000f);
                        break;
                    case "Direction":
                        d.Direction = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "WritingMode":
                        d.WritingMode = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "UprightInVerticalText":
                        d.UprightInVerticalText = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Language":
                        d.Language = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "UnicodeBiDi":
                        d.UnicodeBiDi = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Calendar":
                        d.Calendar = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "NumeralLanguage":
                        d.NumeralLanguage = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "NumeralVariant":
                        // Parsed as Float so that a constant can be evaluated numerically.
                        ExpressionInfo expr = ExpressionInfo.Parse(xr.ReadString(), ExpressionResultType.Float);

                        // Only constants are range-checked. The evaluated value is turned into
                        // text and handed to ValidateInteger with bounds 1 and 7 and the recorded
                        // position, so "3" lies inside the bounds and "9" outside them. A
                        // non-constant expression is stored without this check, because its value
                        // is known only when the report runs.
                        if (expr.IsConstant)
                        {
                            ValueValidator.ValidateInteger(expr.EvalConst(false).ToString(), "NumeralVariant", 1, 7, m_lineNumber, m_linePos);
                        }
                        d.NumeralVariant = expr;
                        break;
                    case "Border":
                        // Each per-edge border gets a new Border object from ReadLine, replacing
                        // whatever the instance held before.
                        d.Border = ReadLine(xr);
                        break;
                    case "TopBorder":
                        d.TopBorder = ReadLine(xr);
                        break;
                    case "LeftBorder":
                        d.LeftBorder = ReadLine(xr);
                        break;
                    case "RightBorder":
                        d.RightBorder = ReadLine(xr);
                        break;
                    case "BottomBorder":
                        d.BottomBorder = ReadLine(xr);
                        break;
                    default:
                        // Unknown elements are skipped whole, children included, so unfamiliar
                        // content cannot end the loop early or be mistaken for a known property.
                        xr.Skip();
                        break;
                }
            }
            return d;
        }

        /// <summary>
        /// Reads one per-edge border element (Border, TopBorder and so on) into a new Border,
        /// taking Style, Color and Width as expressions. The tag name is captured first because the
        /// reader's LocalName changes as children are read, and the loop ends on the matching end
        /// tag. An empty element yields a Border with its initial values.
        /// </summary>
        private Border ReadLine(NamespaceMappingXmlReader r)
        {
            string tagName = r.LocalName;
            var result = new Border();
            if (!r.IsEmptyElement)
                while (r.Read())
                {
                    if (r.NodeType != XmlNodeType.Element)
                    {
                        if (r.NodeType == XmlNodeType.EndElement && r.LocalName == tagName)
                            break;
                        continue;
                    }

                    m_lineNumber = r.LineNumber;
                    m_linePos = r.LinePosition;

                    switch (r.LocalName)
                    {
                        case "Style":
                            result.Style = ExpressionInfo.Parse(r.ReadString());
                            break;
                        case "Color":
                            result.Color = ExpressionInfo.Parse(r.ReadString());
                            break;
                        case "Width":
                            result.Width = ExpressionInfo.Parse(r.ReadString());
                            break;
                        default:
                            r.Skip();
                            break;
                    }
                }
            return result;
        }
        /// <summary>
        /// Fills the sides of an existing BorderWidth, and each value must lie between 0.25 and 20.
        /// The four sides go through ReadLengthStyleValue, which lets a blank value through as
        /// EmptyString, while Default is always passed to the range validation.
        /// </summary>
        private void ReadBorderWidth(NamespaceMappingXmlReader xr, BorderWidth b)
        {
            // Captured before reading so the loop can recognise its own end tag; an empty element
            // leaves every side unchanged.
            string tagName = xr.LocalName;
            if (xr.IsEmptyElement)
                return;

            while (xr.Read())
            {
                if (xr.NodeType != XmlNodeType.Element)
                {
                    if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == tagName)
                        break;
                    continue;
                }

                switch (xr.LocalName)
                {
                    case "Bottom":
                        b.Bottom = ReadLengthStyleValue(xr.ReadString(), "Bottom", 0.25f, 20f);
                        break;
                    case "Top":
                        b.Top = ReadLengthStyleValue(xr.ReadString(), "Top", 0.25f, 20f);
                        break;
                    case "Right":
                        b.Right = ReadLengthStyleValue(xr.ReadString(), "Right", 0.25f, 20f);
                        break;
                    case "Left":
                        b.Left = ReadLengthStyleValue(xr.ReadString(), "Left", 0.25f, 20f);
                        break;
                    case "Default":
                        b.Default = ValueValidator.ValidateLengthExpression(xr.ReadString(), "Default", 0.25f, 20f);
                        break;
                    default:
                        xr.Skip();
                        break;
                }
            }
        }

        /// <summary>
        /// Returns EmptyString without any range check when the text converts to an empty-string
        /// expression, so a blank side stays blank; any other text is validated against min and
        /// max.
        /// </summary>
        private static ExpressionInfo ReadLengthStyleValue(string s, string propName, float min, float max)
        {
            if (ExpressionInfo.FromString(s).IsEmptyString)
                return ExpressionInfo.EmptyString;
            return ValueValidator.ValidateLengthExpression(s, propName, min, max);
        }

        /// <summary>
        /// Fills the sides of an existing BorderStyle, passing each value through ReadSingleStyle;
        /// the loop structure matches ReadBorderWidth.
        /// </summary>
        private void ReadBorderStyle(NamespaceMappingXmlReader xr, BorderStyle b)
        {
            string tagName = xr.LocalName;
            if (xr.IsEmptyElement)
                return;

            while (xr.Read())
            {
                if (xr.NodeType != XmlNodeType.Element)
                {
                    if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == tagName)
                        break;
                    continue;
                }

                switch (xr.LocalName)
                {
                    case "Bottom":
                        b.Bottom = ReadSingleStyle(xr);
                        break;
                    case "Top":
                        b.Top = ReadSingleStyle(xr);
                        break;
                    case "Right":
                        b.Right = ReadSingleStyle(xr);
                        break;
                    case "Left":
                        b.Left = ReadSingleStyle(xr);
                        break;
                    case "Default":
                        b.Default = ReadSingleStyle(xr);
                        break;
                    default:
                        xr.Skip();
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the short names Dot and Dash to Dotted and Dashed before parsing; any other text,
        /// expressions included, is parsed unchanged. The match is exact and case-sensitive, so
        /// "dot" is kept as it is.
        /// </summary>
        private ExpressionInfo ReadSingleStyle(NamespaceMappingXmlReader xr)
        {
            string s = xr.ReadString();

            switch (s)
            {
                case "Dot":
                    s = "Dotted";
                    break;
            }

            // A second switch runs after the first, but since "Dotted" is not "Dash", the two
            // rewrites cannot chain.
            switch (s)
            {
                case "Dash":
                    s = "Dashed";
                    break;
            }

            return ExpressionInfo.Parse(s);
        }
        /// <summary>
        /// Fills the sides of an existing BorderColor as expressions, with no validation. Reading a
        /// Default child is the only place m_defaultBorderColorMissing becomes false, so an empty
        /// BorderColor, or one with only sides, leaves it true.
        /// </summary>
        private void ReadBorderColor(NamespaceMappingXmlReader xr, BorderColor b)
        {
            string tagName = xr.LocalName;
            if (xr.IsEmptyElement)
                return;

            while (xr.Read())
            {
                if (xr.NodeType != XmlNodeType.Element)
                {
                    if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == tagName)
                        break;
                    continue;
                }

                switch (xr.LocalName)
                {
                    case "Bottom":
                        b.Bottom = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Top":
                        b.Top = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Right":
                        b.Right = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Left":
                        b.Left = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Default":
                        b.Default = ExpressionInfo.Parse(xr.ReadString());
                        m_defaultBorderColorMissing = false;
                        break;
                    default:
                        xr.Skip();
                        break;
                }
            }
        }

        /// <summary>
        /// Fills an existing BackgroundImage. BackgroundRepeat and Source each have their own
        /// failure handling, while MIMEType and Value are parsed as plain expressions.
        /// </summary>
        private void ReadBackgroundImage(NamespaceMappingXmlReader xr, BackgroundImage bi)
        {
            string tagName = xr.LocalName;
            if (xr.IsEmptyElement)
                return;

            while (xr.Read())
            {
                if (xr.NodeType != XmlNodeType.Element)
                {
                    if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == tagName)
                        break;
                    continue;
                }

                m_lineNumber = xr.LineNumber;
                m_linePos = xr.LinePosition;
                switch (xr.LocalName)
                {
                    case "BackgroundRepeat":
                        // Any exception from parsing the repeat text is caught, not just one type,
                        // and the value is replaced by the Repeat member's name, so a bad value
                        // falls back to repeating instead of failing the whole read.
                        try
                        {
                            bi.BackgroundRepeat = ExpressionInfo.Parse(xr.ReadString());
                        }
                        catch
                        {
                            bi.BackgroundRepeat = ExpressionInfo.Parse(BackgroundRepeat.Repeat.ToString());
                        }
                        break;
                    case "MIMEType":
                        bi.MIMEType = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    case "Source":
                        try
                        {
                            // Source must name an ImageSource member exactly. An unknown name
                            // raises ArgumentException, which is passed to ValueValidator with the
                            // position recorded at this element, and Source keeps its previous
                            // value if that call returns.
                            bi.Source = (ImageSource)Enum.Parse(typeof(ImageSource), xr.ReadString());
                        }
                        catch (ArgumentException)
                        {
                            ValueValidator.ProcessInvalidDataTypeError(xr.LocalName, m_lineNumber, m_linePos);
                        }
                        break;
                    case "Value":
                        bi.Value = ExpressionInfo.Parse(xr.ReadString());
                        break;
                    default:
                        xr.Skip();
                        break;
                }
            }
        }

        /// <summary>
        /// Collects the plain style properties that are not inherited, as name/text pairs in a
        /// fixed order, for WriteCore to write as simple elements. Each ExpressionInfo is stored in
        /// its string form, because the pair's value type is string. A null Style gives an empty
        /// list.
        /// </summary>
        private static List<KeyValuePair<string, string>> ReadStyleAttributes(Style info)
        {
            var list = new List<KeyValuePair<string, string>>();

            if (info == null)
                return list;

            if (!info.BackgroundColor.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("BackgroundColor", info.BackgroundColor));

            if (!info.BackgroundGradientEndColor.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("BackgroundGradientEndColor", info.BackgroundGradientEndColor));

            if (!info.BackgroundGradientType.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("BackgroundGradientType", info.BackgroundGradientType));

            if (!info.BackgroundHatchType.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("BackgroundHatchType", info.BackgroundHatchType));

            if (!info.ShadowOffset.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("ShadowOffset", info.ShadowOffset));

            if (!info.Calendar.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("Calendar", info.Calendar));

            if (!info.Color.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("Color", info.Color));

            if (!info.Direction.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("Direction", info.Direction));

            if (!info.FontFamily.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("FontFamily", info.FontFamily));

            if (!info.FontSize.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("FontSize", info.FontSize));

            if (!info.FontStyle.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("FontStyle", info.FontStyle));

            // FontWeight is the only property here with special handling: a constant is rewritten
            // as described below, while a non-constant expression goes out as written.
            if (!info.FontWeight.IsInheritedValue())
            {
                // to reduce size of RDLX
                if (info.FontWeight.IsConstant)
                {
                    try
                    {
                        // A constant weight name is matched against FontWeight ignoring case and
                        // is stored as the enum's numeric value, its CSS weight (Bold is 700), which
                        // the Style setter reads back as the name. A name that doesn't match throws
                        // ArgumentException, and then no FontWeight element is added.
                        string s = Convert.ToString(
                            (int)Enum.Parse(typeof(FontWeight), info.FontWeight, true),
                            CultureInfo.InvariantCulture);

                        // Three results keep the original name text instead of the number: empty,
                        // "0" and "1000". Any other result is written as the number string in
                        // place of the name.
                        if ((0 == s.Length) || ("0" == s) || ("1000" == s))
                        {
                            // invalid value, or default
                            list.Add(new KeyValuePair<string, string>("FontWeight", info.FontWeight));
                        }
                        else
                        {
                            // convert from enum to RDL value
                            list.Add(new KeyValuePair<string, string>("FontWeight", s));
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                else
                {
                    // must be an expression
                    list.Add(new KeyValuePair<string, string>("FontWeight", info.FontWeight));
                }
            }

            if (!info.Format.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("Format", info.Format));

            if (!info.Language.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("Language", info.Language));

            if (!info.LineHeight.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("LineHeight", info.LineHeight));

            if (!info.NumeralLanguage.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("NumeralLanguage", info.NumeralLanguage));

            if (!info.NumeralVariant.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("NumeralVariant", info.NumeralVariant));

            if (!info.PaddingBottom.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("PaddingBottom", info.PaddingBottom));

            if (!info.PaddingLeft.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("PaddingLeft", info.PaddingLeft));

            if (!info.PaddingRight.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("PaddingRight", info.PaddingRight));

            if (!info.PaddingTop.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("PaddingTop", info.PaddingTop));

            if (!info.TextAlign.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("TextAlign", info.TextAlign));

            if (!info.TextDecoration.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("TextDecoration", info.TextDecoration));

            if (!info.UnicodeBiDi.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("UnicodeBiDi", info.UnicodeBiDi));

            if (!info.VerticalAlign.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("VerticalAlign", info.VerticalAlign));

            if (!info.WritingMode.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("WritingMode", info.WritingMode));

            if (!info.UprightInVerticalText.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>("UprightInVerticalText", info.UprightInVerticalText));

            return list;
        }

        /// <summary>
        /// Collects identity and text-layout properties, which WriteCore writes through
        /// WriteDDElementString rather than as plain elements. Name and Parent are tested for
        /// emptiness, Type against the enum default, StyleName against "normal" and EmptyString,
        /// and the rest against inheritance.
        /// </summary>
        private static List<KeyValuePair<string, string>> ReadStyleElement(Style info)
        {
            var list = new List<KeyValuePair<string, string>>();

            if (info == null)
                return list;

            if (info.Name != string.Empty)
                list.Add(new KeyValuePair<string, string>(NameElementName, info.Name));

            // A linked ParentStyle wins over the stored ParentName, so the written parent follows
            // the linked object: a ParentStyle named "Heading" with ParentName "Old" writes
            // "Heading".
            string parent = info.ParentStyle != null ? info.ParentStyle.Name : info.ParentName;

            if (!String.IsNullOrEmpty(parent))
                list.Add(new KeyValuePair<string, string>(ParentElementName, parent));

            // The enum's default value is never written.
            if (info.Type != default)
                list.Add(new KeyValuePair<string, string>(TypeElementName, info.Type.ToString()));

            if (!info.LineSpacing.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(LineSpacingElementName, info.LineSpacing));

            if (!info.CharacterSpacing.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(CharacterSpacingElementName, info.CharacterSpacing));

            if (!info.TextJustify.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(TextJustifyElementName, info.TextJustify));

            if (!info.WrapMode.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(WrapModeElementName, info.WrapMode));

            if (!info.HeadingLevel.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(HeadingLevelElementName, info.HeadingLevel));

            if (!info.ShrinkToFit.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(ShrinkToFitElementName, info.ShrinkToFit));

            if (!info.MinCondenseRate.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(MinCondenseRateElementName, info.MinCondenseRate));

            if (!info.Angle.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(AngleElementName, info.Angle));

            if (!info.NumberingStyle.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(NumberingStyleElementName, info.NumberingStyle));

            if (!info.MaxLevel.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(MaxLevelElementName, info.MaxLevel));

            if (!info.LabelExpression.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(LabelExpressionElementName, info.LabelExpression));

            if (!info.LeadingChar.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(LeadingCharElementName, info.LeadingChar));

            if (!info.TextIndent.IsInheritedValue())
                list.Add(new KeyValuePair<string, string>(TextIndentElementName, info.TextIndent));

            // StyleName is left out when its text is "normal" or when it equals EmptyString; it is
            // the one property in this list not tested with IsInheritedValue.
            if (info.StyleName.ToString() != "normal" && info.StyleName != ExpressionInfo.EmptyString)
                list.Add(new KeyValuePair<string, string>(StyleNameElementName, info.StyleName));

            return list;
        }

        /// <summary>
        /// Decides which of the three border groups need writing and returns them as keys with
        /// empty values; WriteCore uses only the keys to pick the matching writer. A group is
        /// listed when any side is not inherited. For BorderColor the Default is instead compared
        /// as text with defaultBorderColor, so for a plain Style a Default of "Inherit" alone adds
        /// nothing, while for a DataPoint the comparison is against the empty string.
        /// </summary>
        private static List<KeyValuePair<string, string>> ReadBorderElement(Style info, string defaultBorderColor)
        {
            var list = new List<KeyValuePair<string, string>>();

            if (info == null)
                return list;

            if (info.BorderColor.Default.ToString() != defaultBorderColor
                || !info.BorderColor.Top.IsInheritedValue()
                || !info.BorderColor.Right.IsInheritedValue()
                || !info.BorderColor.Left.IsInheritedValue()
                || !info.BorderColor.Bottom.IsInheritedValue())
            {
                // Only the key matters; the empty value is never written out.
                list.Add(new KeyValuePair<string, string>("BorderColor", ""));
            }

            if (!info.BorderStyle.Default.IsInheritedValue()
                || !info.BorderStyle.Top.IsInheritedValue()
                || !info.BorderStyle.Right.IsInheritedValue()
                || !info.BorderStyle.Left.IsInheritedValue()
                || !info.BorderStyle.Bottom.IsInheritedValue())
            {
                list.Add(new KeyValuePair<string, string>("BorderStyle", ""));
            }

            if (!info.BorderWidth.Default.IsInheritedValue()
                || !info.BorderWidth.Top.IsInheritedValue()
                || !info.BorderWidth.Right.IsInheritedValue()
                || !info.BorderWidth.Left.IsInheritedValue()
                || !info.BorderWidth.Bottom.IsInheritedValue())
            {
                list.Add(new KeyValuePair<string, string>("BorderWidth", ""));
            }

            return list;
        }

        /// <summary>
        /// Returns true when MIME type, value, source and repeat are all inherited, that is, when
        /// the background image holds nothing to write; WriteCore skips the image in that case.
        /// </summary>
        private bool MakeSureBackgroundImageNotEmpty(Style style)
        {
            return style.BackgroundImage.MIMEType.IsInheritedValue()
                && style.BackgroundImage.Value.IsInheritedValue()
                && style.BackgroundImage.Source == ImageSource.Inherited
                && style.BackgroundImage.BackgroundRepeat.IsInheritedValue();
        }

        /// <exclude/>
        /// <summary>
        /// Element writer consists of 2 parts: 
        /// 1) write style attributes; 
        /// and 2) write style elements.
        /// </summary>
        /// <param name="value">Style object model.</param>
        /// <param name="xw">Xml writer.</param>
        protected override void WriteCore(object value, XmlWriter xw)
        {
            // If value is DataPoint then we should write its style properties 
            Style info;
            // Each source fixes the default border color handed to ReadBorderElement: EmptyString
            // for a data point's style and "Inherit" for a plain Style.
            string defaultBorderColor;
            if (value is DataPoint dataPoint)
            {
                info = dataPoint.Style;
                defaultBorderColor = (string)ExpressionInfo.EmptyString;
            }
            else
            {
                info = value as Style;
                defaultBorderColor = "Inherit";
            }

            // A value that is neither a DataPoint nor a Style, or a DataPoint with no Style,
            // writes nothing.
            if (info == null)
                return;

            // All lists are built before any output, so an entirely inherited style can be dropped
            // without leaving an empty Style element behind.
            List<KeyValuePair<string, string>> items1 = ReadStyleAttributes(info);
            List<KeyValuePair<string, string>> items2 = ReadStyleElement(info);
            bool notEmptyBackgroundImage = MakeSureBackgroundImageNotEmpty(info);
            List<KeyValuePair<string, string>> items3 = ReadBorderElement(info, defaultBorderColor);

            // Returns without writing only when all three lists are empty and the background image
            // is fully inherited.
            if (items1.Count == 0 && items2.Count == 0 && items3.Count == 0 && notEmptyBackgroundImage)
                return;

            xw.WriteStartElement("Style");

            // Attributes go out as plain element strings, while the next group is written through
            // WriteDDElementString with Manager2.
            foreach (KeyValuePair<string, string> kv in items1)
            {
                xw.WriteElementString(kv.Key, kv.Value);
            }

            foreach (KeyValuePair<string, string> kv in items2)
            {
                RdlWriterExtensions.WriteDDElementString(xw, kv.Key, kv.Value, Manager2);
            }

            // The flag is true when the image is empty, so the image is written only when it is
            // false.
            if (!notEmptyBackgroundImage)
                WriteBackgroundImage(info.BackgroundImage, xw);

            // For RDL 2008 output the five per-edge Border elements replace the grouped border
            // elements, and items3 is not used. Otherwise only the groups listed in items3 are
            // written, in the order they were added: color, style, width.
            if (IsRdl2008)
            {
                WriteBorder(xw, info.Border, "Border");
                WriteBorder(xw, info.TopBorder, "TopBorder");
                WriteBorder(xw, info.LeftBorder, "LeftBorder");
                WriteBorder(xw, info.RightBorder, "RightBorder");
                WriteBorder(xw, info.BottomBorder, "BottomBorder");
            }
            else
            {
                foreach (KeyValuePair<string, string> kv in items3)
                {
                    switch (kv.Key)
                    {
                        case "BorderColor":
                            WriteBorderColor(info.BorderColor, xw, defaultBorderColor);
                            break;
                        case "BorderStyle":
                            WriteBorderStyle(info.BorderStyle, xw);
                            break;
                        case "BorderWidth":
                            WriteBorderWidth(info.BorderWidth, xw);
                            break;
                    }
                }
            }
            // Closes the Style element opened above; every child writer closes its own element
            // before returning.
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes one per-edge border element with only its children that are neither empty nor
        /// inherited. Because &amp;&amp; binds tighter than ||, the element is skipped when the
        /// border is null or when Style, Color and Width are all empty or inherited.
        /// </summary>
        private void WriteBorder(XmlWriter xw, Border border, string elementName)
        {
            if (border == null || IsEmptyOrInherited(border.Style) && IsEmptyOrInherited(border.Color) && IsEmptyOrInherited(border.Width))
                return;
            xw.WriteStartElement(elementName);
            if (!IsEmptyOrInherited(border.Style))
            {
                xw.WriteElementString("Style", border.Style.ToString());
            }
            if (!IsEmptyOrInherited(border.Color))
            {
                xw.WriteElementString("Color", border.Color.ToString());
            }
            if (!IsEmptyOrInherited(border.Width))
            {
                xw.WriteElementString("Width", border.Width.ToString());
            }
            xw.WriteEndElement();
        }

        /// <summary>
        /// Treats both EmptyString and an inherited value as nothing to write.
        /// </summary>
        private static bool IsEmptyOrInherited(ExpressionInfo expr) => ExpressionInfo.EmptyString.Equals(expr) || expr.IsInheritedValue();

        /// <summary>
        /// Returns without output when every part is inherited; otherwise it writes only the parts
        /// that are set, with Source written by its enum name.
        /// </summary>
        private void WriteBackgroundImage(BackgroundImage bi, XmlWriter xw)
        {
            if (bi.BackgroundRepeat.IsInheritedValue() && bi.MIMEType.IsInheritedValue()
                && bi.Source == ImageSource.Inherited && bi.Value.IsInheritedValue())
                return;

            xw.WriteStartElement("BackgroundImage");

            if (!bi.BackgroundRepeat.IsInheritedValue())
                xw.WriteElementString("BackgroundRepeat", bi.BackgroundRepeat);

            if (!bi.MIMEType.IsInheritedValue())
                xw.WriteElementString("MIMEType", bi.MIMEType);

            if (bi.Source != ImageSource.Inherited)
                xw.WriteElementString("Source", bi.Source.ToString());

            if (!bi.Value.IsInheritedValue())
                xw.WriteElementString("Value", bi.Value);

            xw.WriteEndElement();
        }

        /// <summary>
        /// Always opens a BorderColor element, since WriteCore calls it only when ReadBorderElement
        /// listed the group. Each side is then written only if it is not inherited, in the order
        /// Default, Bottom, Left, Right, Top.
        /// </summary>
        private void WriteBorderColor(BorderColor borderColor, XmlWriter xw, string parentDefaultColor)
        {
            xw.WriteStartElement("BorderColor");
            
            if (!borderColor.Default.IsInheritedValue())
                xw.WriteElementString("Default", borderColor.Default);
            if (!borderColor.Bottom.IsInheritedValue())
                xw.WriteElementString("Bottom", borderColor.Bottom);
            if (!borderColor.Left.IsInheritedValue())
                xw.WriteElementString("Left", borderColor.Left);            
            if (!borderColor.Right.IsInheritedValue())
                xw.WriteElementString("Right", borderColor.Right);
            if (!borderColor.Top.IsInheritedValue())
                xw.WriteElementString("Top", borderColor.Top);

            xw.WriteEndElement();
        }

        /// <summary>
        /// Same shape as WriteBorderColor: one element holding the non-inherited sides, which
        /// ReadBorderWidth reads back by name in any order.
        /// </summary>
        private void WriteBorderWidth(BorderWidth border, XmlWriter xw)
        {
            xw.WriteStartElement("BorderWidth");
            
            if (!border.Default.IsInheritedValue())
                xw.WriteElementString("Default", border.Default);
            if (!border.Bottom.IsInheritedValue())
                xw.WriteElementString("Bottom", border.Bottom);
            if (!border.Left.IsInheritedValue())
                xw.WriteElementString("Left", border.Left);
            if (!border.Right.IsInheritedValue())
                xw.WriteElementString("Right", border.Right);
            if (!border.Top.IsInheritedValue())
                xw.WriteElementString("Top", border.Top);
            
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes the stored side styles as they are; the Dot and Dash names are rewritten only
        /// when reading, so such values come back as Dotted and Dashed.
        /// </summary>
        private void WriteBorderStyle(BorderStyle border, XmlWriter xw)
        {
            xw.WriteStartElement("BorderStyle");
            
            if (!border.Default.IsInheritedValue())
                xw.WriteElementString("Default", border.Default);
            if (!border.Bottom.IsInheritedValue())
                xw.WriteElementString("Bottom", border.Bottom);
            if (!border.Left.IsInheritedValue())
                xw.WriteElementString("Left", border.Left);
            if (!border.Right.IsInheritedValue())
                xw.WriteElementString("Right", border.Right);
            if (!border.Top.IsInheritedValue())
                xw.WriteElementString("Top", border.Top);

            xw.WriteEndElement();
        }
    }
	#endregion
}
