/*
 * Compares tablix members by their visibility settings inside the report builder's member filter.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Aggregates;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Data;
using System.ComponentModel.Design;
using System.ServiceModel;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Common;
using System.ServiceModel.Description;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		private sealed partial class TablixMemberFilter
		{
			/// <summary>
			/// True only when both the toggle item and the hidden setting equal those of the
			/// filter's own member; other properties are ignored.
			/// </summary>
			internal bool MatchesVisibility(TablixMember m)
			{
				return m.Visibility.ToggleItem == member.Visibility.ToggleItem && m.Visibility.Hidden == member.Visibility.Hidden;
			}
		}
	}
}
