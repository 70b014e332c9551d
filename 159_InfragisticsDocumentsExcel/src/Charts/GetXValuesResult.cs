/*
 * Holds the x-values built for a series with their data type, and turns them into plain doubles
 * for an axis.
 */
using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Charts
{
	class GetXValuesResult
	{
		public GetXValuesResult(List<XValue> values, XValuesDataType dataType)
		{
			this.DataType = dataType;
			this.Values = values;
		}

		public XValuesDataType DataType { get; private set; }

		public List<XValue> Values { get; private set; }

		public List<double> GetXAxisValues(out double min, out double max)
		{
			List<double> ret = new List<double>(this.Values.Count);

			// Bounds start at opposite extremes so the first value replaces both. With no values,
			// min stays double.MaxValue and max stays double.MinValue.
			min = double.MaxValue;
			max = double.MinValue;

			for (int i = 0; i < this.Values.Count; i++)
			{
				var xVal = this.Values[i];
				double xAxisVal = xVal.XAxisValue;

				min = Math.Min(min, xAxisVal);
				max = Math.Max(max, xAxisVal);

				ret.Add(xAxisVal);
			}

			return ret;
		}
	}
}
