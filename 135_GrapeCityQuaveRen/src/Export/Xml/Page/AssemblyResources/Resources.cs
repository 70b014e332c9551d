/*
 * Looks up localized strings by enum key, using each member's name as the resource name. A single
 * lazily created ResourceManager, shared by all calls, resolves it against the current UI culture,
 * and an overload also fills in format placeholders.
 */
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace GrapeCity.QuaveRen.Export.Xml.Page.AssemblyResources
{
    /// <summary>
    /// Each member's ToString name is the exact resource name read, so renaming a member changes
    /// which string is looked up.
    /// </summary>
    internal enum ResourceKey
    {
        EncodingPropertyDescription,
        XslStylesheetPropertyDescription,
        EncodingName,
        XslStyleSheetName,
        XmlFilesFilter,
        SelectXls,
        XslFilesFilter,
        CsvRenderingExtension_Settings_Encoding_Name,
        CsvRenderingExtension_Settings_Encoding_Description,
        CsvRenderingExtension_Settings_ColumnsDelimiter_Name,
        CsvRenderingExtension_Settings_ColumnsDelimiter_Description,
        CsvRenderingExtension_Settings_RowsDelimiter_Name,
        CsvRenderingExtension_Settings_RowsDelimiter_Description,
        CsvRenderingExtension_Settings_QuotationSymbol_Name,
        CsvRenderingExtension_Settings_QuotationSymbol_Description,
        JsonRenderingExtension_Settings_Formatted_Name,
        JsonRenderingExtension_Settings_Formatted_Description,
        JsonRenderingExtension_Settings_QuotePropertyNames_Name,
        JsonRenderingExtension_Settings_QuotePropertyNames_Description,
        EmptyValueError,
        ErrorInvalidReportItemName,
        XmlNonValidFileError,
    }
	
	internal sealed class Resources
	{
		private static Object synchRoot = new Object();
		private static ResourceManager _stringsManager;
        
		private Resources(){}
		
		/// <summary>
		/// Double-checked locking creates the manager once, and the memory barrier stops other
		/// threads from seeing the reference before construction completes.
		/// </summary>
		private static ResourceManager StringsManager 
		{
			get
			{
				if (_stringsManager == null)
				{
					lock(synchRoot)
					{
						if (_stringsManager == null)
						{
							ResourceManager temp = new ResourceManager(typeof(Resources));
							Thread.MemoryBarrier();
							_stringsManager = temp;
						}
					}
				}

				return _stringsManager;
			}
		}
		
		public static string GetString(ResourceKey key)
		{
            string resourceKey = key.ToString();
            return Resources.StringsManager.GetString(resourceKey, CultureInfo.CurrentUICulture);
		}

		/// <summary>
		/// Fetches the raw string first, then fills placeholders such as {0} from args; a
		/// placeholder index beyond args makes string.Format throw FormatException.
		/// </summary>
		public static string GetString(ResourceKey key, params object[] args)
		{
            string resourceKey = Resources.GetString(key);
            return string.Format(CultureInfo.CurrentUICulture, resourceKey, args);
        }
    }
}
