/*
 * Implements a horizontal table lookup on top of VertorLookupFunctionExpression, an abstract base
 * holding the shared evaluation for a key, a table, a 1-based index and an optional range_lookup.
 * Evaluation checks the table's value type and converts the index to 0-based in the indexNumber
 * field. It then searches by bisection or linearly, and GetResultFromTargetContainer works on the
 * table value that becomes the result. GetResultIndexNumber returns the stored field. When
 * precedents are collected, HLookupFunctionExpression narrows the table's last precedent node to
 * its first row and the index row.
 */
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// indexNumber is instance state, written during EvaluateAsMultiCellsCore and returned by
    /// GetResultIndexNumber. A value is therefore only meaningful after an evaluation on the same
    /// instance.
    /// </summary>
    internal abstract class VertorLookupFunctionExpression : LookupFunctionExpression
    {
        /// <summary>
        /// Zero-based index set by TryGetIndexNumber in EvaluateAsMultiCellsCore, and 0 when that
        /// call fails. For example, an index argument of 3 stores 2.
        /// </summary>
        int indexNumber;

        public VertorLookupFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        /// <summary>
        /// Argument 1, the table, is the only one that may not be reduced to a single cell. The
        /// override is sealed, so derived lookups keep this rule.
        /// </summary>
        internal sealed override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
            => expressionIndex != 1;

        /// <summary>
        /// Arguments other than the table are wrapped exactly when their own expression applies
        /// implicit intersection. The next override answers the same way.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
            => expressionIndex != 1 && Expression.IsAppliedImplicitIntersection(_arguments[expressionIndex]);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
            => expressionIndex != 1 && Expression.IsAppliedImplicitIntersection(_arguments[expressionIndex]);

        internal sealed override bool IsEnforedVector(int expressionIndex)
            => false;

        protected sealed override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var findKey = context.GetValue(startIndex);
            // When GetFindKey rejects the key, evaluation stops at once.
            if (!GetFindKey(context, findKey)) return;

            int position = -1;
            var rangeValue = context.GetValue(startIndex + 1);    // range
            // An error value is passed on, and text and 3D references give #VALUE!. Empty, logical
            // or number scalars and multi-area references give #N/A. Only the remaining,
            // reference-like or array, types go on.
            switch (rangeValue._valueType)
            {
                case ValueType.Error:
                    context.Error = rangeValue._error;
                    return;
                case ValueType.Text:
                    context.Error = CalcError.Value;
                    return;
                case ValueType.Empty:
                case ValueType.Logical:
                case ValueType.Number:
                case ValueType.MultiReference:
                    context.Error = CalcError.NotAvailable;
                    return;
                case ValueType.Reference3D:
                    context.Error = CalcError.Value;
                    return;
                default:
                    break;
            }
            var indexNumberValue = context.GetValue(startIndex + 2);  // index
            // With catchError true, a bad index sets its error on the context before returning
            // false.
            if (!TryGetIndexNumber(context, indexNumberValue, true, out indexNumber))
            {
                return;
            }

            // range_lookup defaults to 1. After the int cast, 1 selects bisection and any other
            // value, such as 0, a linear scan.
            int interval = 1;
            if (_arguments.Length >= 4)
            {
                var intervalValue = context.GetValue(startIndex + 3);  // range_lookup
                interval = context.CastToInt(intervalValue.GetNumber(context, true));
            }

            // Reading range_lookup may have set an error, so the search runs only when none is
            // pending.
            if (context._calcError == CalcError.None)
            {
                // Only Reference, AdjustableReference and ValuesArray tables are searched. Any
                // other type that passed the switch reaches GetResultFromTargetContainer with
                // position −1.
                if (rangeValue._valueType == ValueType.Reference ||
                    rangeValue._valueType == ValueType.AdjustableReference ||
                    rangeValue._valueType == ValueType.ValuesArray)
                {
                    // The search runs with untracked external cells accepted, and the previous
                    // state is restored afterwards.
                    bool accepted = context.AcceptUntrackedExternalCell();
                    if (interval == 1)
                        position = find_index_bisection(findKey, rangeValue, context, interval);
                    else
                        position = find_index_linear(findKey, rangeValue, context, interval);
                    context.RestoreUntrackedExternalCell(accepted);
                }

                GetResultFromTargetContainer(rangeValue, position, context);
                if (context._calcError != CalcError.None)
                    return;
            }

            // Whatever rangeValue holds after GetResultFromTargetContainer is copied into result.
            rangeValue.AssignValue(context, ref result, true, true);
        }

        /// <summary>
        /// Converts the index argument to a 0-based int. References and arrays are read into a
        /// primitive and re-examined on the next pass. A read that yields an error gives #REF!, a
        /// multi-area reference #N/A, and a 3D reference #VALUE!. An index of 3 gives 2, and 0 or
        /// less gives #VALUE!. With catchError false no error is set, so ProcessPrecedents can
        /// probe the index without touching the context error.
        /// </summary>
        private protected bool TryGetIndexNumber(EvaluationContext context, Value indexNumberArgValue, bool catchError, out int indexNumber)
        {
            while (true)
            {
                switch (indexNumberArgValue._valueType)
                {
                    case ValueType.ValuesArray:
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        indexNumberArgValue.ReadValueFromNonPrimitive(context, false);
                        if (indexNumberArgValue._valueType == ValueType.Error)
                        {
                            indexNumber = 0;
                            if (catchError)
                                context.Error = CalcError.Reference;
                            return false;
                        }
                        continue;
                    case ValueType.MultiReference:
                        indexNumber = 0;
                        if (catchError)
                            context.Error = CalcError.NotAvailable;
                        return false;
                    case ValueType.Reference3D:
                        indexNumber = 0;
                        if (catchError)
                            context.Error = CalcError.Value;
                        return false;
                    default:
                        indexNumber = context.CastToInt(indexNumberArgValue.GetNumber(context, true) - 1);
                        if (indexNumber < 0)
                        {
                            if (catchError)
                                context.Error = CalcError.Value;
                            return false;
                        }
                        return true;
                }
            }
        }

        /// <summary>
        /// Returns the stored zero-based index and ignores the result value passed in.
        /// </summary>
        internal sealed override int GetResultIndexNumber(EvaluationContext context, Value result)
            => indexNumber;
    }

    internal sealed class HLookupFunctionExpression : VertorLookupFunctionExpression
    {
        public HLookupFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        /// <summary>
        /// Returns false for every table shape and ignores both counts.
        /// </summary>
        protected override bool FindVertical(int rowCount, int columnCount)
        {
            return false;
        }

        private protected override void ProcessArgumentPrecedents(EvaluationContext context, int argIndex, Value argumentResult, 
            int fromIndex, int toIndexExclusive)
        {
            // Only for argument 2, the index: if it produced any precedents, the last of them is
            // flagged AffectToDependencies.
            if (argIndex == 2 && fromIndex < toIndexExclusive)
                context.PrecedentNodes[toIndexExclusive - 1].Flags |= PrecedentFlags.AffectToDependencies;
        }


        /// <summary>
        /// Before the base processing, narrows the table's last precedent node when the table value
        /// is an array spanning several rows. precedentLengths[0] and [1] delimit the table
        /// argument's nodes, so lastIndex is its last node. The index is read without setting
        /// errors. For an offset within the node's height, only the first row and the offset row
        /// are kept: rows 10 to 20 with index 5 keep row 10 and row 14.
        /// </summary>
        private protected override unsafe void ProcessPrecedents(EvaluationContext context, int startIndex, int exprCount, int* precedentLengths)
        {
            Value vectorValue = context.GetValue(startIndex + 1);
            int firstPrecedentIndex = precedentLengths[0];
            int lastPrecedentIndex = precedentLengths[1];

            // if lastPrecedentIndex == -1, it means that there is no suitable reference within range value.
            if (lastPrecedentIndex != -1 && firstPrecedentIndex != lastPrecedentIndex)
            {
                int lastIndex = lastPrecedentIndex - 1;
                ref PrecedentNode node = ref context.PrecedentNodes[lastIndex];
                // A single-row node cannot be narrowed further, so it is left as it is.
                if (node.Row != node.Row2)
                {
                    switch (vectorValue._valueType)
                    {
                        case ValueType.ValuesArray:
                        case ValueType.FlatArray:
                            {
                                Value indexValue = context.GetValue(startIndex + 2);
                                if (TryGetIndexNumber(context, indexValue, false, out int offset))
                                {
                                    int height = node.Row2 - node.Row;
                                    if (offset >= 0 && offset <= height)
                                    {
                                        // The reason of node.Row2 = node.Row is, node.Row + 1 <= node.Row2 can make unnecessary calculation of VLOOKUP function, and equality to node.Row or crossing to the maximum row index can make an exception.
                                        // We need to process node.Column2 later, because we give up using the last node if node.Row2 == node.Row.
                                        int newIndex;
                                        switch (offset)
                                        {
                                            // With offset 0 the index row is the first row, so one
                                            // row is enough.
                                            case 0:
                                                {
                                                    if (height == 0)
                                                        break;

                                                    // Nodes flagged Adjustable or AnchorCell are not
                                                    // edited in place. They are marked ReferenceOnly,
                                                    // and a new node with the narrowed rows is added
                                                    // without PartOfLeftFormula and
                                                    // AffectToDependencies. Other nodes simply have Row2
                                                    // moved.
                                                    if ((node.Flags & (PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell)) != 0)
                                                    {
                                                        node.Flags |= PrecedentFlags.ReferenceOnly;
                                                        newIndex = context.AddPrecedentNode();
                                                        context.PrecedentNodes[newIndex].SetValues(node.Row, node.Column, node.Row, node.Column2, node.Source, node.Flags & ~(PrecedentFlags.PartOfLeftFormula | PrecedentFlags.AffectToDependencies));
                                                    }
                                                    else
                                                    {
                                                        node.Row2 = node.Row;
                                                    }
                                                }
                                                break;
                                            // With offset 1 the first row and the index row are
                                            // adjacent, so the node becomes two rows long. A
                                            // height of exactly 1 already fits.
                                            case 1:
                                                {
                                                    if (height == 1)
                                                        break;

                                                    if ((node.Flags & (PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell)) != 0)
                                                    {
                                                        node.Flags |= PrecedentFlags.ReferenceOnly;
                                                        newIndex = context.AddPrecedentNode();
                                                        context.PrecedentNodes[newIndex].SetValues(node.Row, node.Column, node.Row + 1, node.Column2, node.Source, node.Flags & ~(PrecedentFlags.PartOfLeftFormula | PrecedentFlags.AffectToDependencies));
                                                    }
                                                    else
                                                    {
                                                        node.Row2 = node.Row + 1;
                                                    }
                                                }
                                                break;
                                            // For larger offsets, the first row is kept as above
                                            // and a separate one-row node is added at node.Row +
                                            // offset.
                                            default:
                                                {
                                                    if ((node.Flags & (PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell)) != 0)
                                                    {
                                                        node.Flags |= PrecedentFlags.ReferenceOnly;
                                                        newIndex = context.AddPrecedentNode();
                                                        context.PrecedentNodes[newIndex].SetValues(node.Row, node.Column, node.Row, node.Column2, node.Source, node.Flags & ~(PrecedentFlags.PartOfLeftFormula | PrecedentFlags.AffectToDependencies));
                                                    }
                                                    else
                                                    {
                                                        node.Row2 = node.Row;
                                                    }
                                                    // This extra node is added in every case of this
                                                    // branch, after any narrowing of the original node.
                                                    newIndex = context.AddPrecedentNode();
                                                    offset += node.Row;
                                                    context.PrecedentNodes[newIndex].SetValues(offset, node.Column, offset, node.Column2, node.Source, node.Flags & ~(PrecedentFlags.PartOfLeftFormula | PrecedentFlags.AffectToDependencies));
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // When the index number is out of permitted range, VLOOKUP function always causes an error regardless of the value of vector.
                                        if ((node.Flags & (PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell)) != 0)
                                        {
                                            // An out-of-range index on an adjustable or anchored
                                            // node only marks that node ReferenceOnly.
                                            node.Flags |= PrecedentFlags.ReferenceOnly;
                                        }
                                        else
                                        {
                                            // Other nodes are removed. Every boundary from
                                            // precedentLengths[1] onward is decremented so the
                                            // later arguments' ranges stay aligned.
                                            context.RemovePrecedent(lastIndex);
                                            for (int i = 1; i < exprCount; i++)
                                            {
                                                precedentLengths[i]--;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            // The base processing runs whether or not anything was narrowed.
            base.ProcessPrecedents(context, startIndex, exprCount, precedentLengths);
        }
    }
}
