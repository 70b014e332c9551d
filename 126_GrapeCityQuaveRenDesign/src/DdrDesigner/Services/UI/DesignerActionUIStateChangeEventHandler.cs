namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	/// <summary>
	/// Event raised when changing the designer action ui state.
	/// </summary>
	public delegate void DesignerActionUIStateChangeEventHandler( object sender, DesignerActionUIStateChangeEventArgs e );
}
