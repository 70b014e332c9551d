namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System.Collections.ObjectModel;

	/// <summary>
	/// A collection of <see cref="GrapeCity.QuaveRen.PageReportModel.DataSourcePrompt"/> elements.
	/// </summary>
	internal sealed class DataSourcePromptCollection: Collection<GrapeCity.QuaveRen.PageReportModel.DataSourcePrompt>
	{
		/// <summary>
		/// Internal to serialization; it adds no behavior beyond Collection&lt;T&gt;.
		/// </summary>
		public DataSourcePromptCollection() { }
	}
}
