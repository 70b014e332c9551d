/*
 * Describes what an export target supports as a map from feature to DeviceCapabilities. The
 * constructor fills it from the device kind, interactivity level, page info, pagination flag and
 * edition flag. The report-based constructor first derives the page info from the report's page
 * size and margins. Features with no entry are reported as unsupported through the indexer.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Rendering.Export
{
	public sealed class TargetDevice : ITargetDevice
	{
		private readonly IDictionary<Features, DeviceCapabilities> _supportedFeatures;

		public TargetDevice(TargetDeviceKind target, InteractivityType interactivity, SupportedPageInfo pageInfo, bool paginated, bool pro)
		{
			_supportedFeatures = new Dictionary<Features, DeviceCapabilities>
			{
				{ Features.TargetDevice, new DeviceCapabilities(true, target) },
				{ Features.FeatureHeader, new DeviceCapabilities(true, null) },
				{ Features.FeatureFooter, new DeviceCapabilities(true, null) },
				{ Features.ProfessionalEditionRequired, new DeviceCapabilities(pro, null) }
			};
			// Links and InteractivityAreas both turn on general interactivity; only
			// InteractivityAreas adds sorting and toggling.
			if (interactivity == InteractivityType.Links || interactivity == InteractivityType.InteractivityAreas)
				_supportedFeatures[Features.FeatureInteractivity] = new DeviceCapabilities(true, null);
			if (interactivity == InteractivityType.InteractivityAreas)
				_supportedFeatures[Features.FeatureInteractiveSortingToggling] = new DeviceCapabilities(true, null);
			// PageInfo is always kept, but only paginated devices advertise it under
			// FeaturePagination.
			PageInfo = pageInfo;
			if (paginated)
				_supportedFeatures.Add(Features.FeaturePagination, new DeviceCapabilities(true, PageInfo));
		}

		public TargetDevice(IReport report, TargetDeviceKind target, InteractivityType interactivity, bool includePageMargins, bool paginated, bool pro)
			: this(target, interactivity, GetPageInfoFromReport(report, includePageMargins), paginated, pro)
		{
		}

		/// <summary>
		/// Uses Dictionary.Add, so a feature the constructor already set, such as FeatureHeader,
		/// throws ArgumentException instead of being replaced.
		/// </summary>
		public void AddFeature(Features feature, DeviceCapabilities device)
		{
			_supportedFeatures.Add(feature, device);
		}

		/// <summary>
		/// Page size is rounded up to whole twips and margins are truncated. Each margin pair is
		/// kept only if it sums to less than its dimension; otherwise both are zero. Example:
		/// height 15840 with top and bottom 1440 keeps both margins and gives height 12960 when
		/// margins are excluded.
		/// </summary>
		internal static SupportedPageInfo GetPageInfoFromReport(IReport report, bool includePageMargins)
		{
			int width = (int)Math.Ceiling((double)report.PageWidth.ToTwips());
			int height = (int)Math.Ceiling((double)report.PageHeight.ToTwips());
			int top = 0, bottom = 0, left = 0, right = 0;
			int topMargin = (int)report.TopMargin.ToTwips();
			int bottomMargin = (int)report.BottomMargin.ToTwips();
			int leftMargin = (int)report.LeftMargin.ToTwips();
			int rightMargin = (int)report.RightMargin.ToTwips();
			if (height > topMargin + bottomMargin)
			{
				top = topMargin;
				bottom = bottomMargin;
			}
			if (width > leftMargin + rightMargin)
			{
				left = leftMargin;
				right = rightMargin;
			}
			if (includePageMargins)
				return new SupportedPageInfo(width, height, left, top, right, bottom);
			return new SupportedPageInfo(width - left - right, height - top - bottom, 0, 0, 0, 0);
		}

		public SupportedPageInfo PageInfo { get; private set; }

		/// <summary>
		/// An absent feature yields a new (false, null) capability rather than an exception.
		/// </summary>
		DeviceCapabilities ITargetDevice.this[Features feature]
		{
			get
			{
				DeviceCapabilities capabilities;
				if (!_supportedFeatures.TryGetValue(feature, out capabilities))
					return new DeviceCapabilities(false, null);
				return capabilities;
			}
		}
	}
}
