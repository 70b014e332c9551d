using System;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Provides data for the LocateCredentials event.
	/// </summary>
	public sealed class LocateCredentialsEventArgs : EventArgs
	{
		/// <summary>
		/// The data source stays untyped, so the handler has to cast it to the kind it expects.
		/// </summary>
		private readonly object ds;
		private readonly string path;
		private string user;
		private string pass;
		private readonly string prompt;
		private readonly string tag;

		/// <summary>
		/// Gets the DataSource object for which a credential is required.
		/// </summary>
		public object DataSource
		{
			get
			{
				return ds;
			}
		}
		/// <summary>
		/// Gets the report that uses the DataSource that requires credentials.
		/// </summary>
		public string ReportPath
		{
			get
			{
				return path;
			}
		}
		/// <summary>
		/// Gets or sets the user name that will be set to the DataSource's CredentialRetrievalEVentArgs.UserName property.
		/// </summary>
		public string UserName
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}
		/// <summary>
		/// Gets or sets the password that will be set to the DataSource's CredentialRetrievalEVentArgs.Password property.
		/// </summary>
		public string Password
		{
			get
			{
				return pass;
			}
			set
			{
				pass = value;
			}
		}
		/// <summary>
		/// Gets the prompt text.
		/// </summary>
		public string PromptText
		{
			get
			{
				return prompt;
			}
		}
		/// <summary>
		/// Gets the name of datasource (for shared datasources only).
		/// </summary>
		/// <remarks>
		/// Empty string for ado.net datasources.
		/// </remarks>
		public string Name
		{
			get
			{
				return tag;
			}
		}

		/// <summary>
		/// Construct new event args.
		/// </summary>
		/// <param name="dataSource">The data source that requires credentials.</param>
		/// <param name="reportPath">The report that uses the DataSource that requires credentials.</param>
		/// <param name="promptText">Prompt text.</param>
		/// <param name="name">Name of shared data source. Empty string for ado.net data sources.</param>
		public LocateCredentialsEventArgs(object dataSource, string reportPath, string promptText, string name = null)
		{
			// Only the user name and password can be changed after construction; a handler fills
			// them in and the raiser reads them back.
			ds = dataSource;
			path = reportPath;
			prompt = promptText;
			// Name defaults to null when the caller omits it, not to an empty string.
			tag = name;
		}
	}
}
