using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A collection of StaticRowColumn objects. 
	/// </summary>
	[Serializable]
	public sealed class StaticRowColumnCollection : ItemCollection<StaticRowColumn>
	{
		/// <summary>
		/// Internal constructor means only this assembly can create instances.
		/// </summary>
		internal StaticRowColumnCollection()
		{
		}
	}
}
