/*
 * Abstract base for one formula-function argument. Subclasses hold a number, text, logical, error,
 * reference or formula value and override the Evaluate methods; the defaults here return null,
 * zero, false or no error. Failures are reported by setting the Error of the EvalContext rather
 * than by throwing. Context supplies the host sheet. Results holds a stack of ArgumentReader
 * objects, such as the ArgumentList that SetReferences pushes.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal abstract class Argument
	{
		public CalcContext2 Host
		{
			get
			{
				return this.Context.Sheet;
			}
		}

		public virtual CalcContext Context
		{
			get
			{
				return this.context;
			}
			set
			{
				this.context = value;
			}
		}

		public virtual bool IsResolved
		{
			get
			{
				return true;
			}
		}

		public virtual bool IsValueOnly
		{
			get
			{
				return this.isValueOnly;
			}
			set
			{
				// The value is stored as true only when the argument is resolved. For a
				// ReferenceArgument whose target is not a formula, setting true stores false.
				this.isValueOnly = (this.IsResolved & value);
			}
		}

		public bool IsFallback
		{
			get
			{
				return this.isFallback;
			}
			set
			{
				this.isFallback = value;
			}
		}

		public ValueKindFlags Kind
		{
			get
			{
				return this.kind;
			}
			set
			{
				this.kind = value;
			}
		}

		public bool IsRange
		{
			get
			{
				return this.isRange;
			}
			set
			{
				this.isRange = value;
			}
		}

		public Stack<ArgumentReader> Results
		{
			get
			{
				// The stack is created on first read, and again after null is assigned, so the
				// getter never returns null.
				bool flag = this.results == null;
				if (flag)
				{
					this.results = new Stack<ArgumentReader>();
				}
				return this.results;
			}
			set
			{
				this.results = value;
			}
		}

		public Stack<ArgumentReader> SavedResults
		{
			get
			{
				return this.savedResults;
			}
			set
			{
				this.savedResults = value;
			}
		}

		public virtual CalcReferenceBase Evaluate(EvalContext context)
		{
			return null;
		}

		public IEnumerable<CellReference> EvaluateReferences(EvalContext context)
		{
			CalcReferenceBase reference = this.Evaluate(context);
			// A reference-kind result yields its areas. Anything else, including null, yields null
			// and sets an error: the reference's own error for a multi-area error constant,
			// otherwise CalcError.Value.
			bool flag = reference != null && reference.RefKind == ReferenceKind2.Reference;
			IEnumerable<CellReference> ranges;
			if (flag)
			{
				ranges = reference.Ranges;
			}
			else
			{
				bool flag2 = reference != null && reference.RefKind == ReferenceKind2.Const && !reference.HasSingleArea && reference.ValueType == ValueKind2.Error;
				if (flag2)
				{
					context.Error = reference.ErrorValue;
				}
				else
				{
					context.Error = CalcError.Value;
				}
				ranges = null;
			}
			return ranges;
		}

		public virtual CalcValue EvaluateValue(EvalContext context)
		{
			return default(CalcValue);
		}

		public virtual double EvaluateNumber(EvalContext context)
		{
			return 0.0;
		}

		public virtual string EvaluateText(EvalContext context)
		{
			return null;
		}

		public virtual bool EvaluateLogical(EvalContext context)
		{
			return false;
		}

		public virtual CalcError GetError(EvalContext context)
		{
			return CalcError.None;
		}

		public virtual void SetReferences(List<CalcReferenceBase> references)
		{
			var list = new List<Argument>();
			foreach (CalcReferenceBase reference in references)
			{
				var argument = new ReferenceArgument(reference);
				list.Add(argument);
			}
			// Existing readers are discarded, so the stack holds exactly one list wrapping every
			// given reference. The ArgumentList constructor passes this Context on to each
			// wrapper.
			this.Results.Clear();
			this.Results.Push(new ArgumentList(this.Context, list));
		}

		public virtual int ArgumentCount
		{
			get
			{
				return 0;
			}
		}

		private CalcContext context;

		private bool isValueOnly;

		private bool isFallback;

		private ValueKindFlags kind;

		private bool isRange;

		private Stack<ArgumentReader> results;

		private Stack<ArgumentReader> savedResults;
	}
}
