namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Collection of embedded images.
	/// </summary>
	[Serializable]
	public sealed class EmbeddedImageCollection : Collection<EmbeddedImage>
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="EmbeddedImageCollection"/> class.
		/// </summary>
		public EmbeddedImageCollection() { }
		#endregion
	}
}
