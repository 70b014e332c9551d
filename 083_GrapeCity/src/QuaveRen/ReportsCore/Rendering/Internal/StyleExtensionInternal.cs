using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Drawing;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Internal
{
	/// <summary>
	/// Defines extension methods for elements of report layout.
	/// </summary>
	public static class StyleExtensionInternal
	{
		/// <summary>
		/// Returns background image of specified style and specified layout area.
		/// </summary>
		/// <param name="style">Style element who's background image will be returned.</param>
		/// <param name="area">Layout area witch style element belongs to.</param>
		public static Image GetBackgroundImage(this IStyle style, ILayoutArea area)
		{
			IInternalImageLocatorService internalImageLocatorService = null;
			// Prefers the image locator service of the area's report item.
			if (area.ReportItem != null)
			{
				internalImageLocatorService = (area.ReportItem.GetService(typeof(IInternalImageLocatorService)) as IInternalImageLocatorService);
			}
			// Falls back to the report's service only when the area is a layout section. Otherwise
			// the result is null.
			if (internalImageLocatorService == null)
			{
				ILayoutSection layoutSection = area as ILayoutSection;
				internalImageLocatorService = ((layoutSection != null) ? (layoutSection.Report.GetService(typeof(IInternalImageLocatorService)) as IInternalImageLocatorService) : null);
			}
			if (internalImageLocatorService != null)
			{
				// The locator is resolved against the area itself, not the style passed in.
				return internalImageLocatorService.GetImageData(internalImageLocatorService.GetImageLocator(area), false);
			}
			return null;
		}
	}
}
