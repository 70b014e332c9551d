/*
 * Flags for enabled explorer nodes; All is 7, which is Parameters 1, DataSources 2 and DataSets 4
 * combined.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
	[Flags]
	public enum ReportExplorerEnabledNodes
	{
		None = 0,
		Parameters = 1,
		DataSources = 2,
		DataSets = 4,
		All = 7
	}
}
