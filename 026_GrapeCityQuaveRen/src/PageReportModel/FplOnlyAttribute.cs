using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Used to mark property only serializable for fpl.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class FplOnlyAttribute : Attribute
	{
	}
}
