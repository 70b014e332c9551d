/*
 * Implements spreadsheet worksheet functions for logic (OR, TRUE, XOR, IF, IFERROR, IFNA, IFS,
 * SWITCH), cell position (ADDRESS, AREAS, CHOOSE, ROW, ROWS, COLUMN, COLUMNS) and lookup (LOOKUP,
 * HLOOKUP, VLOOKUP, XLOOKUP, XMATCH). Each class passes its formula name to its base constructor
 * and declares its argument shapes through FixedArguments and VariableArguments. Evaluation reads
 * arguments through an ArgumentReader and reports failures by setting the EvalContext Error or by
 * returning an error value, never by throwing. Several names (IF, ROW, COLUMN, LOOKUP, HLOOKUP,
 * VLOOKUP, XMATCH) are registered by two classes with different argument lists. The shorter forms
 * call static cores on a sibling class, such as HlookupCore, VlookupCore, LookupFunction.Lookup
 * and XMatchFunction.XMatchPosition, so each rule lives in one place.
 */
using System;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel.Functions
{
	#region DAND
	/// <summary>
	/// OR function: folds all of its arguments through the aggregator that AndFunction shares,
	/// using a logical-or combiner and a seed of false.
	/// </summary>
	internal class OrFunction : LogicalFunction
	{
		public OrFunction() : base(new string[]{"OR"})
		{
			// OR takes a variable number of arguments, each read as a Value.
			this.VariableArguments = new OperandList(new ArgumentValueFlags[]{ ArgumentValueFlags.Value});
		}

		public override bool EvaluateLogical(EvalContext b, ArgumentReader stk) 
		{
			// The seed false leaves an or unchanged, so the fold can only become true if a true
			// input reaches the combiner; how arguments are converted and skipped is left to
			// AndFunction.Aggregate.
			return AndFunction.Aggregate(b, stk, false, (a, s) => a || s);
		}
	}

    /// <summary>
    /// TRUE function: declares no arguments and returns true whatever context or reader it is
    /// given.
    /// </summary>
    internal class TrueFunction : LogicalFunction
    {
        public TrueFunction() : base(new string[] { "TRUE" })
        { }

        public override bool EvaluateLogical(EvalContext a, ArgumentReader b) => true;
	}
    #endregion

    #region DAXORv
    /// <summary>
    /// XOR function: uses the same shared aggregator as OR, but combines with exclusive-or.
    /// </summary>
    internal class XorFunction : LogicalFunction
    {
		public XorFunction() : base(new string[] { "XOR" })
		{
			this.VariableArguments = new OperandList(new ArgumentValueFlags[]{ ArgumentValueFlags.Value});
		}

		public override bool EvaluateLogical(EvalContext b, ArgumentReader stk) 
		{
			// Starting from false, each true input flips the running value, so the result is true
			// for an odd count of trues; for TRUE, TRUE, FALSE the fold runs false^true=true,
			// true^true=false, false^false=false.
			return AndFunction.Aggregate(b, stk, false, (a, s) => a ^ s);
		}
	}
    #endregion

    #region DIFv
    /// <summary>
    /// Three-argument IF: the first operand is read as a logical and the other two as values, and
    /// only the chosen branch is ever evaluated.
    /// </summary>
    internal class IfFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public IfFunction() : base(new string[] { "IF" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Logical), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value) });
            this.ResultFormat = ArrayFormulaFlags.LookResultAsSingleValue;
            this.IsArrayArgument = true;
        }

        /// <summary>
        /// Evaluates only operand 1 or operand 2, depending on the condition, so errors in the
        /// branch that is not taken never surface.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext stk, ArgumentReader sheet)
        {
            CalcReferenceBase ret = null;
            if (sheet.GetLogicalAt(stk, 0)) ret = sheet.EvaluateAt(stk, 1);
            else ret = sheet.EvaluateAt(stk, 2);
            
            // If the chosen branch evaluates to null, the method returns a new range holding the
            // number 0 rather than null.
            if (ret == null) 
            {
                ret = new CalcRange(sheet.Host, true);
                ret.OnNumber(0);
            }
            return ret;                
        }

        /// <summary>
        /// Reference path of IF: it returns the chosen branch itself, so callers that expect a
        /// reference can use the range the branch produced.
        /// </summary>
        public override CalcReferenceBase EvaluateReference(EvalContext stk, ArgumentReader sheet)
        {
            CalcReferenceBase ret;
            bool lbo = sheet.GetLogicalAt(stk, 0);

            // A failure while the condition is converted is recorded in stk.Error; it is handed
            // back as an error range built on stk.Context, and neither branch is evaluated.
            if (stk.Error != CalcError.None)
            {
                    ret = new CalcRange(stk.Context, true);
                    ret.OnError(stk.Error);
                    return ret;
            }
            else
            {
                if (lbo) ret = sheet.EvaluateAt(stk, 1);
                else ret = sheet.EvaluateAt(stk, 2);
                
                // Unlike EvaluateResult, a null branch here becomes an empty range with no number
                // set.
                if (ret == null)
                {
                    ret = new CalcRange(sheet.Host, true);
                }
                return ret;
            }
        }
    }

    /// <summary>
    /// Two-argument IF: a condition and a single value; a false condition yields the logical FALSE
    /// instead of a third branch.
    /// </summary>
    internal class IfWithErrorCapture : GrapeCity.Documents.Excel.ValueFunction
    {
        public IfWithErrorCapture() : base(new string[] { "IF" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Logical), new Operand(ArgumentValueFlags.Value) });
            this.ResultFormat = ArrayFormulaFlags.LookResultAsSingleValue;
            this.IsArrayArgument = true;
        }

        /// <summary>
        /// A true condition returns operand 1, or the number 0 when that operand evaluates to null;
        /// a false condition never evaluates operand 1.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext stk, ArgumentReader sheet)
        {
            if (sheet.GetLogicalAt(stk, 0))
            {
                var result = sheet.EvaluateAt(stk, 1);

                if (result != null) return result;

                // this implies result = null
                CalcRange ret = new CalcRange(sheet.Host, true);
                ret.OnNumber(0);
                return ret;
            }
            else
            {
                var result = new CalcRange(sheet.Host, true);
                result.OnLogical(false);
                return result;
            }
        }

        /// <summary>
        /// For references, the work goes to ElementwiseOperator.ApplyBroadcast, with CombineErrors
        /// as the combiner for each pair of elements, so a range condition can pick values cell by
        /// cell.
        /// </summary>
        public override CalcReferenceBase EvaluateReference(EvalContext stk, ArgumentReader sheet)
        {
            // The delegate receives only two values, so the EvalContext and CalcSettings it needs
            // are stored on a capture object first.
            var g = new IfErrorCapture();
            g.evaluation = stk;
            g.context = sheet.Settings;
            return ElementwiseOperator.ApplyBroadcast(g.evaluation, sheet, false, g.CombineErrors, true);
        }

        /// <summary>
        /// Holds the state the broadcast combiner needs; both fields must be set before
        /// CombineErrors is invoked.
        /// </summary>
        class IfErrorCapture
        {
            public CalcSettings context;
            public EvalContext evaluation;
            /// <summary>
            /// Converts the condition element a to bool. A true condition passes element b through
            /// unchanged; otherwise the result is the logical FALSE.
            /// </summary>
            public CalcValue CombineErrors(CalcValue a, CalcValue b)
            {
                CalcError er = CalcError.None;
                bool lbo = ValueConversion.ToBool(a, ref er, context);
                // A conversion error is written into the shared EvalContext, but the element still
                // gets a result from whatever ToBool returned. Because the assignment happens for
                // every failing element, the error left in the context is the last one met.
                if (er != CalcError.None)
                {
                    evaluation.Error = er;
                }
                if (lbo)
                {
                    return b;
                }
                else
                {
                    return new CalcValue { LogicalValue = false };
                }
            }
        }
    }

    /// <summary>
    /// IFERROR: returns the first operand unless it fails; in that case it returns the second
    /// operand, which is only evaluated when needed.
    /// </summary>
    internal class IfErrorFunction : ElementFunction
    {
        public IfErrorFunction() : base(new string[] { "IFERROR" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Element) });
        }

        protected override CalcValue EvaluateValue(EvalContext stk, ArgumentReader sheet)
        {
            // Operand 0 is read twice, once as a scalar and once through EvaluateAt, so that its
            // reference kind can be checked. IsNotAvailable is captured between the two reads.
            CalcValue value = sheet.GetScalarAt(stk, 0);
            bool notAvailable = stk.IsNotAvailable;
            CalcReferenceBase reference = sheet.EvaluateAt(stk, 0);
            // A lambda as the first operand is not caught as an error; it produces a #CALC! value
            // instead.
            if (reference != null && reference.RefKind == ReferenceKind2.Lambda)
            {
                return new CalcValue { ErrorValue = CalcError.Calc };
            }

            if (stk.Error != CalcError.None)
            {
                // If the scalar read flagged IsNotAvailable, the error stays in the context and an
                // empty value is returned in place of the fallback.
                if (notAvailable) return default(CalcValue);
                // The error is cleared before the fallback is read, so that the fallback is
                // evaluated from a clean context and any error it raises is its own.
                stk.ResetError();
                return sheet.GetScalarAt(stk, 1);
            }

            // An error that comes as a value, without setting the context error, also selects the
            // fallback.
            if (value.Type == ValueKind2.Error) return sheet.GetScalarAt(stk, 1);
            return value;
        }
    }

    /// <summary>
    /// IFNA: like IFERROR, except that only #N/A is replaced by the second operand; every other
    /// error is passed on.
    /// </summary>
    internal class IfNaFunction : ElementFunction
    {
        public IfNaFunction() : base(new string[] { "IFNA" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Element) });
        }

        protected override CalcValue EvaluateValue(EvalContext stk, ArgumentReader sheet)
        {
            CalcValue value = sheet.GetScalarAt(stk, 0);
            if (stk.Error != CalcError.None)
            {
                // An error raised in the context while operand 0 is read: #N/A is cleared and the
                // fallback is returned, while any other error stays in the context and an empty
                // value is returned.
                if (stk.Error == CalcError.NA)
                {
                    stk.ResetError();
                    return sheet.GetScalarAt(stk, 1);
                }
                return default(CalcValue);
            }

            // An error that comes as a value: #N/A selects the fallback. Any other error, such as
            // CalcError.Value, is copied into the context so that it propagates like a raised
            // error.
            if (value.Type == ValueKind2.Error)
            {
                if (value.ErrorValue == CalcError.NA) return sheet.GetScalarAt(stk, 1);
                stk.Error = value.ErrorValue;
                return default(CalcValue);
            }
            return value;
        }
    }

	/// <summary>
	/// IFS: arguments come in condition/value pairs; the value of the first true condition is
	/// returned, and #N/A is returned when no condition is true.
	/// </summary>
	internal class IfsFunction : GrapeCity.Documents.Excel.ValueFunction
	{
		public IfsFunction() : base(new string[]{ "IFS"})
		{
			this.VariableArguments = new OperandList(new ArgumentValueFlags[]{ ArgumentValueFlags.Value});
		}

		public override CalcReferenceBase EvaluateResult(EvalContext v, ArgumentReader context) 
		{
			var result = new CalcRange(context.Host, true);
			// An error already present in the context returns an empty result at once and leaves
			// that error in place.
			if (v.Error != CalcError.None) return result;
			var node = context.SliceFrom(0);
			// The argument count must be even and no more than 254, which is 127 pairs; three
			// arguments, for example, give #VALUE!.
			if (node.Count % 2 != 0 || node.Count > 254)
				{ v.Error = CalcError.Value; return result; }
			for (var i = 0; i < node.Count; i += 2) 
			{
				// A condition that evaluates to null is skipped, with the same effect as false.
				var logexp = node.EvaluateAt(v, i);
				if (logexp != null)
				{
					bool tbo = false;
					var vw = logexp.Evaluate(v);
					// The condition is converted by kind: numbers through NumberToBool, text
					// through TextToBool, logicals as they are, and errors are returned as the
					// result. Any other kind, such as Empty, leaves tbo false.
					switch (vw.Type) 
					{
						case ValueKind2.Number:
							tbo = ValueConversion.NumberToBool(vw.NumberValue);
							break;
						case ValueKind2.Text:
							CalcError er = v.Error;
							// TextToBool updates its error by ref, so a local copy is seeded from
							// v.Error and written back; text that cannot be converted stops the
							// search and returns an empty result.
							tbo = ValueConversion.TextToBool(vw.GetText(context.Settings), ref er);
							v.Error = er;
							if (v.Error != CalcError.None) return result;
							break;
						case ValueKind2.Logical:
							tbo = vw.LogicalValue;
							break;
						case ValueKind2.Error:
							result.OnError(vw.ErrorValue);
							return result;
					}
					if (tbo)
					{
						var n1 = node.EvaluateAt(v, i + 1);
						// A value that evaluates to null becomes the number 0; otherwise the
						// evaluated value is attached to the result through OnChild.
						if (n1 == null) result.OnNumber(0);
						else result.OnChild(v, n1);
						return result;
					}
				}
			}
			// Reached only after all pairs were checked and none was true.
			result.OnError(CalcError.NA);
			return result;
		}
	}
    
    /// <summary>
    /// SWITCH: operand 0 is the expression, and the remaining arguments are value/result pairs,
    /// optionally followed by one default when their count is odd.
    /// </summary>
    internal class SwitchFunction : GrapeCity.Documents.Excel.ValueFunction
	{
        public SwitchFunction() : base(new string[] { "SWITCH" })
        {
			this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
			this.VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        public override CalcReferenceBase EvaluateResult(EvalContext v, ArgumentReader sheet)
        {
            var val_to_check = sheet.GetScalarAt(v, 0);
			var result = new CalcRange(sheet.Host, true);
            // If reading the expression set an error, an empty result is returned and the error
            // stays in the context.
            if (v.Error != CalcError.None){ return result;}

            var node = sheet.SliceFrom(1);
            int count = node.Count;
			// At least one value/result pair is required after the expression; with fewer than two
			// further arguments the result is #VALUE!.
			if (count < 2) { v.Error = CalcError.Value; return result; }

            // An expression that is itself an error becomes the result, before any case is looked
            // at.
            if (val_to_check.Type == ValueKind2.Error)
	        {
                result.OnError(val_to_check.ErrorValue); 
                return result;    
            }

            // The bound count-1 keeps a trailing default out of the comparisons: with count 5 the
            // loop checks pairs (0,1) and (2,3), and index 4 is left for the default.
            for (var i = 0; i < count - 1; i += 2)
			{
				var logexp = node.EvaluateAt(v, i);

                if (logexp != null)
                {  
                    var vw = logexp.Evaluate(v);

                    switch (vw.Type)
                    {
                        // An empty case value matches an empty expression and also the number 0.
                        case ValueKind2.Empty:
                            if (val_to_check.Type == ValueKind2.Empty || ( val_to_check.Type == ValueKind2.Number
                                && val_to_check.NumberValue == 0))
                            {
                                // A matching case returns its result straight from EvaluateAt,
                                // without wrapping it in the prepared range.
                                return node.EvaluateAt(v, i + 1);
                            }
                            break;

                        case ValueKind2.Number:
                            // Numbers match when they are equal, and a case of 0 also matches an
                            // empty expression, which mirrors the Empty case above.
                            if (((val_to_check.Type == ValueKind2.Number)
                                && (val_to_check.NumberValue == vw.NumberValue))
                                || ((vw.NumberValue == 0) && (val_to_check.Type == ValueKind2.Empty)))
                            {
                                return node.EvaluateAt(v, i + 1);
                            }
                            break;

                        case ValueKind2.Text:
                            // Text is compared without regard to case, using an ordinal comparison
                            // of the texts that GetText renders with the sheet settings.
                            if (val_to_check.Type == ValueKind2.Text && string.Equals(val_to_check.GetText(sheet.Settings),
                                                                               vw.GetText(sheet.Settings),
                                                                               StringComparison.OrdinalIgnoreCase))
                            {
                                return node.EvaluateAt(v, i + 1);
                            }
                            break;

                        case ValueKind2.Logical:
                            // Logicals match only a logical expression that has the same value.
                            if (val_to_check.Type == ValueKind2.Logical
                                && val_to_check.LogicalValue == vw.LogicalValue)
                            {
                                return node.EvaluateAt(v, i + 1);
                            }
                            break;

                        // An error in a case value ends the search at once, even if a later case
                        // would match.
                        case ValueKind2.Error:
                            result.OnError(vw.ErrorValue);
                            return result;
                            
                        // A case value of any other kind gives #VALUE!.
                        default:
                            result.OnError(CalcError.Value); 
                            return result;
					}
                }
                else if (val_to_check.NumberValue == 0)
                {
                    return node.EvaluateAt(v, i + 1);
                }
            }

            // An odd count means the last argument is the default; it is evaluated and attached to
            // the result only when no case matched.
            if ((count % 2 ) != 0 )
            {
                result.OnChild(v, node.EvaluateAt(v, count - 1));
                return result;
            }
            
            // No case matched and no default was given.
            result.OnError(CalcError.NA);
            return result;
        }
    }

    /// <summary>
    /// ADDRESS: builds the text of a cell reference from a row number, a column number, a reference
    /// type (default 1), an A1-style flag (default true) and a sheet name (default empty).
    /// </summary>
    internal class AddressFunction : TextFunction
    {
        public AddressFunction() : base(new string[] { "ADDRESS" })
        {
            this.FixedArguments = new OperandList(new Operand[]{
                            new Operand(ArgumentValueFlags.Number),
                            new Operand(ArgumentValueFlags.Number),
                            new Operand(ArgumentValueFlags.Number, 1.0, false, false),
                            new Operand(ArgumentValueFlags.Logical, true, false, false),
                            new Operand(ArgumentValueFlags.Text, string.Empty, false, false) });
        }
        
        public override string EvaluateText(EvalContext a, ArgumentReader b)
        {
            var num = b.GetNumberAt(a, 0);
            var num3 = b.GetNumberAt(a, 1);
            var num5 = b.GetNumberAt(a, 2);
            var a1Style = b.GetLogicalAt(a, 3);
            var text = b.GetTextAt(a, 4);

            // The reference type must lie strictly between 0 and 5; values 1 to 4 select which
            // parts are relative.
            if (num5 <= 0d || num5 >= 5d)
            {
                a.Error = CalcError.Value;
                return string.Empty;
            }

            // Type 1 makes both parts absolute, type 2 makes only the column relative, type 3
            // makes only the row relative, and type 4 makes both relative; lbo is the
            // column-relative flag.
            bool rowRelative = num5 == 3d || num5 == 4d;
            bool lbo = num5 == 2d || num5 == 4d;
            StringBuilder stringBuilder = new StringBuilder();
            // A row above 1048576 is always rejected. A row below 1 is accepted only in R1C1 style
            // with a relative row, where the number is written as an offset.
            if ((num < 1d && (a1Style || !rowRelative)) ||
                num > 1048576d)
            {
                a.Error = CalcError.Value;
                return string.Empty;
            }

            // Columns follow the same rule, with an upper bound of 16384.
            if ((num3 < 1d && (a1Style || !lbo)) ||
                num3 > 16384d)
            {
                a.Error = CalcError.Value;
                return string.Empty;
            }

            // The sheet prefix is written before the cell part in both styles.
            ReferenceTextWriter.AppendSheetPrefix(stringBuilder, text);

            if (a1Style)
            {
                // The row and column are truncated to int here, so a row of 2.9 is written as 2.
                ReferenceTextWriter.AppendColumnLetters(stringBuilder, (int)num3, lbo);
                ReferenceTextWriter.AppendRowNumber(stringBuilder, (int)num, rowRelative);
            }
            else
            {
                // R1C1 style writes the row index after "R" and the column index after "C", each
                // with its own relative flag.
                ReferenceTextWriter.AppendNamedIndex(stringBuilder, "R", (int)num, rowRelative);
                ReferenceTextWriter.AppendNamedIndex(stringBuilder, "C", (int)num3, lbo);
            }

            return stringBuilder.ToString();
        }
    }
    
    /// <summary>
    /// AREAS: counts the ranges in a reference argument.
    /// </summary>
    internal class AreasFunction : NumberFunction
    {
        public AreasFunction() : base(new string[] { "AREAS" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value) });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            CalcReferenceBase vw = b.EvaluateAt(a, 0);
            // Anything that is not a reference, including a null result, gives #VALUE!.
            if (vw == null || vw.RefKind != ReferenceKind2.Reference) { a.Error = CalcError.Value; return 0; }
            var l = vw.Ranges.Count();
            // A reference with no ranges sets #NULL!, but the count 0 is still returned.
            if (l == 0) { a.Error = CalcError.Null; }
            return l;
        }
    }

    /// <summary>
    /// CHOOSE: operand 0 picks one of the remaining arguments by a 1-based position, and only the
    /// picked argument is evaluated.
    /// </summary>
    internal class ChooseFunction : GrapeCity.Documents.Excel.ValueFunction
    {
		public ChooseFunction() : base(new string[]{"CHOOSE"})
		{
			this.FixedArguments = new OperandList(new ArgumentValueFlags[]{ ArgumentValueFlags.Number});
			this.VariableArguments = new OperandList(new ArgumentValueFlags[]{ ArgumentValueFlags.Value});
            this.ResultFormat = ArrayFormulaFlags.LookResultAsSingleValue;
		}
		public override CalcReferenceBase EvaluateResult(EvalContext v, ArgumentReader sheet)                
		{
            // The index is truncated before the subtraction, so 2.7 becomes 2, giving n = 1 and
            // the second choice.
            int n = (int)sheet.GetNumberAt(v, 0) - 1; // Order is 1 orign so after -1. 
            var node = sheet.SliceFrom(1);

            // An index below 1, or past the last choice, sets #VALUE! and returns null.
            if (n < 0 || n >= node.Count)
            {
                v.Error = CalcError.Value;
                return null;
            }
            
			return node.EvaluateAt(v , n); 
		}
    }
    #endregion

    #region CELL_AND_ROW
    
    /// <summary>
    /// ROW with no argument: the row number of the formula's own position.
    /// </summary>
    internal class RowFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public RowFunction() : base(new string[] { "ROW" })
        {
            this.ResultCategory = AxisKind.Row;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext v, ArgumentReader sheet)
        {
            CalcReferenceBase result;

            // In an array formula the result is a one-column array with v.CurrentRow entries; each
            // entry is RowOffset + ExtraRowOffset + i + 1, so offsets 4 and 0 with CurrentRow 3
            // give 5, 6 and 7.
            if (sheet.Host.Options == FormulaContext3.ArrayFormula)
            {
                // return one-col array
                result = new CalcRange(sheet.Host, true);

                // array of rows
                CellMatrix values = new CellMatrix(v.CurrentRow, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (int i = 0; i < v.CurrentRow; i++)
                    values[i, 0] = new CalcValue { NumberValue = v.RowOffset + v.ExtraRowOffset + i + 1 };
                result.OnArea(values);

                return result;
            }
            else
            {
                result = new CalcRange(sheet.Host, true);
                // Outside array formulas, ColumnAnchor is added to the two offsets, and the final
                // +1 turns the sum into a 1-based row number.
                result.OnNumber(v.RowOffset + v.ExtraRowOffset + v.ColumnAnchor + 1);
                return result;
            }
        }
    }
    
    /// <summary>
    /// ROW(reference): the row numbers of the first range in the reference.
    /// </summary>
    internal class RowReferenceFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public RowReferenceFunction() : base(new string[] { "ROW" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value});
            this.ResultFormat = ArrayFormulaFlags.CalclateAsArrayInArrayFormula;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext stk, ArgumentReader sheet)
        {
            CalcReferenceBase a = sheet.EvaluateAt(stk, 0);

            CalcError err = CalcError.None;
            CalcReferenceBase result = new CalcRange(sheet.Host, true);
            
            // The argument must pass CheckReference; if it fails, any error the check reports is
            // copied into the context and an empty result is returned.
            if (!ReferenceChecks.CheckReference(ref err, a))
            {
                if (err != CalcError.None) stk.Error = err;
                return result;
            }
            

            var address = a.Ranges.First();

            // When the reader is dirty, the result is a one-column array of row numbers. Relative
            // rows are shifted by RowOffset + ExtraRowOffset, and absolute rows are used as they
            // are.
            if (sheet.IsDirty)
            {
                // return one-col array
                var values = new CellMatrix(address.ResolveRowCount(stk.RowOffset), 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                var rn = 0;
                if (address.IsRowRelative)
				{
					rn = stk.RowOffset + stk.ExtraRowOffset + address.Row;
				}
                else
                {
                    rn = address.Row;
                }
                for (int i = 0; i < address.RowCount; i++)
                {
                    // Row numbers wrap modulo 1048576 before the +1, so a zero-based row of
                    // 1048575 followed by one more step gives 0 and then row 1.
                    values[i, 0] = new CalcValue { NumberValue = (rn + i) % 1048576 + 1 };
                }
                result.OnArea(values);
            }
            else
            {
                // Otherwise a single row number is computed through ComputeRow.
                var row = ComputeRow(stk, address);
                result.OnNumber(row);
            }
            
            // An error left by a passing CheckReference is still copied into the context after the
            // result is built.
            if (err != CalcError.None) stk.Error = err;
            
            return result;
		}

		/// <summary>
		/// Computes one 1-based row number for a reference: the row of a single-row reference, or
		/// the ColumnAnchor-th row of a reference that spans several rows.
		/// </summary>
		public static double ComputeRow(EvalContext sheet, CellReference address)
        {
            double num = 0;
            
            if (address.RowCount == 1)
            {
                // single row
                if (address.IsRowRelative)
                {
                    // For a relative single row the offsets are added and the sum wraps modulo
                    // 1048576; an absolute row is simply the zero-based row plus 1.
                    num = (sheet.RowOffset + sheet.ExtraRowOffset + address.Row) % 1048576 + 1;
                }
                else
                {
                    num = address.Row + 1;
                }
            }
            else
            {
                // multiple rows
                if (sheet.ColumnAnchor >= address.RowCount && sheet.Error == CalcError.None) sheet.Error = CalcError.NA;

                if (address.IsRowRelative)
                {
                    num = (sheet.RowOffset + sheet.ExtraRowOffset + sheet.ColumnAnchor + address.Row) % 1048576 + 1;
                }
                else
                {
                    // For example, an absolute reference starting at zero-based row 9 with
                    // ColumnAnchor 1 gives 9 + 1 + 1 = 11.
                    num = address.Row + sheet.ColumnAnchor + 1;
                }
            }
            return num;
        }
    }

    /// <summary>
    /// ROWS: returns the row count of its range argument.
    /// </summary>
    internal class RowsFunction : NumberFunction
    {
        public RowsFunction() : base(new string[] { "ROWS" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
            this.IsRangeResult = true;
        }

        protected override double EvaluateNumber(EvalContext lll, ArgumentReader sheet)
        {
            CalcError a = CalcError.None;
            var result = sheet.EvaluateAt(lll, 0);
            // If CheckRange fails, 0 is returned whether or not an error was recorded, because the
            // return on the same line runs unconditionally.
            if (!ReferenceChecks.CheckRange(ref a, result)) {
                if (a != CalcError.None) lll.Error = a; return 0;
            }

            // not number
            if (result.IsVolatile && result.ValueCategory != ValueKind2.Number) {
                if (a == CalcError.None) a = result.ValueCategory == ValueKind2.Error ? result.ErrorValue : CalcError.Value;
                if (a != CalcError.None)lll.Error = a;  return 0;
            }


            // An error that CheckRange reports without failing is still passed on, together with
            // the row count.
            if (a != CalcError.None) lll.Error = a;
            return result.RowCount;
        }
    }

    /// <summary>
    /// COLUMN with no argument: the column number of the formula's own position.
    /// </summary>
    internal class ColumnFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public ColumnFunction() : base(new string[] { "COLUMN" })
        {
            this.ResultCategory = AxisKind.Column;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext lll, ArgumentReader sheet)
        {
            CalcReferenceBase result;

            // In an array formula the result is a one-row array with lll.RowAnchor entries, each
            // ColumnOffset + i + 1; for example, ColumnOffset 2 and RowAnchor 3 give 3, 4 and 5.
            if (sheet.Host.Options == FormulaContext3.ArrayFormula)
            {
                // return one-row array
                result = new CalcRange(sheet.Host, true);
                
                CellMatrix values = new CellMatrix(1, lll.RowAnchor, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (int i = 0; i < lll.RowAnchor; i++)
                    values[0, i] = new CalcValue { NumberValue = lll.ColumnOffset + i + 1 };
                result.OnArea(values);

                return result;
            }
            else
            {
                result = new CalcRange(sheet.Host, true);
                // Outside array formulas the result is simply ColumnOffset + 1.
                result.OnNumber(lll.ColumnOffset + 1);
                return result;
            }
        }
    }

    /// <summary>
    /// COLUMN(reference): the column numbers of the first range in the reference.
    /// </summary>
    internal class ColumnReferenceFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public ColumnReferenceFunction() : base(new string[] { "COLUMN" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
            this.ResultFormat = ArrayFormulaFlags.CalclateAsArrayInArrayFormula;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext lll, ArgumentReader sheet)
        {
            CalcReferenceBase x = sheet.EvaluateAt(lll, 0);

            CalcError err = CalcError.None;
            CalcReferenceBase result = new CalcRange(sheet.Host, true);
            
            // The argument must pass CheckReference; if it fails, any error the check reports is
            // copied into the context and an empty result is returned.
            if (!ReferenceChecks.CheckReference(ref err, x)) {
                if (err != CalcError.None) lll.Error = err;
                return result;
            }
            

            // The ranges are resolved against the current sheet's name, and any error from
            // GetRanges is kept in err and passed on at the end.
            var address = x.GetRanges(lll.Sheet.Name, ref err).First();

            // When the reader is dirty, the result is a one-row array of column numbers. Relative
            // columns are shifted by ColumnOffset alone; no extra offset is applied, unlike the
            // row case.
            if (sheet.IsDirty)
            {
				// return one-row array
				var values = new CellMatrix(1, address.ResolveColumnCount(lll.ColumnOffset), default(CalcValue), ArrayOptions.Default, AllocationKind.None);
				var cn = 0;
				if (address.IsColumnRelative)
				{
					cn = lll.ColumnOffset + address.Column;
				}
				else
				{
					cn = address.Column;
				}
                for (int i = 0; i < address.ColumnCount; i++)
				{
					// Column numbers wrap modulo 16384 before the +1.
					values[0, i] = new CalcValue { NumberValue = (cn + i) % 16384 + 1 };
				}
                result.OnArea(values);
            }
            else
            {
                var col = ComputeColumn(lll, address);
                result.OnNumber(col);
            }

            if (err != CalcError.None) lll.Error = err;

            return result;
        }

        /// <summary>
        /// Computes one 1-based column number for a reference: the column of a single-column
        /// reference, or the CurrentColumn-th column of a reference that spans several columns.
        /// </summary>
        public static double ComputeColumn(EvalContext sheet, CellReference address)
        {
            double num = 0;
            if (address.ColumnCount == 1)
            {
                if (address.IsColumnRelative)
                {
                    // For example, with ColumnOffset 16383 and relative column 1, the sum 16384
                    // wraps to 0 and gives column 1.
                    num = (sheet.ColumnOffset + address.Column) % 16384 + 1;
                }
                else
                {
                    num = address.Column + 1;
                }
            }
            else
            {
                // With several columns, a CurrentColumn past the last column sets #N/A, but only
                // when no error is set yet, and a number is still computed.
                if (sheet.CurrentColumn >= address.ColumnCount && sheet.Error == CalcError.None)
                    sheet.Error = CalcError.NA;

                if (address.IsColumnRelative)
                {
                    num = (sheet.ColumnOffset + address.Column + sheet.CurrentColumn ) % 16384 + 1;
                }
                else
                {
                    num = address.Column + sheet.CurrentColumn + 1;
                }
            }
            return num;
        }
    }

    /// <summary>
    /// COLUMNS: the column counterpart of ROWS, with the same checks in the same order.
    /// </summary>
    internal class ColumnsFunction : NumberFunction
    {
        public ColumnsFunction() : base(new string[] { "COLUMNS" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
            this.IsRangeResult = true;
        }

        protected override double EvaluateNumber(EvalContext lll, ArgumentReader sheet)
        {
            CalcError a = CalcError.None;
            var result = sheet.EvaluateAt(lll, 0);
            if (!ReferenceChecks.CheckRange(ref a, result))
            {
                // As in ROWS, 0 is returned whenever CheckRange fails, whether or not an error was
                // set.
                if (a != CalcError.None) lll.Error = a; return 0;
            }

            // not number
            if (result.IsVolatile && result.ValueCategory != ValueKind2.Number)
            {
                // A non-number result flagged IsVolatile passes on its own error, or gives #VALUE!
                // when it is not an error.
                if (a == CalcError.None) a = result.ValueCategory == ValueKind2.Error ? result.ErrorValue : CalcError.Value;
                if (a != CalcError.None) lll.Error = a; return 0;
            }

            if (a != CalcError.None) lll.Error = a;
            return result.ColumnCount;
        }
    }
#endregion

#region  LOOKUP_VALUES

    /// <summary>
    /// Two-argument LOOKUP: the same range serves as both lookup and result vector.
    /// </summary>
    internal class LookupVectorFunction : ElementFunction
    {
        public LookupVectorFunction() : base(new string[] { "LOOKUP" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value });
            this.IsRangeResult = true;
        }

        protected override CalcValue EvaluateValue(EvalContext lll, ArgumentReader sheet)
        {
            CalcValue v = sheet.GetScalarAt(lll, 0);
            var oryu = sheet.EvaluateAt(lll, 1);
            // The same object is passed twice, so Lookup takes its ReferenceEquals branch and
            // returns from the last row or column of that range.
            return LookupFunction.Lookup(lll, v, oryu, oryu);
        }
    }

    /// <summary>
    /// Three-argument LOOKUP: searches one vector and returns the value at the matching position of
    /// a second vector.
    /// </summary>
    internal class LookupFunction : ElementFunction
    {
        public LookupFunction() : base(new string[] { "LOOKUP" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value, ArgumentValueFlags.Value });
            this.IsRangeResult = true;
        }

        protected override CalcValue EvaluateValue(EvalContext lll, ArgumentReader sheet)
        {
            CalcValue v = sheet.GetScalarAt(lll, 0);
            var lookupVector = sheet.EvaluateAt(lll, 1);
            var resultVector = sheet.EvaluateAt(lll, 2);
            return Lookup(lll, v, lookupVector, resultVector);
        }

        /// <summary>
        /// Shared core of both LOOKUP forms. It validates both vectors, picks a search direction,
        /// finds a position and maps that position into the result vector; errors are reported
        /// through lll.Error, with an empty value returned.
        /// </summary>
        public static CalcValue Lookup(EvalContext lll, CalcValue v, CalcReferenceBase tata, CalcReferenceBase nan)
        {
            CalcValue result = default(CalcValue);

            // An error already present in the context short-circuits the whole lookup.
            if (lll.Error != CalcError.None) return result;

            if (v.RawType == ValueKind2.Error)
            {
                lll.Error = v.ErrorValue;
                return result;
            }

            // A null or empty lookup vector, or a null result vector, gives #VALUE!.
            if (tata == null || tata.ColumnCount == 0 || tata.RowCount == 0 || nan == null)
            {
                lll.Error = CalcError.Value;
                return result;
            }

            // lookup vector not number
            if (tata.IsVolatile)
            {
                switch (tata.ValueCategory)
                {
                    case ValueKind2.Error:
                        lll.Error = tata.ErrorValue;
                        return result;
                    case ValueKind2.Empty:
                    case ValueKind2.Text:
                    case ValueKind2.Logical:
                    case ValueKind2.UserDefined:
                        lll.Error = CalcError.Value;
                        return result;
                }
            }

            // result vector not number
            if (nan.IsVolatile)
            {
                switch (nan.ValueCategory)
                {
                    case ValueKind2.Error:
                        lll.Error = nan.ErrorValue;
                        return result;

                    case ValueKind2.Empty:
                    case ValueKind2.Text:
                    case ValueKind2.Logical:
                    case ValueKind2.UserDefined:
                        lll.Error = CalcError.Value;
                        return result;
                }
            }

            // returns -1 if not found
            int pl = -1;


            // A range that is taller than it is wide, or square, is searched down its rows; a
            // wider one is searched across. So 3x1 and 2x2 search vertically, and 1x3 searches
            // horizontally.
            if (tata.RowCount >= tata.ColumnCount)
            {
                // The trailing 1 is the same mode value that HLOOKUP and VLOOKUP pass for an
                // approximate range lookup, so LOOKUP always matches in that mode.
                pl = tata.MatchIndex(v, true, 0, 1);
            }
            else
            {
                pl = tata.MatchIndex(v, false, 0, 1);
            }

            // A negative index means no match: #N/A is set unless an error is already present.
            if (pl < 0)
            {
                if (lll.Error == CalcError.None) lll.Error = CalcError.NA;
                return result;
            }

            if (object.ReferenceEquals(nan, tata))
            {
                // In the two-argument form the value comes from the last column, for vertical
                // searches, or the last row, for horizontal ones; in a 3x2 range, a match at row 1
                // returns cell (1,1).
                if (tata.RowCount >= tata.ColumnCount) return tata.GetCell(pl, tata.ColumnCount - 1);
                else return tata.GetCell(tata.RowCount - 1, pl);
            }

            // A single-column result vector is indexed by the matched position. Because this test
            // comes first, a 1x1 result is always handled here.
            if (nan.ColumnCount == 1)
            {
                // A position past the end of both vectors gives #N/A.
                if (pl >= nan.RowCount && pl >= tata.RowCount)
                {
                    if (lll.Error == CalcError.None) lll.Error = CalcError.NA;
                    return result;
                }
                // A single-cell result returns that cell for any matched position.
                if (nan.RowCount == 1) return nan.GetCell(0, 0);

                if (pl < nan.RowCount) return nan.GetCell(pl, 0);

                // A position past the end of the result vector but inside the lookup vector can
                // only be served by reading the sheet, which needs a real reference; any other
                // kind gives #N/A.
                if (nan.RefKind != ReferenceKind2.Reference)
                {
                    lll.Error = CalcError.NA;
                    return result;
                }

                var err = CalcError.None;
                var kei = nan.GetRanges(lll.Sheet.Name, ref err).First();
                // The error from GetRanges is assigned unconditionally, so a successful call
                // leaves CalcError.None in the context.
                lll.Error = err;

                IWorksheet3 newsheet = lll.Sheet;
                // A range with a sheet name is read from that sheet of the workbook, and one
                // without a name from the current sheet.
                if (!string.IsNullOrEmpty(kei.SheetName))
                    newsheet = newsheet.Workbook.Sheets[kei.SheetName];

                // The read extends the result range downward: with a result that starts at
                // zero-based row 10 and a match at 3, the value comes from row 13 of the same
                // column.
                return newsheet.GetCellValueData(kei.Row + pl, kei.Column);
            }
            else if (nan.RowCount == 1)
            {
                if (pl >= nan.ColumnCount && pl >= tata.ColumnCount)
                {
                    if (lll.Error == CalcError.None) lll.Error = CalcError.NA;
                    return result;
                }
                if (pl < nan.ColumnCount) return nan.GetCell(0, pl);

                if (nan.RefKind != ReferenceKind2.Reference)
                {
                    lll.Error = CalcError.NA;
                    return result;
                }

                var err = CalcError.None;
                var kei = nan.GetRanges(lll.Sheet.Name, ref err).First();
                lll.Error = err;

                IWorksheet3 newsheet = lll.Sheet;
                if (!string.IsNullOrEmpty(kei.SheetName))
                     newsheet = newsheet.Workbook.Sheets[kei.SheetName];

                // The read extends the result range to the right, from the first row of the range
                // at column Column + pl.
                return newsheet.GetCellValueData(kei.Row, kei.Column + pl);
            }
			else
			{
                // A result vector with several rows and several columns cannot be indexed by one
                // position, so the result is #N/A.
                if (lll.Error == CalcError.None) lll.Error = CalcError.NA;
                return result;
            }
        }
    }

    /// <summary>
    /// Three-argument HLOOKUP: calls HlookupCore with range lookup set to true.
    /// </summary>
    internal class HlookupFunction : ElementFunction
    {
        public HlookupFunction() : base(new string[] { "HLOOKUP" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value, ArgumentValueFlags.Number });
        }
        protected override CalcValue EvaluateValue(EvalContext lll, ArgumentReader sheet)
        {
            CalcError err = CalcError.None;
            CalcValue result = sheet.GetScalarAt(lll, 0);
            CalcReferenceBase lookupTable = sheet.EvaluateAt(lll, 1);
            double rownum = sheet.GetNumberAt(lll, 2);

            CalcValue res2 = HlookupExtendedFunction.HlookupCore(ref err, result, lookupTable, rownum, true);
            // Only an error reported through err is copied into the context; a #N/A carried as a
            // value is returned as res2.
            if (err != CalcError.None) lll.Error = err;
            return res2;
        }
    }

    /// <summary>
    /// Four-argument HLOOKUP: operand 3 chooses between approximate and exact matching.
    /// </summary>
    internal class HlookupExtendedFunction : ElementFunction
    {
        public HlookupExtendedFunction() : base(new string[] { "HLOOKUP" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value, ArgumentValueFlags.Number, ArgumentValueFlags.Logical });
        }

        protected override CalcValue EvaluateValue(EvalContext lll, ArgumentReader sheet)
        {
            CalcError err = CalcError.None;
            CalcValue result = sheet.GetScalarAt(lll, 0);
            CalcReferenceBase lookupTable = sheet.EvaluateAt(lll, 1);
            double rownum = sheet.GetNumberAt(lll, 2);
            bool rangeLookup = sheet.GetLogicalAt(lll, 3);

            CalcValue res2 = HlookupCore(ref err, result, lookupTable, rownum, rangeLookup);
            if (err != CalcError.None) lll.Error = err;
            return res2;
        }

        /// <summary>
        /// Searches across a single-area table for the lookup value and returns the cell in the
        /// requested row of the matched column. Argument errors are reported through err, while
        /// "not found" comes back as a #N/A value.
        /// </summary>
        public static CalcValue HlookupCore(ref CalcError err, CalcValue lookupValue, CalcReferenceBase lookupTable, double rownum, bool rangeLookup)
        {
            CalcValue result = default(CalcValue);
            if (lookupValue.RawType == ValueKind2.Error)
            {
                err = lookupValue.ErrorValue;
                return result;
            }

            // A null table or one with several areas skips the search and falls through to the
            // #N/A value.
            if (lookupTable != null && lookupTable.AreaCount == 1)
            {
                // For a table flagged IsVolatile, an Error category passes on its error, Text
                // gives #VALUE!, and every other listed category gives #N/A.
                if (lookupTable.IsVolatile)
                {
                    switch (lookupTable.ValueCategory)
                    {
                        case ValueKind2.Error:
                            err = lookupTable.ErrorValue;
                            return result;
                        case ValueKind2.Text:
                            err = CalcError.Value;
                            return result;
                        case ValueKind2.Empty:
                        case ValueKind2.Number:
                        case ValueKind2.Logical:
                        case ValueKind2.UserDefined:
                            err = CalcError.NA;
                            return result;
                    }
                }

                if (err != CalcError.None) return result;

                // The row number is 1-based and truncated: a value below 1 gives #VALUE!, and a
                // row past the table gives #REF!; for example, 3 in a two-row table gives index 2,
                // which is 2 or more, so #REF!.
                int row = (int)rownum - 1;
                if (row < 0)
                {
                    err = CalcError.Value;
                    return result;
                }
                if (row >= lookupTable.RowCount)
                {
                    err = CalcError.Ref;
                    return result;
                }

                // Mode 1 is passed for an approximate match and 0 for an exact one, and the search
                // runs horizontally.
                int column = lookupTable.MatchIndex(lookupValue, false, 0, rangeLookup ? 1 : 0);
                if (column >= 0) return lookupTable.GetCell(row, column);
            }

            // A failed search sets the error on the returned value, not in err, so callers see no
            // error in err.
            result.ErrorValue = CalcError.NA;
            return result;
        }
    }

    /// <summary>
    /// Three-argument VLOOKUP: calls VlookupCore with range lookup set to true, passing the host
    /// culture for parsing text.
    /// </summary>
    internal class VlookupFunction : ElementFunction
    {
        public VlookupFunction() : base(new string[] { "VLOOKUP" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value, ArgumentValueFlags.Number });
        }
        protected override CalcValue EvaluateValue(EvalContext lll, ArgumentReader sheet)
        {
            CalcError err = CalcError.None;
            CalcValue result = sheet.GetScalarAt(lll, 0);

            CalcReferenceBase lookupTable = sheet.EvaluateAt(lll, 1);
            double num3 = sheet.GetNumberAt(lll, 2);

            CalcValue res2 = VlookupExtendedFunction.VlookupCore(ref err, result, lookupTable, num3, sheet.Host.Culture, true);
            if (err != CalcError.None) lll.Error = err;

            return res2;
        }
    }

    /// <summary>
    /// Four-argument VLOOKUP: operand 3 chooses between approximate and exact matching.
    /// </summary>
    internal class VlookupExtendedFunction : ElementFunction
    {
        public VlookupExtendedFunction() : base(new string[] { "VLOOKUP" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value, ArgumentValueFlags.Number, ArgumentValueFlags.Logical });
        }
        protected override CalcValue EvaluateValue(EvalContext stk, ArgumentReader sheet)
        {
            CalcError err = CalcError.None;
            CalcValue result = sheet.GetScalarAt(stk, 0);
            CalcReferenceBase lookupTable = sheet.EvaluateAt(stk, 1);
            double num3 = sheet.GetNumberAt(stk, 2);
            bool lbo = sheet.GetLogicalAt(stk, 3);

            CalcValue res2 = VlookupCore(ref err, result, lookupTable, num3, sheet.Host.Culture, lbo);
            if (err != CalcError.None) stk.Error = err;
            return res2;
        }

        /// <summary>
        /// Vertical counterpart of HlookupCore: it checks the column number against the table width
        /// and searches down the table, returning the cell in the matched row at the requested
        /// column.
        /// </summary>
        public static CalcValue VlookupCore(ref CalcError err, CalcValue lookupValue, CalcReferenceBase lookupTable, double colnum, InvariantFormats formats, bool rangeLookup = true)
        {
            CalcValue result = default(CalcValue);
            // An error passed in by the caller stops the lookup before anything else is done.
            if (err != CalcError.None) return result;

            if (lookupValue.RawType == ValueKind2.Error)
            {
                err = lookupValue.ErrorValue;
                return result;
            }

            if (lookupTable != null && lookupTable.AreaCount == 1)
            {
                // For a table flagged IsVolatile, every category ends the lookup: an error passes
                // on its own error, and any other kind gives #N/A.
                if (lookupTable.IsVolatile)
                {
                    ValueKind2 category = lookupTable.ValueCategory;
                    if (category == ValueKind2.Error)
                    {
                        err = lookupTable.ErrorValue;
                        return result;
                    }
                    if (category == ValueKind2.Text)
                    {
                        // For a text category, the text is parsed as a number with the given
                        // formats; a parse failure is reported as its own error, and a successful
                        // parse still ends in #N/A.
                        ValueConversion.ParseNumber(lookupTable.TextValue, ref err, formats);
                        if (err == CalcError.None) err = CalcError.NA;
                        return result;
                    }
                    err = CalcError.NA;
                    return result;
                }

                // The column number is 1-based and truncated: a value below 1 gives #VALUE!, and a
                // column past the table width gives #REF!.
                int column = (int)colnum - 1;
                if (column < 0)
                {
                    err = CalcError.Value;
                    return result;
                }
                if (column >= lookupTable.ColumnCount)
                {
                    err = CalcError.Ref;
                    return result;
                }

                // Mode 1 is passed for an approximate match and 0 for an exact one, and the search
                // runs vertically.
                int row = lookupTable.MatchIndex(lookupValue, true, 0, rangeLookup ? 1 : 0);
                if (row >= 0) return lookupTable.GetCell(row, column);
            }

            result.ErrorValue = CalcError.NA;
            return result;
        }
    }
#endregion

#region XLOOKUP_XMATCH

    /// <summary>
    /// XLOOKUP: six operands, with match mode and search mode built with 0 and 1 as their operand
    /// defaults.
    /// </summary>
    internal class XlookupFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public XlookupFunction() : base(new string[] { "XLOOKUP" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Element), 
                                                        new Operand(ArgumentValueFlags.Value), 
                                                        new Operand(ArgumentValueFlags.Value),
                                                        new Operand(ArgumentValueFlags.Value),
                                                        new Operand(ArgumentValueFlags.Number, 0, false, false),
                                                        new Operand(ArgumentValueFlags.Number, 1, false, false)               
            });
            
            this.ResultFormat = ArrayFormulaFlags.LookResultAsSingleValue;
            this.IsRangeResult = true;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext stk, ArgumentReader sheet)
        {
            // All six operands, including if_not_found, are evaluated before any check, even when
            // a match is later found.
            var lookupVal = sheet.GetScalarAt(stk, 0);
            var lookupVec = sheet.EvaluateAt(stk, 1);
            var rtnVec = sheet.EvaluateAt(stk, 2);
            CalcReferenceBase iftnf = sheet.EvaluateAt(stk, 3);
            var matchmode = (int)sheet.GetNumberAt(stk, 4);
            var searchmode = (int)sheet.GetNumberAt(stk, 5);

            // The checks run in this order: an error lookup value; a null or constant-error lookup
            // array; a null or constant-error return array; the mode values; a two-dimensional
            // lookup array; and multiple areas.
            if (lookupVal.RawType == ValueKind2.Error)
            {
                //error passed to the fuction
                stk.Error = lookupVal.ErrorValue;
                return null;
            }

            //argument validation    
            if (lookupVec == null)
            {
                stk.Error = CalcError.Value;
                return null;
            }

            if (lookupVec.RefKind == ReferenceKind2.Const && lookupVec.ValueType == ValueKind2.Error)
            {
                stk.Error = lookupVec.ErrorValue;
                return null;
            }

            if (rtnVec == null)
            {
                stk.Error = CalcError.Value;
                return null;
            }

            if (rtnVec.RefKind == ReferenceKind2.Const && rtnVec.ValueType == ValueKind2.Error)
            {
                stk.Error = rtnVec.ErrorValue;
                return null;
            }
            
            // Only match modes 0, -1, 1 and 2 are accepted.
            if ((matchmode != 0) && (matchmode != -1) && (matchmode != 1) && (matchmode != 2))
            {
                stk.Error = CalcError.Value;
                return null;
            }

            // Only search modes 1, -1, 2 and -2 are accepted.
            if ((searchmode != 1) &&
                (searchmode != -1) &&
                (searchmode != 2) &&
                (searchmode != -2))
            {
                stk.Error = CalcError.Value;
                return null;
            }


            if ((lookupVec.RowCount > 1) && (lookupVec.ColumnCount > 1))
            {
                //two dimensional lookup_array
                stk.Error = CalcError.Value;
                return null;
            }

            // More than one area in either array gives #N/A rather than #VALUE!.
            if ((lookupVec.AreaCount > 1) || (rtnVec.AreaCount > 1))
            {
                stk.Error = CalcError.NA;
                return null;
            }

            //vertical fromula
            var vertical_search = false;
            //lookup_array size is 1
            var single_lookup_val = false;

            // Since two-dimensional lookup arrays were rejected above, a single column means a
            // vertical search and anything else a horizontal one; a 1x1 array counts as vertical
            // and as a single lookup value.
            if (lookupVec.ColumnCount == 1)
            {
                vertical_search = true;
                if (lookupVec.RowCount == 1)
                {
                    single_lookup_val = true;
                }
            }

            // With a single lookup cell, the return array may have any one-dimensional shape.
            if (single_lookup_val)
            {
                //return_array can be an array, but only one dim
                if ((rtnVec.RowCount > 1) && (rtnVec.ColumnCount > 1))
                {
                    stk.Error = CalcError.Value;
                    return null;
                }
            }
            else
            {
                //the length of horizontally, or vertically lookup array, 
                //should be the same as the return array supplied to the function
                if ((vertical_search && (lookupVec.RowCount != rtnVec.RowCount)) ||
                        ((!vertical_search) && (lookupVec.ColumnCount != rtnVec.ColumnCount)))
                {
                    stk.Error = CalcError.Value;
                    return null;
                }
            }


            //wildcard match requires search mode 1 or -1
            if ((matchmode == 2) && (searchmode != 1) && (searchmode != -1))
            {
                stk.Error = CalcError.Value;
                return null;
            }

            // FindIndex returns a zero-based position along the search axis, or a negative value
            // when nothing matches.
            var pl = lookupVec.FindIndex(lookupVal, vertical_search, 0, matchmode, searchmode);
            
            if (pl < 0)
            {
                // When nothing is found, a non-null if_not_found is returned as it stands; without
                // one, the result is #N/A.
                if (iftnf != null) return iftnf;
                stk.Error = CalcError.NA;
                return null;
            }

            CalcError ce;
            CellReference address, target;
            // If the return array is a reference, the result is a new reference to the matching
            // slice instead of copied values.
            if (rtnVec.RefKind == ReferenceKind2.Reference)
            {
                ce = CalcError.None;
                address = rtnVec.GetRanges(stk.Sheet.Name, ref ce).First();
                target = default(CellReference);
                target.SheetIndex = address.SheetIndex;
                // The flags mark the target as a range with both its row and its column set.
                target.Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range;
                target.SheetName = address.SheetName;

                // With a single lookup cell, the whole return range is returned whatever the
                // position.
                if (single_lookup_val){
                    target.Row = address.Row;
                    target.Column = address.Column;
                    target.LastRow = address.LastRow;
                    target.LastColumn = address.LastColumn;
                }
                else if (vertical_search){
                    target.Row = address.Row + pl;
                    target.Column = address.Column;
                    target.LastRow = target.Row;
                    target.LastColumn = address.LastColumn;
                }
                else{
                    target.Row = address.Row;
                    target.Column = address.Column + pl;
                    target.LastRow = address.LastRow;
                    target.LastColumn = target.Column;
                }
                    
                var sinl1 = new CalcRange(stk.Context, true);
                sinl1.SetReference(target);
                return sinl1;
            }
            else
            {
                
                // For a return array that is not a reference, the matching slice is copied into a
                // new array.
                CellMatrix array2 = null;
                if (vertical_search)
                {
                    // A vertical search copies row pl into a 1xN array.
                    array2 = new CellMatrix(1, rtnVec.ColumnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                    for (var i = 0; i < rtnVec.ColumnCount; i++)
                    {
                        CalcValue value = rtnVec.GetCell(pl, i);
                        array2[0, i] = value;
                    }
                }
                else
                {
                    // A horizontal search copies column pl into an Nx1 array.
                    array2 = new CellMatrix(rtnVec.RowCount, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                    for (var j = 0; j < rtnVec.RowCount; j++)
                    {
                        CalcValue value2 = rtnVec.GetCell(j, pl);
                        array2[j, 0] = value2;
                    }
                }

                var sinl2 = new CalcRange(stk.Context, true);
                sinl2.OnArea(array2);
                return sinl2;
            }
        }
    }

	/// <summary>
	/// Two-argument XMATCH: calls XMatchPosition with match type 0 and search mode 1, and returns
	/// the position as a number.
	/// </summary>
	internal class XmatchFunction : NumberFunction
	{
		public XmatchFunction() : base(new string[]{"XMATCH"})
		{
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, 
                                                        ArgumentValueFlags.Value 
            });

            this.IsRangeResult = true;
        }

		protected override double EvaluateNumber(EvalContext v, ArgumentReader context)
        {            
            CalcError err = CalcError.None;
            var lookupval = context.GetScalarAt(v, 0);
            var lookupvec = context.EvaluateAt(v, 1);

            var i = XMatchFunction.XMatchPosition(ref err, lookupval, lookupvec,  0, 1);
            // Only an error reported through err is copied into the context.
            if (err != CalcError.None) v.Error = err;
            return i;
        }
    }


	/// <summary>
	/// Three-argument XMATCH: the match type comes from operand 2, truncated to int, while the
	/// search mode stays 1.
	/// </summary>
	internal class XmatchWithModeFunction : NumberFunction
	{
		public XmatchWithModeFunction() : base(new string[]{"XMATCH"})
		{
			this.FixedArguments = new OperandList(new ArgumentValueFlags[]{ ArgumentValueFlags.Element, 
                                                        ArgumentValueFlags.Value, 
                                                        ArgumentValueFlags.Number                    
            });

			this.IsRangeResult = true;
		}

        protected override double EvaluateNumber(EvalContext v, ArgumentReader context)
        {            
            CalcError err = CalcError.None;
            
            var lookupval = context.GetScalarAt(v, 0);
            var lookupvec = context.EvaluateAt(v, 1);
            double match_type_d = context.GetNumberAt(v, 2);
            
            // A match type of 1.9, for example, is passed as 1.
            var i = XMatchFunction.XMatchPosition(ref err, lookupval, lookupvec, (int)match_type_d, 1);
            if (err != CalcError.None) v.Error = err;
            return i;
        }
	}
#endregion

}
