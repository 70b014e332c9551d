namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Classes implementing this interface will be included in to layout control
	/// controls pool. The container will manage layout operation for each such
	/// container.
	/// </summary>
	public interface ILayoutControl : ILayoutIndentable
	{
		/// <summary>
		/// Control metadata the layout pool uses when arranging this control.
		/// </summary>
		ControlInfo ControlInfo { get; }
	}
}
