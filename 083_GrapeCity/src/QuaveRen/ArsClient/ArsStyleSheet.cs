namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents an <see cref="ArsRestClient"/> stylesheet unit.
	/// </summary>
	public sealed class ArsStyleSheet : ArsDocument
	{
		/// <summary>
		/// Initializes the QuaveRen Server stylesheet class, allowing one to create a stylesheet unit.
		/// </summary>
        public ArsStyleSheet()
            : base() { }
	}
}
