/*
 * Writes a named list element, such as rowItems or colItems, with one ItemPart per settings entry
 * and the list length as its count attribute.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class ItemListPart : XmlPart
    {
		public ItemListPart(List<PivotFieldSettings> list, string name, WriteContext context) : base(name, context)
		{
			items = list;
			foreach (PivotFieldSettings settings in list)
            {
				Children.Add(new ItemPart(settings, context));
            }
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			writer.WriteAttribute(PivotTableConstants.CountAttribute, items.Count.ToString(InvariantFormats.e));
        }

		private readonly List<PivotFieldSettings> items;
    }
}
