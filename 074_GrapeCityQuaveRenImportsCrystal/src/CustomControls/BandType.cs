/*
 * Declares whether a custom control sits in a header or footer band.
 */
namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	internal enum BandType
	{

		HeaderBand, FooterBand
	}
}
