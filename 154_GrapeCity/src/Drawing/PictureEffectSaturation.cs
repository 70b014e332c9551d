/*
 * Defines the saturation effect on the threshold base. The integer threshold holds saturation in
 * thousandths of a percent, and the Saturation property converts it to and from a fraction, with
 * 400000 as the stored maximum.
 */
using System;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectSaturation : PictureEffectThresholdBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.Saturation; }
		}

		private protected override string EffectName => "saturation";

		private protected override string ThresholdName => "sat";

		private protected override int ThresholdDefaultValue => 100;

		private protected override int ThresholdMaxValue => 400000;

		internal override int Priority => 2;

		public double Saturation
		{
			get { return _threshold / 100000.0d; }
			// Scales by 100000 and rounds halves away from zero, so 0.5 stores 50000 and a product
			// of 2.5 stores 3 rather than 2.
			set { _threshold = (int)Math.Round(value * 100000.0d, MidpointRounding.AwayFromZero); }
		}

		internal override void SetParameterValue(int index, object value)
		{
			// The index is ignored. The value must be a boxed double and is clamped to 0–4, which
			// scales to the 0–400000 threshold range.
			this.Saturation = MathHelper.Clamp(0, 4, ((double)value));
		}

		internal override object GetParameterValue(int index)
		{
			return Saturation;
		}
		internal override string GetParameterName(int index)
		{
			return "Saturation";
		}
	}
}
