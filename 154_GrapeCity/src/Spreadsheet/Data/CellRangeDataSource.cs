/*
 * Base for data sources whose cells come from a reference, name or formula that the calculation
 * engine evaluates as an ExternalVariable. TryAttach registers the formula in the workbook's
 * names, or keeps only its text in _refersTo when there is no worksheet. AcceptExpression limits
 * which expression shapes are allowed. After calculation, OnCalculated has the subclass collect
 * typed values in the source's evaluation context, caches them and passes them to the owner.
 * Dirtying drops the cache and tells the owner too. Values forces evaluation, and Reference turns
 * the evaluated range back into a worksheet reference.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using System;

#nullable disable
namespace GrapeCity.Spreadsheet.Data
{
  /// <summary>
  /// Defines a common base class of data source for ranges defined by name/formula/expression.
  /// </summary>
  /// <typeparam name="T">The data type in data range.</typeparam>
  public abstract class CellRangeDataSource<T> : ExternalVariable, IExpressionRangeContainer
  {
    /// <summary>
    /// Receives calculated, dirtied and deleted notifications; while it is null, OnDirtying returns
    /// false.
    /// </summary>
    private protected ICellRangeDataSourceOwner<T> _owner2;
    private protected T _emptyValue;
    /// <summary>
    /// Cached result: null before calculation, after dirtying, or when a numeric-only source
    /// evaluates to something other than a cell or range.
    /// </summary>
    private T[] _values;

    internal CellRangeDataSource()
    {
    }

    Worksheet IExpressionRangeContainer.GetWorksheet() => this._owner2?.GetWorksheet();

    internal sealed override bool IsCellDependent => true;

    internal void SetOwner(ICellRangeDataSourceOwner<T> owner) => this._owner2 = owner;

    internal bool IsDefinedNameDataSource()
    {
      return this._expression != null && this._expression._exprType == ExpressionTypes.NameExpression;
    }

    /// <summary>
    /// Returns whether a cache existed before clearing it.
    /// </summary>
    private protected virtual bool TryClearValues()
    {
      bool flag = this._values != null;
      this._values = (T[]) null;
      return flag;
    }

    private protected sealed override bool AllowsReferenceReorder => true;

    private protected virtual bool AllowMultiRanges => false;

    private protected virtual bool AcceptVectorOnly => false;

    /// <summary>
    /// Accepts only references, names, parenthesized forms, #N/A-style constants and
    /// sheet-qualified references, and accepts function calls only when multiple ranges are
    /// allowed.
    /// </summary>
    internal override bool AcceptExpression(Expression expression, int row, int column)
    {
      // Parentheses are unwrapped in a loop: that case leaves the switch and the loop continues
      // with the inner expression.
      while (true)
      {
        switch (expression._exprType)
        {
          // A function call, such as a union of ranges, is accepted only when multiple ranges are
          // allowed and every argument passes this same check recursively.
          case ExpressionTypes.FunctionCall:
            if (!this.AllowMultiRanges)
              return false;
            int num = expression.ExpressionCount;
            for (int index = 0; index < num; ++index)
            {
              if (!this.AcceptExpression(expression.GetExpression(index), row, column))
                return false;
            }
            return true;
          case ExpressionTypes.ConstantError:
            return ((ErrorExpression) expression).ConstantValue == CalcError.InvalidData;
          case ExpressionTypes.CellReference:
          case ExpressionTypes.RangeReference:
            return true;
          case ExpressionTypes.NameExpression:
            return ((long) expression._exprFlags & 32768L) == 0L;
          case ExpressionTypes.Parentheses:
            break;
          // A sheet-qualified form needs a reference source on the left; the right side is checked
          // much like a bare expression.
          case ExpressionTypes.SourceOperator:
            SourceOperatorExpression sourceOperatorExpression = (SourceOperatorExpression) expression;
            if (sourceOperatorExpression._leftExpr._exprType != ExpressionTypes.ReferenceSource)
              return false;
            switch (sourceOperatorExpression._rightExpr._exprType)
            {
              case ExpressionTypes.ConstantError:
                return ((ErrorExpression) sourceOperatorExpression._rightExpr).ConstantValue == CalcError.InvalidData;
              case ExpressionTypes.CellReference:
                return true;
              case ExpressionTypes.RangeReference:
                // For vector-only sources, the range is resolved against the given row and column.
                // A1:A10 or A1:J1 passes, while A1:B10 is rejected.
                if (this.AcceptVectorOnly)
                {
                  RangeReference constantValue = ((RangeReferenceExpression) sourceOperatorExpression._rightExpr).ConstantValue;
                  constantValue.ApplyContext(row, column);
                  if (!constantValue.IsSingleColumn && !constantValue.IsSingleRow)
                    return false;
                }
                return true;
              case ExpressionTypes.NameExpression:
                return ((long) expression._exprFlags & 32768L) == 0L;
              default:
                return false;
            }
          case ExpressionTypes.StructuredReferenceExpression:
            // The base class rejects structured references; subclasses override the hook below to
            // allow them.
            return this.AcceptStructuredReferenceExpression((StructuredReferenceExpression) expression);
          default:
            return false;
        }
        expression = ((ParenthesesExpression) expression)._expr;
      }
    }

    private protected virtual bool AcceptStructuredReferenceExpression(
      StructuredReferenceExpression expression)
    {
      return false;
    }

    /// <summary>
    /// Copies the relative or absolute flags from this source's own reference onto rangeRef, going
    /// through a sheet-qualified wrapper; any other expression leaves rangeRef unchanged.
    /// </summary>
    internal void UpdateRelations(ref RangeReference rangeRef)
    {
      // A single cell copies one relation to both corners. A range copies each corner separately,
      // and a sheet-qualified wrapper is looked through.
      Expression expression = this._expression;
      while (true)
      {
        switch (expression._exprType)
        {
          case ExpressionTypes.CellReference:
            GrapeCity.CalcEngine.CellReference constantValue1 = ((CellReferenceExpression) expression).ConstantValue;
            rangeRef._topLeft._relation = rangeRef._bottomRight._relation = constantValue1._relation;
            return;
          case ExpressionTypes.RangeReference:
            RangeReference constantValue = ((RangeReferenceExpression) expression).ConstantValue;
            rangeRef._topLeft._relation = constantValue._topLeft._relation;
            rangeRef._bottomRight._relation = constantValue._bottomRight._relation;
            return;
          case ExpressionTypes.SourceOperator:
            SourceOperatorExpression sourceOperatorExpression = (SourceOperatorExpression) expression;
            if (sourceOperatorExpression._leftExpr._exprType != ExpressionTypes.ReferenceSource)
              return;
            expression = sourceOperatorExpression._rightExpr;
            break;
          default:
            return;
        }
      }
    }

    /// <summary>
    /// A null source means the context worksheet. An external worksheet maps to its associated
    /// worksheet, and any other source yields null.
    /// </summary>
    private Worksheet GetWorksheet(IReferenceSource refSource)
    {
      if (refSource == null)
        return (Worksheet) this.ContextWorksheet;
      if (refSource is Worksheet worksheet)
        return worksheet;
      return refSource is ExternalWorksheet externalWorksheet ? externalWorksheet._associatedWorksheet : (Worksheet) null;
    }

    /// <summary>
    /// Gets the <see cref="P:GrapeCity.Spreadsheet.Data.CellRangeDataSource`1.Reference" /> of the data source.
    /// </summary>
    /// <value>
    /// The <see cref="P:GrapeCity.Spreadsheet.Data.CellRangeDataSource`1.Reference" /> of the data source.
    /// </value>
    public WorksheetReference Reference => this.GetReference(false);

    /// <summary>
    /// Works only if the bound worksheet is alive, or if there is no worksheet but a workbook
    /// exists. While importing, the reference is read from the expression without evaluating.
    /// Otherwise the evaluated cell or range is clipped by RefineAccessibleRangeReference. A
    /// multi-range yields its first area only when returnFirstOfMultiRange is true, and every other
    /// case returns Empty.
    /// </summary>
    internal WorksheetReference GetReference(bool returnFirstOfMultiRange)
    {
      if (this._worksheet != null && !this._worksheet.IsDisposed || this._worksheet == null && this._workbook != null)
      {
        if (this._expression != null)
        {
          if (this._workbook is Workbook workbook && workbook.IsImporting)
          {
            WorksheetReference source = new WorksheetReference();
            WorksheetReference.TryGetSourceReference(this._expression, ref source, (Worksheet) this._worksheet ?? (Worksheet) this.ContextWorksheet, true);
            return source;
          }
          IValue expressionValue = this.Value;
          IReferenceSource referenceSource;
          Worksheet worksheet;
          switch (expressionValue.ValueType)
          {
            case GrapeCity.CalcEngine.ValueType.CellValue:
            case GrapeCity.CalcEngine.ValueType.RangeValue:
              referenceSource = expressionValue.GetReferenceSource((IEvaluationContext) null);
              worksheet = this.GetWorksheet(referenceSource);
              if (worksheet != null)
              {
                Reference reference = (Reference) expressionValue.GetReference((IEvaluationContext) null, 0);
                worksheet.RefineAccessibleRangeReference(ref reference);
                return new WorksheetReference(worksheet, reference);
              }
              break;
            case GrapeCity.CalcEngine.ValueType.MultiRange:
              if (returnFirstOfMultiRange)
              {
                referenceSource = expressionValue.GetReferenceSource((IEvaluationContext) null, 0);
                worksheet = this.GetWorksheet(referenceSource);
                if (worksheet != null)
                {
                  Reference reference = (Reference) expressionValue.GetReference((IEvaluationContext) null, 0);
                  worksheet.RefineAccessibleRangeReference(ref reference);
                  return new WorksheetReference(worksheet, reference);
                }
              }
              break;
          }
        }
        else if (!string.IsNullOrEmpty(this._refersTo) && (Worksheet) this.ContextWorksheet is Worksheet contextWorksheet)
          return UIHelper.ParseReference(contextWorksheet, 0, 0, this._refersTo, true);
      }
      return WorksheetReference.Empty;
    }

    /// <summary>
    /// Gets the values of the cells in the <see cref="P:GrapeCity.Spreadsheet.Data.CellRangeDataSource`1.Reference" />.
    /// </summary>
    /// <value>
    /// The values of the cells in the <see cref="P:GrapeCity.Spreadsheet.Data.CellRangeDataSource`1.Reference" />.
    /// </value>
    public T[] Values
    {
      get
      {
        // Evaluates if needed, then returns the cache, which may be null.
        this.EnsureEvaluated();
        return this._values;
      }
    }

    private protected virtual DisplayBlanksAs DisplayBlanksAs => DisplayBlanksAs.NotPlotted;

    private protected virtual bool DisplayHidden => false;

    internal override PrecedentFlags GetPrecedentFlags()
    {
      PrecedentFlags precedentFlags = base.GetPrecedentFlags();
      // When hidden cells are not displayed, structural changes stop making referrers dependent,
      // and column width changes force recalculation.
      return !this.DisplayHidden ? precedentFlags | PrecedentFlags.ReferringIsNotDependentWhenStructuralChanged | PrecedentFlags.RecalculateOnColumnWidthChange : precedentFlags;
    }

    internal virtual T EmptyValue => this._emptyValue;

    private protected virtual bool IsEmptyValue(T value) => object.Equals((object) this._emptyValue, (object) value);

    internal static TDataSource Create<TDataSource>(
      Worksheet worksheet,
      string formula,
      bool isA1Reference,
      ICellRangeDataSourceOwner<T> owner)
      where TDataSource : CellRangeDataSource<T>, new()
    {
      TDataSource dataSource = new TDataSource();
      dataSource._owner2 = owner;
      // Returns null when attaching fails, so callers must check the result.
      return !dataSource.TryAttach(worksheet, formula, isA1Reference) ? default (TDataSource) : dataSource;
    }

    private protected bool TryAttach(Worksheet worksheet, string formula, bool isA1Reference)
    {
      // With a worksheet, the formula is registered as an unnamed external variable at row 0,
      // column 0. Without one, only the text is kept in _refersTo.
      if (worksheet != null)
      {
        Names names = worksheet._workbook._names;
        return names.AddExternalVariable(worksheet, 0, 0, (string) null, (ExternalVariable) this, formula, isA1Reference, (Expression) null, false);
      }
      this._refersTo = formula;
      return true;
    }

    private protected virtual bool RestrictsToNumeric => false;

    private protected sealed override void OnCalculated(GrapeCity.CalcEngine.Value value)
    {
      // Numeric-only sources accept just cell or range results; anything else clears the cache and
      // passes null to the owner.
      if (this.RestrictsToNumeric)
      {
        GrapeCity.CalcEngine.ValueType valueType = ((PrimitiveValue) value)._valueType;
        if (valueType != GrapeCity.CalcEngine.ValueType.CellValue && valueType != GrapeCity.CalcEngine.ValueType.RangeValue)
        {
          this._values = (T[]) null;
          this._owner2?.OnCalculated(this._values);
          return;
        }
      }
      T emptyValue = this.EmptyValue;
      bool ignoreHidden = !this.DisplayHidden;
      // Values are collected inside the source's own worksheet, row and column context, which is
      // exited afterward.
      EvaluationContext evaluationContext = this._workbook._workbookSet._calcEngine._evaluationContext;
      evaluationContext.EnterContext(this.ConcreteContextWorksheet, this.Row, this.Column, true);
      this._values = this.OnCollectValues(evaluationContext, value, emptyValue, ignoreHidden);
      evaluationContext.ExitContext(true);
      this._owner2?.OnCalculated(this._values);
    }

    private protected abstract T[] OnCollectValues(
      EvaluationContext context,
      GrapeCity.CalcEngine.Value value,
      T emptyValue,
      bool ignoreHidden);

    /// <inheritdoc />
    protected override bool OnDirtying() => this._owner2 != null;

    /// <inheritdoc />
    protected internal override void OnDirtied()
    {
      // The cache is cleared before the owner is told, so an owner that reads Values gets a fresh
      // evaluation.
      this.ResetCache();
      this._owner2?.OnDirtied();
    }

    private protected virtual void ResetCache() => this._values = (T[]) null;

    internal override void DeleteCore2(bool notifyUI) => this._owner2?.OnDeleted(notifyUI);

    /// <summary>
    /// Clone writes into the instance returned here, so any subclass that is cloned must return a
    /// new instance.
    /// </summary>
    private protected virtual CellRangeDataSource<T> CreateInstance() => (CellRangeDataSource<T>) null;

    internal virtual CellRangeDataSource<T> Clone(bool cloneFormula)
    {
      CellRangeDataSource<T> instance = this.CreateInstance();
      // An attached source with cloneFormula copies the formula as text resolved to the workbook.
      // Otherwise it deep-copies the expression and attaches it through SetData. An unattached
      // source copies _refersTo.
      if (this.IsAttachedToCalcEngine())
      {
        if (cloneFormula)
        {
          instance._refersTo = this.GetRefersTo(0, 0, DefinedName.ResolveExpressionToWorkbook(this._expression, this._workbook), (Worksheet) null);
        }
        else
        {
          Expression expr = this._expression.CloneDeeply(this._workbook._formulaEngine);
          instance.SetData((Workbook) this._workbook, expr, null);
        }
      }
      else
        instance._refersTo = this._refersTo;
      return instance;
    }

    internal virtual void DumpData(CellRangeDataSource<T> other)
    {
      // Evaluates first so the copied values are current, then marks the target as already
      // calculated.
      this.EnsureEvaluated();
      other._values = this._values;
      other._emptyValue = this._emptyValue;
      other._calculateStatus = (byte) 2;
    }

    internal virtual void DetachFromCalcEngine()
    {
      // The formula text is read before Delete and kept in _refersTo, so the source can be
      // attached again later; the name is cleared.
      string refersTo = this.GetRefersTo(0, 0);
      this.Delete();
      this._refersTo = refersTo;
      this.Name = (string) null;
    }
  }
}
