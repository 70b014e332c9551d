namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using Rdl;

	/// <summary>
	/// Report data source.
	/// </summary>
	[Serializable]
	public class DataSource: IValidateable
	{
		#region Fields
		private bool _transaction;
		private ConnectionProperties _connectionProperties;
		private String _dataSourceReference = "";
		private String _name = "";
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets if the connection should use an atomic transaction.
		/// </summary>
		/// <value>true if the connection should use an atomic transaction.</value>
		public bool Transaction
		{
			get { return _transaction; }
			set { _transaction = value; }
		}

		/// <summary>
		/// Gets or sets the connection properties.
		/// </summary>
		/// <value>The connection properties.</value>
		public ConnectionProperties ConnectionProperties
		{
			// Created on first read, so the getter never returns null even after
			// ConnectionProperties has been set to null.
			get { return _connectionProperties ?? (_connectionProperties = new ConnectionProperties()); }
			set { _connectionProperties = value; }
		}

		/// <summary>
		/// Gets or sets the data source reference.
		/// </summary>
		/// <value>
		/// The data source reference.
		/// </value>
		public String DataSourceReference
		{
			get { return _dataSourceReference; }
			set { _dataSourceReference = value ?? ""; }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public String Name
		{
			get { return _name; }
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
			ArrayList result = new ArrayList();

			if (Name.Length == 0)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "DataSource", "Name");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			// Having both a shared data source reference and an inline connect string is an error,
			// because the connect string would be ignored.
			if (DataSourceReference != null && DataSourceReference.Length > 0)
			{
				// The null test always passes, since the getter creates the object; reading it
				// here also creates an empty instance.
				if (this.ConnectionProperties != null && !this.ConnectionProperties.ConnectString.IsEmptyString)
				{
					String message = String.Format(Resources.ErrorDataSourceConnectonStringIgnored, Name);
					result.Add(new ValidationEntry(Severity.Error, message,
						new InvalidOperationException(message), this));
				}
			}
			// The connection settings are checked even when a reference is set, so their errors
			// are added alongside the ones above.
			result.AddRange(this.ConnectionProperties.Validate(context));
			return (ValidationEntry[])result.ToArray(typeof(ValidationEntry));
		}
		#endregion

		#endregion
	}
}
