/*
 * Lets a length property accept the word "auto", in any letter case, and turns it into
 * Length.Zero. Any other input, including non-string values, goes through the ordinary length
 * parsing of the base LengthConverter.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal class AutoLengthConverter : LengthConverter
    {
        // Methods
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string valStr = value as string;
            if (valStr != null)
            {
                if (valStr.Equals("auto", StringComparison.OrdinalIgnoreCase))
                {
                    return Length.Zero;
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

}
