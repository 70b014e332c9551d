/*
 * Carries the state of one validation run: the mode, a NameValidator whose pools last the whole
 * run, a dictionary cache such as the page header and footer name list, and a stack of the
 * components being visited.
 */
using System.Collections;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class ValidationContext
	{
		private readonly ValidationMode _mode;
		private readonly NameValidator _nameValidator = new NameValidator();
		private readonly HybridDictionary _contextualInformation = new HybridDictionary();
		private readonly ValidationComponentStack _componentStack = new ValidationComponentStack();

		public ValidationContext(ValidationMode mode)
		{
			this._mode = mode;
		}

		public ValidationMode Mode
		{
			get { return _mode; }
		}

		public NameValidator NameValidator
		{
			get { return _nameValidator; }
		}

		public HybridDictionary ContextualInformation
		{
			get { return _contextualInformation; }
		}

		internal ValidationComponentStack ComponentStack
		{
			get { return _componentStack; }
		}

		/// <summary>
		/// Components are pushed as validation descends and popped as it returns. Current is the
		/// top, which expression checks treat as the owning component. Pop and Current return null
		/// on an empty stack instead of throwing.
		/// </summary>
		internal sealed class ValidationComponentStack
		{
			readonly ArrayList _data;
			internal ValidationComponentStack() { _data = new ArrayList(); }

			public void Push(IReportComponent element)
			{
				_data.Add(element);
			}

			public IReportComponent Pop()
			{
				IReportComponent item = null;
				int current = _data.Count - 1;
				if (current >= 0)
				{
					item = (IReportComponent)_data[current];
					_data.RemoveAt(current);
				}
				return item;
			}

			public IReportComponent Current
			{
				get
				{
					IReportComponent item = null;
					int current = _data.Count - 1;
					if (current >= 0)
						item = (IReportComponent)_data[current];
					return item;
				}
			}
		}
	}
}
