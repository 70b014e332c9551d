/*
 * Holds a chart text as a rich text body that can be linked to worksheet cells through the
 * inherited formula source. When the source becomes a range, the body falls back to its default
 * text and Text2 reads the linked cells instead. When it becomes a text token, the body is
 * refilled with that token's text. Apply rebuilds the body from a GroupedExtension and then
 * applies its title formula. Create writes the body's font back to a model and, for linked text,
 * also writes the formula and a numbered list of cell texts.
 */
using System;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ChartTextBox : ChartFormulaText, IConverter<GroupedExtension>
  {
    private TextBody body;
    private readonly string defaultText;
    private readonly ChartTextDefaults defaults;
    private GroupedExtension model;

    public ChartTextBox(
      ShapeBase parent,
      FontFormat parentFont = null,
      string defaultValue = null,
      ChartTextDefaults defaultOverrides = null)
      : base(parent)
    {
      chartSource = parent;
      defaultText = defaultValue;
      defaults = defaultOverrides;
      InitializeTextBody(parentFont);
    }

    /// <summary>
    /// Each call builds a fresh body. The old font's children move to the new font and the old
    /// direction is kept, but old paragraphs are dropped. The default text, if there is one,
    /// becomes the only paragraph.
    /// </summary>
    private void InitializeTextBody(FontFormat parentFont)
    {
      var newBody = new TextBody(chartSource, defaults);
      if (body != null)
      {
        ((FontFormat) body.Font).ReparentChildren((object) newBody.Font as FontFormat);
        newBody.Direction = body.Direction;
      }
      body = newBody;
      ((FontFormat) body.Font).Parent = parentFont;
      if (defaultText == null)
        return;
      body.AddParagraph(defaultText, -1);
    }

    public TextBody TextFormat => body;

    public int Angle
    {
      set => body.Rotation = value;
      get => body.Rotation;
    }

    public TextDirection Direction
    {
      set => body.Direction = value;
      get => body.Direction;
    }

    public bool HasRuns => body.HasRotation;

    public string Text2
    {
      set => this.SetText(value);
      // A linked range takes priority over the body's own text.
      get => this.CellRangeRef.HasValue ? DisplayText : body.Text;
    }

    internal void SetText(string value)
    {
      // Setting text unlinks any range, and passing null rebuilds the watch as empty, before the
      // body is refilled.
      UpdateReference(null);
      RefillText(value);
    }

    internal void AddText(string text, CellReference? pos) => body.SetLinkText(text, pos);

    internal void AddFormula(string nfc, CellReference? pos) => body.ApplyLink(nfc, pos);

    /// <summary>
    /// Null text falls back to the default text. If both are null, the body is left empty.
    /// </summary>
    private void RefillText(string text)
    {
      body.ClearParagraphs();
      var value = text != null ? text : defaultText;
      if (value == null)
        return;
      body.AddParagraph(value, -1);
    }

    protected override void OnRangeChanged(CellReference? range)
    {
      base.OnRangeChanged(range);
      // Linking a range refills the body with only the default text. The shown text then comes
      // from the cells through Text2.
      RefillText((string) null);
    }

    protected override void OnDataSourceChanged(TextToken value)
    {
      base.OnDataSourceChanged(value);
      RefillText(value.Text);
    }

    /// <summary>
    /// On top of the base check, a cell range or table reference must be a single row or a single
    /// column, so A1:C1 and A1:A3 pass but A1:B2 fails. Names, parenthesis groups and array
    /// literals pass unchecked, and any other token kind is rejected.
    /// </summary>
    protected override void ValidateSource(FormulaToken2 formulaRef)
    {
      base.ValidateSource(formulaRef);
      switch (formulaRef)
      {
        case CellRangeToken _:
          var reference = ((CellRangeToken) formulaRef).Reference;
          if (reference.RowCount != 1 && reference.ColumnCount != 1)
            throw new ArgumentException(Resources.ResourceStrings.ExceptionDrawingNoReferenceNode2);
          break;
        case TableReferenceToken _:
          var tableRef = formulaRef as TableReferenceToken;
          CellReference tableRange;
          int rowOffset, columnOffset;
          tableRange = Book.ResolveReference(tableRef.TableName, tableRef.Area, tableRef.ColumnStart, tableRef.ColumnEnd, out rowOffset, out columnOffset);
          if (tableRange.RowCount != 1 && tableRange.ColumnCount != 1)
            throw new ArgumentException(Resources.ResourceStrings.ExceptionDrawingNoReferenceNode2);
          break;
        case NameToken _:
        case ParenthesisToken _:
        case ArrayToken _:
          break;
        default:
          throw new ArgumentException(Resources.ResourceStrings.ExceptionDrawingNoReferenceNode2);
      }
    }

    /// <summary>
    /// The model is kept for Create. The body is rebuilt under the same parent font, so no text
    /// from an earlier model survives. A missing group or an empty title leaves the text unlinked.
    /// </summary>
    public void Apply(GroupedExtension model, WorkbookContext3 seriesContext)
    {
      this.model = model;
      InitializeTextBody(((FontFormat) body.Font).Parent as FontFormat);
      if (model.Font != null)
        body.Apply(model.Font, seriesContext);
      if (model.Group == null || string.IsNullOrEmpty(model.Group.Title))
        return;
      SetFormula(model.Group.Title);
    }

    public GroupedExtension Create(WorkbookContext3 seriesContext, bool copyValueContent = true)
    {
      GroupedExtension result = null;
      // Returns the stored model itself when copyValueContent is true, a clone when it is false,
      // or a new model when none was applied.
      if (model != null)
        result = copyValueContent ? model : model.Clone();
      else
        result = new GroupedExtension();
      if (CellRangeRef.HasValue)
      {
        // For a linked range, the group records the formula text and the cells' texts numbered
        // from 0, with Index set to their count. Example: a link to A1:B1 holding "X" and "Y"
        // gives Index 2 and the values 0→X and 1→Y.
        var group = new ExtensionGroup();
        group.Title = this.Text;
        group.Data = new NamedValueSet();
        var texts = GetCellTexts(CellRangeRef.Value);
        group.Data.Index = (UIntValue) texts.Count;
        for (var i = 0; i < texts.Count; ++i)
          group.Data.Values.Add(new NamedValue() { Value = (uint) i, Name = texts[i] });
        result.Group = group;
        result.Font = body.Create(seriesContext, copyValueContent);
      }
      else
      {
        // Unlinked text drops any group carried over from the stored model.
        result.Group = null;
        result.Font = body.Create(seriesContext, copyValueContent);
      }
      return result;
    }

    /// <summary>
    /// Every paragraph gets the same separator.
    /// </summary>
    internal void SetSeriesName(string nfc)
    {
      foreach (TextParagraph paragraph in body)
        paragraph.Separator = nfc;
    }

    /// <summary>
    /// Only the first TxLink field found, scanning paragraphs and then runs in order, gets the new
    /// address. Any later ones are left unchanged.
    /// </summary>
    internal void SetLinkText(string formula)
    {
      foreach (TextParagraph paragraph in body)
      {
        foreach (TextRange run in paragraph)
        {
          var field = run as TextField2;
          if (field != null && field.LinkType == LinkType.TxLink)
          {
            field.SetAddress(formula, false);
            return;
          }
        }
      }
    }

    /// <summary>
    /// Links the first TxLink field to the range and makes it show only the range's first cell.
    /// </summary>
    internal void SetLinkRange(CellReference range)
    {
      foreach (TextParagraph paragraph in body)
      {
        foreach (TextRange run in paragraph)
        {
          var field = run as TextField2;
          if (field != null && field.LinkType == LinkType.TxLink)
          {
            field.Hyperlink.UseFirstCellOnly = true;
            field.Hyperlink.CellRangeRef = new CellReference?(range);
            return;
          }
        }
      }
    }
  }
}
