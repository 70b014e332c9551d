/*
 * Builds the RDL serializers for report sections. Create uses a fluent builder to declare how each
 * ReportSection member maps to an XML attribute or child element and which coder converts it, then
 * completes the mapping with End and Invoke against the given context. Collection builds the
 * serializer for the ReportSections element that holds those sections.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ReportSectionMapping
	{
		public static RdlSerializer Create(SerializationContext manager)
		{
			return ElementFactories.Class<ReportSection>(manager.GetArNamespace())
				.Attr(nameof(ReportSection.Name), x => x.Name)
				.Prop(nameof(ReportSection.DisplayName), x => x.DisplayName, Coders.SkipOnWrite(Coders.Default<ExpressionInfo>(Coders.Expression, null)))
				.Prop(nameof(ReportSection.Label), x => x.Label, Coders.Default<ExpressionInfo>(Coders.Expression, null))
				.Prop(nameof(ReportSection.Body), x => x.Body, Coders.Surrogate<Body>(manager))
				.Prop(nameof(ReportSection.Page), x => x.Page, Coders.Surrogate<ReportSectionPage>(manager))
				.Prop(nameof(ReportSection.Width), x => x.Width, Coders.LengthDefZero)
				.Prop(nameof(ReportSection.Visibility), x => x.Visibility, Coders.Surrogate<Visibility>(manager))
				.Prop(nameof(ReportSection.DataElementName), x => x.DataElementName, Coders.StringDefEmpty)
				.Prop(nameof(ReportSection.DataElementOutput), x => x.DataElementOutput, Coders.Enum<DataElementOutput>(manager.Defaults.DataElementOutputDefault))
				.End()
				.Invoke(manager);
		}

		public static RdlSerializer Collection(SerializationContext manager)
		{
			return ElementFactories.Collection<ReportSectionsCollection, ReportSection>(manager, "ReportSections", manager.GetArNamespace());
		}
	}
}
