using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class UrlSchemeHelper
	{
		internal static readonly string SjsPrefix = "sjs://";

		private static readonly List<string> knownSchemes = new List<string>
		{
			"https:", 
			"afs:", 
			"callto:", 
			"cid:", 
			"afs:", 
			"callto:", 
			"cid:", 
			"feed:", 
			"file:", 
			"ftp:", 
			"gopher:", 
			"http:", 
			"im:", 
			"mailto:", 
			"mms:", 
			"news:", 
			"nntp:", 
			"notes:", 
			"onenote:", 
			"prospero:", 
			"sip:", 
			"sips:", 
			"tel:", 
			"telnet:", 
			"tn3270:", 
			"wais:", 
			"webcal:"
		};

		/// <summary>
		/// StartsWith with no comparison argument is case-sensitive and culture-sensitive, so
		/// "HTTP:" is not recognised. The first matching scheme ends the scan.
		/// </summary>
		internal static bool HasKnownScheme(string address)
		{
			bool result = false;
			if (string.IsNullOrEmpty(address))
			{
				return result;
			}
			foreach (string value in UrlSchemeHelper.knownSchemes)
			{
				if (address.StartsWith(value))
				{
					result = true;
					break;
				}
			}
			return result;
		}
		
		internal static bool IsSjsUrl(string displayedText)
		{
			if (string.IsNullOrEmpty(displayedText))
			{
				return false;
			}
			if (displayedText.StartsWith(UrlSchemeHelper.SjsPrefix))
			{
				return true;
			}
			return false;
		}
		
		public UrlSchemeHelper()
		{
		}
	}
}
