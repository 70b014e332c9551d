/*
 * Rebuilds a DefaultListColumnInfo from the designer's property-value dictionary by copying seven
 * named entries onto a new instance; creation is always reported as supported.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;

using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class DefaultListColumnInfoConverter : ExpandableObjectConverter
	{
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Each key must be present with its exact type: a missing AutoWidth, DataDisplayType,
			// SortOrder, Visible or Width fails on unboxing, and a wrongly typed entry throws
			// InvalidCastException, but DefaultSubItem and Header may be null.
			DefaultListColumnInfo instance = new DefaultListColumnInfo();
			instance.AutoWidth = (bool)propertyValues["AutoWidth"];
			instance.DataDisplayType = (DataDisplayType)propertyValues["DataDisplayType"];
			instance.DefaultSubItem = (DefaultSubItemInfo)propertyValues["DefaultSubItem"];
			instance.Header = (ListHeaderInfo)propertyValues["Header"];
			instance.SortOrder = (System.Windows.Forms.SortOrder)propertyValues["SortOrder"];
			instance.Visible = (bool)propertyValues["Visible"];
			instance.Width = (int)propertyValues["Width"];
			return instance;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
