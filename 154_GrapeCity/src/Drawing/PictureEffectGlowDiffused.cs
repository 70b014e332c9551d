/*
 * Defines the diffused-glow artistic effect on the threshold-and-transparency base. Its threshold
 * is the intensity attribute, with a default of 5 and a maximum of 10; paint strokes inherits all
 * of this.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal class PictureEffectGlowDiffused : PictureEffectThresholdTransparencyBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.GlowDiffused; }
		}

		private protected override string EffectName => "artisticGlowDiffused";

		private protected override string ThresholdName => "intensity";

		private protected override int ThresholdDefaultValue => 5;

		private protected override int ThresholdMaxValue => 10;

		public int Intensity
		{
			get { return _threshold; }
			set { _threshold = value; }
		}

		/// <summary>
		/// Two slots: slot 1 is Intensity, and any other index goes to the base class.
		/// </summary>
		public override int Length => 2;

		internal override string GetParameterName(int index)
		{
			switch (index)
			{
				case 1:
					return "Intensity";
			}

			return base.GetParameterName(index);
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 1:
					return Intensity;
			}

			return base.GetParameterValue(index);
		}
	}
}
