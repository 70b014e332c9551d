/*
 * Implements the colon range operator. While parsing, Create looks at the shapes of both operands.
 * Pairs it can work out in advance become a single range reference or a constant node holding a
 * precomputed union: two cells, two row numbers, whole rows or whole columns, or a range extended
 * by a cell. Some sheet-prefixed pairs are reread as 3D references through the engine's
 * reference-source resolution. All other pairs become a general RangeOperatorExpression. At run
 * time, EvaluateCoreInternal evaluates the left operand into the result, the right operand into a
 * pooled value, and TryCombineReferences unions the two when both point to the same source. The
 * rebuild path also records precedent-list lengths, so that precedents added by some operands can
 * be marked as not affecting data.
 */
using System.Text;
using System;

namespace GrapeCity.CalcEngine
{
  internal class RangeOperatorExpression : ReferenceOperatorExpression
  {
    #region Constructors
    /// <summary>
    /// Adds the RangeOperator flag on top of the flags the reference-operator base sets.
    /// </summary>
    internal RangeOperatorExpression(Expression leftExpr, Expression rightExpr)
      : base(leftExpr, rightExpr, ExpressionTypes.RangeOperator, ExpressionFlags.ReferenceOperators | ExpressionFlags.RangeOperator)
    { }
    protected RangeOperatorExpression(Expression leftExpr, Expression rightExpr, ExpressionTypes type, ExpressionFlags flags)
      : base(leftExpr, rightExpr, type, ExpressionFlags.Reference | flags)
    {
      // The ReferenceOperatorExpression constructor already clears this flag; it is cleared again
      // here after the flags are combined.
      _exprFlags &= ~ExpressionFlags.ImplicitIntersectionOperatorAdded;
    }
    #endregion

    #region Methods
    protected internal override string Symbol
    {
      get
      {
        return ":";
      }
    }

    public override int GetHashCode()
    {
      // Unlike the plus node, this hash mixes in the current flags and the operands' cacheable
      // hashes, so a constant or error subclass with different flags hashes differently.
      return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((int)_exprType, (int)_exprFlags),
        MathOptimizer.ComputeHash(_leftExpr.GetCachableHashCode(), _rightExpr.GetCachableHashCode()));
    }

    protected internal override Expression Clone(FormulaEngine engine)
    {
      // This is a shallow copy that always makes a plain RangeOperatorExpression sharing the same
      // operands. A constant subclass cloned this way loses its precomputed range and will
      // evaluate the operands again.
      Expression result = new RangeOperatorExpression(_leftExpr, _rightExpr);
      result._prefixWhitespace = _prefixWhitespace;
      result._suffixWhitespace = _suffixWhitespace;
      return result;
    }

    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      // The deep clone goes back through Create with the cloned operands, so folding is applied
      // again. The result may be a RangeReferenceExpression or another node type, not a
      // RangeOperatorExpression. Create's own whitespace transfer is then overwritten with this
      // node's whitespace.
      Expression result = Create(engine, _leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), false);
      result._prefixWhitespace = _prefixWhitespace;
      result._suffixWhitespace = _suffixWhitespace;
      return result;
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      // allowSpilling is ignored; operands are always evaluated with spilling allowed.
      EvaluateCoreInternal(context, result, false);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      EvaluateCoreInternal(context, result, true);
    }

    /// <summary>
    /// Both evaluation paths share this method. The left value is written straight into result, and
    /// the right value goes into a pooled value. On success, result is replaced by the combined
    /// reference. On failure, the error is left in the context.
    /// </summary>
    private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
    {
      int leftPrecedentLength, rightPrecedentLength;
      var leftExpr = _leftExpr;
      var rightExpr = _rightExpr;

      if (rebuild)
      {
        // For virtual formulas, functions and defined names, the precedent-list length is recorded
        // before the operand is rebuilt, so the precedents it adds can be marked later. Any other
        // operand gets -1, which means there is nothing to mark.
        switch (leftExpr._exprType)
        {
          case ExpressionTypes.VirtualFormula1:
          case ExpressionTypes.VirtualFormula2:
          case ExpressionTypes.Function:
          case ExpressionTypes.DefinedName:
            leftPrecedentLength = context.PrecedentNodeLength;
            leftExpr.EvaluateRebuild(context, result);
            break;
          default:
            leftExpr.EvaluateRebuild(context, result);
            leftPrecedentLength = -1;
            break;
        }
      }
      else
      {
        // Outside rebuild the lengths are set to 0 but never read for marking, since every use is
        // guarded by rebuild.
        leftPrecedentLength = 0;
        leftExpr.EvaluateCore(context, result, true);
      }

      // If the left operand fails, its precedents are marked as not affecting data. The right
      // operand is still rebuilt into result so that its precedents are recorded, and the method
      // returns with the error in place. Nothing has been allocated yet, so no DeallocValue is
      // needed here.
      if (context._calcError != 0)
      {
        if (rebuild && leftPrecedentLength >= 0)
        {
          context.MarkPrecedentsAsAffectNoData(leftPrecedentLength);
        }
        // This rebuild of the right operand also runs outside rebuild mode, whenever the left
        // operand failed.
        rightExpr.EvaluateRebuild(context, result);
        return;
      }

      // Every exit after this allocation calls DeallocValue exactly once: the sheet-mismatch
      // return, the success return, and the fall-through at the end.
      var rightResult = context.AllocValue();

      if (rebuild)
      {
        switch (rightExpr._exprType)
        {
          case ExpressionTypes.VirtualFormula1:
          case ExpressionTypes.VirtualFormula2:
          case ExpressionTypes.Function:
          case ExpressionTypes.DefinedName:
            rightPrecedentLength = context.PrecedentNodeLength;
            rightExpr.EvaluateRebuild(context, rightResult);
            break;
          default:
            rightExpr.EvaluateRebuild(context, rightResult);
            rightPrecedentLength = -1;
            break;
        }
      }
      else
      {
        rightPrecedentLength = 0;
        rightExpr.EvaluateCore(context, rightResult, true);
      }

      var resultRefSource = result.ReferenceSource as ICalcWorksheet;
      // This triggers when the left result's source is a worksheet with no associated worksheet,
      // and the right result refers to that same source object. Both then give a Reference error.
      // In rebuild mode, the precedent list is first cut back to the length recorded before the
      // left operand, or to 0 when the left recorded -1.
      if (resultRefSource != null && resultRefSource.AssociatedWorksheet == null && object.ReferenceEquals(resultRefSource, rightResult.ReferenceSource))
      {
        if (rebuild)
        {
          context.PrecedentNodeLength = Math.Max(0, leftPrecedentLength);
          context.Error = CalcError.Reference;
        }
        else
        {
          context.Error = CalcError.Reference;
        }

        context.DeallocValue();
        return;
      }

      // Combining is tried only when the right operand succeeded. If the right operand failed, its
      // error is kept when the left value is a reference; otherwise it is replaced by a Value
      // error.
      if (context._calcError == 0)
      {
        IReferenceSource referenceSource;
        RangeReference reference;
        if (TryCombineReferences(context, result, rightResult, out referenceSource, out reference))
        {
          if (rebuild)
          {
            // Only one side's precedents are marked here: the left side's if it recorded a length,
            // otherwise the right side's. The combined range is then appended as a precedent of
            // its own.
            if (leftPrecedentLength >= 0)
            {
              context.MarkPrecedentsAsAffectNoData(leftPrecedentLength);
            }
            else if (rightPrecedentLength >= 0)
            {
              context.MarkPrecedentsAsAffectNoData(rightPrecedentLength);
            }

            result.SetReference(reference, referenceSource);
            context.AppendPrecedent(result);
          }
          else
          {
            result.SetReference(reference, referenceSource);
          }

          context.DeallocValue();
          return;
        }
      }
      else
      {
        if (!result._valueType.IsReference())
        {
          context.SetErrorDirect(CalcError.Value);
        }
      }

      // Failure path: each side that recorded a precedent length has its additions marked as not
      // affecting data.
      if (rebuild)
      {
        if (leftPrecedentLength >= 0)
        {
          context.MarkPrecedentsAsAffectNoData(leftPrecedentLength);
        }

        if (rightPrecedentLength >= 0)
        {
          context.MarkPrecedentsAsAffectNoData(rightPrecedentLength);
        }
      }

      context.DeallocValue();
    }

    /// <summary>
    /// The left value must be reference-like. A number gives a Value error, and any other
    /// non-reference type gives a Reference error. A multi-reference on the left is folded into one
    /// range by union of all its parts. A null source on either side stands for the context's
    /// source, and the two sides must resolve to the same object, otherwise the result is a Value
    /// error. The right references are then unioned in. The method returns true only after both
    /// unions.
    /// </summary>
    private static bool TryCombineReferences(EvaluationContext context, Value result, Value rightResult, out IReferenceSource referenceSource, out RangeReference reference)
    {
      referenceSource = null;
      reference = default(RangeReference);
      switch (result._valueType)
      {
        case ValueType.Number:
          context.SetErrorDirect(CalcError.Value);
          return false;
        case ValueType.Reference:
        case ValueType.AdjustableReference:
          // The left being a reference is not enough: the right value must also be a reference
          // type before any union is attempted.
          if (!rightResult._valueType.IsReference())
          {
            context.SetErrorDirect(CalcError.Value);
            return false;
          }
          referenceSource = result.ReferenceSource;
          reference = result.GetReference();
          break;
        case ValueType.MultiReference:
          if (!rightResult._valueType.IsReference())
          {
            context.SetErrorDirect(CalcError.Value);
            return false;
          }
          referenceSource = result.ReferenceSource;
          reference = result.GetReference(context, 0);
          // The loop starts at 1 because reference 0 was used above to seed the union.
          for (int i = 1, count = result.ReferenceCount; i < count; i++)
          {
            reference.Union(result.GetReference(context, i));
          }
          break;
        default:
          context.Error = CalcError.Reference;
          return false;
      }

      if (referenceSource == null)
      {
        referenceSource = context._contextRefSource;
      }

      // The comparison is by object identity. Two distinct source objects for the same sheet would
      // count as a mismatch.
      if (!object.ReferenceEquals(referenceSource, rightResult.ReferenceSource ?? context._contextRefSource))
      {
        context.Error = CalcError.Value;
        return false;
      }

      // A right type with no case here adds nothing, but the method still returns true with the
      // left-side reference.
      switch (rightResult._valueType)
      {
        case ValueType.Reference:
        case ValueType.AdjustableReference:
          reference.Union(rightResult.GetReference());
          break;
        case ValueType.MultiReference:
          for (int i = 0, count = rightResult.ReferenceCount; i < count; i++)
          {
            reference.Union(rightResult.GetReference(context, i));
          }
          break;
      }

      return true;
    }

    internal sealed override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
    {
    }

    internal override int GetReferenceCount()
    {
      // Evaluation always produces one combined reference, so the count is fixed at 1.
      return 1;
    }

    /// <summary>
    /// Called with the two parsed operands. Every branch below either folds the pair into a single
    /// node or falls back to a general RangeOperatorExpression. requiredTokenLocation only controls
    /// whether a folded result gets highlight text spanning from the left token's start to the
    /// right token's end.
    /// </summary>
    public static Expression Create(FormulaEngine engine, Expression leftExpr, Expression rightExpr, bool requiredTokenLocation)
    {
      IReferenceSource referenceSource;
      CellCoverReferenceExpression cellCoverRefExpr;
      Expression result;
      switch (leftExpr._exprType)
      {
        case ExpressionTypes.CellReference:
          var celRef1 = ((CellReferenceExpression)leftExpr).ConstantValue;
          switch (rightExpr._exprType)
          {
            case ExpressionTypes.SourceOperator:
              var sourceOperatorExpr = (SourceOperatorExpression)rightExpr;
              var sourceRef = ((ReferenceSourceExpression)sourceOperatorExpr._leftExpr).ConstantValue;
              // The left cell is made absolute against the engine's context cell. If it fits
              // inside the sheet, using the source's row and column counts or 1048576 rows and
              // 16384 columns when there is no source, the pair stays a normal range. Otherwise
              // the token cannot address a cell, so its A1 text is tried as a sheet name. If that
              // name resolves, the result is rebuilt as a 3D sheet range running to the right
              // operand's sheet.
              var absCelRef2 = celRef1.ToAbsolute(engine.ContextRow, engine.ContextColumn);
              var refSource = engine.ReferenceSource;
              if (absCelRef2._column < (refSource != null ? refSource.ColumnCount : 16384)
                && absCelRef2._row < (refSource != null ? refSource.RowCount : 1048576))
              {
                result = new RangeOperatorExpression(leftExpr, rightExpr);
                break;
              }
              var absCelRef2A1 = FormulaEngine.UnparseA1Reference(absCelRef2._row, absCelRef2._column);
              referenceSource = engine.ResolveReferenceSource("", "", absCelRef2A1);
              if (referenceSource != null)
              {
                Expression expr1 = new Reference3DOperatorExpression(new ReferenceSourceExpression(referenceSource), sourceOperatorExpr._leftExpr);
                result = SourceOperatorExpression.Create(engine, ref expr1, sourceOperatorExpr._rightExpr);
                if (requiredTokenLocation) result.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
              }
              else
              {
                result = new RangeOperatorExpression(leftExpr, rightExpr);
              }
              break;
            case ExpressionTypes.CellReference:
              // Two cell references fold into one range reference. The plain constructor is used
              // while a defined name is being processed, and RangeReference.Create is used
              // otherwise.
              result = RangeReferenceExpression.Create(engine.IsProcessingDefinedName ? 
                new RangeReference(celRef1, ((CellReferenceExpression)rightExpr).ConstantValue) : 
                RangeReference.Create(celRef1, ((CellReferenceExpression)rightExpr).ConstantValue), null);
              if (requiredTokenLocation) result.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
              break;
            default:
              result = new RangeOperatorExpression(leftExpr, rightExpr);
              break;
          }
          break;

        case ExpressionTypes.Integer:
          switch (rightExpr._exprType)
          {
            case ExpressionTypes.Integer:
              // Two integers are read as row numbers. Each becomes a row offset from the context
              // row: with ContextRow 9, the token 12 gives 12 - 9 - 1 = 2. Both ends use the Row
              // relation and -1 in the column slot.
              var startColumn = ((IntegerExpression)leftExpr).ConstantValue - engine.ContextRow - 1;
              var endColumn = ((IntegerExpression)rightExpr).ConstantValue - engine.ContextRow - 1;

              result = RangeReferenceExpression.Create(new RangeReference(startColumn, -1, CellRelation.Row, endColumn, -1, CellRelation.Row), null);
              if (requiredTokenLocation) result.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
              break;
            case ExpressionTypes.CellCoverReference:
              cellCoverRefExpr = (CellCoverReferenceExpression)rightExpr;
              // Only a row-index cover reference can pair with an integer row number. The integer
              // end stays relative (Row relation), while the cover reference end is absolute.
              if (cellCoverRefExpr.IsRowIndex)
              {
                result = RangeReferenceExpression.Create(new RangeReference(((IntegerExpression)leftExpr).ConstantValue - engine.ContextRow - 1, -1, CellRelation.Row, cellCoverRefExpr.ConstantValue.Row, -1, CellRelation.Absolute), null);
                if (requiredTokenLocation) result.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
              }
              else
              {
                result = new RangeOperatorExpression(leftExpr, rightExpr);
              }
              break;
            default:
              result = new RangeOperatorExpression(leftExpr, rightExpr);
              break;
          }
          break;

        case ExpressionTypes.CellCoverReference:
          cellCoverRefExpr = (CellCoverReferenceExpression)leftExpr;
          switch (rightExpr._exprType)
          {
            case ExpressionTypes.Integer:
              if (cellCoverRefExpr.IsRowIndex)
              {
                result = RangeReferenceExpression.Create(new RangeReference(cellCoverRefExpr.ConstantValue.Row, -1, CellRelation.Absolute, ((IntegerExpression)rightExpr).ConstantValue - engine.ContextRow - 1, -1, CellRelation.Row), null);
                if (requiredTokenLocation) result.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
              }
              else
              {
                result = new RangeOperatorExpression(leftExpr, rightExpr);
              }
              break;
            case ExpressionTypes.CellCoverReference:
              var startRef = cellCoverRefExpr.ConstantValue;
              var isRowIndex = cellCoverRefExpr.IsRowIndex;
              cellCoverRefExpr = (CellCoverReferenceExpression)rightExpr;
              // Two cover references fold only if both are row indexes or both are column indexes,
              // and both ends are then absolute. A row index paired with a column index stays a
              // general range.
              if (isRowIndex == cellCoverRefExpr.IsRowIndex)
              {
                if (isRowIndex)
                {
                  result = RangeReferenceExpression.Create(new RangeReference(startRef.Row, -1, CellRelation.Absolute, cellCoverRefExpr.ConstantValue.Row, -1, CellRelation.Absolute), null);
                }
                else
                {
                  result = RangeReferenceExpression.Create(new RangeReference(-1, startRef.Column, CellRelation.Absolute, -1, cellCoverRefExpr.ConstantValue.Column, CellRelation.Absolute), null);
                }

                if (requiredTokenLocation) result.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
              }
              else
              {
                result = new RangeOperatorExpression(leftExpr, rightExpr);
              }
              break;
            default:
              result = new RangeOperatorExpression(leftExpr, rightExpr);
              break;
          }
          break;

        case ExpressionTypes.SourceOperator:
          // This fold applies only when the left sheet-prefixed operand can be optimized as a
          // constant. If the right operand is also a constant sheet-prefixed operand on a
          // different source object, the pair can never combine, so the node becomes a fixed Value
          // error instead of being evaluated.
          if (leftExpr.CanOptimizeAsConstant())
          {
            referenceSource = ((ReferenceSourceExpression)(((SourceOperatorExpression)leftExpr)._leftExpr)).ConstantValue;
            switch (rightExpr._exprType)
            {
              case ExpressionTypes.SourceOperator:
                var sourceOperatorExpr = (SourceOperatorExpression)rightExpr;
                if (!object.ReferenceEquals(referenceSource, ((ReferenceSourceExpression)(sourceOperatorExpr._leftExpr)).ConstantValue)
                    && rightExpr.CanOptimizeAsConstant())
                {
                  result = new RangeErrorOperatorExpression(leftExpr, rightExpr, CalcError.Value);
                  if (requiredTokenLocation) result.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
                  break;
                }

                result = new RangeOperatorExpression(leftExpr, rightExpr);
                break;
              default:
                result = new RangeOperatorExpression(leftExpr, rightExpr);
                break;
            }
          }
          else
          {
            result = new RangeOperatorExpression(leftExpr, rightExpr);
          }
          break;
        case ExpressionTypes.DefinedName:
          switch (rightExpr._exprType)
          {
            case ExpressionTypes.SourceOperator:
              var definedNameExpression = (DefinedNameExpression)leftExpr;
              var definedName = definedNameExpression.GetDefinedName();
              // An undefined name followed by a sheet-prefixed operand is tried as a sheet name.
              // If the engine resolves it, a 3D reference is built from that sheet to the right
              // operand's sheet, keeping the name's leading whitespace. If not, the pair falls
              // through to a general range.
              if (definedName.IsUndefinedName())
              {
                var sourceOperatorExpr = (SourceOperatorExpression)rightExpr;
                referenceSource = engine.ResolveReferenceSource("", "", definedName.Name);
                if (referenceSource != null)
                {
                  Expression expr2 = new Reference3DOperatorExpression(new ReferenceSourceExpression(referenceSource),
                      sourceOperatorExpr._leftExpr);
                  expr2._prefixWhitespace = leftExpr._prefixWhitespace;
                  result = SourceOperatorExpression.Create(engine, ref expr2, sourceOperatorExpr._rightExpr);
                  if (requiredTokenLocation) result.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
                  break;
                }
              }

              result = new RangeOperatorExpression(leftExpr, rightExpr);
              break;
            default:
              result = new RangeOperatorExpression(leftExpr, rightExpr);
              break;
          }
          break;
        case ExpressionTypes.ReferenceSource:
          // For an external worksheet on the left, the right operand's sheet name is looked up
          // inside the left sheet's workbook. An undefined source uses its raw sheet name, and a
          // defined one uses its source name.
          if ((leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0 && rightExpr._exprType == ExpressionTypes.SourceOperator)
          {
            var externalSheetExpr = (ReferenceSourceExpression)leftExpr;
            var externalSourceOperatorExpr = (SourceOperatorExpression)rightExpr;
            if (externalSheetExpr.ConstantValue is ICalcWorksheet sheet && externalSourceOperatorExpr._leftExpr is ReferenceSourceExpression sourceExpr)
            {
              var workbook = sheet.Workbook;
              IReferenceSource refSource2;
              if (sourceExpr is UndefinedReferenceSourceExpression refExpr)
              {
                refSource2 = engine.ResolveReferenceSource(null, workbook.Name, refExpr._sheetName);
              }
              else
              {
                refSource2 = engine.ResolveReferenceSource(null, workbook.Name, sourceExpr.ConstantValue.Name);
              }
              if (refSource2 != null)
              {
                Expression sheetExpr = new Reference3DOperatorExpression(leftExpr, refSource2.GetReferenceExpression(engine));
                sheetExpr._prefixWhitespace = leftExpr._prefixWhitespace;
                Expression expr = SourceOperatorExpression.Create(engine, ref sheetExpr, externalSourceOperatorExpr._rightExpr);
                // This returns early, so the whitespace moves at the end of Create are skipped.
                // Only the left operand's leading whitespace has been carried onto the 3D node.
                return expr;
              }
            }
          }

          result = new RangeOperatorExpression(leftExpr, rightExpr);
          break;
        case ExpressionTypes.RangeOperator:
          switch (rightExpr._exprType)
          {
            case ExpressionTypes.CellReference:
              var expr1 = (RangeOperatorExpression)leftExpr;
              switch (expr1._leftExpr._exprType)
              {
                case ExpressionTypes.RangeReference:
                  switch (expr1._rightExpr._exprType)
                  {
                    case ExpressionTypes.CellReference:
                      // This regroups (range : cell1) : cell2 into range : (cell1:cell2). The
                      // inner operator's leading whitespace moves to the range. The whitespace
                      // after cell1, held as the inner operator's suffix, becomes the leading
                      // whitespace of the new cell1:cell2 range.
                      leftExpr = expr1._leftExpr;
                      leftExpr._prefixWhitespace = expr1._prefixWhitespace;
                      var startRef = ((CellReferenceExpression)(expr1._rightExpr)).ConstantValue;
                      var endRef = ((CellReferenceExpression)(rightExpr)).ConstantValue;
                      rightExpr = RangeReferenceExpression.Create(new RangeReference(startRef, endRef), null);
                      rightExpr._prefixWhitespace = expr1._suffixWhitespace;
                      break;
                  }
                  break;
              }
              break;
          }
          result = new RangeOperatorExpression(leftExpr, rightExpr);
          break;

        case ExpressionTypes.RangeReference:
          var rangeRef = ((RangeReferenceExpression)leftExpr).ConstantValue;
          var rangeRel = rangeRef._topLeft._relation;
          // Folding is tried only when both corners of the left range share one relation. The
          // right side must then match that relation for a precomputed union.
          if (rangeRel == rangeRef._bottomRight._relation)
          {
            switch (rightExpr._exprType)
            {
              case ExpressionTypes.CellReference:
                var cellRef = ((CellReferenceExpression)rightExpr).ConstantValue;
                if (rangeRel == cellRef._relation)
                {
                  // The union is computed without context and stored in a constant node. The
                  // operands are kept for unparsing, but evaluation uses the stored range.
                  rangeRef.UnionContextless(ref cellRef);
                  result = new RangeConstantOperatorExpression(leftExpr, rightExpr, ref rangeRef);
                  break;
                }

                result = new RangeOperatorExpression(leftExpr, rightExpr);
                break;
              case ExpressionTypes.RangeReference:
                var rangeRef1 = ((RangeReferenceExpression)rightExpr).ConstantValue;
                // In non-A1 mode, a single-corner left range that is a whole column merges with
                // another whole-column range of the same relation into one column span. For
                // example, column 3 with columns 5 to 7 gives columns 3 to 7. Whole rows are
                // merged the same way.
                if (!engine._isA1Reference && rangeRef._topLeft.Equals(rangeRef._bottomRight))
                {
                  if (rangeRef1.IsWholeColumn)
                  {
                    if (rangeRef.IsWholeColumn && rangeRef1.Relation == rangeRef.Relation)
                    {
                      rangeRef._topLeft._column = Math.Min(rangeRef.Column, rangeRef1.Column);
                      rangeRef._bottomRight._column = Math.Max(rangeRef.Column2, rangeRef1.Column2);
                      result = RangeReferenceExpression.Create(ref rangeRef, null);
                      break;
                    }
                  }
                  else if (rangeRef1.IsWholeRow)
                  {
                    if (rangeRef.IsWholeRow && rangeRef1.Relation == rangeRef.Relation)
                    {
                      rangeRef._topLeft._row = Math.Min(rangeRef.Row, rangeRef1.Row);
                      rangeRef._bottomRight._row = Math.Max(rangeRef.Row2, rangeRef1.Row2);
                      result = RangeReferenceExpression.Create(ref rangeRef, null);
                      break;
                    }
                  }
                }

                if (rangeRel == rangeRef1._topLeft._relation && rangeRel == rangeRef1._bottomRight._relation)
                {
                  rangeRef.UnionContextless(ref rangeRef1);
                  result = new RangeConstantOperatorExpression(leftExpr, rightExpr, ref rangeRef);
                  break;
                }

                result = new RangeOperatorExpression(leftExpr, rightExpr);
                break;
              default:
                result = new RangeOperatorExpression(leftExpr, rightExpr);
                break;
            }
          }
          else
          {
            result = new RangeOperatorExpression(leftExpr, rightExpr);
          }
          break;

        default:
          result = new RangeOperatorExpression(leftExpr, rightExpr);
          break;
      }

      // The left operand's leading and the right operand's trailing whitespace move onto the
      // result and are cleared on the operands, so Unparse writes each once. When the result is a
      // folded reference, the operands are dropped and only the moved whitespace remains.
      result._prefixWhitespace = leftExpr._prefixWhitespace;
      result._suffixWhitespace = rightExpr._suffixWhitespace;
      leftExpr._prefixWhitespace = null;
      rightExpr._suffixWhitespace = null;
      return result;
    }

    protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      var prefixWhitespace = _prefixWhitespace;
      if (prefixWhitespace != null)
      {
        sb.Append(prefixWhitespace);
      }

      _leftExpr.Unparse(engine, sb);
      sb.Append(Symbol);
      var rightExpr = _rightExpr;
      // When exporting, a right operand that is not parenthesized and carries the
      // DataReferenceSource flag is unparsed with single quoting forced on. The engine's previous
      // setting is restored afterwards.
      if (engine.IsExporting
        && rightExpr._exprType != ExpressionTypes.Parentheses
        && (rightExpr._exprFlags & ExpressionFlags.DataReferenceSource) != 0)
      {
        var reqQuotedSingle = engine._requiredQuoteSingle;
        engine._requiredQuoteSingle = true;
        rightExpr.Unparse(engine, sb);
        engine._requiredQuoteSingle = reqQuotedSingle;
      }
      else
      {
        rightExpr.Unparse(engine, sb);
      }

      var suffixWhitespace = _suffixWhitespace;
      if (suffixWhitespace != null)
      {
        sb.Append(suffixWhitespace);
      }
    }

    internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
    {
      return NeedAutoIndent(this, engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
    }

    internal override Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
    {
      // When maxWidth is int.MaxValue, the base implementation is used, and the reference-operator
      // base returns this node unchanged. Otherwise the left child is always indented, while the
      // right child is indented only if it reports that it needs it.
      var root = AddIndentWhiteSapce(formulaEngine, ref autoIndentCacheStrings, 0, 0, int.MaxValue, true, true);
      if (maxWidth != int.MaxValue)
      {
        var expr = AutoIndentChildExpression(_leftExpr, formulaEngine, measureTextFunc, ref autoIndentCacheStrings,
            indentSize, level, maxWidth, formatWidthLimit);
        root.SetExpression(0, expr);
        if (_rightExpr != null && _rightExpr.NeedAutoIndent(formulaEngine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit))
        {
          var expr1 = AutoIndentChildExpression(_rightExpr, formulaEngine, measureTextFunc, ref autoIndentCacheStrings,
              indentSize, level, maxWidth, formatWidthLimit);
          root.SetExpression(1, expr1);
        }
        return root;
      }
      else
      {
        return base.AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
      }
    }
    #endregion

    #region Constant expression

    /// <summary>
    /// Built by Create when the union of two same-relation constant references is known while
    /// parsing. EvaluateCore sets the stored range directly, without evaluating either operand.
    /// </summary>
    private sealed class RangeConstantOperatorExpression : RangeOperatorExpression
    {
      private RangeReference _rangeRef;

      internal RangeConstantOperatorExpression(Expression leftExpr, Expression rightExpr, ref RangeReference rangeRef) : base(leftExpr, rightExpr)
      {
        _rangeRef = rangeRef;
      }

      internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
      {
        SetReference(context, null, _rangeRef, result);
      }

      internal override void EvaluateRebuild(EvaluationContext context, Value result)
      {
        _leftExpr.EvaluatePrecedents(context, result);
        _leftExpr.EvaluatePrecedents(context, result);
        // The stored range is copied, so adjusting it for the current context never changes
        // _rangeRef. A precedent is appended only when the adjustable reference could be set. It
        // uses the result's source, or the context source when that is null.
        var cachedRef = _rangeRef;
        if (SetAdjustableReference(context, null, ref cachedRef, result))
        {
          RangeReferenceExpression.AppendPrecedent(context, result._refSource ?? context._contextRefSource, ref cachedRef);
        }
      }

      internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
      {
        // A folded constant range is never split across lines by auto-indent.
        return false;
      }
    }
    #endregion
  }

  #region Error Expression

  /// <summary>
  /// Created by Create for two constant sheet-prefixed operands on different sources. It always
  /// evaluates to the stored error, and carries the Constant, Number and Text flags.
  /// </summary>
  internal sealed class RangeErrorOperatorExpression : RangeOperatorExpression
  {
    private CalcError _error;

    public RangeErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error) : base(leftExpr, rightExpr)
    {
      _error = error;
      AddFlags(ExpressionFlags.Constant | ExpressionFlags.Number | ExpressionFlags.Text);
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      context.Error = _error;
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      context.Error = _error;
      // Both operands are still rebuilt so that their precedents are recorded. Everything appended
      // after the recorded length is then marked as not affecting data.
      var precedentLength = context.PrecedentNodeLength;
      _leftExpr.EvaluateRebuild(context, result);
      _rightExpr.EvaluateRebuild(context, result);
      context.MarkPrecedentsAsAffectNoData(precedentLength);
    }

    internal override int GetReferenceCount()
    {
      // An error node yields no reference, so its reference count is 0.
      return 0;
    }

    public override int GetHashCode()
    {
      // The hash covers the error code, the flags and both operands' full hashes, so two error
      // nodes differing only in their error value hash differently.
      return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(((int)ExpressionTypes.RangeOperator), (int)_exprFlags),
              MathOptimizer.ComputeHash((int)_error, _leftExpr.GetHashCode(), _rightExpr.GetHashCode()));
    }

    public override bool Equals(Expression other)
    {
      if(object.ReferenceEquals(this, other))
      {
        return true;
      }
      
      // The cast below is reached only after the type and flags match. Whitespace takes part in
      // equality, compared ordinally.
      if (_exprType == other._exprType && _exprFlags == other._exprFlags)
      {
        var error = _error;
        var expr = (RangeErrorOperatorExpression)other;
        if (error == expr._error && _leftExpr.Equals(expr._leftExpr) 
          && _rightExpr.Equals(expr._rightExpr) 
          && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
          && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal))
        {
          return true;
        }
      }

      return false;
    }

    protected internal override Expression Clone(FormulaEngine engine)
    {
      Expression result = new RangeErrorOperatorExpression(_leftExpr, _rightExpr, _error);
      result._prefixWhitespace = _prefixWhitespace;
      result._suffixWhitespace = _suffixWhitespace;
      return result;
    }

    internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
    {
      // Only worksheet removal is passed to the base adjustment; every other kind of
      // reference-source move leaves this node unchanged.
      if (adjustData.Type == AdjustType.RemoveWorksheet) return base.OnReferenceSourcePositionChanged(ref adjustData);
      return this;
    }
  }

  #endregion
}
