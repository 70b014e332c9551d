/*
 * Base class for smart-dialog pages that edit one report control. It keeps the designer, exposes
 * its component as an ARControl, and by default stacks child editors vertically.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
    internal class ReportControlPageBase : DesignerActionPage
    {
        private readonly ReportControlDesigner designer;
        private readonly ARControl _arControl;

        protected ReportControlPageBase(ReportControlDesigner designer)
            : this(designer, true)
        {
        }

        protected ReportControlPageBase(ReportControlDesigner designer, bool useStackLayoutManager)
            : base(designer.Component.Site, string.Empty)
        {
            this.designer = designer;
            // The as cast yields null when the component is not an ARControl, so ARControl can be
            // null for pages built on other components.
            _arControl = designer.Component as ARControl;

            if (useStackLayoutManager)
            {
                StackLayoutManager layoutManager = new StackLayoutManager(this, ServiceProvider);
                layoutManager.Direction = StackLayoutDirection.Vertical;
                // Listing the layout manager in ComponentsToDispose ties its lifetime to the
                // page's.
                this.ComponentsToDispose.Add(layoutManager);
            }
        }

        protected ARControl ARControl
        {
            get { return _arControl; }
        }

        protected SectionReportComponentDesigner Designer
        {
            get { return designer; }
        }
    }
}
