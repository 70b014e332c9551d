/*
 * Represents a cell comment as a drawing shape and converts it to and from a VML shape plus a list
 * of rich-text paragraphs. Apply reads a CommentShapeData: ApplyVmlShape keeps the VML container
 * and maps its id, style, colours, line, client data, fill transparency and text insets onto the
 * shape, and ApplyParagraphs loads the text. The IConverter Create runs the reverse Build methods;
 * with reuse true they write into the kept container, and with reuse false they start from new
 * objects. Other members place a new comment next to its cell, resize it from column and row size
 * maps, react to cells being hidden or shown, and copy comments between sheets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class CommentShape : ShapeBase, IConverter<CommentShapeData>
  {
    /// <summary>
    /// Comment whose cell range drives placement, anchor client data and deletion.
    /// </summary>
    Comment2 m_comment;

    /// <summary>
    /// Value read from and written to the client data's Bold flag; ApplyVisibility uses it to
    /// decide whether unhiding shows the shape again.
    /// </summary>
    private bool m_visible;
    private int m_anchorRow;
    private int m_anchorColumn;
    /// <summary>
    /// VML container from the last ApplyVmlShape. FillColorText and SyncPosition read it without a
    /// null check, so they need a prior load.
    /// </summary>
    VmlShape m_spContainer = null;

    internal Comment2 Note
    {
      get { return m_comment; }
    }

    internal string FillColorText
    {
      get { return m_spContainer.FillColor; }
    }

    internal int AnchorRow
    {
      get { return m_anchorRow; }
      set { m_anchorRow = value; }
    }

    internal int AnchorColumn
    {
      get { return m_anchorColumn; }
      set { m_anchorColumn = value; }
    }

    public override ShapeType Type
    {
      get
      {
        return ShapeType.Comment;
      }
    }
    
    internal bool IsVisible3
    {
      get { return m_visible; }
      set { m_visible = value; }
    }

    /// <summary>
    /// Prefix of numeric VML ids that ApplyId turns into "Comment n" names.
    /// </summary>
    private readonly string m_anchorType = "_x0000_s";

    public CommentShape(DrawingContext sheet, Comment2 comment)
      : base(sheet)
    {
      m_comment = comment;
      // A comment wrapped this way starts with no fill or line colour until VML data is applied.
      Fill.Color.ColorType = SolidColorType.None;
      Line.Color.ColorType = SolidColorType.None;
      InitializeBorder();
    }

    /// <summary>
    /// Builds a new free-floating comment with a pale yellow fill, black 1pt border, 9pt Tahoma
    /// text and the default placement from ComputeBounds.
    /// </summary>
    public CommentShape(DrawingContext sheet, string strName,
     Comment2 rangeCommentAccess, string text) :
      base(sheet)
    {
      m_anchorType = "_x0000_s";
      PlacementMode = Placement.FreeFloating;
      RenameShape(strName);
      this.m_comment = rangeCommentAccess;
      SetCommentText(text);

      base.IsUnlocked = false;
      Fill.Color.RGB = (System.Drawing.Color)Color2.FromRgb(0xffffe1);
      Line.Color.RGB = (System.Drawing.Color)Color2.FromRgb(0);
      InitializeFont();
      ComputeBounds();
      ClearText();
      InitializeBorder();
    }

    protected override void OnDeleted()
    {
      if (m_comment == null)
      {
        return;
      }

      // With no comment attached, deleting the shape leaves the comment collection untouched.
      m_comment.RemoveFromOwner();
    }

    internal override bool OverlapsRanges(IEnumerable<CellRange4> sqRangeList)
    {
      // Only a range that fully contains the comment's range counts; an empty list returns false.
      foreach (CellRange4 cellRange in sqRangeList)
      {
        if (cellRange.Contains(m_comment.Range))
        {
          return true;
        }
      }

      return false;
    }

    protected override void ValidateUniqueName(string name)
    {
      if (!IsNameAvailable(name))
      {
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
          ResourceStrings.ExceptionInvalidArgumentDuplicateName2, "comment", name, Sheet.Name));
      }
    }

    private void InitializeFont()
    {
      IFontFormat font = base.TextFrame.TextRange.Font;
      font.Name = "Tahoma";
      font.Size = 9d;
      font.Color.RGB = (System.Drawing.Color)Color2.Automatic;
    }

    internal void ClearText()
    {
      ((ShapeTextFrame)base.TextFrame).TextBody.SetText("");
    }

    private void SetCommentText(string text)
    {
      TextParagraph paragraph = ((ShapeTextFrame)base.TextFrame).TextBody.TextFormat.AddParagraph(text, -1);
      if (!string.IsNullOrEmpty(m_comment.AuthorName))
      {
        // The author run is inserted at position 0, so the bold name and a line break come before
        // the comment text.
        paragraph.AddRun(string.Concat(m_comment.AuthorName, "\n"), 0).Font.Bold = true;
      }
    }

    public void ComputeBounds()
    {
      // Places the box one row above and one column right of the comment cell, 7.5pt above the
      // bottom of that upper row and 15pt into its column. Example: comment at row 5, column 2,
      // row 4 height 15 → FromRow 4, offset 7.5, FromColumn 3. For a comment in row 0, FromRow
      // becomes -1, the offset becomes 1.5 and FromRow is then clamped to 0.
      FromRow = Note.Range.Row - 1;
      FromColumn = Note.Range.Column + 1;

      if (FromRow > 0)
        FromRowOffsetPoints = Sheet.SumRowHeights(FromRow, 1) - 7.5;
      else
        FromRowOffsetPoints = 1.5;

      FromColumnOffsetPoints = 15d;

      if (FromRow < 0)
        FromRow = 0;

      if (FromRowOffsetPoints < 0d)
        FromRowOffsetPoints = 0d;

      UpdatePointsFromCells();

      // Size is fixed at 108 by 59 points, and both anchor ends are marked dirty so they are
      // recomputed.
      WidthValue = 108d;
      HeightValue = 59d;
      FromCellsDirty = true;
      ToCellsDirty = true;
    }

    private void InitializeBorder()
    {
      Line.Weight = 1d;
    }

    internal override ShapeBase CloneToSheet(CellRange4 source, int row, int column, DrawingContext sheet, int index, bool keepName = false)
    {
      CellRange4 range = Note.Range;
      // The comment range moves by the same row and column delta as the destination relative to
      // the source.
      int shift_y = row - source.Row;
      int shift_x = column - source.Column;
      range.Offset(shift_x, shift_y);

      CommentShape newComment = FindComment(sheet, range) as CommentShape;

      // The destination cell must already have a comment; otherwise nothing is copied and null is
      // returned.
      if (newComment == null)
      {
        return null;
      }

      VmlShape sp = BuildVmlShape(true).Clone();
      // In the anchor record ColumnIndex holds the row and RowIndex the column (see BuildAnchor),
      // so the row delta goes into ColumnIndex.
      sp.ClientInfo.Border.ColumnIndex += shift_y;
      sp.ClientInfo.Border.RowIndex += shift_x;

      newComment.ApplyVmlShape(sp);
      newComment.MarkBoundsDirty();

      IList<DefaultRichTextFormat> commentsList = BuildParagraphs(sheet.Workbook, true);
      newComment.ApplyParagraphs(commentsList, sheet.Workbook);
 
      if (!keepName)
      { 
        newComment.Name = sheet.Shapes.NextCommentName();
      }

      newComment.Width = Width;
      newComment.Height = Height;

      return newComment;
    }

    internal ShapeBase FindComment(DrawingContext sheet, CellRange4 range)
    {
      Comment2 result = null;

      foreach (Comment2 comment in sheet.Comments)
      {
        // The loop does not stop, so when several comments share the range the last one wins; the
        // result is wrapped in a new CommentShape.
        if (range.Equals(comment.Range))
        {
          result = comment;
        }
      }

      if (result == null)
      {
        return null;
      }
      
      return new CommentShape(sheet, result);
    }

    public void Apply(CommentShapeData data, WorkbookContext3 context)
    {
      // The VML shape is applied before the paragraphs; the paragraphs need a text frame, and
      // ApplyVmlShape already sets text margins on it.
      ApplyVmlShape(data.Model);
      ApplyParagraphs(data.Anchors, context);
    }

    CommentShapeData IConverter<CommentShapeData>.Create(WorkbookContext3 context, bool reuse)
    {
      return new CommentShapeData() { Model = BuildVmlShape(reuse), Anchors = BuildParagraphs(context, reuse) };
    }

    private void ApplyVmlShape(VmlShape container)
    {
      m_spContainer = container;
      // The order matters: the name comes first, then style, colours, line and client data;
      // ApplyClientInfo's bounds come after the anchor so explicit style bounds take effect.
      ApplyId(container.Id);
      ApplyStyle(container.Style);
      ApplyFillColor(container.FillColor);
      ApplyLine(container);
      ApplyClientInfo(container.ClientInfo, container.Style);
      ApplyProtection(container.Protection);
      ApplyTextInsets(container.TextStyle);
    }

    private VmlShape BuildVmlShape(bool reuse = true)
    {
      VmlShape container = null;
      // With reuse true, the loaded container is updated in place so VML attributes this class
      // does not map are kept.
      if (reuse)
      {
        container = m_spContainer != null ? m_spContainer : new VmlShape();
      }
      else
      {
        container = new VmlShape();
      }

      container.Id = BuildId();
      container.Style = BuildStyle(reuse);
      container.FillColor = BuildFillColor(reuse);
      WriteLine(container, reuse);
      container.ClientInfo = BuildClientInfo(reuse);
      container.Protection = BuildProtection(reuse);

      // Insets are written only when the margins differ from the defaults, and the positioning
      // mode is then cleared.
      if (base.TextFrame != null && !(base.TextFrame as ShapeTextFrame).HasDefaultMargins)
      {
        container.TextStyle = BuildTextInsets();
        container.PositioningMode = null;
      }

      return container;
    }

    private void ApplyId(string id)
    {
      // Numeric ids become "Comment n" with n = number − 1024, so "_x0000_s1025" becomes "Comment
      // 1"; any other id is used as the name, with "_x0020_" (an encoded space) turned back into a
      // space.
      int index = id.IndexOf(m_anchorType, StringComparison.Ordinal);
      if (index >= 0)
      {
        int number;
        if (int.TryParse(id.Substring(index + m_anchorType.Length), out number))
        {
          RenameShape("Comment " + (number - 1025 + 1).ToString());
          return;
        }

        RenameShape(id.Replace("_x0020_", " "));
        return;
      }

      RenameShape(id.Replace("_x0020_", " "));
    }

    private string BuildId()
    {
      // Spaces are encoded as "_x0020_", the reverse of ApplyId's decoding.
      return Name.Replace(" ", "_x0020_");
    }

    private void ApplyParagraphs(IList<DefaultRichTextFormat> paragraphs, WorkbookContext3 context)
    {
      (base.TextFrame as IConverter<IList<DefaultRichTextFormat>>).Apply(paragraphs, context);
      ClearText();
    }

    private IList<DefaultRichTextFormat> BuildParagraphs(WorkbookContext3 context, bool reuse = true)
    {
      return (base.TextFrame as IConverter<IList<DefaultRichTextFormat>>).Create(context, reuse);
    }

    internal double WidthInRange(RangeMap<double> arrayDG)
    {
      // The result is the difference between the value ComputeFromRowPosition returns and the sum
      // of the map entries before the comment's row.
      double size_right = ComputeFromRowPosition(arrayDG);
      double size_left = SumBeforeRow(arrayDG);

      return size_right - size_left;
    }

    internal double HeightInRange(RangeMap<double> arrayDG)
    {
      double size_top = ComputeFromColumnPosition(arrayDG);
      double size_down = SumThroughColumn(arrayDG);
      // The result is the difference between the value ComputeFromColumnPosition returns and the
      // sum of the map entries up to and including the comment's column.
      return size_top - size_down;
    }

    private double SumThroughColumn(RangeMap<double> arrayDG)
    {
      double size = 0;

      // The loop is inclusive: for column 2 it adds entries 0, 1 and 2.
      for (int i = 0; i <= m_comment.Range.Column; ++i)
      {
        size += arrayDG.ValueAt(i);
      }

      return size;
    }

    private double SumBeforeRow(RangeMap<double> arrayDG)
    {
      double size = 0;

      // The loop is exclusive: for row 3 it adds entries 0, 1 and 2.
      for (int i = 0; i < m_comment.Range.Row; ++i)
      {
        size += arrayDG.ValueAt(i);
      }

      return size;
    }

    private void ApplyLine(VmlShape container)
    {
      ApplyLineColor(container.StrokeColor);

      // A stroke weight of zero or less keeps the current line weight.
      if (container.Size.Value > 0d)
      {
        Line.Weight = container.Size.Value;
      }

      ApplyLineStyle(container.Hyperlink);
    }

    private void WriteLine(VmlShape lineFormat, bool reuse = true)
    {
      if (Line == null)
      {
        return;
      }

      // No stroke colour is written while the line colour type is None, and no weight is written
      // unless it is positive.
      if (Line.Color.ColorType != SolidColorType.None)
      {
        lineFormat.StrokeColor = BuildStrokeColor(reuse);
      }

      if (Line.Weight > 0d)
      {
        lineFormat.Size.Value = Line.Weight;
      }

      lineFormat.Hyperlink = BuildLineStyle(reuse);
    }

    private void ApplyLineStyle(LineFormat2 style)
    {
      // Default enum values stand for "not set" and leave the line unchanged; the Weight field
      // carries line transparency, converted with FromInternalAngle.
      if (style.CompoundStyle != default(LineCompoundStyle))
      {
        Line.Style = AutoShapeGeometryMap.ToLineStyle(style.CompoundStyle);
      }

      if (style.DashStyle != default(LineDashStyle2))
      {
        Line.DashStyle = AutoShapeGeometryMap.ToLineDashStyle(style.DashStyle);
      }
      
      if (style.Weight > 0)
      {
        Line.Transparency = AutoShapeGeometryMap.FromInternalAngle(style.Weight);
      }
    }

    private LineFormat2 BuildLineStyle(bool reuse = true)
    {
      LineFormat2 style;
      if (reuse)
      {
        // With reuse true and a loaded container, fields not overwritten below keep their loaded
        // values.
        style = m_spContainer == null ? default(LineFormat2) : m_spContainer.Hyperlink;
      }
      else
      {
        style = default(LineFormat2);
      }

      if (Line.Transparency > 0d)
      {
        style.Weight = AutoShapeGeometryMap.ToInternalAngle(Line.Transparency);
      }

      LineFormatImpl line = Line as LineFormatImpl;
      // When TryAdd reports neither a dash style nor a compound style, the style is returned with
      // only transparency updated.
      if (!line.TryAdd(FormatProperty.DashStyle, false) && !line.TryAdd(FormatProperty.Style, false))
      {
        return style;
      }

      if (line.TryAdd(FormatProperty.DashStyle, false))
      {
        style.DashStyle = AutoShapeGeometryMap.ToInternalDashStyle(Line.DashStyle);
      }

      if (line.TryAdd(FormatProperty.Style, false))
      {
        style.CompoundStyle = AutoShapeGeometryMap.ToInternalLineStyle(Line.Style);
      }

      return style;
    }

    private void ApplyLineColor(string color)
    {
      if (!string.IsNullOrEmpty(color))
      {
        // Accepts "#hex", "rgb(...)" or a first word that matches a ColorIndex name in any case;
        // anything else, including null or empty, falls back to the automatic colour.
        if (color[0] == '#' || color.StartsWith("rgb", StringComparison.Ordinal) ||
          Enum.GetNames(typeof(ColorIndex)).Any(name => name.ToLowerInvariant().Equals(color.Split(' ')[0].ToLowerInvariant())))
        {
          Line.Color.RGB = (System.Drawing.Color)ParseColor(color);
          return;
        }
      }

      Line.Color.RGB = (System.Drawing.Color)Color2.Automatic;
    }

    public Color2 ParseColor(string color)
    {
      if (color.StartsWith("rgb", StringComparison.Ordinal))
      {
        // "rgb(r, g, b)" must yield exactly three parts or an ArgumentException is thrown;
        // Convert.ToInt32 throws on non-numeric parts.
        string[] parts = color.Trim().Replace("rgb", "").Replace("(", "").Replace(")", "").Split(',');
        if (parts.Length != 3)
        {
          throw new ArgumentException(string.Concat(ResourceStrings.ExceptionJsonInvalidColorString2, color));
        }

        return Color2.FromRgb(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));
      }

      if (color.StartsWith("#", StringComparison.Ordinal))
      {
        // Only the first space-separated word is used, parsed as base-16 and made opaque.
        return Color2.ToOpaque(Color2.FromRgb(Convert.ToInt32(color.Split(' ')[0].Replace("#", ""), 16)));
      }

      color = color.Split(' ')[0];
      // Named colours are matched to ColorIndex ignoring case; an unknown name makes Enum.Parse
      // throw.
      return new Color2((ColorIndex)Enum.Parse(typeof(ColorIndex), color, true));
    }

    private string FormatColor(Color2 color)
    {
      // The "X" format adds no leading zeros.
      return "#" + Color2.ToOpaque(color).ToRgbValue().ToString("X");
    }

    private void ApplyFillColor(string color)
    {
      if (!string.IsNullOrEmpty(color))
      {
        if (color[0] == '#' || color.StartsWith("rgb", StringComparison.Ordinal) ||
          Enum.GetNames(typeof(ColorIndex)).Any(name => name.Equals(color.Split(' ')[0], StringComparison.OrdinalIgnoreCase)))
        {
          Fill.Color.RGB = (System.Drawing.Color)ParseColor(color);
          return;
        }
      }

      // Missing or unrecognised fill colours fall back to the same pale yellow the new-comment
      // constructor uses.
      Fill.Color.RGB = (System.Drawing.Color)Color2.FromRgb(0xffffe1);
    }

    private string BuildFillColor(bool reuse = true)
    {
      string color = "";
      if (reuse)
      {
        color = m_spContainer != null ? m_spContainer.FillColor : "";
      }

      // A fill with a colour type other than None always wins; otherwise the previously loaded
      // string is kept when reusing, or an empty string is returned.
      if (Fill != null && Fill.Color.ColorType != SolidColorType.None)
      {
        return FormatColor((Color2)Fill.Color.RGB);
      }

      return color;
    }

    private string BuildStrokeColor(bool reuse = true)
    {
      string color = "";
      if (reuse)
      {
        color = m_spContainer != null ? m_spContainer.StrokeColor : "";
      }

      if (Line != null && Line.Color.ColorType != SolidColorType.None)
      {
        return FormatColor((Color2)Line.Color.RGB);
      }

      return color;
    }

    private void ApplyClientInfo(NoteFormat clientData, ShapeStyle style)
    {
      m_visible = clientData.Bold;
      // Client data's Left holds the anchor row and Top the anchor column, which matches
      // BuildClientInfo.
      AnchorRow = clientData.Left.GetValueOrDefault();
      AnchorColumn = clientData.Top.GetValueOrDefault();
      base.IsVisible = clientData.Visible;
      ApplyPlacement(clientData);

      bool hasAnchor = clientData.Border != null;
      bool hasStyle = style != null;
      // Without anchor cells, both ends are marked dirty so they are recomputed; without a style,
      // position and size are marked dirty instead.
      if (hasAnchor)
      {
        ApplyAnchor(clientData.Border);
      }
      else
      {
        FromCellsDirty = true;
        ToCellsDirty = true;
      }

      if (hasStyle)
      {
        ApplyStyleBounds(style);
        return;
      }

      PositionDirty = true;
      SizeDirty = true;
    }

    private NoteFormat BuildClientInfo(bool reuse = true)
    {
      NoteFormat clientData = null;
      if (reuse)
      {
        clientData = m_spContainer != null && m_spContainer.ClientInfo != null ? m_spContainer.ClientInfo : new NoteFormat();
      }
      else
      {
        clientData = new NoteFormat();
      }

      clientData.Bold = m_visible;
      clientData.Left = Note.Range.Row;
      clientData.Top = Note.Range.Column;
      clientData.Visible = base.IsVisible;
      // FreeFloating writes neither flag, Move writes only Resizable, and MoveAndSize writes both;
      // ApplyPlacement maps each pair back.
      clientData.Resizable = !(base.ObjectPlacement == Placement.FreeFloating);
      clientData.Movable = base.ObjectPlacement == Placement.MoveAndSize;
      clientData.Border = BuildAnchor();
      return clientData;
    }

    private void ApplyAnchor(AnchorRecord anchor)
    {
      FromColumn = anchor.RowIndex;
      // Anchor offsets are converted with PointsToPixels here and PixelsToPoints in BuildAnchor.
      FromColumnOffsetPoints = FormulaUtil.PointsToPixels(anchor.RowOffset, -1);
      FromRow = anchor.ColumnIndex;
      FromRowOffsetPoints = FormulaUtil.PointsToPixels(anchor.ColumnOffset, -1);
      ToColumn = anchor.EndRowIndex;
      ToColumnOffsetPoints = FormulaUtil.PointsToPixels(anchor.EndRowOffset, -1);
      ToRow = anchor.EndColumnIndex;
      ToRowOffsetPoints = FormulaUtil.PointsToPixels(anchor.EndColumnOffset, -1);
    }

    private void ApplyStyleBounds(ShapeStyle style)
    {
      LeftValue = style.MarginLeft.Value;
      TopValue = style.MarginTop.Value;
      WidthValue = style.Width.Value;
      HeightValue = style.Height.Value;
    }

    private AnchorRecord BuildAnchor()
    {
      return new AnchorRecord()
      {
        RowIndex = FromColumnIndex,
        RowOffset = FormulaUtil.PixelsToPoints(FromColumnOffset),
        ColumnIndex = FromRowIndex,
        ColumnOffset = FormulaUtil.PixelsToPoints(FromRowOffset),
        EndRowIndex = ToColumnIndex,
        EndRowOffset = FormulaUtil.PixelsToPoints(ToColumnOffset),
        EndColumnIndex = ToRowIndex,
        EndColumnOffset = FormulaUtil.PixelsToPoints(ToRowOffset)
      };
    }

    private void ApplyPlacement(NoteFormat clientData)
    {
      // A movable but not resizable pair matches no branch and leaves the placement unchanged.
      if (clientData.Resizable && clientData.Movable)
      {
        base.ObjectPlacement = Placement.MoveAndSize;
        return;
      }

      if (clientData.Resizable && !clientData.Movable)
      {
        base.ObjectPlacement = Placement.Move;
        return;
      }

      if (!clientData.Resizable && !clientData.Movable)
      {
        base.ObjectPlacement = Placement.FreeFloating;
      }
    }

    private LinkInfo BuildTextInsets()
    {
      // The four margins are stored as "<n>pt" strings in the Label, ScreenTip, Text and
      // TargetFrame fields, and ApplyTextInsets reads them back from the same fields.
      return new LinkInfo()
      {
        Label = string.Concat(base.TextFrame.MarginBottom.ToString(), "pt"),
        ScreenTip = string.Concat(base.TextFrame.MarginLeft.ToString(), "pt"),
        Text = string.Concat(base.TextFrame.MarginRight.ToString(), "pt"),
        TargetFrame = string.Concat(base.TextFrame.MarginTop.ToString(), "pt"),
        Address = m_spContainer?.TextStyle.Address,
        SubAddress = m_spContainer?.TextStyle.SubAddress
      };
    }

    private ShapeOptions BuildProtection(bool reuse = true)
    {
      ShapeOptions options = null;
      if (reuse)
      {
        options = m_spContainer != null && m_spContainer.Protection != null ? m_spContainer.Protection : new ShapeOptions();
      }
      else
      {
        options = new ShapeOptions();
      }

      // ZOrder carries fill transparency, converted with ToInternalAngle, and is written only when
      // transparency is positive.
      if (Fill.Transparency > 0d)
      {
        options.ZOrder = AutoShapeGeometryMap.ToInternalAngle(Fill.Transparency);
      }

      return options;
    }

    private void ApplyProtection(ShapeOptions options)
    {
      // −1 in ZOrder means no transparency was stored.
      if (options.ZOrder != -1)
      {
        Fill.Transparency = AutoShapeGeometryMap.FromInternalAngle(options.ZOrder);
      }
    }

    private void ApplyTextInsets(LinkInfo insets)
    {
      // Each margin is set only when its field is present, so missing fields keep the current
      // margins.
      if (insets.Label != null)
      {
        base.TextFrame.MarginBottom = (float)FormulaUtil.ParseNumberWithSuffix(insets.Label);
      }

      if (insets.ScreenTip != null)
      {
        base.TextFrame.MarginLeft = (float)FormulaUtil.ParseNumberWithSuffix(insets.ScreenTip);
      }

      if (insets.Text != null)
      {
        base.TextFrame.MarginRight = (float)FormulaUtil.ParseNumberWithSuffix(insets.Text);
      }

      if (insets.TargetFrame != null)
      {
        base.TextFrame.MarginTop = (float)FormulaUtil.ParseNumberWithSuffix(insets.TargetFrame);
      }
    }

    private void ApplyStyle(ShapeStyle style)
    {
      // The style's Visible flag is stored in IsUnlocked, and ApplyVisibility toggles the same
      // property.
      base.IsUnlocked = style.Visible;
    }

    private ShapeStyle BuildStyle(bool reuse = true)
    {
      ShapeStyle style = null;
      if (reuse)
      {
        style = m_spContainer != null && m_spContainer.Style != null ? m_spContainer.Style : new ShapeStyle();
      }
      else
      {
        style = new ShapeStyle();
      }

      style.MarginLeft.Value = Left;
      style.MarginTop.Value = Top;
      style.Width.Value = Width;
      style.Height.Value = Height;
      style.Visible = base.IsUnlocked;
      return style;
    }

    internal override void OnCloned()
    {
      ShapeCollection2 shapes = Sheet.Shapes;

      if (shapes == null)
      {
        return;
      }

      // The shape is renamed only when the sheet already holds a shape with its name.
      if (shapes.FindShapeByName(this.ShapeName) == null)
      {
        return;
      }

      RenameShape(shapes.NextCommentName());
    }

    internal void SyncPosition()
    {
      // Copies bounds from the loaded VML style, then refreshes the cell anchors from them.
      LeftPoints = m_spContainer.Style.MarginLeft.Value;
      TopPoints = m_spContainer.Style.MarginTop.Value;
      base.WidthPoints = m_spContainer.Style.Width.Value;
      base.HeightPoints = m_spContainer.Style.Height.Value;
      base.RefreshAnchors();
    }

    internal void ResizeTo(int left, int top, double width, double height, RangeMap<double> arrColDG, RangeMap<double> arrRowDG)
    {
      // left and top are offsets from the comment's cell; SumThroughColumn and SumBeforeRow turn
      // them into sheet positions before the anchor cells are looked up.
      SetFromColumnAt(left, arrColDG);
      SetToColumnAt(left + width, arrColDG);
      SetFromRowAt(top, arrRowDG);
      SetToRowAt(top + height, arrRowDG);
      RefreshPointsAndSize();
    }

    private void SetToRowAt(double bottom, RangeMap<double> arrayDG)
    {
      FindToRow(bottom + SumBeforeRow(arrayDG), arrayDG);
    }

    private void SetFromRowAt(double top, RangeMap<double> arrayDG)
    {
      FindFromRow(top + SumBeforeRow(arrayDG), arrayDG);
    }

    private void SetToColumnAt(double right, RangeMap<double> arrayDG)
    {
      FindToColumn(right + SumThroughColumn(arrayDG), arrayDG);
    }

    private void SetFromColumnAt(double left, RangeMap<double> arrayDG)
    {
      FindFromColumn(left + SumThroughColumn(arrayDG), arrayDG);
    }

    internal void ApplyVisibility(List<CellRange4> ranges, EditKind reference)
    {
      bool found = false;
      foreach (CellRange4 range in ranges)
      {
        if (range.Contains(m_comment.Range))
        {
          found = true;
          break;
        }
      }

      if (!found)
      {
        return;
      }

      // Only ranges that contain the comment's range have an effect. Hiding always hides the
      // shape; unhiding shows it again only if the stored visible flag is set.
      if (reference == EditKind.Hidden && base.IsUnlocked)
      {
        base.IsUnlocked = false;
        return;
      }

      if (reference == EditKind.UnHidden && m_visible)
      {
        base.IsUnlocked = true;
      }
    }

    public override ShapeBase CreateOnSheet(DrawingContext worksheet)
    {
      // MemberwiseClone makes a shallow copy, so the sheet and extension are reset and the comment
      // is replaced by a duplicate that is added to the target sheet.
      CommentShape shape = (CommentShape)MemberwiseClone();

      shape.Sheet = worksheet;
      ((ChartObjectHolder)shape).Extension = null;

      if (m_comment != null)
      {
        shape.m_comment = m_comment.bz();
        worksheet.Comments.Add(shape.m_comment);
      }

      shape.InitializeComponents();
      shape.InitializeBorder();

      // The VML and paragraphs are built from this shape and applied to the copy.
      VmlShape spContainer = BuildVmlShape(true);
      shape.ApplyVmlShape(spContainer);
      IList<DefaultRichTextFormat> commentsList = BuildParagraphs(OwnerWorksheet.Workbook, true);
      shape.ApplyParagraphs(commentsList, worksheet.Workbook);

      // Within the same workbook the copy always gets a new name; across workbooks it is renamed
      // only if the name is already taken.
      if (ReferenceEquals(OwnerWorksheet.Workbook, worksheet.Workbook))
      {
        shape.Name = worksheet.Shapes.NextCommentName();
      }
      else if (worksheet.Shapes.FindShapeByName(shape.Name) != null)
      {
        shape.Name = worksheet.Shapes.NextCommentName();
      }

      return shape;
    }
  }
}
