/*
 * Defines a color temperature effect on the threshold base. It supplies the colorTemperature
 * element, the colorTemp attribute, a default of 6500 and a range of 1500 to 11500, and it exposes
 * the threshold as Temperature.
 */
using System;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectColorTemperature : PictureEffectThresholdBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.ColorTemperature; }
		}

		private protected override string EffectName => "colorTemperature";

		private protected override string ThresholdName => "colorTemp";

		private protected override int ThresholdDefaultValue => 6500;

		private protected override int ThresholdMaxValue => 11500;

		private protected override int ThresholdMinValue => 1500;

		public int Temperature
		{
			get { return _threshold; }
			set { _threshold = value; }
		}

		internal override object GetParameterValue(int index)
		{
			// There is only one parameter, so every index returns Temperature.
			return Temperature;
		}

		internal override string GetParameterName(int index)
		{
			return "ColorTemperature";
		}
	}
}
