namespace GrapeCity.QuaveRen.PageReportModel
{
	using System.Collections.Specialized;

	/// <summary>
	/// Represents the validation context.
	/// </summary>
	public sealed class ValidationContext
	{
		#region Fields (4)

		private ValidationMode _mode;
		/// <summary>
		/// One name validator per context, so name checks can span every item validated with this
		/// context.
		/// </summary>
		private NameValidator _nameValidator = new NameValidator();
		/// <summary>
		/// Shared bag that validators can use to pass state to one another during a validation
		/// pass. Nothing in this class clears it, so its contents last as long as the context does.
		/// </summary>
		private HybridDictionary _contextualInformation = new HybridDictionary();
		private ValidationComponentStack _componentStack = new ValidationComponentStack();
		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.PageReportModel.ValidationContext"/> using mode.
		/// </summary>
		/// <param name="mode">The validation mode.</param>
		public ValidationContext(ValidationMode mode)
		{
			_mode = mode;
		}
		#endregion Constructors

		#region Properties (4)

		/// <summary>
		/// Gets the validation mode.
		/// </summary>
		/// <value>The validation mode.</value>
		public ValidationMode Mode
		{
			get
			{
				return _mode;
			}
		}

		/// <summary>
		/// Gets the name validator.
		/// </summary>
		/// <value>The name validator.</value>
		public NameValidator NameValidator
		{
			get
			{
				return _nameValidator;
			}
		}

		/// <summary>
		/// Gets the dictionary of the contextual information. Contextual information can be placed
		/// into the dictionary in order to used by validation.
		/// </summary>
		/// <value>The dictionary of the contextual information.</value>
		public HybridDictionary ContextualInformation
		{
			get
			{
				return _contextualInformation;
			}
		}

		internal ValidationComponentStack ComponentStack
		{
			get
			{
				return _componentStack;
			}
		}
		#endregion Properties

		#region Internal Helpers (1) 

		/// <summary>
		/// Last-in, first-out stack of the components being validated, so a component's Validate
		/// call can see which component it belongs to. Pop and Current both return null on an empty
		/// stack and never throw.
		/// </summary>
		internal sealed class ValidationComponentStack
		{
			private readonly System.Collections.ArrayList _data;

			internal ValidationComponentStack()
			{
				_data = new System.Collections.ArrayList();
			}

			public void Push(IReportComponent element)
			{
				_data.Add(element);
			}

			public IReportComponent Pop()
			{
				IReportComponent result = null;
				// The loop runs at most once. It removes the last element if there is one, and on
				// an empty list it leaves result as null.
				for (int i = _data.Count - 1; i >= 0; i--)
				{
					result = (IReportComponent)_data[i];
					_data.RemoveAt(i);
					break;
				}
				return result;
			}

			public IReportComponent Current
			{
				get
				{
					IReportComponent result = null;
					// Same single-pass loop as Pop, but it only reads the top element and does not
					// remove it.
					for (int i = _data.Count - 1; i >= 0; i--)
					{
						result = (IReportComponent)_data[i];
						break;
					}
					return result;
				}
			}
		}
		#endregion Internal Helpers
	}
}
