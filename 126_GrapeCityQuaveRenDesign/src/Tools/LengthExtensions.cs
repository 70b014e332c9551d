/*
 * Replaces a Length with the caller's fallback when it is invalid. The second method also replaces
 * a zero length; otherwise the original value is returned.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.Tools
{
	internal static class LengthExtensions
	{
		public static Length MakeValid(this Length length, Length defaultValue)
		{
			if (!length.IsValid)
			{
				return defaultValue;
			}
			return length;
		}

		public static Length MakeValidAndNonZero(this Length length, Length defaultValue)
		{
			if (!length.IsValid || length.IsZero)
			{
				return defaultValue;
			}
			return length;
		}
	}
}
