/*
 * Style converter variant that counts a value as inherited when its text equals the inherited
 * image source's text.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    sealed class BackgroundImageSourceConverter<T> : StyleExpressionInfoConverterBase<T> where T : TypeConverter
    {
        protected override bool ValueIsInherit(object value)
        {
            return value.ToString() == ImageSource.Inherited.ToString();
        }
    }
}
