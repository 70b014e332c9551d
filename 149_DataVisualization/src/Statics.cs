/*
 * Statistical helpers for script use over List<double>, built on LINQ. Median sorts a copy and
 * returns NaN for null or empty input; the other members keep LINQ's behaviour on empty lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization
{
	/// <summary>
	/// 统计控制器脚本的静态函数类，主要实现一些统计辅助函数
	/// </summary>
	internal static class Statics
	{
		/// <summary>
		/// 计算数组的和，主要用于控制器脚本中计算数组的和
		/// </summary>
		public static double Sum(List<double> values)
		{
			return values.Sum();
		}

		public static double Average(List<double> values)
		{
			// Sum of an empty list is 0, so the average becomes 0.0 / 0, which is NaN.
			return Sum(values) / values.Count;
		}

		public static double Max(List<double> values)
		{
			return values.Max();
		}
		public static double Min(List<double> values)
		{
			return values.Min();
		}

		public static double Median(List<double> values)
		{
			if (values != null && values.Count > 0)
			{
				// Sorting a copy keeps the caller's list order unchanged.
				var srcValues = values.ToList();
				srcValues.Sort();
				var maxIndex = srcValues.Count - 1;
				// Averages the two middle items: 4 values give maxIndex 3 and indices 1 and 2; 5
				// values give index 2 twice, so the middle value itself.
				return (srcValues[(int)Math.Floor((double)maxIndex / 2)] + srcValues[(int)Math.Ceiling((double)maxIndex / 2)]) / 2;
			}
			else
			{
				return double.NaN;
			}
		}

		public static int Count(List<double> values)
		{
			return values.Count;
		}
	}
}
