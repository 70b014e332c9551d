/*
 * Adds a leaf test for page report model tablix members.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal static class TablixExt
	{
		public static bool IsLeaf(this TablixMember member)
		{
			// A member is a leaf when its child list is null or empty.
			return member.TablixMembers == null || member.TablixMembers.Count == 0;
		}
	}
}
