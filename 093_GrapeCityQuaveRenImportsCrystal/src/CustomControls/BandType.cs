namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Defines type of band in Crystal Reports which will have extended functionality in QuaveRen
	/// </summary>
	enum BandType
	{
		/// <summary>
		/// Specifies that band is used as header
		/// </summary>
		HeaderBand,
		/// <summary>
		/// Specifies that band is used as footer
		/// </summary>
		FooterBand
	}
}
