/*
 * Holds string GUIDs for the package, four tool window panes and the editor factory, plus Guid
 * values for the editor factory and the command set; the command set Guid is taken from the design
 * layer's Guids class so both sides share one value.
 */
using System;

namespace GrapeCity.QuaveRen.VisualStudio
{
	internal class GuidList
	{
		public const string guidStrARVsPackagePkg = "ADFD35B1-F129-4B12-855A-90CDE00ED36B";
		public const string guidStrReportToolWindowPane   = "A11731DE-4CB2-408F-801E-AE44F49F4F17";
		/// <summary>
		/// Reading a const declared further down is fine, since consts are fixed at compile time
		/// and don't depend on field initialisation order.
		/// </summary>
		public static readonly Guid guidEditorFactory = new Guid(guidEditorFactoryString);
		public static readonly Guid guidARVsPackageCmdSet = GrapeCity.QuaveRen.Design.Guids.guidARCmdSet;

		public const string guidStrLayerListToolWindowPane = "6D52B182-CCB0-41F9-83FA-52FB2931E88C";
		public const string guidStrGroupEditorToolWindowPane = "AA084A8B-5A55-4B1B-B0EF-F548489D323C";
		public const string guidStrReportsLibraryToolWindowPane = "F1E87A4E-3A56-4B69-9336-188B187A57EF";
		public const string guidEditorFactoryString = "2CB3F6B1-B583-4439-836A-2377FA118533";
	}
}
