/*
 * Treats a measurement as failed only when nothing fitted and its height is zero.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	static class TextMeasurementExtensions
	{
		public static bool IsFailed(this TextMeasurement metrics)
		{
			return !metrics.Fitted && metrics.CharactersFitted == 0 ? metrics.Height == 0 : false;
		}
	}
}
