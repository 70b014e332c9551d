/*
 * Pencil sketch effect that reuses the chalk-sketch behaviour with its own element name, a default
 * of 22 and a maximum of 100.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectPencilSketch : PictureEffectChalkSketch
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.PencilSketch; }
		}

		private protected override string EffectName => "artisticPencilSketch";

		private protected override int ThresholdDefaultValue => 22;

		private protected override int ThresholdMaxValue => 100;
	}
}
