namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Writes one filter with its auto filter step, plus an extension list when y is set.
	/// </summary>
	internal class FilterPart : XmlPart
    {
		public FilterPart(PivotFilterData source, WriteContext context) : base("filter", context)
		{
			filter = source;
			Children.Add(new AutoFilterStep(source.z, false));
			if (source.y)
            {
				Children.Add(new ExtensionListWriter());
            }
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			// Negative field numbers mean unset and are omitted.
			if (filter.n >= 0)
            {
				writer.WriteAttribute("fld", filter.n.ToString(InvariantFormats.e));
            }
			if (filter.o >= 0)
            {
				writer.WriteAttribute("mpFld", filter.o.ToString(InvariantFormats.e));
            }
			writer.WriteAttribute("type", FilterMapper.GetDisplayName(filter));
			// Evaluation order is written only when positive, so 0 is treated as default.
			if (filter.q > 0)
            {
				writer.WriteAttribute("evalOrder", filter.q.ToString(InvariantFormats.e));
            }
			if (filter.r >= 0)
            {
				writer.WriteAttribute("id", filter.r.ToString(InvariantFormats.e));
            }
			if (filter.s >= 0)
            {
				writer.WriteAttribute("iMeasureHier", filter.s.ToString(InvariantFormats.e));
            }
			// Written unconditionally, even when negative.
			writer.WriteAttribute("iMeasureFld", filter.t.ToString(InvariantFormats.e));
			if (filter.u != null)
            {
				writer.WriteAttribute("name", filter.u);
            }
			if (filter.v != null)
            {
				writer.WriteAttribute("description", filter.v);
            }
			if (filter.w != null)
            {
				writer.WriteAttribute("stringValue1", filter.w);
            }
			if (filter.x != null)
            {
				writer.WriteAttribute("stringValue2", filter.x);
            }
		}

		private readonly PivotFilterData filter;
	}
}
