/*
 * Paint strokes effect that keeps diffused glow's intensity threshold, default 5 and maximum 10,
 * changing only type and element name.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectPaintStrokes : PictureEffectGlowDiffused
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.PaintStrokes; }
		}

		private protected override string EffectName => "artisticPaintStrokes";
	}
}
