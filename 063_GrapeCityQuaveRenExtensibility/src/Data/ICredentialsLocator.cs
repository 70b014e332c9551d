namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Defines a method for locating credentials from a specified resource.
	/// </summary>
	public interface ICredentialsLocator
	{
		/// <summary>
		/// Resolves user credentials given a data source, the name of the report, and the text that should appear when prompting the user for credentials.
		/// </summary>
		/// <param name="dataSourceName">The name of the data source.</param>
		/// <param name="reportPath">The absolute path of the report.</param>
		/// <param name="promptText">The text that should appear when prompting a user for credentials.</param>
		/// <returns>The user name and password credentials related to the data source, report, and prompt text specified.</returns>
		LoginPasswordCredentials ResolveCredentials(string dataSourceName, string reportPath, string promptText);
	}
}
