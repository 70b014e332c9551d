/*
 * Writes the items element of a pivot field. count is the item collection size, and each item
 * becomes an item child whose flags are written only when they differ from their defaults.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal class PivotItemsPart : XmlPart
    {
		public PivotItemsPart(PivotField2 pivotField, WriteContext context) : base("items", context)
		{
			field = pivotField;
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			writer.WriteAttribute(PivotTableConstants.CountAttribute, field.ItemCollection.Count.ToString(InvariantFormats.e));
        }

		public override void WriteChildren(XmlWriterBase writer)
        {
			// The guard mirrors the condition in PivotFieldPart's constructor, so a values-axis
			// field would get a count but no item children.
			if (field.ItemCollection.Count > 0 && field.Axis != PivotFieldAxis.AxisValues)
			{
				writer.WriteStartPart(XmlNames.ColorPrefix);
				writer.WriteStartChildren();
				foreach (PivotItem3 item in field.ItemCollection)
				{
					writer.WriteStartElement();
					writer.WriteAttribute(XmlNames.NumberPrefix, "item");
					// d is nested under c, so a filtered item writes d only when it is also
					// hidden.
					if (item.IsHidden)
					{
						writer.WriteAttribute("c", "1");
						if (item.IsFiltered)
						{
							writer.WriteAttribute("d", "1");
						}
					}
					if (!item.IsIncluded)
					{
						writer.WriteAttribute("e", "0");
					}
					if (item.IsCellFlagged)
					{
						writer.WriteAttribute("f", "1");
					}
					if (item.Selected)
					{
						writer.WriteAttribute("h", "1");
					}
					if (item.IsManual)
					{
						writer.WriteAttribute("m", "1");
					}
					if (item.Label != null)
					{
						writer.WriteAttribute("n", item.Label);
					}
					if (item.IsDefault)
					{
						writer.WriteAttribute("s", "1");
					}
					if (!item.Visible)
					{
						writer.WriteAttribute("sd", "0");
					}
					// An Index-type item writes its index as x. Any other type writes its
					// camel-cased type name as t and writes no x.
					if (item.Source != PivotSubtotalType.Index)
					{
						writer.WriteAttribute("t", StringHelper.ToCamelCase(item.Source.ToString()));
					}
					else
					{
						writer.WriteProperty("x", item.Index);
					}
					writer.WriteEndElement();
				}
				writer.WriteEndChildren();
			}
		}

		private readonly PivotField2 field;
    }
}
