/*
 * Merged legend model for a continuous color scale. It merges two legend models through its base,
 * owns its own linear gradient color scale, and keeps minimum, maximum and ticks that are set from
 * outside. Format, color provider and numeric encoding are all read from the first entry of
 * `_definitions`, so that list must not be empty. `_getColorByPoint` maps a point's aggregated
 * value through the scale.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
	public class _MergedLinearLegendDataModel : _MergedLegendDataModel, ILinearLegendDataModel
	{
		private ILinearGradientColorScale linearScale;

		private double? minimum;

		private double? maximum;

		/// <summary>
		/// Null until assigned; `_ticks` calls `slice` on it, so it must be set before `_ticks` is
		/// used.
		/// </summary>
		private List<double> ticks;

		public ILinearGradientColorScale __linearScale
		{
			get
			{
				return linearScale;
			}
			private set
			{
				linearScale = value;
			}
		}

		public double? __minimum
		{
			get
			{
				return minimum;
			}
			set
			{
				minimum = value;
			}
		}

		public double? __maximum
		{
			get
			{
				return maximum;
			}
			set
			{
				maximum = value;
			}
		}

		public List<double> __ticks
		{
			get
			{
				return ticks;
			}
			set
			{
				ticks = value;
			}
		}

		public _MergedLinearLegendDataModel(ILegendDataModel first, ILegendDataModel second)
			: base(first, second)
		{
			// The scale is created here and its setter is private, so the same scale object serves
			// the model for its whole life.
			__linearScale = new _LinearGradientColorScale();
		}

		public ILinearGradientColor _linearColor(double degree)
		{
			// The degree is turned into a color against the range of this model's own scale.
			return _LinearGradientColor._fromDegree(degree, _linearScale()._getRange());
		}

		public ILinearGradientColorScale _linearScale()
		{
			return __linearScale;
		}

		public List<double> _ticks()
		{
			return __ticks.slice();
		}

		public string _format()
		{
			// Only the first merged definition's format is used.
			return _definitions.get(0)._format;
		}

		public IValueColorProvider _getColorProvider()
		{
			return _definitions.get(0)._plotDefinition._valueColorProvider;
		}

		public IColor _getColorByPoint(IPointView pointView)
		{
			_NumbericLegendEncodingDefinition encodingDefinition = default(_NumbericLegendEncodingDefinition);

			double? num = default(double?);

			// Colors come only from a numeric encoding on the first definition; any other
			// definition type gives null.
			if ((_definitions.get(0) is _NumbericLegendEncodingDefinition))
			{
				encodingDefinition = (_definitions.get(0) as _NumbericLegendEncodingDefinition);
				// The point's value is aggregated for the encoding's field with the encoding's
				// aggregate; a point with no value leaves `num` empty and the method returns null.
				num = (double?)pointView._getAggregateValue(encodingDefinition._fieldDefinition()._dataField, new Aggregate?(encodingDefinition._aggregate()));
				if (num.HasValue)
				{
					// The scaled value's color is wrapped as a CSS color.
					return new _CssColor(_linearScale()._scaleValue(num.Value).color);
				}
			}
			return null;
		}
	}
}
