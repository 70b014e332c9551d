/*
 * Adds a nested AdobeCmapBase subclass, holding one string constant, to partial AdobeCmap.
 */
namespace DataDynamics.JaldaFen.PdfEngine {
	internal partial class AdobeCmap {
		internal partial class AdobeCmapGB1 : AdobeCmapBase {
			public const string c_MapData = "";
		}
	}
}
