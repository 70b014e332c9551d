namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using Rdl;

	/// <summary>
	/// Reference to a dataset definition that has been defined using the data definition feature.
	/// </summary>
	[Serializable]
	public sealed class SharedDataSet: IValidateable
	{
		#region Fields
        private String _sharedDataSetReference;
		private readonly QueryParameterCollection _queryParameters = new QueryParameterCollection();
		#endregion

		#region Properties

        /// <summary>
        /// Gets or sets the reference to the shared dataset (Name property of the sharedDataSet element).
        /// </summary>
        /// <value>The reference.</value>
        public String SharedDataSetReference
        {
            get { return _sharedDataSetReference; }
            set { _sharedDataSetReference = value; }
        }

		/// <summary>
		/// Gets a collection of query parameters.
		/// </summary>
		/// <value>The query parameters.</value>
		public QueryParameterCollection QueryParameters
		{
			get { return _queryParameters; }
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
			// Only the reference is required; an empty QueryParameters collection is valid, and
			// the parameters themselves are not validated here.
			if (string.IsNullOrEmpty(_sharedDataSetReference))
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "SharedDataSet", "SharedDataSetReference");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
            }
			return result.ToArray();
		}
		#endregion

		#endregion
	}
}
