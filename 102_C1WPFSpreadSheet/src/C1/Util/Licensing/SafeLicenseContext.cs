/*
 * Finds the saved runtime license key for a type, first through LicenseContext.GetSavedLicenseKey
 * and then by reading a .licenses file or manifest resource directly. Every key found is cached in
 * a static hashtable keyed by the type's assembly-qualified name, so later calls for the same type
 * skip all lookups. If the regular context call throws for an assembly, that assembly is
 * remembered and later calls go straight to the direct reader. The direct path opens the license
 * stream, parses it with LicensesFileReader, merges every name/key pair into the cache and then
 * looks up the requested type.
 */
namespace C1.Util.Licensing
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Runtime.Versioning;
    using System.Text;

#pragma warning disable 618
    /// <summary>
    /// Its state is static, so the caches are shared by all callers for the life of the app domain.
    /// </summary>
    internal static class SafeLicenseContext
    {
        // simple cache
        private static Hashtable _savedLicenseKeys = new Hashtable();
        /// <summary>
        /// Only presence matters: an entry is written just once a context call has thrown for that
        /// assembly, and its value is always true.
        /// </summary>
        private static Dictionary<Assembly, bool> _regularMethodFailed = new Dictionary<Assembly, bool>();

        // licensing (as well as everything else) should not imply full trust...
        // so we add extra robustness in that so that a license checking implementation doesn't throw
        // exceptions caused by CAS
        // 
        // however we don't want to always wallow in slowness... so we try to do things in recommended manner
        // already if we get a CAS exception at any point we don't try again.
        internal static string GetSavedLicenseKey(LicenseContext context, Type type, Assembly resAsm)
        {
            // Cache hit returns without consulting the context at all.
            string licenseKey = (string)_savedLicenseKeys[type.AssemblyQualifiedName];
            if (licenseKey != null)
                return licenseKey;

            bool regularMethodFailed;
            // The regular method runs when resAsm is null or when no earlier failure is recorded
            // for it; a null resAsm is never recorded, so it retries every time.
            if (resAsm == null || !_regularMethodFailed.TryGetValue(resAsm, out regularMethodFailed))
            {
                try
                {
#pragma warning restore 618
                    licenseKey = context.GetSavedLicenseKey(type, resAsm);
#pragma warning disable 618
                    // cache it
                    if (!string.IsNullOrEmpty(licenseKey))
                    {
                        // Only non-empty keys are cached; a null or empty result falls through to
                        // the direct reader below.
                        _savedLicenseKeys[type.AssemblyQualifiedName] = licenseKey;
                        return licenseKey;
                    }
                }
                catch(Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    
                    // cache that regular failed, for the currnet assembly
                    if(resAsm != null)
                        _regularMethodFailed[resAsm] = true;
                }
            }

            // try without depending on LicenseContext
            try
            {
                // Reached when the regular method was skipped, threw, or returned null or empty.
                licenseKey = GetSavedLicenseKeySafer(context, type, resAsm);
                // cache it
                if (!string.IsNullOrEmpty(licenseKey))
                {
                    _savedLicenseKeys[type.AssemblyQualifiedName] = licenseKey;
                    return licenseKey;
                }
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
#pragma warning restore 618
            return null;
        }

        // CAS safer version of the LicenseContext implementation: reads the .licenses
        // file or resource directly
        private static string GetSavedLicenseKeySafer(LicenseContext context, Type type, Assembly resAsm)
        {
            // DEFAULT: null, explore AppDomain.CurrentDomain
            // get save license keys for the current appdomain
            Uri resourceUri = null;
            // With no assembly given, the license file named in the app domain setup takes
            // priority over any embedded resource.
            if (resAsm == null)
            {
                AppDomainSetup info = AppDomain.CurrentDomain.SetupInformation;
                string licenseFile = info.LicenseFile;
                string baseDir = info.ApplicationBase;
                if (licenseFile != null && baseDir != null)
                {
                    resourceUri = new Uri(new Uri(baseDir), licenseFile);
                }
            }

            if (resourceUri == null)
            {
                if (resAsm == null)
                {
                    // Also reached when resAsm was null but no license file is configured; the
                    // entry assembly then becomes the resource source.
                    resAsm = Assembly.GetEntryAssembly();
                }

                // no entry assembly: look for a .licenses resource in all loaded assemblies
                if (resAsm == null)
                {
                    Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
                    // Most recently loaded assemblies are searched first, and the loop stops at
                    // the first one that has a .licenses resource, even if that file holds no key
                    // for this type.
                    Array.Reverse(asms);
                    foreach (Assembly asm in asms)
                    {
                        if (ProviderInfo.IsDynamicAssembly(asm))
                            continue;

                        try
                        {
                            // The code base is turned into a local path so that FileInfo can take
                            // its file name, e.g. App.exe, giving the resource name
                            // App.exe.licenses.
                            string path = GetLocalPath(asm.EscapedCodeBase);
                            path = new FileInfo(path).Name;

                            // deserialize
                            // now as soon as a match is found, ie. a license exists for our type,
                            // the method returns
                            Stream s = CaseInsensitiveManifestResourceStreamLookup(asm, path + ".licenses");
                            if (s != null)
                            {
                                Deserialize(s, path);
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                else if (!ProviderInfo.IsDynamicAssembly(resAsm))
                {
                    // deserialize
                    Stream s = null;
                    // The manifest module's file name, e.g. App.exe, is the expected prefix of the
                    // embedded .licenses resource.
                    string key = resAsm.ManifestModule.Name;
                    string licName = key + ".licenses";
                    s = CaseInsensitiveManifestResourceStreamLookup(resAsm, licName);
                    if (s != null)
                    {
                        Deserialize(s, key);
                    }
                }
            }
            else
            {
                // deserialize
                Stream s = OpenRead(resourceUri);
                if (s != null)
                {
                    string[] segs = resourceUri.Segments;
                    string key = segs[segs.Length - 1];
                    // Strips the last extension from the final URI segment, e.g. app.exe.licenses
                    // becomes app.exe.
                    string licName = key.Substring(0, key.LastIndexOf("."));
                    Deserialize(s, licName);
                }
            }
            // Null unless a parsed file contained an entry for this type's assembly-qualified
            // name.
            return (string)_savedLicenseKeys[type.AssemblyQualifiedName];
        }

        private static string GetLocalPath(string fileName)
        {
#pragma warning disable 618
            Uri u = new Uri(fileName);
#pragma warning restore 618
            // Appending Fragment keeps a '#' in the file path, which Uri would otherwise split off
            // from LocalPath.
            return u.LocalPath + u.Fragment;
        }

        private static Stream CaseInsensitiveManifestResourceStreamLookup(Assembly satellite, string name)
        {
            // Simple assembly name before the first comma, e.g. MyApp from "MyApp, Version=...".
            string asmName = satellite.FullName.Split(new char[] { ',' })[0];

            // perform case-insensitive lookup
            foreach (string existingName in satellite.GetManifestResourceNames())
            {
                // Accepts the requested name or <asmName>.exe.licenses or <asmName>.dll.licenses
                // in any letter case; the first matching resource wins.
                if (string.Compare(existingName, name, StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(existingName, asmName + ".exe.licenses", StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(existingName, asmName + ".dll.licenses", StringComparison.OrdinalIgnoreCase) == 0
                    )
                {
                    name = existingName;
                    break;
                }
            }
            // When nothing matched, the requested name is passed unchanged and
            // GetManifestResourceStream returns null if no such resource exists.
            return satellite.GetManifestResourceStream(name);
        }

        private static void Deserialize(Stream stream, string key)
        {
            LicensesFileReader reader = new LicensesFileReader(stream);
            if (reader != null && reader.IsValid)
            {
                Hashtable h = reader.GetHashtable();
                foreach (string k in h.Keys)
                {
                    // Every pair in the file is merged, overwriting existing names, so keys for
                    // other types are cached too and later lookups for them hit the cache check at
                    // the top of GetSavedLicenseKey.
                    _savedLicenseKeys[k] = h[k];
                }
            }
        }

        private static Stream OpenRead(Uri resourceUri)
        {
            WebClient webClient = new WebClient();
            // The request carries the current user's default credentials; OpenRead handles both
            // file and http URIs.
            webClient.Credentials = CredentialCache.DefaultCredentials;
            return webClient.OpenRead(resourceUri.ToString());
        }

        // helper to read the raw data from a .licenses stream
        private class LicensesFileReader
        {
            /// <summary>
            /// Parallel arrays: the control name at index i pairs with the license key at index i
            /// in GetHashtable.
            /// </summary>
            private string[] _controlNames;
            private string[] _licenseKeys;
            private string _assemblyName;
            private byte[] _buffer;
            private int _bufferLength;
            private int _position;
            private bool _isValid = true;
            /// <summary>
            /// Maps record ids to strings and arrays already read, so that later reference records
            /// can be resolved.
            /// </summary>
            private Dictionary<int, object> _loadedObjects = new Dictionary<int, object>();

            public LicensesFileReader(Stream stream)
            {
                int originalLength = (int)stream.Length;
                _buffer = new byte[originalLength];
                // The whole stream is read in a single Read call; the count actually read becomes
                // the end marker checked after parsing.
                _bufferLength = stream.Read(_buffer, 0, _buffer.Length);
                Debug.Assert(_bufferLength == originalLength);

                // Parse errors surface as exceptions thrown from this constructor, which
                // GetSavedLicenseKey catches and logs.
                ParseLicenses();
                // The raw bytes are released after parsing; only the parsed arrays are kept.
                _buffer = null;
            }
            public bool IsValid
            {
                get { return _isValid; }
            }
            public Hashtable GetHashtable()
            {
                Hashtable h = null;
                if (_isValid)
                {
                    h = new Hashtable();
                    for (int i = 0; i < _controlNames.Length; i++)
                    {
                        h.Add(_controlNames[i], _licenseKeys[i]);
                    }
                }
                return h;
            }
            private void Expect(string hexdump)
            {
                // Spaces are only for layout; each pair of hex digits is compared with the buffer
                // at the current position and "??" skips a byte. Mismatches are reported only
                // through Debug.Assert, so the position still advances by the byte count, e.g. "00
                // 0a ??" advances 3.
                string hex = hexdump.Replace(" ", string.Empty);
                Debug.Assert((hex.Length & 1) == 0);

                for (int i = 0; i < hex.Length / 2; i++)
                {
                    string s = hex.Substring(i * 2, 2);
                    if (s != "??")
                    {
                        byte b1 = byte.Parse(s, System.Globalization.NumberStyles.HexNumber);
                        byte b2 = _buffer[_position + i];

                        Debug.Assert(b1 == b2, hex.Substring(0, i * 2 + 2) + " vs " + b2);
                    }
                }

                _position += hex.Length / 2;
            }
            private int ReadVariableLengthInteger()
            {
                // Each byte carries 7 value bits and a set high bit means another byte follows, up
                // to three bytes; e.g. 0x85 0x01 gives 5 | (1 << 7) = 133.
                int length = ReadByte();

                // For > 127, it is encoded with more bytes, 7 bits each.
                if (length > 127)
                {
                    int length2 = ReadByte();

                    length = (length & 0x7F) | ((length2 & 0x7F) << 7);

                    if (length2 > 127)
                    {
                        int length3 = ReadByte();
                        length |= length3 << 14;
                    }
                }

                return length;
            }
            private byte ReadByte()
            {
                byte b = _buffer[_position];
                _position++;
                return b;
            }
            private int ReadInt()
            {
                Debug.Assert(_buffer.Length >= _position + 4);

                // Little-endian: bytes 01 00 00 00 give 1.
                int value = _buffer[_position] | (_buffer[_position + 1] << 8) | (_buffer[_position + 2] << 16) | (_buffer[_position + 3] << 24);

                _position += 4;

                return value;
            }
            private void RegisterLoadedObject(int objectid, object obj)
            {
                Debug.Assert(!_loadedObjects.ContainsKey(objectid));
                _loadedObjects[objectid] = obj;
            }

            private object GetObjectReference(int objectid)
            {
                object obj = _loadedObjects[objectid];
                Debug.Assert(obj != null);
                return obj;
            }

            private string ReadString()
            {
                int typecode = ReadByte();
                int objectid = ReadInt();

                // Each string record is a type byte plus a 4-byte id; type 9 returns the string
                // already registered under that id.
                if (typecode == 9) // Reference to a string read earlier
                {
                    string str = (string)GetObjectReference(objectid);
                    return str;
                }
                else if (typecode == 6) // First occurence of a given string
                {
                    // The length counts UTF-8 bytes, not characters, and the position skips
                    // exactly that many bytes.
                    int stringlen = ReadVariableLengthInteger();
                    char[] chars = Encoding.UTF8.GetChars(_buffer, _position, stringlen);

                    string str = new string(chars);
                    _position += stringlen;

                    // Registered so that a later type-9 record with this id can return the same
                    // string.
                    RegisterLoadedObject(objectid, str);
                    return str;
                }
                else
                {
                    // Any other type byte aborts the whole parse.
                    throw new Exception("invalid file");
                }
            }

            private string[] ReadStringArray()
            {
                // An array record is a fixed marker byte, an id and an element count, followed by
                // that many string records.
                Expect("10");
                int objectid = ReadInt();
                int arrayLength = ReadInt();

                List<string> strings = new List<string>();
                for (int i = 0; i < arrayLength; i++)
                {
                    string str = ReadString();
                    strings.Add(str);
                }

                string[] result = strings.ToArray();

                RegisterLoadedObject(objectid, result);
                return result;
            }
            private void ParseLicenses()
            {
                // The buffer is divided into three sections: the header, the control & key section and the footer.
                // The control names and the license keys are stored as two string arrays in the middle section.

                // -----[ File header ]-----

                // Magic file header, followed by the reference name (typically the assembly name).
                Expect("00010000 00ffffff ff010000 00000000");
                Expect("00100100 00000200 0000             ");

                // The reference name is read as a string record between the fixed header bytes, so
                // its id is registered like any other string.
                _assemblyName = ReadString();

                Expect("           090300 00000403 0000001c");
                Expect("53797374 656d2e43 6f6c6c65 6374696f");
                Expect("6e732e48 61736874 61626c65 07000000");
                Expect("0a4c6f61 64466163 746f7207 56657273");
                Expect("696f6e08 436f6d70 61726572 10486173");
                Expect("68436f64 6550726f 76696465 72084861");
                Expect("73685369 7a65044b 65797306 56616c75");
                Expect("65730000 03030005 050b081c 53797374");
                Expect("656d2e43 6f6c6c65 6374696f 6e732e49");
                Expect("436f6d70 61726572 24537973 74656d2e");
                Expect("436f6c6c 65637469 6f6e732e 49486173");
                Expect("68436f64 6550726f 76696465 7208ec51");
                // "??" marks bytes that may differ between files and are not checked.
                Expect("383f??00 00000a0a ??000000 09040000");
                Expect("00090500 0000");

                // -----[ Control & key section ]-----

                _controlNames = ReadStringArray();
                _licenseKeys = ReadStringArray();
                Expect("0b");
                // Any bytes left after the final marker mean the layout did not match, so the
                // parse fails with an exception.
                if (_position != _bufferLength)
                {
                    Debug.Assert(_position == _bufferLength);
                    throw new Exception("LicenseFileReader5");
                }
            }
        }
    }
}
