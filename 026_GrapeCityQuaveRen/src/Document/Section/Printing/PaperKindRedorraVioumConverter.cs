using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Printing;
using System.Globalization;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Printing;

namespace GrapeCity.QuaveRen.Document.Section.Printing
{
     /// <summary>
     /// A PaperKind enum converter that can use Windows Forms resources to get text and values out and in of the lookup table.
     /// </summary>
     /// <remarks>
     /// The type converter object has a standard implementation.
     /// The only difference is usage of the resource manager to obtain
     /// human-readable text from enum value.
     /// </remarks>
     public class PaperKindRedorraVioumConverter : EnumConverter
     {
         private readonly System.Resources.ResourceManager _resourceManager;
         private readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

         /// <summary>
         /// Initializes a new instance of the PaperKindRedorraVioumConverter class.
         /// </summary>
         ///<param name="type">A System.Type that represents the type of enumeration to associate with this enumeration converter.</param>
         public PaperKindRedorraVioumConverter(Type type)
             : base(type)
         {
             _resourceManager = Resources.ResourceManager;
         }

         private LookupTable GetLookupTable(CultureInfo culture)
         {
             if (culture == null)
                 culture = CultureInfo.CurrentUICulture;
             LookupTable lookupTable;
             if (!_lookupTables.TryGetValue(culture, out lookupTable))
             {
                 lookupTable = new LookupTable();
                 // Each culture's table is built once and reused; the first text wins, so a second
                 // value with the same localized name cannot be parsed back from text.
                 foreach (var value in GetStandardValues())
                 {
                     string text = GetValueText(culture, value);
                     if (text != null && !lookupTable.ContainsKey(text))
                     {
                         lookupTable.Add(text, value);
                     }
                 }
                 _lookupTables.Add(culture, lookupTable);
             }
             return lookupTable;
         }

         private string GetValueText(CultureInfo culture, object value)
         {
           var key = value.ToString();
           // Falls back to the enum name when the resource has no entry for the value.
           return _resourceManager.GetString(key, culture) ?? key;
         }

         private object GetValue(CultureInfo culture, string text)
         {
             object value;
             GetLookupTable(culture).TryGetValue(text, out value);
             return value;
         }

         ///<summary>
         ///Converts the given object to the type of this converter, using the specified context and culture information.
         ///</summary>
         ///<returns>
         ///An System.Object that represents the converted value.
         ///</returns>
         ///<param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
         ///<param name="culture">An optional System.Globalization.CultureInfo. If not supplied, the current culture is assumed.</param>
         ///<param name="value">The System.Object to convert.</param>
         public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
         {
             if (value is string)
             {
                 // Text not found in the localized table is passed to the standard enum parsing,
                 // so enum names still convert.
                 return GetValue(culture, (string)value) ?? base.ConvertFrom(context, culture, value);
             }
             return base.ConvertFrom(context, culture, value);
         }

         public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
         {
             // Localized text is produced only when both a culture and a context are given;
             // otherwise the standard enum name is returned.
             if (value != null && destinationType == typeof(string) && culture != null && context != null)
             {
                 return GetValueText(culture, value);
             }
             return base.ConvertTo(context, culture, value, destinationType);
         }

         sealed class LookupTable : Dictionary<string, object>
         {
         }
     }
}
