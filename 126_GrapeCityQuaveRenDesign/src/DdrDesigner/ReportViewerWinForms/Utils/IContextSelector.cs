using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils
{
	/// <summary>
	/// Control which implements this interface participates in context changes
	/// tracking.
	/// </summary>
	public interface IContextSelector
	{
		/// <summary>
		/// Identifies the user context this control reports when it becomes active.
		/// </summary>
		Guid UserContext { get; }
	}
}
