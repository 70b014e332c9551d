/*
 * Names the chart-specific custom properties the renderer recognises, and answers whether a given
 * property name is one of them.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ChartPropertyNames
	{
		public const string MinPointHeight = "MinPointHeight";
		public const string PointGap = "PointGap";
		public const string BaseStyle = "BaseStyle";
		public const string NeckWidth = "NeckWidth";
		public const string NeckHeight = "NeckHeight";
		public const string FunnelStyle = "FunnelStyle";
		public const string NewLineBreak = "NewLineBreak";
		public const string ReversalAmount = "ReversalAmount";
		public const string BoxSize = "BoxSize";

		/// <summary>
		/// Keys are compared ignoring case under the invariant culture, so "pointgap" and
		/// "POINTGAP" both match PointGap. Only the keys are consulted, and every value is true.
		/// </summary>
		private static readonly Dictionary<string, bool> _chartProperties = new Dictionary<string, bool>(System.StringComparer.InvariantCultureIgnoreCase)
		{
			{ MinPointHeight, true },
			{ PointGap, true },
			{ BaseStyle, true },
			{ NeckWidth, true },
			{ NeckHeight, true },
			{ FunnelStyle, true },
			{ NewLineBreak, true },
			{ ReversalAmount, true },
			{ BoxSize, true },
		};

		/// <summary>
		/// A null name makes Dictionary.ContainsKey throw ArgumentNullException rather than return
		/// false.
		/// </summary>
		public static bool IsSupported(string name)
		{
			return _chartProperties.ContainsKey(name);
		}
	}
}
