/*
 * Serializes one data field model as a dataField element. Most attributes are written only when
 * they are set or differ from a default. name is written when non-null, fld when non-negative, and
 * subtotal unless the function is Sum. numFmtId is written only when the format id maps through
 * the link's ColorMap. Show-as calculations split two ways: some go into a showDataAs attribute,
 * and the others become an extension list child whose marker callback writes a pivotShowAs value.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal class DataFieldPart : XmlPart
    {
		public DataFieldPart(DataFieldModel source, WriteContext context) : base("dataField", context)
		{
			dataField = source;
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			if (dataField.Name != null)
            {
				writer.WriteAttribute("name", dataField.Name);
            }
			if (dataField.FieldIndex >= 0)
            {
				writer.WriteAttribute("fld", dataField.FieldIndex.ToString(InvariantFormats.e));
            }
			if (dataField.Function != ConsolidationFunction.Sum)
            {
				writer.WriteAttribute("subtotal", StringHelper.ToCamelCase(dataField.Function.ToString()));
            }
			// baseField and baseItem also need an owning model, so a field with no Owner omits
			// them even when its indexes are set.
			if (dataField.BaseField >= 0 && dataField.Owner != null)
            {
				writer.WriteAttribute("baseField", dataField.BaseField.ToString(InvariantFormats.e));
            }
			if (dataField.BaseItem >= 0 && dataField.Owner != null)
            {
				writer.WriteAttribute("baseItem", dataField.BaseItem.ToString(InvariantFormats.e));
            }
			int id;
			// A NumberFormatId of zero or below, or one with no ColorMap entry, leaves numFmtId
			// out; otherwise the mapped id is written, not the model's id.
			if (dataField.NumberFormatId > 0 && this.Link.Extras.ColorMap.TryGetValue(dataField.NumberFormatId, out id))
			{
				writer.WriteProperty("numFmtId", id);
			}
			if (dataField.ShowDataAs != PivotFieldCalculation.NoAdditionalCalculation)
            {
				switch (dataField.ShowDataAs)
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
						writer.WriteAttribute("showDataAs", DataFieldModel.ToShowDataAsText(dataField.ShowDataAs));
						break;
					case PivotFieldCalculation.PercentOfParent:
					case PivotFieldCalculation.PercentOfParentColumn:
					case PivotFieldCalculation.PercentOfParentRow:
					case PivotFieldCalculation.PercentRunningTotal:
					case PivotFieldCalculation.RankAscending:
					case PivotFieldCalculation.RankDecending:
						// These calculations get no showDataAs attribute; the enum value travels
						// as the handler state to WriteDataFieldMarker inside a new extension list
						// child.
						var extensions = new ExtensionList(new XmlPart[] {
							new ExtensionPart(PivotTableConstants.LocationIds, new ObjectEventHandler(DataFieldPart.WriteDataFieldMarker), dataField.ShowDataAs)
						});
						Children.Add(extensions);
						break;
					default:
						break;
				}
            }
        }

		/// <summary>
		/// Handler for ExtensionPart; it casts the state back to PivotFieldCalculation, so it may
		/// only be given that enum as its state.
		/// </summary>
		public static void WriteDataFieldMarker(XmlWriterBase writer, object state) {
			writer.WriteAttribute(XmlNames.NumberPrefix, "dataField");
			writer.WriteAttribute("pivotShowAs", DataFieldModel.ToShowDataAsText((PivotFieldCalculation)state));
		}

		private readonly DataFieldModel dataField;
	}
}
