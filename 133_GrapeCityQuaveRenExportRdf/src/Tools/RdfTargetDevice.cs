using System;
using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
	internal sealed class RdfTargetDevice : ITargetDevice
	{
		private readonly Hashtable _supportedFeatures;

		public RdfTargetDevice(IReport report, Settings settings)
		{
			_supportedFeatures = new Hashtable();
			Initialize(report, settings);
		}

		private void Initialize(IReport report, Settings settings)
		{
			if (!settings.Pagination) return;
			// Page size is rounded up to whole twips so a fractional size never shrinks the page,
			// e.g. 12240.4 twips becomes 12241.
			var pageWidth = (int)Math.Ceiling(report.PageWidth.ToTwips());
			var pageHeight = (int)Math.Ceiling(report.PageHeight.ToTwips());
			// Margins are truncated toward zero instead, so 1440.9 twips becomes 1440.
			var marginLeft = (int)report.LeftMargin.ToTwips();
			var marginRight =  (int)report.RightMargin.ToTwips();
			var marginTop =  (int)report.TopMargin.ToTwips();
			var marginBottom =  (int)report.BottomMargin.ToTwips();

			var cap = new SupportedPageInfo(
				pageWidth, pageHeight, marginLeft, marginTop, marginRight, marginBottom);

			// This entry exists only for paginated output; otherwise lookups fall through to the
			// indexer's default (unsupported), and the report is laid out without a page size.
			_supportedFeatures.Add(Features.FeaturePagination, new DeviceCapabilities(true, cap));
		}

		public DeviceCapabilities this[Features feature]
		{
			get 
			{
				// Registered features win; everything else is unsupported.
				if (_supportedFeatures.ContainsKey(feature))
					return (DeviceCapabilities)_supportedFeatures[feature];
				return new DeviceCapabilities(false, null);
			}
		}
	}
}
