/*
 * Returns a context bag for a given context ID, or one chosen without an ID.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils
{
	public interface ICoreUserContexProvider
	{
		ICoreContextBag GetContext(Guid contextID);
		ICoreContextBag GetContext();
	}
}
