/*
 * Writes one format element for a pivot format model, with a PivotAreaWriter child when the model
 * has a pivot area. action is omitted for plain Formatting, and dxfId is written only after being
 * remapped through FillMap; a negative or unmapped DxfId omits it.
 */
namespace GrapeCity.Documents.Excel
{
	internal class FormatPart : XmlPart
    {
		public FormatPart(PivotFormatModel source, WriteContext context) : base("format", context)
		{
			format = source;
			if (source.PivotArea != null)
            {
				Children.Add(new PivotAreaWriter(source.PivotArea, context));
            }
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			if (format.Action != PivotFormatType.Formatting)
            {
				writer.WriteAttribute("action", StringHelper.ToCamelCase(format.Action.ToString()));
			}
			int id;
			if (format.DxfId >= 0 && this.Link.Extras.FillMap.TryGetValue(format.DxfId, out id))
            {
				writer.WriteProperty("dxfId", id);
            }
		}

		private readonly PivotFormatModel format;
	}
}
