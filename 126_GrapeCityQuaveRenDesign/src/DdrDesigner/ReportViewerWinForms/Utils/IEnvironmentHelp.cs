using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils
{
	/// <summary>
	/// This interface is IServiceProvider service and should be implemented by developer.
	/// </summary>
	public interface IEnvironmentHelp
	{
		/// <summary>
		/// Service looked up through IServiceProvider to show help by F1 keyword.
		/// </summary>
		string HelpEntity { get; }
		void DisplayTopicFromF1Keyword(string keyword);
	}
}
