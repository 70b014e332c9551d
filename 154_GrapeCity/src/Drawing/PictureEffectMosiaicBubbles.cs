/*
 * Mosaic bubbles effect that reuses the chalk-sketch behaviour with its own element name, a
 * default of 14 and a maximum of 100.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectMosiaicBubbles : PictureEffectChalkSketch
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.MosaicBubbles; }
		}

		private protected override string EffectName => "artisticMosiaicBubbles";

		private protected override int ThresholdDefaultValue => 14;

		private protected override int ThresholdMaxValue => 100;
	}
}
