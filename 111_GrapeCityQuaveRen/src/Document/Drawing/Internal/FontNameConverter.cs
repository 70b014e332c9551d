/*
 * Converts typed text into a font name for design-time editing by matching it against the
 * converter's standard values. The list is built once, empty, and cached in values, so matching
 * finds no candidates and returns the text unchanged. Standard values are reported as supported
 * but not exclusive, so any typed name is accepted.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections;
namespace GrapeCity.QuaveRen.Document.Drawing.Internal
{
    public sealed class FontNameConverter : TypeConverter
    {
        TypeConverter.StandardValuesCollection values;
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if( sourceType== typeof(string))
                return true;
            return base.CanConvertFrom (context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if( value is string)
            {
                return MatchFontName((string)value, context);
            }
            return base.ConvertFrom (context, culture, value);
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            
                if (values == null)
                    values = new StandardValuesCollection(Array.Empty<object>());
            
            return values;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
      
        /// <summary>
        /// Returns the first case-insensitive exact match; otherwise the shortest value that begins
        /// with name, where a later prefix match of equal length replaces an earlier one; otherwise
        /// name itself. For example, "ari" against Arial and Arial Black gives Arial.
        /// </summary>
        private string MatchFontName( string name, ITypeDescriptorContext context )
        {
            string matched=null;
            IEnumerator e = GetStandardValues(context).GetEnumerator();
            while( e.MoveNext() )
            {
                string str = e.Current.ToString();
                if( str.Equals(name, StringComparison.InvariantCultureIgnoreCase) )
                    return e.Current.ToString();

                if( str.StartsWith(name, StringComparison.InvariantCultureIgnoreCase) )
                {
                    if( matched==null || str.Length <= matched.Length )
                        matched = e.Current.ToString();
                }
            }
            if( matched==null)
                matched =name;
            
            return matched;
        }
    }
}
