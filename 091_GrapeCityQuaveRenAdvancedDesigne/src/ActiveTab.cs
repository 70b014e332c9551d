namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
	/// <summary>
	/// Active Tabs
	/// </summary>
	internal enum ActiveTab
	{
		/// <summary>
		/// No active tabs
		/// </summary>
		None,

		/// <summary>
		/// PropertyGrid Tab
		/// </summary>
		PropertyGrid,

		/// <summary>
		/// LayersEditor Tab
		/// </summary>
		LayersEditor,

		/// <summary>
		/// LibraryEditor Tab
		/// </summary>
		LibraryEditor,

		/// <summary>
		/// ReportExplorer Tab
		/// </summary>
		ReportExplorer,

		/// <summary>
		/// GroupsEditor Tab
		/// </summary>
		GroupsEditor,
	}
}
