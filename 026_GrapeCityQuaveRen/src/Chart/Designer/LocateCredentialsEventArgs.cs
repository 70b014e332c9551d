using System;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Provides data for the event that locates the credentials of a data source.
	/// </summary>
	public sealed class LocateCredentialsEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the instance of the data source.
		/// </summary>
		public object DataSource { get; }

		/// <summary>
		/// Gets the path to the report.
		/// </summary>
		public string ReportPath { get; }

		/// <summary>
		/// Gets or sets the user name to connect to data source.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the password to connect to data source.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Gets the message to the credentials prompt.
		/// </summary>
		public string PromptText { get; }

		/// <summary>
		/// Gets the data source name.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Initializes a new instance of <see cref="LocateCredentialsEventArgs"/> class.
		/// </summary>
		/// <param name="dataSource">The data source instance.</param>
		/// <param name="reportPath">The report full path.</param>
		/// <param name="promptText">The message to the credentials prompt.</param>
		/// <param name="name">The data source name.</param>
		public LocateCredentialsEventArgs(object dataSource, string reportPath, string promptText, string name = null)
		{
			// DataSource, ReportPath, PromptText and Name are fixed at construction. Only UserName
			// and Password can be set, and handlers use them to hand credentials back to whoever
			// raised the event.
			DataSource = dataSource;
			ReportPath = reportPath;
			PromptText = promptText;
			// Name defaults to null when the caller gives no data source name, so handlers must
			// allow for a missing name.
			Name = name;
		}
	}
}
