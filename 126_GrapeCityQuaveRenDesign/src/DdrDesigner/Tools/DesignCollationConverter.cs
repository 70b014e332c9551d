/*
 * Gives a string property a drop-down of collation designators taken from
 * DataSetPagesConstants.CollationDesignators. Because the list is exclusive, the grid accepts only
 * one of those entries and no free text.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DesignCollationConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(DataSetPagesConstants.CollationDesignators);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
