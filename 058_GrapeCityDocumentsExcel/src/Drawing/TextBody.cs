/*
 * Holds the text of a shape or chart element as an ordered list of paragraphs, plus body settings:
 * rotation, direction, wrap flag, vertical anchor and four insets. It also holds a body font that
 * each new paragraph's font takes as its parent. Apply loads all of this from a ShapeContainer and
 * keeps that container. Create writes the current state back, editing the kept container when
 * updateChanges is true and a clone otherwise, and hands each paragraph to TextParagraph.Create.
 * Text, Add and Delete also set the owner's IsHidden flag, and removing paragraphs detaches their
 * fonts from the body font.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
  internal class TextBody : ITextRange, IEnumerable<TextParagraph>, IConverter<ShapeContainer>
  {
    private readonly IShapeInfo owner;
    private FontFormat font;
    /// <summary>
    /// Chart text defaults handed to each FontFormat the body builds, both here and when Apply
    /// rebuilds the font.
    /// </summary>
    private readonly ChartTextDefaults car;
    /// <summary>
    /// Rotation in whole degrees within -90..90. Null means none was set; HasRotation reports this
    /// and Create skips writing a rotation.
    /// </summary>
    private int? bodyPropertyOP;
    private bool? textWrap;
    private VerticalAnchor verticalAlignement;
    /// <summary>
    /// Left and right insets in EMU. They stay null until the margin getter first fills in the
    /// default.
    /// </summary>
    private int? bodyPropertyraws1;
    private int? bodyPropertyraws2;
    /// <summary>
    /// Top and bottom insets in EMU, filled lazily the same way.
    /// </summary>
    private int? topBottomInset;
    private int? bottomInset;
    private TextDirection direction;
    /// <summary>
    /// Container last passed to Apply. Create edits it or a clone of it, so fields this class never
    /// sets are carried into the output.
    /// </summary>
    private ShapeContainer ooFmt;
    private readonly List<TextParagraph> paras = new List<TextParagraph>();
    /// <summary>
    /// Apply clears this when the loaded body has no direction, so Create then leaves
    /// HorizontalAlignment unwritten.
    /// </summary>
    private bool setupBodyPropertyX = true;

    /// <summary>
    /// Default inset in points, converted to EMU on the first read of LeftMargin or RightMargin.
    /// topBottomInsetPT does the same for TopMargin and BottomMargin.
    /// </summary>
    private static readonly double leftRightInsetPt = 3.6;
    private static readonly double topBottomInsetPT = 7.2;

    public TextBody(IShapeInfo owner, ChartTextDefaults car = null)
    {
      this.owner = owner;
      this.car = car;
      // Paragraph fonts use this font as their parent, as set in TextParagraph's constructor.
      font = new FontFormat(owner, null, car);
    }

    public TextAlignmentAnchor TextAlignment
    {
      get
      {
        // An empty body reports Left. Otherwise the getter returns Mixed as soon as two
        // neighbouring paragraphs differ; for example, Left, Left, Center gives Mixed at i = 2.
        if (Paragraphs.Count == 0)
          return TextAlignmentAnchor.Left;

        for (int i = 1; i < Paragraphs.Count; i++)
        {
          if (Paragraphs[i].TextAlignment != Paragraphs[i - 1].TextAlignment)
            return TextAlignmentAnchor.Mixed;
        }

        return Paragraphs[0].TextAlignment;
      }
      set
      {
        // Mixed is only a read result and cannot be assigned. On an empty body the setter changes
        // nothing.
        if (value == TextAlignmentAnchor.Mixed)
          throw new InvalidOperationException();
        
        for (int i = 0; i < Paragraphs.Count; i++)
        {
          Paragraphs[i].TextAlignment = value;
        }
      }
    }

    public ITextRange this[int index]
    {
      get
      {
        // Reading index 0 on an empty body first adds an empty paragraph, so the first paragraph
        // can be addressed without creating it. Any other out-of-range index throws.
        if (index < 0 || index >= paras.Count) 
        {
          if (index == 0 && paras.Count == 0)
            AddParagraph(null, -1);
          else
            throw new IndexOutOfRangeException();
        }

        return paras[index];
      }
    }

    public string Text
    {
      get
      {
        string ss = "";
        foreach (var rLine in paras)
        {
          // Paragraphs are joined with the platform newline and no trailing one. The check tests
          // the accumulated string, so a leading paragraph with empty text adds no separator.
          if (ss != "")
            ss += System.Environment.NewLine;
          ss += rLine.Text;
        }
        return ss;
      }
      set
      {
        // Replaces all paragraphs with one paragraph, which gets a run only when the value is not
        // null.
        owner.IsHidden = true;
        ClearParagraphs();
        AddParagraph(value);
      }
    }

    public bool HasRotation
    {
      get
      {
        return bodyPropertyOP.HasValue;
      }
    }

    public int Rotation
    {
      get
      {
        if (bodyPropertyOP.HasValue)
        {
          return bodyPropertyOP.Value;
        }
        else
          return 0;
      }
      set
      {
        // A value is kept only for horizontal text and only within -90..90. Anything else is
        // ignored without an error; for example, 120 leaves the old rotation.
        if (Direction == TextDirection.Horizontal)
        {
          if (value >= -90 && value <= 90)
            bodyPropertyOP = value;
        }
      }
    }

    public TextDirection Direction
    {
      get
      {
        return direction;
      }
      set
      {
        direction = value;
        // A set rotation is reset to 0 rather than cleared, so HasRotation stays true.
        if (bodyPropertyOP.HasValue)
        {
          bodyPropertyOP = 0;
        }
      }
    }


    public bool? Wrap
    {
      get
      {
        return textWrap;
      }
      set
      {
        textWrap = value;
      }
    }

    public VerticalAnchor Anchor
    {
      get
      {
        return verticalAlignement;
      }
      set
      {
        verticalAlignement = value;
      }
    }

    public int Count
    {
      get
      {
        return paras.Count;
      }
    }

    public IFontFormat Font
    {
      get
      {
        return font;
      }
    }

    public ITextRange Paragraphs
    {
      get
      {
        return this;
      }
    }

    public ITextRange Runs
    {
      get
      {
        throw new InvalidOperationException();
      }
    }

    public int Index
    {
      get
      {
        return -1;
      }
    }

    public TextRangeType Type
    {
      get
      {
        return TextRangeType.Body;
      }
    }

    public int? LeftMargin
    {
      get
      {
        if (!bodyPropertyraws1.HasValue)
          bodyPropertyraws1 = (int)FormulaUtil.PointsToEmu(leftRightInsetPt);
        return bodyPropertyraws1;
      }
      set
      {
        bodyPropertyraws1 = value;
      }
    }

    public int? RightMargin
    {
      get
      {
        if (!bodyPropertyraws2.HasValue)
          bodyPropertyraws2 = (int)FormulaUtil.PointsToEmu(leftRightInsetPt);
        return bodyPropertyraws2;
      }
      set
      {
        bodyPropertyraws2 = value;
      }
    }

    public int? TopMargin
    {
      get
      {
        if (!topBottomInset.HasValue)
          topBottomInset = (int)FormulaUtil.PointsToEmu(topBottomInsetPT);
        return topBottomInset;
      }
      set
      {
        topBottomInset = value;
      }
    }

    public int? BottomMargin
    {
      get
      {
        if (!bottomInset.HasValue)
          bottomInset = (int)FormulaUtil.PointsToEmu(topBottomInsetPT);
        return bottomInset;
      }
      set
      {
        bottomInset = value;
      }
    }

    internal void SetLinkText(string newText, CellReference? reference)
    {
      paras.Clear();

      var p = new TextParagraph(owner, this);
      var link = p.AddField(LinkType.TxLink);
      // The single TxLink field refers to the given text and cell and is limited to the first
      // cell.
      link.Hyperlink.SetReference(newText, reference);
      link.Hyperlink.UseFirstCellOnly = true;

      paras.Add(p);
    }

    /// <summary>
    /// Updates the reference on every field run of every paragraph; text runs are untouched.
    /// </summary>
    internal void ApplyLink(string text, CellReference? reference)
    {
      foreach (var p in paras)
      {
        p.ApplyLink(text, reference);
      }
    }

    internal TextParagraph AddParagraph(string newText, int position = -1)
    {
      var para = new TextParagraph(owner, this);

      // New paragraphs in a locked chart shape that has a chart are centered.
      if ((owner as ChartShape) != null && (owner as ChartShape).HasChart && owner.IsLocked)
      {
        para.Alignment = ParagraphAlignment2.Center2; 
      }

      // For AutoShape2 owners a new paragraph starts left aligned, then copies alignment and font
      // from the last paragraph when appending. The font comes from that paragraph's last run, or
      // from its paragraph font if it has no runs.
      if ((owner as AutoShape2) != null)
      {
        para.Alignment = ParagraphAlignment2.Left2;
        if ((position < 0 || position >= paras.Count))
        {
          if (paras.Count > 0)
          {
            var rp = paras[paras.Count - 1];
            para.Alignment = rp.Alignment;
            var rr = rp.Runs.Count > 0 ? (FontFormat)rp.Runs[rp.Runs.Count - 1].Font : (FontFormat)rp.Font;
            ((FontFormat)para.Font).Apply(rr.Create(CultureProviders.Alternate, false), CultureProviders.Alternate);
          }
        }

        // When inserting, the alignment and font come from the paragraph at position - 1, so
        // inserting at 0 keeps Left and the default font. When position equals Count, the same
        // last paragraph is copied again; for example, with Count 3 and position 3 both blocks
        // read paras[2].
        if ((position - 1) >= 0 && (position - 1) < paras.Count)
        {
          var pp = paras[position - 1];
          para.Alignment = pp.Alignment;
          var rr = pp.Runs.Count > 0 ? (FontFormat)pp.Runs[pp.Runs.Count - 1].Font : (FontFormat)pp.Font;
          ((FontFormat)para.Font).Apply(rr.Create(CultureProviders.Alternate, false), CultureProviders.Alternate);
        }
      }

      if (newText != null)
      {
        para.AddRun(newText);
      }

      // A negative or too large position appends. Otherwise the paragraph is inserted before the
      // one at that index.
      if (position < 0 || position >= paras.Count)
        paras.Add(para);
      else
        paras.Insert(position, para);

      return para;
    }

    internal int IndexOfParagraph(TextParagraph para)
    {
      return paras.IndexOf(para);
    }


    public void ClearParagraphs()
    {
      // Detaching each paragraph font stops cleared paragraphs from following later body font
      // changes.
      foreach (var item in paras)
      {
        ((IHierarchyNode<FontPropertyKind>)item.Font).Parent = null;
      }
      paras.Clear();
    }

    public ShapeContainer Create(WorkbookContext3 context, bool updateChanges = true)
    {
      // With updateChanges true, the kept container itself is edited and returned. With false, a
      // clone is edited so the kept one stays as loaded.
      ShapeContainer ooFmt = null;
      if (this.ooFmt != null)
        ooFmt = updateChanges ? this.ooFmt : this.ooFmt.Clone();
      else
        ooFmt = new ShapeContainer();

      // Returns null when there is nothing to write: no valid body font, no paragraphs, zero
      // rotation and horizontal text. This runs after the clone, so a clone may be made and then
      // dropped.
      if (!font.Validate(false) && paras.Count == 0 && Rotation == 0 && Direction == TextDirection.Horizontal)
      {
        return null;
      }

      // Items is rebuilt on each call, so paragraphs from the kept container that are no longer in
      // the list are not written.
      ooFmt.Items = new List<ShapeLayers>();
      if (paras.Count > 0)
      {
        foreach (var p in paras)
        {
          ooFmt.Items.Add(p.Create(context, updateChanges));
        }
      }
      else
      {
        // With no paragraphs, one placeholder paragraph is written whose primary layer carries the
        // body font, so that font still reaches the output.
        var p = new TextParagraph(owner, this);
        ShapeLayers ooPara = p.Create(context, updateChanges);
        ooPara.PrimaryLayer.Target = font.Create(context, updateChanges);
        ooFmt.Items.Add(ooPara);
      }

      if (ooFmt.Shape == null)
        ooFmt.Shape = new ShapeTextProperties();

      // The fields are used directly, not the margin getters, so a default that was never read is
      // written as null. Each inset goes to the same slot Apply reads it from, so loaded insets
      // are written back in place.
      ooFmt.Shape.TopInset = bodyPropertyraws1;
      ooFmt.Shape.BottomInset = bodyPropertyraws2;
      ooFmt.Shape.LeftInset = topBottomInset;
      ooFmt.Shape.RightInset = bottomInset;

      if (setupBodyPropertyX)
        ooFmt.Shape.HorizontalAlignment = GE2P(Direction);

      // Degrees are written as 60000ths; for example, 45 gives 2,700,000. Apply divides by 60000
      // to read the value back.
      if (bodyPropertyOP.HasValue && Direction == TextDirection.Horizontal)
        ooFmt.Shape.Rotation = bodyPropertyOP.Value * 60000;

      // The wrap flag goes into the Italic slot, which Apply reads it back from.
      if (textWrap.HasValue)
        ooFmt.Shape.Italic = textWrap.Value;

      ooFmt.Shape.Anchor = P2GE(verticalAlignement);
      if (ooFmt.Binding == null)
        ooFmt.Binding = new ShapeStyleSet();

      return ooFmt;
    }

    /// <summary>
    /// Maps the stored direction value to the public enum, with unlisted values read as Horizontal.
    /// GE2P below maps the other way.
    /// </summary>
    TextDirection P2GE(TextDirection2 v)
    {
      switch (v)
      {
        case TextDirection2.Horizontal2:
          return TextDirection.Horizontal;
        case TextDirection2.Vertical2:
          return TextDirection.Rotate90;
        case TextDirection2.vert270:
          return TextDirection.Rotate270;
        case TextDirection2.wordArtVert:
          return TextDirection.Stacked;
        case TextDirection2.eaVert:
          return TextDirection.Vertical;
        case TextDirection2.wordArtVertRtl:
          return TextDirection.StackedRtl;
      }
      return TextDirection.Horizontal;
    }

    TextDirection2 GE2P(TextDirection v)
    {
      switch (v)
      {
        case TextDirection.Horizontal:
          return TextDirection2.Horizontal2;
        case TextDirection.Rotate90:
          return TextDirection2.Vertical2;
        case TextDirection.Rotate270:
          return TextDirection2.vert270;
        case TextDirection.Stacked:
          return TextDirection2.wordArtVert;
        case TextDirection.Vertical:
          return TextDirection2.eaVert;
        case TextDirection.StackedRtl:
          return TextDirection2.wordArtVertRtl;
      }
      return TextDirection2.Horizontal2;
    }


    public void Apply(ShapeContainer ooBody, WorkbookContext3 context)
    {
      // The container is kept for later Create calls.
      ooFmt = ooBody;


      FontFormat xFont;
      foreach (var p in paras)
      {
        p.ClearRuns();
      }
      paras.Clear();

      // A fresh body font takes over the old font's settings and parent. The old font is then
      // detached from that parent, and paragraphs built below attach to the new font.
      xFont = new FontFormat(owner, null, car);

      if (font != null)
      {
        font.CopyTo(xFont);
        xFont.Parent = font.Parent;
        font.Parent = null;
      }

      font = xFont;

      if (ooBody.Shape != null)
      {
        // A missing direction keeps the current one and turns off writing it in Create.
        if (ooBody.Shape.HorizontalAlignment.HasValue)
        {
          direction = P2GE(ooBody.Shape.HorizontalAlignment.Value);
        }
        else
          setupBodyPropertyX = false;

        if (ooBody.Shape.Rotation.HasValue)
        {
          // Rotation is read only for horizontal text, as whole degrees by integer division; for
          // example, 5,400,000 gives 90. Values outside -90..90 are dropped, and the old rotation
          // is kept.
          if (direction == TextDirection.Horizontal)
          {
            int r = ooBody.Shape.Rotation.Value / 60000;
            if (r <= 90 && r >= -90)
              bodyPropertyOP = r;
          }
        }

        // Assigned unconditionally, so a missing value resets wrap to null.
        textWrap = ooBody.Shape.Italic;

        if (ooBody.Shape.Anchor != null)
          verticalAlignement = P2GE(ooBody.Shape.Anchor.Value);

        // Insets are taken as they are, including null, which makes the margin getters fall back
        // to their defaults again.
        bodyPropertyraws1 = ooBody.Shape.TopInset;
        bodyPropertyraws2 = ooBody.Shape.BottomInset;
        topBottomInset = ooBody.Shape.LeftInset;
        bottomInset = ooBody.Shape.RightInset;
      }


      if (ooBody.Items != null && ooBody.Items.Count > 0) 
      {
        bool paraFlags = false;
        // The first paragraph's primary font is also applied to the body font.
        if (ooBody.Items[0].PrimaryLayer != null && ooBody.Items[0].PrimaryLayer.Target != null)
        {
          font.Apply(ooBody.Items[0].PrimaryLayer.Target, context);

          // When TryAdd succeeds for this set of font kinds, paragraphs after the first are built
          // with no parent font and do not inherit from the body font.
          if (font.TryAdd(FontPropertyKind.Bold | FontPropertyKind.Color | FontPropertyKind.Italic | FontPropertyKind.Name | FontPropertyKind.Size | FontPropertyKind.Strikethrough | FontPropertyKind.Underline, false))
          {
            paraFlags = true;
          }
        }

        for (int i = 0; i < ooBody.Items.Count; i++)
        {
          var ooPara = ooBody.Items[i];
          var p = new TextParagraph(owner, this);

          if (paraFlags && i > 0)
            ((FontFormat)p.Font).Parent = null;
          p.Apply(ooPara, context);
          paras.Add(p);
        }
      }
    }

    /// <summary>
    /// Center, Justify and Distributed all read as middle, so writing back gives Center2. Unknown
    /// values read as top.
    /// </summary>
    VerticalAnchor P2GE(VerticalAnchor2 v)
    {
      switch (v)
      {
        case VerticalAnchor2.Top2:
          return VerticalAnchor.AnchorTop;
        case VerticalAnchor2.Bottom2:
          return VerticalAnchor.AnchorBottom;
        case VerticalAnchor2.Center2:
        case VerticalAnchor2.Justify2:
        case VerticalAnchor2.Distributed2:
          return VerticalAnchor.AnchorMiddle;
        default:
          return VerticalAnchor.AnchorTop;
      }
    }

    /// <summary>
    /// Unlisted values are written as Top2.
    /// </summary>
    VerticalAnchor2 P2GE(VerticalAnchor v)
    {
      switch (v)
      {
        case VerticalAnchor.AnchorTop:
          return VerticalAnchor2.Top2;
        case VerticalAnchor.AnchorMiddle:
          return VerticalAnchor2.Center2;
        case VerticalAnchor.AnchorBottom:
          return VerticalAnchor2.Bottom2;
      }
      return VerticalAnchor2.Top2;
    }

    /// <summary>
    /// Enumerates the live list, so adding or removing paragraphs inside a foreach throws.
    /// </summary>
    public IEnumerator<TextParagraph> GetEnumerator()
    {
      return paras.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return paras.GetEnumerator();
    }

    public void Delete()
    {
      owner.IsHidden = true;
      // Walks backwards because RemoveParagraph removes from the list being walked.
      for (int idx = paras.Count - 1; idx >= 0; idx--)
      {
        RemoveParagraph(paras[idx]);
      }
    }

    /// <summary>
    /// The paragraph font is detached from the body font before removal. A paragraph not in the
    /// list only loses its parent.
    /// </summary>
    internal void RemoveParagraph(TextParagraph p)
    {
      ((IHierarchyNode<FontPropertyKind>)p.Font).Parent = null;
      paras.Remove(p);
    }

    /// <summary>
    /// Adds a paragraph holding newText as one run. The default empty string still makes an empty
    /// run.
    /// </summary>
    public ITextRange Add(string newText = "", int position = -1)
    {
      owner.IsHidden = true;
      return AddParagraph(newText, position);
    }
  }
}
