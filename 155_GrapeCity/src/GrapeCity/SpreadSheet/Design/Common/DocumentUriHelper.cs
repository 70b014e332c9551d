/*
 * Converts between component paths of the form /assembly;component/part and the bare part:
 * GetUriString builds one, and GetPart strips the prefix again.
 */
using System;

namespace GrapeCity.SpreadSheet.Design.Common
{
    public static class DocumentUriHelper
    {
        /// <summary>
        /// Example: "/Asm;component/Themes/a.xaml" gives index 1, p 14 and assemblyName
        /// "Asm;component", so it returns "Themes/a.xaml"; without the ";component" suffix only the
        /// leading slash is dropped.
        /// </summary>
        public static string GetPart(string str)
        {
            int index = 0;
            if (str[0] == '/') index = 1;
            string ret = str.Substring(index);
            int p = str.IndexOf('/', index);
            string assemblyName = string.Empty;
            if (p>0)
            {
                assemblyName = str.Substring(index , p - index);
                if (assemblyName.EndsWith(";component", StringComparison.OrdinalIgnoreCase))
                {
                    ret = str.Substring(p + 1);
                }
            }
            return ret;
        }
        public static string GetPart(Uri uri)
        {
            string str = uri.ToString();
            return GetPart(str);
        }

        public static string GetUriString(string assemblyName, string part)
        {
            return "/" + assemblyName + ";component/" + part;
        }
    }
}
