/*
 * Reads and writes a TableOfContents report item and its list of levels as XML. Reading clears the
 * existing levels and takes the Name attribute. It then sends each child element, matched by
 * qualified name, to a handler that sets a property. MaxLevel, and the Label, LeadingChar and
 * TextIndent of each level, are held in locals and copied onto Style only after every child is
 * read. Writing emits the children in a fixed order, and ReadLevel and WriteLevel handle one level
 * at a time. Two nested name tables decide which element names carry the extension namespace and
 * which have none.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;


namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal sealed class TableOfContentsSerializer : ElementSurrogate<TableOfContents>
  {
    /// <summary>
    /// Passes the local name TableOfContents and the manager to the base surrogate.
    /// </summary>
    public TableOfContentsSerializer(RdlManager manager) : base(manager, "TableOfContents")
    {
    }

    /// <summary>
    /// Written elements use the dd prefix, bound to the RdlExtension namespace URI that the manager
    /// resolves.
    /// </summary>
    public override string ElementPrefix => "dd";
    public override string ElementNamespace => Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);

    private static void ReadName(XmlReader reader, TableOfContents element)
    {
      // Looks the attribute up by its unprefixed name; when it is absent the reader returns null,
      // so Name becomes null.
      element.Name = reader.GetAttribute(TableOfContentsNames.Name.LocalName);
    }

    private static void WriteName(XmlWriter writer, TableOfContents element)
    {
      alqr(writer, TableOfContentsNames.Name, element.Name, new System.Predicate<string>(alqm));
    }

    protected override void ReadContent(ReportXmlReader reader, TableOfContents element)
    {
      // MaxLevel belongs to Style, so it is held here rather than set at once, because a Style
      // child read later could replace the Style object.
      ExpressionInfo maxLevel = null;
      // Clearing first stops levels already on a reused element from mixing with the levels read
      // now.
      element.Levels.Clear();

      // With no attributes, Name keeps whatever value the element already had.
      if (reader.HasAttributes)
        ReadName(reader, element);

      // Children are matched by full XName, so Levels and MaxLevel match only in the extension
      // namespace and the others only with no namespace. Length and ExpressionInfo properties are
      // filled by casting the child's string content. The Levels entry casts the surrogate back to
      // this type and calls ReadLevel for each Level child.
      alqd(reader, TableOfContentsNames.ElementName, new Dictionary<XName, System.Action>
      {
        [TableOfContentsNames.Left] = () => element.Left = (Length)alqu<string>(reader),
        [TableOfContentsNames.Top] = () => element.Top = (Length)alqu<string>(reader),
        [TableOfContentsNames.Width] = () => element.Width = (Length)alqu<string>(reader),
        [TableOfContentsNames.Height] = () => element.Height = (Length)alqu<string>(reader),
        [TableOfContentsNames.Bookmark] = () => element.Bookmark = (ExpressionInfo)alqu<string>(reader),
        [TableOfContentsNames.ToolTip] = () => element.ToolTip = (ExpressionInfo)alqu<string>(reader),
        [TableOfContentsNames.DataElementName] = () => element.DataElementName = alqu<string>(reader),
        [TableOfContentsNames.DataElementOutput] = () => element.DataElementOutput = alqu<DataElementOutput>(reader),
        [TableOfContentsNames.ZIndex] = () => element.ZIndex = alqu<int>(reader),
        [TableOfContentsNames.Label] = () => element.Label = (ExpressionInfo)alqu<string>(reader),
        [TableOfContentsNames.LinkToChild] = () => element.LinkToChild = alqu<string>(reader),
        [TableOfContentsNames.Levels] = () => alqh(reader, element.Levels, TableOfContentsNames.Level, (r, s) => ((TableOfContentsSerializer)s).ReadLevel(r, TableOfContentsNames.Level), false),
        [TableOfContentsNames.MaxLevel] = () => maxLevel = (ExpressionInfo)alqu<string>(reader),
        [TableOfContentsNames.FixedHeight] = () => element.FixedHeight = (Length)alqu<string>(reader),
        [TableOfContentsNames.OverflowName] = () => element.OverflowName = alqu<string>(reader),
        [TableOfContentsNames.PageBreakAtStart] = () => element.PageBreakAtStart = alqu<bool>(reader),
        [TableOfContentsNames.PageBreakAtEnd] = () => element.PageBreakAtEnd = alqu<bool>(reader),
        [TableOfContentsNames.LayerName] = () => element.LayerName = alqu<string>(reader),
        [TableOfContentsNames.Style] = () => element.Style = ReadSurrogate<Style>(TableOfContentsNames.Style.LocalName, reader),
        [TableOfContentsNames.Visibility] = () => element.Visibility = ReadSurrogate<Visibility>(TableOfContentsNames.Visibility.LocalName, reader),
        [TableOfContentsNames.Action] = () => element.Action = ReadSurrogate<Action>(TableOfContentsNames.Action.LocalName, reader),
        [TableOfContentsNames.Custom] = () => element.Custom = ReadSurrogate<Custom>(TableOfContentsNames.Custom.LocalName, reader),
      });

      // This runs after all children are read, so the value lands on the final Style whatever the
      // order of MaxLevel and Style in the XML.
      if (maxLevel != null)
        element.Style.MaxLevel = maxLevel;
    }

    protected override void __n1add800a5124b47273590edf(XmlWriter writer, TableOfContents element)
    {
      // The callback writes Name as an attribute first and then the child elements, in the same
      // order that ReadContent's table lists them.
      alqe(writer, ElementPrefix, TableOfContentsNames.ElementName, element, toc =>
      {
        WriteName(writer, toc);
        // Each alqs call gets the property value and a predicate. The scalar properties get alqq
        // built from a fixed value: Auto, 0, false or "default".
        alqs(writer, TableOfContentsNames.Left, toc.Left, alqn);
        alqs(writer, TableOfContentsNames.Top, toc.Top, alqn);
        alqs(writer, TableOfContentsNames.Width, toc.Width, alqn);
        alqs(writer, TableOfContentsNames.Height, toc.Height, alqn);
        alqs(writer, TableOfContentsNames.Bookmark, toc.Bookmark, alqp);
        alqs(writer, TableOfContentsNames.ToolTip, toc.ToolTip, alqp);
        alqs(writer, TableOfContentsNames.DataElementName, toc.DataElementName, alqm);
        alqs(writer, TableOfContentsNames.DataElementOutput, toc.DataElementOutput, alqq(DataElementOutput.Auto));
        alqs(writer, TableOfContentsNames.ZIndex, toc.ZIndex, alqq(0));
        alqs(writer, TableOfContentsNames.Label, toc.Label, alqp);
        alqs(writer, TableOfContentsNames.LinkToChild, toc.LinkToChild, alqm);
        // Each level is handed to WriteLevel under the extension-namespace Level name, the name
        // that ReadContent's Levels handler reads back.
        alqj(writer, TableOfContentsNames.Levels, toc.Levels, l => WriteLevel(writer, TableOfContentsNames.Level, l));
        alqs(writer, TableOfContentsNames.FixedHeight, toc.FixedHeight, alqn);
        alqs(writer, TableOfContentsNames.OverflowName, toc.OverflowName, alqm);
        alqs(writer, TableOfContentsNames.PageBreakAtStart, toc.PageBreakAtStart, alqq(false));
        alqs(writer, TableOfContentsNames.PageBreakAtEnd, toc.PageBreakAtEnd, alqq(false));
        // LayerName goes out in the extension namespace, where ReadContent looks for it.
        alqs(writer, TableOfContentsNames.LayerName, toc.LayerName, alqq("default"));

        if(toc.Style != null)
          WriteSurrogate(toc.Style, TableOfContentsNames.Style.LocalName, writer);

        if (toc.Visibility != null)
          WriteSurrogate(toc.Visibility, TableOfContentsNames.Visibility.LocalName, writer);

        if (toc.Action != null)
          WriteSurrogate(toc.Action, TableOfContentsNames.Action.LocalName, writer);

        // Custom is skipped both when it is absent and when its InnerXML is empty, so an empty
        // Custom that was read in is not written back.
        if (toc.Custom != null && toc.Custom.InnerXML.Length > 0)
          WriteSurrogate(toc.Custom, TableOfContentsNames.Custom.LocalName, writer);
      });
    }

    /// <summary>
    /// Builds one level: Name comes from the attribute, DataElementName and Style come from child
    /// elements, and Label, LeadingChar and TextIndent are held in locals.
    /// </summary>
    private TableOfContentsLevel ReadLevel(ReportXmlReader reader, XName nodeName)
    {
      ExpressionInfo label = null;
      ExpressionInfo leadingChar = null;
      var level = new TableOfContentsLevel();
      Length textIndent = null;
      if (reader.HasAttributes)
        level.Name = reader.GetAttribute(TableOfContentsLevelNames.Name.LocalName);

      alqd(reader, nodeName, new Dictionary<XName, System.Action>
      {
        [TableOfContentsLevelNames.Label] = () => label = (ExpressionInfo)alqu<string>(reader),
        [TableOfContentsLevelNames.LeadingChar] = () => leadingChar = (ExpressionInfo)alqu<string>(reader),
        [TableOfContentsLevelNames.DataElementName] = () => level.DataElementName = alqu<string>(reader),
        [TableOfContentsLevelNames.TextIndent] = () => textIndent = (Length)alqu<string>(reader),
        [TableOfContentsLevelNames.Style] = () => level.Style = ReadSurrogate<Style>(TableOfContentsLevelNames.Style.LocalName, reader),
      });

      // The held values are applied after the loop so that they survive a Style child appearing
      // after them; a level with none of them leaves its Style as read.
      if (label != null)
        level.Style.LabelExpression = label;
      if (leadingChar != null)
        level.Style.LeadingChar = leadingChar;
      // TextIndent is parsed as a Length and then stored on Style as an ExpressionInfo built from
      // the Length's string form.
      if (textIndent != null)
        level.Style.TextIndent = (ExpressionInfo)textIndent.ToString();

      return level;
    }

    private void WriteLevel(XmlWriter writer, XName nodeName, TableOfContentsLevel level)
    {
      // Only Name, as an attribute, and DataElementName are written as their own items here.
      // Label, LeadingChar and TextIndent sit on Style after reading, and Style is written through
      // its surrogate.
      alqf(writer, nodeName, level, (w, l, s) =>
      {
        alqr(w, TableOfContentsLevelNames.Name, l.Name, alqm);
        alqs(w, TableOfContentsLevelNames.DataElementName, l.DataElementName, alqm);
        if (l.Style != null)
          s.WriteSurrogate(l.Style, TableOfContentsNames.Style.LocalName, w);
      });
    }

    /// <summary>
    /// Names with no namespace match unqualified children. Only ElementName, MaxLevel, Levels,
    /// Level and LayerName carry the RdlExtension namespace.
    /// </summary>
    private static class TableOfContentsNames
    {
      private static readonly XNamespace ExtensionNamespace;

      public static readonly XName Name;
      public static readonly XName Style;
      public static readonly XName Left;
      public static readonly XName Top;
      public static readonly XName Width;
      public static readonly XName Height;
      public static readonly XName Bookmark;
      public static readonly XName ToolTip;
      public static readonly XName DataElementName;
      public static readonly XName DataElementOutput;
      public static readonly XName ZIndex;
      public static readonly XName Label;
      public static readonly XName LinkToChild;
      public static readonly XName RepeatWith;
      public static readonly XName Visibility;
      public static readonly XName Action;
      public static readonly XName Custom;
      public static readonly XName MaxLevel;
      public static readonly XName Levels;
      public static readonly XName Level;
      public static readonly XName FixedHeight;
      public static readonly XName OverflowName;
      public static readonly XName PageBreakAtStart;
      public static readonly XName PageBreakAtEnd;
      public static readonly XName LayerName;
      public static readonly XName ElementName;

      static TableOfContentsNames()
      {
        // Each name is assigned from a plain string, which gives an XName in no namespace; adding
        // it to ext puts it in the extension namespace instead.
        var ext = XNamespace.Get(RdlSchemas.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));
        ExtensionNamespace = ext;
        Name = "Name";
        ElementName = ExtensionNamespace + "TableOfContents";
        Left = "Left";
        Top = "Top";
        Width = "Width";
        Height = "Height";
        Bookmark = "Bookmark";
        ToolTip = "ToolTip";
        DataElementName = "DataElementName";
        DataElementOutput = "DataElementOutput";
        ZIndex = "ZIndex";
        Label = "Label";
        LinkToChild = "LinkToChild";
        RepeatWith = "RepeatWith";
        Visibility = "Visibility";
        Action = "Action";
        Custom = "Custom";
        MaxLevel = ext + "MaxLevel";
        Levels = ext + "Levels";
        Level = ext + "Level";
        FixedHeight = "FixedHeight";
        OverflowName = "OverflowName";
        PageBreakAtStart = "PageBreakAtStart";
        PageBreakAtEnd = "PageBreakAtEnd";
        LayerName = ext + "LayerName";
        Style = "Style";
      }
    }
    /// <summary>
    /// For a level, Name and Style have no namespace, while Label, LeadingChar, DataElementName and
    /// TextIndent are in the extension namespace. The table's own DataElementName, by contrast, has
    /// no namespace.
    /// </summary>
    private static class TableOfContentsLevelNames
    {
      private static readonly XNamespace ExtensionNamespace;

      public static readonly XName Name;
      public static readonly XName Style;
      public static readonly XName Label;
      public static readonly XName LeadingChar;
      public static readonly XName DataElementName;
      public static readonly XName TextIndent;

      static TableOfContentsLevelNames()
      {
        var ext = XNamespace.Get(RdlSchemas.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));
        ExtensionNamespace = ext;
        Name = "Name";
        Style = "Style";
        Label = ExtensionNamespace + "Label";
        LeadingChar = ExtensionNamespace + "LeadingChar";
        DataElementName = ExtensionNamespace + "DataElementName";
        TextIndent = ExtensionNamespace + "TextIndent";
      }
    }
  }
}
