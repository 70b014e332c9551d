/*
 * Defines the glowing-edges artistic effect on the threshold-and-transparency base. Its threshold
 * is smoothness, with a default of 3 and a maximum of 10, and it sets its own transparency
 * default.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal class PictureEffectGlowEdges : PictureEffectThresholdTransparencyBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.GlowEdges; }
		}

		private protected override string EffectName => "artisticGlowEdges";

		private protected override string ThresholdName => "smoothness";

		private protected override int ThresholdDefaultValue => 3;

		private protected override int ThresholdMaxValue => 10;

		/// <summary>
		/// Replaces the base transparency default with 0.15; plastic wrap inherits this class and
		/// overrides it again with 0.
		/// </summary>
		private protected override double TransparencyDefaultValue => 0.15d;

		public int Smoothness
		{
			get { return _threshold; }
			set { _threshold = value; }
		}

		/// <summary>
		/// Two slots: slot 1 is Smoothness, and any other index goes to the base class.
		/// </summary>
		public override int Length => 2;

		internal override string GetParameterName(int index)
		{
			switch (index)
			{
				case 1:
					return "Smoothness";
			}

			return base.GetParameterName(index);
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 1:
					return Smoothness;
			}

			return base.GetParameterValue(index);
		}
	}
}
