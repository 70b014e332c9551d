/*
 * Uses the Windows registry to locate end-user-defined character (EUDC) fonts and splits text so
 * that those characters can be handled separately. Both lookups read one per-code-page key: the
 * machine-wide key is tried first, and the current user's EUDC key is the fallback.
 */
namespace GrapeCity.QuaveRen.Rendering.Text
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Microsoft.Win32;

    internal static class EudcHelper
    {
        private const string EudcValueName = "SystemDefaultEUDCFont";

        /// <summary>
        /// Returns null when neither key exists or no string value has exactly this name. The name
        /// comparison is case-sensitive.
        /// </summary>
        public static string GetFileName(string eudcName)
        {
            // find the full path of the font associated with the EUDC char.
            // such as eudcName is Wingdings or MS Gothic, which is same to system fonts, following path may be return.
            // value : C:\Windows\Fonts\wingding.ttf
            string fileName = null;
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"Software\Data Dynamics\EUDC\" + Encoding.Default.CodePage) ??
                                      Registry.CurrentUser.OpenSubKey(@"EUDC\" + Encoding.Default.CodePage);
            if (registryKey == null)
                return null;

            using (registryKey)
            {
                foreach (string name in registryKey.GetValueNames())
                {
                    string ValueName = name;
                    object v = registryKey.GetValue(ValueName);
                    if (v is string && ValueName == eudcName)
                    {
                        fileName = v.ToString();
                        break;
                    }
                }
            }

            // A bare file name such as "x.ttf" becomes <Windows dir>\Fonts\x.ttf. The Windows
            // directory is taken as the parent of the system directory.
            if (fileName != null && fileName.IndexOf(Path.DirectorySeparatorChar) == -1)
            {
                // only font file name is given - add full path to fonts directory
                string windowsDir = Path.GetDirectoryName(System.Environment.SystemDirectory);
                fileName = Path.Combine(Path.Combine(windowsDir, "Fonts"), fileName);
            }

            return fileName;
        }

        /// <summary>
        /// Gets names of EUDC fonts which are set in eudcedit.
        /// </summary>
        public static IEnumerable<string> EudcFonts
        {
            // Runs lazily: the key is opened when enumeration starts and is disposed when
            // enumeration ends or the enumerator is disposed.
            get
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"Software\Data Dynamics\EUDC\" + Encoding.Default.CodePage) ??
                                          Registry.CurrentUser.OpenSubKey(@"EUDC\" + Encoding.Default.CodePage);
                if (registryKey == null)
                    yield break;

                using (registryKey)
                {
                    foreach (string valueName in registryKey.GetValueNames())
                    {
                        object v = registryKey.GetValue(valueName);
                        // Skips the system-default entry, using a case-insensitive comparison, as
                        // well as any value that is not a string.
                        if (!(v is string) || IsEudcValueName(valueName))
                            continue;

                        yield return valueName;
                    }
                }
            }
        }

        /// <summary>
        /// Each private-use character is yielded on its own, while runs of other characters stay
        /// together. For example, "ab" + U+E000 + U+E001 + "c" yields "ab", U+E000, U+E001, "c".
        /// Empty text yields nothing, and text without EUDC characters yields the original string.
        /// </summary>
        public static IEnumerable<string> SplitEudcChars(string text)
        {
            int start = 0;
            int lastEudc = -1;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                int code = ch;
                int charStart = i;
                // A surrogate pair is read as one scalar and the index skips its low half, so the
                // pair is never split. Its value is above 0xFFFF, so it never counts as EUDC.
                if (char.IsHighSurrogate(ch) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    code = char.ConvertToUtf32(ch, text[i + 1]);
                    i++;
                }

                // Checking the previous character as well as the current one closes the segment
                // after an EUDC character. lastEudc changes only here, so it resets once a normal
                // character starts a new segment.
                if (IsEudc(lastEudc) || IsEudc(code))
                {
                    if (start < charStart)
                        yield return text.Substring(start, charStart - start);

                    start = charStart;
                    lastEudc = code;
                }
            }

            if (start < text.Length)
                yield return start > 0 ? text.Substring(start) : text;
        }

        private static bool IsEudcValueName(string name)
        {
            return string.Equals(name, EudcValueName, System.StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool IsEudc(int scalar)
        {
            // The Unicode Private Use Area of the Basic Multilingual Plane.
            return scalar >= 0xE000 && scalar <= 0xF8FF;
        }
    }
}
