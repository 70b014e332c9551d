/*
 * Defines a report field whose data comes either from a named column of the data source or from an
 * expression, and checks that exactly one of the two is given. Setters replace null with an empty
 * string or ExpressionInfo.EmptyString, so the checks in Validate can test emptiness instead of
 * null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Field definition
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
	public class Field : IValidateable
	{
		private string _dataField = "";
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		private string _name = "";

		public Field()
		{
		}

		public Field(string name, string dataField, ExpressionInfo value)
		{
			// Only a null value is replaced here; name and dataField are stored as passed, without
			// the setters' null handling.
			if (value == null)
			{
				value = ExpressionInfo.EmptyString;
			}
			_name = name;
			_dataField = dataField;
			_value = value;
		}

		/// <summary>
		/// Name of a field in the data source
		/// </summary>
		public string DataField
		{
			get => _dataField;

			set
			{
				if (value == null)
				{
					value = "";
				}
				_dataField = value;
			}
		}

		/// <summary>
		/// Value to extract from the data record or aggregation over
		/// a group of data records.
		/// </summary>
		public ExpressionInfo Value
		{
			get => _value;

			set
			{
				if (value == null)
				{
					value = ExpressionInfo.EmptyString;
				}
				_value = value;
			}
		}

		/// <summary>
		/// The field name is used to refer to fields in the report definition.
		/// </summary>
		public string Name
		{
			get => _name;

			set
			{
				if (value == null)
				{
					value = "";
				}
				_name = value;
			}
		}

        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            List<ValidationEntry> entries = new List<ValidationEntry>();
            bool dataFieldPresent = !string.IsNullOrEmpty(DataField);
            bool valuePresent = Value != null && !Value.IsEmptyString;
            // Exactly one source must be set: DataField "Amount" together with a Value expression
            // is an error, and so is neither of them. Either one alone passes this check.
            if (dataFieldPresent && valuePresent || !dataFieldPresent && !valuePresent)
            {
                string error = string.Format(AssemblyResources.Resources.bcek, Name);
                entries.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
            }
            // The Value expression goes to the shared expression validator together with this
            // entry list. The field's name and expression are passed as arguments for the message.
            ExpressionValidator.ValidateExpression(Value, entries, context, "InvalidFieldValueExpression", new object[] { "Field", Name, Value }, this);
        
            // An expression that uses aggregates gives only a warning, not an error. The
            // empty-string test means ContainsAggregates is called only when there is an
            // expression.
            if (Value != null && !Value.IsEmptyString && Value.ContainsAggregates())
            {
                string error = string.Format(AssemblyResources.Resources.bcen, Name, Value);
                entries.Add(new ValidationEntry(Severity.Warning, error, new InvalidOperationException(error), this));
            }
            return entries.ToArray();
        }
	}
}
