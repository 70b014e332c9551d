/*
 * Describes an export device's capabilities to the layout engine through a feature table. The
 * constructor fills the table from configuration: resolution, interactivity, edition and target
 * kind. The indexer answers feature queries from the table; absent features are unsupported,
 * except header and footer, which default to supported. SetPageInfo then uses the report and
 * configuration to compute the page size and margins in twips. It also applies orientation and
 * size-to-fit and records pagination, header and footer entries. SetPageInfo adds entries with
 * Hashtable.Add, so it can run only once per instance; a second call throws on the existing
 * pagination key.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System.Drawing;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal sealed class TargetDeviceCapabilities : ITargetDevice
    {
        private PrintDocument printDocument;

        /// <summary>
        /// Keyed by Features values, each holding a DeviceCapabilities; a missing key means the
        /// default answer from the indexer.
        /// </summary>
        private readonly Hashtable supportedFeatures;
        private readonly string name;
        /// <summary>
        /// Resolution and page info are set by SetPageInfo; pageInfo stays null before that call
        /// and after a non-paginated one.
        /// </summary>
        private float dpiX;
        private float dpiY;
        private SupportedPageInfo pageInfo;

        public TargetDeviceCapabilities(NameValueCollection config)
        {
            string target = config[InternalConstants.Target];
            string targetDevice = config[InternalConstants.TargetDevice];
            string interactivity = config[InternalConstants.Interactivity];

            printDocument = null;
            supportedFeatures = new Hashtable();
            // A missing or empty TargetDevice setting gives the name "image".
            name = string.IsNullOrEmpty(targetDevice) ? InternalConstants.ImageDevice : targetDevice;

			SizeF resolution = GetResolution(config);
			// The resolution capability is always added, with 96 on any axis whose setting is
			// missing or unparsable.
			supportedFeatures.Add(Features.FeatureResoluton, new DeviceCapabilities(true, new SizeF(resolution.Width, resolution.Height)));

            var comparer = StringComparer.InvariantCultureIgnoreCase;

            // Case-insensitive: "on", "ON", "true" or "True" all enable interactivity.
            if (comparer.Equals(interactivity, "on") || comparer.Equals(interactivity, bool.TrueString))
            {
                supportedFeatures.Add(Features.FeatureInteractivity, new DeviceCapabilities(true, null));
            }

            // Only "true" in any case enables sort toggling, so "on" enables interactivity without
            // it.
            if (!string.IsNullOrEmpty(interactivity) && string.Compare(interactivity, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
            {
                supportedFeatures.Add(Features.FeatureInteractiveSortingToggling, new DeviceCapabilities(true, null));
            }

            string pe = config[InternalConstants.ProfessionalEdition];
            
            if (!string.IsNullOrEmpty(pe) && string.Compare(pe, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
            {
                supportedFeatures.Add(Features.ProfessionalEditionRequired, new DeviceCapabilities(true, null));
            }

            if (!string.IsNullOrEmpty(target))
            {
                try
                {
                    // Enum.Parse is case-sensitive for names; an unknown name throws, the
                    // exception is swallowed, and no TargetDevice entry is added, so the indexer
                    // reports it unsupported.
                    TargetDeviceKind target1 = (TargetDeviceKind)Enum.Parse(typeof(TargetDeviceKind), target);
                    supportedFeatures.Add(Features.TargetDevice, new DeviceCapabilities(true, target1));
                }
                catch
                {
                }
            }
            else
            {
                // With no Target setting the device reports the Export kind.
                supportedFeatures.Add(Features.TargetDevice, new DeviceCapabilities(true, TargetDeviceKind.Export));
            }
        }

        public DeviceCapabilities this[Features feature]
        {
            get
            {
                // The Hashtable indexer returns null for a missing key rather than throwing.
                object feat = supportedFeatures[feature];
                if (feat == null)
                {
                    // Header and footer count as supported unless SetPageInfo stored an explicit
                    // "off" entry.
                    return new DeviceCapabilities(feature == Features.FeatureHeader || feature == Features.FeatureFooter, null);
                }
                return (DeviceCapabilities)feat;
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true)]
        public void SetPageInfo(IReport report, NameValueCollection config, bool isPaginated)
        {
            string header = config[InternalConstants.Header];
            string footer = config[InternalConstants.Footer];

            string customPageWidth = config[InternalConstants.PageWidth];
            string customPageHeight = config[InternalConstants.PageHeight];

            Length reportWidth = report.PageWidth;
            Length reportHeight = report.PageHeight;

            // Page size is handled in twips (1440 per inch) from here on.
            float pw = reportWidth.ToTwips();
            float ph = reportHeight.ToTwips();

            if (!string.IsNullOrEmpty(customPageWidth))
            {
                // A setting that does not convert to a valid Length is ignored with a trace
                // message, keeping the report's value.
                Length customWidth = (Length)(customPageWidth);
                if (customWidth.IsValid)
                    pw = customWidth.ToTwips();
                else
                    Trace.TraceError("Failed to apply custom page width, will use width from report");
            }

            if (!string.IsNullOrEmpty(customPageHeight))
            {
                Length customHeight = (Length)customPageHeight;
                if (customHeight.IsValid)
                    ph = customHeight.ToTwips();
                else
                    Trace.TraceError("Failed to apply custom page height, will use width from report");
            }

			bool isLandscape = false;
			// Any value other than exactly "Landscape" leaves the page in portrait.
			if (!string.IsNullOrEmpty(config[InternalConstants.Orientation]))
				isLandscape = (config[InternalConstants.Orientation] == "Landscape");

			if (isLandscape)
			{
				// Swaps width and height without a temporary: with pw 12240 and ph 15840, pw
				// becomes 28080, then ph 12240, then pw 15840.
				pw += ph;
				ph = pw - ph;
				pw = pw - ph;
			}

            // Each margin is either the configured Length or the report's margin, truncated to
            // whole twips.
            int leftMarg = SetMarging(config[InternalConstants.MarginLeft], report.LeftMargin.ToTwips(), "Left");

            int rightMarg = SetMarging(config[InternalConstants.MarginRight], report.RightMargin.ToTwips(), "Right");

            int topMarg = SetMarging(config[InternalConstants.MarginTop], report.TopMargin.ToTwips(), "Top");

            int bottomMarg = SetMarging(config[InternalConstants.MarginBottom], report.BottomMargin.ToTwips(), "Bottom");

			// Size to fit
		    float controlWidth = report.Width.ToTwips();
			// Scope: whether to fill default paper size with report page size
			bool isSizeToFit = config[InternalConstants.SizeToFit] == bool.TrueString;

			// The resolution is re-read here and kept in fields for later use.
			SizeF resolution = GetResolution(config);
		    dpiX = resolution.Width;
			dpiY = resolution.Height;

			// Width and height are rounded up, so 12240.4 twips becomes 12241.
			pageInfo = new SupportedPageInfo((int)Math.Ceiling(pw), (int)Math.Ceiling(ph), leftMarg, topMarg, rightMarg, bottomMarg);

            // Size-to-fit applies only to paginated single-column bodies. The page takes the body
            // width and the report's own page height, which ignores custom height and landscape.
            // Left and right margins become zero; top and bottom are kept.
            if (isSizeToFit && isPaginated && report.Body.Columns == 1)
		    {
		        pageInfo = new SupportedPageInfo((int)Math.Ceiling(controlWidth), (int)Math.Ceiling(reportHeight.ToTwips()), 0,
		                                                                  topMarg, 0, bottomMarg);
		    }

		    // Added first so the removal below leaves non-paginated output with no pagination
		    // entry and a null PageInfo.
		    supportedFeatures.Add(Features.FeaturePagination, new DeviceCapabilities(true, pageInfo));

            if (!isPaginated)
            {
                supportedFeatures.Remove(Features.FeaturePagination);
                pageInfo = null;
            }

            // GetMode is false only for "off" in any case, which records the header as
            // unsupported.
            if (!GetMode(header))
            {
                supportedFeatures.Add(Features.FeatureHeader, new DeviceCapabilities(false, null));
            }

            if (!GetMode(footer))
            {
                supportedFeatures.Add(Features.FeatureFooter, new DeviceCapabilities(false, null));
            }
        }

        /// <summary>
        /// Returns the configured margin in twips when it converts to a valid Length; otherwise it
        /// traces a warning and uses the report's margin.
        /// </summary>
        private static int SetMarging(string margin, float reportMargin, string marginPos)
        {
            // The cast truncates fractional twips, unlike the page size, which is rounded up.
            int reportMarg = (int)reportMargin;

            Length marg = (Length)margin;

            if (marg.IsValid)
                reportMarg = (int)marg.ToTwips();
            else
                Trace.TraceWarning("Unable to use custom {0 }margin. Will use value from report.", marginPos);

            return reportMarg;
        }

        public SupportedPageInfo PageInfo
        {
            get
            {
                return pageInfo;
            }
        }

        private static bool GetMode(string param)
        {
            return param == null || string.Compare(param, "off", true, CultureInfo.InvariantCulture) != 0;
        }

        /// <summary>
        /// Converts value in twips to pixels.
        /// </summary>
        /// <param name="twips">Value in twips to be converted.</param>
        /// <param name="dpi">Resolution value.</param>
        /// <returns>Size in pixels.</returns>
        public static int TwipsToPixels(float twips, float dpi)
        {
            // Divides by 1440 twips per inch; 1440 twips at 96 dpi gives 96 pixels, and
            // Convert.ToInt32 rounds half-values to the nearest even integer.
            return Convert.ToInt32(twips * dpi / 1440F); // TwipsPerInch
        }

        /// <summary>
        /// Each axis defaults to 96. A bad DpiX exits the try before DpiY is read, so DpiY stays 96
        /// as well. A bad DpiY keeps the DpiX already parsed.
        /// </summary>
        internal static SizeF GetResolution(NameValueCollection config)
        {
            float dpix = 96, dpiy = 96;
            string s = config[InternalConstants.DpiX];
            try
            {
                if (s != null)
                    dpix = float.Parse(s, CultureInfo.InvariantCulture);
                s = config[InternalConstants.DpiY];
                if (s != null)
                    dpiy = float.Parse(s, CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                Trace.TraceWarning("Unable to extract resolution settings. Default value will be used. The error is " + ex.Message);
            }
            catch (OverflowException ex)
            {
                Trace.TraceWarning("Unable to extract resolution settings. Default value will be used. The error is " + ex.Message);
            }
            return new SizeF(dpix, dpiy);
        }
    }
}
