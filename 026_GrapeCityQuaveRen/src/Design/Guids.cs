using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Design;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// This class contains various external identifiers consumed by our package.
	/// </summary>
	public static class Guids
	{
		/// <summary>
		/// Each identifier here must match the value registered with Visual Studio and the command
		/// table; changing one breaks the link to the existing registration.
		/// </summary>
		internal const string StrIPackageService = "FCA86846-F59C-4CBF-98DE-6029D7A0F849";
		internal const string guidARCmdSetString = "C371F25A-AF52-4752-AB51-F4FF35755815";

		[EditorBrowsable(EditorBrowsableState.Never)]
		public const string ReportsUICommandsGroupGuidString = "5A7F6AA2-6474-4897-AB24-DEAA14C3926F";

		internal const string CLIPFORMAT_ARCONTROLSDESIGNER = "F7105B5C-AAEA-41aa-90D2-EC9889C0E380";

		internal const string CLIPFORMAT_AR7CONTROLS = "BF71D0F6-E746-11E1-BD07-D4076288709B";

		/// <summary>
		/// Clipboard format names differ from the GUIDs above: this one is a plain name and
		/// FieldListDataObjectFormat keeps its braces.
		/// </summary>
		internal const string CF_ARDESIGNERCOMPONENTS = "CF_ARDESIGNERCOMPONENTS";

		internal const string FieldListDataObjectFormat = "{FCED4213-77BB-42ec-8358-0482CEDDA500}";

		/// <summary>
		/// This is the command set that contains commands used in and around the ARDesigner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static readonly Guid guidARCmdSet = new Guid(guidARCmdSetString);


		/// <summary>
		/// Guid of the standard command set VSStandardCommandSet97.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal static readonly Guid guidVSStandardCommandSet97 = System.ComponentModel.Design.StandardCommands.Copy.Guid;
	}
}
