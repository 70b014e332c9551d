/*
 * Pencil grayscale effect that keeps line drawing's pencilSize attribute, maximum 100 and 0.25
 * transparency, but defaults the size to 27.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectPencilGrayscale : PictureEffectLineDrawing
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.PencilGrayscale; }
		}

		private protected override string EffectName => "artisticPencilGrayscale";

		private protected override int ThresholdDefaultValue => 27;
	}
}
