/*
 * Renders one worksheet as an HTML page built from a small in-memory node tree, and also builds
 * the frameset and tab-strip pages that host several sheet pages. ExportSheet stores the sheet,
 * options and print context in fields, then calls PrepareLayout to derive the print range, cell
 * renderers, borders, merges, comment numbers and anchored shapes. CreateTable then walks the
 * columns and rows, calling WriteCells, WriteCell and WriteCellContent for each cell. CSS rules
 * collect in one CssStylesheet, which is either placed inside the page or read back later through
 * GetStylesheetText. Cells with images, icons or shapes get absolutely positioned wrappers holding
 * PNG data URIs or inline markup, and the finished tree is serialized through HtmlNode.WriteTo.
 */
namespace GrapeCity.Documents.Excel
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;
  using GrapeCity.Documents.Excel.Drawing;
  using GrapeCity.Documents.Excel.Resources;

  /// <summary>
  /// Keeps all per-export state in fields, so one instance serves one sheet at a time.
  /// CreateTabStrip and GetStylesheetText read _config and _styleSheet as the last ExportSheet call
  /// left them.
  /// </summary>
  internal class HtmlSheetExporter
  {
    #region Fields

    /// <summary>
    /// Turns a class name into its selector key, so WriteCellContent and AddRichText can find the
    /// rule AddCellStyles stored under '.name'.
    /// </summary>
    private const string DotPrefix = ".";
    /// <summary>
    /// Unscoped selectors used to fetch rules for inline copying in WriteCells. They equal the keys
    /// InitSelectors builds only when no Title is set.
    /// </summary>
    private const string TbodyTdSelector = "tbody td";
    private const string TheadThSelector = "thead th";
    private const string TbodyThSelector = "tbody th";
    private const string HeaderCellSelector = "thead th";
    private const string BlackColor = "#000000";
    private const string NoDataText = "No Data";
    /// <summary>
    /// Every character listed here is replaced with a space by SanitizeFileName before a shape
    /// image name becomes a file name.
    /// </summary>
    private const string InvalidFileNameChars = "/\n\r\t\0\u000C`?*\\<>|\":";
    /// <summary>
    /// Frame guard scripts. A page loaded outside the frame named frSheet (or frTabs) replaces
    /// itself with the href of the element whose id is Main-File, which the page heads add next to
    /// the script.
    /// </summary>
    private const string SheetFrameScript = "if (window.name!=\"frSheet\")\r\n window.location.replace(document.all.item(\"Main-File\").href);";
    private const string TabsFrameScript = "if (window.name!=\"frTabs\")\r\n window.location.replace(document.all.item(\"Main-File\").href);";

    /// <summary>
    /// The sheet being exported; every other field is derived from it in ExportSheet and
    /// PrepareLayout.
    /// </summary>
    private Worksheet3 _sheet;
    private PrintSheetPage _printer;
    /// <summary>
    /// View model from LoadViewModel. Its RowRuns convert column indices and its ColumnRuns convert
    /// row indices to compact positions, and its ExpandedCells holds merged ranges in those
    /// positions.
    /// </summary>
    private ViewModel.DrawingLayoutEngine _pageSetup;
    private HtmlExportOptions _config;
    /// <summary>
    /// The cells exported, set in PrepareLayout. The loops in WriteColumns, WriteBodyRows and
    /// WriteCells all run over it.
    /// </summary>
    private CellRange3 _printRange;
    private string _dirPath;

    /// <summary>
    /// Optional caller dictionary. When no directory is given, AddShapes registers each shape under
    /// its relative image path so the caller can produce the file.
    /// </summary>
    private Dictionary<string, Drawing.ShapeBase> _shapes;
    /// <summary>
    /// Render data for the print range. Its FormatList supplies both the class rules in
    /// AddCellStyles and the per-cell style index in WriteCellContent, so both depend on the same
    /// ordering of formats.
    /// </summary>
    private SheetData _tableStyle;
    /// <summary>
    /// When true, adds the row-number column, the column-letter header row and their CSS rules.
    /// </summary>
    private bool _bPrintHeadings;
    private bool _bPrintGridlines;
    /// <summary>
    /// Border renderer taken from the page renderer. WriteCell reads left and top edges for every
    /// cell, but right and bottom edges only on the range edge.
    /// </summary>
    private ViewModel.BorderRenderer _border;
    /// <summary>
    /// Renderer per cell, indexed [column offset, row offset] relative to the first compact row and
    /// column of the print range. Entries may be null, and WriteCell checks for that.
    /// </summary>
    private ViewModel.CellRenderer[,] _cells;

    /// <summary>
    /// Ranges, shifted to the same offsets as _cells, where WriteCell lets a body cell's content
    /// overflow visibly.
    /// </summary>
    private IntervalList _mergeExcelCellRanges;
    private IntervalList _eggIntersect;
    /// <summary>
    /// Per-cell 1-based comment number filled in PrepareLayout. Only values above zero produce a
    /// comment anchor.
    /// </summary>
    private RunList<int> _strComment;
    /// <summary>
    /// Index of printable shapes by anchor cell offset, built last in PrepareLayout and queried per
    /// cell in WriteCellContent.
    /// </summary>
    private ShapeAnchorIndex _objPainter;
    /// <summary>
    /// Integer sizes per sheet column and row. Only positive sizes are assigned, and SumWidths and
    /// SumHeights add them over spans.
    /// </summary>
    private RangeMap<int> _colWidths;
    private RangeMap<int> _rowHeights;
    /// <summary>
    /// Width from GetPageWidth(Pdf). After PixelsToPoints and truncation it is the size of one
    /// indent level, so IndentLevel 2 with a 7-point unit gives 14px of padding.
    /// </summary>
    private double _emValue;

    /// <summary>
    /// Compact positions of the range edges. _spanLeft and _spanTop are the first row and column;
    /// _spanRight and _spanBottom are the row and column just past the end. WriteCells clips merge
    /// spans against them and subtracts the first two to get offsets.
    /// </summary>
    private int _spanTop;
    private int _spanLeft;
    private int _spanBottom;
    private int _spanRight;

    // css
    private string _cssTd;
    /// <summary>
    /// Selectors for the column-header th, row-header th and body td. InitSelectors scopes them to
    /// the table id when a Title is set.
    /// </summary>
    private string _cssTexthAlign;
    private string _cssTaggingHAlign;
    /// <summary>
    /// Rules collected during one export. ExportSheet replaces this stylesheet at the start of each
    /// call.
    /// </summary>
    private CssStylesheet _styleSheet;

    #region 输出类

    /// <summary>
    /// Holds CSS rules keyed by selector and writes them as the body of a style element.
    /// </summary>
    private class CssStylesheet : HtmlNode
    {
      #region Properties

      public override string TagName
      {
        get
        {
          return HtmlNode.StyleAttr;
        }
      }

      /// <summary>
      /// Hides the base string Text and exposes the rule dictionary, so callers can look up a
      /// selector's declarations for inline copying.
      /// </summary>
      public new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> Text
      {
        get
        {
          return this.rules;
        }
      }

      #endregion Properties

      #region Methods

      /// <summary>
      /// Writes one line per rule in the form selector{prop:value; } followed by CRLF.
      /// </summary>
      public override void WriteContent(System.IO.TextWriter writer)
      {
        foreach (var rule in this.rules)
        {
          writer.Write("{0}{{{1}}}\r\n", rule.Key, this.FormatStyles(rule.Value));
        }
      }

      /// <summary>
      /// An existing selector is merged into by overwriting matching properties. A new selector
      /// stores the caller's dictionary object itself, so a later merge into that selector also
      /// changes that object and any other selector holding it.
      /// </summary>
      public void AddRule(string selector, System.Collections.Generic.Dictionary<string, string> styles)
      {
        if (this.rules.ContainsKey(selector))
        {
          var existing = this.rules[selector];

          foreach (var style in styles)
          {
            existing[style.Key] = style.Value;
          }
        }
        else
        {
          this.rules.Add(selector, styles);
        }
      }

      #endregion Methods

      #region Fields

      private readonly Dictionary<string, Dictionary<string, string>> rules = new Dictionary<string, Dictionary<string, string>>();

      #endregion Fields
    }

    /// <summary>
    /// General element with child nodes. When no tag name is given it renders as a div.
    /// </summary>
    private class HtmlElement : HtmlNode
    {
      #region Constructors

      public HtmlElement()
      {
      }

      public HtmlElement(string tagName)
      {
        this.tagName = tagName;
      }

      #endregion Constructors

      #region Properties

      public override string TagName
      {
        get
        {
          if (!string.IsNullOrEmpty(this.tagName))
          {
            return this.tagName;
          }

          return HtmlNode.DivTag;
        }
      }

      public System.Collections.Generic.List<HtmlNode> Children
      {
        get
        {
          return this.children;
        }
      }

      #endregion Properties

      #region Methods

      /// <summary>
      /// Writes the children, then its own Text, then any anchor children that were held back. This
      /// puts a comment anchor after the cell text when the element has text, and keeps plain child
      /// order otherwise.
      /// </summary>
      public override void WriteContent(System.IO.TextWriter writer)
      {
        var deferred = new List<HtmlNode>();

        foreach (var child in this.children)
        {
          // An anchor is deferred only if it carries a name attribute and this element has text of
          // its own.
          if (child.TagName == "a" && !string.IsNullOrEmpty(this.Text) && child.Attributes.ContainsKey("name"))
          {
            deferred.Add(child);
          }
          else
          {
            child.WriteTo(writer);
          }
        }

        // The base implementation writes Text unescaped, between the children and the deferred
        // anchors.
        base.WriteContent(writer);

        foreach (var child in deferred)
        {
          child.WriteTo(writer);
        }
      }

      #endregion Methods

      #region Fields

      private readonly string tagName;
      private readonly System.Collections.Generic.List<HtmlNode> children = new System.Collections.Generic.List<HtmlNode>();

      #endregion Fields
    }

    /// <summary>
    /// Table node that writes an optional colgroup, an optional thead and always a tbody.
    /// </summary>
    private class HtmlTable : HtmlNode
    {
      #region Properties

      public override string TagName
      {
        get
        {
          return HtmlNode.TableTag;
        }
      }

      public HtmlTableSection Body
      {
        get
        {
          return this.body;
        }
      }

      /// <summary>
      /// Text and Styles are hidden here: Text returns the colgroup and Styles returns the thead
      /// section. Code that needs the table's CSS dictionary must cast to HtmlNode first, as
      /// ExportSheet does.
      /// </summary>
      public new HtmlColGroup Text
      {
        get
        {
          return this.colGroup;
        }
      }

      public new HtmlTableSection Styles
      {
        get
        {
          return this.head;
        }
      }

      #endregion Properties

      #region Methods

      public override void WriteContent(System.IO.TextWriter writer)
      {
        // An empty colgroup or thead is left out of the output entirely.
        if (this.colGroup.Cols.Count > 0)
        {
          this.colGroup.WriteTo(writer);
        }

        if (this.head.Rows.Count > 0)
        {
          this.head.WriteTo(writer);
        }

        this.body.WriteTo(writer);
      }

      #endregion Methods

      #region Fields

      private readonly HtmlColGroup colGroup = new HtmlColGroup();
      private readonly HtmlTableSection head = new HtmlTableSection(HtmlNode.TheadTag);
      private readonly HtmlTableSection body = new HtmlTableSection(HtmlNode.TbodyTag);

      #endregion Fields
    }

    /// <summary>
    /// A thead or tbody section that writes its rows in list order.
    /// </summary>
    private class HtmlTableSection : HtmlNode
    {
      #region Constructors

      public HtmlTableSection(string tagName)
      {
        this.tagName = tagName;
      }

      #endregion Constructors

      #region Properties

      public override string TagName
      {
        get
        {
          return this.tagName;
        }
      }

      public System.Collections.Generic.List<HtmlTableRow> Rows
      {
        get
        {
          return this.rows;
        }
      }

      #endregion Properties

      #region Methods

      public override void WriteContent(System.IO.TextWriter writer)
      {
        foreach (var row in this.rows)
        {
          row.WriteTo(writer);
        }
      }

      #endregion Methods

      #region Fields

      private readonly string tagName;
      private readonly System.Collections.Generic.List<HtmlTableRow> rows = new System.Collections.Generic.List<HtmlTableRow>();

      #endregion Fields
    }

    /// <summary>
    /// Table row whose cells are written in list order.
    /// </summary>
    private class HtmlTableRow : HtmlNode
    {
      #region Properties

      public override string TagName
      {
        get
        {
          return HtmlNode.TrTag;
        }
      }

      public System.Collections.Generic.List<HtmlElement> Cells
      {
        get
        {
          return this.cells;
        }
      }

      /// <summary>
      /// Setting Text on a row stores its height as a CSS height, so 20 gives height:20px.
      /// </summary>
      public new int Text
      {
        set
        {
          this.styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(value);
        }
      }

      #endregion Properties

      #region Methods

      public override void WriteContent(System.IO.TextWriter writer)
      {
        foreach (var cell in this.cells)
        {
          cell.WriteTo(writer);
        }
      }

      #endregion Methods

      #region Fields

      private readonly System.Collections.Generic.List<HtmlElement> cells = new System.Collections.Generic.List<HtmlElement>();

      #endregion Fields
    }

    /// <summary>
    /// Column group holding the col elements built by WriteColumns.
    /// </summary>
    private class HtmlColGroup : HtmlNode
    {
      #region Properties

      public override string TagName
      {
        get
        {
          return HtmlNode.ColGroupTag;
        }
      }

      public System.Collections.Generic.List<HtmlCol> Cols
      {
        get
        {
          return this.cols;
        }
      }

      #endregion Properties

      #region Methods

      /// <summary>
      /// Iterates with the static type HtmlCol, so the hiding HtmlCol.WriteTo is the one called and
      /// each col is written as a void tag.
      /// </summary>
      public override void WriteContent(System.IO.TextWriter writer)
      {
        foreach (var col in this.cols)
        {
          col.WriteTo(writer);
        }
      }

      #endregion Methods

      #region Fields

      private readonly System.Collections.Generic.List<HtmlCol> cols = new System.Collections.Generic.List<HtmlCol>();

      #endregion Fields
    }

    /// <summary>
    /// Column element carrying width and span attributes.
    /// </summary>
    private class HtmlCol : HtmlNode
    {
      #region Properties

      public int Width
      {
        set
        {
          this.attributes[HtmlNode.WidthAttr] = HtmlNode.ToPixels(value);
        }
      }

      /// <summary>
      /// Text sets the span attribute, so one col element can cover several adjacent columns of
      /// equal width.
      /// </summary>
      public new int Text
      {
        set
        {
          this.attributes[HtmlNode.SpanAttr] = Convert.ToString(value);
        }
      }

      public override string TagName
      {
        get
        {
          return HtmlNode.ColTag;
        }
      }

      #endregion Properties

      #region Constructors

      public HtmlCol()
      {
      }

      public HtmlCol(int width)
      {
        this.Width = width;
      }

      #endregion Constructors

      #region Methods

      /// <summary>
      /// Hides HtmlNode.WriteTo to write a col tag with no content and no close tag. It takes
      /// effect only when called through an HtmlCol-typed reference.
      /// </summary>
      public new void WriteTo(System.IO.TextWriter writer)
      {
        this.WriteBeforeTag(writer);
        this.WriteOpenTag(writer);
        this.WriteAfterTag(writer);
      }

      #endregion Methods
    }

    /// <summary>
    /// Inline font element used for text runs.
    /// </summary>
    private class HtmlFont : HtmlElement
    {
      #region Properties

      public override string TagName
      {
        get
        {
          return "font";
        }
      }

      #endregion Properties

      #region Methods

      protected override void WriteOpenTag(System.IO.TextWriter writer)
      {
        writer.Write("<{0}", this.TagName);
        writer.Write(this.FormatAttributes(this.Attributes));

        if (this.WriteAttributes && this.Styles.Count > 0)
        {
          writer.Write(" {0}=\"{1}\"", HtmlNode.StyleAttr, this.FormatStyles(this.Styles));
        }

        writer.Write(">");
      }

      /// <summary>
      /// The close tag has no trailing CRLF, so adjacent runs are not separated by whitespace in
      /// the output.
      /// </summary>
      protected override void WriteCloseTag(System.IO.TextWriter writer)
      {
        writer.Write("</{0}>", this.TagName);
      }

      /// <summary>
      /// Writes the children before Text and, unlike HtmlElement, never defers anchors.
      /// </summary>
      public override void WriteContent(System.IO.TextWriter writer)
      {
        foreach (var child in this.Children)
        {
          child.WriteTo(writer);
        }

        if (!string.IsNullOrEmpty(this.Text))
        {
          writer.Write(this.Text);
        }
      }

      #endregion Methods
    }

    /// <summary>
    /// Writes its Text between &lt;!-- and --&gt; with no tag name, so an empty comment gives
    /// &lt;!----&gt;.
    /// </summary>
    private class HtmlComment : HtmlElement
    {
      #region Methods

      protected override void WriteOpenTag(System.IO.TextWriter writer)
      {
        writer.Write(this.openMarker);
      }

      protected override void WriteCloseTag(System.IO.TextWriter writer)
      {
        writer.Write(this.closeMarker);
      }

      public override void WriteContent(System.IO.TextWriter writer)
      {
        if (!string.IsNullOrEmpty(this.Text))
        {
          writer.Write(this.Text);
        }
      }

      #endregion Methods

      #region Fields

      private readonly string openMarker = "<!--";
      private readonly string closeMarker = "-->";

      #endregion Fields
    }

    /// <summary>
    /// Base of the node tree. It holds attributes, styles and raw Text, and is serialized by
    /// WriteTo.
    /// </summary>
    private abstract class HtmlNode
    {
      #region Constants

      public const string DivTag = "div";
      public const string TableTag = "table";
      public const string ColGroupTag = "colgroup";
      public const string ColTag = "col";
      public const string TheadTag = "thead";
      public const string TbodyTag = "tbody";
      public const string TrTag = "tr";
      public const string TdTag = "td";
      public const string ThTag = "th";
      public const string ClassAttr = "class";
      public const string StyleAttr = "style";
      public const string WidthAttr = "width";
      public const string HeightAttr = "height";
      public const string BackgroundProp = "background";
      public const string BackgroundImageProp = "background-image";
      public const string PxUnit = "px";
      public const string DisplayProp = "display";
      public const string NoneValue = "none";
      public const string SpanAttr = "span";
      public const string ColspanAttr = "colspan";
      public const string RowspanAttr = "rowspan";
      public const string TextAlignProp = "text-align";
      public const string RightValue = "right";
      public const string LeftValue = "left";
      public const string CenterValue = "center";
      public const string JustifyValue = "justify";
      public const string VerticalAlignProp = "vertical-align";
      public const string TopValue = "top";
      public const string MiddleValue = "middle";
      public const string BottomValue = "bottom";
      public const string DirectionProp = "direction";
      public const string RtlValue = "rtl";
      public const string TextIndentProp = "text-indent";
      public const string WordWrapProp = "word-wrap";
      public const string BreakWordValue = "break-word";
      public const string WordBreakProp = "word-break";
      public const string BreakAllValue = "break-all";
      public const string WhiteSpaceProp = "white-space";
      public const string NowrapValue = "nowrap";
      public const string NormalValue = "normal";
      public const string ColorProp = "color";
      public const string BorderProp = "border";
      public const string SolidValue = "solid";
      public const string BorderTopProp = "border-top";
      public const string BorderBottomProp = "border-bottom";
      public const string BorderLeftProp = "border-left";
      public const string BorderRightProp = "border-right";
      public const string DoubleValue = "double";
      public const string InsetValue = "inset";
      public const string OutsetValue = "outset";
      public const string DashedValue = "dashed";
      public const string DottedValue = "dotted";
      public const string FontFamilyProp = "font-family";
      public const string FontSizeProp = "font-size";
      public const string FontWeightProp = "font-weight";
      public const string BoldValue = "bold";
      public const string FontStyleProp = "font-style";
      public const string ItalicValue = "italic";
      public const string TextDecorationProp = "text-decoration";
      public const string UnderlineValue = "underline";
      public const string OverlineValue = "overline";
      public const string LineThroughValue = "line-through";
      public const string PositionProp = "position";
      public const string RelativeValue = "relative";
      public const string CellSpacingAttr = "cellspacing";
      public const string CellPaddingAttr = "cellpadding";
      public const string BorderCollapseProp = "border-collapse";
      public const string CollapseValue = "collapse";
      public const string TableLayoutProp = "table-layout";
      public const string AutomaticValue = "automatic";
      public const string OverflowProp = "overflow";
      public const string HiddenValue = "hidden";
      public const string IdAttr = "id";
      public const string TitleAttr = "title";
      public const string PaddingRightProp = "padding-right";
      public const string PaddingLeftProp = "padding-left";
      public const string PixelUnit = "px";
      public const string FixedValue = "fixed";
      public const string HrefAttr = "href";
      public const string TargetAttr = "target";
      public const string AbsoluteValue = "absolute";
      public const string MarginLeftProp = "margin-left";
      public const string MarginTopProp = "margin-top";
      public const string MarginBottomProp = "margin-bottom";
      public const string ZIndexProp = "z-index";
      public const string LineHeightProp = "line-height";
      public const string FloatProp = "float";

      protected const string NewLineText = "\r\n";

      #endregion Constants

      #region Fields

      /// <summary>
      /// Backs WriteAttributes. When false, WriteOpenTag leaves out the style attribute.
      /// </summary>
      private bool writeStyles = true;

      protected System.Collections.Generic.Dictionary<string, string> styles = new Dictionary<string, string>();
      protected readonly System.Collections.Generic.Dictionary<string, string> attributes = new Dictionary<string, string>();
      /// <summary>
      /// Written as-is by WriteContent, so callers HTML-encode text before assigning it unless it
      /// is meant as markup.
      /// </summary>
      private string text;

      #endregion Fields

      #region Properties

      public abstract string TagName { get; }

      public string Text
      {
        get
        {
          return this.text;
        }

        set
        {
          this.text = value;
        }
      }

      public System.Collections.Generic.Dictionary<string, string> Styles
      {
        get
        {
          return this.styles;
        }

        set
        {
          this.styles = value;
        }
      }

      public System.Collections.Generic.Dictionary<string, string> Attributes
      {
        get
        {
          return this.attributes;
        }
      }

      /// <summary>
      /// Controls only whether the style attribute is written; other attributes are written
      /// regardless of its value.
      /// </summary>
      public bool WriteAttributes
      {
        get
        {
          return this.writeStyles;
        }

        set
        {
          this.writeStyles = value;
        }
      }

      #endregion Properties

      #region Methods

      /// <summary>
      /// Fixed order: before-tag, open tag, content, close tag, after-tag. Subclasses change output
      /// only by overriding these steps.
      /// </summary>
      public void WriteTo(System.IO.TextWriter writer)
      {
        this.WriteBeforeTag(writer);
        this.WriteOpenTag(writer);
        this.WriteContent(writer);
        this.WriteCloseTag(writer);
        this.WriteAfterTag(writer);
      }

      protected virtual void WriteBeforeTag(System.IO.TextWriter writer)
      {
      }

      /// <summary>
      /// Attribute values are written as stored, with no escaping at this point. The style
      /// attribute follows only if it is enabled and the node has styles.
      /// </summary>
      protected virtual void WriteOpenTag(System.IO.TextWriter writer)
      {
        writer.Write("<{0}", this.TagName);
        writer.Write(this.FormatAttributes(this.Attributes));

        if (this.WriteAttributes && this.Styles.Count > 0)
        {
          writer.Write(" {0}=\"{1}\"", HtmlNode.StyleAttr, this.FormatStyles(this.Styles));
        }

        writer.Write(">");
      }

      protected virtual void WriteCloseTag(System.IO.TextWriter writer)
      {
        // The close tag is followed by CRLF, which puts each block element on its own line.
        writer.Write("</{0}>\r\n", this.TagName);
      }

      public virtual void WriteContent(TextWriter writer)
      {
        if (!string.IsNullOrEmpty(this.Text))
        {
          writer.Write(this.Text);
        }
      }

      protected virtual void WriteAfterTag(System.IO.TextWriter writer)
      {
      }

      /// <summary>
      /// Attributes render as name="value" pairs, each preceded by a space.
      /// </summary>
      protected string FormatAttributes(System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>> pairs)
      {
        return this.FormatPairs(pairs, " {0}=\"{1}\"");
      }

      /// <summary>
      /// Styles render as prop:value; pairs, each followed by a space, for example color:#FF0000;
      /// font-size:9pt; .
      /// </summary>
      protected string FormatStyles(System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>> pairs)
      {
        return this.FormatPairs(pairs, "{0}:{1}; ");
      }

      public string FormatBlock(string selector, System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>> pairs)
      {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{{{1}}}", selector, this.FormatStyles(pairs));
      }

      /// <summary>
      /// Double quotes become single quotes so the result can sit inside a double-quoted style
      /// attribute.
      /// </summary>
      public string FormatInlineStyle(System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>> pairs)
      {
        var inline = this.FormatStyles(pairs).Replace("\"", "'");

        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", inline);
      }

      /// <summary>
      /// A null or empty collection yields an empty string, so callers never need to check first.
      /// </summary>
      private string FormatPairs(System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>> pairs, string format)
      {
        var sb = new StringBuilder();

        if (pairs != null && pairs.Count > 0)
        {
          foreach (var pair in pairs)
          {
            sb.AppendFormat(format, pair.Key, pair.Value);
          }
        }

        return sb.ToString();
      }

      /// <summary>
      /// Invariant culture keeps the number free of group separators, so 1200 gives 1200px.
      /// </summary>
      public static string ToPixels(int value)
      {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}px", value);
      }

      #endregion Methods
    }

    /// <summary>
    /// Writes only its Text with no tags. It is used to insert ready-made markup such as icon
    /// output.
    /// </summary>
    private class HtmlText : HtmlNode
    {
      #region Properties

      public override string TagName
      {
        get
        {
          return string.Empty;
        }
      }

      #endregion Properties

      #region Methods

      protected override void WriteBeforeTag(System.IO.TextWriter writer)
      {
      }

      protected override void WriteAfterTag(System.IO.TextWriter writer)
      {
      }

      protected override void WriteCloseTag(System.IO.TextWriter writer)
      {
      }

      protected override void WriteOpenTag(System.IO.TextWriter writer)
      {
      }

      #endregion Methods
    }

    #endregion 输出类

    #endregion Fields

    /// <summary>
    /// Builds the page for one sheet: resolves options, prepares the layout, builds styles and the
    /// table, appends the comment list and head links, then serializes the tree. Returns null when
    /// the early checks find nothing to export.
    /// </summary>
    internal string ExportSheet(Worksheet3 sheet, string dirPath, Dictionary<string, Drawing.ShapeBase> shapes, HtmlExportOptions options)
    {
      // A fresh stylesheet for each call; GetStylesheetText later reads this one.
      this._styleSheet = new CssStylesheet();

      this._sheet = sheet;

      // The print context supplies the view model whose compact indices and merges every later
      // step uses.
      this._printer = new PrintManager().GetWorksheetContext(this._sheet.Loader as IWorksheet);
      this._pageSetup = this._printer.LoadViewModel(options);
      this._dirPath = dirPath;
      this._shapes = shapes;

      // A null options argument falls back to default HtmlExportOptions.
      if (options != null)
      {
        this._config = options;
      }
      else
      {
        this._config = new HtmlExportOptions();
      }

      // The flags and selectors must be set before any rule is added, because AddHeadingStyles and
      // CreateTable read them.
      this.InitOptions();
      this.InitSelectors();

      var printManager = new PrintManager();

      // Returns null when no Footer range is set, the sheet has no print areas, and either
      // IncludeHiddenColumns is off or pictures and groups are both empty.
      if (string.IsNullOrEmpty(this._config.Footer))
      {
        if (printManager.GetPrintAreas((Worksheet2)this._sheet.Loader).Count == 0)
        {
          if (!this._config.IncludeHiddenColumns)
          {
            return null;
          }
          if (sheet.Pictures.UsedRange.IsEmpty && sheet.Groups.UsedRange.IsEmpty)
          {
            return null;
          }
        }
      }

      // PrepareLayout fills the range, renderers, borders, comment numbers and shapes that
      // CreateTable reads.
      this.PrepareLayout(sheet, printManager);

      var sb = new StringBuilder();

      using (TextWriter tw = new StringWriter(sb))
      {
        var html = new HtmlElement("html");
        var head = new HtmlElement("head");
        var body = new HtmlElement("body");

        var style = this._styleSheet;
        // Heading rules are added first, so the header alignment rule below merges into those
        // selector dictionaries.
        this.AddHeadingStyles(this._sheet, style);

        // Header cells get normal weight, centered text and bottom alignment under both header
        // selectors. When no heading rule exists yet, both selectors end up holding this one
        // dictionary.
        var headerStyles = new Dictionary<string, string>();
        headerStyles["font-weight"] = "400";
        headerStyles["text-align"] = "center";
        headerStyles["vertical-align"] = "bottom";
        style.AddRule(this._cssTexthAlign, headerStyles);
        style.AddRule(this._cssTaggingHAlign, headerStyles);

        // Body cells clip overflow. The important white-space makes a cell take the table's nowrap
        // unless a class rule turns wrapping on.
        var tdStyles = new Dictionary<string, string>();
        tdStyles["overflow"] = "hidden";
        tdStyles["white-space"] = "inherit!important";
        style.AddRule(this._cssTd, tdStyles);

        // Images inherit their parent's max-width.
        var imgStyles = new Dictionary<string, string>();
        imgStyles["max-width"] = "inherit!important";
        style.AddRule("img", imgStyles);

        // Adds one class rule per format in the render data; this is skipped when there is no
        // render data.
        if (this._tableStyle != null)
        {
          this.AddCellStyles(this._config.CssExportType != CssExportType.Internal ? this._styleSheet : style, this._tableStyle.FormatList);
        }

        // The stylesheet is passed down so rich text runs and hyperlinks can add their own rules
        // while the table is built.
        var table = this.CreateTable(style);

        // The watermark sheet skips border-collapse and the notice block.
        if (!string.Equals(sheet.Name, ResourceStrings.WatermarkWorksheetName2))
        {
          ((HtmlNode)table).Styles[HtmlNode.BorderCollapseProp] = HtmlNode.CollapseValue;

          // While the workbook is exporting, a red notice div with the encoded resource text is
          // placed before the table.
          if (sheet.Workbook2.IsExporting)
          {
            var notice = new HtmlElement();
            notice.Styles["color"] = "#FF0000";
            notice.Styles["font-size"] = "10pt";
            notice.Styles["font-family"] = "Arial";
            notice.Text = System.Net.WebUtility.HtmlEncode(ResourceFormatter.Format(ResourceStrings.WatermarkNoLicense2));
            body.Children.Add(notice);
          }
        }

        ((HtmlNode)table).Styles[HtmlNode.TableLayoutProp] = HtmlNode.FixedValue;
        ((HtmlNode)table).Styles[HtmlNode.WhiteSpaceProp] = HtmlNode.NowrapValue;
        // Zero cellspacing and cellpadding keep the cell sizes equal to the px widths and heights
        // set on cols and rows.
        table.Attributes[HtmlNode.CellSpacingAttr] = "0";
        table.Attributes[HtmlNode.CellPaddingAttr] = "0";

        // The title becomes the table id, which InitSelectors used to scope the header and td
        // rules.
        if (!string.IsNullOrEmpty(this._config.Title))
        {
          table.Attributes[HtmlNode.IdAttr] = this._config.Title;
        }

        // With IncludeScripts the table is stretched to the page width.
        if (this._config.IncludeScripts)
        {
          ((HtmlNode)table).Styles[HtmlNode.WidthAttr] = "100%";
        }

        body.Children.Add(table);

        // Comment list: an hr, then one numbered entry per plain or threaded comment. Each entry
        // links back to the anchor WriteCellContent placed in the cell.
        if (this._strComment.IsEmpty == false)
        {
          var commentBlock = new HtmlElement();
          var rule = new HtmlElement("hr");
          rule.Attributes["align"] = "left";
          rule.Attributes["size"] = "1";
          rule.Attributes["width"] = "33%";
          commentBlock.Children.Add(rule);

          var anchorIndex = 0;
          // Entries follow the row-then-column order from OrderComments. commentIndex and
          // threadIndex walk the two source lists in step with that order.
          var commentOrder = this.OrderComments(this._sheet.Comments3, this._sheet.Groups);
          var commentIndex = 0; // cells index
          var threadIndex = 0; // comment index
          var threads = this._sheet.Groups.Threads.Threads;

          for (int i = 0; i < commentOrder.Count; i++)
          {
            var entry = new HtmlElement();

            anchorIndex++;
            var link = new HtmlElement("a");
            // Entry N links to #_cells_anchor_N and is itself named _cells_com_N, mirroring the
            // anchor made by AddCommentAnchor.
            link.Attributes["href"] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "#_cells_anchor_{0}", anchorIndex);
            link.Attributes["name"] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "_cells_com_{0}", anchorIndex);
            link.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}]", anchorIndex);
            entry.Children.Add(link);

            var textHolder = new HtmlElement();
            var font = new HtmlElement("font");
            font.Styles[HtmlNode.FontWeightProp] = "700";
            font.Styles[HtmlNode.ColorProp] = BlackColor;
            font.Styles[HtmlNode.FontSizeProp] = "9pt";
            font.Styles[HtmlNode.FontFamilyProp] = "Tahoma";
            var commentText = new StringBuilder();

            // Plain comments join their encoded runs and turn CRLF into line breaks.
            if (commentOrder[i].Equals("Comment"))
            {
              foreach (var run in this._sheet.Comments3.Comments.Comments[commentIndex].TextRuns)
              {
                commentText.Append(System.Net.WebUtility.HtmlEncode(run.Text).Replace("\r\n", "<br />"));
              }

              commentIndex++;
            }
            else
            {
              // Threaded comments list the thread text and then each reply, under Comment: and
              // Reply: labels.
              commentText.Append(System.Net.WebUtility.HtmlEncode("Comment:\r\n"));

              commentText.Append(System.Net.WebUtility.HtmlEncode($"{threads[threadIndex].Text}\r\n"));

              foreach (var reply in threads[threadIndex].Format.Threads)
              {
                commentText.Append(System.Net.WebUtility.HtmlEncode("Reply:\r\n"));
                commentText.Append(System.Net.WebUtility.HtmlEncode($"{reply.Text}\r\n"));
              }

              threadIndex++;
            }

            font.Text = commentText.ToString();
            textHolder.Children.Add(font);

            entry.Children.Add(textHolder);
            commentBlock.Children.Add(entry);
          }

          body.Children.Add(commentBlock);
        }

        // Internal CSS places the style element inside the body, after the table and comments.
        if (this._config.CssExportType == CssExportType.Internal)
        {
          body.Children.Add(style);
        }

        // External CSS links stylesheet.css, whose text the caller can obtain from
        // GetStylesheetText.
        if (this._config.ExternalCss)
        {
          var tag = new HtmlElement("link");
          tag.Attributes["rel"] = "Stylesheet";
          tag.Attributes["href"] = "stylesheet.css";
          head.Children.Add(tag);
        }

        // Adds the Main-File link and the frame guard script, so this page opened on its own
        // redirects to ../{WorkbookName}.html.
        if (!this._config.IncludeComments || this._config.IncludeHiddenRows || this._config.ExternalCss)
        {
          var mainLink = new HtmlElement("link");
          mainLink.Attributes["id"] = "Main-File";
          mainLink.Attributes["rel"] = "Main-File";
          mainLink.Attributes["href"] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "../{0}.html", this._config.WorkbookName);
          head.Children.Add(mainLink);

          var script = new HtmlElement("script");
          script.Attributes["language"] = "JavaScript";
          script.Text = SheetFrameScript;
          head.Children.Add(script);
        }

        var meta = new HtmlElement("meta");
        meta.Attributes["charset"] = "UTF-8";
        head.Children.Add(meta);

        html.Children.Add(head);
        html.Children.Add(body);

        // Serializes the whole tree in one pass into the StringBuilder returned below.
        html.WriteTo(tw);
      }

      return sb.ToString();
    }

    /// <summary>
    /// Merges plain and threaded comments into a single position order (row first, then column) and
    /// returns one tag per entry. The result is in position order only when both lists already are.
    /// Comments at (2,1) and (5,0) with a thread at (2,3) give Comment, CommentThreaded, Comment.
    /// </summary>
    private List<string> OrderComments(ICommentCollection commentCollection, INoteCollection noteCollection)
    {
      var comments = commentCollection.Comments.Comments;
      var threaded = noteCollection.Threads.Threads;

      int commentIndex = 0;
      int threadIndex = 0;
      var order = new List<string>();

      while (commentIndex < comments.Count || threadIndex < threaded.Count)
      {
        // Once one list is exhausted, the rest of the other list is emitted in order.
        if (commentIndex >= comments.Count)
        {
          order.Add("CommentThreaded");
          threadIndex++;
        }
        else if (threadIndex >= threaded.Count)
        {
          order.Add("Comment");
          commentIndex++;
        }
        else if ((comments[commentIndex].Bounds.Row < threaded[threadIndex].Location.Row)
            || (comments[commentIndex].Bounds.Row == threaded[threadIndex].Location.Row && comments[commentIndex].Bounds.Column < threaded[threadIndex].Location.Column))
        {
          order.Add("Comment");
          commentIndex++;
        }
        else
        {
          // When both are at the same cell, the threaded entry comes first.
          order.Add("CommentThreaded");
          threadIndex++;
        }
      }

      return order;
    }

    /// <summary>
    /// Fixes the exported range and derives everything the table writers read: compact edge
    /// positions, render data, cell renderers, overflow ranges, comment numbers, the border
    /// renderer and the anchored shapes.
    /// </summary>
    private void PrepareLayout(Worksheet3 sheet, PrintManager printManager)
    {
      // The start point is the print bounds of the whole sheet, with no explicit range.
      var usedRange = this._printer.GetPrintBounds(sheet.Loader as Worksheet2, default(CellRange4?));

      // With IncludeHiddenColumns the range grows to cover pictures and groups as well.
      if (this._config.IncludeHiddenColumns)
      {
        usedRange.ExpandToInclude(sheet.Pictures.UsedRange);
        usedRange.ExpandToInclude(sheet.Groups.UsedRange);
      }

      var printArea = usedRange;

      // 打印范围
      var isCustomArea = false;

      // A custom area applies only when both Stylesheet and Footer are set. Footer is parsed as
      // space-separated ranges and only the first one is used.
      if (!string.IsNullOrEmpty(this._config.Stylesheet) && !string.IsNullOrEmpty(this._config.Footer))
      {
        var ranges = RangeList.Parse(this._config.Footer, RangeSeparator.Space);

        if (ranges.Count > 0)
        {
          printArea = ranges[0];
          isCustomArea = true;
        }
      }

      // Without a custom area the range is stretched back to row 0 and column 0. Bounds starting
      // at row 3 with 5 rows become rows 0 to 7, a count of 8.
      if (isCustomArea == false)
      {
        var original = printArea;
        printArea.Row = 0;
        printArea.Column = 0;
        printArea.RowCount = original.RowCount + original.Row;
        printArea.ColumnCount = original.ColumnCount + original.Column;
      }

      this._printRange = new CellRange3(this._sheet, printArea.Row, printArea.Column, printArea.RowCount, printArea.ColumnCount);

      // The first row and column map through ColumnRuns and RowRuns respectively. The indices just
      // past the last row and column give _spanRight and _spanBottom.
      this._spanTop = this._pageSetup.RowRuns.ToCompactIndex(this._printRange.FirstColumnIndex);
      this._spanLeft = this._pageSetup.ColumnRuns.ToCompactIndex(this._printRange.FirstRow);
      this._spanBottom = this._pageSetup.RowRuns.ToCompactIndex(this._printRange.FirstColumnIndex + this._printRange.ColumnCount);
      this._spanRight = this._pageSetup.ColumnRuns.ToCompactIndex(this._printRange.FirstRow + this._printRange.RowCount);

      var pageSetup = this._sheet.PageSetup.Setup;

      // The draft and black-and-white flags come from page setup when it exists, and are false
      // otherwise.
      this._tableStyle = this._sheet.GetRenderData(new CellRange4(this._printRange.FirstRow, this._printRange.FirstColumnIndex, this._printRange.RowCount, this._printRange.ColumnCount), this._config.IncludeGridlines, pageSetup != null && pageSetup.draftQuality, pageSetup != null && pageSetup.blackAndWhite, false);
      this._emValue = this._sheet.Workbook2.GetPageWidth(ExportFormat.Pdf);

      var pageRenderer = new ViewModel.PageRenderer();
      // Odd-page settings are used, with the gridline flag replaced by the export option.
      var pageSettings = printManager.GetPageSettings(this._sheet.Loader as Worksheet2, PageType.OddPage);
      pageSettings.PrintGridlines = this._bPrintGridlines;
      // The renderer takes inclusive end indices, hence the minus one.
      pageRenderer.Initialize(this._printer, this._printRange.FirstRow, this._printRange.FirstColumnIndex, this._printRange.FirstRow + this._printRange.RowCount - 1, this._printRange.FirstColumnIndex + this._printRange.ColumnCount - 1, pageSettings, false, true, null, false);

      this._cells = pageRenderer.Cells;
      // Overflow ranges are cloned and shifted by the first compact row and column, so they use
      // the same offsets WriteCell receives.
      this._mergeExcelCellRanges = pageRenderer.RowAxis.Metadata.ToRanges().Clone();
      this._mergeExcelCellRanges.Offset(0 - this._spanLeft, 0 - this._spanTop);
      this._eggIntersect = pageRenderer.ColumnAxis.Metadata.ToRanges().Clone();
      this._eggIntersect.Offset(0 - this._spanLeft, 0 - this._spanTop);
      this._strComment = new RunList<int>();

      // Comment numbers are filled only with IncludeHiddenColumns. Entry i of the order marks its
      // cell region with i + 1, so the first comment is numbered 1.
      if (this._config.IncludeHiddenColumns)
      {
        var comments = this._sheet.Comments3.Comments.Comments;
        var threaded = this._sheet.Groups.Threads.Threads;
        List<string> order = this.OrderComments(this._sheet.Pictures, this._sheet.Groups);
        var commentIndex = 0;
        var threadedIndex = 0;

        for (int i = 0; i < order.Count; i++)
        {
          if (order[i].Equals("Comment"))
          {
            this._strComment.SetRegion(comments[commentIndex].Bounds, i + 1);
            commentIndex++;
          }
          else
          {
            this._strComment.SetRegion(threaded[threadedIndex].Location, i + 1);
            threadedIndex++;
          }
        }
      }

      // The last BorderRenderer among the renderer's children is the one kept.
      foreach (var item in pageRenderer.Children)
      {
        if (item is ViewModel.BorderRenderer)
        {
          this._border = item as ViewModel.BorderRenderer;
        }
      }

      // Printed bounds in drawing coordinates, used to test whether each shape fits inside the
      // custom area.
      var printBounds = this._printer.ViewModel.GetRangeBoundsFromCells(new CellRange4(this._printRange.FirstRow, this._printRange.FirstColumnIndex, this._printRange.RowCount, this._printRange.ColumnCount));
      var printableShapes = new List<Drawing.ShapeBase>();

      // A shape passes when IsLocked2 and IsUnlocked are both true and it is not a comment shape.
      foreach (Drawing.ShapeBase shape in sheet.Shapes)
      {
        if (shape.IsLocked2 == false)
        {
          continue;
        }

        if ((shape.IsUnlocked == false) || (shape is Drawing.CommentShape))
        {
          continue;
        }

        // Without a custom area every passing shape is kept. With one, only shapes whose rotated
        // box lies inside the printed bounds are kept.
        if (string.IsNullOrEmpty(this._config.Stylesheet) || string.IsNullOrEmpty(this._config.Footer) || printBounds.ContainsRect(shape.RotatedBoundingBox))
        {
          printableShapes.Add(shape);
        }
      }

      this._objPainter = new ShapeAnchorIndex(this._sheet, printableShapes, this._pageSetup);
    }

    /// <summary>
    /// Returns the rules gathered by the most recent ExportSheet call as plain CSS text. It needs
    /// such a call to have set _styleSheet first.
    /// </summary>
    internal string GetStylesheetText(Worksheet3 sheet)
    {
      var sb = new StringBuilder();

      using (TextWriter tw = new StringWriter(sb))
      {
        this._styleSheet.WriteContent(tw);
      }

      return sb.ToString();
    }

    /// <summary>
    /// With Title T the selectors are '#T thead th', '#T tbody th' and '#T tbody td'; without a
    /// title they are the unscoped forms.
    /// </summary>
    private void InitSelectors()
    {
      if (!string.IsNullOrEmpty(this._config.Title))
      {
        this._cssTexthAlign = string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0} thead th", this._config.Title);
        this._cssTaggingHAlign = string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0} tbody th", this._config.Title);
        this._cssTd = string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0} tbody td", this._config.Title);
      }
      else
      {
        this._cssTexthAlign = HtmlNode.TheadTag + " th";
        this._cssTaggingHAlign = HtmlNode.TbodyTag + " th";
        this._cssTd = HtmlNode.TbodyTag + " " + HtmlNode.TdTag;
      }
    }

    /// <summary>
    /// Copies the gridline flag from IncludeGridlines and the heading flag from IncludeImages.
    /// FormatBorderLine and the table writers read these fields.
    /// </summary>
    private void InitOptions()
    {
      this._bPrintGridlines = this._config.IncludeGridlines;
      this._bPrintHeadings = this._config.IncludeImages;
    }

    /// <summary>
    /// Builds the workbook's frameset page: a sheet frame on top and, when hasTabs is set, a
    /// tab-strip frame below. Both frames point into the support folder.
    /// </summary>
    internal string CreateFrameset(WorkbookDocument workbook, string folder, HtmlExportOptions options, bool hasTabs)
    {
      var sb = new StringBuilder();

      // The default folder is {WorkbookName}_files. A folder that is given is cut to its last
      // segment unless IncludeMergedCells is set.
      if (string.IsNullOrEmpty(folder))
      {
        folder = options.WorkbookName + "_files";
      }
      else if (!options.IncludeMergedCells)
      {
        folder = Path.GetFileName(folder);
      }

      using (TextWriter tw = new StringWriter(sb))
      {
        var html = new HtmlElement("html");
        var head = new HtmlElement("head");

        if (!string.IsNullOrEmpty(options.HyperLinkPrefix))
        {
          var title = new HtmlElement("title");
          // The page title is HyperLinkPrefix, HTML-encoded.
          title.Text = System.Net.WebUtility.HtmlEncode(options.HyperLinkPrefix);
          head.Children.Add(title);
        }

        html.Children.Add(head);

        HtmlElement meta;

        // IncludeHeaders adds an empty HTML comment to the head.
        if (options.IncludeHeaders)
        {
          var comment = new HtmlComment();
          head.Children.Add(comment);
        }

        meta = new HtmlElement("meta");

        meta.Attributes["charset"] = "UTF-8";
        head.Children.Add(meta);

        var frameset = new HtmlElement("frameset");

        // The sheet frame takes the remaining height and the tab row takes 5%.
        frameset.Attributes["rows"] = "*, 5%";
        frameset.Attributes["frameborder"] = "no";

        var frame = new HtmlElement("frame");

        // Opens the sheet named by Stylesheet if the workbook has it, otherwise the active sheet,
        // as sheet{Index}.htm. Path.Combine joins with the platform's directory separator.
        if (!string.IsNullOrEmpty(options.Stylesheet) && (workbook.Sheets[options.Stylesheet] != null))
        {
          frame.Attributes["src"] = System.IO.Path.Combine(folder, "sheet" + workbook.Sheets[options.Stylesheet].Index + ".htm");
        }
        else
        {
          frame.Attributes["src"] = System.IO.Path.Combine(folder, "sheet" + workbook.ActiveSheet2.Index + ".htm");
        }
        // The frame names frSheet and frTabs are what the guard scripts check and what the tab
        // links target.
        frame.Attributes["name"] = "frSheet";
        frameset.Children.Add(frame);

        if (hasTabs)
        {
          var tabs = new HtmlElement("frame");
          tabs.Attributes["src"] = System.IO.Path.Combine(folder, "tabstrip.htm");
          tabs.Attributes["name"] = "frTabs";
          frameset.Children.Add(tabs);
        }

        // Fallback text for browsers that do not render frames.
        var noFrame = new HtmlElement("noframes");
        var body = new HtmlElement("body");

        var p = new HtmlElement("p");
        p.Text = "This page uses frames, but your browser doesn't support them.";

        body.Children.Add(p);
        noFrame.Children.Add(body);
        frameset.Children.Add(noFrame);

        html.Children.Add(frameset);
        html.WriteTo(tw);
      }

      return sb.ToString();
    }

    /// <summary>
    /// Builds the tab page: one table row with a cell per sheet, each linking sheet{Index}.htm into
    /// the frSheet frame. The Main-File link reads _config, so an earlier ExportSheet call must
    /// have set it.
    /// </summary>
    internal string CreateTabStrip(List<IWorksheet> sheets)
    {
      var sb = new StringBuilder();

      using (TextWriter tw = new StringWriter(sb))
      {
        var html = new HtmlElement("html");
        var head = new HtmlElement("head");

        var tag = new HtmlElement("link");
        tag.Attributes["id"] = "Main-File";
        tag.Attributes["rel"] = "Main-File";
        tag.Attributes["href"] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "../{0}.html", this._config.WorkbookName);
        head.Children.Add(tag);

        var script = new HtmlElement("script");
        script.Attributes["language"] = "JavaScript";
        script.Text = TabsFrameScript;
        head.Children.Add(script);

        // body
        var body = new HtmlElement("body");
        body.Attributes["topmargin"] = "0";
        body.Attributes["bgcolor"] = "#808080";

        var table = new HtmlTable();
        ((HtmlNode)table).Styles[HtmlNode.WhiteSpaceProp] = HtmlNode.NowrapValue;

        var row = new HtmlTableRow();
        table.Body.Rows.Add(row);

        body.Children.Add(table);

        foreach (var sheet in sheets)
        {
          var cell = new HtmlElement("td");
          var bold = new HtmlElement("b");
          cell.Attributes["bgcolor"] = "#FFFFFF";
          cell.Styles[HtmlNode.ColorProp] = BlackColor;
          cell.Styles[HtmlNode.FontSizeProp] = "9pt";
          cell.Children.Add(bold);
          var link = new HtmlElement("a");
          link.Attributes["href"] = "sheet" + sheet.Index + ".htm";
          link.Attributes["target"] = "frSheet";
          link.Styles[HtmlNode.TextDecorationProp] = HtmlNode.NoneValue;
          bold.Children.Add(link);
          var font = new HtmlFont();
          font.Attributes["face"] = "Arial";
          font.Attributes["color"] = BlackColor;
          // Sheet names are encoded and padded with a non-breaking space on each side.
          font.Text = "&nbsp;" + System.Net.WebUtility.HtmlEncode(sheet.Name) + "&nbsp;";
          link.Children.Add(font);

          row.Cells.Add(cell);
        }

        html.Children.Add(head);
        html.Children.Add(body);
        html.WriteTo(tw);
      }

      return sb.ToString();
    }

    /// <summary>
    /// Adds grey border and text-colour rules for column and row header cells when headings are on,
    /// using the font of the workbook's first sheet format when one is present.
    /// </summary>
    private void AddHeadingStyles(Worksheet3 sheet, CssStylesheet styleSheet)
    {
      if (this._bPrintHeadings)
      {
        var columnHeaderStyles = new Dictionary<string, string>();

        columnHeaderStyles[HtmlNode.BorderLeftProp] = "0.5pt solid #CCCCCC";
        columnHeaderStyles[HtmlNode.BorderTopProp] = "0.5pt solid #CCCCCC";
        columnHeaderStyles[HtmlNode.BorderRightProp] = "0.5pt solid #ABABAB";
        columnHeaderStyles[HtmlNode.BorderBottomProp] = "0.5pt solid #ABABAB";
        columnHeaderStyles[HtmlNode.ColorProp] = "#444444";

        var fontName = sheet?.Workbook2?.GetSheetFormat(0)?.Font?.Name;
        if (fontName != null)
        {
          // EscapeCssString stops quotes and markup characters in the font name from breaking the
          // rule.
          columnHeaderStyles[HtmlNode.FontFamilyProp] = EscapeCssString(fontName);
        }

        styleSheet.AddRule(this._cssTexthAlign, columnHeaderStyles);

        var rowHeaderStyles = new Dictionary<string, string>();

        rowHeaderStyles[HtmlNode.BorderLeftProp] = "0.5pt solid #CCCCCC";
        rowHeaderStyles[HtmlNode.BorderTopProp] = "0.5pt solid #ABABAB";
        rowHeaderStyles[HtmlNode.BorderRightProp] = "0.5pt solid #ABABAB";
        rowHeaderStyles[HtmlNode.BorderBottomProp] = "0.5pt solid #ABABAB";
        rowHeaderStyles[HtmlNode.ColorProp] = "#444444";
        if (fontName != null)
        {
          rowHeaderStyles[HtmlNode.FontFamilyProp] = EscapeCssString(fontName);
        }
        styleSheet.AddRule(this._cssTaggingHAlign, rowHeaderStyles);
      }
    }

    /// <summary>
    /// Order matters: WriteColumns fills _colWidths before the header and body rows read it.
    /// table.Styles here is the thead section.
    /// </summary>
    private HtmlTable CreateTable(CssStylesheet styleSheet)
    {
      var table = new HtmlTable();

      this.WriteColumns(table);
      if (this._bPrintHeadings)
      {
        this.WriteColumnHeaders(table.Styles, styleSheet);
      }
      this.WriteBodyRows(table.Body, styleSheet);

      return table;
    }

    /// <summary>
    /// The first pass stores each positive row height and the second emits a tr only for those
    /// rows, so zero-height rows produce no markup.
    /// </summary>
    private void WriteBodyRows(HtmlTableSection section, CssStylesheet styleSheet)
    {
      this._rowHeights = new RangeMap<int>();
      for (int row = this._printRange.FirstRow; row < this._printRange.FirstRow + this._printRange.RowCount; row++)
      {
        // The height is truncated to an int, so 15.75 becomes 15.
        int height = (int)this._sheet.GetRowHeight(ExportFormat.Screen, row, false);
        if (height > 0)
        {
          this._rowHeights.AssignAt(row, 1, height);
        }
      }

      for (int row = this._printRange.FirstRow; row < this._printRange.FirstRow + this._printRange.RowCount; row++)
      {
        int height = this._rowHeights.ValueAt(row);
        if (height > 0)
        {
          var tableRow = new HtmlTableRow();
          tableRow.Text = height;
          // With headings on, the row-number th comes before the data cells.
          if (this._bPrintHeadings)
          {
            this.WriteCells(tableRow, RangeScope.Row, row, 0, 0, styleSheet);
          }
          this.WriteCells(tableRow, RangeScope.Cell, row, this._printRange.FirstColumnIndex, this._printRange.ColumnCount, styleSheet);

          section.Rows.Add(tableRow);
        }
      }
    }

    /// <summary>
    /// Builds the header row: a corner cell holding a triangle graphic, then one th per visible
    /// column through WriteCells.
    /// </summary>
    private void WriteColumnHeaders(HtmlTableSection section, CssStylesheet styleSheet)
    {
      var row = new HtmlTableRow();

      var font = this._sheet.Workbook2.GetSheetFormat(0).Font;

      double height;
      // The height is measured from the letter A in the default font, padded by the larger of 10%
      // or 2. A height of 15 gives 17, and 30 gives 33.
      height = ((IValueFactory)this._sheet.Workbook2.CurrentRenderObject).CreateTypedValue("A", font, null, true, 0).Height;
      height = Math.Max(height * 1.1, height + 2);
      row.Text = (int)FormulaUtil.PixelsToPoints(height);

      var th = new HtmlElement(HtmlNode.ThTag);
      row.Cells.Add(th);

      var size = (int)FormulaUtil.PixelsToPoints(height);
      th.Styles.Add(HtmlNode.TextAlignProp, HtmlNode.RightValue);
      // The SVG draws a filled right triangle in the lower right. Size 13 gives the points 11,11
      // 11,1 1,11.
      th.Text = string.Concat(
        "<svg width=\"", size, "\" height=\"", size, "\" xmlns=\"http://www.w3.org/2000/svg\">\r\n",
        "  <polygon points=\"", (size - 2), ",", (size - 2), " ", (size - 2), ",1 1,", (size - 2), "\" fill=\"#DFDFDF\"/>\r\n",
        "</svg>\r\n");

      // Column scope makes WriteCell label each th with the column name.
      this.WriteCells(row, RangeScope.Column, 0, this._printRange.FirstColumnIndex, this._printRange.ColumnCount, styleSheet);

      section.Rows.Add(row);
    }

    /// <summary>
    /// Emits the cells of one table row. A columnCount of 0 produces a single row-header th;
    /// otherwise there is one td or th per visible column. Merges become colspan and rowspan, and
    /// cells covered by a merge are skipped.
    /// </summary>
    private void WriteCells(HtmlTableRow row, RangeScope scope, int rowIndex, int startColumn, int columnCount, CssStylesheet styleSheet)
    {
      if (columnCount == 0)
      {
        var th = new HtmlElement(HtmlNode.ThTag);

        // Copies the rule stored under 'thead th' into the th's styles; MergeInlineStyles does
        // this only in inline CSS mode.
        if (th.TagName == HtmlNode.ThTag && this._styleSheet.Text.ContainsKey(TheadThSelector))
        {
          this.MergeInlineStyles(this._styleSheet.Text[TheadThSelector], th.Styles);
        }

        // The row-header cell gets no edge flags and no merge.
        this.WriteCell(th, scope, rowIndex, 0, rowIndex, 0, styleSheet, false, false, CellRange4.Empty);
        row.Cells.Add(th);
      }

      for (int column = startColumn; column < startColumn + columnCount; column++)
      {
        var bottom = false;

        // The edge flags mark the last row and column of the range, where WriteCell adds bottom
        // and right borders.
        if (rowIndex == this._printRange.FirstRow + this._printRange.RowCount - 1)
        {
          bottom = true;
        }

        var right = false;

        if (column == startColumn + columnCount - 1)
        {
          right = true;
        }

        // Columns without a positive width get no cell at all, matching the cols WriteColumns left
        // out.
        if (this._colWidths.ValueAt(column) > 0)
        {
          var cell = scope == RangeScope.Cell ? new HtmlElement(HtmlNode.TdTag) : new HtmlElement(HtmlNode.ThTag);

          // Header th cells and body td cells each copy their section rule, but only in inline
          // mode.
          if (cell.TagName == HtmlNode.ThTag && this._styleSheet.Text.ContainsKey(TbodyThSelector))
          {
            this.MergeInlineStyles(this._styleSheet.Text[TbodyThSelector], cell.Styles);
          }

          if (cell.TagName == HtmlNode.TdTag && this._styleSheet.Text.ContainsKey(TbodyTdSelector))
          {
            this.MergeInlineStyles(this._styleSheet.Text[TbodyTdSelector], cell.Styles);
          }

          var nRange = CellRange4.Empty;
          // Compact positions of this cell, compared against the merged ranges and the span edges.
          int rowPos = this._pageSetup.ColumnRuns.ToCompactIndex(rowIndex);
          int columnPos = this._pageSetup.RowRuns.ToCompactIndex(column);

          if (scope == RangeScope.Cell)
          {
            // Only body cells look for a merge, and the first merged range containing the position
            // is used.
            if (this._pageSetup.ExpandedCells.Ranges != null)
            {
              foreach (var merged in this._pageSetup.ExpandedCells.Ranges)
              {
                if (merged.ContainsCell(columnPos, rowPos))
                {
                  nRange = merged;
                  break;
                }
              }
            }
          }

          // 合并单元格
          if (!nRange.Equals(CellRange4.Empty))
          {
            // A merge that reaches the last printed row or column makes this cell an edge cell as
            // well.
            if (nRange.EndRow >= this._spanRight)
            {
              bottom = true;
            }

            if (nRange.EndColumn >= this._spanBottom)
            {
              right = true;
            }

            // The merge's top-left cell owns it, and its spans are cut at the range end. A merge
            // starting at position 4 with EndColumn 8 and _spanBottom 7 gives colspan 7 - 4 = 3.
            if (nRange.FirstRow == rowPos && nRange.FirstColumn == columnPos)
            {
              if (nRange.ColumnCount > 1)
              {
                var rightSpan = (nRange.EndColumn <= this._spanBottom) ? nRange.ColumnCount : (this._spanBottom - columnPos);
                cell.Attributes[HtmlNode.ColspanAttr] = Convert.ToString(rightSpan);
              }

              if (nRange.RowCount > 1)
              {
                var bottomSpan = (nRange.EndRow <= this._spanRight) ? nRange.RowCount : (this._spanRight - rowPos);
                cell.Attributes[HtmlNode.RowspanAttr] = Convert.ToString(bottomSpan);
              }
            }
            else if ((this._spanLeft == rowPos && (this._spanTop == columnPos || columnPos == nRange.FirstColumn))
                || (this._spanTop == columnPos && (this._spanLeft == rowPos || rowPos == nRange.FirstRow)))
            {
              // A merge that starts before the printed range is owned by its first visible cell.
              // The part before _spanTop and the part past _spanBottom are subtracted: FirstColumn
              // 2, ColumnCount 6 and _spanTop 4, with the end inside the range, give a colspan of
              // 6 - 2 = 4.
              if (nRange.ColumnCount > 1)
              {
                var rightSpan = nRange.ColumnCount;

                if (this._spanTop > nRange.FirstColumn)
                {
                  rightSpan -= (this._spanTop - nRange.FirstColumn);
                }

                if (nRange.EndColumn > this._spanBottom)
                {
                  rightSpan -= (nRange.EndColumn - this._spanBottom);
                }

                cell.Attributes[HtmlNode.ColspanAttr] = Convert.ToString(rightSpan);
              }

              if (nRange.RowCount > 1)
              {
                var bottomSpan = nRange.RowCount;

                if (this._spanLeft > nRange.FirstRow)
                {
                  bottomSpan -= (this._spanLeft - nRange.FirstRow);
                }

                if (nRange.EndRow > this._spanRight)
                {
                  bottomSpan -= (nRange.EndRow - this._spanRight);
                }

                cell.Attributes[HtmlNode.RowspanAttr] = Convert.ToString(bottomSpan);
              }
            }
            else
            {
              // Any other position inside a merge is covered by the owner's span and gets no cell.
              continue;
            }
          }

          // Offsets are compact positions minus the range start, the same coordinates used by
          // _cells and the border grids.
          this.WriteCell(cell, scope, rowIndex, column, rowPos - this._spanLeft, columnPos - this._spanTop, styleSheet, bottom, right, nRange);
          row.Cells.Add(cell);
        }
      }
    }

    /// <summary>
    /// Fills one cell: picks its text and format, resolves alignment, adds borders, then passes
    /// body cells to WriteCellContent and encodes header labels directly, and finally attaches any
    /// pivot tag.
    /// </summary>
    private void WriteCell(HtmlElement element, RangeScope scope, int rowIndex, int columnIndex, int rowOffset, int columnOffset, CssStylesheet styleSheet, bool isBottom, bool isRight, CellRange4 mergedRange)
    {
      // content is the cell's inner div; WriteCellContent uses it as the container for images and
      // text.
      var content = new HtmlElement();
      element.Children.Add(content);

      string text = null;
      CellFormat3 format = null;
      ViewModel.CellRenderer cell = null;
      if (scope == RangeScope.Column)
      {
        // Header labels are the column name for column scope and the 1-based number for row scope,
        // so row index 0 shows 1.
        text = CellAddressing.ToColumnName(columnIndex);
      }
      else if (scope == RangeScope.Row)
      {
        text = Convert.ToString(rowIndex + 1);
      }
      else
      {
        if (this._cells[columnOffset, rowOffset] != null)
        {
          text = this._cells[columnOffset, rowOffset].rawText;
          format = this._cells[columnOffset, rowOffset].X;
          cell = this._cells[columnOffset, rowOffset];

          // For a numeric value whose text contains '#' under a non-General format, the value is
          // formatted again. The new text is used if its measured width in points is below the
          // column width.
          if ((((ViewModel.CellRenderBase)cell).Visible2 is double) && !string.IsNullOrEmpty(text) && text.Contains("#") && !string.IsNullOrEmpty(format.FormatCode)
              && string.Compare(format.FormatCode, "General", true) != 0)
          {
            var formatted = this._sheet.Workbook2.GetFontMetrics(format.FormatCode).FormatText(((ViewModel.CellRenderBase)cell).Visible2);
            double textWidth;
            textWidth = ((IValueFactory)this._sheet.Workbook2.CurrentRenderObject).CreateTypedValue(formatted, format.Font, null, false, 0).Width;

            if (FormulaUtil.PixelsToPoints(textWidth) < this.SumWidths(columnIndex, 1))
            {
              text = formatted;
            }
          }
        }
      }

      if (format != null)
      {
        if (format.Alignment == null)
        {
          // A missing alignment is created on the shared format object so that later steps can
          // read it.
          format.Alignment = new CellAlignment2();
        }
        var align = format.Alignment.HorizontalAlign;

        // General alignment is resolved from the value through the renderer, except for rich text.
        // A style is written only when the result differs from the original and is not Left, since
        // left is the browser default.
        if (align == HorizontalAlignment.General)
        {
          if (this._cells[columnOffset, rowOffset] != null && !string.IsNullOrEmpty(text) && !(((ViewModel.CellRenderBase)cell).Visible2 is List<RichTextRun>))
          {
            align = cell.ResolveHorizontalAlignment(cell, format.FormatCode, ((ViewModel.CellRenderBase)cell).Visible2);
          }

          if (align != format.Alignment.HorizontalAlign && align != HorizontalAlignment.Left)
          {
            switch (align)
            {
              case HorizontalAlignment.Center:
                element.Styles[HtmlNode.TextAlignProp] = HtmlNode.CenterValue;
                break;
              case HorizontalAlignment.Right:
                element.Styles[HtmlNode.TextAlignProp] = HtmlNode.RightValue;
                break;
              case HorizontalAlignment.Justify:
              case HorizontalAlignment.Distributed:
                element.Styles[HtmlNode.TextAlignProp] = HtmlNode.JustifyValue;
                break;
            }
          }
        }

        // The resolved alignment is stored back, so ApplyRightAlignment, PositionContent and the
        // indent checks all see it.
        format.Alignment.HorizontalAlign = align;

        // cell border
        var leftBorder = this._border.HorizontalBorders.GetValue(rowOffset, columnOffset);

        // The left and top borders come from the horizontal and vertical border grids at this
        // cell's offsets; FormatBorderLine may return null, which leaves the edge unset.
        if (leftBorder != null)
        {
          element.Styles[HtmlNode.BorderLeftProp] = this.FormatBorderLine(this._sheet, leftBorder);
        }

        var topBorder = this._border.VerticalBorders.GetValue(columnOffset, rowOffset);

        if (topBorder != null)
        {
          element.Styles[HtmlNode.BorderTopProp] = this.FormatBorderLine(this._sheet, topBorder);
        }

        // The bottom border is read only for edge cells, because inside the range that edge is the
        // next row's top border. For a merge, the merged range's end row is used.
        if (isBottom)
        {
          var bottomBorder = this._border.VerticalBorders.GetValue(columnOffset, rowOffset + 1);

          if (!mergedRange.Equals(CellRange4.Empty))
          {
            bottomBorder = this._border.VerticalBorders.GetValue(columnOffset, mergedRange.EndRow - this._spanLeft);
          }

          if (bottomBorder != null)
          {
            element.Styles[HtmlNode.BorderBottomProp] = this.FormatBorderLine(this._sheet, bottomBorder);
          }
        }

        // The right border follows the same rule, using the next column or the merge's end column.
        if (isRight)
        {
          var rightBorder = this._border.HorizontalBorders.GetValue(rowOffset, columnOffset + 1);

          if (!mergedRange.Equals(CellRange4.Empty))
          {
            rightBorder = this._border.HorizontalBorders.GetValue(rowOffset, mergedRange.EndColumn - this._spanTop);
          }

          if (rightBorder != null)
          {
            element.Styles[HtmlNode.BorderRightProp] = this.FormatBorderLine(this._sheet, rightBorder);
          }
        }
      }

      if (scope == RangeScope.Cell)
      {
        // Body cells inside either overflow range show their content past the cell edge.
        if (this._mergeExcelCellRanges.ContainsAt(rowOffset, columnOffset) || this._eggIntersect.ContainsAt(rowOffset, columnOffset))
        {
          element.Styles["overflow"] = "visible";
        }

        this.WriteCellContent(element, rowIndex, columnIndex, rowOffset, columnOffset, styleSheet, content, text, format, cell);
      }
      else
      {
        // Header labels are plain encoded text, with no class or images.
        content.Text = System.Net.WebUtility.HtmlEncode(text);
      }

      // Turns the style attribute on when a stylesheet is in use and the cell has styles.
      if (styleSheet != null && element.Styles.Count > 0)
      {
        element.WriteAttributes = true;
      }

      this.WriteTag(element, scope, rowIndex, columnIndex);
    }

    /// <summary>
    /// Reads a tag value from the sheet's pivots for the cell, row or column, and writes its
    /// encoded string as a Tag attribute. A null value writes nothing.
    /// </summary>
    private void WriteTag(HtmlElement element, RangeScope scope, int rowIndex, int columnIndex)
    {
      object tagObject = null;

      if (scope == RangeScope.Cell)
      {
        tagObject = this._sheet.Pivots.ResolveValue(rowIndex, columnIndex, false);
      }
      else if (scope == RangeScope.Row)
      {
        tagObject = this._sheet.Pivots.Rows.GetValueAt(rowIndex, 0);
      }
      else if (scope == RangeScope.Column)
      {
        tagObject = this._sheet.Pivots.Columns.GetValueAt(0, columnIndex);
      }

      if (tagObject != null)
      {
        string tagText = tagObject.ToString();
        element.Attributes["Tag"] = System.Net.WebUtility.HtmlEncode(tagText);
      }
    }
    /// <summary>
    /// Builds a body cell's content: class or inline style, embedded images and shapes, encoded and
    /// rotated text, rich text or hyperlink, a line-break table, a comment anchor, and positioning
    /// around the images.
    /// </summary>
    private void WriteCellContent(HtmlElement element, int rowIndex, int columnIndex, int rowOffset, int columnOffset, CssStylesheet styleSheet, HtmlElement container, string text, CellFormat3 format, ViewModel.CellRenderer cell)
    {
      // The spans are read back from the attributes WriteCells set, defaulting to 1.
      var colSpan = !element.Attributes.ContainsKey(HtmlNode.ColspanAttr) ? 1 : Convert.ToInt32(element.Attributes[HtmlNode.ColspanAttr]);
      var rowSpan = !element.Attributes.ContainsKey(HtmlNode.RowspanAttr) ? 1 : Convert.ToInt32(element.Attributes[HtmlNode.RowspanAttr]);
      var isDefault = false;
      // The style index selects the class name AddCellStyles created; isDefault marks cells that
      // need no class.
      var styleIndex = this._tableStyle.FormatList.Ranges.GetValueFlagged(rowIndex, columnIndex, out isDefault);
      string className = $"{this._config.HtmlFileName}Sheet{this._sheet.Index}style{styleIndex}";
      string classSelector = DotPrefix + className;

      // Inline mode copies the class rule into the cell's styles instead of setting the class
      // attribute.
      if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey(classSelector))
      {
        this.MergeInlineStyles(this._styleSheet.Text[classSelector], element.Styles);
      }
      else if (!isDefault)
      {
        element.Attributes[HtmlNode.ClassAttr] = className;
      }

      // Cells with no renderer stop here, after their class or styles are set, so an empty
      // formatted cell still keeps its class styling.
      if (cell == null)
      {
        return;
      }

      var hasImage = false;
      // indent collects pixels that PositionContent later applies as left padding when text sits
      // beside images.
      var indent = 0;

      // Each feature the renderer carries adds its own wrapper to container and sets hasImage,
      // which PositionContent checks.
      if (cell.Padding != null)
      {
        hasImage = true;
        this.AddCellImage(rowIndex, columnIndex, container, cell, colSpan, rowSpan);
      }

      if (cell.DropdownButton != null)
      {
        hasImage = true;

        // Dropdown cells move their indent from the cell padding into indent, and each of the
        // three flags reserves another 19 px.
        if (format.Alignment != null && format.Alignment.IndentLevel > 0)
        {
          element.Styles[HtmlNode.PaddingLeftProp] = HtmlNode.ToPixels(0);
          indent += format.Alignment.IndentLevel * (int)FormulaUtil.PixelsToPoints(this._emValue);
        }

        if (cell.DropdownButton.KeepAspectRatio)
        {
          indent += 19;
        }

        if (cell.DropdownButton.EmbedImages)
        {
          indent += 19;
        }

        if (cell.DropdownButton.IsCompressed)
        {
          indent += 19;
        }

        this.AddDropdown(rowIndex, columnIndex, container, cell, colSpan, rowSpan);
      }

      if (cell is ViewModel.BarcodeRenderer)
      {
        hasImage = true;
        this.AddBarcode(rowIndex, columnIndex, container, cell, colSpan, rowSpan);
      }

      if (cell is ViewModel.PictureCellLayout)
      {
        hasImage = true;
        this.AddPicture(rowIndex, columnIndex, container, cell as ViewModel.PictureCellLayout, colSpan, rowSpan);
      }

      if (cell is ViewModel.SparklineRenderer)
      {
        hasImage = true;
        this.AddSparklineCell(rowIndex, columnIndex, container, cell, colSpan, rowSpan);
      }

      if (cell is ViewModel.JsonSheetPrinter)
      {
        hasImage = true;
        this.AddPrintImage(rowIndex, columnIndex, container, cell, colSpan, rowSpan);
      }

      if (cell.DataBar != null)
      {
        hasImage = true;
        this.AddDataBar(rowIndex, columnIndex, container, cell, colSpan, rowSpan);
      }

      if (cell.Parent != null)
      {
        if (cell.Parent.Value.IconSet != IconSetType2.IconNoIcons)
        {
          // Icons are added when the rotation is 0, or outside 1 to 180 and not 255. Each icon
          // reserves 16 px of indent.
          if (format.Alignment.TextRotation == 0
              || (!(format.Alignment.TextRotation > 0 && format.Alignment.TextRotation <= 180) && format.Alignment.TextRotation != 255))
          {
            hasImage = true;
            indent += 16;
            this.AddIcon(rowIndex, columnIndex, container, format, cell, colSpan, rowSpan);
          }
        }
      }

      if (cell.Sparkline != null)
      {
        hasImage = true;
        this.AddSparkline(rowIndex, columnIndex, container, cell, colSpan, rowSpan);
      }

      // Shapes anchored here may extend beyond the cell, so its overflow is made visible.
      if (this._objPainter.IsValidCell(rowOffset, columnOffset))
      {
        // 图片超出单元格的情况,将本单元格的overflow隐藏置为可见
        element.Styles["overflow"] = "visible";
        this.AddShapes(rowIndex, columnIndex, rowOffset, columnOffset, container, colSpan, rowSpan);
      }

      // With children, the container becomes a relative box of the spanned size, so its absolute
      // wrappers are placed inside it. Widths 64 and 48 with colspan 2 give 112px.
      if (container.Children.Count > 0)
      {
        container.Styles["position"] = HtmlNode.RelativeValue;
        container.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
        container.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
      }

      // CRLF is replaced before a lone LF so that each CRLF yields one break. Edge spaces are
      // encoded last so their entities are not escaped again.
      if (!string.IsNullOrEmpty(text))
      {
        text = System.Net.WebUtility.HtmlEncode(text);
        text = text.Replace("\r\n", "<br/>");
        text = text.Replace("\n", "<br/>");
        text = EncodeEdgeSpaces(text);
      }

      HtmlNode content = null;

      // A non-empty hyperlink target in Children makes the content a link instead of a div.
      if (string.IsNullOrEmpty(cell.Children))
      {
        content = new HtmlElement();
      }
      else
      {
        content = this.CreateHyperlink(rowIndex, columnIndex, styleSheet, format, cell);
      }

      this.ApplyTextRotation(columnIndex, format, cell, colSpan, content);

      // With IncludeStyles and no overflow style, text wider than the spanned width gets a title
      // tooltip.
      if (this._config.IncludeStyles && !element.Styles.ContainsKey(HtmlNode.OverflowProp))
      {
        var textSize = ((IValueFactory)this._sheet.Workbook2.CurrentRenderObject).CreateTypedValue(cell.rawText, format.Font, ((ViewModel.CellRenderBase)cell).Visible2, false, 0);
        if (this.SumWidths(columnIndex, colSpan) < FormulaUtil.PixelsToPoints(textSize.Width))
        {
          element.Attributes[HtmlNode.TitleAttr] = text;
        }
      }

      // Image-only renderers get no text. For the rest the order is rich text, then sub or
      // superscript, then number-format runs, then plain text.
      if (!(cell is ViewModel.BarcodeRenderer) && !(cell is ViewModel.JsonSheetPrinter) && !(cell is ViewModel.SparklineRenderer) && !(cell is ViewModel.PictureCellLayout))
      {
        if (((ViewModel.CellRenderBase)cell).Visible2 is List<RichTextRun>)
        {
          if (!string.IsNullOrEmpty(cell.rawText))
          {
            this.AddRichText(element, rowIndex, columnIndex, styleSheet, format, cell, className, content);
          }
        }
        else if (format != null && (format.Font != null && format.Font.VertAlign != ScriptPosition.Baseline))
        {
          AddScriptText(text, format, content);
        }
        else if (format != null && (format.FormatCode != null && format.FormatCode.Contains(";")))
        {
          // 添加色彩格式化代码段
          var rendered = cell.CreateElement();
          this.AddTextRuns(content, rendered);
        }
        else
        {
          content.Text = text;
        }
      }

      if (!string.IsNullOrEmpty(text))
      {
        // Multi-line text is wrapped in a one-cell table of the spanned height so vertical
        // alignment can act on it. Bottom goes to the bottom, Center keeps the td default, and
        // anything else goes to the top.
        if (text.IndexOf("<br/>", System.StringComparison.Ordinal) > -1)
        {
          var innerTable = new HtmlTable();

          var innerRow = new HtmlTableRow();
          var innerCell = new HtmlElement(HtmlNode.TdTag);

          innerTable.Body.Rows.Add(innerRow);
          innerRow.Cells.Add(innerCell);

          innerCell.Styles["height"] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));

          if (format.Alignment != null && format.Alignment.VerticalAlign != VerticalAlignment.Center)
          {
            if (format.Alignment.VerticalAlign == VerticalAlignment.Bottom)
            {
              innerCell.Styles[HtmlNode.VerticalAlignProp] = HtmlNode.BottomValue;
            }
            else
            {
              innerCell.Styles[HtmlNode.VerticalAlignProp] = HtmlNode.TopValue;
            }
          }

          innerTable.Body.Rows[0].Cells[0].Children.Add(content);

          // The class or inline style moves onto the inner content, and its side padding is
          // cleared.
          if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey(classSelector))
          {
            this.MergeInlineStyles(this._styleSheet.Text[classSelector], content.Styles);
          }
          else
          {
            content.Attributes[HtmlNode.ClassAttr] = className;
          }

          content.Styles["padding-left"] = "0";
          content.Styles["padding-right"] = "0";

          // A new div holding the table replaces content for all the steps below.
          content = new HtmlElement
          {
            Children = { innerTable }
          };
        }
      }

      if (colSpan > 1 || rowSpan > 1)
      {
        // 合并单元格的内容超出隐藏
        content.Styles[HtmlNode.OverflowProp] = HtmlNode.HiddenValue;
      }

      // Right alignment floats the content and adjusts padding; see ApplyRightAlignment.
      this.ApplyRightAlignment(element, format, content);

      var flag = false;

      // A positive comment number adds an anchor [N] that links to its entry in the list at the
      // end of the page.
      if (!this._strComment.IsEmpty && this._strComment.GetValueFlagged(rowIndex, columnIndex, out flag) > 0)
      {
        var anchorIndex = this._strComment.GetValueFlagged(rowIndex, columnIndex, out flag);
        AddCommentAnchor(content, anchorIndex);
      }

      // When images or shapes are present, text is positioned absolutely by PositionContent, with
      // left-aligned indent first moved from the cell padding into indent. Otherwise the content
      // is simply appended.
      if (container.Children.Count > 0)
      {
        if ((format.Alignment != null) && format.Alignment.IndentLevel > 0 && format.Alignment.HorizontalAlign != HorizontalAlignment.Center
            && format.Alignment.HorizontalAlign != HorizontalAlignment.Right)
        {
          element.Styles["padding-left"] = HtmlNode.ToPixels(0);
          indent += format.Alignment.IndentLevel * (int)FormulaUtil.PixelsToPoints(this._emValue);
        }

        this.PositionContent(element, rowIndex, columnIndex, container, text, format, cell, colSpan, rowSpan, hasImage, indent, content);
      }
      else
      {
        container.Children.Add(content);
      }

      // If no padding-left was set, icon-set and data-bar cells with indent shift the content left
      // by the indent and clear the cell padding. IndentLevel 2 with a 7-point unit gives
      // left:-14px.
      if (!element.Styles.ContainsKey(HtmlNode.PaddingLeftProp))
      {
        if (cell.Parent != null)
        {
          if ((cell.Parent.Value.IconSet != IconSetType2.IconNoIcons) && (format.Alignment.IndentLevel > 0))
          {
            content.Styles["left"] = HtmlNode.ToPixels(-1 * format.Alignment.IndentLevel * (int)FormulaUtil.PixelsToPoints(this._emValue));
            element.Styles[HtmlNode.PaddingLeftProp] = "0px";
          }
        }

        if (cell.DataBar != null && format.Alignment.IndentLevel > 0)
        {
          content.Styles["left"] = HtmlNode.ToPixels(-1 * format.Alignment.IndentLevel * (int)FormulaUtil.PixelsToPoints(this._emValue));
          element.Styles[HtmlNode.PaddingLeftProp] = "0px";
        }
      }
    }

    /// <summary>
    /// Walks the rendered drawing depth first and appends each non-empty text element to node as an
    /// encoded font span, flattening nested containers into one sequence.
    /// </summary>
    private void AddTextRuns(HtmlNode node, ViewModel.DrawingElement drawing)
    {
      var elements = (drawing as ViewModel.DrawingContainer)?.Elements;
      if (elements != null)
      {
        for (int i = 0; i < elements.Count; i++)
        {
          var child = elements[i];
          var textElement = child as ViewModel.TextElement;
          if (textElement != null && !string.IsNullOrEmpty(textElement.Text))
          {
            var span = new HtmlFont();
            span.Text = System.Net.WebUtility.HtmlEncode(textElement.Text);

            (node as HtmlElement).Children.Add(span);
          }

          this.AddTextRuns(node, child);
        }
      }
    }

    /// <summary>
    /// Places text absolutely inside the container next to images. This happens only when text is
    /// non-empty and the renderer's bool Visible2 and hasImage are not both true; otherwise the
    /// content is not appended at all.
    /// </summary>
    private void PositionContent(HtmlElement element, int rowIndex, int columnIndex, HtmlElement container, string text, CellFormat3 format, ViewModel.CellRenderer cell, int colSpan, int rowSpan, bool hasImage, int indent, HtmlNode content)
    {
      if (!(cell.Visible2 & hasImage) && !string.IsNullOrEmpty(text))
      {
        content.Styles[HtmlNode.PositionProp] = "absolute";
        // The left offset scales Bounds over Width to the spanned width: Bounds 10, Width 100 and
        // an 80px span give left:8px. The width is the span, minus the Y share, minus 2.
        content.Styles["left"] = HtmlNode.ToPixels((int)((((ViewModel.CellRenderBase)cell).Bounds / cell.Width) * this.SumWidths(columnIndex, colSpan)));
        content.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan) - (int)((cell.Y / cell.Width) * this.SumWidths(columnIndex, colSpan)) - 2);

        // Center sets line-height to the spanned height, Bottom pins the content to the bottom,
        // and other alignments get the full height.
        switch (format.Alignment.VerticalAlign)
        {
          case VerticalAlignment.Center:
            {
              content.Styles[HtmlNode.LineHeightProp] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
              break;
            }
          case VerticalAlignment.Bottom:
            {
              content.Styles[HtmlNode.BottomValue] = "0";
              break;
            }
          default:
            {
              content.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
              break;
            }
        }

        // Indent becomes left padding only for left-oriented text: not when a text-align style is
        // set, and not when the alignment is Center or Right.
        if (indent > 0)
        {
          bool hasPaddingLeft = true;

          if (element.Styles.ContainsKey(HtmlNode.TextAlignProp))
          {
            hasPaddingLeft = false;
          }

          if (hasPaddingLeft && format.Alignment != null)
          {
            if (format.Alignment.HorizontalAlign == HorizontalAlignment.Center || format.Alignment.HorizontalAlign == HorizontalAlignment.Right)
            {
              hasPaddingLeft = false;
            }
          }

          if (hasPaddingLeft)
          {
            content.Styles[HtmlNode.PaddingLeftProp] = HtmlNode.ToPixels(indent);
          }
        }

        container.Children.Add(content);
      }
    }

    /// <summary>
    /// Adds [N] linking to #_cells_com_N and named _cells_anchor_N. HtmlElement.WriteContent writes
    /// it after the content's own text.
    /// </summary>
    private static void AddCommentAnchor(HtmlNode node, int index)
    {
      var anchor = new HtmlElement("a");

      anchor.Attributes[HtmlNode.HrefAttr] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "#_cells_com_{0}", index);
      anchor.Attributes["name"] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "_cells_anchor_{0}", index);
      anchor.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}]", index);
      (node as HtmlElement).Children.Add(anchor);
    }

    /// <summary>
    /// Right-aligned content floats right, takes any indent as its own right padding instead of the
    /// cell's, and carries the font's decoration directly.
    /// </summary>
    private void ApplyRightAlignment(HtmlElement element, CellFormat3 format, HtmlNode content)
    {
      if (format.Alignment != null)
      {
        if (format.Alignment.HorizontalAlign == HorizontalAlignment.Right)
        {
          content.Styles[HtmlNode.FloatProp] = HtmlNode.RightValue;

          if (format.Alignment.IndentLevel > 0)
          {
            element.Styles[HtmlNode.PaddingRightProp] = HtmlNode.ToPixels(0);
            content.Styles[HtmlNode.PaddingRightProp] = HtmlNode.ToPixels(format.Alignment.IndentLevel * (int)FormulaUtil.PixelsToPoints(this._emValue));
          }

          if (format.Font != null)
          {
            var decoration = this.GetTextDecoration(format.Font);

            if (!string.IsNullOrEmpty(decoration))
            {
              content.Styles[HtmlNode.TextDecorationProp] = decoration;
            }
          }
        }
      }
    }

    /// <summary>
    /// Wraps the text in sub for subscript and in sup for any other non-baseline position.
    /// </summary>
    private static void AddScriptText(string text, CellFormat3 format, HtmlNode content)
    {
      if (format.Font.VertAlign == ScriptPosition.Subscript)
      {
        var sub = new HtmlElement("sub");
        sub.Text = System.Net.WebUtility.HtmlEncode(text);
        (content as HtmlElement).Children.Add(sub);
      }
      else
      {
        var sup = new HtmlElement("sup");
        sup.Text = System.Net.WebUtility.HtmlEncode(text);
        (content as HtmlElement).Children.Add(sup);
      }
    }

    /// <summary>
    /// Renders each rich text run as a font span with its own font rules, either as a class or
    /// inline.
    /// </summary>
    private void AddRichText(HtmlElement element, int rowIndex, int columnIndex, CssStylesheet styleSheet, CellFormat3 format, ViewModel.CellRenderer cell, string className, HtmlNode content)
    {
      Dictionary<string, string> classStyles;

      // If the cell's class sets a decoration, an inline none on the cell overrides it, so only
      // each run's own decoration shows.
      if (styleSheet.Text.TryGetValue(DotPrefix + className, out classStyles))
      {
        if (classStyles.ContainsKey(HtmlNode.TextDecorationProp))
        {
          element.Styles[HtmlNode.TextDecorationProp] = HtmlNode.NoneValue;
        }
      }

      if (format.Alignment != null)
      {
        if (format.Alignment.HorizontalAlign == HorizontalAlignment.Right)
        {
          content.Styles[HtmlNode.FloatProp] = HtmlNode.RightValue;
        }
      }

      var num = 0;

      // cell text
      foreach (var run in ((ViewModel.CellRenderBase)cell).Visible2 as List<RichTextRun>)
      {
        // num counts every run, empty ones included, so keys stay tied to run position. The third
        // run of cell (4,2) gets .{file}Sheet{i}r4c2font3.
        num++;

        var span = new HtmlFont();

        var runStyles = new Dictionary<string, string>();

        // A run with its own font parts uses that font; otherwise the cell format's font applies.
        if (run.Font != null && run.Font.Flags != FontParts.None)
        {
          this.AddFontStyles(run.Font, runStyles);
        }
        else
        {
          this.AddFontStyles(format.Font, runStyles);
        }

        if (!string.IsNullOrEmpty(run.Text))
        {
          var runText = System.Net.WebUtility.HtmlEncode(run.Text);

          // CRLF is replaced before LF so each CRLF yields a single break.
          runText = runText.Replace("\r\n", "<br/>");
          runText = runText.Replace("\n", "<br/>");

          if (run.Font != null && run.Font.VertAlign != ScriptPosition.Baseline)
          {
            if (run.Font.VertAlign == ScriptPosition.Subscript)
            {
              var sub = new HtmlElement("sub");
              sub.Text = runText;
              span.Children.Add(sub);
            }
            else
            {
              var sup = new HtmlElement("sup");
              sup.Text = runText;
              span.Children.Add(sup);
            }
          }
          else
          {
            span.Text = runText;
          }

          var key = string.Format(System.Globalization.CultureInfo.InvariantCulture, ".{0}Sheet{1}r{2}c{3}font{4}",
              this._config.HtmlFileName, this._sheet.Index, rowIndex, columnIndex, num);

          // Inline mode puts the run's declarations on the span; otherwise a rule is added and the
          // span gets the key without its dot.
          if (this._config.CssExportType == CssExportType.Inline)
          {
            this.MergeInlineStyles(runStyles, span.Styles);
          }
          else
          {
            styleSheet.AddRule(key, runStyles);
            span.Attributes[HtmlNode.ClassAttr] = key.Substring(1);
          }

          (content as HtmlElement).Children.Add(span);
        }
      }
    }

    /// <summary>
    /// Copies source declarations into target, overwriting existing keys, and does nothing unless
    /// CSS is inline. Double quotes become single quotes so the values fit inside the double-quoted
    /// style attribute.
    /// </summary>
    private void MergeInlineStyles(System.Collections.Generic.Dictionary<string, string> source, System.Collections.Generic.Dictionary<string, string> target)
    {
      if (this._config.CssExportType == CssExportType.Inline)
      {
        if (source != null && target != null)
        {
          foreach (var pair in source)
          {
            var value = pair.Value;

            if (value != null)
            {
              value = value.Replace("\"", "'");
            }

            if (target.ContainsKey(pair.Key))
            {
              target[pair.Key] = value;
            }
            else
            {
              target.Add(pair.Key, value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Rotates the content for rotations 1 to 180 and adds a bottom margin that makes room for the
    /// turned text.
    /// </summary>
    private void ApplyTextRotation(int columnIndex, CellFormat3 format, ViewModel.CellRenderer cell, int colSpan, HtmlNode content)
    {
      if (format.Alignment.TextRotation > 0 && format.Alignment.TextRotation <= 180)
      {
        var textSize = ((IValueFactory)this._sheet.Workbook2.CurrentRenderObject).CreateTypedValue(cell.rawText, format.Font, ((ViewModel.CellRenderBase)cell).Visible2, false, 0);
        int angle;

        // Rotations up to 90 turn counter-clockwise by that amount; larger ones turn clockwise by
        // the rotation minus 90. So 45 gives -45deg and 135 gives 45deg.
        if (format.Alignment.TextRotation <= 90d)
        {
          angle = -(int)format.Alignment.TextRotation;
        }
        else
        {
          angle = (int)format.Alignment.TextRotation - 90;
        }

        content.Styles["transform"] = "rotate(" + angle + "deg)";

        // The offset is half the width not covered by the text height; for clockwise turns it is
        // the text width minus half its height minus half the span. The margin is abs(sin(angle))
        // times the offset, so -90 deg with a 64px span and 20pt text height gives 22px.
        int offset = (int)(this.SumWidths(columnIndex, colSpan) - FormulaUtil.PixelsToPoints(textSize.Height)) / 2;

        if (angle > 0)
        {
          offset = (int)FormulaUtil.PixelsToPoints(textSize.Width - textSize.Height / 2) - this.SumWidths(columnIndex, colSpan) / 2;
        }

        content.Styles[HtmlNode.MarginBottomProp] = HtmlNode.ToPixels((int)Math.Abs(Math.Sin(FormulaUtil.DegreesToRadians(angle)) * offset));
      }
    }

    /// <summary>
    /// Builds the link with a filtered href and the configured target. When the format has font
    /// parts, it also adds a per-cell font rule keyed .{file}Sheet{i}r{row}c{col}font, which has no
    /// run number.
    /// </summary>
    private HtmlNode CreateHyperlink(int rowIndex, int columnIndex, CssStylesheet styleSheet, CellFormat3 format, ViewModel.CellRenderer cell)
    {
      HtmlNode link =
          new HtmlElement("a")
          {
            Attributes =
                  {
                      [HtmlNode.HrefAttr] = FormatHref(cell.Children),
                      [HtmlNode.TargetAttr] = this.GetTargetName(this._config.HyperLinkTarget)
                  }
          };
      if (format.Font != null && format.Font.Flags != FontParts.None)
      {
        var key = $".{this._config.HtmlFileName}Sheet{this._sheet.Index}r{rowIndex}c{columnIndex}font";
        var fontStyles = new Dictionary<string, string>();
        this.AddFontStyles(format.Font, fontStyles);

        if (this._config.CssExportType == CssExportType.Inline)
        {
          this.MergeInlineStyles(fontStyles, link.Styles);
        }
        else
        {
          styleSheet.AddRule(key, fontStyles);
          link.Attributes[HtmlNode.ClassAttr] = key.Substring(1);
        }
      }

      return link;
    }

    /// <summary>
    /// Reads the scheme as the characters before the first colon, lower-cased, with whitespace and
    /// control characters dropped, so ' Java Script:x' reads as javascript. Links with a colon and
    /// a javascript or vbscript scheme become '#'; every other link is HTML-encoded.
    /// </summary>
    private static string FormatHref(string link)
    {
      var scheme = new StringBuilder();

      foreach (var c in link)
      {
        if (c == ':')
        {
          break;
        }

        if (!char.IsWhiteSpace(c) && !char.IsControl(c))
        {
          scheme.Append(char.ToLowerInvariant(c));
        }
      }

      var name = scheme.ToString();

      if (link.IndexOf(':') >= 0 && (name == "javascript" || name == "vbscript"))
      {
        return "#";
      }

      return System.Net.WebUtility.HtmlEncode(link);
    }

    /// <summary>
    /// Adds one absolutely positioned image per shape anchored at this cell, offset by the anchor's
    /// fractions of the cell span and stacked by shape id.
    /// </summary>
    private void AddShapes(int rowIndex, int columnIndex, int rowOffset, int columnOffset, HtmlElement container, int colSpan, int rowSpan)
    {
      var shapes = this._objPainter.GetShapesAt(rowOffset, columnOffset);

      foreach (var shape in shapes)
      {
        var wrapper = new HtmlElement();
        wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;

        var anchor = this._objPainter.GetCellOfShape(shape.ShapeId);

        // The margins are anchor.Y times the spanned height and anchor.X times the spanned width,
        // so 0.5 of a 40px height gives margin-top:20px.
        var top = (int)Math.Round(FormulaUtil.PixelsToPoints(this._sheet.SumRowHeights(rowIndex, rowSpan, false)) * anchor.Y);
        var left = (int)Math.Round(FormulaUtil.PixelsToPoints(this._sheet.GetRowsHeight(ExportFormat.Pdf, columnIndex, colSpan, false)) * anchor.X);
        wrapper.Styles[HtmlNode.MarginLeftProp] = HtmlNode.ToPixels(left);
        wrapper.Styles[HtmlNode.MarginTopProp] = HtmlNode.ToPixels(top);
        wrapper.Styles[HtmlNode.ZIndexProp] = shape.ShapeId.ToString();

        container.Children.Add(wrapper);

        var img = new HtmlElement("img");
        if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey("img"))
        {
          this.MergeInlineStyles(this._styleSheet.Text["img"], img.Styles);
        }

        wrapper.Children.Add(img);
        // The image size is the shape's rotated bounding box, converted to points.
        img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(shape.RotatedBoundingBox.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
        img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(shape.RotatedBoundingBox.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

        // IncludeComments embeds the image as a data URI. Otherwise the image becomes a file named
        // from CssFileName, shape name, sheet index and shape id.
        if (this._config.IncludeComments)
        {
          using (var ms = new MemoryStream())
          {
            Workbook.PdfExporter.SaveShapeAsPdf(ms, shape);

            var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);

            img.Attributes["src"] = dataUri;
          }
        }
        else
        {
          var nameBuilder = new StringBuilder().Append(this._config.CssFileName).Append(shape.Name).Append(this._sheet.Index).Append(shape.ShapeId).Append(".png");

          var fileName = this.SanitizeFileName(nameBuilder.ToString());

          // With a directory the image is written there. Without one, the shape is registered
          // under {WorkbookName}_files/{name} for the caller, and Dictionary.Add throws if that
          // key already exists.
          if (!string.IsNullOrEmpty(this._dirPath))
          {
            using (var fs = new FileStream(Path.Combine(this._dirPath, fileName), FileMode.Create))
            {
              Workbook.PdfExporter.SaveShapeAsPdf(fs, shape);
              // src is the escaped file name, so a space becomes %20.
              img.Attributes["src"] = Uri.EscapeDataString(fileName);
            }
          }
          else if (this._shapes != null)
          {
            var key = this._config.WorkbookName + "_files/" + fileName;
            this._shapes.Add(key, shape);
            img.Attributes["src"] = Uri.EscapeDataString(fileName);
          }
        }
      }
    }

    /// <summary>
    /// Each image helper follows one pattern: an absolute wrapper sized to the cell span, an img
    /// sized to the renderer in points, and a PNG data URI from a PdfExporter call. This one uses
    /// SaveWorkbookSheetRange and copies no img rule.
    /// </summary>
    private void AddSparkline(int rowIndex, int columnIndex, HtmlElement container, ViewModel.CellRenderer cell, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
      wrapper.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
      container.Children.Add(wrapper);

      var img = new HtmlElement("img");
      wrapper.Children.Add(img);
      img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(cell.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
      img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(cell.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

      var ms = new MemoryStream();
      Workbook.PdfExporter.SaveWorkbookSheetRange(ms, cell);

      var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);
      img.Attributes["src"] = dataUri;
      ms.Close();
    }

    /// <summary>
    /// Same wrapper pattern for the dropdown image, via SaveWorkbookSheets, also copying the shared
    /// img rule in inline mode.
    /// </summary>
    private void AddDropdown(int rowIndex, int columnIndex, HtmlElement container, ViewModel.CellRenderer cell, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
      wrapper.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));

      container.Children.Add(wrapper);

      var img = new HtmlElement("img");

      if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey("img"))
      {
        this.MergeInlineStyles(this._styleSheet.Text["img"], img.Styles);
      }

      wrapper.Children.Add(img);

      img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(cell.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
      img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(cell.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

      var ms = new MemoryStream();
      Workbook.PdfExporter.SaveWorkbookSheets(ms, cell);
      var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);

      img.Attributes["src"] = dataUri;
      ms.Close();
    }

    /// <summary>
    /// Renders the icon as raw markup from SaveCanvasViewModel, inside an absolute wrapper as wide
    /// as the cell span.
    /// </summary>
    private void AddIcon(int rowIndex, int columnIndex, HtmlElement container, CellFormat3 format, ViewModel.CellRenderer cell, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));

      // When the renderer's Visible2 flag is false, the icon is left-aligned.
      if (!cell.Visible2)
      {
        wrapper.Styles[HtmlNode.TextAlignProp] = HtmlNode.LeftValue;
      }

      container.Children.Add(wrapper);

      switch (format.Alignment.VerticalAlign)
      {
        case VerticalAlignment.Center:
          {
            // Center places the 16px icon midway, so a spanned height of 20 gives top:2px.
            wrapper.Styles[HtmlNode.TopValue] = HtmlNode.ToPixels((this.SumHeights(rowIndex, rowSpan) - 16) / 2);
            break;
          }
        case VerticalAlignment.Bottom:
          {
            wrapper.Styles[HtmlNode.BottomValue] = "0";
            break;
          }
      }

      // The icon size scales with the font, using at least 10 pt. An 11 pt font gives 12 px, then
      // 15 after the 1.25 factor and truncation; an 8 pt font gives 13.
      var scale = Math.Max(10d, format.Font.Size) / 11.0;
      var iconWidth = 12.0 * scale;
      var iconHeight = iconWidth;

      iconWidth = (int)(iconWidth * 1.25);
      iconHeight = (int)(iconHeight * 1.25);

      // The drawing rectangle is inset by a sixth of the icon size.
      var rect = new DoubleRect(iconWidth / 6.0, iconHeight / 6.0, iconWidth, iconHeight);

      var icon = ViewModel.IconShapeBuilder.CreateIcon(cell.Parent.Value.IconSet, cell.Parent.Value.IconIndex, rect);

      var stream = new MemoryStream();
      Workbook.PdfExporter.SaveCanvasViewModel(stream, iconWidth, iconHeight, icon);

      var svg = new HtmlText();
      // The stream bytes are decoded as UTF-8 and inserted unescaped through HtmlText.
      svg.Text = Encoding.UTF8.GetString(stream.ToArray());

      var holder = new HtmlElement();
      holder.Children.Add(svg);
      wrapper.Children.Add(holder);
      // The holder height is four thirds of the icon height, so 15 gives 20.
      holder.Styles[HtmlNode.HeightAttr] = (iconHeight / 3.0 * 4.0).ToString();
      stream.Close();
    }

    /// <summary>
    /// Same wrapper pattern for a data bar image, via SaveWorkbookPageSetup.
    /// </summary>
    private void AddDataBar(int rowIndex, int columnIndex, HtmlElement container, ViewModel.CellRenderer cell, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
      wrapper.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
      container.Children.Add(wrapper);

      var img = new HtmlElement("img");
      if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey("img"))
      {
        this.MergeInlineStyles(this._styleSheet.Text["img"], img.Styles);
      }

      wrapper.Children.Add(img);

      img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(cell.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
      img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(cell.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

      var ms = new MemoryStream();
      Workbook.PdfExporter.SaveWorkbookPageSetup(ms, cell);
      var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);

      img.Attributes["src"] = dataUri;
      ms.Close();
    }

    /// <summary>
    /// Same wrapper pattern for barcode renderers, via SaveDocumentViewModel.
    /// </summary>
    private void AddBarcode(int rowIndex, int columnIndex, HtmlElement container, ViewModel.CellRenderer cell, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
      wrapper.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
      container.Children.Add(wrapper);

      var img = new HtmlElement("img");
      if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey("img"))
      {
        this.MergeInlineStyles(this._styleSheet.Text["img"], img.Styles);
      }
      wrapper.Children.Add(img);

      img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(cell.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
      img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(cell.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

      var ms = new MemoryStream();
      Workbook.PdfExporter.SaveDocumentViewModel(ms, cell);
      var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);

      img.Attributes["src"] = dataUri;
      ms.Close();
    }

    /// <summary>
    /// Same wrapper pattern for picture cells, with the img sized from the picture layout and drawn
    /// by SaveChartViewModel.
    /// </summary>
    private void AddPicture(int rowIndex, int columnIndex, HtmlElement container, ViewModel.PictureCellLayout picture, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
      wrapper.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
      container.Children.Add(wrapper);

      var img = new HtmlElement("img");
      if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey("img"))
      {
        this.MergeInlineStyles(this._styleSheet.Text["img"], img.Styles);
      }
      wrapper.Children.Add(img);

      img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(picture.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
      img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(picture.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

      var ms = new MemoryStream();
      Workbook.PdfExporter.SaveChartViewModel(ms, picture);
      var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);

      img.Attributes["src"] = dataUri;
      ms.Close();
    }

    /// <summary>
    /// Same wrapper pattern for sparkline renderers, via SaveTableViewModel.
    /// </summary>
    private void AddSparklineCell(int rowIndex, int columnIndex, HtmlElement container, ViewModel.CellRenderer cell, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
      wrapper.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
      container.Children.Add(wrapper);

      var img = new HtmlElement("img");
      if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey("img"))
      {
        this.MergeInlineStyles(this._styleSheet.Text["img"], img.Styles);
      }
      wrapper.Children.Add(img);

      img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(cell.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
      img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(cell.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

      var ms = new MemoryStream();
      Workbook.PdfExporter.SaveTableViewModel(ms, cell);
      var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);

      img.Attributes["src"] = dataUri;
      ms.Close();
    }

    /// <summary>
    /// Same wrapper pattern for the renderer's Padding image, via SaveWorkbookViewModel.
    /// </summary>
    private void AddCellImage(int rowIndex, int columnIndex, HtmlElement container, ViewModel.CellRenderer cell, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
      wrapper.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
      container.Children.Add(wrapper);

      var img = new HtmlElement("img");
      if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey("img"))
      {
        this.MergeInlineStyles(this._styleSheet.Text["img"], img.Styles);
      }
      wrapper.Children.Add(img);

      img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(cell.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
      img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(cell.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

      var ms = new MemoryStream();
      Workbook.PdfExporter.SaveWorkbookViewModel(ms, cell);
      var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);

      img.Attributes["src"] = dataUri;
      ms.Close();
    }

    /// <summary>
    /// Same wrapper pattern for JsonSheetPrinter renderers, via SaveSlicerViewModel.
    /// </summary>
    private void AddPrintImage(int rowIndex, int columnIndex, HtmlElement container, ViewModel.CellRenderer cell, int colSpan, int rowSpan)
    {
      var wrapper = new HtmlElement();
      wrapper.Styles[HtmlNode.PositionProp] = HtmlNode.AbsoluteValue;
      wrapper.Styles[HtmlNode.WidthAttr] = HtmlNode.ToPixels(this.SumWidths(columnIndex, colSpan));
      wrapper.Styles[HtmlNode.HeightAttr] = HtmlNode.ToPixels(this.SumHeights(rowIndex, rowSpan));
      container.Children.Add(wrapper);

      var img = new HtmlElement("img");
      if (this._config.CssExportType == CssExportType.Inline && this._styleSheet.Text.ContainsKey("img"))
      {
        this.MergeInlineStyles(this._styleSheet.Text["img"], img.Styles);
      }
      wrapper.Children.Add(img);

      img.Attributes[HtmlNode.WidthAttr] = FormulaUtil.PixelsToPoints(cell.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);
      img.Attributes[HtmlNode.HeightAttr] = FormulaUtil.PixelsToPoints(cell.Height).ToString(System.Globalization.CultureInfo.InvariantCulture);

      var ms = new MemoryStream();
      Workbook.PdfExporter.SaveSlicerViewModel(ms, cell);
      var dataUri = StyleWriter.ToDataUri(ms.ToArray(), ImageFileFormat.png);

      img.Attributes["src"] = dataUri;
      ms.Close();
    }

    /// <summary>
    /// Each listed character becomes a space, so 'a/b?.png' becomes 'a b .png'.
    /// </summary>
    private string SanitizeFileName(string name)
    {
      foreach (var c in name.ToCharArray())
      {
        if (InvalidFileNameChars.IndexOf(c) > -1)
        {
          name = name.Replace(c, ' ');
        }
      }

      return name;
    }

    /// <summary>
    /// Maps the option to an HTML target name; any unknown value falls back to _blank.
    /// </summary>
    private string GetTargetName(HyperLinkTargetType target)
    {
      switch (target)
      {
        case HyperLinkTargetType.Blank:
          return "_blank";
        case HyperLinkTargetType.Self:
          return "_self";
        case HyperLinkTargetType.Parent:
          return "_parent";
        case HyperLinkTargetType.Top:
          return "_top";
        default:
          return "_blank";
      }
    }

    /// <summary>
    /// Replaces leading and trailing spaces with &amp;nbsp; so HTML keeps them, turning '  ab '
    /// into '&amp;nbsp;&amp;nbsp;ab&amp;nbsp;'.
    /// </summary>
    private static string EncodeEdgeSpaces(string text)
    {
      var chars = text.ToCharArray();

      int start = 0;
      int end = chars.Length - 1;

      // Leading spaces are consumed before trailing ones, and start < end leaves a one-character
      // string untouched.
      while (start < end)
      {
        if (chars[start] == ' ')
        {
          start++;
        }
        else if (chars[end] == ' ')
        {
          end--;
        }
        else
        {
          break;
        }
      }

      if (start > 0)
      {
        var spaces = new string[start];
        for (int k = 0; k < start; k++)
        {
          spaces[k] = "&nbsp;";
        }

        text = text.TrimStart();
        text = text.Insert(0, string.Join("", spaces));
      }

      if (end < (chars.Length - 1))
      {
        var spaces = new string[chars.Length - 1 - end];
        for (int k = 0; k < (chars.Length - 1 - end); k++)
        {
          spaces[k] = "&nbsp;";
        }

        text = text.TrimEnd();
        text = text + string.Join("", spaces);
      }

      return text;
    }

    /// <summary>
    /// Adds the widths of count columns starting at startColumn, so widths 64 and 48 give 112.
    /// </summary>
    private int SumWidths(int startColumn, int count)
    {
      var total = 0;

      for (int column = startColumn; column < startColumn + count; column++)
      {
        total += this._colWidths.ValueAt(column);
      }

      return total;
    }

    /// <summary>
    /// Adds row heights the same way, over the rows a merge spans.
    /// </summary>
    private int SumHeights(int startRow, int count)
    {
      var total = 0;

      for (int row = startRow; row < startRow + count; row++)
      {
        total += this._rowHeights.ValueAt(row);
      }

      return total;
    }

    /// <summary>
    /// Creates one class rule per format that applies any part, named .{file}Sheet{i}style{n}. n
    /// counts every format, skipped ones included, so it matches the index WriteCellContent reads.
    /// </summary>
    private void AddCellStyles(CssStylesheet styleSheet, RangeMap3<CellFormat3> formats)
    {
      var index = -1;

      foreach (var style in formats.Values)
      {
        index++;
        style.ResetDefaults();

        if (style.AppliedFlags != StyleParts.None)
        {
          var cssStyles = new Dictionary<string, string>();

          if (style.Alignment != null)
          {
            // text align
            switch (style.Alignment.HorizontalAlign)
            {
              case HorizontalAlignment.Left:
                cssStyles[HtmlNode.TextAlignProp] = HtmlNode.LeftValue;
                break;
              case HorizontalAlignment.Center:
                cssStyles[HtmlNode.TextAlignProp] = HtmlNode.CenterValue;
                break;
              case HorizontalAlignment.Right:
                cssStyles[HtmlNode.TextAlignProp] = HtmlNode.RightValue;
                break;
              case HorizontalAlignment.Justify:
              case HorizontalAlignment.Distributed:
                cssStyles[HtmlNode.TextAlignProp] = HtmlNode.JustifyValue;
                break;
              default:
                break;
            }

            // vertical align
            switch (style.Alignment.VerticalAlign)
            {
              case VerticalAlignment.Top:
                cssStyles[HtmlNode.VerticalAlignProp] = HtmlNode.TopValue;
                break;
              case VerticalAlignment.Center:
                cssStyles[HtmlNode.VerticalAlignProp] = HtmlNode.MiddleValue;
                break;
              case VerticalAlignment.Bottom:
                cssStyles[HtmlNode.VerticalAlignProp] = HtmlNode.BottomValue;
                break;
              default:
                break;
            }

            // space width
            if (style.Alignment.IndentLevel > 0)
            {
              // Indent pads the side the text is aligned to: right padding for Right, left padding
              // otherwise. The amount is IndentLevel times the truncated point size of _emValue.
              if (style.Alignment.HorizontalAlign == HorizontalAlignment.Right)
              {
                cssStyles[HtmlNode.PaddingRightProp] = HtmlNode.ToPixels(style.Alignment.IndentLevel * (int)FormulaUtil.PixelsToPoints(this._emValue));
              }
              else
              {
                cssStyles[HtmlNode.PaddingLeftProp] = HtmlNode.ToPixels(style.Alignment.IndentLevel * (int)FormulaUtil.PixelsToPoints(this._emValue));
              }
            }

            // 自动换行
            if (style.Alignment.WrapText)
            {
              // Wrapping switches white-space back to normal. As an !important class rule it
              // outranks the unscoped 'tbody td' rule's inherit!important.
              cssStyles[HtmlNode.WhiteSpaceProp] = "normal!important";
              cssStyles[HtmlNode.WordWrapProp] = HtmlNode.BreakWordValue;
            }
          }

          // bg color
          if ((style.AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
          {
            // Pattern fills become a background colour and gradients become a background-image; an
            // empty result adds nothing.
            if (style.Fill is PatternFillStyle)
            {
              var background = this.FormatPatternFill(this._sheet.Workbook2, style.Fill);

              if (!string.IsNullOrEmpty(background))
              {
                cssStyles[HtmlNode.BackgroundProp] = background;
              }
            }
            else if (style.Fill is GradientFillStyle)
            {
              var background = this.FormatGradientFill(this._sheet.Workbook2, style.Fill);

              if (!string.IsNullOrEmpty(background))
              {
                cssStyles[HtmlNode.BackgroundImageProp] = background;
              }
            }
          }

          // font
          if (style.Font != null)
          {
            this.AddFontStyles(style.Font, cssStyles);
          }

          // The key format must match the class name built in WriteCellContent.
          var key = string.Format(System.Globalization.CultureInfo.InvariantCulture, ".{0}Sheet{1}style{2}",
              this._config.HtmlFileName, this._sheet.Index, index);

          styleSheet.AddRule(key, cssStyles);
        }
      }
    }

    /// <summary>
    /// Translates a font into CSS declarations. Style and decoration are always written, as normal
    /// or none when unset, so they replace browser defaults such as a link's underline.
    /// </summary>
    private void AddFontStyles(FontStyle2 font, Dictionary<string, string> styles)
    {
      if (!string.IsNullOrEmpty(font.Name))
      {
        // The family is the escaped font name followed by a generic family fallback, both quoted.
        styles[HtmlNode.FontFamilyProp] = string.Format("\"{0}\", \"{1}\"", EscapeCssString(font.Name), StyleWriter.ToFontFamilyName(font.Family));
      }

      if (font.Size > 0)
      {
        // The size is written in points with invariant digits, so 10.5 gives 10.5pt.
        styles[HtmlNode.FontSizeProp] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}pt", font.Size);
      }

      if (font.Bold)
      {
        styles[HtmlNode.FontWeightProp] = "700";
      }

      if (font.Italic)
      {
        styles[HtmlNode.FontStyleProp] = HtmlNode.ItalicValue;
      }
      else
      {
        styles[HtmlNode.FontStyleProp] = HtmlNode.NormalValue;
      }

      var decoration = this.GetTextDecoration(font);

      if (!string.IsNullOrEmpty(decoration))
      {
        styles[HtmlNode.TextDecorationProp] = decoration;
      }
      else
      {
        styles[HtmlNode.TextDecorationProp] = HtmlNode.NoneValue;
      }

      // The colour is resolved through the workbook and may come out as auto.
      var color = this.FormatColor(this._sheet.Workbook2.GetColor(font.Color));

      if (!string.IsNullOrEmpty(color))
      {
        styles[HtmlNode.ColorProp] = color;
      }
    }

    /// <summary>
    /// Escapes quotes, backslash, angle brackets, ampersand and control characters as CSS hex
    /// escapes ended by a space, so A"B becomes A\22 B.
    /// </summary>
    private static string EscapeCssString(string value)
    {
      var sb = new StringBuilder();

      foreach (var c in value)
      {
        if (c == '"' || c == '\'' || c == '\\' || c == '<' || c == '>' || c == '&' || char.IsControl(c))
        {
          sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "\\{0:X} ", (int)c);
        }
        else
        {
          sb.Append(c);
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Single underlines give 'underline', double ones 'underline double', and strike adds
    /// 'line-through'. With all three, double is dropped, giving 'underline line-through'. Returns
    /// null when nothing applies.
    /// </summary>
    private string GetTextDecoration(FontStyle2 font)
    {
      var parts = new List<string>();

      if (font.Underline != UnderlineType.None)
      {
        switch (font.Underline)
        {
          case UnderlineType.Single:
          case UnderlineType.SingleAccounting:

            parts.Add(HtmlNode.UnderlineValue);

            break;

          case UnderlineType.Double:
          case UnderlineType.DoubleAccounting:
            parts.Add(HtmlNode.UnderlineValue);
            parts.Add(HtmlNode.DoubleValue);
            break;
        }
      }

      if (font.Strike)
      {
        parts.Add(HtmlNode.LineThroughValue);
      }

      if (parts.Count > 0)
      {
        if (parts.Count == 3)
        {
          parts.Remove(HtmlNode.DoubleValue);
        }

        return string.Join(" ", parts);
      }

      return null;
    }

    /// <summary>
    /// Maps a border line to a CSS style and width in points: Thin gives 0.5pt solid and Thick
    /// gives 1.5pt solid. Gridlines return null unless gridlines are printed.
    /// </summary>
    private string FormatBorderLine(Worksheet3 sheet, BorderLine2 border)
    {
      string style = null;
      double borderWidth = 0;
      Color2 color = border.Color;

      switch (border.Style)
      {
        case BorderLineStyle3.Hair:
        case BorderLineStyle3.Dashed:
        case BorderLineStyle3.SlantDashDot:
          style = HtmlNode.DashedValue;
          borderWidth = 0.5;
          break;
        case BorderLineStyle3.MediumDashed:
          style = HtmlNode.DashedValue;
          borderWidth = 1;
          break;
        case BorderLineStyle3.DashDotDot:
        case BorderLineStyle3.DashDot:
        case BorderLineStyle3.Dotted:
          style = HtmlNode.DottedValue;
          borderWidth = 0.5;
          break;
        case BorderLineStyle3.MediumDashDotDot:
        case BorderLineStyle3.MediumDashDot:
          style = HtmlNode.DottedValue;
          borderWidth = 1;
          break;
        case BorderLineStyle3.Thin:
          style = HtmlNode.SolidValue;
          borderWidth = 0.5;
          break;
        case BorderLineStyle3.Medium:
          style = HtmlNode.SolidValue;
          borderWidth = 1;
          break;
        case BorderLineStyle3.Thick:
          style = HtmlNode.SolidValue;
          borderWidth = 1.5;
          break;
        case BorderLineStyle3.Double:
          style = HtmlNode.DoubleValue;
          borderWidth = 1;
          break;
        case BorderLineStyle3.GridLine:
          if (this._bPrintGridlines)
          {
            style = HtmlNode.SolidValue;
            borderWidth = 0.5;

            // The gridline colour is fixed when ShowObjects is true; otherwise it is the sheet's
            // gridline colour.
            if (sheet.SheetView.ShowObjects == true)
            {
              color = Color2.d(255, 212, 212, 212);
            }
            else
            {
              color = sheet.GridlineColor;
            }
          }
          else
          {
            return null;
          }
          break;
      }

      return this.FormatBorder(style, borderWidth, color);
    }

    /// <summary>
    /// Formats the border as '{width}pt {style} {colour}' with invariant numbers.
    /// </summary>
    private string FormatBorder(string style, double borderWidth, Color2 color)
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}pt {1} {2}", borderWidth, style, this.FormatColor(color));
    }

    /// <summary>
    /// Returns 'auto' when ff is 0; otherwise fc, fd and fe as two-digit hex, so 255, 0 and 128
    /// give #FF0080.
    /// </summary>
    private string FormatColor(Color2 color)
    {
      if (color.ff == 0)
      {
        return "auto";
      }

      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", color.fc, color.fd, color.fe);
    }

    /// <summary>
    /// An Auto or zero colour kind yields an empty string, which AddCellStyles treats as no
    /// background.
    /// </summary>
    private string FormatPatternFill(WorkbookDocument workbook, StyleBase fill)
    {
      var colorKind = ((PatternFillStyle)fill).Background.Kind;

      if ((colorKind == ColorKind.Auto) || ((byte)colorKind == 0))
      {
        return string.Empty;
      }

      return this.FormatColor(workbook.GetColor(((PatternFillStyle)fill).Background));
    }

    /// <summary>
    /// Builds linear-gradient({Degree + 90}deg, colour position, ...), so Degree 0 gives 90deg.
    /// Positions use the current culture's 'p' percent format.
    /// </summary>
    private string FormatGradientFill(WorkbookDocument workbook, StyleBase fill)
    {
      const string comma = ", ";
      const string space = " ";

      var gradient = (GradientFillStyle)fill;

      int stopCount = gradient.Stops.Count;

      int angle = (int)gradient.Degree + 90;
      var s = new StringBuilder();
      s.Append("linear-gradient(");
      s.Append(angle);
      s.Append("deg");
      s.Append(comma);

      var stops = gradient.Stops;
      for (int i = 0, n = stops.Count; i < n; i++)
      {
        var stop = stops[i];
        s.Append(this.FormatColor(workbook.GetColor(stop.Color)));
        s.Append(space);
        s.Append(stop.Position.ToString("p"));

        if (i < stopCount - 1)
        {
          s.Append(comma);
        }
      }

      s.Append(")");
      return s.ToString();
    }

    // 设置列宽
    private void WriteColumns(HtmlTable table)
    {
      // Builds the colgroup and _colWidths, then sets the table width to the sum of all column
      // widths in px.
      double totalWidth = 0;

      // Row-number column width uses at least 3 digits, or the digit count of the last row number
      // plus one, so 1000 rows from row 0 give 4. The screen unit width times the digits, plus
      // 0.3636 of the font size, is converted to points.
      if (this._bPrintHeadings)
      {
        // 行序号列的宽度
        var digits = Math.Max((this._printRange.FirstRow + this._printRange.RowCount + 1).ToString().Length, 3);
        const double fontFactor = 0.36363636363636365;
        var font = this._sheet.Workbook2.GetSheetFormat(0).Font;
        var headerWidth = FormulaUtil.PixelsToPoints(this._sheet.Workbook2.GetPageWidth(ExportFormat.Screen) * digits + fontFactor * font.Size);
        table.Text.Cols.Add(new HtmlCol((int)headerWidth));
        totalWidth += headerWidth;
      }

      this._colWidths = new RangeMap<int>();
      for (int column = this._printRange.FirstColumnIndex; column < this._printRange.FirstColumnIndex + this._printRange.ColumnCount; column++)
      {
        // Each column width comes from GetRowsHeight with the Pdf format. Non-positive widths are
        // skipped, so those columns get no col and no cells.
        var columnWidth = this._sheet.GetRowsHeight(ExportFormat.Pdf, column, 1, false);
        if (columnWidth <= 0)
        {
          continue;
        }

        // Widths are rounded to whole points, so 47.6 becomes 48.
        var width = (int)Math.Round(FormulaUtil.PixelsToPoints(columnWidth));

        this._colWidths.AssignAt(column, 1, width);
        totalWidth = totalWidth + width;
      }

      // Each run in the map becomes one col, with its width from Tag and its span from Length.
      foreach (var span in this._colWidths)
      {
        var col = new HtmlCol(span.Tag);
        col.Text = span.Length;
        table.Text.Cols.Add(col);
      }

      table.Attributes[HtmlNode.WidthAttr] = HtmlNode.ToPixels((int)totalWidth);
    }
    public HtmlSheetExporter()
    {
    }
  }
}
