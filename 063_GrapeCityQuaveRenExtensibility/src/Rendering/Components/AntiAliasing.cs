namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the Antialiasing type to use for rendering the report.
	/// </summary>
	public enum AntiAliasing
	{
		/// <summary>
		/// All rendering uses antialiasing.
		/// </summary>
		All,
      
		/// <summary>
		/// No rendering uses antialiasing.
		/// </summary>
		None,

		/// <summary>
		/// Only text is rendered with antialiasing.
		/// </summary>
		Text,

		/// <summary>
		/// Only graphics is rendered with antialiasing.
		/// </summary>
		Graphics    
	}
}
