/*
 * Converts a plot offset setting into a list of value options where position 0 is a percentage and
 * position 1 a pixel amount. It accepts a number, a space-separated string, an array of {type,
 * value} objects, or one such object. Entries that fail are passed to _processError but still
 * pushed as null, so positions in the list are kept.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _PlotConfigOffsetArrayConverter : _BaseOptionConverter<List<IValueOption>>
	{
		public _PlotConfigOffsetArrayConverter(bool strictMode) : base(strictMode)
		{
		}
		override public List<IValueOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			var result = new List<IValueOption>();
			
			// Null gives an empty list, unlike the other converters here, which return null.
			if (json.IsNull())
			{
				return result;
			}

			if (json.IsNum())
			{
				// A bare number gives a single percentage entry and no pixel entry.
				var valueOption = json.Num()._percentageValueOption();
				if (valueOption == null)
				{
					this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
				}
				result.push(valueOption);
				return result;
			}
			if (json.IsString())
			{
				// Splits on single spaces, so "50% 10px" gives two parts. Only a count above three
				// is reported, and only the first two parts are read, so a third part is ignored
				// without error.
				var jsonAsList = json.String().split(" ");
				if (jsonAsList.Count > 3)
				{
					this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
				}
				var xValueString = "";
				var yValueString = "";
				if (jsonAsList.Count >= 1)
				{
					xValueString = jsonAsList.get(0);
				}
				if (jsonAsList.Count >= 2)
				{
					yValueString = jsonAsList.get(1);
				}

				// The first part is read as a percentage and the second as pixels, matching the
				// positions that _fromJsonElement enforces for objects.
				var xValueOption = this._convertValueStringToValueOption(xValueString);
				var yValueOption = this._convertPixelStringToValueOption(yValueString);

				if (xValueOption == null || yValueOption == null)
				{
					this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
				}

				result.push(xValueOption);
				result.push(yValueOption);

				return result;
			}
			if (json.IsArray())
			{
				var jsonList = json.AsList();
				var length = jsonList.Count;
				for (var i = 0; i < length; i++)
				{
					// Only the first two array elements are read; further ones are ignored without
					// error.
					if (i > 1)
					{
						break;
					}
					// The loop index is passed as the position, so element 0 must be PERCENTAGE
					// and element 1 PIXEL.
					var valueOption = this._fromJsonElement(jsonList.get(i), settings, i);
					if (valueOption == null)
					{
						this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
					}
					result.push(valueOption);
				}
				return result;
			}

			if (json.IsObject())
			{
				// A single object is taken as position 0, so only a percentage object succeeds.
				var valueOption = this._fromJsonElement(json, settings, 0);
				if (valueOption == null)
				{
					this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
				}
				result.push(valueOption);
				return result;
			}
			this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
			return result;
		}

		private IValueOption _convertValueStringToValueOption(string valueString)
		{
			// The %-suffixed parse is divided by 100 but the unitless fallback is not; if "50%"
			// parses to 50, the value is 0.5, while a plain "50" keeps 50.
			var valueNumber = valueString._parseValueWithUnit("%") / 100d;
			if (!Functions.isNaN(valueNumber))
			{
				return valueNumber._percentageValueOption();
			}
			valueNumber = valueString._parseValueWithUnit("");
			if (!Functions.isNaN(valueNumber))
			{
				return valueNumber._percentageValueOption();
			}

			return null;
		}

		private IValueOption _convertPixelStringToValueOption(string valueString)
		{
			var valueNumber = valueString._parseValueWithUnit("px");
			if (!Functions.isNaN(valueNumber))
			{
				return valueNumber._pixelValueOption();
			}
			valueNumber = valueString._parseValueWithUnit("");
			if (!Functions.isNaN(valueNumber))
			{
				return valueNumber._pixelValueOption();
			}

			return null;
		}

		/// <summary>
		/// Returns null when either key is missing, the type or value does not convert, the value
		/// is NaN, or the type does not fit the position.
		/// </summary>
		private IValueOption _fromJsonElement(JsonElement json, _JsonDeserializerSettings settings, double index)
		{
			if (json.Has("type"))
			{
				if (json.Has("value"))
				{
					var type = new _EnumConverter(this._strictMode, typeof(ValueOptionType), null)._fromJson(json.Get("type"), settings);
					double? value = new _NumberConverter(this._strictMode, null, false, GrapeCity.DataVisualization.Chart.ErrorCode.VALUE_OPTION_INVALID_VALUE_TYPE)._fromJson(json.Get("value"), settings);
					if (type != null)
					{
						if (value != null)
						{
							if (!Functions.isNaN(value))
							{
								var finalType = type.Value._enumValueToEnum<ValueOptionType>(typeof(ValueOptionType));
								switch (finalType)
								{
									case ValueOptionType.PERCENTAGE:
										{
											if (index == 0)
											{
												return new _ValueOption(null, settings.strictMode)
												{
													type = finalType,
													value = value.Value
												};
											}
											break;
										}
									case ValueOptionType.PIXEL:
										{
											if (index == 1)
											{
												return new _ValueOption(null, settings.strictMode)
												{
													type = finalType,
													value = value.Value
												};
											}
											break;
										}
								}
							}
						}
					}
				}
			}

			return null;
		}
	}
}
