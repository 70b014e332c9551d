/*
 * Converts style values to and from strings through a descriptor context; only the to-string
 * direction also receives an instance and a culture.
 */
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    interface IStyleConverter
    {
        string ConvertToString(ITypeDescriptorContext context,
            object instance, System.Globalization.CultureInfo culture, object value);

        object ConvertFromString(ITypeDescriptorContext context, string value);
    }
}
