using System.Collections;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// The validation context.
	/// </summary>
	public sealed class ValidationContext
	{
		#region Singleton to stack

		/// <summary>
		/// Holds the components whose validation is in progress, in push order, so the last one
		/// pushed is the one being validated now.
		/// </summary>
		internal sealed class ValidationComponentStack
		{
			internal ValidationComponentStack()
			{
				data = new ArrayList();
			}

			public void Push(IReportComponent element)
			{
				data.Add(element);
			}

			/// <summary>
			/// Removes and returns only the last element; the loop never runs more than once.
			/// Returns null on an empty stack instead of throwing.
			/// </summary>
			public IReportComponent Pop()
			{
				IReportComponent lastElement = null;
				for (int idx = data.Count - 1; idx >= 0; idx--)
				{
					lastElement = (IReportComponent)data[idx];
					data.RemoveAt(idx);
					break;
				}

				return lastElement;
			}

			/// <summary>
			/// Returns the last pushed component without removing it, or null when nothing has been
			/// pushed.
			/// </summary>
			public IReportComponent Current
			{
				get
				{
					IReportComponent lastElement = null;
					for (int idx = data.Count - 1; idx >= 0; idx--)
					{
						lastElement = (IReportComponent)data[idx];
						break;
					}

					return lastElement;
				}
			}
			readonly ArrayList data;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the validation mode.
		/// </summary>
		/// <value>The validation mode.</value>
		public ValidationMode Mode => _mode;

		/// <summary>
		/// Gets the name validator.
		/// </summary>
		/// <value>The name validator.</value>
		public NameValidator NameValidator => _nameValidator;

		/// <summary>
		/// Gets the contextual information.
		/// </summary>
		/// <value>The contextual information.</value>
		public HybridDictionary ContextualInformation => _contextualInformation;

		/// <summary>
		/// Gets the component stack.
		/// </summary>
		/// <value>The component stack.</value>
		internal ValidationComponentStack ComponentStack => _componentStack;
        #endregion

        #region Fields

        readonly ValidationMode _mode;
		readonly NameValidator _nameValidator = new NameValidator();
		readonly HybridDictionary _contextualInformation = new HybridDictionary();
		/// <summary>
		/// A new context starts with an empty stack, so Current is null until the first push.
		/// </summary>
		ValidationComponentStack _componentStack = new ValidationComponentStack();
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ValidationContext"/> class.
		/// </summary>
		/// <param name="mode">The mode.</param>
		public ValidationContext(ValidationMode mode)
		{
			// The mode is fixed for the context's lifetime; Validator checks it after each item to
			// decide whether an error stops validation.
			_mode = mode;
		}

		#endregion
	}
}
