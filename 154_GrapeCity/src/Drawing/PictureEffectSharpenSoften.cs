/*
 * Defines the sharpen/soften effect on the threshold base. The amount is stored in thousandths of
 * a percent as an integer from -100000 to 100000, and the Amount property converts it to and from
 * a fraction between -1 and 1.
 */
using System;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectSharpenSoften : PictureEffectThresholdBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.SharpenSoften; }
		}

		private protected override string EffectName => "sharpenSoften";

		private protected override string ThresholdName => "amount";

		private protected override int ThresholdDefaultValue => 100;

		private protected override int ThresholdMaxValue => 100000;

		private protected override int ThresholdMinValue => -100000;

		/// <summary>
		/// Priority 1, below saturation's 2 and brightness/contrast's 3.
		/// </summary>
		internal override int Priority => 1;

		public double Amount
		{
			get { return _threshold / 100000.0d; }
			// Negative values mean softening; -0.25 stores -25000, and halves round away from
			// zero, so a product of -2.5 becomes -3.
			set { _threshold = (int)Math.Round(value * 100000.0d, MidpointRounding.AwayFromZero); }
		}

		internal override void SetParameterValue(int index, object value)
		{
			// The index is ignored. The value must be a boxed double and is clamped to -1 to 1,
			// matching the ±100000 threshold limits after scaling.
			this.Amount = MathHelper.Clamp(-1, 1, ((double)value));
		}

		internal override object GetParameterValue(int index)
		{
			return Amount;
		}
		internal override string GetParameterName(int index)
		{
			return "SharpenSoften";
		}

	}
}
