namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	/// <summary>
	/// Represents a details tag.
	/// </summary>
	internal sealed class DetailBand : Band
	{
		/// <summary>
		/// Initializes a new instance of <see cref="DetailBand"/> class.
		/// </summary>
		/// <param name="bandedList">The <see cref="BandedListComponent"/> object that is not null that is the parent to this band.</param>
		internal DetailBand(BandedListComponent bandedList)
			: base(bandedList, "Details")
		{
		}
	}
}
