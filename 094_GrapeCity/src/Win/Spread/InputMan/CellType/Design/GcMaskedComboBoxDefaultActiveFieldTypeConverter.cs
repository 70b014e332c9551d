using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	// Kept apart from DefaultActiveFieldTypeConverter.cs: it is built on the masked combo box.
	/// <summary>
	/// Converts the DefaultActiveField property of GcMaskedComboBox to display the values based on the number mask.
	/// </summary>
	internal class GcMaskedComboBoxDefaultActiveFieldTypeConverter : DefaultActiveFieldTypeConverter
	{
		protected override void UpdateDefaultActiveFieldNames(ITypeDescriptorContext context, IDictionary<Field, string> defaultActiveFieldNames)
		{
			if (context == null)
			{
				return;
			}
			defaultActiveFieldNames.Clear();
			GcMaskedComboBox self = context.Instance as GcMaskedComboBox;
			if (self != null)
			{
				for (int i = 0; i < self.Fields.Count; i++)
				{
					MaskField field = self.Fields[i];
					if (field != null && !(field is MaskLiteralField))
					{
						defaultActiveFieldNames.Add(field, String.Format("{0}:{1}", i, field.GetType().Name));
					}
				}
			}
		}
	}
}
