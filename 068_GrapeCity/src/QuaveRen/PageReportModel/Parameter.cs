/*
 * Models a named parameter with a value expression and a boolean Omit expression. Validate checks
 * both expressions and requires a non-empty Name and Value.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using System.ComponentModel;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class Parameter : IValidateable
	{
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		/// <summary>
		/// Omit defaults to the parsed expression "false".
		/// </summary>
		private ExpressionInfo _omit = ExpressionInfo.Parse("false");
		private string _name = "";

		public Parameter() 
		{}
		
		public ExpressionInfo Value 
		{
			get 
			{ 
				return _value; 
			}
			set 
			{
				// Unlike Name, null is stored as given. Validate treats null the same as an empty
				// string.
				this._value = value;
			}
		}

		[ExpressionBaseType(typeof(bool)), DefaultValue(false)]
		public ExpressionInfo Omit
		{
			get 
			{ 
				return _omit; 
			}
			set 
			{
				// The value is passed to Validator2.ValidateBoolean before it is stored.
				Validator2.ValidateBoolean(value);
				_omit = value;
			}
		}
		public string Name
		{
			get 
			{ 
				return _name; 
			}
			set 
			{ 
				// Null becomes "", so Name.Length in Validate is always safe to read.
				_name = value ?? "";
			}
		}

		public ValidationEntry [] Validate(ValidationContext context)
		{
			if(context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> vel = new List<ValidationEntry>();
			
			// Both expression checks run before the required-field checks, so expression entries
			// come first in the result.
			ExpressionValidator.VerifyExpressionValue(Value, vel, context, "InvalidParameterExpression", new object[] { Name, 
				"Value", Value }, this);
			ExpressionValidator.VerifyExpressionValue(Omit, vel, context, "InvalidParameterExpression", new object[] { Name, 
				"Omit", Omit }, this);

			// The Name and Value checks are independent, so a parameter missing both gets two
			// Error entries.
			if(Name.Length == 0)
			{
				string error = string.Format(Resources.bciq, "Parameter", "Name");
				vel.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
			}
			
			if(Value == null || Value.IsEmptyString)
			{
				string error = string.Format(Resources.bciq, "Parameter", "Value");
				vel.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
			}

			return vel.ToArray();
		}
	}
}
