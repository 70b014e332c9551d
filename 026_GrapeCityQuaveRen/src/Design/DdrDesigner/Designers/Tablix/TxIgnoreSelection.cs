/*
 * Declares an internal class with no members in the tablix designer namespace.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxIgnoreSelection
	{
	}
}
