/*
 * Builds the serializers for the part item and its mapped properties. Each one chains element,
 * property and attribute mappings in the AR namespace into a fluent description, then runs it with
 * the serialization context. The part item's MappedProperties element is handed off to the
 * collection serializer registered under that name.
 */
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	static class SurrogateFactories
	{
		/// <summary>
		/// OverflowName and ZIndex use the optional-string and zero-default coders, while
		/// MappedProperties is delegated to the named collection surrogate.
		/// </summary>
		public static RdlSerializer Create(SerializationContext manager) =>
			ReportItemMappingExtensions.ReportItem<PartItem>(ElementFactories.Class<PartItem>(manager.GetArNamespace()), manager)
				.Prop("Library", x => x.Library)
				.Prop("ReportPart", x => x.ReportPart)
				.Prop("OverflowName", x => x.OverflowName, Coders.OptionalString)
				.Prop("ZIndex", x => x.ZIndex, Coders.IntDefZero)
				.Prop("MappedProperties", x => x.Properties, Coders.Surrogate<MappedPropertiesCollection>(manager, "MappedProperties"))
				.End()
				.Invoke(manager);

		/// <summary>
		/// Name goes out as an XML attribute, while Value is a child property whose default is
		/// ExpressionInfo.EmptyString.
		/// </summary>
		public static RdlSerializer MappedPropertySurrogate (SerializationContext manager) =>
			ElementFactories.Class<MappedProperty>(manager.GetArNamespace())
				.Attr("Name", x => x.Name)
				.Prop(x => x.Value, ExpressionInfo.EmptyString)
				.End()
				.Invoke(manager);

		public static RdlSerializer MappedPropertiesSurrogate(SerializationContext manager) =>
			ElementFactories.Collection<MappedPropertiesCollection, MappedProperty>(manager, "MappedProperties", manager.GetArNamespace());
	}
}
