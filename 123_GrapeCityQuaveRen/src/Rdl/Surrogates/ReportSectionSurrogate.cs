/*
 * Builds the report section surrogate declaratively. SurrogateBuilder maps the Name attribute and
 * each property to an element with its coder, in the namespace from manager.GetArNamespace. End
 * returns a factory, which is then invoked with the same manager. Collection builds the
 * ReportSections list surrogate in that namespace.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Surrogates.Common;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
    {
        internal static class ReportSectionSurrogate
        {
        /// <summary>
        /// Body, Page and Visibility are delegated to their own type surrogates, and the
        /// DataElementOutput enum coder is given manager.Defaults.DataElementOutputDefault.
        /// </summary>
        public static SurrogateBase Create(Manager manager) =>
            SurrogateBuilder.Class<ReportSection>(manager.GetArNamespace())
            .Attr("Name", x => x.Name)
            .Prop("DisplayName", x => x.DisplayName, Coders.Default(Coders.Expression))
            .Prop("Body", x => x.Body, Coders.Surrogate<Body>(manager))
            .Prop("Page", x => x.Page, Coders.Surrogate<ReportSectionPage>(manager))
            .Prop("Width", x => x.Width, Coders.LengthDefZero)
            .Prop("Visibility", x => x.Visibility, Coders.Surrogate<Visibility>(manager))
            .Prop("DataElementName", x => x.DataElementName, Coders.StringDefEmpty)
            .Prop("DataElementOutput", x => x.DataElementOutput, Coders.Enum(manager.Defaults.DataElementOutputDefault))
            .End()(manager);

        public static SurrogateBase Collection(Manager manager) =>
            SurrogateBuilder.Collection<ReportSectionsCollection, ReportSection>(manager, "ReportSections", manager.GetArNamespace());
        }
    }
