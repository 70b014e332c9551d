/*
 * Holds one paragraph as an ordered list of runs (text runs, line breaks and fields), together
 * with an optional alignment. It also holds a paragraph font whose parent is the body font, and an
 * optional end font. Apply loads these from a ShapeLayers and keeps that object. Create writes
 * them back into the kept object or a clone, calling each run's Create in list order. Text, Add
 * and Delete also set the owner's IsHidden flag, and removing runs detaches their fonts from their
 * parent.
 */
using System;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class TextParagraph : ITextRange, IEnumerable<TextRange>, IConverter<ShapeLayers>
  {
    /// <summary>
    /// Object last passed to Apply. Create reuses or clones it, and when it is null Create treats
    /// the paragraph as new.
    /// </summary>
    private ShapeLayers ooPara;
    private readonly FontFormat font;
    private readonly IShapeInfo owner;
    private TextBody body;
    /// <summary>
    /// End font read from the secondary layer. It stays null until Apply finds one.
    /// </summary>
    private FontFormat defaultFont;
    private ParagraphAlignment2? lineAlignment;
    private List<TextRange> m_run_list = new List<TextRange>();
    /// <summary>
    /// Placed between runs by Text. It is empty by default, so run texts are simply concatenated.
    /// </summary>
    private string _textLineBreak = "";

    public TextParagraph(IShapeInfo ownerShape, TextBody para)
    {
      owner = ownerShape;
      body = para;

      font = new FontFormat(ownerShape, null, null);
      // The paragraph font inherits from the body font until TextBody.RemoveParagraph or
      // ClearParagraphs breaks the link.
      font.Parent = body.Font as FontFormat;
    }

    internal string Separator
    {
      get
      {
        return _textLineBreak;
      }
      set
      {
        _textLineBreak = value;
      }
    }

    public string Text
    {
      get
      {
        string ss = "";
        foreach (var r in m_run_list)
        {
          // As in TextBody.Text, the separator is added only once some text has built up, and null
          // run text adds nothing.
          if (ss != "")
            ss += Separator;
          if (r.Text != null)
            ss += r.Text;
        }
        return ss;
      }
      set
      {
        // Replaces all runs with a single run holding the value.
        owner.IsHidden = true;
        ClearRuns();
        AddRun(value, -1);
      }
    }

    public int Count
    {
      get
      {
        return m_run_list.Count;
      }
    }

    public IFontFormat Font
    {
      get
      {
        return font;
      }
    }

    public IFontFormat EndFontFormat
    {
      get
      {
        return defaultFont;
      }
    }

    public ITextRange Paragraphs
    {
      get
      {
        throw new InvalidOperationException();
      }
    }

    public ITextRange Runs
    {
      get
      {
        return this;
      }
    }

    public int Index
    {
      get
      {
        // Found by a linear search of the body's list, giving -1 when the body does not hold this
        // paragraph.
        return body.IndexOfParagraph(this);
      }
    }

    public TextRangeType Type
    {
      get
      {
        return TextRangeType.Paragraph;
      }
    }

    public ITextRange this[int index]
    {
      get
      {
        // Unlike TextBody's indexer, an empty paragraph does not create an entry for index 0.
        if (index < 0 || index >= m_run_list.Count)
          throw new IndexOutOfRangeException();

        return m_run_list[index];
      }
    }

    public ParagraphAlignment2? Alignment
    {
      get
      {
        return lineAlignment;
      }
      set
      {
        lineAlignment = value;
      }
    }

    internal void ApplyLink(string text, CellReference? reference)
    {
      foreach (var run in m_run_list)
      {
        if (run is TextField2)
          (run as TextField2).Hyperlink.SetReference(text, reference);
      }
    }

    /// <summary>
    /// Mixed and Left both map to Left2, though TextAlignment rejects Mixed before calling this.
    /// </summary>
    private static ParagraphAlignment2 GE2P(TextAlignmentAnchor value)
    {
      if (value == TextAlignmentAnchor.Center)
        return ParagraphAlignment2.Center2;
      if (value == TextAlignmentAnchor.Right)
        return ParagraphAlignment2.Right2;
      if (value == TextAlignmentAnchor.Distribute)
        return ParagraphAlignment2.Distributed2;
      if (value == TextAlignmentAnchor.Justify)
        return ParagraphAlignment2.Justify2;
      return ParagraphAlignment2.Left2;
    }

    private static TextAlignmentAnchor P2GETextAlignmentAnchor(ParagraphAlignment2 value)
    {
      if (value == ParagraphAlignment2.Center2)
        return TextAlignmentAnchor.Center;
      if (value == ParagraphAlignment2.Right2)
        return TextAlignmentAnchor.Right;
      if (value == ParagraphAlignment2.Justify2)
        return TextAlignmentAnchor.Justify;
      if (value == ParagraphAlignment2.Distributed2)
        return TextAlignmentAnchor.Distribute;
      return TextAlignmentAnchor.Left;
    }

    public TextAlignmentAnchor TextAlignment
    {
      get
      {
        // An unset alignment passes the enum's default value, which reads as Left unless it is one
        // of the four named cases.
        return P2GETextAlignmentAnchor(Alignment.GetValueOrDefault());
      }
      set
      {
        if (value == TextAlignmentAnchor.Mixed)
          throw new InvalidOperationException();
        Alignment = GE2P(value);
      }
    }

    public TextRun AddRun(string newText, int position = -1)
    {
      return InsertRun(newText, position);
    }

    public TextField2 AddField(LinkType linkKind)
    {
      return AppendField(linkKind);
    }

    public void ClearRuns()
    {
      foreach (var item in m_run_list)
      {
        ((IHierarchyNode<FontPropertyKind>)item.Font).Parent = null;
      }
      m_run_list.Clear();
    }

    public void Apply(ShapeLayers ooPara, WorkbookContext3 ctx)
    {
      this.ooPara = ooPara;
      m_run_list.Clear();

      if (ooPara.PrimaryLayer != null)
      {
        // Alignment changes only when the source has one, so an earlier value survives a load
        // without it.
        if (ooPara.PrimaryLayer.Kind.HasValue)
          Alignment = ooPara.PrimaryLayer.Kind;
      }
      
      if (ooPara.PrimaryLayer != null && ooPara.PrimaryLayer.Target != null)
        font.Apply(ooPara.PrimaryLayer.Target, ctx);

      IList<DrawingBaseOptions> ts = ooPara.Items;
      int cnt = ts.Count;
      // The list is pre-sized with nulls and filled by index, so each run keeps its source
      // position.
      m_run_list = new List<TextRange>(new TextRange[cnt]);
      for (int i = 0; i < cnt; i++)
      {
        DrawingBaseOptions t = ts[i];

        if (t is DrawingNamedOptions)
        {
          var run = new TextRun(owner, ((DrawingNamedOptions)t).Name, this);
          run.Apply(t as DrawingNamedOptions, ctx);
          m_run_list[i] = run;
        }
        else if (t is ShapeTextBody)
        {
          var br = new LineBreak(owner, this);
          br.Apply(t as ShapeTextBody, ctx);
          m_run_list[i] = br;
        }
        else if (t is ChartSeriesData)
        {
          // The field kind is parsed from the item's Description.
          var tl = new TextField2(owner, ChartTypeHelper.ParseLabelToken(((ChartSeriesData)t).Description), this);
          tl.Apply(t as ChartSeriesData, ctx);
          m_run_list[i] = tl;
        }
      }

      // An end font is read only when present; otherwise any earlier one is kept.
      if (ooPara.SecondaryLayer != null)
      {
        defaultFont = new FontFormat(owner, null, null);
        defaultFont.Apply(ooPara.SecondaryLayer, ctx);
      }
    }

    private TextRun InsertRun(string newText, int position = -1)
    {
      var run = new TextRun(owner, newText, this);

      // For AutoShape2 owners the new run copies a font snapshot. When appending it comes from the
      // last run, or from the paragraph font if there are no runs. Position 0 uses the paragraph
      // font, and any other position uses the run at position - 1; for example, inserting at 2
      // copies run 1's font.
      if ((owner as AutoShape2) != null)
      {
        if ((position < 0 || position >= m_run_list.Count))
        {
          if (m_run_list.Count > 0)
          {
            ((FontFormat)run.Font).Apply(((FontFormat)m_run_list[m_run_list.Count - 1].Font).Create(CultureProviders.Alternate, false), CultureProviders.Alternate);
          }
          else
          {
            ((FontFormat)run.Font).Apply(((FontFormat)Font).Create(CultureProviders.Alternate, false), CultureProviders.Alternate);
          }
        }
        else if (position == 0)
        {
          ((FontFormat)run.Font).Apply(((FontFormat)Font).Create(CultureProviders.Alternate, false), CultureProviders.Alternate);
        }
        else
        {
          ((FontFormat)run.Font).Apply(((FontFormat)m_run_list[position - 1].Font).Create(CultureProviders.Alternate, false), CultureProviders.Alternate);
        }
      }

      // Out-of-range positions append; others insert before the run at that index.
      if (position < 0 || position >= m_run_list.Count)
        m_run_list.Add(run);
      else
        m_run_list.Insert(position, run);

      return run;
    }

    /// <summary>
    /// Fields are always appended and get no font copy.
    /// </summary>
    private TextField2 AppendField(LinkType linkKind)
    {
      var tlink = new TextField2(owner, linkKind, this);
      m_run_list.Add(tlink);
      return tlink;
    }

    public ShapeLayers Create(WorkbookContext3 context, bool updateChanges = true)
    {
      ShapeLayers ooPara = null;
      // Uses the same reuse-or-clone rule as TextBody.Create.
      if (this.ooPara != null)
        ooPara = updateChanges ? this.ooPara : this.ooPara.Clone();
      else
        ooPara = new ShapeLayers();

      if (ooPara.PrimaryLayer == null)
        ooPara.PrimaryLayer = new ChartElementOptions();

      // An unset alignment leaves any loaded Kind in place.
      if (Alignment.HasValue)
        ooPara.PrimaryLayer.Kind = Alignment;
      
      if (font != null)
        ooPara.PrimaryLayer.Target = font.Create(context, updateChanges);

      if (defaultFont != null)
        ooPara.SecondaryLayer = defaultFont.Create(context, updateChanges);

      // Items is rebuilt from the run list in order.
      ooPara.Items = new List<DrawingBaseOptions>();
      for (int i = 0; i < m_run_list.Count; i++)
      {
        var t = m_run_list[i];
        if (t is TextRun)
          ooPara.Items.Add(((TextRun)t).Create(context, updateChanges));
        else if (t is LineBreak)
          ooPara.Items.Add(((LineBreak)t).Create(context, updateChanges));
        else if (t is TextField2)
          ooPara.Items.Add(((TextField2)t).Create(context, updateChanges));
      }

      // Chart paragraphs and paragraphs never loaded get a secondary layer. If its Title is empty,
      // it is set to the context culture name, or to en-US when that name is empty, as it is for
      // the invariant culture.
      if (owner.Kind == ShapeKind.Chart || this.ooPara == null)
      {
        if (ooPara.SecondaryLayer == null)
          ooPara.SecondaryLayer = new DrawingObjectOptions();

        if (string.IsNullOrEmpty(ooPara.SecondaryLayer.Title))
        {
          ooPara.SecondaryLayer.Title = context.Culture.Name;
          if (string.IsNullOrEmpty(ooPara.SecondaryLayer.Title))
            ooPara.SecondaryLayer.Title = "en-US";
        }

      }

      return ooPara;
    }

    public IEnumerator<TextRange> GetEnumerator()
    {
      // Iterates the live list, so changing the runs while enumerating throws.
      foreach (var run in m_run_list)
      {
        yield return run;
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      foreach (var run in m_run_list)
      {
        yield return run;
      }
    }

    public void Delete()
    {
      owner.IsHidden = true;
      // Runs are removed backwards, then the paragraph leaves the body and drops its body
      // reference.
      for (int i = m_run_list.Count - 1; i >= 0; i--)
      {
        RemoveRun(m_run_list[i]);
      }
      body.RemoveParagraph(this);
      this.body = null;
    }

    /// <summary>
    /// The run font is detached from its parent before removal.
    /// </summary>
    internal void RemoveRun(TextRange run)
    {
      ((FontFormat)run.Font).Parent = null;
      m_run_list.Remove(run);
    }

    internal int IndexOfRun(TextRange run)
    {
      return m_run_list.IndexOf(run);
    }

    /// <summary>
    /// An empty default text still adds a run.
    /// </summary>
    public ITextRange Add(string newText = "", int position = -1)
    {
      owner.IsHidden = true;
      return InsertRun(newText, position);
    }
  }
}
