namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents an QuaveRen Server theme unit.
	/// </summary>
	public sealed class ArsTheme : ArsDocument
	{
		/// <summary>
		/// Initializes the QuaveRen Server theme class, allowing one to create a theme unit.
		/// </summary>
        public ArsTheme()
            : base() { }
	}
}
