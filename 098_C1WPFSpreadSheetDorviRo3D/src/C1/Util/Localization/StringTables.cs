/*
 * For locales whose name starts with "ja", fills the description, category and GetString tables
 * and adds a per-form table keyed by form name; any other locale leaves all four tables untouched.
 * Hashtable.Add throws on a key already present, so calling this twice with the same tables fails.
 */
using System;
using System.Collections;

namespace C1.Util.Localization
{
	internal class StringTables
	{
		internal static void InitTables( Hashtable htDesc, Hashtable htCat, Hashtable htGetStr, Hashtable htForms, string locale )
		{
			if ( locale.StartsWith( "ja" ) )
			{
				htDesc.Add("C1Description text" , "***");

				htCat.Add("C1Category text", "***");

				htGetStr.Add("An argument of GetString() function", "***");

				// Hashtable for a particular form
				Hashtable htForm1 = new Hashtable();
				htForm1.Add("Item 1" , "***");
				htForm1.Add("Item 2" , "***");
				htForms.Add("Name of the Form to be localized", htForm1);
			}
		}
	}
}
