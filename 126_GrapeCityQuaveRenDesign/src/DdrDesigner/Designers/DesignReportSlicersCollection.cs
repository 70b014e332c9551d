/*
 * Connects a report's slicer list to DesignReportSlicer wrappers, creating new slicers with a
 * generated unique name and a single-value setting.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using ReportSlicer = GrapeCity.QuaveRen.PageReportModel.ReportSlicer;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DesignReportSlicersCollection : DesignCollection<ReportSlicer, DesignReportSlicer>
    {
        public DesignReportSlicersCollection(ReportSlicersCollection slicers)
        {
            Initialize(slicers);
        }

        protected override ReportSlicer CreateItem(Type type)
        {
            // The type argument is ignored; a new slicer is named by GetNextName over the existing
            // names and starts with MultiValue false.
            return new ReportSlicer { Name = GetNextName(x => x.Component.Name), MultiValue = false };
        }

        public override DesignReportSlicer CreateDesigner(ReportSlicer item)
        {
            return new DesignReportSlicer(this, item);
        }
    }
}
