/*
 * Defines the light-screen artistic effect on the threshold-and-transparency base. Its threshold
 * is gridSize, with a default of 4 and a maximum of 10, exposed as GridSize.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectLightScreen : PictureEffectThresholdTransparencyBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.LightScreen; }
		}

		private protected override string EffectName => "artisticLightScreen";

		private protected override string ThresholdName => "gridSize";

		private protected override int ThresholdDefaultValue => 4;

		private protected override int ThresholdMaxValue => 10;

		public int GridSize
		{
			get { return _threshold; }
			set { _threshold = value; }
		}

		/// <summary>
		/// Two slots: slot 1 is GridSize, named "Grid Size" with a space, and any other index goes
		/// to the base class.
		/// </summary>
		public override int Length => 2;

		internal override string GetParameterName(int index)
		{
			switch (index)
			{
				case 1:
					return "Grid Size";
			}

			return base.GetParameterName(index);
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 1:
					return GridSize;
			}

			return base.GetParameterValue(index);
		}
	}
}
