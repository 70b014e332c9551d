using System;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Used to pass information about and <see cref="F:GrapeCity.QuaveRen.Export.ExportProvider.RenderingPageEvent"/>
	/// </summary>
	public sealed class RenderingPageEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes an instance of <see cref="RenderingPageEventArgs"/> with the <paramref name="currentPage"/>.
		/// </summary>
		public RenderingPageEventArgs(int currentPage)
		{
			// Cancel starts false; a handler sets it, and the renderer is expected to throw
			// OperationCanceledException when it sees it.
			CurrentPage = currentPage;
		}

		/// <summary>
		/// Gets the current page being rendered.
		/// </summary>
		public int CurrentPage { get; private set; }

		/// <summary>
		/// Gets and sets whether the current export operation should be cancelled.
		/// Renderers should throw an OperationCanceledException upon detecting this. 
		/// </summary>
		public bool Cancel { get; set; }
	}
}
