/*
 * Defines the marker artistic effect on the threshold-and-transparency base. Its threshold is the
 * size attribute, with a default of 4 and a maximum of 100, exposed as Size.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectMarker : PictureEffectThresholdTransparencyBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.Marker; }
		}

		private protected override string EffectName => "artisticMarker";

		private protected override string ThresholdName => "size";

		private protected override int ThresholdDefaultValue => 4;

		private protected override int ThresholdMaxValue => 100;

		public int Size
		{
			get { return _threshold; }
			set { _threshold = value; }
		}

		/// <summary>
		/// Two slots: slot 1 is Size, and any other index goes to the base class.
		/// </summary>
		public override int Length => 2;

		internal override string GetParameterName(int index)
		{
			switch (index)
			{
				case 1:
					return "Size";
			}

			return base.GetParameterName(index);
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 1:
					return Size;
			}

			return base.GetParameterValue(index);
		}
	}
}
