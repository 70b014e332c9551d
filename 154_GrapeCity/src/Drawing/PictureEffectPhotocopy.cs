/*
 * Defines the photocopy artistic effect on the threshold-and-transparency base. Its threshold is
 * detail, with a default of 3, a maximum of 10 and a transparency default of 0.3.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectPhotocopy : PictureEffectThresholdTransparencyBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.Photocopy; }
		}

		private protected override string EffectName => "artisticPhotocopy";

		private protected override string ThresholdName => "detail";

		private protected override int ThresholdDefaultValue => 3;

		private protected override int ThresholdMaxValue => 10;

		private protected override double TransparencyDefaultValue => 0.3d;

		public int Detail
		{
			get { return _threshold; }
			set { _threshold = value; }
		}

		/// <summary>
		/// Two slots: slot 1 is Detail, and any other index goes to the base class.
		/// </summary>
		public override int Length => 2;

		internal override string GetParameterName(int index)
		{
			switch (index)
			{
				case 1:
					return "Detail";
			}

			return base.GetParameterName(index);
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 1:
					return Detail;
			}

			return base.GetParameterValue(index);
		}
	}
}
