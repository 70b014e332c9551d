using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a service notified about pages being rendered.
	/// </summary>
	[Obsolete("Usage is deprecated since implementation of page numbers is revised and this stuff is not needed anymore.")]
	public interface ILayoutRenderingService
	{
		/// <summary>
		/// Enters the page.
		/// </summary>
		/// <param name="page">Page being rendered.</param>
		/// <returns>Object leaving the page when disposed.</returns>
		IDisposable EnterPage(ILayoutPage page);
	}
}
