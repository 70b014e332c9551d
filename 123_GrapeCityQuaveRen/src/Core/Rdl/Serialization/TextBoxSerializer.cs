/*
 * Converts a Textbox report element to a TextBox model and back. Reading walks the children once
 * and stores most values directly. Angle, ShrinkToFit and HeadingLevel are held aside, and the
 * Textbox Style is collected along with the Style elements found under Paragraphs. After the loop
 * the styles are merged, with later ones winning per property, and parsed into the item's Style;
 * the held values are then applied on top. ReadParagraphs also flattens the text runs into Value
 * and sets the namespace that the run helpers use. Writing omits most default or empty values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal class TextBoxSerializer : ReportItemSerializer<TextBox>
  {
    /// <summary>
    /// Set by ReadParagraphs to a lazy query over the Paragraph children of the most recently
    /// loaded Paragraphs block.
    /// </summary>
    protected IEnumerable<XElement> ParagraphElements;
    /// <summary>
    /// The default namespace of the last Paragraphs root. CreateParagraphRuns and CreateRunValue
    /// build element names from it, so ReadParagraphs must set it before they run.
    /// </summary>
    protected XNamespace DefaultNamespace;

    public TextBoxSerializer(SerializationContext manager)
      : base(manager, "Textbox")
    {
    }

    protected override void ReadItemContent2(NamespaceMappingXmlReader a, TextBox b)
    {
      // These locals hold Angle, ShrinkToFit and HeadingLevel until ApplyStyles has rebuilt
      // b.Style. They are written onto the Style afterwards, so they override the same properties
      // given inside a Style element.
      float? nullable1 = new float?();
      bool? nullable2 = new bool?();
      string str = (string) null;
      XElement xelement = (XElement) null;
      // This starts empty, so the style list is only the Textbox Style when there is no Paragraphs
      // child.
      IEnumerable<XElement> source = Enumerable.Empty<XElement>();
      // For schemas newer than 2005, both the value and its default start as false. The writer
      // only emits KeepTogether when the two differ, so an item without that element round-trips
      // without it.
      if (ReaderExtensions.RdlVersion(a) > 2005)
      {
        b.KeepTogether = false;
        b.KeepTogetherDefault = false;
      }
      if (a.AttributeCount > 0)
      {
        // The Name attribute also seeds DataElementName, which is why the writer omits
        // DataElementName when it equals Name.
        b.Name = a.GetAttribute("Name");
        b.DataElementName = b.Name;
        a.MoveToElement();
      }
      // Reads until the end tag whose local name matches ElementName.
      while (a.Read())
      {
        if (a.NodeType == XmlNodeType.Element)
        {
          switch (a.LocalName)
          {
            case "Angle":
              float result1;
              // An Angle that cannot be parsed with the invariant culture is ignored without any
              // error.
              if (float.TryParse(a.ReadString(), NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result1))
              {
                nullable1 = new float?(result1);
                break;
              }
              break;
            case "ShrinkToFit":
              // The position is captured before ReadBool advances the reader, so a format error
              // reports where the ShrinkToFit element starts.
              int lineNumber = a.LineNumber;
              int linePosition = a.LinePosition;
              try
              {
                nullable2 = new bool?(a.ReadBool());
                break;
              }
              catch (FormatException)
              {
                ValueValidator.ProcessInvalidDataTypeError("ShrinkToFit", lineNumber, linePosition);
                break;
              }
            case "HeadingLevel":
              str = a.ReadString();
              break;
            case "LayerName":
              b.LayerName = a.ReadString();
              break;
            case "Action":
              RdlSerializer surrogate1 = Manager2.Surrogates.GetSurrogate("Action", Manager2.NamespaceUri);
              // With no Action surrogate, continue skips the ReadItemAttribute call below for this
              // element.
              if (surrogate1 == null)
                continue;
              b.Action = surrogate1.Read(a) as GrapeCity.QuaveRen.PageReportModel.Action;
              break;
            case "CanGrow":
              b.CanGrow = RdlReaderExtensions.Read(a, b.CanGrow);
              break;
            case "CanShrink":
              b.CanShrink = RdlReaderExtensions.Read(a, b.CanShrink);
              break;
            case "DataElementStyle":
              int lineNumber1 = a.LineNumber;
              int linePosition1 = a.LinePosition;
              try
              {
                string str2 = a.ReadString();
                DataElementStyle dataElementStyle;
                switch (str2)
                {
                  // The names Element and Attribute map to ElementNormal and AttributeNormal. Any
                  // other text goes to Enum.Parse, which throws ArgumentException for an unknown
                  // name, and that is reported as a data type error.
                  case "Element":
                    dataElementStyle = DataElementStyle.ElementNormal;
                    break;
                  case "Attribute":
                    dataElementStyle = DataElementStyle.AttributeNormal;
                    break;
                  default:
                    dataElementStyle = (DataElementStyle) Enum.Parse(typeof (DataElementStyle), str2);
                    break;
                }
                b.DataElementStyle = dataElementStyle;
                break;
              }
              catch (ArgumentException)
              {
                ValueValidator.ProcessInvalidDataTypeError(a.LocalName, lineNumber1, linePosition1);
                break;
              }
            case "HideDuplicates":
              b.HideDuplicates = a.ReadString();
              break;
            case "KeepTogether":
              b.KeepTogether = RdlReaderExtensions.Read(a, b.KeepTogether);
              break;
            case "LinkToChild":
              b.LinkToChild = a.ReadString();
              break;
            case "Style":
              // The Style subtree is kept as XML and parsed only after the loop, in ApplyStyles.
              // As with Action, continue skips ReadItemAttribute for this element.
              xelement = XDocument.Load(a.ReadSubtree()).Root;
              continue;
            case "ToggleImage":
              b.ToggleImage = this.ReadToggleImage(a);
              break;
            case "Value":
              b.Value = ExpressionInfo.Parse(a.ReadString());
              break;
            case "UserSort":
              b.UserSort = this.ReadUserSort(a);
              break;
            case "Paragraphs":
              // Besides returning the paragraph and run styles, this sets b.Value from the text
              // runs.
              source = this.ReadParagraphs(a, (TextItem) b);
              break;
          }
          // Every element that reaches here is passed to ReadItemAttribute, including ones handled
          // above and unknown names.
          ReportItemSerializer<TextBox>.ReadItemAttribute(a, b, this);
        }
        else if (a.NodeType == XmlNodeType.EndElement && this.ElementName == a.LocalName)
          break;
      }
      // The order is the Textbox Style, then paragraph styles, then run styles, so later entries
      // win when merged. SkipWhile drops the leading null when no Style element was read; for
      // example, no Style and one paragraph style gives just that paragraph style.
      IEnumerable<XElement> elementStyle = new XElement[1]
      {
        xelement
      }.Concat<XElement>(source).SkipWhile<XElement>((Func<XElement, bool>) (e => e == null));
      this.ApplyStyles(elementStyle, (TextItem) b);
      // XmlConvert writes invariant text, for example 90.5 gives "90.5" and true gives "true".
      if (nullable1.HasValue)
        b.Style.Angle = (ExpressionInfo) XmlConvert.ToString(nullable1.Value);
      if (nullable2.HasValue)
        b.Style.ShrinkToFit = (ExpressionInfo) XmlConvert.ToString(nullable2.Value);
      if (str == null)
        return;
      b.Style.HeadingLevel = (ExpressionInfo) str;
    }

    /// <summary>
    /// Folds the styles left to right with MergeStyles and feeds the result to StyleSerializer. An
    /// empty sequence leaves b.Style untouched.
    /// </summary>
    private void ApplyStyles(IEnumerable<XElement> a, TextItem b)
    {
      XElement[] array = a as XElement[] ?? a.ToArray<XElement>();
      if (array.Length == 0)
        return;
      XElement xelement = ((IEnumerable<XElement>) array).First<XElement>();
      XElement elementStyle = ((IEnumerable<XElement>) array).Skip<XElement>(1).Aggregate<XElement, XElement>(xelement, new Func<XElement, XElement, XElement>(this.MergeStyles));
      StyleSerializer styleSerializer = new StyleSerializer(Manager2, b.Style);
      using (XmlReader r = elementStyle.CreateReader())
      {
        using (NamespaceMappingXmlReader r1 = new NamespaceMappingXmlReader(r, Manager2))
        {
          // Moves the new reader onto the merged Style element before StyleSerializer reads it.
          r1.Read();
          b.Style = styleSerializer.Read(r1) as Style;
        }
      }
    }

    /// <summary>
    /// XElement has no value equality, so Union keeps every child of both styles. Grouping by name
    /// and keeping the last child means that b's child replaces a's child of the same name. For
    /// example, a has Color=Red and FontSize=10, and b has Color=Blue; the result is Color=Blue
    /// then FontSize=10, with groups in order of first appearance. The new element is named Style
    /// with no namespace.
    /// </summary>
    private XElement MergeStyles(XElement a, XElement b)
    {
      IEnumerable<XElement> xelements = a.Elements().Union<XElement>(b.Elements()).GroupBy<XElement, XName>((Func<XElement, XName>) (e => e.Name)).Select<IGrouping<XName, XElement>, XElement>((Func<IGrouping<XName, XElement>, XElement>) (g => g.Last<XElement>()));
      return new XElement((XName) "Style", (object) xelements);
    }

    /// <summary>
    /// Matches by local name at any depth. It returns the Style children of Paragraph elements
    /// first and the Style children of TextRun elements after them, so run styles override
    /// paragraph styles.
    /// </summary>
    private static IEnumerable<XElement> GetRunAndParagraphStyles(XDocument a)
    {
      IEnumerable<XElement> runStyles = a.Descendants().Where<XElement>((Func<XElement, bool>) (e => e.Name.LocalName == "TextRun")).SelectMany<XElement, XElement, ElementPair<XElement, XElement>>((Func<XElement, IEnumerable<XElement>>) (e => e.Elements()), (Func<XElement, XElement, ElementPair<XElement, XElement>>) ((e, s) => new ElementPair<XElement, XElement>(e, s))).Where<ElementPair<XElement, XElement>>((Func<ElementPair<XElement, XElement>, bool>) (p => p.s.Name.LocalName == "Style")).Select<ElementPair<XElement, XElement>, XElement>((Func<ElementPair<XElement, XElement>, XElement>) (p => p.s));
      return a.Descendants().Where<XElement>((Func<XElement, bool>) (e => e.Name.LocalName == "Paragraph")).SelectMany<XElement, XElement, ElementPair<XElement, XElement>>((Func<XElement, IEnumerable<XElement>>) (e => e.Elements()), (Func<XElement, XElement, ElementPair<XElement, XElement>>) ((e, s) => new ElementPair<XElement, XElement>(e, s))).Where<ElementPair<XElement, XElement>>((Func<ElementPair<XElement, XElement>, bool>) (p => p.s.Name.LocalName == "Style")).Select<ElementPair<XElement, XElement>, XElement>((Func<ElementPair<XElement, XElement>, XElement>) (p => p.s)).Concat<XElement>(runStyles);
    }

    private IEnumerable<XElement> ReadParagraphs(XmlReader a, TextItem b)
    {
      // Loads the whole Paragraphs subtree so it can be queried with LINQ to XML.
      XDocument document = XDocument.Load(a.ReadSubtree());
      this.DefaultNamespace = document.Root.GetDefaultNamespace();
      this.ParagraphElements = document.Root.Elements(this.DefaultNamespace + "Paragraph").Select<XElement, XElement>((Func<XElement, XElement>) (run => run));
      // Builds one string array per Paragraph that has a TextRuns child, holding the text of each
      // TextRun that has a Value. A paragraph without TextRuns is dropped. A paragraph whose runs
      // have no Value gives an empty array, which still adds a separator to the joined value.
      string[][] array = document.Root.Elements(this.DefaultNamespace + "Paragraph").Select<XElement, ParagraphRuns<XElement, XElement>>(new Func<XElement, ParagraphRuns<XElement, XElement>>(this.CreateParagraphRuns)).Where<ParagraphRuns<XElement, XElement>>((Func<ParagraphRuns<XElement, XElement>, bool>) (p => p.runs != null)).Select<ParagraphRuns<XElement, XElement>, ParagraphValues<ParagraphRuns<XElement, XElement>, IEnumerable<string>>>(new Func<ParagraphRuns<XElement, XElement>, ParagraphValues<ParagraphRuns<XElement, XElement>, IEnumerable<string>>>(this.CreateParagraphValues)).Select<ParagraphValues<ParagraphRuns<XElement, XElement>, IEnumerable<string>>, string[]>((Func<ParagraphValues<ParagraphRuns<XElement, XElement>, IEnumerable<string>>, string[]>) (p => p.values.ToArray<string>())).ToArray<string[]>();
      // With no paragraphs the value is empty. If any run is an expression, all runs are joined
      // into one expression, for example runs "=A", "b" and "=C" in two paragraphs give "=A &
      // \"b\" & \"\n\" & C". Literal runs are quoted. Otherwise the text is concatenated, with
      // paragraphs separated by CRLF.
      if (array.Length == 0)
        b.Value = (ExpressionInfo) "";
      else if (((IEnumerable<string[]>) array).Any<string[]>((Func<string[], bool>) (lines => ((IEnumerable<string>) lines).Any<string>((Func<string, bool>) (l => l.StartsWith("="))))))
        b.Value = (ExpressionInfo) ("=" + string.Join(" & \"\n\" & ", ((IEnumerable<string[]>) array).Select<string[], string>((Func<string[], string>) (lines => string.Join(" & ", Array.ConvertAll<string, string>(lines, (Converter<string, string>) (l => l.StartsWith("=") ? l.TrimStart('=') : "\"" + l.Replace("\"", "\"\"") + "\""))))).ToArray<string>()));
      else
        b.Value = (ExpressionInfo) string.Join("\r\n", ((IEnumerable<string[]>) array).Select<string[], string>((Func<string[], string>) (l => string.Join("", l))).ToArray<string>());
      // The styles come from anywhere in the document, not only from the direct Paragraph children
      // used for the value.
      return GetRunAndParagraphStyles(document);
    }

    private ToggleImage ReadToggleImage(NamespaceMappingXmlReader a)
    {
      // Only InitialState is handled as a child; it is read as a boolean expression.
      return this.ReadAttributesAndChildren<ToggleImage>(a, new ToggleImage(), ReadToggleImageChild, null);
    }

    private static bool ReadToggleImageChild(ToggleImage a, NamespaceMappingXmlReader b, ReportElementSerializer<TextBox> c)
    {
      if (!(b.LocalName == "InitialState"))
        return false;
      a.InitialState = ReportElementSerializer<TextBox>.ReadBooleanExpression(b);
      return true;
    }

    private UserSort ReadUserSort(NamespaceMappingXmlReader a)
    {
      return this.ReadAttributesAndChildren<UserSort>(a, new UserSort(), ReadUserSortChild, null);
    }

    /// <summary>
    /// Reads the three known UserSort children; any other name returns false and is left to
    /// ReadAttributesAndChildren.
    /// </summary>
    private static bool ReadUserSortChild(UserSort a, NamespaceMappingXmlReader b, ReportElementSerializer<TextBox> c)
    {
      switch (b.LocalName)
      {
        case "SortExpression":
          a.SortExpression = ReportElementSerializer<TextBox>.ReadExpression(b);
          return true;
        case "SortExpressionScope":
          a.SortExpressionScope = b.ReadString();
          return true;
        case "SortTarget":
          a.SortTarget = b.ReadString();
          break;
        default:
          return false;
      }
      return true;
    }

    protected override void WriteItemContent2(XmlWriter a, TextBox b)
    {
      // The Name attribute and the Value element are always written; other children appear in a
      // fixed order and are mostly skipped when they hold default or empty values.
      a.WriteStartElement("Textbox");
      a.WriteAttributeString("Name", b.Name);
      this.WriteItemAttributes(a, b);
      this.WriteSurrogateNamed(b.Action, "Action", a);
      if (b.CanGrow != Manager2.Defaults.CanGrowDefault)
        a.WriteElementString("CanGrow", XmlConvert.ToString(b.CanGrow));
      if (b.CanShrink != Manager2.Defaults.CanShrinkDefault)
        a.WriteElementString("CanShrink", XmlConvert.ToString(b.CanShrink));
      if (b.Custom.InnerXML.Length > 0)
        this.WriteSurrogateNamed(b.Custom, "Custom", a);
      // Matches the read side, where DataElementName starts as Name, so it is written only when it
      // differs from Name.
      if (b.DataElementName.Length > 0 && b.DataElementName != b.Name)
        a.WriteElementString("DataElementName", b.DataElementName);
      if (b.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
        a.WriteElementString("DataElementOutput", b.DataElementOutput.ToString());
      if (b.DataElementStyle != Manager2.Defaults.DataElementStyleDefault)
      {
        string str = b.DataElementStyle.ToString();
        // For the RDL 2008 and default namespaces, the enum names Element and Attribute are
        // written as ElementNormal and AttributeNormal.
        if (NamespaceURI == RdlSchemaRegistry.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2008) || NamespaceURI == RdlSchemaRegistry.GetRdlNamespaceUri(NamespaceUriIdentifier.Default))
        {
          switch (str)
          {
            case "Element":
              str = "ElementNormal";
              break;
            case "Attribute":
              str = "AttributeNormal";
              break;
          }
        }
        a.WriteElementString("DataElementStyle", str);
      }
      if (b.HideDuplicates.Length > 0)
        a.WriteElementString("HideDuplicates", b.HideDuplicates);
      // Compared with the per-item default, which is set to false during reading for schemas newer
      // than 2005.
      if (b.KeepTogether != b.KeepTogetherDefault)
        a.WriteElementString("KeepTogether", XmlConvert.ToString(b.KeepTogether));
      if (b.Label != null && b.Label != ExpressionInfo.EmptyString)
        a.WriteElementString("Label", (string) b.Label);
      if (b.LinkToChild.Length > 0)
        a.WriteElementString("LinkToChild", b.LinkToChild);
      // A null or empty Value still produces an empty Value element.
      a.WriteElementString("Value", !b.Value.IsNullOrEmpty() ? (string) b.Value : string.Empty);
      if (b.ToggleImage.InitialState != null)
        this.WriteToggleImage(b.ToggleImage, a);
      if (b.ToolTip != null && b.ToolTip != ExpressionInfo.EmptyString)
        a.WriteElementString("ToolTip", (string) b.ToolTip);
      if (b.UserSort != null)
        this.WriteUserSort(b.UserSort, a);
      a.WriteEndElement();
    }

    private void WriteToggleImage(ToggleImage a, XmlWriter b)
    {
      // An InitialState whose expression is exactly "false" writes no ToggleImage at all. Any
      // other value writes the element, and the InitialState child only when its text is
      // non-empty.
      if (a.InitialState.Expression == "false")
        return;
      b.WriteStartElement("ToggleImage");
      if (((string) a.InitialState).Length > 0)
        b.WriteElementString("InitialState", (string) a.InitialState);
      b.WriteEndElement();
    }

    private void WriteUserSort(UserSort a, XmlWriter b)
    {
      // Nothing is written when SortExpression, SortExpressionScope and SortTarget are all null or
      // empty; otherwise each child appears only when set.
      if (a == null || (a.SortExpression == null || a.SortExpression.IsEmptyString) && ((a.SortExpressionScope == null || a.SortExpressionScope.Length == 0) && (a.SortTarget == null || a.SortTarget.Length == 0)))
        return;
      b.WriteStartElement("UserSort");
      if (a.SortExpression != null && !a.SortExpression.IsEmptyString)
        b.WriteElementString("SortExpression", (string) a.SortExpression);
      if (a.SortExpressionScope != null && a.SortExpressionScope.Length > 0)
        b.WriteElementString("SortExpressionScope", a.SortExpressionScope);
      if (a.SortTarget != null && a.SortTarget.Length > 0)
        b.WriteElementString("SortTarget", a.SortTarget);
      b.WriteEndElement();
    }

    private ParagraphRuns<XElement, XElement> CreateParagraphRuns(XElement a)
    {
      // runs is null when the paragraph has no TextRuns child, and such paragraphs are filtered
      // out in ReadParagraphs.
      return new ParagraphRuns<XElement, XElement>(a, a.Element(this.DefaultNamespace + "TextRuns"));
    }

    private ParagraphValues<ParagraphRuns<XElement, XElement>, IEnumerable<string>> CreateParagraphValues(ParagraphRuns<XElement, XElement> z)
    {
      // Runs without a Value child are skipped. The Value property of each remaining element
      // returns its concatenated text, evaluated lazily.
      return new ParagraphValues<ParagraphRuns<XElement, XElement>, IEnumerable<string>>(z, z.runs.Elements(this.DefaultNamespace + "TextRun").Select<XElement, RunValue<XElement, XElement>>(new Func<XElement, RunValue<XElement, XElement>>(this.CreateRunValue)).Where<RunValue<XElement, XElement>>((Func<RunValue<XElement, XElement>, bool>) (r => r.value != null)).Select<RunValue<XElement, XElement>, string>((Func<RunValue<XElement, XElement>, string>) (r => r.value.Value)));
    }

    private RunValue<XElement, XElement> CreateRunValue(XElement a)
    {
      // value is null when the TextRun has no Value child in DefaultNamespace.
      return new RunValue<XElement, XElement>(a, a.Element(this.DefaultNamespace + "Value"));
    }

    private static class ElementNames
    {
      public const string HeadingLevel = "HeadingLevel";
    }
  }
}
