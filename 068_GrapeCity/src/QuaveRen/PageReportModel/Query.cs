/*
 * Describes the command a data set runs: its data source name, command type, command text
 * expression, timeout and parameters. Validate reports a missing data source name and checks the
 * command text expression. It then appends each parameter's own entries and returns all of them in
 * that order as one array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Specifies the query command for a PageReportModel.DataSet
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
	public class Query : IValidateable
	{
		private QueryCommandType _commandType;
		private int _timeout;
		private string _dataSourceName = "";
		private ExpressionInfo _commandText = ExpressionInfo.EmptyString;
		private readonly QueryParameterCollection _queryParameters = new QueryParameterCollection();

		public string DataSourceName
		{
			get => _dataSourceName;

			set
			{
				if (value == null)
				{
					value = "";
				}
				_dataSourceName = value;
			}
		}

		public QueryCommandType CommandType
		{
			get => _commandType;

			set { Validator2.ValidateEnum(value, typeof(QueryCommandType)); _commandType = value; }
		}

		public ExpressionInfo CommandText
		{
			get => _commandText;

			// Unlike DataSourceName, CommandText is stored as given and may become null.
			// DataSet.Validate tests it for null before use.
			set => _commandText = value;
		}

		public QueryParameterCollection QueryParameters => _queryParameters;

		public int Timeout { get => _timeout; set { Validator2.ValidateInteger(value); _timeout = value; } }

        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new System.ArgumentNullException(nameof(context));
            }

            List<ValidationEntry> entries = new List<ValidationEntry>();

            // The setter maps null to an empty string, so DataSourceName is never null and this
            // Length check covers both unset and blank names.
            if (DataSourceName.Length == 0)
            {
                string error = string.Format(Rdl.AssemblyResources.Resources.bciq, "Query", "DataSourceName");
                entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
            }

            ExpressionValidator.ValidateExpression(CommandText, entries, context, "InvalidQueryCommandTextExpression", new object[] { "Query", "CommandText", CommandText }, this);

            // Parameters are validated in collection order, and an empty collection adds nothing.
            foreach (QueryParameter queryParameter in QueryParameters)
            {
                entries.AddRange(queryParameter.Validate(context));
            }

            return entries.ToArray();
        }
    }
}
