/*
 * Declares a nested partial class derived from AdobeCmapBase, whose parameterless constructor
 * passes a fixed string to the base constructor.
 */
namespace DataDynamics.JaldaFen.PdfEngine
{
	internal partial class AdobeCmap
	{
		internal partial class AdobeCmapKorea1 : AdobeCmapBase
		{
			internal AdobeCmapKorea1() : base("")
			{

			}
		}
	}
}
