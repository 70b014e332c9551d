/*
 * Defines surrogates for a part item, for one mapped property, and for the list of mapped
 * properties, all in the namespace given by manager.GetArNamespace(). Create builds on the shared
 * report item surrogate and writes the part's Properties through the surrogate registered as
 * "MappedProperties", which MappedPropertiesSurrogate supplies.
 */
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Surrogates.Common;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts
{
    internal static class PartItemSurrogate
    {
        public static SurrogateBase Create(Manager manager)
        {
            // OverflowName is left out when null, and ZIndex is left out when 0 and read as 0 when
            // absent. MappedProperties is looked up by name, so reading throws unless a surrogate
            // is registered under that name.
            return ReportItemSurrogate.ReportItem<PartItem>(SurrogateBuilder.Class<PartItem>(manager.GetArNamespace()), manager)
                                      .Prop("Library", x => x.Library)
                                      .Prop("ReportPart", x => x.ReportPart)
                                      .Prop("OverflowName", x => x.OverflowName, Coders.OptionalString)
                                      .Prop("ZIndex", x => x.ZIndex, Coders.IntDefZero)
                                      .Prop("MappedProperties", x => x.Properties, Coders.Surrogate<MappedPropertiesCollection>(manager, "MappedProperties"))
                                      .End()
                                      .Invoke(manager);
        }

        public static SurrogateBase MappedPropertySurrogate(Manager manager)
        {
            // Name is written as an attribute, and Value gets ExpressionInfo.EmptyString as its
            // default.
            return
                SurrogateBuilder.Class<MappedProperty>(manager.GetArNamespace())
                                .Attr("Name", x => x.Name)
                                .Prop(x => x.Value, ExpressionInfo.EmptyString)
                                .End()
                                .Invoke(manager);
        }

        public static SurrogateBase MappedPropertiesSurrogate(Manager manager)
        {
            // The wrapper element is named "MappedProperties" to match the name the part item
            // coder looks up.
            return SurrogateBuilder.Collection<MappedPropertiesCollection, MappedProperty>(manager, "MappedProperties", manager.GetArNamespace());
        }
    }
}
