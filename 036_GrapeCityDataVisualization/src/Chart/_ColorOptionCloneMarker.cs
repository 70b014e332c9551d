/*
 * Clones a color option by passing it to the clone maker for its first matching kind (pattern, CSS
 * color, linear gradient, radial gradient), and raises an option error for any other kind.
 */
using GrapeCity.DataVisualization.Options;
using System;

namespace GrapeCity.DataVisualization.Chart
{
	public class _ColorOptionCloneMarker : ICloneMaker<IColorOption>
	{
		public IColorOption _cloneOf(IColorOption other)
		{
			// The checks run in this order and the first match wins, so an object with several of
			// these interfaces is cloned as a pattern first.
			if (other as IPatternOption != null)
			{
				return global::__ICloneMaker_PatternOption._patternOptionCloneMaker._cloneOf(other as IPatternOption);
			}
			else if (other as ICssColorOption != null)
			{
				return _CssColorOptionCloneMaker._cssColorOptionCloneMaker._cloneOf(other as ICssColorOption);
			}
			else if (other as ILinearGradientOption != null)
			{
				return _LinearGradientOptionCloneMaker._linearGradientOptionCloneMaker._cloneOf(other as ILinearGradientOption);
			}
			else if (other as IRadialGradientOption != null)
			{
				return global::__ICloneMaker_RadialGradientOption._radialGradientOptionCloneMaker._cloneOf(other as IRadialGradientOption);
			}
			// A null input matches no check and ends here too.
			throw new OptionError(ErrorCode.UnsupportedColorOption, Array.Empty<object>());
		}
		/// <summary>
		/// Shared instance; the class holds no state.
		/// </summary>
		public static readonly _ColorOptionCloneMarker _colorOptionCloneMarker = new _ColorOptionCloneMarker();
	}
}
