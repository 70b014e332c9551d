using GrapeCity.Documents.Excel.Resources;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel.Resources
{
    /// <summary>
    /// Template error messages. The single entry has only English, so every culture resolves to it
    /// through the default-language fallback.
    /// </summary>
    internal static class TemplateMessages
    {
        /// <summary>
        /// Keys must be unique within this table; a duplicate surfaces as an exception on first
        /// lookup.
        /// </summary>
        static ResourceTable sr = new ResourceTable(new RedorraViotry[]
{
            new RedorraViotry
            (
                "Exception_Template_WorksheetNameCanNotBeNull",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "Worksheet name can't be null or empty string." },

                }
            ),

        });
        /******************************* MP层使用的Getter start ******************************/

        /// <summary>
        /// Worksheet name can't be null or empty string.
        /// </summary>
        public static string WorksheetNameCanNotBeNull => sr.GetString("Exception_Template_WorksheetNameCanNotBeNull");
        /******************************* MP层使用的Getter End ******************************/
        /******************************* MP层使用的Culture方式Getter Start ******************************/
        /// <summary>
        /// en: Worksheet name can't be null or empty string.
        /// </summary>
        public static string WorksheetNameCanNotBeNullFor(CultureInfo culture) => sr.GetStringInCulture("Exception_Template_WorksheetNameCanNotBeNull", culture);
        /******************************* MP层使用的Culture方式Getter End ******************************/
        /******************************* Base层使用的string方式Getter Start ******************************/
        /// <summary>
        /// Get string by key
        /// </summary>
        public static string GetText(string key) => sr.GetString(key);

        /// <summary>
        /// Get string by key and culture
        /// </summary>
        public static string GetTextFor(string key, CultureInfo culture) => sr.GetStringInCulture(key, culture);
        /******************************* Base层使用的string方式Getter End ******************************/
    }

}
