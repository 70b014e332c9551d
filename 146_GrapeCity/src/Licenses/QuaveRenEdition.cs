/*
 * Lists the product editions; None is first, so it is the default value.
 */
using GrapeCity.QuaveRen;

namespace GrapeCity.Licenses
{
	internal enum QuaveRenEdition
	{
		None,
		Standard,
		Professional
	}
}
