/*
 * Ordered, index-based collection of data source prompts with no added behaviour.
 */
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	internal sealed class DataSourcePromptCollection : Collection<DataSourcePrompt>
	{
		public DataSourcePromptCollection()
		{

		}
	}
}
