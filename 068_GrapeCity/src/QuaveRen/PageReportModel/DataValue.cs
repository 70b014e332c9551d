namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.Enterprise.Data.Expressions;
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using Rdl;

	/// <summary>
	/// Provide report designer specific addition item information.
	/// </summary>
	[Serializable]
	public sealed class DataValue: IValidateable
	{
		#region Fields
		private ExpressionInfo _name = ExpressionInfo.EmptyString;
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value expression.
		/// </summary>
		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets or sets the name expression.
		/// </summary>
		public ExpressionInfo Name
		{
			get { return _name; }
			set { _name = value; }
		}

		#endregion

		#region IValidateable Members

		#region Validate
		/// <summary>
		/// Validates according to the specified context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>An array of <see cref="ValidationEntry"/> structures.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="context"/> is null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			List<ValidationEntry> result = new List<ValidationEntry>();
			// Value and Name can be set to null, and then Value.Expression or Name.Expression
			// would throw while the arguments are built.
			ExpressionValidator.ValidateNamedElement(Value, result, context,
				"InvalidUnnamedElementExpression",
				new object[] { "DataValue", "Value", Value.Expression }, this);
			// Both expressions share one resource key, and the second argument tells them apart in
			// the message.
			ExpressionValidator.ValidateNamedElement(Name, result, context,
				"InvalidUnnamedElementExpression",
				new object[] { "DataValue", "Name", Name.Expression }, this);
			return result.ToArray();
		}
		#endregion

		#endregion
	}
}
