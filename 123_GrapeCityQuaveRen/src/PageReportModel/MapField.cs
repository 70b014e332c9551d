namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// This type describes .rdl MapField elements .
	/// </summary>
	public sealed class MapField
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapField"/> class.
		/// </summary>
		public MapField() { }

		/// <summary>
		/// Gets or sets a <see cref="string"/> that represents the reference name of this member.
		/// </summary>
		public string? Name { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="string"/> that represents the text, date, number, or Boolean value of this
		/// member.
		/// </summary>
		public string? Value { get; set; }
	}
}
