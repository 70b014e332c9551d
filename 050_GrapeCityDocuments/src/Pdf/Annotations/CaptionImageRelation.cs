namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies the way the caption text is placed relative to the icon in a button appearance.
	/// </summary>
	public enum CaptionImageRelation
	{
		/// <summary>
		/// No icon: caption only.
		/// </summary>
		CaptionOnly,
		/// <summary>
		/// No caption: image only.
		/// </summary>
		ImageOnly,
		/// <summary>
		/// Caption below the image.
		/// </summary>
		CaptionBelowIcon,
		/// <summary>
		/// Caption above the image.
		/// </summary>
		CaptionAboveIcon,
		/// <summary>
		/// Caption at the right of the image.
		/// </summary>
		CaptionAtRight,
		/// <summary>
		/// Caption at the left of the image.
		/// </summary>
		CaptionAtLeft,
		/// <summary>
		/// Caption overlaid directly on the image.
		/// </summary>
		/// <remarks>
		/// Precisely, the caption is centered over the image rectangle.
		/// </remarks>
		CaptionOverlaid
	}
}
