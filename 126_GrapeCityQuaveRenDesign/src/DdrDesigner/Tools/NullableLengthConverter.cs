namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Nullable LengthConverter which returns an empty string when Length is null
    /// </summary>
    internal sealed class NullableLengthConverter : LengthConverter
    {
        /// <summary>
        /// Converts the given value to type of <see cref="GrapeCity.QuaveRen.PageReportModel.Length"/>.
        /// An empty string returns Length.Empty for this converter
        /// </summary>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value)
        {
            // Passing true lets an empty string become Length.Empty instead of an error.
            return ConvertFrom(context, culture, value, true);
        }
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            object value, System.Type destinationType)
        {
            // Passing true makes the shared formatting handle the null-capable case, so an empty
            // Length shows as blank text.
            return ConvertTo(context, culture, value, destinationType, true);
        }
    }
}
