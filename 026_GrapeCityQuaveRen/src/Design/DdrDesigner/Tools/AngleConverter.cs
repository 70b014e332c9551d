using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Converter for angle properties.
    /// To allow selecting standard values we need to override 'GetStandardValuesSupported' and 'GetStandardValues'.
    /// </summary>
    /// <seealso cref="T:System.ComponentModel.SingleConverter" />
    internal sealed class AngleConverter : SingleConverter
    {
        /// <summary>
        /// Built on first use and then shared by every call on this converter instance.
        /// </summary>
        private StandardValuesCollection _standardValues;

        /// <summary>
        /// Provides the values of the list.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>An System.ComponentModel.TypeConverter.StandardValuesCollection that holds a standard set of valid values; otherwise null.
        /// </returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_standardValues == null)
            {
                // Only right-angle rotations are offered: 0, 90, 180 and 270 degrees. The list is
                // not exclusive, so other angles can still be typed.
                var values = new[] { (float)0, 90.0F, 180.0F, 270.0F };
                _standardValues = new StandardValuesCollection(values);
            }
            return _standardValues;
        }

        /// <summary>
        /// Determines whether the method returns true.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>True</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
