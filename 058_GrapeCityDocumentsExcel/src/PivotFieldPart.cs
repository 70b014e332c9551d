/*
 * Serializes one pivot field as a pivotField element. The constructor adds an items child only
 * when the field has items and is not on the values axis. It adds an extension list when
 * ShowSubtotalsInline is set, and that list's marker callback writes fillDownLabels=1.
 * WriteAttributes delegates to WriteFieldAttributes, which always writes name and writes every
 * other attribute only when the model leaves its default. Flags that default on are written as "0"
 * when false, and flags that default off as "1" when true.
 */
namespace GrapeCity.Documents.Excel
{
	internal class PivotFieldPart : XmlPart
    {
		public PivotFieldPart(PivotField2 pivotField, WriteContext context) : base("pivotField", context)
		{
			field = pivotField;
			// PivotItemsPart repeats this check when it writes children; creating the part only
			// here keeps an empty items element out of the output.
			if (pivotField.ItemCollection.Count > 0 && pivotField.Axis != PivotFieldAxis.AxisValues)
            {
				Children.Add(new PivotItemsPart(pivotField, context));
            }

			if (pivotField.ShowSubtotalsInline)
            {
				// The state value true is ignored by WriteFieldMarker, which writes fixed
				// attributes only.
				var extensions = new ExtensionList(new XmlPart[] { new ExtensionPart(PivotTableConstants.PivotFieldIds, new ObjectEventHandler(PivotFieldPart.WriteFieldMarker), true) });
				Children.Add(extensions);
            }
        }

		/// <summary>
		/// Handler passed to ExtensionPart; it does not read its state.
		/// </summary>
		public static void WriteFieldMarker(XmlWriterBase writer, object state) {
			writer.WriteAttribute(XmlNames.NumberPrefix, "pivotField");
			writer.WriteAttribute("fillDownLabels", "1");
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			this.WriteFieldAttributes(writer, field);
        }

		private void WriteFieldAttributes(XmlWriterBase writer, PivotField2 pivotField)
        {
			if (!pivotField.ShowTotalsRow)
            {
				writer.WriteAttribute("compact", "0");
            }
			// name has no null guard, unlike the optional string attributes further down, so it is
			// written for every field.
			writer.WriteAttribute("name", pivotField.CustomName);
			// The axis is omitted for values and Hidden; other axis names are camel-cased, e.g.
			// "AxisRow" becomes "axisRow".
			if (pivotField.Axis != PivotFieldAxis.AxisValues && pivotField.Axis != PivotFieldAxis.Hidden)
            {
				writer.WriteAttribute("axis", StringHelper.ToCamelCase(pivotField.Axis.ToString()));
			}

			if (!pivotField.IsAutomaticSubtotal)
            {
				writer.WriteAttribute("defaultSubtotal", "0");
            }
			if (pivotField.IsCollapsed)
            {
				writer.WriteAttribute("allDrilled", "1");
            }
			if (pivotField.IsFiltered)
            {
				writer.WriteAttribute("autoShow", "1");
            }
			if (pivotField.IsDataField)
            {
				writer.WriteAttribute("dataField", "1");
            }
			int id;
			// Only a positive NumberFormatId with an entry in the link's ColorMap produces
			// numFmtId, and the mapped value is what gets written; for example, id 164 mapped to 5
			// writes numFmtId=5.
			if (pivotField.NumberFormatId > 0 && this.Link.Extras.ColorMap.TryGetValue(pivotField.NumberFormatId, out id))
			{
				writer.WriteProperty("numFmtId", id);
			}

			if (!pivotField.ColumnTotalsEnabled)
            {
				writer.WriteAttribute("outline", "0");
            }
			if (!pivotField.AutoRefresh)
            {
				writer.WriteAttribute("subtotalTop", "0");
            }
			if (pivotField.IsStale)
            {
				writer.WriteAttribute("multipleItemSelectionAllowed", "1");
            }
			if (!pivotField.ShowRowGrandTotals)
            {
				writer.WriteAttribute("showAll", "0");
            }
			if (pivotField.ShowEmptyRows)
            {
				writer.WriteAttribute("insertBlankRow", "1");
            }
			if (pivotField.IsOutline)
            {
				writer.WriteAttribute("insertPageBreak", "1");
            }
			if (pivotField.RepeatLabels)
            {
				writer.WriteAttribute("includeNewItemsInFilter", "1");
            }
			// Each subtotal flag adds its own attribute set to 1, and several may be set together;
			// for example, SumSubtotal and CountSubtotal both true write both sumSubtotal and
			// countASubtotal.
			if (pivotField.SumSubtotal)
            {
				writer.WriteAttribute("sumSubtotal", "1");
            }
			if (pivotField.CountSubtotal)
            {
				writer.WriteAttribute("countASubtotal", "1");
            }
			if (pivotField.AverageSubtotal)
            {
				writer.WriteAttribute("avgSubtotal", "1");
            }
			if (pivotField.MaxSubtotal)
            {
				writer.WriteAttribute("maxSubtotal", "1");
            }
			if (pivotField.MinSubtotal)
            {
				writer.WriteAttribute("minSubtotal", "1");
            }
			if (pivotField.ProductSubtotal)
            {
				writer.WriteAttribute("productSubtotal", "1");
            }
			if (pivotField.CountNumsSubtotal)
            {
				writer.WriteAttribute("countSubtotal", "1");
            }
			if (pivotField.StdDevSubtotal)
            {
				writer.WriteAttribute("stdDevSubtotal", "1");
            }
			if (pivotField.StdDevPSubtotal)
            {
				writer.WriteAttribute("stdDevPSubtotal", "1");
            }
			if (pivotField.IsSorted)
            {
				writer.WriteAttribute("dataSourceSort", "1");
            }
			if (pivotField.HasCustomSort)
            {
				writer.WriteAttribute("defaultAttributeDrillState", "1");
            }
			// The five drag permissions default to allowed, so only a disallowed move is written,
			// as 0.
			if (!pivotField.CanHide)
            {
				writer.WriteAttribute("dragOff", "0");
            }
			if (!pivotField.CanMoveToCols)
            {
				writer.WriteAttribute("dragToCol", "0");
            }
			if (!pivotField.CanMoveToValues)
            {
				writer.WriteAttribute("dragToData", "0");
            }
			if (!pivotField.CanMoveToPage)
            {
				writer.WriteAttribute("dragToPage", "0");
            }
			if (!pivotField.CanMoveToRows)
            {
				writer.WriteAttribute("dragToRow", "0");
            }
			if (pivotField.ShowAllItems)
            {
				writer.WriteAttribute("hiddenLevel", "1");
            }
			if (pivotField.ShowDetail)
            {
				writer.WriteAttribute("hideNewItems", "1");
            }
			// itemPageCount defaults to 10; any other limit, including 0 or a negative value, is
			// written as it stands.
			if (pivotField.ItemLimit != 10)
            {
				writer.WriteAttribute("itemPageCount", pivotField.ItemLimit.ToString(InvariantFormats.e));
            }
			if (pivotField.IsAutoSort)
            {
				writer.WriteAttribute("measureFilter", "1");
            }
			if (pivotField.HasNumberFormat)
            {
				writer.WriteAttribute("nonAutoSortDefault", "1");
            }
			if (pivotField.IsInsertedBlank)
            {
				writer.WriteAttribute("serverField", "1");
            }
			if (!pivotField.IsAutoSortEnabled)
            {
				writer.WriteAttribute("showDropDowns", "0");
            }
			if (pivotField.RepeatItemLabels)
            {
				writer.WriteAttribute("showPropAsCaption", "1");
            }
			if (pivotField.IsAutoFormat)
            {
				writer.WriteAttribute("showPropCell", "1");
            }
			if (pivotField.IsRetained)
            {
				writer.WriteAttribute("showPropTip", "1");
            }
			// Manual sort is the default and is omitted; other modes are written as camel-cased
			// enum names.
			if (pivotField.SortMode != PivotItemSortOrder.Manual)
            {
				writer.WriteAttribute("sortType", StringHelper.ToCamelCase(pivotField.SortMode.ToString()));
            }
			// rankBy is written for a GroupIndex of 0 or more; -1 or lower leaves it out.
			if (pivotField.GroupIndex >= 0)
            {
				writer.WriteAttribute("rankBy", pivotField.GroupIndex.ToString(InvariantFormats.e));
            }
			// subtotalCaption and uniqueMemberProperty below are optional strings, written only
			// when non-null.
			if (pivotField.Caption != null)
            {
				writer.WriteAttribute("subtotalCaption", pivotField.Caption);
            }
			if (!pivotField.IsVisibleFlag)
            {
				writer.WriteAttribute("topAutoShow", "0");
            }
			if (pivotField.Comment != null)
            {
				writer.WriteAttribute("uniqueMemberProperty", pivotField.Comment);
            }
			if (pivotField.VarSubtotal)
            {
				writer.WriteAttribute("varSubtotal", "1");
            }
			if (pivotField.VarPSubtotal)
            {
				writer.WriteAttribute("varPSubtotal", "1");
            }
        }

		/// <summary>
		/// The field model this part serializes; both the constructor's child choices and every
		/// attribute are read from it.
		/// </summary>
		private readonly PivotField2 field;
	}
}
