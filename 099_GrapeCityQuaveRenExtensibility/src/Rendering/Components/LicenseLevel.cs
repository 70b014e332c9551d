namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the license level of a rendering operation.
	/// </summary>
	public enum LicenseLevel
	{
		/// <summary>
		/// No license.
		/// </summary>
		None = 0,
		/// <summary>
		/// Standard trial license.
		/// </summary>
		StandardTrial = 1,
		/// <summary>
		/// Professional trial license.
		/// </summary>
		ProfessionalTrial = 2,
		/// <summary>
		/// Standard license.
		/// </summary>
		Standard = 3,
		/// <summary>
		/// Professional license.
		/// </summary>
		Professional = 4
	}
}
