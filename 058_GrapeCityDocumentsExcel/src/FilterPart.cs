/*
 * Serializes one pivot filter as a filter element. Its children are an AutoFilterStep for the
 * filter's auto-filter, plus an ExtensionListWriter only when UseWholeDay is set. Index attributes
 * are written when non-negative, evalOrder only when positive, and strings when non-null, while
 * type and iMeasureFld are always written.
 */
namespace GrapeCity.Documents.Excel
{
	internal class FilterPart : XmlPart
    {
		public FilterPart(PivotFilterData source, WriteContext context) : base("filter", context)
		{
			filter = source;
			Children.Add(new AutoFilterStep(source.AutoFilter, false));
			if (source.UseWholeDay)
            {
				Children.Add(new ExtensionListWriter());
            }
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			if (filter.FieldIndex >= 0)
            {
				writer.WriteAttribute("fld", filter.FieldIndex.ToString(InvariantFormats.e));
            }
			if (filter.MemberPropertyFieldIndex >= 0)
            {
				writer.WriteAttribute("mpFld", filter.MemberPropertyFieldIndex.ToString(InvariantFormats.e));
            }
			writer.WriteAttribute("type", FilterMapper.GetDisplayName(filter));
			// An EvaluationOrder of 0 is treated as the default and omitted, unlike the index
			// attributes above, where 0 is written.
			if (filter.EvaluationOrder > 0)
            {
				writer.WriteAttribute("evalOrder", filter.EvaluationOrder.ToString(InvariantFormats.e));
            }
			if (filter.Id >= 0)
            {
				writer.WriteAttribute("id", filter.Id.ToString(InvariantFormats.e));
            }
			if (filter.MeasureHierarchyIndex >= 0)
            {
				writer.WriteAttribute("iMeasureHier", filter.MeasureHierarchyIndex.ToString(InvariantFormats.e));
            }
			// iMeasureFld has no guard, so it is written even when MeasureFieldIndex is negative.
			writer.WriteAttribute("iMeasureFld", filter.MeasureFieldIndex.ToString(InvariantFormats.e));
			if (filter.Name != null)
            {
				writer.WriteAttribute("name", filter.Name);
            }
			if (filter.Description != null)
            {
				writer.WriteAttribute("description", filter.Description);
            }
			if (filter.StringValue1 != null)
            {
				writer.WriteAttribute("stringValue1", filter.StringValue1);
            }
			if (filter.StringValue2 != null)
            {
				writer.WriteAttribute("stringValue2", filter.StringValue2);
            }
		}

		private readonly PivotFilterData filter;
	}
}
