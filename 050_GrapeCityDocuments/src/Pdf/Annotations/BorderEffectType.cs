namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies the type of the border effect the annotation uses.
	/// </summary>
	public enum BorderEffectType
	{
		/// <summary>
		/// No border effect.
		/// </summary>
		None,
		/// <summary>
		/// A cloudy border - a border whose appearance is a series of arcs.
		/// </summary>
		Cloudy,
	}
}
