namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Identifies the band type used to in the <see cref="CRBand"/>.
	/// </summary>
	internal enum BandType
	{
		/// <summary>
		/// Header type for the band.
		/// </summary>
		HeaderBand,

		/// <summary>
		/// Footer type for the band.
		/// </summary>
		FooterBand
	}
}
