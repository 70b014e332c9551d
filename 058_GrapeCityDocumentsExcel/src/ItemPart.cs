/*
 * Writes one i element for a row or column item. It writes t when the placement is not Index, and
 * r and i only when positive. Each entry in ItemIndexes becomes an x child.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal class ItemPart : XmlPart
    {
		public ItemPart(PivotFieldSettings source, WriteContext context) : base("i", context)
		{
			settings = source;
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			if (settings.Placement != PivotSubtotalType.Index)
            {
				writer.WriteAttribute("t", StringHelper.ToCamelCase(settings.Placement.ToString()));
            }
			if (settings.Position > 0)
            {
				writer.WriteProperty("r", settings.Position);
            }
			if (settings.LevelIndex > 0)
            {
				writer.WriteAttribute("i", settings.LevelIndex.ToString(InvariantFormats.e));
            }
        }

		public override void WriteChildren(XmlWriterBase writer)
        {
			// With no item indexes, no children section is opened at all, so the element carries
			// attributes only.
			if (settings.ItemIndexes.Count > 0)
            {
				writer.WriteStartPart(XmlNames.ColorPrefix);
				writer.WriteStartChildren();
				foreach (int index in settings.ItemIndexes)
                {
					writer.WriteStartElement();
					writer.WriteAttribute(XmlNames.NumberPrefix, "x");
					// An index of 0 writes an x element with no v attribute, so 0 is the implied
					// value; for example, indexes [0, 3] give one bare x and one x with v=3.
					if (index > 0)
                    {
						writer.WriteAttribute("v", index.ToString(InvariantFormats.e));
                    }
					writer.WriteEndElement();
                }
				writer.WriteEndChildren();
            }
        }

		private readonly PivotFieldSettings settings;
    }
}
