/*
 * Plain holder for one period's high, low, open and close prices as doubles.
 */
using System;

namespace DataVisualization.Financial.models
{
	public class FinancailData
	{
		public Double high
		{
			get;
			set;
        }


		public Double low
		{
			get;
			set;
		}

		public Double open
		{
			get;
			set;
		}

		public Double close
		{
			get;
			set;
		}
	}
}
