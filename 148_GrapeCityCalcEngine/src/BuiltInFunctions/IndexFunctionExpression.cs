/*
 * Implements INDEX, which picks a cell, a whole row, a whole column or one area of a multi-area
 * reference from its first argument, using 1-based row, column and area numbers.
 * EvaluateAsMultiCells reads the argument values from the context at consecutive indexes and
 * copies the array or reference into result. It then passes the numbers to GetIndex, which
 * validates them and narrows result in place through GetIndexFromReference for ranges or
 * GetIndexFromValueArray for arrays. Errors collect in context.Error and are checked once before
 * indexing.
 */
#nullable enable

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
  internal sealed class IndexFunctionExpression : MultiArgumentsFunctionExpression
  {
    public IndexFunctionExpression( Function function, Expression[] args )
      : base( function, args )
    {
    }

    /// <summary>
    /// Only the first argument must stay a whole range or array; the row, column and area numbers
    /// may be reduced to single cells.
    /// </summary>
    internal override bool IsSingleCellAllowable( EvaluationContext context, int expressionIndex, int firstArgResultIndex )
    {
      return expressionIndex != 0;
    }

    internal override bool IsAlwaysEvaluatedAsArrayFormula( int expressionIndex )
    {
      return expressionIndex == 0;
    }

    /// <summary>
    /// The first argument is never wrapped or implicitly intersected, so the whole range reaches
    /// GetIndex; the other arguments follow the base rules.
    /// </summary>
    internal override bool ShouldWrapBySingleFunction( int expressionIndex )
    {
      if ( expressionIndex == 0 )
      {
        return false;
      }
      return base.ShouldWrapBySingleFunction( expressionIndex );
    }

    internal override bool IsAppliedImplicitIntersection( int expressionIndex )
    {
      if ( expressionIndex == 0 )
      {
        return false;
      }
      return base.IsAppliedImplicitIntersection( expressionIndex );
    }

    /// <summary>
    /// The whole INDEX call is wrapped rather than its arguments, so intersection applies to the
    /// reference or array that INDEX returns.
    /// </summary>
    internal override Expression AddImplicitIntersectionOperator()
    {
      return new ImplicitIntersectionOperatorExpression( this );
    }

    /// <summary>
    /// Per-cell reevaluation is needed when any row, column or area argument is not a constant. The
    /// first argument is skipped. For example INDEX(A1:C3,B1,2) returns true and INDEX(A1:C3,2,2)
    /// returns false.
    /// </summary>
    internal override bool ShouldReevaluateInSingleCell( EvaluationContext context )
    {
      var args = _arguments;
      for ( int i = 1, count = ExpressionCount; i < count; ++i )
      {
        if ( ( args[ i ]._exprFlags & ExpressionFlags.Constant ) == 0 )
          return true;
      }
      return false;
    }

    /// <summary>
    /// Assumes at least two arguments. A row or column number that is a constant zero makes INDEX
    /// return a whole column or row, so the array argument's own guessed type is returned;
    /// otherwise a single element of unknown type may come back.
    /// </summary>
    internal override ExpressionFlags GuessReturnTypeCore()
    {
      var secondArg = _arguments[ 1 ];

      if ( !IsNonZeroIndexArgument( secondArg ) )
        return _arguments[ 0 ].GuessReturnType();

      if ( ExpressionCount < 3 )
        return ExpressionFlags.Variant; // in this case could return result as-is


      var thirdArg = _arguments[ 2 ];

      if ( !IsNonZeroIndexArgument( thirdArg ) )
        return _arguments[ 0 ].GuessReturnType();

      return ExpressionFlags.Variant; // in this case could return result as-is
    }

    /// <summary>
    /// Returns false only when the argument is an integer or double constant equal to zero, or when
    /// its guessed type is outside the listed cases. Types whose value is known only at evaluation,
    /// and numbers that are not integer or double constants, count as non-zero.
    /// </summary>
    private static bool IsNonZeroIndexArgument( Expression arg )
    {
      var argType = arg.GuessReturnType();

      switch ( argType )
      {
        case ExpressionFlags.Variant:
        case ExpressionFlags.CellReference:
        case ExpressionFlags.Error:
        case ExpressionFlags.Empty:
        case ExpressionFlags.Text:
        case ExpressionFlags.Date:
        case ExpressionFlags.Time:
          return true;

        case ExpressionFlags.Number:
          switch ( arg._exprType )
          {
            case ExpressionTypes.Integer:
              return ( (ConstantExpression<int>)arg ).ConstantValue != 0;

            case ExpressionTypes.Double:
              return ( (ConstantExpression<double>)arg ).ConstantValue != 0;

            default:
              return true;
          }

        default:
          return false;
      }
    }

    /// <summary>
    /// Cells of a direct reference in the first argument are only located, not read for their
    /// values. They are marked ReferenceOnly unless already flagged to affect dependencies or as
    /// the anchor cell. Cells that feed the row, column or area numbers change the result, so they
    /// are marked AffectToDependencies.
    /// </summary>
    private protected override void ProcessArgumentPrecedents( EvaluationContext context, int argIndex, Value argumentResult, int fromIndex, int toIndexExclusive )
    {
      // An empty precedent span returns here, which the do-while loop below relies on, since that
      // loop always processes at least one node.
      if ( fromIndex == toIndexExclusive )
        return;

      if ( argIndex == 0 ) // array
      {
        if ( argumentResult.IsDirectReferenceType() )
        {
          var nodes = context.PrecedentNodes;
          do
          {
            if ( ( nodes[ fromIndex ].Flags & ( PrecedentFlags.AffectToDependencies | PrecedentFlags.AnchorCell ) ) == 0 )
              nodes[ fromIndex ].Flags |= PrecedentFlags.ReferenceOnly;
          }
          while ( ++fromIndex != toIndexExclusive );
        }
      }
      else // row#, column#
      {
        context.MarkPrecedents( fromIndex, toIndexExclusive, PrecedentFlags.AffectToDependencies );
      }
    }

    /// <summary>
    /// Evaluates into a temporary Value taken from the context, assigns it to the cell result, and
    /// only then releases the temporary so its contents are copied first.
    /// </summary>
    protected override void EvaluateAsMultiCellsCore( EvaluationContext context, int startIndex, ref CellValue result, bool rebuild )
    {
      var tempResult = context.AllocValue();
      this.EvaluateAsMultiCells( context, startIndex, tempResult, rebuild );
      tempResult.AssignValue( context, ref result, true, true );
      context.DeallocValue();
    }

    protected override void EvaluateAsMultiCells( EvaluationContext context, int startIndex, Value result, bool rebuild )
    {
      var argResult = context.GetValue( startIndex );
      switch ( argResult._valueType )
      {
        // An error in the first argument is passed through unchanged, while an empty value or a 3D
        // reference gives #VALUE!.
        case ValueType.Error:
          context.Error = argResult._error;
          return;

        case ValueType.Empty:
        case ValueType.Reference3D:
          context.Error = CalcError.Value;
          return;
      }

      argResult.CopyTo( result, false );

      argResult = context.GetValue( startIndex + 1 );

      // Failures in GetNumber or CastToInt are recorded in context.Error, which is checked once
      // after all the numbers are read.
      var rowIndex = context.CastToInt( argResult.GetNumber( context, true ) );

      int columnIndex, area;
      var columnExist = false;
      if ( _arguments.Length >= 3 )
      {
        argResult = context.GetValue( startIndex + 2 );
        columnIndex = context.CastToInt( argResult.GetNumber( context, true ) );
        columnExist = true;

        if ( _arguments.Length == 4 )
        {
          argResult = context.GetValue( startIndex + 3 );
          area = context.CastToInt( argResult.GetNumber( context, true ) );
        }
        else
        {
          area = 1;
        }
      }
      else
      {
        // With only two arguments the column number is 0 and columnExist stays false; GetIndex
        // uses this to treat a single-row range's row number as a column number.
        area = 1;
        columnIndex = 0;
      }

      if ( context.Error == CalcError.None )
      {
        this.GetIndex( context, result, rowIndex, columnIndex, area, columnExist, rebuild );
      }
    }

    private void GetIndex( EvaluationContext context, Value result, int rowIndex, int columnIndex, int area, bool columnExist, bool rebuild )
    {
      int rowCount;
      int columnCount;
      bool isReference;

      // Area numbers start at 1, so INDEX(A1:B2,1,1,0) gives #VALUE!.
      if ( area < 1 )
      {
        context.Error = CalcError.Value;
        return;
      }

      switch ( result._valueType )
      {
        default:
          break;

        // A single value can only be indexed by 0 or 1, so INDEX(5,1,1) leaves 5. Larger numbers
        // give #REF!, and negative ones give #VALUE!.
        case ValueType.Literal:
        case ValueType.Error:
          if ( area > 1 || columnIndex > 1 || rowIndex > 1 )
          {
            context.Error = CalcError.Reference;
            return;
          }
          if ( rowIndex < 0 || columnIndex < 0 )
            context.Error = CalcError.Value;
          return;

        // Area n selects the n-th reference and keeps the reference source; for example area 2 of
        // (A1:B2,D1:E2) narrows result to D1:E2 before the row and column are applied.
        case ValueType.MultiReference:
          if ( area >= 1 && area <= result._rangeRefCount )
          {
            var rs = result.ReferenceSource;
            var r = result.GetAccessibleMultiReference( context, area - 1 );
            result.SetReference( r, rs );
          }
          else
          {
            context.Error = CalcError.Reference;
            return;
          }
          break;

        case ValueType.Reference:
        case ValueType.AdjustableReference:
          // A single range holds only area 1, so any other area number gives #REF!.
          if ( area != 1 )
          {
            context.Error = CalcError.Reference;
            return;
          }
          break;
      }

      rowCount = result.GetRowCount( context, false );
      columnCount = result.GetColumnCount( context );
      // For a single-row range with no column argument the number counts along the row:
      // INDEX(A1:E1,3) becomes row 1, column 3, which is C1.
      if ( rowCount == 1 && !columnExist )
      {
        columnIndex = rowIndex;
        rowIndex = 1;
      }

      if ( rowIndex < 0 || columnIndex < 0 )
      {
        context.Error = CalcError.Value;
        return;
      }

      isReference = result._valueType == ValueType.Reference || result._valueType == ValueType.AdjustableReference;

      // Numbers past the range's size give #REF!, and so does a 2D reference with no column
      // argument, such as INDEX(A1:C3,2). A single-column reference passes, so INDEX(A1:A5,3)
      // picks row 3 with column 0, which is A3. Row and column both 0 leave the whole range or
      // array.
      if ( rowCount < rowIndex || columnCount < columnIndex ||
          ( isReference && !columnExist && columnCount > 1 && rowCount > 1 ) )
      {
        context.Error = CalcError.Reference;
      }
      else if ( rowIndex == 0 && columnIndex == 0 )
      {
        // do nothing
      }
      else
      {
        if ( columnIndex == -1 )
        {
          columnIndex = rowIndex;
          rowIndex = 1;
        }

        if ( isReference )
        {
          this.GetIndexFromReference( context, result, rowIndex, columnIndex );
          // When rebuilding, the narrowed reference, not the whole first argument, is appended as
          // a precedent.
          if ( rebuild )
            context.AppendPrecedent( result );
        }
        else
        {
          GetIndexFromValueArray( context, result, rowIndex, columnIndex );
        }
      }
    }

    /// <summary>
    /// Row 0 takes the whole column columnIndex, and column 0 takes the whole row rowIndex, each
    /// converted to a 0-based position. Otherwise 0-based offsets are stored on the context for
    /// ReadValueFromNonPrimitive, so row 2, column 3 reads offsets 1 and 2.
    /// </summary>
    private void GetIndexFromValueArray( EvaluationContext context, Value result, int rowIndex, int columnIndex )
    {
      if ( rowIndex == 0 )
      {
        result.SetValue( result.GetValuesArray().GetColumnData( columnIndex - 1 ) );
      }
      else if ( columnIndex == 0 )
      {
        result.SetValue( result.GetValuesArray().GetRowData( rowIndex - 1 ) );
      }
      else
      {
        context._arrayRowOffset = rowIndex - 1;
        context._arrayColumnOffset = columnIndex - 1;
        result.ReadValueFromNonPrimitive( context, false );
      }
    }

    /// <summary>
    /// The new range keeps the original's top-left and bottom-right relations and its reference
    /// source. With r = B2:D5, row 0 and column 2 give C2:C5, row 3 and column 0 give B4:D4, and
    /// row 2 and column 3 give D3.
    /// </summary>
    private void GetIndexFromReference( EvaluationContext context, Value result, int rowIndex, int columnIndex )
    {
      var r = result.GetAccessibleReference( context );
      var rs = result.ReferenceSource;

      int index;
      if ( rowIndex == 0 )
      {
        index = r.Column + columnIndex - 1;
        var r2 = new RangeReference( r.Row, index, r._topLeft._relation, r.Row2, index, r._bottomRight._relation );
        result.SetReference( r2, rs );
      }
      else if ( columnIndex == 0 )
      {
        index = r.Row + rowIndex - 1;
        var r2 = new RangeReference( index, r.Column, r._topLeft._relation, index, r.Column2, r._bottomRight._relation );
        result.SetReference( r2, rs );
      }
      else
      {
        var row = r.Row + rowIndex - 1;
        var col = r.Column + columnIndex - 1;
        var r2 = new RangeReference( row, col, r._topLeft._relation, row, col, r._bottomRight._relation );
        result.SetReference( r2, rs );
      }
    }
  }
}
