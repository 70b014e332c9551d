/*
 * Rebuilds a DefaultSubItemInfo from the designer's property-value dictionary by copying the
 * alignment, ellipsis, padding and word-wrap entries onto a new instance; creation is always
 * reported as supported.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class DefaultSubItemInfoConverter : ExpandableObjectConverter
	{
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// All four entries are unboxed, so each key must hold a non-null value of exactly that
			// type or the cast throws.
			DefaultSubItemInfo instance = new DefaultSubItemInfo();
			instance.ContentAlignment = (ContentAlignment)propertyValues["ContentAlignment"];
			instance.Ellipsis = (bool)propertyValues["Ellipsis"];
			instance.Padding = (System.Windows.Forms.Padding)propertyValues["Padding"];
			instance.WordWrap = (bool)propertyValues["WordWrap"];
			return instance;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
