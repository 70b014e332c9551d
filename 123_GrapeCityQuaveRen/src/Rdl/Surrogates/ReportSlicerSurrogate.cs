/*
 * Builds the report slicer surrogate with SurrogateBuilder in the namespace from
 * manager.GetArNamespace. It maps a Name attribute, a MultiValue flag coded with Bool(false), and
 * a DefaultValue read by the same DefaultValue surrogate that ReportParameter uses. Collection
 * wraps slicers as ReportSlicers.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Surrogates.Common;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
    {
        internal static class ReportSlicerSurrogate
        {
        public static SurrogateBase Create(Manager manager) =>
            SurrogateBuilder.Class<ReportSlicer>(manager.GetArNamespace())
            .Attr("Name", x => x.Name)
            .Prop("MultiValue", x => x.MultiValue, Coders.Bool(false))
            .Prop("DefaultValue", x => x.DefaultValue, Coders.Surrogate<DefaultValue>(manager))
            .End()(manager);

        public static SurrogateBase Collection(Manager manager) =>
            SurrogateBuilder.Collection<ReportSlicersCollection, ReportSlicer>(manager, "ReportSlicers", manager.GetArNamespace());
        }
    }
