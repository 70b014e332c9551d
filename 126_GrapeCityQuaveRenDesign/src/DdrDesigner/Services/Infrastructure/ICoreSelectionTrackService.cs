/*
 * Extends the standard ISelectionService with a separate logical selection and a call that
 * synchronizes it.
 */
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	public interface ICoreSelectionTrackService : ISelectionService
	{
		object LogicalSelection { get; set; }
		void SynchronizeLogicalSelection();
	}
}
