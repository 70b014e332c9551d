/*
 * Builds the ordered list of bullet chart bands from a property bag. A Count property gives the
 * number of entries, and each entry's Bound and fill style are read under an indexed prefix. The
 * indexer rejects indexes out of range.
 */
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Rendering.Components.Bullet
{
	public sealed class RangeCollection : CollectionBase
	{
		public const string CountPropertyName = "Count";
		public const string BoundValuePropertyName = "Bound";

		public static RangeCollection Parse(IPropertyBag properties, string substitution)
		{
			RangeCollection collection = new RangeCollection();
			// Convert.ToInt32 turns a null value into 0, so a missing Count gives an empty
			// collection.
			int num = Convert.ToInt32(properties.GetValue(PropertyExpressionHelper.CombinePropertyName(substitution, "Count")));
			for (int i = 0; i < num; i++)
			{
				// For substitution "bullet:Ranges" and i = 1 the prefix is "bullet:Ranges[1]",
				// which is combined with "Bound" and also used for the fill style.
				double boundValue = ConvertNumber.ToDouble(properties.GetValue(PropertyExpressionHelper.CombinePropertyName(substitution + "[" + i.ToString() + "]", "Bound")));
				FillStyle style = FillStyle.Parse(properties, substitution + "[" + i.ToString() + "]", null);
				// If FillStyle.Parse returns null, the Range constructor throws
				// ArgumentNullException.
				collection.Add(new Range(boundValue, style));
			}
			return collection;
		}

		public void Add(Range range)
		{
			// CollectionBase validation throws ArgumentNullException for a null range.
			this.List.Add(range);
		}

		public Range this[int index]
		{
			get
			{
				if ((index >= 0) && (index < this.List.Count))
				{
					return (Range)this.List[index];
				}
				throw new ArgumentOutOfRangeException("index");
			}
		}
	}
}
