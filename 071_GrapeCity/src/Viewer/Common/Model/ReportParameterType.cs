/*
 * Parameter data types with explicit values, from String at 0 to Float at 4.
 */
using System;


namespace GrapeCity.Viewer.Common.Model
{
	public enum ReportParameterType
	{
		String = 0,
		DateTime = 1,
		Bool = 2,
		Int = 3,
		Float = 4
	}
}
