/*
 * Value provider that ignores the index and returns the same resource string for every point.
 */
#region Using Directives

using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class DefaultValueProvider : IValueProvider
	{
		public object GetValue(int index)
		{
			return ResourceStrings.dwz(
				17570);
		}
	}
}
