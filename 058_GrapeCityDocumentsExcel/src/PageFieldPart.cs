/*
 * Writes one pageField element from a CellLabel. Title goes to name, Name to cap, and the Primary,
 * Tertiary and Secondary counters to fld, item and hier. Each attribute is written only when it is
 * non-null or non-negative.
 */
namespace GrapeCity.Documents.Excel
{
	internal class PageFieldPart : XmlPart
    {
		public PageFieldPart(CellLabel source, WriteContext context) : base("pageField", context)
		{
			label = source;
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			if (label.Title != null)
            {
				writer.WriteAttribute("name", label.Title);
            }
			if (label.Primary >= 0)
            {
				writer.WriteAttribute("fld", label.Primary.ToString(InvariantFormats.e));
            }
			if (label.Name != null)
            {
				writer.WriteAttribute("cap", label.Name);
            }
			if (label.Tertiary >= 0)
            {
				writer.WriteAttribute("item", label.Tertiary.ToString(InvariantFormats.e));
            }
			if (label.Secondary >= 0)
            {
				writer.WriteAttribute("hier", label.Secondary.ToString(InvariantFormats.e));
            }
		}

		private readonly CellLabel label;
	}
}
