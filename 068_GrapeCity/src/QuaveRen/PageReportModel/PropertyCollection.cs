/*
 * A plain ordered list of Property items.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class PropertyCollection : Collection<Property>
	{
		public PropertyCollection()
		{
		}
	}
}
