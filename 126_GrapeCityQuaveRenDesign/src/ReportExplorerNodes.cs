/*
 * Flags for explorer nodes; All is 0xF, which combines the four values 1, 2, 4 and 8.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
	[Flags]
	public enum ReportExplorerNodes
	{
		None = 0,
		DataSourceAndFields = 1,
		Parameters = 2,
		Settings = 4,
		CommonValues = 8,
		All = 0xF
	}
}
