/*
 * Serialization coder for part items: the properties shared by all report items, with the type
 * name "partitem", followed by the part's report, library, overflow name and mapped properties.
 * Each mapped property is coded as a name plus an expression that is left out when empty.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using Float = System.Single;

using MappedPropertyCoderBuilder = GrapeCity.QuaveRen.Core.Rdl.Serialization.PropertyCoderBuilder<GrapeCity.QuaveRen.PageReportModel.MappedProperty>;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class PartItemMapping
    {
        private static readonly ValueCoder<MappedProperty> PropertyCoder =
            new MappedPropertyCoderBuilder()
            .Prop(x => x.Name, StandardCoders.String)
            .Prop(x => x.Value, CommonCoders.ExpressionDefEmpty)
            .End();

        public static readonly ValueCoder<PartItem> Instance =
            ReportItemMapping.ReportItem<PartItem>(new PropertyCoderBuilder<PartItem>(), "partitem")
            .Prop(x => x.ReportPart, StandardCoders.String)
            .Prop(x => x.Library, StandardCoders.String)
            .Prop(x => x.OverflowName, StandardCoders.StringDefNull)
            .Prop(x => x.Properties, StandardCoders.CollectionDefNull<MappedProperty, MappedPropertiesCollection>(PropertyCoder))
            .End();

    } // end of static class PartItemMapping
} // end of namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
