/*
 * Sizes and places a page-break control at design time. When default sizing applies, it stretches
 * the break across the report's full print width at one pixel high. BoundsPixel scales
 * BoundsInches by the view DPI. BoundsInches reads and writes the component's "Bounds" property
 * through TypeDescriptor.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ReportPageBreakDesigner : ReportControlDesigner
	{
		/// <summary>
		/// Set only inside OnSetComponentDefaults when default sizing applies; while null,
		/// BoundsInches returns the stored width unchanged.
		/// </summary>
		private SectionReport report;
		private const int smallestSize = 1;

		public override void OnSetComponentDefaults()
		{
			if (ShouldApplyDefaultSize)
			{
				var bounds = BoundsPixel;
				var host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
				report = host.RootComponent as SectionReport;
				bounds.X = 0;
				// Converted back to inches by the BoundsPixel setter, e.g. 6.5 in × 96 dpi = 624
				// px, then 624 / 96 = 6.5 in.
				bounds.Width = report.PrintWidth * ViewSettings.dpiX;
				// One pixel, so at 96 dpi the stored height is about 0.0104 in.
				bounds.Height = smallestSize;
				BoundsPixel = bounds;
			}
			else base.OnSetComponentDefaults();
		}
		internal PageBreak PageBreak
		{
			get { return Component as PageBreak; }
		}

		private RectangleF BoundsPixel
		{
			get
			{
				var bounds = BoundsInches;
				bounds.X = bounds.X * ViewSettings.dpiX;
				bounds.Y = bounds.Y * ViewSettings.dpiY;
				bounds.Width = bounds.Width * ViewSettings.dpiX;
				bounds.Height = bounds.Height * ViewSettings.dpiY;
				return bounds;
			}
			set
			{
				value.X = value.X / ViewSettings.dpiX;
				value.Y = value.Y / ViewSettings.dpiY;
				value.Width /= ViewSettings.dpiX;
				value.Height /= ViewSettings.dpiY;
				BoundsInches = value;
			}
		}

		/// <summary>
		/// Gets the Bounds in inches for PageBreak component.
		/// </summary>
		private RectangleF BoundsInches
		{
			get
			{
				var bounds = (RectangleF)TypeDescriptor.GetProperties(Component)["Bounds"].GetValue(Component);
				// Once report is known, the reported width always equals the print width, whatever
				// width is stored.
				if (report != null && bounds.Width != report.PrintWidth)
				{
					bounds.Width = report.PrintWidth;
				}
				return bounds;
			}
			set
			{
				TypeDescriptor.GetProperties(Component)["Bounds"].SetValue(Component, value);
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
			// Size is hidden from the property grid but still serialized.
			ControlDesignersImpl.ReplacePropertyAttributes(properties, "Size", BrowsableAttribute.No, new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible));
		}
		internal override IWizardNavigator CreateWizardCore()
		{
			return PageBreakWizard.CreateWizard(this);
		}
	}
}
