/*
 * Records which rendering features the HTML output target supports, as a Hashtable from each
 * Features value to its DeviceCapabilities. The constructor sets the fixed entries, SetPageInfo
 * adds or replaces the per-report entries, and the indexer answers layout queries from the table.
 * The Page entry exists only after SetPageInfo has stored it.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	using System.Collections;
	using Extensibility.Layout;
	using Extensibility.Rendering.Components;
	using PageReportModel;
	using Rendering.Components;
	using Rendering.Tools;

	internal sealed class HtmlRenderingExtensionDeviceCapabilities : ITargetDevice
	{
		/// <summary>
		/// A feature missing from this table is reported as unsupported by the indexer, with one
		/// fallback for rotated and ellipse elements.
		/// </summary>
		private readonly Hashtable _supportedFeatures;

		internal HtmlRenderingExtensionDeviceCapabilities(HtmlSettings settings)
		{
			// Null settings turn image streaming off and make the orientation target Paper.
			_supportedFeatures = new Hashtable
			{
				{
					Features.ImageStreaming,
					new DeviceCapabilities(settings?.ProfessionalEdition == true)
				},
				{
					Features.PageOrientation,
					new DeviceCapabilities(true, settings?.Target ?? TargetDeviceKind.Paper)
				}
			};
		}

		public void SetPageInfo(IReport report, bool paginated, HtmlSettings settings, bool isMailMessageMode)
		{
			_supportedFeatures[Features.CssPageBreak] = new DeviceCapabilities(settings != null);
			_supportedFeatures[Features.RotatedElements] = new DeviceCapabilities(true);
			_supportedFeatures[Features.EllipseElement] = new DeviceCapabilities(true);
			// TOC pages are supported only outside mail mode and when the preview settings enable
			// the web viewer.
			_supportedFeatures[Features.TocPages] = new DeviceCapabilities(!isMailMessageMode && (settings?.PreviewSettings.WebViewer ?? false));
			// The remove also clears a Page entry left by an earlier call, so a non-paginated or
			// mail run never reports page support.
			if (!paginated || settings == null || isMailMessageMode)
			{
				_supportedFeatures.Remove(Features.Page);
				return;
			}
			var limits = settings.IncludePageMargins
				? new SupportedPageInfo(-1, -1, -1, -1, -1, -1)
				: new SupportedPageInfo(-1, -1, 0, 0, 0, 0) {MarginsApplyMode = MarginsApplyMode.WithoutOverride};



			_supportedFeatures[Features.Page] = new DeviceCapabilities(true, limits);
		}

		public DeviceCapabilities this[Features feature]
		{
			get
			{
				if (!_supportedFeatures.ContainsKey(feature))
				{
					// Rotated and ellipse elements count as supported whenever a supported Page
					// entry is present.
					if ((feature == Features.RotatedElements || feature == Features.EllipseElement)
						&& _supportedFeatures.ContainsKey(Features.Page)
						&& ((DeviceCapabilities) _supportedFeatures[Features.Page]).Supported)
					{
						return new DeviceCapabilities(true);
					}
					return new DeviceCapabilities(false);
				}
				return (DeviceCapabilities)_supportedFeatures[feature];
			}
		}
	}
}
