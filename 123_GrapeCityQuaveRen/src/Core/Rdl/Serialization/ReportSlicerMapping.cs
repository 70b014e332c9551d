/*
 * Builds the RDL serializers for report slicers. Create maps Name as an attribute, MultiValue as a
 * boolean defaulting to false, and DefaultValue through its own surrogate serializer. Collection
 * builds the serializer for the ReportSlicers list.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ReportSlicerMapping
	{
		public static RdlSerializer Create(SerializationContext manager)
		{
			return ElementFactories.Class<ReportSlicer>(manager.GetArNamespace())
				.Attr(nameof(ReportSlicer.Name), x => x.Name)
				.Prop(nameof(ReportSlicer.MultiValue), x => x.MultiValue, Coders.Bool(false))
				.Prop(nameof(ReportSlicer.DefaultValue), x => x.DefaultValue, Coders.Surrogate<DefaultValue>(manager))
				.End()
				.Invoke(manager);
		}

		public static RdlSerializer Collection(SerializationContext manager)
		{
			return ElementFactories.Collection<ReportSlicersCollection, ReportSlicer>(manager, "ReportSlicers", manager.GetArNamespace());
		}
	}
}
