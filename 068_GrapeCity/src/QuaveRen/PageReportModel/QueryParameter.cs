namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.Enterprise.Data.Expressions;
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using Rdl;
	using GrapeCity.QuaveRen.Rdl.Tools;

	/// <summary>
	/// Query parameter that is sent to an external data provider.
	/// </summary>
	[Serializable]
	public sealed class QueryParameter: IValidateable
	{
		#region Fields

		private String _name = "";
		private ExpressionInfo _value = ExpressionInfo.EmptyString;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value expression.
		/// </summary>
		/// <value>The value.</value>
		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public String Name
		{
			get { return _name; }
			// Null is stored as "", so the Length check in Validate never sees null.
			set { _name = value ?? ""; }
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
			if (Name.Length == 0)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "QueryParameter", "Name");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			if (Value == null)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "QueryParameter", "Value");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			else if (Value != ExpressionInfo.EmptyString)
			{
				ExpressionValidator.ValidateNamedElement(Value, result, context,
					"InvalidQueryParameterValueExpression",
					new object[] { "QueryParameter", Name, Value }, this);
				// A query parameter is evaluated before any rows exist, so it may not aggregate or
				// reference fields.
				if ((Value.ContainsAggregates() || Value.ReferencesFields()))
				{
					String message = String.Format(Resources.ErrorQueryParameterValueCannotContainAggregatesOrFields, Name, Value);
					result.Add(new ValidationEntry(Severity.Error, message,
						new InvalidOperationException(message), this));
				}
			}
			return result.ToArray();
		}

		#endregion

		#endregion

	}
}
