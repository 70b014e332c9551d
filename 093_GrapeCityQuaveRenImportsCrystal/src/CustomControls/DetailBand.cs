namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Summary description for DetailBand.
	/// </summary>
	internal class DetailBand : Band
	{
		#region Constructors (1) 

		/// <summary>
		/// Creates a new instance of <see cref="DetailBand"/>.
		/// </summary>
		public DetailBand(){}
		#endregion Constructors
	}
}
