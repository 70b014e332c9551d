/*
 * Groups legend layout settings: an optional position enum, a flag for keeping the legend clear of
 * the chart, and nested symbol size options. The constructor sets the flag to true, the position
 * to null and symbolSize to a fresh, empty _SjsLegendSymbolSizeOption. It then lets _setFromJson
 * apply any given JSON over those defaults.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _SjsLegendViewManagerOption : _Option, ISjsLegendViewManagerOption{
		private SjsLegendPosition? __excelPosition;

		[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(SjsLegendPosition))]
		public SjsLegendPosition? excelPosition
		{
			get
			{
				return this.__excelPosition;
			}
			set
			{
				if (this.__excelPosition != value)
				{
					this.__excelPosition = value;
				}
			}
		}

		private bool __showLegendWithoutOverlappingChart;

		[_JsonDeserializerConverter(typeof(_BooleanConverter), true, true)]
		public bool showLegendWithoutOverlappingChart
		{
			get
			{
				return this.__showLegendWithoutOverlappingChart;
			}
			set
			{
				if (this.__showLegendWithoutOverlappingChart != value)
				{
					this.__showLegendWithoutOverlappingChart = value;
				}
			}
		}

		private ISjsLegendSymbolSizeOption __symbolSize;

		[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SjsLegendSymbolSizeOption")]
		public ISjsLegendSymbolSizeOption symbolSize
		{
			get
			{
				return this.__symbolSize;
			}
			set
			{
				if (this.__symbolSize != value)
				{
					this.__symbolSize = value;
				}
			}
		}

		public _SjsLegendViewManagerOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
		{
			this.__showLegendWithoutOverlappingChart = true;
			this.__excelPosition = null;
			// Because each instance gets its own symbol size object, symbolSize is not null unless
			// a caller assigns null, and the default object is not shared between instances.
			this.__symbolSize = new _SjsLegendSymbolSizeOption(null, null);
			if (option.HasValue)
			{
				base._setFromJson(this, option.Value, strictMode);
			}
		}
	}
}
