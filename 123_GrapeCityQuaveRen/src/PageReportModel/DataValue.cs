using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Collections.ObjectModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// DataValue is a computed value identified by name. 
	/// <para>The Microsoft.SqlServer.ReportingServices schema defines one standard computed DataValue for any report definition:
	/// EXECUTIONTIME, which is the date-time in UTC obtained from the report server at the startup of the report-generation process. 
	/// In design mode EXECUTIONTIME=“No value was specified for parameter 'ExecutionTime”. </para>
	/// </summary>
	[Serializable]
	public sealed class DataValue : IValidateable
	{
		/// <summary>
		/// Both fields start as EmptyString, but the setters store null as given. This differs from
		/// the other model classes, which turn null into empty.
		/// </summary>
		ExpressionInfo _name = ExpressionInfo.EmptyString;
		ExpressionInfo _value = ExpressionInfo.EmptyString;

		#region Constructors

		/// <summary>
		/// Constructs an empty instance of a DataValue.
		/// </summary>
		public DataValue()
		{
		}

		#endregion

		/// <summary>
		/// A valid Rdl expression.
		/// </summary>
		public ExpressionInfo Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// The name of the data value. 
		/// <para>This must be a valid identifier and must be unique within the report definition file.</para>
		/// <para>If the optional Name attribute of a DataValue is defined, it must be unique in the report file.</para>
		/// </summary>
		public ExpressionInfo Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		#region Overrides of IValidateable
		/// <summary>
		/// Verifies that this instance of <see cref="DataValue"/> is valid with respect to the rules of <see cref="ValidationContext"/>.
		/// </summary>
		/// <param name="context">The <see cref="ValidationContext"/> against which to validate the constraints.</param>
		/// <returns>An array of <see cref="ValidationEntry"/> that represents the collection of validation errors.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="context"/> is null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var retVal = new ArrayList();

			// Value and Name go through the same check and differ only in the reported element
			// name. A bad Value does not stop Name from being checked.
			ReportComponentChecks.AddWarning(Value, retVal, context, "InvalidUnnamedElementExpression",
				new object[] { "DataValue", "Value", Value.Expression }, this);

			ReportComponentChecks.AddWarning(Name, retVal, context, "InvalidUnnamedElementExpression",
				new object[] { "DataValue", "Name", Name.Expression }, this);

			return (ValidationEntry[])retVal.ToArray(typeof(ValidationEntry));
		}
		#endregion
	}

	/// <summary>
	/// A collection of <see cref="DataValue"/> objects.
	/// </summary>
	[Serializable]
	public sealed class DataValueCollection : Collection<DataValue>
	{
		/// <summary>
		/// Constructs an empty instance of <see cref="DataValueCollection"/>.
		/// </summary>
		public DataValueCollection()
		{
		}

		/// <summary>
		/// Adds contents of the collection.
		/// </summary>
		/// <param name="collection">The collection to add to this collection.</param>
		public void AddRange(IEnumerable<DataValue> collection)
		{
			// A null source is ignored instead of throwing, so callers can pass an optional
			// sequence straight through.
			if (collection == null)
			{
				return;
			}

			// Each item goes through Add, so any insert handling defined by Collection<T> runs for
			// every item, and duplicates are kept.
			foreach (var value in collection)
			{
				Add(value);
			}
		}
	}
}
