/*
 * Defines the simplified Chinese code mapping as a class nested in AdobeCmap, built on
 * AdobeCmapBase.
 */
namespace DataDynamics.JaldaFen.PdfEngine {
	#region predefined adobe code mapping

	/// <summary>
	/// CMAP映像表
	/// </summary>
	internal partial class AdobeCmap {
		#region class AdobeCmapGB1
		/// <summary>
		/// 简体中文码位映射
		/// </summary>
		internal partial class AdobeCmapGB1:AdobeCmapBase {
			/// <summary>
			/// Passes a fixed string argument to the AdobeCmapBase constructor.
			/// </summary>
			internal AdobeCmapGB1():base("") {
			}
		} 
		#endregion
	} 
	#endregion
}
