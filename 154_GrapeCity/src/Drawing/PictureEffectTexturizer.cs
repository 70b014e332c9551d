/*
 * Texturizer effect that reuses the glass effect entirely, changing only its type and element
 * name.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectTexturizer : PictureEffectGlass
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.Texturizer; }
		}

		private protected override string EffectName => "artisticTexturizer";
	}
}
