/*
 * Declares an empty internal class with no members or behavior.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxIgnoreSelection
	{
	}
}
