/*
 * Keeps the source of a chart text, which is a worksheet cell range watched through a formula
 * link, a plain text token or a literal array, and turns it back into formula or display text.
 * SetFormula compiles a formula string and checks its root token with the overridable
 * ValidateSource. ApplyReference then routes the token to SetDataRef, SetLiteral or SetRange.
 * UpdateReference, SetReference and RebuildFormula replace the watch, unhooking the old one's
 * Changed, Resized and Reset handlers before hooking the new one, and OnFormulaChanged re-resolves
 * the range whenever the watch fires. Subclasses react through OnRangeChanged, OnDataSourceChanged
 * and OnLiteralChanged.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartFormulaText
  {
    protected ShapeBase chartSource;
    protected CellReference? range;
    /// <summary>
    /// The active watch for the current formula. It is null when no formula is linked, and every
    /// path that replaces it first removes the watch and its three handlers.
    /// </summary>
    private ITableBinding formulaLink;
    private TextToken dataRef;
    protected ArrayToken literal;
    private bool useFirstCellOnly;

    public bool UseFirstCellOnly
    {
      set => useFirstCellOnly = value;
      get => useFirstCellOnly;
    }

    public ChartFormulaText(ShapeBase parent) => chartSource = parent;

    public string Text
    {
      get => GetFormulaText();
      set
      {
        // Assigning the text that is already shown does nothing, so no watch is rebuilt.
        if (!(value != Text))
          return;
        SetFormula(value);
      }
    }

    public string FormulaText
    {
      get => this.GetFormulaText(true);
      set
      {
        if (!(value != Text))
          return;
        // Passes isValueText as true, the same flag the FormulaText getter passes when formatting.
        SetFormula(value, true);
      }
    }

    public ShapeBase Source => chartSource;

    public string DisplayText => GetDisplayText();

    internal DrawingContext Book => chartSource.OwnerSheet;

    internal CellReference? CellRangeRef
    {
      set => this.SetRange(value);
      get => range;
    }

    internal TextToken DataRef
    {
      set => this.SetDataRef(value);
      get => dataRef;
    }

    internal ArrayToken Literal
    {
      set
      {
        this.SetLiteral(value);
        literal = value;
      }
      get => literal;
    }

    private void SetRange(CellReference? value, bool deleteFormula = true)
    {
      // The range is stored and its watch rebuilt before subclasses are told, so OnRangeChanged
      // overrides already see the new range.
      UpdateReference(value, deleteFormula);
      this.OnRangeChanged(value);
    }

    protected virtual void OnRangeChanged(CellReference? value)
    {
    }

    private void SetDataRef(TextToken value)
    {
      // A text token replaces any cell range, so the range and its watch are cleared before
      // subclasses receive the token.
      UpdateReference(null);
      this.OnDataSourceChanged(value);
    }

    protected virtual void OnDataSourceChanged(TextToken value)
    {
    }

    private void SetLiteral(ArrayToken value)
    {
      // A literal array also replaces any cell range. The base OnLiteralChanged then stores the
      // array in literal.
      UpdateReference(null);
      this.OnLiteralChanged(value);
    }

    protected virtual void OnLiteralChanged(ArrayToken value) => literal = value;

    private string GetDisplayText()
    {
      var text = "";
      // Returns empty text while there is no watch, or while the watched formula still has pending
      // references. Display text therefore comes only from resolved cells.
      if (formulaLink == null || formulaLink.Spec == null || formulaLink.Spec.HasPendingRefs)
        return text;
      // With no range the result stays empty, even when a watch exists.
      if (range.HasValue)
      {
        var texts = this.GetCellTexts(range.Value);
        // Example: if A1:C1 holds "Q1", "Q2" and "Q3", the result is "Q1" when UseFirstCellOnly is
        // set and "Q1Q2Q3" otherwise, with no separator.
        if (UseFirstCellOnly)
        {
          if (texts.Count > 0)
            text += texts[0];
        }
        else
        {
          foreach (var cellText in texts)
            text += cellText;
        }
      }
      return text;
    }

    /// <summary>
    /// Reads the shown text of every cell in the range, going row by row and then column by column,
    /// so B2:C3 yields B2, C2, B3, C3. A range without a sheet name is taken as the owner sheet's.
    /// A sheet that cannot be found gives an empty list, and a null cell text becomes "".
    /// </summary>
    public System.Collections.Generic.List<string> GetCellTexts(CellReference range)
    {
      var texts = new System.Collections.Generic.List<string>();
      if (range.SheetName == null)
        range.SheetName = Book.Name;
      var sheet = Book.GetSheetDrawingContext(range);
      if (sheet != null)
      {
        for (var row = range.Row; row <= range.LastRow; row++)
        {
          for (var column = range.Column; column <= range.LastColumn; column++)
          {
            var cellText = ((IWorksheet)sheet.Loader).Range[row, column].Text;
            texts.Add(cellText != null ? cellText : "");
          }
        }
      }
      return texts;
    }

    /// <summary>
    /// Stores the new range and forgets any text token. Only when setFormula is true is the watch
    /// rebuilt from the range. With false, the old watch stays attached.
    /// </summary>
    protected void UpdateReference(CellReference? range, bool setFormula = true)
    {
      this.range = range;
      dataRef = null;
      if (!setFormula)
        return;
      formulaLink = RebuildFormula(formulaLink, range.HasValue ? new System.Collections.Generic.List<CellReference>((IEnumerable<CellReference>) new CellReference[1]
      {
        range.Value
      }) : null);
    }

    /// <summary>
    /// Installs a watch for an already formatted formula together with its resolved range, without
    /// compiling or validating it. An empty formula only removes the old watch and leaves the range
    /// field untouched.
    /// </summary>
    public void SetReference(string formula, CellReference? range)
    {
      dataRef = null;
      if (formulaLink != null)
      {
        Book.RemoveWatch(formulaLink);
        formulaLink.Changed -= new EventHandler(OnFormulaChanged);
        formulaLink.Resized -= new EventHandler(OnFormulaChanged);
        formulaLink.Reset -= new EventHandler(OnFormulaChanged);
        formulaLink = null;
      }
      if (!string.IsNullOrEmpty(formula))
      {
        this.range = range;
        var link = Book.CreateWatch(formula, 0, 0, false, false);
        link.Changed += new EventHandler(OnFormulaChanged);
        link.Resized += new EventHandler(OnFormulaChanged);
        link.Reset += new EventHandler(OnFormulaChanged);
        formulaLink = link;
      }
    }

    /// <summary>
    /// Always detaches the old watch. It builds a new one with the same three handlers only when
    /// the ranges format to non-empty text, and otherwise returns null. The caller must store the
    /// result.
    /// </summary>
    private ITableBinding RebuildFormula(ITableBinding existingFormula, System.Collections.Generic.List<CellReference> ranges)
    {
      if (existingFormula != null)
      {
        Book.RemoveWatch(existingFormula);
        existingFormula.Changed -= new System.EventHandler(OnFormulaChanged);
        existingFormula.Resized -= new System.EventHandler(OnFormulaChanged);
        existingFormula.Reset -= new System.EventHandler(OnFormulaChanged);
      }
      var formulaText = ChartTypeHelper.FormatRanges(ranges, false);
      if (!string.IsNullOrEmpty(formulaText))
      {
        var link = Book.CreateWatch(formulaText, 0, 0, false, false);
        link.Changed += new System.EventHandler(OnFormulaChanged);
        link.Resized += new System.EventHandler(OnFormulaChanged);
        link.Reset += new System.EventHandler(OnFormulaChanged);
        return link;
      }
      return (ITableBinding) null;
    }

    /// <summary>
    /// Runs on any change, resize or reset of the watched formula and re-resolves range from the
    /// formula's non-value text, so range follows the watch's current reference.
    /// </summary>
    private void OnFormulaChanged(object sender, EventArgs e) => range = ShapeBase.EvaluateFormula(Book, GetFormulaText(false));

    /// <summary>
    /// A watch takes priority over a literal. With neither, the text is empty.
    /// </summary>
    private string GetFormulaText(bool valueText = false)
    {
      if (formulaLink != null)
        return this.FormatFormula(formulaLink.Spec, valueText);
      if (literal != null)
        return this.FormatLiteral(literal.Values);
      return "";
    }

    private string FormatFormula(ITableSpec formula, bool valueText = false)
    {
      // Any exception while formatting yields empty text instead of propagating.
      try
      {
        if (formula != null)
        {
          var text = Book.GetFormulaText(formula, 0, 0, new bool?(valueText), false);
          // The formatted text has no leading equals sign. It is added here, and SetFormula strips
          // it again.
          return "=" + text;
        }
      }
      catch (Exception)
      {
      }
      return "";
    }

    /// <summary>
    /// Writes each row as a brace group of quoted cell texts, with commas between rows and between
    /// cells. For example, a 2x2 matrix a,b / c,d becomes ={"a","b"},{"c","d"}, and a null matrix
    /// gives "".
    /// </summary>
    private string FormatLiteral(CellMatrix values)
    {
      var sb = new StringBuilder();
      if (values == null)
        return "";
      sb.Append("=");
      for (var i = 0; i < values.GetDimension(0); ++i)
      {
        if (i != 0)
          sb.Append(",");
        sb.Append("{");
        for (var j = 0; j < values.GetDimension(1); ++j)
        {
          if (j != 0)
            sb.Append(",");
          sb.Append("\"" + values[i, j].TextValue + "\"");
        }
        sb.Append("}");
      }
      return sb.ToString();
    }

    internal void SetFormula(string formula, bool isValueText = false)
    {
      // Only one leading equals sign is stripped before compiling.
      if (!string.IsNullOrEmpty(formula) && formula.StartsWith("=", StringComparison.Ordinal))
        formula = formula.Substring(1);
      object parsed = null;
      try
      {
        parsed = Book.CompileFormula(formula, 0, 0, new bool?(isValueText), true);
      }
      catch (InvalidFormulaException ex)
      {
        // A compile failure is rethrown with the chart's qualified name placed in front of the
        // original message.
        throw new InvalidFormulaException("The formula on the chart \"" + Source.Extension.QualifiedName + "\" is invalid! [" + ex.Message + "]");
      }
      // A null compile result leaves the current source unchanged.
      if (parsed == null)
        return;
      var body = (FormulaBody) parsed;
      // Validation runs before any state changes, so a rejected formula leaves the old range,
      // watch and literal in place.
      this.ValidateSource(body.Parsed.Root);
      ApplyReference(body.Parsed.Root);
    }

    protected virtual void ValidateSource(FormulaToken2 token)
    {
      // The root may have arguments only if it is a parenthesis group. Any other root with
      // arguments, such as a function call, is rejected.
      if (token.Arguments.Count != 0 && !(token is ParenthesisToken))
        throw new System.ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionDrawingNoReferenceNode2);
    }

    /// <summary>
    /// Text tokens and array literals are stored as they are. A table reference resolves to a
    /// single range, a name is evaluated, and any other token is flattened into its ranges.
    /// </summary>
    private void ApplyReference(FormulaToken2 formulaRef, bool deleteFormula = true)
    {
      if (formulaRef is TextToken)
      {
        this.SetDataRef(formulaRef as TextToken);
        return;
      }
      if (formulaRef is ArrayToken)
      {
        this.SetLiteral(formulaRef as ArrayToken);
        return;
      }
      System.Collections.Generic.List<CellReference> ranges = null;
      if (formulaRef is TableReferenceToken)
      {
        var tableRef = formulaRef as TableReferenceToken;
        CellReference tableRange;
        int rowOffset, columnOffset;
        tableRange = Book.ResolveReference(tableRef.TableName, tableRef.Area, tableRef.ColumnStart, tableRef.ColumnEnd, out rowOffset, out columnOffset);
        ranges = new System.Collections.Generic.List<CellReference>((IEnumerable<CellReference>) new CellReference[1]
        {
          tableRange
        });
      }
      else if (formulaRef is NameToken)
      {
        // With calculation turned off, a name leaves ranges null and the source is unchanged. The
        // same happens when the evaluation does not yield a range list.
        if (Book.Workbook.EnableCalculation)
        {
          var nameRef = (NameToken) formulaRef;
          var evaluated = Book.Evaluate(nameRef.Name, true);
          if (evaluated is System.Collections.Generic.List<CellReference>)
            ranges = evaluated as System.Collections.Generic.List<CellReference>;
        }
      }
      else
        ranges = ChartTypeHelper.FlattenReferences(formulaRef, false);
      if (ranges == null)
        return;
      // Only the first range is kept, so a union such as (A1,B2) links to A1 alone. An empty list
      // throws ArgumentOutOfRangeException here.
      var first = ranges[0];
      this.SetRange(first);
    }
  }
}
