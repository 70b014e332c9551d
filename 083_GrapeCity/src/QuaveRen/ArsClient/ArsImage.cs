namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents an <see cref="ArsRestClient"/> image unit.
	/// </summary>
	public sealed class ArsImage : ArsDocument
	{
		/// <summary>
		/// The preview image base64 encoded string.
		/// </summary>
		public string Thumbnail { get; set; }

		/// <summary>
		/// Initializes the QuaveRen Server image class, allowing one to create an image unit.
		/// </summary>
        public ArsImage()
            : base() { }
	}
}
