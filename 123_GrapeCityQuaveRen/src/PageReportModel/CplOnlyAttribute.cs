/*
 * Attribute that can be applied only to properties.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class CplOnlyAttribute : Attribute { }
}
