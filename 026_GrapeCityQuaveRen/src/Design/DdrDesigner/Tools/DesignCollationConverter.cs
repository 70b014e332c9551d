using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DesignCollationConverter : System.ComponentModel.StringConverter
    {
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Give the drop down list of values for the property
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
           // The list comes straight from the collation designator constants and does not depend
           // on the context.
           return new System.ComponentModel.TypeConverter.StandardValuesCollection(DataSetPagesConstants.CollationDesignators);
        }

        /// <summary>
        /// Only the standard values are allowed.
        /// </summary>
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
