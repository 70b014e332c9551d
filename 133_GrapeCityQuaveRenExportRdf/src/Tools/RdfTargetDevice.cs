using System;
using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Internal.Framework;

namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
	internal sealed class RdfTargetDevice : ITargetDevice
	{
		private readonly Hashtable _supportedFeatures;

		public RdfTargetDevice(IReport report, Settings settings)
		{
			_supportedFeatures = new Hashtable();
			_supportedFeatures.Add(
				Features.ExtDrawElements, new DeviceCapabilities(isDeviceAware : false));
			_supportedFeatures.Add(
				Features.FitPageWidthImages, new DeviceCapabilities(isDeviceAware : true));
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
			// indexer's defaults.
			_supportedFeatures.Add(Features.ImageExists, new DeviceCapabilities(true, cap));
		}

		public DeviceCapabilities this[Features feature]
		{
			get 
			{
				// Registered features win; two external-resource features are reported supported,
				// and everything else unsupported.
				if (_supportedFeatures.ContainsKey(feature))
					return (DeviceCapabilities)_supportedFeatures[feature];
				if (feature == Features.ImageExternalPath || feature == Features.ExternalResources)
					return new DeviceCapabilities(true);
				return new DeviceCapabilities(false);
			}
		}
	}
}
