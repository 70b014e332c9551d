/*
 * Chooses the colors for a map color rule from a palette that is read from the report model on
 * first use, with Random passed to the evaluator as the fallback. ResolveColors asks the nested
 * factory for a provider that matches the palette and takes count colors from it. Every provider
 * seeds its own System.Random with a fixed constant. As a result, a given palette and count always
 * give the same colors, in the same order, on every call.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapColorPaletteRule : MapColorRule
    {
        public MapColorPaletteRule(PageReportModel.MapColorPaletteRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
            : base(rule, elements, evaluator)
        {
            // The expression is only evaluated when Palette is first read, and the result is then
            // cached for the life of this rule.
            _palette = Lazy.Expr(() => evaluator.Evaluate<MapColorPalette>(rule.Palette, MapColorPalette.Random));
        }

        public MapColorPalette Palette => _palette.Value;

        /// <summary>
        /// Each call builds a new provider, and each enumeration starts a new seeded Random, so two
        /// calls with the same count return identical sequences.
        /// </summary>
        protected override IEnumerable<ColorEx> ResolveColors(int count)
        {
            return ProviderFactory.Create(Palette).Generate(count);
        }

        private readonly Lazy<MapColorPalette> _palette;

        private static class ProviderFactory
        {
            public static IColorProvider Create(MapColorPalette palette)
            {
                switch (palette)
                {
                    case MapColorPalette.BrightPastel:
                        return new BrightPastelColorProvider();
                    case MapColorPalette.Light:
                        return new LightColorProvider();
                    case MapColorPalette.Random:
                        return new RandomColorProvider();
                    case MapColorPalette.SemiTransparent:
                        return new SemiTransparentColorProvider();
                    default:
                        // Any palette value other than these four cases throws, so a new
                        // MapColorPalette member needs its own case here.
                        throw new System.NotSupportedException();
                }
            }

            public interface IColorProvider
            {
                IEnumerable<ColorEx> Generate(int count);
            }

            private abstract class ColorProvider : IColorProvider
            {
                protected ColorProvider(int seed) => _seed = seed;

                /// <summary>
                /// This is an iterator, so the Random is created when enumeration begins rather
                /// than when Generate is called, and re-enumerating restarts the sequence from the
                /// seed. A count of zero or less yields nothing.
                /// </summary>
                public IEnumerable<ColorEx> Generate(int count)
                {
                    var random = new System.Random(_seed);
                    for (int i = 0; i < count; ++i)
                    {
                        // The index is passed so that a subclass can serve fixed entries by
                        // position. Random.Next's upper bound is exclusive, so a bound of 256
                        // gives at most 255 and the byte casts cannot overflow.
                        yield return Generate(random, i);
                    }
                }

                protected abstract ColorEx Generate(System.Random random, int index);

                private readonly int _seed;
            }

            private class BrightPastelColorProvider : ColorProvider
            {
                public BrightPastelColorProvider()
                    : base(RandomSeed) {}

                protected override ColorEx Generate(System.Random random, int index)
                {
                    // Indexes inside the table return fixed colors and draw nothing from the
                    // Random. The first random color after the table is therefore the first draw
                    // from the seed. For example, with count 17 the first 15 colors come from the
                    // table and the last 2 are random opaque colors with red 0–255 and green and
                    // blue 64–255.
                    if (index >= PredefinedColors.Length)
                        return ColorEx.FromArgb(255, (byte)random.Next(256), (byte)random.Next(64, 256), (byte)random.Next(64, 256));
                    return PredefinedColors[index];
                }

                private const int RandomSeed = 965889847;
                private static ColorEx[] PredefinedColors = new[]
                {
                    ColorEx.FromArgb(255, 65, 140, 240),
                    ColorEx.FromArgb(255, 252, 180, 65),
                    ColorEx.FromArgb(255, 224, 64, 10),
                    ColorEx.FromArgb(255, 5, 100, 146),
                    ColorEx.FromArgb(255, 191, 191, 191),
                    ColorEx.FromArgb(255, 26, 59, 105),
                    ColorEx.FromArgb(255, 255, 227, 130),
                    ColorEx.FromArgb(255, 18, 156, 221),
                    ColorEx.FromArgb(255, 202, 107, 75),
                    ColorEx.FromArgb(255, 0, 92, 219),
                    ColorEx.FromArgb(255, 243, 210, 136),
                    ColorEx.FromArgb(255, 80, 99, 129),
                    ColorEx.FromArgb(255, 241, 185, 168),
                    ColorEx.FromArgb(255, 224, 131, 10),
                    ColorEx.FromArgb(255, 120, 147, 190),
                };
            }

            private class LightColorProvider : ColorProvider
            {
                public LightColorProvider()
                    : base(RandomSeed) {}

                protected override ColorEx Generate(System.Random random, int index)
                {
                    // This gives opaque colors with every channel between 160 and 255.
                    return ColorEx.FromArgb(255, (byte)random.Next(160, 256), (byte)random.Next(160, 256), (byte)random.Next(160, 256));
                }

                private const int RandomSeed = 265804847;
            }

            private class RandomColorProvider : ColorProvider
            {
                public RandomColorProvider()
                    : base(RandomSeed) {}

                protected override ColorEx Generate(System.Random random, int index)
                {
                    // This gives opaque colors with every channel between 100 and 255.
                    return ColorEx.FromArgb(255, (byte)random.Next(100, 256), (byte)random.Next(100, 256), (byte)random.Next(100, 256));
                }

                private const int RandomSeed = 465804847;
            }

            private class SemiTransparentColorProvider : ColorProvider
            {
                public SemiTransparentColorProvider()
                    : base(RandomSeed) {}

                protected override ColorEx Generate(System.Random random, int index)
                {
                    // Alpha is fixed at 128, and each color channel can take any value from 0 to
                    // 255.
                    return ColorEx.FromArgb(128, (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
                }

                private const int RandomSeed = 465889847;
            }
        }
    }
}
