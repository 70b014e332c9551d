/*
 * Plastic wrap effect that keeps glow edges' smoothness attribute and maximum of 10, but defaults
 * smoothness to 5 and transparency to 0.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectPlasticWrap : PictureEffectGlowEdges
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.PlasticWrap; }
		}

		private protected override string EffectName => "artisticPlasticWrap";

		private protected override int ThresholdDefaultValue => 5;

		private protected override double TransparencyDefaultValue => 0d;
	}
}
