/*
 * Filters the enum's standard values so that any member whose text is "ListItems" is dropped. This
 * hides that choice from designer drop-down lists, while every other value keeps its original
 * order.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class EditAutoCompleteSourceConverter : EnumConverter
    {
        public EditAutoCompleteSourceConverter(Type type) : base(type)
        {
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            TypeConverter.StandardValuesCollection? values = base.GetStandardValues(context);
            ArrayList list = new ArrayList();
            for (int i = 0; i < values.Count; i++)
            {
                // The match is exact and case-sensitive against each value's ToString result.
                if (!values[i].ToString().Equals("ListItems"))
                {
                    list.Add(values[i]);
                }
            }
            return new TypeConverter.StandardValuesCollection(list);
        }
    }
}
