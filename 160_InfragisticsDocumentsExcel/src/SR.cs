/*
 * Looks up localized strings and objects by name across several resource managers, one for each
 * non-empty name in AssemblyRef.BaseResourceName, kept in that order by a lazily created
 * singleton. String lookups first ask the shared customizer, then fall back to the managers, and
 * return an empty string when nothing matches. When arguments are supplied, the text is formatted
 * with them, and a formatting error leaves the text unformatted. GetUncustomizedString skips the
 * customizer, and GetObject searches only the managers, returning null when nothing matches.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Text;

internal sealed class SR {
    private static SR loader;
    private ResourceManager[] resources;
    private SR() {
        string baseResourceName = AssemblyRef.BaseResourceName;
        string[] resourceNames = baseResourceName.Split(new char[] { ';' });
        // Counting first sizes the array exactly, so "a;;b" yields two managers and no null slots.
        int count = 0;
        foreach (string resourceName in resourceNames)
            if (resourceName != null && resourceName.Length > 0)
                count++;
        resources = new ResourceManager[count];
        // Resources are looked up in the assembly that contains SR.
        Assembly currentAssembly = this.GetType().Assembly;
        int i = 0;
        foreach (string resourceName in resourceNames)
            if (resourceName != null && resourceName.Length > 0)
                resources[i++] = new ResourceManager(resourceName, currentAssembly);
    }
    private static SR GetLoader() {
        // Double-checked locking creates the single instance once while skipping the lock after it
        // exists.
        if (loader == null) {
            lock (typeof(SR)) {
                if (loader == null) {
                    loader = new SR();
                }
            }
        }
        return loader;
    }
    public static string GetString(string name) {
        // A null culture lets each ResourceManager fall back to the current UI culture.
        return GetString((CultureInfo)null, name);
    }
    public static string GetString(string name, params object[] args) {
        return GetString((CultureInfo)null, name, args);
    }
    public static string GetString(CultureInfo culture, string name) {
        return GetString(culture, name, (object[])null);
    }
    public static string GetString(CultureInfo culture, string name, params object[] args) {
        return GetStringHelper(true, culture, name, args);
    }
    private static string GetStringHelper(bool allowCustomizedStrings, CultureInfo culture, string name, params object[] args)
    {
        string str = null;
        // A customized string takes precedence over any resource with the same name and is still
        // formatted below.
        if (allowCustomizedStrings)
            str = ResourceCustomizerLocator.Customizer.GetCustomizedString(name);
        if (str == null)
        {
            SR sr = GetLoader();
            if (sr == null)
            {
                return string.Empty;
            }

            // A missing key becomes an empty string, so callers never receive null.
            str = sr.GetString(name, culture);
            if (str == null)
            {
                str = string.Empty;
            }
        }

        // Formatting needs a placeholder such as "{0}", which has three characters, so strings of
        // two or fewer characters are returned unchanged.
        if (args != null && args.Length > 0 && str.Length > 2)
        {
            try
            {
                // A null provider formats with the current culture; bad placeholders or too few
                // arguments throw, and the catch keeps the raw text.
                str = string.Format((IFormatProvider)null, str, args);
            }
            catch 
            {
                // Ignore
            }
        }
        return str;
    }
    private string GetString(string name, CultureInfo culture) {
        // The first manager returning a non-null value wins.
        foreach (ResourceManager resource in resources) {
            string storedString = resource.GetString(name, culture);
            if (storedString != null)
                return storedString;
        }
        return null;
    }
    public static string GetUncustomizedString(string name) {
        return GetUncustomizedString((CultureInfo)null, name);
    }
    public static string GetUncustomizedString(string name, params object[] args) {
        return GetUncustomizedString((CultureInfo)null, name, args);
    }
    public static string GetUncustomizedString(CultureInfo culture, string name) {
        return GetUncustomizedString(culture, name, (object[])null);
    }
    public static string GetUncustomizedString(CultureInfo culture, string name, params object[] args) {
        // Same path as GetString but without customization, giving the resource text as shipped.
        return GetStringHelper(false, culture, name, args);
    }
    public static object GetObject(string name) {
        return GetObject((CultureInfo)null, name);
    }
    public static object GetObject(CultureInfo culture, string name) {
        SR sys = GetLoader();
        if (sys == null)
            return null;
        // Unlike strings, a missing object yields null rather than a default.
        return sys.GetObject(name, culture);
    }
    private object GetObject(string name, CultureInfo culture) {
        foreach (ResourceManager resource in resources) {
            object storedObject = resource.GetObject(name, culture);
            if (storedObject != null)
                return storedObject;
        }
        return null;
    }
}
