/*
 * Wraps a cell reference together with a start index and a length, and Transform turns it back
 * into a plain CellReferenceExpression. The shared ReferenceError instance is built on the empty
 * internal reference with start index -1, the value IsRefExpression tests for.
 */
#nullable disable


namespace GrapeCity.CalcEngine
{
  internal sealed class CellCoverReferenceExpression : CellReferenceExpression
  {
    public static CellCoverReferenceExpression ReferenceError;
    internal int _startIndex;
    internal int _length;
    /// <summary>
    /// Set by the constructor when the column is negative and the ColumnRelative flag is clear.
    /// </summary>
    internal bool IsRowIndex;

    static CellCoverReferenceExpression()
    {
      ReferenceError = new CellCoverReferenceExpression();
    }

    private CellCoverReferenceExpression()
      : base(CellReference.EmptyInternal)
    {
      _exprType = ExpressionTypes.CellCoverReference;
      _startIndex = -1;
    }

    public CellCoverReferenceExpression(CellReference cell, int startIndex, int length)
      : base(cell)
    {
      _exprType = ExpressionTypes.CellCoverReference;
      _startIndex = startIndex;
      _length = length;
      IsRowIndex = cell._column < 0 && (cell._relation & CellRelation.ColumnRelative) == 0;
    }

    /// <summary>
    /// The plain copy drops the start index and length but keeps the whitespace and _indexData.
    /// </summary>
    public CellReferenceExpression Transform()
    {
      CellReferenceExpression expr = new CellReferenceExpression(ConstantValue);
      expr._prefixWhitespace = this._prefixWhitespace;
      expr._suffixWhitespace = this._suffixWhitespace;
      expr._indexData = this._indexData;
      return expr;
    }

    internal bool IsRefExpression()
    {
      return _startIndex == -1;
    }

    internal override Expression AddImplicitIntersectionOperator()
    {
      return this;
    }
  }
}
