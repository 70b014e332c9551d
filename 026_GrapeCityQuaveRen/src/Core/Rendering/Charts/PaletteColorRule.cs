using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Colours of a palette rule (written from MapVectorLayer.CreateRule, its one caller; the palettes
	/// are those of 083's Rendering/Components/Map/MapColorPaletteRule): each palette is a generator
	/// with a fixed seed, so the same palette and count give the same colours on every render.
	/// </summary>
	internal class PaletteColorRule : ColorRule
	{
		private readonly Lazy <MapColorPalette> palette;

		public PaletteColorRule(MapColorPaletteRule rule, IEnumerable <object> elements, IExpressionEvaluatorService evaluator)
		: base(rule, elements, evaluator)
		{
			palette = new Lazy <MapColorPalette>(() => evaluator.Evaluate <MapColorPalette>(rule.Palette, MapColorPalette.Random));
		}

		protected override IEnumerable <Color> CreateColors(int count)
		{
			MapColorPalette p = palette.Value;
			// A new generator per call restarts the seeded sequence from its first colour.
			Random random;
			switch (p)
			{
				case MapColorPalette.BrightPastel: random = new Random(965889847); break;
				case MapColorPalette.Light: random = new Random(265804847); break;
				case MapColorPalette.Random: random = new Random(465804847); break;
				case MapColorPalette.SemiTransparent: random = new Random(465889847); break;
				default: throw new NotSupportedException();
			}

			for (int i = 0; i < count; i++)
			{
				switch (p)
				{
					case MapColorPalette.BrightPastel:
						yield return i < BrightPastelColors.Length
							? BrightPastelColors[i]
							: Color.FromArgb(255, random.Next(256), random.Next(64, 256), random.Next(64, 256));
						break;
					case MapColorPalette.Light:
						yield return Color.FromArgb(255, random.Next(160, 256), random.Next(160, 256), random.Next(160, 256));
						break;
					case MapColorPalette.Random:
						yield return Color.FromArgb(255, random.Next(100, 256), random.Next(100, 256), random.Next(100, 256));
						break;
					default:
						yield return Color.FromArgb(128, random.Next(256), random.Next(256), random.Next(256));
						break;
				}
			}
		}

		private static readonly Color[] BrightPastelColors =
		{
			Color.FromArgb(255, 65, 140, 240), Color.FromArgb(255, 252, 180, 65), Color.FromArgb(255, 224, 64, 10),
			Color.FromArgb(255, 5, 100, 146), Color.FromArgb(255, 191, 191, 191), Color.FromArgb(255, 26, 59, 105),
			Color.FromArgb(255, 255, 227, 130), Color.FromArgb(255, 18, 156, 221), Color.FromArgb(255, 202, 107, 75),
			Color.FromArgb(255, 0, 92, 219), Color.FromArgb(255, 243, 210, 136), Color.FromArgb(255, 80, 99, 129),
			Color.FromArgb(255, 241, 185, 168), Color.FromArgb(255, 224, 131, 10), Color.FromArgb(255, 120, 147, 190),
		};
	}
}
