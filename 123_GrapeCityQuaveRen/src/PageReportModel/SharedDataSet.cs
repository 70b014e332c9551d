using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Specifies the query and dataset parameters for reports that use DataSet objects that are published to a report server.
	/// </summary>
	[Serializable]
	public sealed class SharedDataSet : IValidateable
	{
		/// <summary>
		/// Unlike other string members, this is not normalised and starts as null. Validate treats
		/// null and empty alike.
		/// </summary>
		private String _sharedDataSetReference;
		private readonly QueryParameterCollection _queryParameters = new QueryParameterCollection();

		///<summary>
		/// Initializes a new instance of the <see cref="SharedDataSet"/> class.
		///</summary>
		public SharedDataSet()
		{
		}

		/// <summary>
		/// Gets or sets a relative url to definition of the shared data set that is stored on report server.
		/// </summary>
		public string SharedDataSetReference
		{
			get
			{
				return _sharedDataSetReference;
			}
			set
			{
				_sharedDataSetReference = value;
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
		/// Validates the specified context.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Errors for current level found during validation.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// Only the reference is required. The QueryParameters held here are not validated by
			// this method.
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> ret = new List<ValidationEntry>();
			if (String.IsNullOrEmpty(_sharedDataSetReference))
			{
                ValidationReportException e = ValidationReportException.MissingRequiredElement("SharedDataSet", "SharedDataSetReference");
                ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}
			return ret.ToArray();
		}
	}
}
