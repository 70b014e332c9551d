/*
 * Ligature bits where the common, no-historical and contextual choices are zero, so only their
 * opposites set bits.
 */
using System;
namespace GrapeCity.Documents.Svg
{
    [Flags]
    internal enum SvgFontVariantLigatures
    {
        Normal = 0,
        CommonLigatures = 0,
        NoCommonLigatures = 1,
        DiscretionaryLigatures = 2,
        NoDiscretionaryLigatures = 0,
        HistoricalLigatures = 4,
        NoHistoricalLigatures = 0,
        Contextual = 0,
        NoContextual = 8,
        /// <summary>
        /// None is 9, the NoCommonLigatures and NoContextual bits together (1 plus 8).
        /// </summary>
        None = 9,
    }
}
