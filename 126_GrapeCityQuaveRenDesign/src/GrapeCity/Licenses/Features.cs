/*
 * Bit flags for licensed features, where each Pro value includes its base bit and the aggregates
 * below combine several features.
 */
using System;

namespace GrapeCity.Licenses
{
	[Flags]
	internal enum Features
	{
		None = 0x0000,

		// Web
		Engine = 0x0001,
		EnginePro = Engine | 0x0002,
		Export = 0x0004,
		ExportPro = Export | 0x0008,
		WebViewer = 0x0010,
		WebDesigner = 0x0020,

		// Win
		WinViewer = 0x0040,
		WinDesigner = 0x0080,
		EditorPane = 0x0100,
		WebFormsViewer = 0x0200,

		// Aggregation
		Professional = 0x1FFF,
		/// <summary>
		/// The bits are distinct, so + equals OR: 0x0001 + 0x0004 + 0x0040 + 0x0100 = 0x0145.
		/// </summary>
		Standard = Engine + Export + WinViewer + EditorPane,
	}
}
