/*
 * Serializable StaticRowColumn collection that only code in the same assembly can create.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class StaticRowColumnCollection : ItemCollection<StaticRowColumn>
	{
		internal StaticRowColumnCollection()
		{
		}
	}
}
