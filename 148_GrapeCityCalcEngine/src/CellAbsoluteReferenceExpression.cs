/*
 * Models a cell reference that does not follow the formula when the formula is copied, but still
 * shifts when rows or columns are inserted into or removed from the sheet it points to. Each
 * insert and remove method first checks that the changing source is the same object as the
 * reference source. It then compares the stored row or column with the changed range and returns
 * this node, a new reference from CellReferenceExpression.Create, or the shared #REF! node.
 * Unparse writes the reference in A1 or R1C1 form after applying the engine's pending translation
 * counts.
 */
#nullable disable

using System.Text;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies a reference to a cell that never moves.
  /// </summary>
  internal sealed class CellAbsoluteReferenceExpression : CellReferenceExpression
  {
    public CellAbsoluteReferenceExpression(CellReference cell)
      : base(cell)
    {
    }


    /// <summary>
    /// The copy keeps the whitespace but not _indexData.
    /// </summary>
    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      Expression expr = new CellAbsoluteReferenceExpression(ConstantValue);
      expr._prefixWhitespace = this._prefixWhitespace;
      expr._suffixWhitespace = this._suffixWhitespace;
      return expr;
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      Expression.SetAbsoluteReference(context, ConstantValue, result);
    }

    /// <summary>
    /// When the helper reports that the reference is adjustable, the cell is recorded as a
    /// precedent under the result's own reference source or, when that is null, under the
    /// context's.
    /// </summary>
    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      if (Expression.SetAdjustableAbsoluteReference(context, ConstantValue, result))
      {
        context.AppendAdjustableAbsolutePrecedent__(result._refSource ?? context._contextRefSource, result._row, result._column);
      }
    }

    /// <summary>
    /// The hash mixes a fixed seed with the column and then the row. Whitespace is left out, so
    /// nodes that differ only in whitespace share a hash.
    /// </summary>
    public override int GetHashCode()
    {
      return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(37) + 12345, this.ConstantValue._column), this.ConstantValue._row);
    }

    internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
    {
      if (object.ReferenceEquals(adjustData.ChangingSource, adjustData.ReferenceSource))
      {
        int column = this.ConstantValue._column;
        // A column inserted at or before the referenced column pushes it right by ColumnCount.
        if (column >= adjustData.Column)
        {
          return CellReferenceExpression.Create(new CellReference(this.ConstantValue._row, column + adjustData.ColumnCount, this.ConstantValue._relation), this);
        }
      }
      return this;
    }

    /// <summary>
    /// Columns after the removed range move left by ColumnCount, columns from Column through
    /// Column2 become #REF!, and earlier columns stay. With Column 2, Column2 4 and ColumnCount 3,
    /// column 6 becomes 3, column 3 gives #REF! and column 1 is unchanged.
    /// </summary>
    internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
    {
      if (object.ReferenceEquals(adjustData.ChangingSource, adjustData.ReferenceSource))
      {
        int column = this.ConstantValue._column;
        if (column > adjustData.Column2)
        {
          return CellReferenceExpression.Create(new CellReference(this.ConstantValue._row, column - adjustData.ColumnCount, this.ConstantValue._relation), this);
        }
        if (adjustData.Column <= column)
        {
          return ErrorExpression.Get(CalcError.Reference);
        }
      }
      return this;
    }

    /// <summary>
    /// A row at or below the insertion point moves down by RowCount; rows above it, and references
    /// into another source, are left alone.
    /// </summary>
    internal override Expression InsertRows(ref AdjustExpressionData adjustData)
    {
      if (object.ReferenceEquals(adjustData.ChangingSource, adjustData.ReferenceSource))
      {
        int row = this.ConstantValue._row;
        if (row >= adjustData.Row)
        {
          return CellReferenceExpression.Create(new CellReference(row + adjustData.RowCount, this.ConstantValue._column, this.ConstantValue._relation), this);
        }
      }
      return this;
    }

    /// <summary>
    /// Applies the same rule as RemoveColumns to rows: a row past Row2 moves up by RowCount, and a
    /// row from Row through Row2 becomes #REF!.
    /// </summary>
    internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
    {
      if (object.ReferenceEquals(adjustData.ChangingSource, adjustData.ReferenceSource))
      {
        int row = this.ConstantValue._row;
        if (row > adjustData.Row2)
        {
          return CellReferenceExpression.Create(new CellReference(row - adjustData.RowCount, this.ConstantValue._column, this.ConstantValue._relation), this);
        }
        if (adjustData.Row <= row)
        {
          return ErrorExpression.Get(CalcError.Reference);
        }
      }
      return this;
    }

    /// <summary>
    /// Only a cell inside the source range moves, and only when the adjustment is a transpose. The
    /// new node is built directly and keeps this node's whitespace.
    /// </summary>
    internal override Expression Translate(ref AdjustExpressionData adjustData)
    {
      CellReference cellRef = this.ConstantValue;
      bool doTranspose = adjustData._tranpose && adjustData.IsCellInSource(cellRef._row, cellRef._column);

      if (doTranspose)
      {
        cellRef = cellRef.Transpose(ref adjustData);
        Expression expr = new CellAbsoluteReferenceExpression(cellRef);
        expr._prefixWhitespace = this._prefixWhitespace;
        expr._suffixWhitespace = this._suffixWhitespace;
        return expr;
      }
      return this;
    }

    /// <summary>
    /// A cell inside the source range moves forward by the translated offsets and a cell inside the
    /// target range moves back by them, which exchanges the two areas. The source test runs first,
    /// so a cell in both ranges is treated as source.
    /// </summary>
    internal override Expression Swap(ref AdjustExpressionData adjustData)
    {
      if (object.ReferenceEquals(adjustData.ChangingSource, adjustData.ReferenceSource))
      {
        CellReference cellRef = this.ConstantValue;

        if (adjustData.IsCellInSource(cellRef._row, cellRef._column))
        {
          cellRef.Offset(adjustData.TranslatedRows, adjustData.TranslatedColumns);
          return CellReferenceExpression.Create(cellRef, this);
        }
        else if (adjustData.IsCellInTarget(cellRef._row, cellRef._column))
        {
          cellRef.Offset(-adjustData.TranslatedRows, -adjustData.TranslatedColumns);
          return CellReferenceExpression.Create(cellRef, this);
        }
      }
      return this;
    }

    internal protected sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      string prefixWhitespace = _prefixWhitespace;
      if (prefixWhitespace != null)
        sb.Append(prefixWhitespace);
      Unparse(engine, sb, this.ConstantValue);
      prefixWhitespace = _suffixWhitespace;
      if (prefixWhitespace != null)
        sb.Append(prefixWhitespace);
    }

    /// <summary>
    /// The engine's context and absolute translation counts are summed and applied before writing;
    /// when both sums are zero the reference is written as stored. The engine's A1 setting chooses
    /// the format, otherwise R1C1 is used.
    /// </summary>
    internal static void Unparse(FormulaEngine engine, StringBuilder sb, CellReference cellRef)
    {
      int rowTransApplied = engine.ContextTranslatedRowCount + engine.AbsTranslatedRowCount;
      int colTransApplied = engine.ContextTranslatedColumnCount + engine.AbsTranslatedColumnCount;

      if (rowTransApplied != 0 || colTransApplied != 0)
      {
        cellRef = cellRef.Translate(rowTransApplied, colTransApplied);
        if (engine._isA1Reference)
          FormulaEngine.UnparseA1Reference(ref cellRef, sb);
        else
          FormulaEngine.UnparseR1C1Reference(ref cellRef, sb);
      }
      else
      {
        if (engine._isA1Reference)
          FormulaEngine.UnparseA1Reference(ref cellRef, sb);
        else
          FormulaEngine.UnparseR1C1Reference(ref cellRef, sb);
      }
    }

    internal override Expression AddImplicitIntersectionOperator()
    {
      return this;
    }
  }
}
