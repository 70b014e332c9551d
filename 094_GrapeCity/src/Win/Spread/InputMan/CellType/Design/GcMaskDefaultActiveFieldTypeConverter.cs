using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Converts the DefaultActiveField property of GcMask to display the values based on the number mask.
	/// </summary>
	internal class GcMaskDefaultActiveFieldTypeConverter : DefaultActiveFieldTypeConverter
	{
		/// <summary>
		/// The table is left untouched when context is null. Otherwise it is rebuilt with one entry
		/// per non-literal field, named "index:TypeName", for example "2:MaskNumericField".
		/// </summary>
		protected override void UpdateDefaultActiveFieldNames(ITypeDescriptorContext context, IDictionary<Field, string> defaultActiveFieldNames)
		{
			if (context == null)
			{
				return;
			}
			defaultActiveFieldNames.Clear();
			GcMask self = context.Instance as GcMask;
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
