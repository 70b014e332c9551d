/*
 * Describes a shape encoding with an optional aggregate and an optional sort setting, both null
 * until set. The base constructor receives no JSON, so these null defaults are written first and
 * the given element is applied afterwards through _setFromJson. If the element were applied
 * earlier, the null resets would wipe out what it set.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _ShapeEncodingOption : _EncodingOption, IShapeEncodingOption{
		private Aggregate? __aggregate;

		[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Aggregate))]
		public Aggregate? aggregate
		{
			get
			{
				return this.__aggregate;
			}
			set
			{
				if (this.__aggregate != value)
				{
					this.__aggregate = value;
				}
			}
		}

		private ISortEncodingOption __sort;

		[_JsonDeserializerConverter(typeof(_SortEncodingOptionConverter), true)]
		public ISortEncodingOption sort
		{
			get
			{
				return this.__sort;
			}
			set
			{
				if (this.__sort != value)
				{
					this.__sort = value;
				}
			}
		}

		public _ShapeEncodingOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
		{
			this.__aggregate = null;
			this.__sort = null;
			if (option.HasValue)
			{
				base._setFromJson(this, option.Value, strictMode);
			}
		}
	}
}
