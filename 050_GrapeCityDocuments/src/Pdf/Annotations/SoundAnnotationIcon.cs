namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Standard icon names for <see cref="SoundAnnotation"/>.
	/// </summary>
	internal static class SoundAnnotationIcon
	{
		/// <summary>
		/// The name of the standard Speaker icon. Other applications may provide other standard names.
		/// </summary>
		public const string Speaker = "Speaker";
		/// <summary>
		/// The name of the standard Mic icon. Other applications may provide other standard names.
		/// </summary>
		public const string Mic = "Mic";
		/// <summary>
		/// The name of the standard Ear icon. Other applications may provide other standard names.
		/// </summary>
		public const string Ear = "Ear";
	}
}
