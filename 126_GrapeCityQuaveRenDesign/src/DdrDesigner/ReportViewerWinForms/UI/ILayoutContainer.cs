namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Classes implementing this interface will be included in to layout container
	/// controls pool. The container will manage layout operation for each such
	/// container.
	/// </summary>
	public interface ILayoutContainer : ILayoutIndentable
	{
		/// <summary>
		/// Controls bounding the container's area in the layout pool.
		/// </summary>
		System.Windows.Forms.Control TopControl { get; }
		System.Windows.Forms.Control BottomControl { get; }
	}
}
