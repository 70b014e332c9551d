#region Using Directives


using GrapeCity.Enterprise.Data.Expressions;

#endregion

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Provides access to the variable scoped to current context element.
	/// </summary>
	public class Variable
	{
		#region private members

		private bool _writable;
		/// <summary>
		/// Name is never null: it starts empty and the setter turns null into an empty string.
		/// </summary>
		private string _name = "";
		/// <summary>
		/// Value starts as the empty expression, but unlike Name its setter accepts null, so
		/// callers may need to handle a null Value.
		/// </summary>
		private ExpressionInfo _value = ExpressionInfo.EmptyString;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Variable"/> class.
		/// </summary>
		public Variable()
		{
		}

		/// <summary>
		/// Gets or sets the name of the variable.
		/// </summary>
		/// <value>
		/// The name of the variable.
		/// </value>
		public string Name
		{
			get { return _name; }

			set
			{
				// Null is stored as an empty string, so readers of Name can call string methods on
				// it without a null check.
				if (value == null)
					value = "";

				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> expression that represents a value for the variable.
		/// </summary>
		/// <value>
		/// The value for the variable.
		/// </value>
		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets or sets a boolean value indicating whether variable is writable using SetVariable action.
		/// </summary>
		/// <value>
		/// A boolean value, <see langword="true" /> if variable is writable using SetVariable action; otherwise, <see langword="false" />.
		/// </value>
		public bool Writable
		{
			get { return _writable; }
			set { _writable = value; }
		}
	}
}
