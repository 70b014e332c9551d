/*
 * An ordered list of data points; AddRange adds items one at a time and ignores a null source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class DataPointCollection : Collection<DataPoint>
	{
		public void AddRange(IEnumerable<DataPoint> collection)
		{
			if (collection == null)
			{
				return;
			}
			foreach (DataPoint item in collection)
			{
				Add(item);
			}
		}
	}
}
