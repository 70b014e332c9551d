using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Provides information to the event handler that locates credentials.
	/// </summary>
	public sealed class LocateCredentialsEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LocateCredentialsEventArgs"/> class.
		/// </summary>
		/// <param name="dataSource">The data source requested credentials.</param>
		/// <param name="reportPath">The path to the report.</param>
		/// <param name="promptText">The text that is presented to the user to give a prompt as to what credentials to provide.</param>
		public LocateCredentialsEventArgs(
			DataSource dataSource,
			string reportPath,
			string promptText)
		{
			// Values are stored as given; null is not rejected for any argument.
			this.DataSource = dataSource;
			this.ReportPath = reportPath;
			this.PromptText = promptText;
		}

		/// <summary>
		/// Gets the data source that requested credentials.
		/// </summary>
		public DataSource DataSource { get; }

		/// <summary>
		/// Gets the file path to the report.
		/// </summary>
		public string ReportPath { get; }

		/// <summary>
		/// Gets or sets the user name part of credential as a string.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the password part of credential as a string.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Gets the text that is presented to the user to give a prompt as to what credentials to provide.
		/// </summary>
		public string PromptText { get; }
	}
}
