/*
 * Describes how an encoding is sorted: an order that starts as Ascending and an optional aggregate
 * that starts as null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _SortEncodingOption : _EncodingOption, ISortEncodingOption{
		/// <summary>
		/// The field initializer runs before any constructor body, so Ascending is already in place
		/// when _setFromJson runs and stays unless the JSON sets an order.
		/// </summary>
		private OrderType __order = OrderType.Ascending;

		[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(OrderType), OrderType.None)]
		public OrderType order
		{
			get
			{
				return this.__order;
			}
			set
			{
				if (this.__order != value)
				{
					this.__order = value;
				}
			}
		}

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

		public _SortEncodingOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
		{
			this.__aggregate = null;
			if (option.HasValue)
			{
				base._setFromJson(this, option.Value, strictMode);
			}
		}
	}
}
