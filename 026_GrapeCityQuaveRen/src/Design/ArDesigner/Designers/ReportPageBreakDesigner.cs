using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    // ReSharper disable once InconsistentNaming
    internal class ReportPageBreakDesigner : ReportControlDesigner
    {
        /// <summary>
        /// Set only in OnSetComponentDefaults. Until then, BoundsInches reports the stored width
        /// unchanged.
        /// </summary>
        SectionReport report;
        private const int smallestSize = 1;

        #region Overrides

        /// <summary>
        /// Called when the PageBreak component is added from the Toolbox and sets its default bounds
        /// </summary>
        public override void OnSetComponentDefaults()
        {
            base.OnSetComponentDefaults();
            // Example: with PrintWidth 6.5 and dpiX 96, the width becomes 624 pixels, which the
            // setter converts back to 6.5 inches. The height becomes 1 pixel, which is 1/96 inch
            // at dpiY 96.
            var bounds = BoundsPixel;
            bounds.X = 0;
            // A direct cast is used here. A missing host or a root that is not a SectionReport
            // throws.
            var host = (IDesignerHost)GetService(typeof(IDesignerHost));
            report = host.RootComponent as SectionReport;
            bounds.Width = report.PrintWidth * DataDynamics.Globalization.Globals.dpiX;
            bounds.Height = smallestSize;
            BoundsPixel = bounds;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Retrieve the control being designed in the form of a PageBreak
        /// </summary>
        public PageBreak PageBreak => Component as PageBreak;

        /// <summary>
        /// Get or sets the bounds for pagebreaker control in pixels
        /// </summary>
        /// <value>The bounds rect</value>
        private System.Drawing.RectangleF BoundsPixel
        {
            get
            {
                // Converts the inch bounds to pixels: X and Width use dpiX, and Y and Height use
                // dpiY. The setter divides by the same factors, so a round trip preserves the
                // value.
                System.Drawing.RectangleF rect = BoundsInches;
                rect.X = rect.X * DataDynamics.Globalization.Globals.dpiX;
                rect.Y = rect.Y * DataDynamics.Globalization.Globals.dpiY;
                rect.Width = rect.Width * DataDynamics.Globalization.Globals.dpiX;
                rect.Height = rect.Height * DataDynamics.Globalization.Globals.dpiY;
                return rect;
            }
            set
            {
                value.X /= DataDynamics.Globalization.Globals.dpiX;
                value.Y /= DataDynamics.Globalization.Globals.dpiY;
                value.Width /= DataDynamics.Globalization.Globals.dpiX;
                value.Height /= DataDynamics.Globalization.Globals.dpiY;
                BoundsInches = value;
            }
        }

        /// <summary>
        /// Get or sets the bounds for pagebreaker control in inches
        /// </summary>
        private System.Drawing.RectangleF BoundsInches
        {
            get
            {
                var pg = TypeDescriptor.GetProperties(Component)["Bounds"];
                var bounds = (System.Drawing.RectangleF)pg.GetValue(Component);
                if (!(report == null))
                {
                    // A page break always spans the print width once the report is known, whatever
                    // width is stored.
                    if (bounds.Width != report.PrintWidth)
                    {
                        bounds.Width = report.PrintWidth;
                    }
                }
                return bounds;
            }
            set
            {
                var pg = TypeDescriptor.GetProperties(Component)["Bounds"];
                pg.SetValue(Component, value);
            }
        }

        /// <summary>
        /// Override the given properties of the Page Break component
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // Size is hidden from the grid, because the width is forced to the print width, but it
            // is still serialized.
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Size",
                new Attribute[]
                {
                    BrowsableAttribute.No,
                    new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)
                });
        }

        /// <summary>
        /// Overrides the core method of wizard creation by creating a type-specific wizard for pagebreak settings.
        /// </summary>
        internal override IWizardNavigator CreateWizardCore()
        {
            return PageBreakWizard.CreateWizard(this);
        }
        #endregion
    }
}
