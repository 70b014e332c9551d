using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Export
{
    /// <summary>
    /// Provides information about target device.
    /// </summary>
    public sealed class TargetDevice : ITargetDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TargetDevice"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="interactivity">The interactivity.</param>
        /// <param name="pageInfo">The page information.</param>
        /// <param name="paginated">If set to <c>true</c> paginator will count pages.</param>
        /// <param name="pro">if true enterprise version of renderer can be used</param>
        public TargetDevice(TargetDeviceKind target, InteractivityType interactivity, SupportedPageInfo pageInfo, bool paginated, bool pro)
        {
            // Target kind, header and footer are always present. ProfessionalEditionRequired
            // stores the pro flag, which may be false.
            _supportedFeatures = new Dictionary<Features, DeviceCapabilities>
                {
                    { Features.TargetDevice, new DeviceCapabilities(true, target) },
                    { Features.FeatureHeader, new DeviceCapabilities(true) },
                    { Features.FeatureFooter, new DeviceCapabilities(true) },
                    {Features.ProfessionalEditionRequired, new DeviceCapabilities(pro)}
                };
            // This relies on the enum order: any value above None turns on interactivity. Only
            // InteractivityAreas also turns on sorting and toggling.
            if (interactivity > InteractivityType.None)
            {
                _supportedFeatures[Features.FeatureInteractivity] = new DeviceCapabilities(true);
            }
            if (interactivity == InteractivityType.InteractivityAreas)
            {
                _supportedFeatures[Features.FeatureInteractiveSortingToggling] = new DeviceCapabilities(true);
            }

            PageInfo = pageInfo;
            if (paginated)
            {
                // Pagination is listed only when requested, and it carries the page info.
                _supportedFeatures.Add(Features.FeaturePagination, new DeviceCapabilities(true, PageInfo));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetDevice"/> class.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="target">The target.</param>
        /// <param name="interactivity">The interactivity.</param>
        /// <param name="paginated">If set to <c>true</c> paginator will count pages.</param>
        /// <param name="includePageMargins">Specifies whether include or not page margins in area size calculation.</param>
        /// <param name="pro">if true enterprise version of renderer can be used</param>
        public TargetDevice(IReport report, TargetDeviceKind target, InteractivityType interactivity, bool includePageMargins, bool paginated, bool pro)
            : this(target, interactivity, GetPageInfoFromReport(report, includePageMargins), paginated, pro)
        {
        }

        /// <summary>
        /// Gets the device information for a given feature.
        /// </summary>
        public SupportedPageInfo PageInfo { get; private set; }

        /// <summary>
        /// Represents a given feature of target device.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns>Device feature information.</returns>
        DeviceCapabilities ITargetDevice.this[Features feature]
        {
            get
            {
                // A feature that was never added is reported as unsupported rather than throwing.
                if (!_supportedFeatures.TryGetValue(feature, out DeviceCapabilities deviceCapabilities))
                {
                    return new DeviceCapabilities(false);
                }
                return deviceCapabilities;
            }
        }

        /// <summary>
        /// Returns an instance of page information based on report properties - page size and margins.
        /// </summary>
        /// <param name="report">Instance of a speciffic report.</param>
        /// <param name="includePageMargins">Specifies whether to include or not page margins into layout calculations.</param>
        /// <returns>Page information for the report.</returns>
		private static SupportedPageInfo GetPageInfoFromReport(IReport report, bool includePageMargins)
		{
			// Page size is rounded up to whole twips, while margins are truncated. At 1440 twips
			// per inch, an 8.5in page is 12240 twips.
			int pageWidth = (int)Math.Ceiling(report.PageWidth.ToTwips());
			int pageHeight = (int)Math.Ceiling(report.PageHeight.ToTwips());
			int leftMargin = 0;
			int rightMargin = 0;
			int topMargin = 0;
			int bottomMargin = 0;
			int marginLeftTwips = (int)report.LeftMargin.ToTwips();
			int marginRightTwips = (int)report.RightMargin.ToTwips();
			int marginTopTwips = (int)report.TopMargin.ToTwips();
			int marginBottomTwips = (int)report.BottomMargin.ToTwips();
			// Margins are kept for an axis only if together they are smaller than the page on that
			// axis; otherwise both are zero. For example, a 1440 twip high page with 720 top and
			// 720 bottom keeps no vertical margins.
			if (pageHeight > marginTopTwips + marginBottomTwips)
			{
				topMargin = marginTopTwips;
				bottomMargin = marginBottomTwips;
			}
			if (pageWidth > marginLeftTwips + marginRightTwips)
			{
				leftMargin = marginLeftTwips;
				rightMargin = marginRightTwips;
			}
			// Without margins, the content area is returned with zero margins: 12240 wide minus
			// 1440 left and 1440 right gives 9360. With margins, the full page size is returned
			// along with the margins.
			if (!includePageMargins)
			{
				return new SupportedPageInfo(pageWidth - leftMargin - rightMargin, pageHeight - topMargin - bottomMargin, 0, 0, 0, 0);
			}
			return new SupportedPageInfo(pageWidth, pageHeight, leftMargin, topMargin, rightMargin, bottomMargin);
		}

        /// <summary>
        /// Adds the feature.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <param name="device">The device.</param>
        public void AddFeature(Features feature, DeviceCapabilities device)
        {
            // Add throws ArgumentException if the feature is already present, including one set by
            // the constructor.
            _supportedFeatures.Add(feature, device);
        }

        private readonly IDictionary<Features, DeviceCapabilities> _supportedFeatures;
    }
}
