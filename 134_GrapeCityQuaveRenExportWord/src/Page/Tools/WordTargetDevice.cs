using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	/// <summary>
	/// This class represents information about capabilities of Word target device
	/// </summary>
	internal sealed class WordTargetDevice : ITargetDevice
	{
		private readonly Hashtable _supportedFeatures;

		/// <summary>
		/// Constructs instance of <see cref="WordTargetDevice"/> based on the passed settings and report
		/// </summary>
		/// <param name="settings">Export settings</param>
		/// <param name="report">Report to export</param>
		public WordTargetDevice(Settings settings, IReport report)
		{
			_supportedFeatures = new Hashtable();

			Initialize(settings, report);
		}

		/// <summary>
		/// Returns information if the specified feature is supported
		/// </summary>
		/// <param name="feature">Feature to check</param>
		public DeviceCapabilities this[Features feature]
		{
			get
			{
				// Features added in the constructor win over the defaults below.
				if (_supportedFeatures.ContainsKey(feature))
				{
					return (DeviceCapabilities)_supportedFeatures[feature];
				}

				return new DeviceCapabilities(false, null);
			}
		}

		#region Helpers

		private void Initialize(Settings settings, IReport report)
		{
			int pageWidth, pageHeight;

			PageSize pageSize = new PageSize(report, settings);
			// Falls back to the report's own page size when the settings leave it undefined, and
			// rounds up so the page is never narrower than the content.
			pageWidth = (int)System.Math.Ceiling(pageSize.Width.IsUndefined ? report.PageWidth.ToTwips() : pageSize.Width.ToTwips());
			pageHeight = (int)System.Math.Ceiling(pageSize.Height.IsUndefined ? report.PageHeight.ToTwips() : pageSize.Height.ToTwips());

			// note: the Report.[Left|Right|Top|Bottom]Margin properties return the report margins as set in the report's definition
			int leftMargin = (int) report.LeftMargin.ToTwips();
			int rightMargin = (int) report.RightMargin.ToTwips();
			int topMargin = (int) report.TopMargin.ToTwips();
			int bottomMargin = (int) report.BottomMargin.ToTwips();
			var pageInfo = new SupportedPageInfo(pageWidth, pageHeight, leftMargin, topMargin, rightMargin,
				bottomMargin);
			_supportedFeatures.Add(Features.FeaturePagination, new DeviceCapabilities(true, pageInfo));

			// The device supports rendering on DPI grid (resolution)
			_supportedFeatures.Add(Features.FeatureResoluton, new DeviceCapabilities(true, new SizeF(settings.DpiX, settings.DpiY)));
			_supportedFeatures.Add(Features.TargetDevice, new DeviceCapabilities(true, settings.Target));
			// The page header and footer are laid out on each page.
			_supportedFeatures.Add(Features.FeatureHeader, new DeviceCapabilities(true, null));
			_supportedFeatures.Add(Features.FeatureFooter, new DeviceCapabilities(true, null));
		}

		#endregion
	}
}
