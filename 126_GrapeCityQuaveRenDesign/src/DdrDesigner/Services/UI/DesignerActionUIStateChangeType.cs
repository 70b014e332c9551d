namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	/// <summary>
	/// Specifies the type of event.
	/// </summary>
	public enum DesignerActionUIStateChangeType
	{
		/// <summary>
		/// Show designer action UI
		/// </summary>
		Show,

		/// <summary>
		/// Hide the designer action UI
		/// </summary>
		Hide,

		/// <summary>
		/// Refresh the designer action UI
		/// </summary>
		Refresh
	}
}
