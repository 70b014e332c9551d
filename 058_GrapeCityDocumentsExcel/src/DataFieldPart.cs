using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Writes one data field; Sum is the default function and is omitted.
	/// </summary>
	internal class DataFieldPart : XmlPart
    {
		public DataFieldPart(DataFieldModel source, WriteContext context) : base("dataField", context)
		{
			dataField = source;
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			if (dataField.l != null)
            {
				writer.WriteAttribute("name", dataField.l);
            }
			if (dataField.h >= 0)
            {
				writer.WriteAttribute("fld", dataField.h.ToString(InvariantFormats.e));
            }
			if (dataField.p != ConsolidationFunction.Sum)
            {
				writer.WriteAttribute("subtotal", StringHelper.ToCamelCase(dataField.p.ToString()));
            }
			// Base field and item are written only when s is set, whatever their own values.
			if (dataField.n >= 0 && dataField.s != null)
            {
				writer.WriteAttribute("baseField", dataField.n.ToString(InvariantFormats.e));
            }
			if (dataField.o >= 0 && dataField.s != null)
            {
				writer.WriteAttribute("baseItem", dataField.o.ToString(InvariantFormats.e));
            }
			int id;
			// Only positive format ids found in the context map are written, as the mapped id.
			if (dataField.i > 0 && this.Link.Extras.ColorMap.TryGetValue(dataField.i, out id))
			{
				writer.WriteProperty("numFmtId", id);
			}
			if (dataField.m != PivotFieldCalculation.NoAdditionalCalculation)
            {
				// The first group of calculations goes into showDataAs; the second group is
				// written only through an extension, since the attribute carries no value for
				// them.
				switch (dataField.m)
				{
					case PivotFieldCalculation.NoAdditionalCalculation:
						break;
					case PivotFieldCalculation.DifferenceFrom:
					case PivotFieldCalculation.Index:
					case PivotFieldCalculation.PercentDifferenceFrom:
					case PivotFieldCalculation.PercentOf:
					case PivotFieldCalculation.PercentOfColumn:
					case PivotFieldCalculation.PercentOfRow:
					case PivotFieldCalculation.PercentOfTotal:
					case PivotFieldCalculation.RunningTotal:
						writer.WriteAttribute("showDataAs", DataFieldModel.e(dataField.m));
						break;
					case PivotFieldCalculation.PercentOfParent:
					case PivotFieldCalculation.PercentOfParentColumn:
					case PivotFieldCalculation.PercentOfParentRow:
					case PivotFieldCalculation.PercentRunningTotal:
					case PivotFieldCalculation.RankAscending:
					case PivotFieldCalculation.RankDecending:
						var extensions = new ExtensionList(new XmlPart[] {
							new ExtensionPart(PivotTableConstants.LocationIds, new ObjectEventHandler(DataFieldPart.WriteDataFieldMarker), dataField.m)
						});
						Children.Add(extensions);
						break;
					default:
						break;
				}
            }
        }

		public static void WriteDataFieldMarker(XmlWriterBase writer, object state) {
			writer.WriteAttribute(XmlNames.NumberPrefix, "dataField");
			writer.WriteAttribute("pivotShowAs", DataFieldModel.e((PivotFieldCalculation)state));
		}

		private readonly DataFieldModel dataField;
	}
}
