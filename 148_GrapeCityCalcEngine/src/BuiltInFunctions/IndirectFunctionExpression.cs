/*
 * Evaluates INDIRECT. The first argument is evaluated and read as text, that text becomes a
 * reference in result, and the optional second argument picks A1 style (true, the default) or R1C1
 * style. EvaluateCore and EvaluateRebuild both run EvaluateCoreInternal. The rebuild pass also
 * appends precedent nodes to the context and flags them, so the cells the text names become
 * dependencies. R1C1 text is first parsed directly. A1 text is parsed as a plain reference, then
 * passed to the context's formula engine for names, spilled anchors and structured references,
 * with the plain reference as the fallback. Paths that find no usable reference end in #REF!.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IndirectFunctionExpression : MultiArgumentsFunctionExpression
    {
        public IndirectFunctionExpression(Function indirectFunction, Expression[] args)
            : base(indirectFunction, args)
        {
        }

        /// <summary>
        /// Wraps this expression in an implicit intersection operator and moves its leading
        /// whitespace onto the wrapper. The whitespace is cleared here so that unparsing writes it
        /// once, in front of the wrapper.
        /// </summary>
        internal override Expression AddImplicitIntersectionOperator()
        {
            var exp = new ImplicitIntersectionOperatorExpression(this);
            exp._prefixWhitespace = _prefixWhitespace;
            _prefixWhitespace = null;
            return exp;
        }

        /// <summary>
        /// The guessed return type is a reference whatever the arguments are.
        /// </summary>
        internal override ExpressionFlags GuessReturnTypeCore()
        {
            return ExpressionFlags.Reference;
        }

        /// <summary>
        /// allowSpilling is not passed on. The normal pass runs the shared logic without recording
        /// any precedents.
        /// </summary>
        [SecuritySafeCritical]
        internal override unsafe void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        /// <summary>
        /// The rebuild pass runs the same logic and also records the cells that the resolved text
        /// points at as precedents.
        /// </summary>
        [SecuritySafeCritical]
        internal override unsafe void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        [SecuritySafeCritical]
        private unsafe void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // nodeIndex marks where this call's precedent nodes begin in the context list, so
            // later steps can re-flag only those nodes. It is read only on the rebuild paths,
            // which is why the normal pass can start it at 0.
            int nodeIndex;
            if (rebuild)
            {
                // Rebuilding the first argument returns a precedent index. Later MarkPrecedents
                // calls use it as the start of the range they flag.
                nodeIndex = _arguments[0].EvaluateRebuildWithAffectToDependencies(context, result);
            }
            else
            {
                nodeIndex = 0;
                // The first argument is evaluated with spilling allowed. Its value is reduced to
                // text below.
                _arguments[0].EvaluateCore(context, result, true);
            }

            // A reference coming from the first argument is checked when inside an array formula.
            // An unavailable value stops evaluation, and a multi-cell reference gives #VALUE!
            // unless a single-cell formula is being calculated.
            if (result._valueType == ValueType.Reference || result._valueType == ValueType.AdjustableReference)
            {
                if (context.IsCalculatingArrayFormula)
                {
                    // When CheckIfNotAvailable reports true, evaluation ends with whatever result
                    // and context state it left.
                    if (result.CheckIfNotAvailable(context))
                    {
                        return;
                    }

                    // Single-cell formulas skip the size check, so a multi-cell reference there
                    // goes on to be read as text.
                    if (!context._isCalculatingSingleCellFormula)
                    {
                        // [Keep aware with LibreOffice] if reference and array formula, it return error value
                        if (result._row != result._row2 || result._column != result._column2)
                        {
                            // Reached when the corners differ. For example, A1:A3 has differing
                            // rows, while a single cell such as B2 has equal corners and
                            // continues.
                            context.Error = CalcError.Value;
                            return;
                        }
                    }
                }
            }

            string text;
            // Empty text or an error from the first argument skips parsing. The else branch below
            // then leads to #REF!.
            if (!string.IsNullOrEmpty(text = result.GetText(context, true)) && context.Error == CalcError.None)
            {
                // The text is pinned so the reference parsers can read its characters through a
                // pointer together with its length.
                fixed(char* p = text)
                {
                    bool a1;
                    // With two arguments, the second argument's logical value decides the style:
                    // true means A1 and false means R1C1.
                    if (_arguments.Length == 2)
                    {
                        if (rebuild)
                        {
                            _arguments[1].EvaluateRebuild(context, result);
                            // In rebuild, nodes appended since nodeIndex, including any from the
                            // second argument, are flagged AffectToDependencies.
                            var newIndex = context.PrecedentNodeLength;
                            if (nodeIndex != newIndex)
                            {
                                context.MarkPrecedents(nodeIndex, newIndex, PrecedentFlags.AffectToDependencies);
                            }
                        }
                        else
                        {
                            _arguments[1].EvaluateCore(context, result, true);
                        }
                        // result is reused for the second argument and its text is overwritten.
                        // The text itself survives in text and p.
                        a1 = result.GetLogical(context, true);
                    }
                    else
                    {
                        // Infers to default value.
                        a1 = true;
                    }

                    // If converting the second argument set an error, this block is skipped and
                    // evaluation falls through to #REF!.
                    if (context._calcError == CalcError.None)
                    {
                        // valid records that the text parsed as a plain A1 reference. It is acted
                        // on only after the formula engine produces nothing usable.
                        var valid = false;
                        var rampRef = default(RangeReference);
                        if (a1)
                        {
                            // The A1 attempt uses row 0 and column 0 as its context. A parsed
                            // reference that reports IsEmpty jumps straight to #REF! without
                            // trying the engine.
                            if (FormulaEngine.TryParseA1Reference(p, text.Length, 0, 0, ref rampRef))
                            { // try reference
                                if (rampRef.IsEmpty())
                                {
                                    goto error;
                                }
                                valid = true;
                            }
                        }
                        else
                        {
                            // R1C1 text that parses is resolved and returned here and never
                            // reaches the formula engine. Text that fails to parse goes on to the
                            // engine with a1 false.
                            if (FormulaEngine.TryParseR1C1Reference(p, text.Length, ref rampRef))
                            { // try reference.
                                // An empty bottom-right corner means a single cell. That cell is
                                // converted to absolute using the context row and column.
                                if (rampRef._bottomRight.IsEmpty())
                                {
                                    var cellRef = rampRef._topLeft.ToAbsolute(context._contextRow, context._contextColumn);
                                    result.SetReference(cellRef, null);
                                    if (rebuild)
                                    {
                                        // KEEP: Indirect function doesn't contain InfluencedPrecedentTypes.
                                        nodeIndex = context.PrecedentNodeLength;
                                        // The cell is registered as a precedent of the formula's
                                        // source, and only the newly appended node is flagged as
                                        // an absolute reference.
                                        context.AppendCellPrecedent(context._contextRefSource, cellRef._row, cellRef._column, PrecedentFlags.None);
                                        context.MarkPrecedents(nodeIndex, context.PrecedentNodeLength,
                                            PrecedentFlags.AbsoluteReference);
                                    }
                                }
                                else
                                {
                                    // For a two-corner range, both corners are resolved in place
                                    // against the context row and column before the range is
                                    // stored.
                                    rampRef.ApplyContext(context._contextRow, context._contextColumn);
                                    result.SetReference(rampRef, null);
                                    if (rebuild)
                                    {
                                        // KEEP: Indirect function doesn't contain InfluencedPrecedentTypes.
                                        nodeIndex = context.PrecedentNodeLength;
                                        // The whole range is appended as one precedent node, which
                                        // is then flagged as an absolute reference.
                                        context.AppendPrecedent(context._contextRefSource,
                                            rampRef._topLeft._row, rampRef._topLeft._column, rampRef._bottomRight._row, rampRef._bottomRight._column);
                                        context.MarkPrecedents(nodeIndex, context.PrecedentNodeLength,
                                            PrecedentFlags.AbsoluteReference);
                                    }
                                }
                                return;
                            }
                        }

                        // DON'T dispose the engine now.
                        var engine = context.GetFormulaEngine();
                        // The engine is entered with the calling cell and the chosen style, and
                        // automatic structured-reference detection is switched off for this parse.
                        // Every exit path below restores the saved setting and calls ExitContext,
                        // so any new case must do both.
                        engine.EnterContext(context._contextRefSource, context._contextRow, context._contextColumn, a1);
                        var autoDetect = engine.AutoDetectStructuredReferenceObject;
                        engine.AutoDetectStructuredReferenceObject = false;
                        // Parsing the text as a formula lets the cases below resolve it. Any
                        // expression type not handled below breaks out to the plain-reference
                        // fallback.
                        if (engine.Parse(p, text.Length, out var arg))
                        {
                            switch (arg._exprType)
                            {
                                case ExpressionTypes.SourceOperator:
                                    // Only a constant source operator is turned straight into an
                                    // absolute reference carrying its source. Other source
                                    // operators break to the fallback.
                                    if (arg is SourceConstantOperatorExpression sourceConstantOperatorExpression)
                                    {
                                        result.SetReference(sourceConstantOperatorExpression._rangeRef.ToAbsolute(context._contextRow, context._contextColumn),
                                            sourceConstantOperatorExpression._source);
                                        engine.AutoDetectStructuredReferenceObject = autoDetect;
                                        engine.ExitContext();
                                        // The precedent is recorded from the reference now held in
                                        // result, after the engine context has been left.
                                        if (rebuild)
                                        {
                                            // KEEP: Indirect function doesn't contain InfluencedPrecedentTypes.
                                            context.AppendAbsolutePrecedent(result);
                                        }
                                        return;
                                    }
                                    break;

                                case ExpressionTypes.DefinedName:
                                    // A defined name is evaluated the same way as a structured
                                    // reference only when it contains no undefined name. Otherwise
                                    // it breaks to the fallback.
                                    if (!arg.ContainsUndefinedName())
                                    {
                                        goto case ExpressionTypes.StructuredReference;
                                    }
                                    break;

                                case ExpressionTypes.SpilledAnchor:
                                    {
                                        // A spilled anchor is evaluated in place and its value
                                        // becomes the result. Any precedents come from its own
                                        // rebuild.
                                        if (rebuild)
                                        {
                                            arg.EvaluateRebuild(context, result);
                                        }
                                        else
                                        {
                                            arg.EvaluateCore(context, result, true);
                                        }
                                        engine.AutoDetectStructuredReferenceObject = autoDetect;
                                        engine.ExitContext();
                                        return;
                                    }

                                case ExpressionTypes.StructuredReference:
                                    {
                                        if (rebuild)
                                        {
                                            // Recording the node count before evaluating lets the
                                            // loop below rework only the nodes this evaluation
                                            // appended.
                                            nodeIndex = context.PrecedentNodeLength;
                                            arg.EvaluateRebuild(context, result);
                                        }
                                        else
                                        {
                                            arg.EvaluateCore(context, result, true);
                                        }
                                        engine.AutoDetectStructuredReferenceObject = autoDetect;
                                        engine.ExitContext();
                                        if (rebuild)
                                        {
                                            // Each appended node that is adjustable and lacks
                                            // AffectNoData has its StructuredDependencies flag
                                            // replaced by AffectToDependencies.
                                            var newIndex = context.PrecedentNodeLength;
                                            if (nodeIndex != newIndex)
                                            {
                                                var nodes = context.PrecedentNodes;
                                                do
                                                {
                                                    if ((nodes[nodeIndex].Flags & PrecedentFlags.Adjustable) != 0)
                                                    {
                                                        var flags = nodes[nodeIndex].Flags;
                                                        if ((flags & PrecedentFlags.AffectNoData) == 0)
                                                        {
                                                            if ((flags & PrecedentFlags.StructuredDependencies) != 0)
                                                            {
                                                                nodes[nodeIndex].Flags = (flags & ~PrecedentFlags.StructuredDependencies) | PrecedentFlags.AffectToDependencies;
                                                            }
                                                            else
                                                            {
                                                                nodes[nodeIndex].Flags = flags & ~PrecedentFlags.StructuredDependencies;
                                                            }
                                                        }
                                                    }
                                                } while (++nodeIndex != newIndex);
                                            }
                                        }
                                        return;
                                    }
                            }
                        }
                        engine.AutoDetectStructuredReferenceObject = autoDetect;
                        engine.ExitContext();

                        // Fallback when the engine produced nothing usable. The plain A1 reference
                        // parsed earlier is used if the context accepts it for the formula's
                        // source; otherwise evaluation ends in #REF!.
                        if (valid && context.IsValidReference(ref rampRef, context._contextRefSource))
                        {
                            var cell1 = rampRef._topLeft._row;
                            var col1 = rampRef._topLeft._column;
                            var cell2 = rampRef._bottomRight._row;
                            var col2 = rampRef._bottomRight._column;

                            // The corners are normalised so the first one is top-left. For
                            // example, text C5:A1 gives rows 5 and 1 and columns C and A, which
                            // are swapped so the range spans A1 to C5.
                            if (cell1 > cell2)
                            {
                                var temp = cell1;
                                cell1 = cell2;
                                cell2 = temp;
                            }

                            if (col1 > col2)
                            {
                                var temp = col1;
                                col1 = col2;
                                col2 = temp;
                            }

                            result.SetReference(cell1, col1, cell2, col2, null);
                            if (rebuild)
                            {
                                // KEEP: Indirect function doesn't contain InfluencedPrecedentTypes.
                                nodeIndex = context.PrecedentNodeLength;
                                // This node is flagged NotAllowRangeDependency as well as
                                // AbsoluteReference, unlike the nodes on the R1C1 path.
                                context.AppendPrecedent(context._contextRefSource, cell1, col1, cell2, col2);
                                context.MarkPrecedents(nodeIndex, context.PrecedentNodeLength,
                                    PrecedentFlags.AbsoluteReference | PrecedentFlags.NotAllowRangeDependency);
                            }
                            return;
                        }
                    }
                }
            }
            else if (rebuild && ExpressionCount == 2)
            {
                // The second argument is still rebuilt so that its own precedents get recorded,
                // even though the result will be #REF!.
                _arguments[1].EvaluateRebuild(context, result);
            }

        // Every path that does not return lands here, and #REF! replaces whatever error the
        // context held.
        error:
            context.Error = CalcError.Reference;
        }
    }
}
