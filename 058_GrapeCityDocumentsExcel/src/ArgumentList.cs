/*
 * Holds the ordered arguments of one function call and reads them by index for the function's
 * implementation. A list is built either from raw .NET values, which the constructor wraps in
 * Argument subclasses, or from existing Argument objects. FillFromParams then replaces missing or
 * fallback slots with each parameter's default value. Slots may stay null; the readers that check
 * for this return null. Every Get*At reader and EvaluateAt keep an error already pending in the
 * EvalContext: they clear it, evaluate, then restore it, so the argument's own error is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal class ArgumentList : ArgumentReader
	{
		public int Count
		{
			get
			{
				return this.arguments.Count;
			}
		}

		public IEnumerable<Argument> Items
		{
			get
			{
				return this.arguments;
			}
		}

		public CalcContext Context
		{
			get
			{
				return this.context;
			}
			set
			{
				// Assigning a context pushes it to every non-null argument, so a ReferenceArgument
				// also re-points its target's owner sheet.
				this.context = value;
				foreach (Argument argument in this.arguments)
				{
					if (argument != null)
					{
						argument.Context = value;
					}
				}
			}
		}

		public FormulaContext3 CurrentNumberFormat
		{
			get
			{
				return this.Context.NumberFormat;
			}
		}

		public InvariantFormats Formatting
		{
			get
			{
				return this.Host.Culture;
			}
		}

		public CalcSettings Settings
		{
			get
			{
				return this.Host.SheetContext;
			}
		}

		public CalcContext2 Host
		{
			get
			{
				return this.Context.Sheet;
			}
		}

		public bool IsDirty
		{
			get
			{
				return this.dirty;
			}
			set
			{
				this.dirty = value;
			}
		}

		public ArgumentList(FormulaFunction function, params object[] values) : this(null, function, values)
		{
		}

		public ArgumentList(CalcContext context, FormulaFunction function, params object[] values)
		{
			this.context = context;
			// Without a context, a DefaultCalcContext is used, whose sheet is a stub sheet
			// context.
			bool flag = this.context == null;
			if (flag)
			{
				this.context = new DefaultCalcContext();
			}
			// A null params array, meaning null passed as the whole array, gives one empty slot
			// rather than none.
			bool flag2 = values == null;
			if (flag2)
			{
				this.arguments.Add(null);
			}
			else
			{
				foreach (object value in values)
				{
					// Each value is wrapped according to its runtime type. The listed integer and
					// floating types become a double NumberArgument. Two-dimensional double arrays
					// and CellMatrix values become an area range on the context's sheet. Null
					// keeps an empty slot, and any other type throws ArgumentException.
					if (value is CalcReferenceBase)
					{
						this.arguments.Add(new ReferenceArgument(value as CalcReferenceBase));
					}
					else if (value is string)
					{
						this.arguments.Add(new TextArgument((string)value));
					}
					else if (value is bool)
					{
						this.arguments.Add(new LogicalArgument((bool)value));
					}
					else if (value is CalcError)
					{
						this.arguments.Add(new ErrorArgument((CalcError)value));
					}
					else if (value is int || value is double || value is float || value is long || value is byte || value is uint || value is ushort)
					{
						double number = Convert.ToDouble(value);
						this.arguments.Add(new NumberArgument(number));
					}
					else if (value is double[,])
					{
						var range = new CalcRange(this.context.Sheet, true);
						range.SetNumbers((double[,])value);
						this.arguments.Add(new ReferenceArgument(range));
					}
					else if (value is CellMatrix)
					{
						var range2 = new CalcRange(this.context.Sheet, true);
						range2.OnArea((CellMatrix)value);
						this.arguments.Add(new ReferenceArgument(range2));
					}
					else if (value == null)
					{
						this.arguments.Add(null);
					}
					else
					{
						throw new ArgumentException("values");
					}
				}
			}
			// Defaults are filled before the loop below because FillFromParams creates new
			// arguments, and these also need this context.
			this.FillFromParams(function);
			foreach (Argument argument in this.arguments)
			{
				bool flag3 = argument != null;
				if (flag3)
				{
					argument.Context = this.context;
				}
			}
		}

		public ArgumentList(CalcContext context, List<Argument> arguments)
		{
			// The given list is held by reference, not copied, so the caller's later changes to it
			// show here. Context is set through the property so every argument receives it.
			this.arguments = arguments;
			this.Context = context;
		}

		public void FillFromParams(FunctionCallInfo info)
		{
			// First pass: a slot that is empty or holds an earlier default is cleared. When
			// FixedArguments has a parameter at that index, the slot is refilled with that
			// parameter's default; otherwise it stays null.
			for (int i = 0; i < this.Count; i++)
			{
				bool flag = this.arguments[i] == null || this.arguments[i].IsFallback;
				if (flag)
				{
					this.arguments[i] = null;
					bool flag2 = info != null && i < info.FixedArguments.Count;
					if (flag2)
					{
						Argument argument = null;
						object value = info.FixedArguments.Items[i].Value;
						bool flag3 = value != null;
						if (flag3)
						{
							// An Element default is unpacked by its own value type. A null value
							// or an unhandled type falls through to EmptyArgument.
							switch (info.FixedArguments.Items[i].Type)
							{
							case ArgumentValueFlags.Number:
								argument = new NumberArgument((double)value);
								break;
							case ArgumentValueFlags.Text:
								argument = new TextArgument((string)value);
								break;
							case ArgumentValueFlags.Logical:
								argument = new LogicalArgument((bool)value);
								break;
							case ArgumentValueFlags.Element:
							{
								CalcValue element = (CalcValue)value;
								switch (element.Type)
								{
								case ValueKind2.Number:
									argument = new NumberArgument(element.NumberValue);
									break;
								case ValueKind2.Text:
									argument = new TextArgument(element.TextValue);
									break;
								case ValueKind2.Logical:
									argument = new LogicalArgument(element.LogicalValue);
									break;
								case ValueKind2.Error:
									argument = new ErrorArgument(element.ErrorValue);
									break;
								}
								break;
							}
							default:
								break;
							}
						}
						bool flag4 = argument == null;
						if (flag4)
						{
							argument = new EmptyArgument();
						}
						// Marking the filled slot as fallback lets a later call replace it and
						// makes IsPending report false.
						argument.IsFallback = true;
						this.arguments[i] = argument;
					}
				}
			}
			// Second pass: defaults are appended for parameters the call left out, except for
			// special functions. For example, three fixed parameters with one supplied argument
			// give Count 1, so indices 1 and 2 are added.
			bool flag5 = info != null && !info.IsSpecial && this.Count < info.FixedArguments.Count;
			if (flag5)
			{
				for (int j = this.Count; j < info.FixedArguments.Count; j++)
				{
					// The null placeholder grows the list so the assignment at index j below is in
					// range.
					this.arguments.Add(null);
					object value2 = info.FixedArguments.Items[j].Value;
					Argument argument2 = null;
					bool flag6 = value2 != null;
					if (flag6)
					{
						switch (info.FixedArguments.Items[j].Type)
						{
						case ArgumentValueFlags.Number:
							argument2 = new NumberArgument((double)value2);
							break;
						case ArgumentValueFlags.Text:
							argument2 = new TextArgument((string)value2);
							break;
						case ArgumentValueFlags.Logical:
							argument2 = new LogicalArgument((bool)value2);
							break;
						case ArgumentValueFlags.Element:
						{
							CalcValue element2 = (CalcValue)value2;
							switch (element2.Type)
							{
							case ValueKind2.Number:
								argument2 = new NumberArgument(element2.NumberValue);
								break;
							case ValueKind2.Text:
								argument2 = new TextArgument(element2.TextValue);
								break;
							case ValueKind2.Logical:
								argument2 = new LogicalArgument(element2.LogicalValue);
								break;
							case ValueKind2.Error:
								argument2 = new ErrorArgument(element2.ErrorValue);
								break;
							}
							break;
						}
						default:
							break;
						}
					}
					bool flag7 = argument2 == null;
					if (flag7)
					{
						argument2 = new EmptyArgument();
					}
					argument2.IsFallback = true;
					this.arguments[j] = argument2;
				}
			}
		}

		public ArgumentReader SliceFrom(int start)
		{
			// The new list shares these arguments rather than copying them. A start at or beyond
			// Count gives an empty list, and a negative start throws from the indexer.
			List<Argument> list = new List<Argument>();
			for (int i = start; i < this.Count; i++)
			{
				list.Add(this.arguments[i]);
			}
			return new ArgumentList(this.Context, list)
			{
				Context = this.Context
			};
		}

		public CalcReferenceBase[] EvaluateFrom(EvalContext context, int start)
		{
			// Returns null, not an empty array, when nothing lies at or after start. For example,
			// Count 5 with start 2 gives three results, from indices 2, 3 and 4.
			bool flag = start >= this.Count;
			CalcReferenceBase[] result;
			if (flag)
			{
				result = null;
			}
			else
			{
				CalcReferenceBase[] array = new CalcReferenceBase[this.Count - start];
				for (int i = start; i < this.Count; i++)
				{
					array[i - start] = this.EvaluateAt(context, i);
				}
				result = array;
			}
			return result;
		}

		public CalcReferenceBase EvaluateAt(EvalContext context, int index)
		{
			bool flag = this.arguments[index] == null;
			CalcReferenceBase result;
			if (flag)
			{
				result = null;
			}
			else
			{
				// With an error already pending, the argument is evaluated in a cleared context
				// and the old error is then put back. The argument's own error is lost, and the
				// sheet and owner checks below are skipped.
				bool flag2 = context.Error > CalcError.None;
				if (flag2)
				{
					CalcError error = context.Error;
					context.ResetError();
					CalcReferenceBase reference = this.arguments[index].Evaluate(context);
					context.ResetError();
					context.Error = error;
					result = reference;
				}
				else
				{
					CalcReferenceBase reference2 = this.arguments[index].Evaluate(context);
					bool flag3 = reference2 != null;
					if (flag3)
					{
						// An area with SheetIndex 0 that names a sheet must name one the workbook
						// can find. The first missing sheet turns the whole result into a
						// CalcError.Ref range and sets that error. Once SheetName is found,
						// EndSheetName is not checked.
						foreach (CellReference cellReference in reference2.Ranges)
						{
							bool flag4 = cellReference.SheetIndex == 0;
							if (flag4)
							{
								if (!string.IsNullOrEmpty(cellReference.SheetName))
								{
									bool flag5 = context.Sheet.Workbook.GetSheet(cellReference.SheetName, true) != null;
									if (flag5)
									{
										continue;
									}
									context.Error = CalcError.Ref;
									var range = new CalcRange(context.Context, true);
									range.OnError(CalcError.Ref);
									return range;
								}
								else if (!string.IsNullOrEmpty(cellReference.EndSheetName))
								{
									bool flag6 = context.Sheet.Workbook.GetSheet(cellReference.EndSheetName, true) != null;
									if (!flag6)
									{
										context.Error = CalcError.Ref;
										var range2 = new CalcRange(context.Context, true);
										range2.OnError(CalcError.Ref);
										return range2;
									}
								}
							}
						}
					}
					// A result without an owner is attached to this list's host sheet.
					bool flag7 = reference2 != null && reference2.Owner == null;
					if (flag7)
					{
						reference2.Owner = this.Host;
					}
					result = reference2;
				}
			}
			return result;
		}

		public IEnumerable<CellReference> GetReferencesAt(EvalContext context, int index)
		{
			bool flag = this.arguments[index] == null;
			IEnumerable<CellReference> result;
			if (flag)
			{
				result = null;
			}
			else
			{
				// Uses the same pending-error handling as EvaluateAt. Non-reference arguments give
				// null, as EvaluateReferences does.
				bool flag2 = context.Error > CalcError.None;
				if (flag2)
				{
					CalcError error = context.Error;
					context.ResetError();
					IEnumerable<CellReference> enumerable = this.arguments[index].EvaluateReferences(context);
					context.ResetError();
					context.Error = error;
					result = enumerable;
				}
				else
				{
					result = this.arguments[index].EvaluateReferences(context);
				}
			}
			return result;
		}

		public CalcValue GetScalarAt(EvalContext context, int index)
		{
			// Unlike GetTextAt and EvaluateAt, this does not check for an empty slot, so index
			// must point at a non-null argument.
			bool flag = context.Error > CalcError.None;
			CalcValue result;
			if (flag)
			{
				CalcError error = context.Error;
				context.ResetError();
				CalcValue value = this.arguments[index].EvaluateValue(context);
				context.ResetError();
				context.Error = error;
				result = value;
			}
			else
			{
				result = this.arguments[index].EvaluateValue(context);
			}
			return result;
		}

		public double GetNumberAt(EvalContext context, int index)
		{
			// As in GetScalarAt, the slot at index must be non-null.
			bool flag = context.Error > CalcError.None;
			double result;
			if (flag)
			{
				CalcError error = context.Error;
				context.ResetError();
				double num = this.arguments[index].EvaluateNumber(context);
				context.ResetError();
				context.Error = error;
				result = num;
			}
			else
			{
				result = this.arguments[index].EvaluateNumber(context);
			}
			return result;
		}

		public string GetTextAt(EvalContext context, int index)
		{
			// An empty slot reads as null text.
			bool flag = this.arguments[index] == null;
			string result;
			if (flag)
			{
				result = null;
			}
			else
			{
				bool flag2 = context.Error > CalcError.None;
				if (flag2)
				{
					CalcError error = context.Error;
					context.ResetError();
					string text = this.arguments[index].EvaluateText(context);
					context.ResetError();
					context.Error = error;
					result = text;
				}
				else
				{
					result = this.arguments[index].EvaluateText(context);
				}
			}
			return result;
		}

		public bool GetLogicalAt(EvalContext context, int index)
		{
			// As in GetScalarAt, the slot at index must be non-null.
			bool flag = context.Error > CalcError.None;
			bool result;
			if (flag)
			{
				CalcError error = context.Error;
				context.ResetError();
				bool flag2 = this.arguments[index].EvaluateLogical(context);
				context.ResetError();
				context.Error = error;
				result = flag2;
			}
			else
			{
				result = this.arguments[index].EvaluateLogical(context);
			}
			return result;
		}

		public bool IsPending(int index)
		{
			// True when the slot holds an argument supplied by the call rather than a default from
			// FillFromParams. An empty slot throws.
			return !this.arguments[index].IsFallback;
		}

		public bool IsVolatile(int index)
		{
			return this.arguments[index].IsRange;
		}

		private CalcContext context;

		private List<Argument> arguments = new List<Argument>();

		private bool dirty;
	}
}
