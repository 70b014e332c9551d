using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a query that retrieves data for a Dataset.
	/// </summary>
	[Serializable]
	public class Query : IValidateable
	{
		private string _dataSourceName = "";
		private QueryCommandType _commandType;
		/// <summary>
		/// Starts as ExpressionInfo.EmptyString. The setter also accepts null, which
		/// DataSet.Validate treats like empty text.
		/// </summary>
		private ExpressionInfo _commandText = ExpressionInfo.EmptyString;
		private readonly QueryParameterCollection _queryParameters = new QueryParameterCollection();
		private int _timeout;

		/// <summary>
		/// Initializes a new instance of the <see cref="Query" /> class.
		/// </summary>
		public Query()
		{
			
		}

		/// <summary>
		/// Gets or sets the name of the data source for the query.
		/// </summary>
		public String DataSourceName
		{
			get
			{
				return _dataSourceName;
			}
			set
			{
				if (value == null)
					value = "";

				_dataSourceName = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of query string in the CommandText property.
		/// </summary>
		public QueryCommandType CommandType
		{
			get
			{
				return _commandType;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(QueryCommandType));

				_commandType = value;
			}
		}

		/// <summary>
		/// Gets or sets the query string.
		/// </summary>
		public ExpressionInfo CommandText
		{
			get
			{
				return _commandText;
			}
			set
			{
				_commandText = value;
			}
		}

		/// <summary>
		/// Gets a list of the <see cref="QueryParameter">parameters</see> to the query.
		/// </summary>
		public QueryParameterCollection QueryParameters
		{
			get
			{
				return _queryParameters;
			}
		}

		/// <summary>
		/// Gets or sets the time-out for the query.
		/// </summary>
		public int Timeout
		{
			get
			{
				return _timeout;
			}
			set
			{
				ArgumentValidator.ValidateInteger(value);

				_timeout = value;
			}
		}

		/// <summary>
		/// Validates <see cref="Query"/> definition structure.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Errors for current level found during validation.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// Only DataSourceName is required here. Whether empty command text is an error depends
			// on the provider and is decided in DataSet.Validate.
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> ret = new List<ValidationEntry>();

			if (DataSourceName.Length == 0)
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("Query", "DataSourceName");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}

			// Problems in the command text expression go through AddWarning rather than being
			// added as errors.
			ReportComponentChecks.AddWarning(CommandText, ret, context, "InvalidQueryCommandTextExpression", new object[] { "Query", "CommandText", CommandText }, this);

			// Each parameter is validated on its own. Names repeated across parameters are not
			// compared.
			foreach (QueryParameter parameter in QueryParameters)
				ret.AddRange(parameter.Validate(context));

			return ret.ToArray();
		}
	}
}
