using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Used to mark property only serializable for cpl
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class CplOnlyAttribute : Attribute
	{
	}
}
