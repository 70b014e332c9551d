using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Offers the names of the styles in the current stylesheet as choices for a style-name
    /// expression.
    /// </summary>
    internal sealed class StyleNameExpressionInfoConverter : StringExpressionInfoConverter
    {
        /// <summary>
        /// Determines whether the method returns true.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>True</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Provides the values of the list.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>An System.ComponentModel.TypeConverter.StandardValuesCollection that holds a standard set of valid values; otherwise null.
        /// </returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var styleSheetService = Utils.GetServiceFromTypeDescriptorContext(typeof(IStyleSheetService), context) as IStyleSheetService;
            if (styleSheetService != null)
            {
                // Names are listed in stylesheet order and are not sorted or de-duplicated.
                var styleNames = styleSheetService.StyleSheet.Select(s => s.Name).ToArray();
                return new StandardValuesCollection(styleNames);
            }
            // Without a stylesheet service the drop-down is empty rather than missing.
            return new StandardValuesCollection(new System.Collections.Specialized.StringCollection());
        }
    }
}
