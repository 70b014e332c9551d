/*
 * Evaluates a spreadsheet function that takes exactly two operand expressions and keeps those
 * operands in step when the sheet is edited. EvaluateCoreInternal evaluates both arguments into
 * two scratch values taken from the context. It then either computes one result through
 * EvaluateAsMultiCells, or, when an argument needs per-cell evaluation, fills a rows-by-columns
 * array by calling EvaluateAsMultiCellsCore once per element. It moves the context's array offsets
 * to each element and puts them back afterwards. Subclasses supply the computation by overriding
 * EvaluateAsMultiCellsCore. The row, column, translate, move and swap edits return the same node
 * when neither argument changes.
 */
using System;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Abstract two-operand function node; the default EvaluateAsMultiCellsCore only yields
  /// NotAvailable, so a derived class supplies the actual computation.
  /// </summary>
  internal abstract class TwoArgumentsFunctionExpression : FunctionExpression
  {
    /// <summary>
    /// Operand subtrees; the array constructor leaves one or both null when given fewer than two
    /// items, while evaluation, hashing and the edit methods read both.
    /// </summary>
    protected internal Expression FirstArgument;
    protected internal Expression SecondArgument;

    /// <summary>
    /// Array-based constructor: a null or empty array sets neither field, one item sets only
    /// FirstArgument, and items beyond the second are ignored.
    /// </summary>
    public TwoArgumentsFunctionExpression(Function function, Expression[] args)
      : base(function, GetBubbleableFlags(args))
    {
      ExpressionFlags args_bit;
      // A null array maps to -1 so it shares the empty case.
      switch (args == null ? -1 : args.Length)
      {
        case -1:
        case 0:
          args_bit = ExpressionFlags.None;
          break;

        case 1:
          args_bit = (FirstArgument = args[0])._exprFlags;
          break;

        default:
          // The arguments' flags are ANDed, so IsSingleCellFormula survives only if both carry it;
          // for example, first flagged and second not gives no flag.
          args_bit = (FirstArgument = args[0])._exprFlags & (SecondArgument = args[1])._exprFlags;
          break;
      }

      // Only the IsSingleCellFormula bit is taken from the arguments here; the other flags come
      // from GetBubbleableFlags in the base call.
      if ((args_bit & ExpressionFlags.IsSingleCellFormula) != 0)
      {
        _exprFlags |= ExpressionFlags.IsSingleCellFormula;
      }
    }

    /// <summary>
    /// Two-operand constructor; both arguments are dereferenced at once and the same AND rule
    /// decides IsSingleCellFormula.
    /// </summary>
    public TwoArgumentsFunctionExpression(Function function, Expression firstArg, Expression secondArg)
      : base(function, GetBubbleableFlags(firstArg, secondArg))
    {
      var args_bit = (FirstArgument = firstArg)._exprFlags & (SecondArgument = secondArg)._exprFlags;
      if ((args_bit & ExpressionFlags.IsSingleCellFormula) != 0)
      {
        _exprFlags |= ExpressionFlags.IsSingleCellFormula;
      }
    }

    /// <summary>
    /// Outside single-cell formula calculation, an argument that contains a reference but lacks
    /// IsSingleCellFormula forces re-evaluation; otherwise the base class decides.
    /// </summary>
    internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
    {
      if (!context._isCalculatingSingleCellFormula)
      {
        if (((FirstArgument._exprFlags & ExpressionFlags.IsSingleCellFormula) == 0 && FirstArgument.ContainsReference())
          || ((SecondArgument._exprFlags & ExpressionFlags.IsSingleCellFormula) == 0 && SecondArgument.ContainsReference()))
        {
          return true;
        }
      }

      return base.ShouldReevaluateInSingleCell(context);
    }

    /// <summary>
    /// Expects the two operands already evaluated at startIndex and startIndex + 1; it writes
    /// either a scalar result or an array built element by element.
    /// </summary>
    private void EvaluateAsSingleCells(EvaluationContext context, int startIndex, Value result)
    {
      // Initialize operand arrays and calculate the dimensions of result array
      var calcError = context.Error;

      var operand1 = context.GetValue(startIndex);
      var operand2 = context.GetValue(startIndex + 1);

      // Both dimensions start at 1, so if neither argument contributes a size the grid stays 1×1
      // and the plain path below is used.
      var rows = 1; var columns = 1;
      if (IsSingleCellAllowable(context, 0, startIndex))
      {
        FirstArgument.UpdateArrayDimensions(context, ref rows, ref columns, operand1);
      }

      if (IsSingleCellAllowable(context, 1, startIndex))
      {
        SecondArgument.UpdateArrayDimensions(context, ref rows, ref columns, operand2);
      }

      // A 1×1 grid needs no per-element loop, so the operands are passed straight to
      // EvaluateAsMultiCells.
      if (rows == 1 && columns == 1)
      {
        EvaluateAsMultiCells(context, operand1, operand2, result);
      }
      else
      {
        // Two more scratch slots hold per-element copies, so the original operands are never
        // overwritten inside the loop; the slots are freed by DeallocValue(2) at the end.
        int unitIndex = context.AllocValue(2);

        var operand1Copy = context.Values[unitIndex];
        operand1Copy.SetValue(context, (PrimitiveValue)operand1);
        operand1Copy.IsSingleCellsEvaluating = operand1.IsSingleCellsEvaluating;
        // An array operand with mode None is marked ExplicitArray for the loop's duration and
        // reset at the end.
        if (operand1._valueType == ValueType.ValuesArray)
        {
          var valuesArray = operand1.GetValuesArray();
          if (valuesArray._mode == ArrayConstants.ArrayMode.None)
          {
            valuesArray._mode = ArrayConstants.ArrayMode.ExplicitArray;
          }
        }

        var operand2Copy = context.Values[unitIndex + 1];
        operand2Copy.SetValue(context, (PrimitiveValue)operand2);
        operand2Copy.IsSingleCellsEvaluating = operand2.IsSingleCellsEvaluating;
        if (operand2._valueType == ValueType.ValuesArray)
        {
          var valuesArray = operand2.GetValuesArray();
          if (valuesArray._mode == ArrayConstants.ArrayMode.None)
          {
            valuesArray._mode = ArrayConstants.ArrayMode.ExplicitArray;
          }
        }

        // Whether each argument is re-evaluated is decided once, before the loop, not per element.
        var firstArgNeedsReevaluation = FirstArgument.ShouldReevaluateInSingleCell(context);
        var secondArgNeedsReevaluation = SecondArgument.ShouldReevaluateInSingleCell(context);

        // Calculate function values
        var resultValues = result.CreateValuesArray(rows, columns);
        var resultItems = resultValues.GetArrayItems();

        var oldArrayRowOffset = context._arrayRowOffset;
        var oldArrayColumnOffset = context._arrayColumnOffset;

        // Columns form the outer loop and rows the inner loop, while the result index is
        // row-major; for rows = 2, columns = 3, row 1, col 2 gives index 1 * 3 + 2 = 5.
        for (int col = 0; col < columns; col++)
        {
          context._arrayColumnOffset = col;
          for (int row = 0; row < rows; row++)
          {
            int index = row * columns + col;
            context._arrayRowOffset = row;

            // The argument is re-evaluated under the current offsets with the error cleared first;
            // any error it raises becomes that operand's value for this element only.
            if (firstArgNeedsReevaluation)
            {
              context.SetErrorDirect(CalcError.None);
              FirstArgument.EvaluateCore(context, operand1Copy, true);
              if ((byte)context.Error != 0)
              {
                operand1Copy.SetValue(context.Error);
              }
            }
            else if (operand1.IsNonPrimitiveValue())
            {
              // A non-primitive original is converted again into the copy for every element, after
              // this element's offsets are set.
              operand1Copy.SetValue(context, (PrimitiveValue)operand1);
            }

            if (secondArgNeedsReevaluation)
            {
              context.SetErrorDirect(CalcError.None);
              SecondArgument.EvaluateCore(context, operand2Copy, true);
              if ((byte)context.Error != 0)
              {
                operand2Copy.SetValue(context.Error);
              }
            }
            else if (operand2.IsNonPrimitiveValue())
            {
              operand2Copy.SetValue(context, (PrimitiveValue)operand2);
            }

            // The error captured on entry is restored before each element, so an argument's error
            // does not carry over; an error raised by the core becomes that element's value.
            context.SetErrorDirect(calcError);
            EvaluateAsMultiCellsCore(context, operand1Copy, operand2Copy, ref resultItems[index]);
            if ((byte)context.Error != 0)
            {
              resultItems[index].SetValue(context.Error);
            }
          }
        }

        // Undo the ExplicitArray marking, but only when the mode still holds the value set before
        // the loop.
        if (operand1._valueType == ValueType.ValuesArray)
        {
          var valuesArray = operand1.GetValuesArray();
          if (valuesArray._mode == ArrayConstants.ArrayMode.ExplicitArray)
          {
            valuesArray._mode = ArrayConstants.ArrayMode.None;
          }
        }
        operand1.IsSingleCellsEvaluating = false;

        if (operand2._valueType == ValueType.ValuesArray)
        {
          var valuesArray = operand2.GetValuesArray();
          if (valuesArray._mode == ArrayConstants.ArrayMode.ExplicitArray)
          {
            valuesArray._mode = ArrayConstants.ArrayMode.None;
          }
        }
        operand2.IsSingleCellsEvaluating = false;

        // Restore the caller's offsets so an enclosing array evaluation continues from its own
        // position.
        context._arrayRowOffset = oldArrayRowOffset;
        context._arrayColumnOffset = oldArrayColumnOffset;

        // Errors were already stored per element in the array, so none is left pending on the
        // context.
        context._calcError = CalcError.None;

        // Write function result
        result.SetValue(resultValues);

        // The copies are released before their two slots are returned to the context.
        operand1Copy.ReleaseInSingleCellsEvaluating();
        operand2Copy.ReleaseInSingleCellsEvaluating();

        // Frees only the two copy slots; the operand slots belong to EvaluateCoreInternal, which
        // frees them.
        context.DeallocValue(2);
      }
    }

    /// <summary>
    /// Per-element hook that receives already evaluated operands and writes one cell value.
    /// </summary>
    protected virtual void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
    {
      result.SetValue(CalcError.NotAvailable);
    }

    /// <summary>
    /// Scalar path: compute into a temporary CellValue, then copy it into result.
    /// </summary>
    protected virtual void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, Value result)
    {
      var cv = new CellValue();
      EvaluateAsMultiCellsCore(context, operand1, operand2, ref cv);
      result.SetValue(ref cv);
    }

    /// <summary>
    /// Normal evaluation; allowSpilling decides whether per-cell array expansion may happen.
    /// </summary>
    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      this.EvaluateCoreInternal(context, result, rebuild: false, allowSpilling: allowSpilling);
    }

    /// <summary>
    /// Rebuild evaluation always allows spilling through the default parameter, and it also records
    /// precedents on the plain path.
    /// </summary>
    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      this.EvaluateCoreInternal(context, result, rebuild: true);
    }

    /// <summary>
    /// Evaluates both arguments, turns argument errors into operand values, skips computing when a
    /// circular reference is detected outside circular calculation, then picks the per-cell or the
    /// plain path.
    /// </summary>
    private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild, bool allowSpilling = true)
    {
      var isArray = context.IsCalculatingArrayFormula;
      // Inside an array formula, single-cell mode is kept if the function itself carries
      // IsSingleCellFormula, or if either argument's value-type bits equal Array.
      var preservedSingleCell = isArray && (_function._flags & ExpressionFlags.IsSingleCellFormula) != 0;
      if (isArray && !preservedSingleCell)
      {
        if ((FirstArgument._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array
          || (SecondArgument._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array)
        {
          preservedSingleCell = true;
        }
      }

      // RequestSingleCellEvaluating is called only when single-cell mode is kept; its return value
      // is written back to _isCalculatingSingleCellFormula at the end.
      var tempIsCalculatingSingleCellFormula = preservedSingleCell && context.RequestSingleCellEvaluating();

      // -1 means that argument has no precedent to append.
      int firstPrecedentNodeLength = -1;
      int secondPrecednetNodeLength = -1;

      // The caller's error is saved and cleared so that each argument's own error can be seen,
      // then restored after both are evaluated.
      CalcError preservedError = context._calcError;
      context._calcError = CalcError.None;
      int unitIndex = context.AllocValue(2);

      var operand1 = context.GetValue(unitIndex);
      if (rebuild)
      {
        this.FirstArgument.EvaluateRebuild(context, operand1);
      }
      else
      {
        this.FirstArgument.EvaluateCore(context, operand1, true);
      }

      // The first argument's error becomes its operand value and is cleared, so the second
      // argument starts with no pending error.
      if (context._calcError != CalcError.None)
      {
        operand1.SetValue(context._calcError);
        context._calcError = CalcError.None;
      }
      else if (rebuild && operand1.IsDirectReferenceType())
      {
        // The precedent length is read right after this argument is rebuilt; it is used only if
        // the plain path is taken.
        firstPrecedentNodeLength = context.PrecedentNodeLength;
      }

      var operand2 = context.GetValue(unitIndex + 1);
      if (rebuild)
      {
        this.SecondArgument.EvaluateRebuild(context, operand2);
      }
      else
      {
        this.SecondArgument.EvaluateCore(context, operand2, true);
      }

      // The second argument's error is not cleared here because the restore of preservedError
      // right below replaces it.
      if (context._calcError != CalcError.None)
      {
        operand2.SetValue(context._calcError);
      }
      else if (rebuild && operand2.IsDirectReferenceType())
      {
        secondPrecednetNodeLength = context.PrecedentNodeLength;
      }

      context._calcError = preservedError;
      // When a circular reference is detected and circular references are not being calculated,
      // result is left unwritten.
      if (!context._circularDetected || context._isCalculatingCircularReferences)
      {
        // The compound OR still calls IsRequiredSingleCell for the second argument even when the
        // first already returned true.
        var isSingleCell = this.IsRequiredSingleCell(context, this.FirstArgument, 0, unitIndex);
        isSingleCell |= this.IsRequiredSingleCell(context, this.SecondArgument, 1, unitIndex);
        // With allowSpilling false the plain path is used even when an argument needs per-cell
        // evaluation.
        if (isSingleCell && allowSpilling)
        {
          this.EvaluateAsSingleCells(context, unitIndex, result);
        }
        else
        {
          // Precedents are appended only on the plain rebuild path, for arguments whose value was
          // a direct reference.
          if (rebuild)
          {
            if (firstPrecedentNodeLength != -1)
            {
              this.AppendPrecedent(context, 0, unitIndex, operand1, firstPrecedentNodeLength);
            }
            if (secondPrecednetNodeLength != -1)
            {
              this.AppendPrecedent(context, 1, unitIndex, operand2, secondPrecednetNodeLength);
            }
          }

          this.EvaluateAsMultiCells(context, operand1, operand2, result);
        }
      }

      // Returns the two operand slots taken at the start.
      context.DeallocValue(2);

      // The single-cell flag is written back only when this call requested single-cell evaluation.
      if (preservedSingleCell)
      {
        context._isCalculatingSingleCellFormula = tempIsCalculatingSingleCellFormula;
      }
    }

    protected internal override int ExpressionCount => 2;

    /// <summary>
    /// Index 0 replaces the first argument and any other index replaces the second; flags are
    /// rebuilt from the kept circular-reference bit, the function's flags and both arguments'
    /// bubbleable flags, and the cached hash is invalidated.
    /// </summary>
    protected internal sealed override void SetExpression(int index, Expression expression)
    {
      if (index == 0)
      {
        _exprFlags = (_exprFlags & ExpressionFlags.IsCalculatingCircularReference) | _function._flags | GetBubbleableFlags(FirstArgument = expression) | GetBubbleableFlags(SecondArgument);
      }
      else
      {
        _exprFlags = (_exprFlags & ExpressionFlags.IsCalculatingCircularReference) | _function._flags | GetBubbleableFlags(FirstArgument) | GetBubbleableFlags(SecondArgument = expression);
      }
      _cachedHashCode = false;
    }

    /// <summary>
    /// Any index other than 0 returns the second argument.
    /// </summary>
    protected internal sealed override Expression GetExpression(int index)
    {
      return index == 0 ? FirstArgument : SecondArgument;
    }

    /// <summary>
    /// Equal when the base check passes and both arguments and both whitespace strings match; the
    /// whitespace comparison is ordinal.
    /// </summary>
    public override bool Equals(Expression other)
    {
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      if (base.Equals(other))
      {
        var otherFunction = (TwoArgumentsFunctionExpression)other;
        if (otherFunction.FirstArgument.Equals(this.FirstArgument)
          && otherFunction.SecondArgument.Equals(this.SecondArgument)
          && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
          && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The hash mixes a fixed seed, the function id truncated to short, and both arguments'
    /// cachable hashes; whitespace is left out, so nodes that Equals treats as equal hash equal.
    /// </summary>
    public sealed override int GetHashCode()
    {
      var functionHash = unchecked(MathOptimizer.ComputeHash(32) + -2087936806 + 12345);
      unchecked
      {
        functionHash = MathOptimizer.ComputeHash(functionHash, (short)this._function._functionId);
      }
      functionHash = MathOptimizer.ComputeHash(functionHash, this.FirstArgument.GetCachableHashCode());
      functionHash = MathOptimizer.ComputeHash(functionHash, this.SecondArgument.GetCachableHashCode());
      return functionHash;
    }

    /// <summary>
    /// Shallow clone: the new node shares both argument instances and copies the whitespace.
    /// </summary>
    protected internal override Expression Clone(FormulaEngine engine)
    {
      var result = this.Create(engine, FirstArgument, SecondArgument);
      result._prefixWhitespace = this._prefixWhitespace;
      result._suffixWhitespace = this._suffixWhitespace;
      return result;
    }

    /// <summary>
    /// Deep clone: both arguments are cloned recursively before the new node is built.
    /// </summary>
    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      var result = this.Create(engine, FirstArgument.CloneDeeply(engine), SecondArgument.CloneDeeply(engine));
      result._prefixWhitespace = this._prefixWhitespace;
      result._suffixWhitespace = this._suffixWhitespace;
      return result;
    }

    /// <summary>
    /// An argument is visited only when its flags show a reference, dependency or spill bit; the
    /// change test compares references, and a new node is built through Create without copying
    /// whitespace.
    /// </summary>
    internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
    {
      const ExpressionFlags HasRelativeOrAbsoluteReference = ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable;
      var isChanged = false;

      var firstArg = this.FirstArgument;
      var exprFlags = this.FirstArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        firstArg = firstArg.InsertColumns(ref adjustData);
        isChanged |= firstArg != this.FirstArgument;
      }

      var secondArg = this.SecondArgument;
      exprFlags = this.SecondArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        secondArg = secondArg.InsertColumns(ref adjustData);
        isChanged |= secondArg != this.SecondArgument;
      }

      if (!isChanged)
      {
        return this;
      }

      return this.Create(adjustData.Engine, firstArg, secondArg);
    }

    /// <summary>
    /// Same pattern as InsertColumns, applied to removed columns.
    /// </summary>
    internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
    {
      const ExpressionFlags HasRelativeOrAbsoluteReference = ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable;
      var isChanged = false;

      var firstArg = this.FirstArgument;
      var exprFlags = this.FirstArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        firstArg = firstArg.RemoveColumns(ref adjustData);
        isChanged |= firstArg != this.FirstArgument;
      }

      var secondArg = this.SecondArgument;
      exprFlags = this.SecondArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        secondArg = secondArg.RemoveColumns(ref adjustData);
        isChanged |= secondArg != this.SecondArgument;
      }

      if (!isChanged)
      {
        return this;
      }

      return this.Create(adjustData.Engine, firstArg, secondArg);
    }

    /// <summary>
    /// Same pattern as InsertColumns, applied to inserted rows.
    /// </summary>
    internal override Expression InsertRows(ref AdjustExpressionData adjustData)
    {
      const ExpressionFlags HasRelativeOrAbsoluteReference = ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable;
      var isChanged = false;

      var firstArg = this.FirstArgument;
      var exprFlags = this.FirstArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        firstArg = firstArg.InsertRows(ref adjustData);
        isChanged |= firstArg != this.FirstArgument;
      }

      var secondArg = this.SecondArgument;
      exprFlags = this.SecondArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        secondArg = secondArg.InsertRows(ref adjustData);
        isChanged |= secondArg != this.SecondArgument;
      }

      if (!isChanged)
      {
        return this;
      }

      return this.Create(adjustData.Engine, firstArg, secondArg);
    }

    /// <summary>
    /// Same pattern as InsertColumns, applied to removed rows.
    /// </summary>
    internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
    {
      const ExpressionFlags HasRelativeOrAbsoluteReference = ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable;
      var isChanged = false;

      var firstArg = this.FirstArgument;
      var exprFlags = this.FirstArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        firstArg = firstArg.RemoveRows(ref adjustData);
        isChanged |= firstArg != this.FirstArgument;
      }

      var secondArg = this.SecondArgument;
      exprFlags = this.SecondArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        secondArg = secondArg.RemoveRows(ref adjustData);
        isChanged |= secondArg != this.SecondArgument;
      }

      if (!isChanged)
      {
        return this;
      }

      return this.Create(adjustData.Engine, firstArg, secondArg);
    }

    /// <summary>
    /// Default factory used by Clone and the edit methods; it asks the engine for a function node
    /// with the same function and the two given arguments.
    /// </summary>
    private protected virtual Expression Create(FormulaEngine engine, Expression firstArg, Expression secondArg)
    {
      return engine.CreateFunction(_function, new Expression[] { firstArg, secondArg }, false);
    }

    /// <summary>
    /// Like InsertColumns, except that the rebuilt node keeps this node's whitespace.
    /// </summary>
    internal override Expression Translate(ref AdjustExpressionData adjustData)
    {
      const ExpressionFlags HasRelativeOrAbsoluteReference = ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable;
      var isChanged = false;

      var firstArg = this.FirstArgument;
      var exprFlags = this.FirstArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        firstArg = firstArg.Translate(ref adjustData);
        isChanged |= firstArg != this.FirstArgument;
      }

      var secondArg = this.SecondArgument;
      exprFlags = this.SecondArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        secondArg = secondArg.Translate(ref adjustData);
        isChanged |= secondArg != this.SecondArgument;
      }

      if (isChanged)
      {
        var result = this.Create(adjustData.Engine, firstArg, secondArg);
        result._prefixWhitespace = _prefixWhitespace;
        result._suffixWhitespace = _suffixWhitespace;
        return result;
      }

      return this;
    }

    /// <summary>
    /// Builds its replacement through Duplicate rather than Create, so an override of Create is not
    /// used here; whitespace is copied.
    /// </summary>
    internal override Expression Move(ref AdjustExpressionData adjustData)
    {
      var adjusted = false;

      var firstArgument = this.FirstArgument;
      var exprFlags = this.FirstArgument._exprFlags;
      if ((exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
      {
        firstArgument = firstArgument.Move(ref adjustData);
        adjusted |= firstArgument != this.FirstArgument;
      }

      var secondArgument = this.SecondArgument;
      exprFlags = this.SecondArgument._exprFlags;
      if ((exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
      {
        secondArgument = secondArgument.Move(ref adjustData);
        adjusted |= secondArgument != this.SecondArgument;
      }

      if (adjusted)
      {
        var result = this.Duplicate(adjustData.Engine, new Expression[] { firstArgument, secondArgument });
        result._prefixWhitespace = _prefixWhitespace;
        result._suffixWhitespace = _suffixWhitespace;
        return result;
      }

      return this;
    }

    /// <summary>
    /// Same pattern as InsertColumns, applied to swaps; no whitespace is copied to the new node.
    /// </summary>
    internal override Expression Swap(ref AdjustExpressionData adjustData)
    {
      const ExpressionFlags HasRelativeOrAbsoluteReference = ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable;
      var isChanged = false;

      var firstArg = this.FirstArgument;
      var exprFlags = this.FirstArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        firstArg = firstArg.Swap(ref adjustData);
        isChanged |= firstArg != this.FirstArgument;
      }

      var secondArg = this.SecondArgument;
      exprFlags = this.SecondArgument._exprFlags;
      if ((exprFlags & HasRelativeOrAbsoluteReference) != 0)
      {
        secondArg = secondArg.Swap(ref adjustData);
        isChanged |= secondArg != this.SecondArgument;
      }

      if (!isChanged)
      {
        return this;
      }

      return this.Create(adjustData.Engine, firstArg, secondArg);
    }
  }
}
