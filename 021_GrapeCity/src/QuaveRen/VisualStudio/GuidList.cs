using System;

namespace GrapeCity.QuaveRen.VisualStudio
{
	/// <summary>
	/// Guids used by the package.
	/// </summary>
	internal class GuidList
	{
		/// <summary>
		/// Guid for package.
		/// </summary>
		public const string guidStrARVsPackagePkg = "293B0622-69B3-4682-A093-3555E9BA647B";

		/// <summary>
		/// Guid for report tool window pane.
		/// </summary>
		public const string guidStrReportToolWindowPane = "DF791B71-917F-4e76-9745-5A1A8578C95E";

		/// <summary>
		/// Guid for layer list tool window pane.
		/// </summary>
		public const string guidStrLayerListToolWindowPane = "D5AA4479-CA8C-4e93-88A7-96471BA66A7F";

		/// <summary>
		/// Guid for group editor tool window pane.
		/// </summary>
		public const string guidStrGroupEditorToolWindowPane = "0A8B6D2A-B519-408e-B1E8-81B966BAA19A";

		/// <summary>
		/// Guid for report library tool window pane.
		/// </summary>
		public const string guidStrReportsLibraryToolWindowPane = "E85881D5-FA0F-462a-9A9F-A80DE4C1CCF1";

		/// <summary>
		/// Guid editor factory.
		/// </summary>
		public const string guidEditorFactoryString = "88340409-C605-4ea5-AFC0-F40A60D9A574";

		/// <summary>
		/// Guid editor factory.
		/// </summary>
		public static readonly Guid guidEditorFactory = new Guid(guidEditorFactoryString);

		/// <summary>
		/// Guid for report cmd set.
		/// </summary>
		public static readonly Guid guidARVsPackageCmdSet =	Design.Guids.guidARCmdSet;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GuidList()
		{
		}
	}
}
