/*
 * Watercolor sponge effect that keeps paint brush's brushSize attribute, default 2 and maximum 10,
 * changing only type and element name.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectWatercolorSponge : PictureEffectPaintBrush
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.WatercolorSponge; }
		}

		private protected override string EffectName => "artisticWatercolorSponge";
	}
}
