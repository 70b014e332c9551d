/*
 * Report kinds in the library; Section is marked Obsolete, so any use of it produces a compiler
 * warning.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	internal enum ReportsLibraryReportType
	{
		[Obsolete]
		Section,
		Page
	}
}
