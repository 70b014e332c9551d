/*
 * Distinguishes header bands (zero) from footer bands (one).
 */
namespace GrapeCity.QuaveRen.Imports.Access.CustomControls
{
	internal enum BandType
	{
		HeaderBand		= 0,
		FooterBand		= 1
	}
}
