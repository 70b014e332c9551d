/*
 * Decides whether a licensed component may be created. At design time it reads an activation
 * record from the registry, checks it through the native sac.dll exports, and keeps a days-left
 * counter in both the registry and a per-user file. At run time it looks for a license string
 * embedded in the application's license file or in an assembly's .licenses resource. GetLicense
 * picks the path from the usage mode and may fall back from run time to design time inside a
 * designer host. It saves a license key into the context at design time, and either throws
 * LicenseException or shows a dialog through abstract members a subclass supplies. Run-time
 * lookups share two static Hashtables keyed by a four-digit hex package code plus a Base64 type
 * name, where a null value records a miss.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DataDynamics.QuaveRen.GrapeCity.Licenses;
using Microsoft.Win32;
using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
    /// <summary>
    /// The default implementation of PowerTools license provider.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal abstract class PowerToolsLicenseProvider : LicenseProvider
    {
        #region Constants

        /// <summary>
        /// Each edition pairs a numeric package code, passed to the native checks and formatted as
        /// four hex digits in license keys, with an identifier string. GetEdition maps the stored
        /// code back to an edition by these values.
        /// </summary>
        protected const ushort StandardPackageCode = 7261;
        protected const string StandardId = @"6EDA0095-1226-404C-A634-B3FA3311B959";

        protected const ushort ProfessionalPackageCode = 7342;
        protected const string ProfessionalId = @"8290348B-8A91-4C24-B44E-9E9B3847D1FE";

        protected const ushort DesignerRuntimePackageCode = 6036;
        protected const string DesignerRuntimeId = @"26A4D2EE-B7F1-499D-B43E-0E6C6465108A";

        /// <summary>
        /// HKEY_CLASSES_ROOT subkey whose "SAPackage" value names the installed package code.
        /// GetEdition reads it.
        /// </summary>
        protected const string EditonKey = @"Licenses\3CA57536-94A6-46AB-BEA4-13B08B1567E8";

        /// <summary>
        /// Starting value of the design-time days-left counter in CheckDaysLeft. It is decremented
        /// once per new calendar day of use.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const int MAXDAYSDESIGNTIME = 10;
        /// <summary>
        /// Number of days a non-full-function license compiled into an assembly keeps working,
        /// counted from its saved date in LicenseData.DeserializeLicense.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const int MAXDAYSRUNTIME = 10;
        /// <summary>
        /// Window in days for the design-time counter. A gap of this many days or more since the
        /// last recorded use, or since activation on first use, counts as expired.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const int MAXINTERVAL = 14;
        /// <summary>
        /// Text returned by ShowDialogDummy.ToString, so the dialog marker object has a fixed,
        /// recognizable string form.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal const string SHOWDIALOGDUMMYID = "{1435D8A0-3DBD-4c26-9381-2A17A599159B}";

        /// <summary>
        /// Width of the package code in a wrapped license string. It matches the "{0:X4}" format,
        /// for example 7261 formats as "1C5D".
        /// </summary>
        private const int PackageCodeCharacterCount = 4;
        /// <summary>
        /// Tags that delimit an embedded license string: prefix, four hex digits of package code,
        /// Base64 type name, Base64 LicenseData, then suffix. The Base64 alphabet has no ']' or
        /// '}', so the first suffix after the prefix always ends the payload.
        /// </summary>
        private const string GcSuffixLicenseTag = "GCLP]}";
        private const string GcPrefixLicenseTag = "{[GCLP";

        #endregion

        #region License interop

        /// <summary>
        /// P/Invoke bindings to the native sac.dll exports used for activation, license checks, MD5
        /// hashing, symmetric encryption and term duration queries. All strings are marshalled as
        /// ANSI.
        /// </summary>
        private static class sac
        {
            /// <summary>
            /// Results of the native calls. ERROR_START sets the top bit, so callers test
            /// LICENSE_INVALID as a bit mask, while LICENSE_FULLFUNCTION and LICENSE_EXPIRED are
            /// separate flag bits that can be combined with a valid result.
            /// </summary>
            internal enum ReturnCode: uint
            {
                ERROR_PARAMETER = ERROR_START + 1,
                ERROR_MEMORY_NOTENOUGH,
                ERROR_INTERNET_CONNECTION,
                ERROR_INTERNET_OPEN,
                ERROR_INTERNET_OFFLINE,
                ERROR_INTERNET_OPENURL,
                ERROR_INTERNET_READFILE,
                ERROR_SERVER_APPLICATION = ERROR_START + 10,
                ERROR_SERVER_APPLICATION_CMD,
                ERROR_SERVER_UNEXPECTED = ERROR_START + 0x8000000,
                ERROR_SERVER_INVALID_VPID,
                ERROR_SERVER_INVALID_PRODUCTKEY,
                ERROR_SERVER_NOMATCHED_VPID,
                ERROR_SERVER_INVALID_AUTHNUM,
                ERROR_SERVER_ERROR_GETLICINFO,
                ERROR_SERVER_ERROR_GETLICKEY,
                ERROR_SERVER_SPACTIVATE_PARAM = ERROR_START + 0x8800002,
                ERROR_SERVER_SPACTIVATE_DENY,
                ERROR_SERVER_SPACTIVATE_LICUSED,
                ERROR_SERVER_SPDEACTIVATE_PARAM = ERROR_START + 0x8800002,
                ERROR_SERVER_SPDEACTIVATE_DENY,
                ERROR_SERVER_SPDEACTIVATE_MID,
                OK_ACTIVATED_OR_DEACTIVATED = 1,
                OK_ALREADY_ACTIVATED_OR_DEACTIVATED = 2,
                LICENSE_INVALID = ERROR_START,
                LICENSE_FULLFUNCTION = 32768,
                LICENSE_EXPIRED = 16384,
                ERROR_START = 0x80000000
            }

            internal enum ConnectionFlag: uint
            {
                CONNECTION_DEFAULT = 0,
                CONNECTION_INTERACTION = 1,
                CONNECTION_AUTOHANGUP = 2,
                CONNECTION_MANUALLY = 4,
            }

            const short m_nLenProductKey = 24;
            const short m_nLenAuthenticationNumber = 24;
            const short m_nLenLicenseKey = 28;
            const short m_nLenDeactivationRequestKey = 44;

            // Activate
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            static extern uint Activate(ushort wVendorCode,
                ushort wPackageCode,
                string strProductKey,
                string strAuthenticationNumber,
                uint dwSize,
                StringBuilder strLicenseKey,
                string strURLPath,
                uint dwConnectionFlag,
                string strConnectionParam,
                string strPackagePassword);

            // Deactivate
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            static extern uint Deactivate(ushort wVendorCode,
                ushort wPackageCode,
                string strProductKey,
                string strAuthenticationNumber,
                string strDeactivationKey,
                string strURLPath,
                uint dwConnectionFlag,
                string strConnectionParam);

            // CheckLicense
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            static extern uint CheckLicense(short wVendorCode,
                short wPackageCode,
                string strProductKey,
                string strAuthenticationNumber,
                string strLicenseKey,
                ushort[] pwCookies);

            /// <summary>
            /// Exposes the native CheckLicense with unsigned codes and a typed result. The casts to
            /// short keep the same 16 bits, so a code such as 7342 reaches the native side
            /// unchanged.
            /// </summary>
            public static ReturnCode CheckLicense(ushort wVendorCode, ushort wPackageCode, string strProductKey, string strAuthenticationNumber, string strLicenseKey, ushort[] pwCookies)
            {
                return (ReturnCode)CheckLicense((short)wVendorCode, (short)wPackageCode, strProductKey, strAuthenticationNumber, strLicenseKey, pwCookies);
            }

            // GetAuthenticationNumber
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            static extern bool GetAuthenticationNumber(uint dwSize, StringBuilder strAuthenticationNumber);

            // GetDeactivationRequestKey
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            static extern bool GetDeactivationRequestKey(ushort wVendorCode,
                ushort wPackageCode,
                string strProductKey,
                uint dwSize,
                StringBuilder strDeactivationRequestKey,
                string strPackagePassword);

            // MD5Hash
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            public static extern bool MD5Hash(byte[] lpbyte, uint dwSize, byte[] lpHash);

            // Data Crypt
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            public static extern uint Encrypt(byte[] lpbyte, string strKey, ref uint pdwSize, uint dwLen);
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            public static extern uint Decrypt(byte[] lpbyte, string strKey, ref uint pdwSize);

            // GetDuration
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            internal static extern int GetDuration(StringBuilder strDurationMode, StringBuilder strDuration, StringBuilder strCreationDate, StringBuilder strFinalDate, short wVenderCode, short wPackageCode, string strProductKey, string strAuthenticationNumber, string strLicenseKey);
        }

        #endregion

        #region Nested type: LicenseData

        /// <summary>
        /// Carries one license either as a live PowerToolsLicense, when saving at design time, or
        /// as the Base64 string read back from embedded license data at run time. Each instance is
        /// built for one direction only: GetData needs the license constructor and GetLicense needs
        /// the string constructor.
        /// </summary>
        internal class LicenseData
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            readonly PowerToolsLicense _license;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            readonly string _data;

            /// <summary>
            /// Used when saving: GetData serializes this license into the embedded string.
            /// </summary>
            public LicenseData(PowerToolsLicense license)
            {
                _license = license;
            }

            /// <summary>
            /// Used when loading: the string is decoded lazily by GetLicense on each call.
            /// </summary>
            public LicenseData(string encryptedData)
            {
                _data = encryptedData;
            }

            /// <summary>
            /// Produces the Base64 payload that GetLicenseData wraps between the GC tags.
            /// </summary>
            public string GetData()
            {
                var bytes = SerializeLicense(_license);
                return Convert.ToBase64String(bytes);
            }

            /// <summary>
            /// Returns null for an empty payload or any decoding or read failure, so corrupt
            /// embedded data counts as no license rather than an error.
            /// </summary>
            public PowerToolsLicense GetLicense()
            {
                if (string.IsNullOrEmpty(_data))
                    return null;

                try
                {
                    var licenseData = Convert.FromBase64String(_data);

                    return DeserializeLicense(licenseData);
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// Field order here must match DeserializeLicense exactly: key string, six booleans,
            /// the compiled date as Ticks, then computer name. BinaryWriter writes each string with
            /// a length prefix, so reordering or adding fields breaks every license already
            /// compiled into assemblies.
            /// </summary>
            static byte[] SerializeLicense(PowerToolsLicense license)
            {
                var stream = new MemoryStream();
                var writer = new BinaryWriter(stream, Encoding.UTF8);

                writer.Write(license.LicenseKey);

                writer.Write(license.Exist);
                writer.Write(license.Valid);
                writer.Write(license.FullFunction);
                writer.Write(license.Expired);
                writer.Write(license.HasRunTimeLicense);
                writer.Write(license.HasValidStandardLicense);
                writer.Write(license.CompiledDate.Ticks);
                writer.Write(license.ComputerName);
                writer.Flush();
                writer.Close();

                return stream.ToArray();
            }

            /// <summary>
            /// Rebuilds a run-time license and recomputes its remaining days from the date saved at
            /// compile time, so an evaluation license embedded in an application ages even though
            /// the stored flags never change.
            /// </summary>
            static PowerToolsLicense DeserializeLicense(byte[] licenseData)
            {
                var stream = new MemoryStream(licenseData);
                var reader = new BinaryReader(stream, Encoding.UTF8);

                var licenseKey = reader.ReadString();
                var exist = reader.ReadBoolean();
                var valid = reader.ReadBoolean();
                var fullFunction = reader.ReadBoolean();
                var expired = reader.ReadBoolean();
                var hasRunTimeLicense = reader.ReadBoolean();
                var hasValidStandardLicense = reader.ReadBoolean();
                var ticks = reader.ReadInt64();
                var computerName = reader.ReadString();
                reader.Close();

                // Only the date part is kept, so the day count below compares whole calendar days.
                var cachedTime = new DateTime(ticks).Date;

                // validate day left
                var daysRest = 0;
                // Full-function or already expired licenses keep daysRest at 0 and their stored
                // flags. Only a valid evaluation license is aged.
                if (exist && valid && !fullFunction && !expired)
                {
                    var now = DateTime.Today;
                    if (now >= cachedTime)
                    {
                        // Example: saved three days ago gives 10 - 3 = 7 days left. Saved ten or
                        // more days ago gives 0 or less, which is clamped to 0 and marked expired.
                        daysRest = MAXDAYSRUNTIME - (now - cachedTime).Days;

                        if (daysRest <= 0)
                        {
                            daysRest = 0;
                            expired = true;
                        }
                    }
                    else
                    {
                        // A saved date later than today counts as expired, so winding the clock
                        // back cannot extend an embedded evaluation license.
                        daysRest = 0;
                        expired = true;
                    }
                }

                return new PowerToolsLicense(LicenseUsageMode.Runtime, licenseKey, exist, valid, fullFunction, expired, daysRest, hasRunTimeLicense,
                                             hasValidStandardLicense, new DateTime(ticks).Date, computerName);
            }
        }

        #endregion

        #region Nested type: ShowDialogDummy

        /// <summary>
        /// Constructing this object is what shows the license dialog. Its reference is kept in the
        /// static _showDialogDummy so later calls can tell the dialog has already appeared in this
        /// AppDomain.
        /// </summary>
        class ShowDialogDummy
        {
            public ShowDialogDummy(LicenseUsageMode actualUsageMode, PowerToolsLicenseProvider provider, Type componentType, ProductInfo product, PowerToolsLicense license, System.Reflection.Assembly licenseLocation, object instance)
            {
                // Design-time usage and the app-tools hosts get the design-time dialog with
                // product information. Every other case gets the run-time dialog with the assembly
                // the license came from.
                if (actualUsageMode == LicenseUsageMode.Designtime
                    || IsAppToolsLicensingMode)
                {
                    provider.ShowDesignTimeLicenseDialog(actualUsageMode, componentType, product, license, instance);
                }
                else
                {
                    provider.ShowRunTimeLicenseDialog(actualUsageMode, componentType, license, licenseLocation, instance);
                }
            }

            /// <summary>
            /// Returns the fixed marker ID rather than a type name.
            /// </summary>
            public override string ToString()
            {
                return SHOWDIALOGDUMMYID;
            }
        }

        #endregion

        #region Nested type: LicenseStreamBinder

        /// <summary>
        /// Restricts what BinaryFormatter may create while reading a .licenses resource to a fixed
        /// list of mscorlib types, enough for an object[] of a name string and a Hashtable of
        /// strings with its comparers.
        /// </summary>
        sealed class LicenseStreamBinder : SerializationBinder
        {
            static readonly string[] AllowedTypeNames =
            {
                "System.Object[]",
                "System.String",
                "System.Collections.Hashtable",
                "System.Collections.CaseInsensitiveComparer",
                "System.Collections.CaseInsensitiveHashCodeProvider",
                "System.OrdinalComparer",
                "System.CultureAwareComparer",
                "System.Globalization.CompareInfo"
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Both the assembly name prefix and the exact type name must match. Anything else
                // throws SerializationException, which RetriveLicenseData catches before falling
                // back to scanning the raw text.
                if (assemblyName != null && assemblyName.StartsWith("mscorlib", StringComparison.OrdinalIgnoreCase)
                    && Array.IndexOf(AllowedTypeNames, typeName) >= 0)
                {
                    return typeof(object).Assembly.GetType(typeName, true);
                }

                throw new SerializationException("Unexpected type in license data: " + typeName);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set once the first license dialog is created and never cleared, so for the life of the
        /// AppDomain AllowShowDialog lets further dialogs through only in the run-time
        /// end-application case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ShowDialogDummy _showDialogDummy;
        /// <summary>
        /// Cache for the AppDomain license file, keyed by the package-code-plus-Base64 type name. A
        /// key mapped to null records that no license was found, so the file is not read again for
        /// that key.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Hashtable _licenseDataCacheForAppDomain;
        /// <summary>
        /// Two-level cache: Assembly to a Hashtable that maps the component key to LicenseData, or
        /// to null for a recorded miss. Both tables are created lazily with Interlocked or a lock.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Hashtable _licenseDataCacheForAssemblies;
        /// <summary>
        /// Shared design-time context created on first use by CreateInstanceWithDesigntime.
        /// </summary>
        private static DesigntimeLicenseContext _designtimeContext;

        #endregion

        #region Constructors

        protected PowerToolsLicenseProvider()
        {
        }

        #endregion

        #region EndApplication message

        /// <summary>
        /// Default message for EndApplication. Subclasses may override it, and an empty result
        /// makes EndApplication throw a LicenseException without a custom message.
        /// </summary>
        internal virtual string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
        {
            return LicenseResource.GetEndApplicationMessage(license, componentType);
        }

        #endregion

        #region Design time license

        /// <summary>
        /// Product whose GUID, vendor code and package code drive the registry paths, native checks
        /// and embedded license keys.
        /// </summary>
        internal abstract ProductInfo DefaultProductInfo { get; }

        /// <summary>
        /// Default design-time check ignores the component type and always uses DefaultProductInfo.
        /// The return value is an ErrorLicense code, where 0 means success even if the license is
        /// invalid or expired.
        /// </summary>
        internal virtual int GetDesignTimeLicense(LicenseContext context, Type componentType, out ProductInfo product, out PowerToolsLicense license)
        {
            product = DefaultProductInfo;
            return GetDesignTimeLicenseFromRegistry(context, product, out license);
        }

        /// <summary>
        /// Supplied by the subclass and called from ShowDialogDummy.
        /// </summary>
        internal abstract void ShowDesignTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, object instance);

        #region Package Code configurations

        /// <summary>
        /// Reads activation data from the registry and returns an ErrorLicense code. Setup
        /// information under HKLM Uninstall must exist and pass its checksum. The activation record
        /// under HKCR Licenses\{guid} is optional, but when present it must pass its checksum and
        /// its date must not be before the install date. The decrypted keys then go to the native
        /// CheckLicense, and for evaluation keys the days-left or term window is checked and
        /// updated. Any early return leaves license null.
        /// </summary>
        internal int GetDesignTimeLicenseFromRegistry(LicenseContext context, ProductInfo product, out PowerToolsLicense license)
        {
            // Fails with SecurityException unless every caller has full trust. GetLicense catches
            // this on its run-time-to-design-time fallback path.
            new PermissionSet(PermissionState.Unrestricted).Demand();

            license = null;
            var exist = false;
            var valid = false;
            var fullFunction = false;
            var expired = false;

            var daysLeft = 0;

            // read license

            var productKey = string.Empty;
            var authenticationNumber = string.Empty;
            var licenseKey = string.Empty;

            // Activation data lives in HKEY_CLASSES_ROOT under the product GUID, while setup data
            // is read from the machine's Uninstall key for the same braced GUID.
            var subKey = @"Licenses\" + product.Guid;
            object objLicense = null;
            object objLicenseDate = null;
            object objLicenseCheckSum = null;

            // reads system information (setup info)
            var subKey2 = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{" + product.Guid + "}";
            object objInstalledDate = null;
            object objInstallationCheckSum = null;
            // A missing Uninstall entry means the product was not installed, which is reported
            // before any activation data is looked at.
            using (var regkey2 = Registry.LocalMachine.OpenSubKey(subKey2))
            {
                if (regkey2 == null)
                    return (int)ErrorLicense.NOT_INSTALLED;

                objInstalledDate = regkey2.GetValue("date");
                objInstallationCheckSum = regkey2.GetValue("checksum");

                // A missing date fails this check, but a missing checksum is accepted, as
                // described in CheckUninstallationInfoIntegrity.
                if (!CheckUninstallationInfoIntegrity(objInstalledDate, objInstallationCheckSum))
                    return (int)ErrorLicense.INSTALLTIME_MODIFIED;
            }

            // reads current installation information (activation info)
            using (var regkey = Registry.ClassesRoot.OpenSubKey(subKey))
            {
                if (regkey != null)
                {
                    objLicense = regkey.GetValue("license");
                    objLicenseDate = regkey.GetValue("date");
                    objLicenseCheckSum = regkey.GetValue("checksum");
                }

                // With no "license" value the product counts as not activated. That is not an
                // error: exist stays false and the method still returns 0 with an unlicensed
                // result.
                exist = objLicense != null;
                if (exist)
                {
                    if (!CheckInstallationInfoIntegrity(objLicense, objLicenseDate, objLicenseCheckSum))
                        return (int)ErrorLicense.REGISTRY_MODIFIED;
                }
            }

            var instTime = default(DateTime);
            if (objInstalledDate != null)
            {
                // Both dates are stored as eight-character MM/dd/yy strings, which is also the
                // length the integrity checks require. Parsing uses the invariant culture so it
                // does not depend on the user's locale.
                instTime = DateTime.ParseExact(objInstalledDate.ToString(), "MM/dd/yy", CultureInfo.InvariantCulture);
            }

            var cacheTime = default(DateTime);
            if (objLicenseDate != null)
            {
                cacheTime = DateTime.ParseExact(objLicenseDate.ToString(), "MM/dd/yy", CultureInfo.InvariantCulture);
            }

            // Activation recorded before installation means the two records do not belong
            // together, for example an older activation left over after reinstalling.
            if (objInstalledDate != null && objLicenseDate != null && instTime > cacheTime)
            {
                return (int)ErrorLicense.INVALID_CACHE_DATA;
            }

            if (exist)
            {
                // Splits the stored blob into product key, authentication number and license key.
                // Each part decrypts to an empty string on failure, which the native check then
                // rejects.
                DecryptRegistryLicense((byte[])objLicense, out productKey, out authenticationNumber, out licenseKey);

                // check current license key
                var result = sac.CheckLicense(product.VendorCode, product.PackageCode, productKey, authenticationNumber, licenseKey, null);

                // Valid when the LICENSE_INVALID bit (ERROR_START) is clear. Full function is a
                // separate flag bit, so a valid evaluation license has the first test true and the
                // second false.
                valid = (result & sac.ReturnCode.LICENSE_INVALID) == 0;
                fullFunction = (result & sac.ReturnCode.LICENSE_FULLFUNCTION) != 0;
            }

            // Only a valid evaluation license needs date tracking. Full-function and invalid
            // licenses skip straight to building the result.
            if (exist && valid && !fullFunction)
            {
                // not term license, try to read "Global Days Left" as we did before
                if (!IsTermSerialKey(productKey))
                {
                    // select days 
                    if (!CheckDaysLeft(product.Guid, productKey, cacheTime, out daysLeft))
                        return (int)ErrorLicense.END_DATA_MODIFIED;

                    // Zero days left already counts as expired, so the tenth and last counted day
                    // fails.
                    expired = daysLeft <= 0;
                }
                else
                {
                    // term license, try to compare "Creation Date", "Valid Interval", "Last Used Date" and "current date"
                    var prodKey = productKey;
                    var authNumber = authenticationNumber;
                    var licKey = licenseKey;
                    var durationModeTemp = new StringBuilder(32);
                    var durationTemp = new StringBuilder(32);
                    var creationDateTemp = new StringBuilder(32);
                    var finalDateTemp = new StringBuilder(32);

                    // Asks the native library for the term's mode, duration in days, creation date
                    // and final date. Each buffer holds 32 characters, and a negative result is
                    // treated as tampered data.
                    var sacReturn = sac.GetDuration(durationModeTemp, durationTemp, creationDateTemp, finalDateTemp, (short) product.VendorCode, (short) product.PackageCode, prodKey, authNumber, licKey);
                    // The creation date falls back to default(DateTime) when the native call
                    // returns it empty. In that case the term window starts at year one and
                    // CheckTermLicenseDaysLeft measures from there.
                    if (sacReturn >= 0)
                    {
                        DateTime creationDateOfTerm = default(DateTime);
                        if (creationDateTemp.Length > 0)
                            creationDateOfTerm = DateTime.Parse(creationDateTemp.ToString(), CultureInfo.InvariantCulture);

                        var daysLeftOfTermLicense = 0;
                        if (!CheckTermLicenseDaysLeft(product.Guid, productKey, creationDateOfTerm, int.Parse(durationTemp.ToString()), out daysLeftOfTermLicense))
                            return (int)ErrorLicense.END_DATA_MODIFIED;

                        // Unlike the counter path, zero days left is still allowed here; only a
                        // negative count expires. A term key inside its window is upgraded to full
                        // function.
                        expired = daysLeftOfTermLicense < 0;
                        if (!expired)
                        {
                            fullFunction = true;
                        }
                    }
                    else
                    {
                        return (int)ErrorLicense.END_DATA_MODIFIED;
                    }
                }
            }

            var edition = GetEdition();
            // The edition is read from HKCR at this point, and the result records whether it is
            // Standard. For a full-function license an empty string is passed where the machine
            // name goes otherwise.
            license = new PowerToolsLicense(LicenseUsageMode.Designtime, productKey, exist, valid, fullFunction, expired, daysLeft, DateTime.Today, fullFunction ? string.Empty : LicenseResource.GetMachineName(), edition == QuaveRenEdition.Standard);

            return 0;
        }

        #endregion

        #region Installation checks

        /// <summary>
        /// Checks the PowerTools license information in registry has been tempered or pirated.
        /// </summary>
        static bool CheckInstallationInfoIntegrity(object objLicense, object objDate, object objCheckSum)
        {
            // Rebuilds the checksum input as the license bytes, then the eight date characters,
            // then the constant string, and requires its MD5 to equal the stored 16 bytes. Because
            // GetUpperBound returns length minus one, the buffer is sized 1 + that bound + 8 + the
            // constant's length, which is exactly the three parts laid end to end.
            const string magicString = "hfashfah2611asff6f465va";

            if (objLicense == null || objDate == null || objCheckSum == null)
                return false;

            var licenseDate = objDate.ToString();
            if (licenseDate.Length != 8)
                return false;

            // GetUpperBound of 15 means exactly 16 bytes, the size of an MD5 digest.
            var checkSum = (byte[])objCheckSum;
            if (checkSum.GetUpperBound(0) != 15)
                return false;

            var license = (byte[])objLicense;
            var nLenKey = (uint)license.GetUpperBound(0);

            var dwLenlpData = (uint)(1 + nLenKey + 8 + magicString.Length);
            var lpData = new byte[dwLenlpData];

            var i = 0;
            for (i = 0; i <= nLenKey; i++) lpData[i] = license[i];

            var j = 0;
            for (j = 0; j < 8; j++) lpData[i + j] = (byte)licenseDate[j];

            var k = 0;
            for (k = 0; k < magicString.Length; k++)
                lpData[i + j + k] = (byte)magicString[k];

            var lpHash = new byte[16];

            // A failed native hash is treated the same as a mismatch.
            if (!sac.MD5Hash(lpData, dwLenlpData, lpHash))
                return false;

            for (i = 0; i < 16; i++)
            {
                if (lpHash[i] != checkSum[i]) return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the PowerTools setup information in registry has been tempered or pirated.
        /// </summary>
        static bool CheckUninstallationInfoIntegrity(object objDate, object objCheckSum)
        {
            // Same scheme as CheckInstallationInfoIntegrity, but the hash input is only the eight
            // date characters followed by the constant string.
            const string magicString = "hfashfah2611asff6f465va";

            // ObjDate and ObjCheckSum is retrieved from registry
            if (objDate == null)
                return false;

            // A missing checksum is accepted, so setup records that carry only a date still pass.
            if (objCheckSum == null)
            {
                // don't check if objCheckSum was null
                return true;
            }

            var installDate = objDate.ToString();
            if (installDate.Length != 8)
                return false;

            var checkSum = (byte[])objCheckSum;
            if (checkSum.GetUpperBound(0) != 15)
                return false;

            // The buffer holds the eight date bytes followed by the constant. Each character is
            // narrowed to one byte, which is exact for the ASCII digits and slashes of MM/dd/yy.
            var dwLenlpData = (uint)(8 + magicString.Length);
            var lpData = new byte[dwLenlpData];

            var i = 0;
            for (i = 0; i < 8; i++)
                lpData[i] = (byte)installDate[i];

            var j = 0;
            for (j = 0; j < magicString.Length; j++)
                lpData[i + j] = (byte)magicString[j];

            var lpHash = new byte[16];

            if (!sac.MD5Hash(lpData, dwLenlpData, lpHash))
                return false;

            for (i = 0; i < 16; i++)
            {
                if (lpHash[i] != checkSum[i]) return false;
            }

            return true;
        }

        #endregion

        #region decrypt registry license

        /// <summary>
        /// The blob begins with three length bytes for product key, authentication number and
        /// license key. The encrypted fields follow from offset 6, each directly after the previous
        /// one. Example: lengths 24, 24 and 28 put the fields at 6–29, 30–53 and 54–81.
        /// </summary>
        static void DecryptRegistryLicense(byte[] lpbyte, out string productKey, out string authenticationNumber, out string licenseKey)
        {
            const uint m_dwStart = 6;

            var dwLength = (uint)lpbyte[0];
            productKey = DecryptRegistryLicense(lpbyte, dwLength, m_dwStart);

            dwLength = (uint)lpbyte[1];
            authenticationNumber = DecryptRegistryLicense(lpbyte, dwLength, m_dwStart + (uint)lpbyte[0]);

            dwLength = (uint)lpbyte[2];
            licenseKey = DecryptRegistryLicense(lpbyte, dwLength, m_dwStart + (uint)lpbyte[0] + (uint)lpbyte[1]);
        }

        /// <summary>
        /// Copies one encrypted field into a 1024-byte scratch buffer and decrypts it in place. On
        /// success the native call replaces dwLength with the plain length, and each byte becomes
        /// one char. Any nonzero result gives an empty string.
        /// </summary>
        static string DecryptRegistryLicense(byte[] lpbyte, uint dwLength, uint dwStart)
        {
            const string m_strMagicString = "hfashfah2611asff6f465va";

            char[] ch;
            var tempKey = new byte[1024];
            Array.Copy(lpbyte, dwStart, tempKey, 0, dwLength);
            if (sac.Decrypt(tempKey, m_strMagicString, ref dwLength) == 0)
            {
                ch = new char[dwLength];
                for (var i = 0; i < dwLength; i++) ch[i] = (char)tempKey[i];
                return new string(ch);
            }

            return string.Empty;
        }

        #endregion

        #region encrypt/decrypt day-left

        /// <summary>
        /// Keeps the design-time evaluation counter in two places, the "Data" value under
        /// HKCU\Identities\{guid}\{productKey} and Data.dat in the matching LocalApplicationData
        /// folder, and trusts whichever holds fewer days. It returns false only when a stored copy
        /// fails to decrypt, which the caller reports as tampering. An expired window is reported
        /// as daysLeft -1 with a true result. The counter drops by one per new calendar day and is
        /// then written back to both places.
        /// </summary>
        static bool CheckDaysLeft(string guid, string productKey, DateTime authenticationDate, out int daysLeft)
        {
            // The same relative path is used for the registry subkey and, under
            // LocalApplicationData, for the folder holding Data.dat. Deleting only one copy
            // therefore still leaves the other to be read.
            var subKey = string.Join("\\", new[] {"Identities", guid, productKey});
            var folder = string.Join("\\", new[] {Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), subKey});
            var file = string.Join("\\", new[] {folder, "Data.dat"});

            var regkey = Registry.CurrentUser.OpenSubKey(subKey, true);
            var exist = File.Exists(file);

            FileStream fs = null;

            // Treated as a first run only when both copies are missing.
            var bNew = regkey == null && !exist;

            daysLeft = MAXDAYSDESIGNTIME;

            // check client clock
            var nowTime = DateTime.Today;
            var lastTime = nowTime;

            // check date from regkey and file
            if (!bNew)
            {
                // No new list, check date

                // read from regkey
                if (regkey != null)
                {
                    var objLRK = regkey.GetValue("Data") as byte[];

                    try
                    {
                        if (objLRK != null)
                        {
                            int theDaysLeft;
                            DateTime theLastUsed;
                            if (DecryptDaysLeft(objLRK, guid, out theDaysLeft, out theLastUsed))
                            {
                                // Starting from MAXDAYSDESIGNTIME, a stored copy replaces the
                                // current values only if it has the same or fewer days, so the
                                // registry and file copies can only lower the count, together with
                                // that copy's last-used date.
                                if (theDaysLeft <= daysLeft)
                                {
                                    daysLeft = theDaysLeft;
                                    lastTime = theLastUsed;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }

                    }
                    finally
                    {
                        regkey.Flush();
                        regkey.Close();
                    }
                }

                // read from file
                if (exist)
                {
                    // The file is read in a single Read call sized to its length. A copy that does
                    // not decrypt returns false after the finally block closes the stream.
                    fs = File.OpenRead(file);
                    var objLPF = new Byte[fs.Length];
                    fs.Read(objLPF, 0, objLPF.Length);

                    try
                    {
                        int theDaysLeft;
                        DateTime theLastUsed;
                        if (DecryptDaysLeft(objLPF, guid, out theDaysLeft, out theLastUsed))
                        {
                            if (theDaysLeft <= daysLeft)
                            {
                                daysLeft = theDaysLeft;
                                lastTime = theLastUsed;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        fs.Flush();
                        fs.Close();
                    }
                }

                // A clock set earlier than the last recorded use, or a gap of MAXINTERVAL (14)
                // days or more, ends the evaluation at once. Example: last used 15 days ago gives
                // daysLeft -1.
                if (nowTime < lastTime || // ensure nowTime not before lastTime
                    nowTime >= lastTime + new TimeSpan(MAXINTERVAL, 0, 0, 0))
                {
                    daysLeft = -1;
                    return true;
                }

                // Decrements once per distinct day, so several runs on the same day cost one day.
                // Example: 7 stored with last use yesterday becomes 6 today.
                if (lastTime != nowTime)
                {
                    daysLeft--;
                }
            }
            else
            {
                // create new list, nothing to do
                if (nowTime < authenticationDate ||
                    nowTime >= authenticationDate + new TimeSpan(MAXINTERVAL, 0, 0, 0))
                {
                    daysLeft = -1;
                    return true;
                }
            }

            // update encrypted days-left
            if (daysLeft >= 0)
            {
                // The counter is rewritten to both places only on first run or on a new day, and
                // it records today as the last use.
                if (bNew || lastTime != nowTime)
                {
                    var byteDayLeft = EncryptDaysLeft(daysLeft, nowTime, guid);
                    // CreateSubKey opens the key or creates it, so a copy deleted by hand is
                    // restored on the next new day.
                    using (regkey = Registry.CurrentUser.CreateSubKey(subKey))
                    {
                        regkey.SetValue("Data", byteDayLeft, RegistryValueKind.Binary);
                    }

                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    // save to file
                    using (var stream = File.Create(file))
                    {
                        stream.Write(byteDayLeft, 0, byteDayLeft.Length);
                        stream.Flush();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Term variant of CheckDaysLeft. Stored copies serve only to detect a clock set back
        /// before the last recorded use. Days left is then recomputed as (creation date + duration)
        /// − today, so zero on the final day is still valid and expiry is signalled by -1.
        /// </summary>
        static bool CheckTermLicenseDaysLeft(string guid, string productKey, DateTime authenticationDate, int duration, out int daysLeft)
        {
            var subKey = string.Join("\\", new[] { "Identities", guid, productKey });
            var folder = string.Join("\\", new[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), subKey });
            var file = string.Join("\\", new[] { folder, "Data.dat" });

            var regkey = Registry.CurrentUser.OpenSubKey(subKey, true);
            var exist = File.Exists(file);

            FileStream fs = null;

            var bNew = regkey == null && !exist;

            // The count starts at the full duration, so a stored copy is adopted only when it
            // holds the same or fewer days.
            daysLeft = duration;

            // check client clock
            var nowTime = DateTime.Today;
            var lastTime = nowTime;

            // Derives the encryption password from the GUID: it is uppercased and then its third
            // hyphen-separated group is lowercased. The result differs from the plain GUID used by
            // CheckDaysLeft, so the two kinds of record for a product key cannot be read with each
            // other's password.
            string hashPassword = guid.ToUpper();
            string[] t = hashPassword.Split('-');
            t[2] = t[2].ToLower();
            string hashPwd = string.Join("-", t);

            // check date from regkey and file
            if (!bNew)
            {
                // No new list, check date

                // read from regkey
                if (regkey != null)
                {
                    var objLRK = regkey.GetValue("Data") as byte[];

                    try
                    {
                        if (objLRK != null)
                        {
                            int theDaysLeft;
                            DateTime theLastUsed;
                            if (DecryptDaysLeft(objLRK, hashPwd, out theDaysLeft, out theLastUsed))
                            {
                                if (theDaysLeft <= daysLeft)
                                {
                                    daysLeft = theDaysLeft;
                                    lastTime = theLastUsed;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }

                    }
                    finally
                    {
                        regkey.Flush();
                        regkey.Close();
                    }
                }

                // read from file
                if (exist)
                {
                    fs = File.OpenRead(file);
                    var objLPF = new Byte[fs.Length];
                    fs.Read(objLPF, 0, objLPF.Length);

                    try
                    {
                        int theDaysLeft;
                        DateTime theLastUsed;
                        if (DecryptDaysLeft(objLPF, hashPwd, out theDaysLeft, out theLastUsed))
                        {
                            if (theDaysLeft <= daysLeft)
                            {
                                daysLeft = theDaysLeft;
                                lastTime = theLastUsed;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        fs.Flush();
                        fs.Close();
                    }
                }

                // Only clock rollback is checked against the stored copies. Unlike CheckDaysLeft
                // there is no inactivity window.
                if (nowTime < lastTime) // ensure nowTime not before lastTime
                {
                    daysLeft = -1;
                    return true;
                }
            }
            // Applies on first run too. Today must fall between the creation date and creation
            // date plus duration, both ends included.
            if (nowTime < authenticationDate ||
                nowTime > authenticationDate + new TimeSpan(duration, 0, 0, 0)) // validate nowTime out of valid duration
            {
                daysLeft = -1;
                return true;
            }
            // Example: created 30 days ago with a duration of 365 gives 335. On the final day the
            // difference is 0.
            daysLeft = ((authenticationDate + new TimeSpan(duration, 0, 0, 0)) - nowTime).Days;

            // update encrypted days-left
            if (daysLeft >= 0)
            {
                if (bNew || lastTime != nowTime)
                {
                    var byteDayLeft = EncryptDaysLeft(daysLeft, nowTime, hashPwd);
                    using (regkey = Registry.CurrentUser.CreateSubKey(subKey))
                    {
                        regkey.SetValue("Data", byteDayLeft, RegistryValueKind.Binary);
                    }

                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    // save to file
                    using (var stream = File.Create(file))
                    {
                        stream.Write(byteDayLeft, 0, byteDayLeft.Length);
                        stream.Flush();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Serializes days left (4 bytes) and the last-used date as Ticks (8 bytes), 12 bytes in
        /// all. It encrypts them in a buffer twice that size so the native call has room to grow
        /// the data, then trims the output to the length the call reports back.
        /// </summary>
        static byte[] EncryptDaysLeft(int daysLeft, DateTime lastUsed, string password)
        {
            var userStream = new MemoryStream();
            var writer = new BinaryWriter(userStream);

            writer.Write(daysLeft);
            writer.Write(lastUsed.Date.Ticks);
            writer.Flush();
            writer.Close();

            var user = userStream.ToArray();
            var nLenKey = (uint)user.Length;
            var user2 = new byte[user.Length * 2];

            Array.Copy(user, user2, user.Length);
            // On entry nLenKey is the plain length. On return it is the encrypted length, which
            // the Array.Copy below relies on.
            sac.Encrypt(user2, password, ref nLenKey, (uint)nLenKey * 2);

            var output = new byte[nLenKey];
            Array.Copy(user2, output, nLenKey);

            return output;
        }

        /// <summary>
        /// Decrypts in place, overwriting the caller's buffer, and reads the Int32 and Int64 that
        /// EncryptDaysLeft wrote. The native result code is ignored; bad data is rejected by the
        /// range test or by the exception from a short read, and either way the method returns
        /// false with daysLeft -1.
        /// </summary>
        static bool DecryptDaysLeft(byte[] encryptedData, string password, out int daysLeft, out DateTime lastUsed)
        {
            daysLeft = -1;
            lastUsed = default(DateTime);
            try
            {
                var nLenKey = (uint)encryptedData.Length;
                sac.Decrypt(encryptedData, password, ref nLenKey);

                var userKey = new byte[nLenKey];
                Array.Copy(encryptedData, userKey, nLenKey);

                var u1 = -1;
                var u2 = 0L;
                var userKeyStream = new MemoryStream(userKey);
                using (var reader = new BinaryReader(userKeyStream))
                {
                    u1 = reader.ReadInt32();
                    u2 = reader.ReadInt64();
                }
                // -1 is accepted because the callers store it to mean expired. A negative tick
                // count would not make a valid DateTime.
                if (u1 >= -1 && u2 >= 0)
                {
                    daysLeft = u1;
                    lastUsed = new DateTime(u2).Date;
                    return true;
                }
            }
            catch
            {
                // ignore
            }

            return false;
        }

        #endregion

        #endregion

        #region Runtime License

        /// <summary>
        /// Supplied by the subclass and called from ShowDialogDummy for run-time dialogs.
        /// </summary>
        internal abstract void ShowRunTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance);

        /// <summary>
        /// Searches in order: the AppDomain license file, then the entry assembly, then every other
        /// loaded non-dynamic assembly. When a usable entry assembly exists its result is returned
        /// even if it is null, so other assemblies are searched only when there is no entry
        /// assembly or it is skipped. The result code is always 0, and "no license" is reported as
        /// a null license.
        /// </summary>
        internal virtual int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
        {
            license = null;
            licenseLocation = null;

            var product = DefaultProductInfo;
            // Builds the lookup key the same way GetLicenseData did at design time. Example:
            // package code 7261 gives "1C5D" followed by the Base64 of the version-free
            // assembly-qualified name.
            var licensedComponentType = GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName);

            // look for the license file of the application domain
            license = GetRunTimeLicenseFromAppDomain(product, licensedComponentType);
            if (license != null)
            {
                return 0;
            }

            // look for the licenses embedded in the entry assembly
            var entryAssembly = Assembly.GetEntryAssembly();
            // Dynamic assemblies have no manifest resources to read. An entry assembly whose name
            // starts with "UserControlTestContainer" is also skipped, so the search falls through
            // to the other loaded assemblies.
            if (entryAssembly != null
                && !(entryAssembly is AssemblyBuilder)
                && !entryAssembly.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
            {
                license = GetRunTimeLicenseFromAssembly(entryAssembly, product, licensedComponentType);
                licenseLocation = entryAssembly;
                return 0;
            }

            // look for the licenses embedded in any loaded assembly
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // AssemblyBuilder instances are skipped because they have no manifest resources to
                // read.
                if (assembly is AssemblyBuilder)
                    continue;

                var assemblyLicense = GetRunTimeLicenseFromAssembly(assembly, product, licensedComponentType);
                if (assemblyLicense != null)
                {
                    license = assemblyLicense;
                    licenseLocation = assembly;
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Reads from the static cache first and loads the license file only on a cache miss. A
        /// cached null entry ends the lookup without reading the file again.
        /// </summary>
        internal PowerToolsLicense GetRunTimeLicenseFromAppDomain(ProductInfo product, string licensedComponentType)
        {
            LicenseData licenseData;
            var useCache = TryGetLicenseFromAppDomainCache(licensedComponentType, out licenseData);
            if (!useCache)
            {
                licenseData = RetrieveLicenseFromAppDomainCache(product, licensedComponentType);
            }

            return licenseData == null ? null : licenseData.GetLicense();
        }

        private bool TryGetLicenseFromAppDomainCache(string licensedComponentType, out LicenseData licenseData)
        {
            licenseData = null;
            if (_licenseDataCacheForAppDomain == null)
                return false;

            // ContainsKey distinguishes a recorded miss (key present, value null) from a key never
            // looked up, which is why true can come back with null licenseData.
            if (_licenseDataCacheForAppDomain.ContainsKey(licensedComponentType))
            {
                licenseData = _licenseDataCacheForAppDomain[licensedComponentType] as LicenseData;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the AppDomain's LicenseFile against ApplicationBase and opens it through
        /// WebClient with the default credentials, so both local paths and URLs work. It loads
        /// every entry into the AppDomain cache, or records a miss when there is no file. A
        /// SecurityException from the permission demands gives null and leaves the cache untouched,
        /// so the lookup is retried on the next call.
        /// </summary>
        private LicenseData RetrieveLicenseFromAppDomainCache(ProductInfo product, string licensedComponentType)
        {
            LicenseData licenseData = null;
            try
            {
                new FileIOPermission(PermissionState.Unrestricted).Demand();
                new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERNAME").Demand();

                // QuaveRen.licenses
                Uri licenseUri = null;
                // LicenseFile and ApplicationBase come from the AppDomain setup. When either is
                // null no stream is opened and the component key is recorded as a miss.
                var licenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
                var appBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                if (licenseFile != null && appBase != null)
                {
                    licenseUri = new Uri(new Uri(appBase), licenseFile);
                }
                Stream stream = null;
                if (licenseUri != null)
                {
                    using (var client = new WebClient())
                    {
                        client.Credentials = CredentialCache.DefaultCredentials;

                        stream = client.OpenRead(licenseUri.ToString());
                    }
                }

                // Lazily creates the shared table. CompareExchange keeps the first instance if two
                // threads race, so no thread's entries are lost.
                if (_licenseDataCacheForAppDomain == null)
                {
                    Interlocked.CompareExchange(ref _licenseDataCacheForAppDomain, new Hashtable(), null);
                }

                if (stream != null)
                {
                    // The last URI segment without its final extension is the name the serialized
                    // data must carry. Example: "App.exe.licenses" gives "App.exe".
                    var uriParts = licenseUri.Segments;
                    var fileName = uriParts[uriParts.Length - 1];
                    var assemblyName = fileName.Substring(0, fileName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase));
                    licenseData = LoadLicenseData(stream, assemblyName, product, licensedComponentType,
                                                         _licenseDataCacheForAppDomain);

                    stream.Close();
                }
                else
                {
                    // Writes go under SyncRoot because other threads may read or fill the same
                    // table at the same time.
                    lock (_licenseDataCacheForAppDomain.SyncRoot)
                    {
                        _licenseDataCacheForAppDomain[licensedComponentType] = null;
                    }
                }

            }
            catch (SecurityException)
            {
                // ignore;
            }

            return licenseData;
        }

        #region Assembly level

        /// <summary>
        /// Same cache-then-load pattern as the AppDomain lookup, but the cache is per assembly and
        /// the data comes from the assembly's .licenses manifest resource.
        /// </summary>
        internal PowerToolsLicense GetRunTimeLicenseFromAssembly(Assembly assembly, ProductInfo product, string licensedComponentType)
        {
            LicenseData licenseData;
            var useCache = TryGetLicenseFromAssemblyCache(assembly, licensedComponentType, out licenseData);
            if (!useCache)
            {
                licenseData = RetrieveLicenseFromAssemblyCache(assembly, product, licensedComponentType);
            }

            return licenseData == null ? null : licenseData.GetLicense();
        }

        /// <summary>
        /// Returns true for either a cached license or a recorded miss. Only an assembly or key
        /// never looked up returns false.
        /// </summary>
        private bool TryGetLicenseFromAssemblyCache(Assembly assembly, string licensedComponentType, out LicenseData licenseData)
        {
            licenseData = null;

            if (_licenseDataCacheForAssemblies == null)
                return false;

            var cacheForAssembly = _licenseDataCacheForAssemblies[assembly] as Hashtable;
            if (cacheForAssembly == null)
                return false;

            if (cacheForAssembly.ContainsKey(licensedComponentType))
            {
                licenseData = cacheForAssembly[licensedComponentType] as LicenseData;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the assembly's .licenses resource by trying, in order, its code-base file name,
        /// then its simple name with ".exe" and with ".dll". Example: a file named App.exe tries
        /// "App.exe.licenses" first. The name that matched becomes the fileName the serialized data
        /// is compared with. A non-security failure while reading the code base skips every lookup
        /// and records a miss.
        /// </summary>
        private LicenseData RetrieveLicenseFromAssemblyCache(Assembly assembly, ProductInfo product, string licensedComponentType)
        {
            LicenseData licenseData = null;
            string satelliteName = null;
            Stream stream = null;
            bool exceptionOccurs = false;

            // Verify Assembly File Name
            try
            {
                new FileIOPermission(PermissionState.Unrestricted).Demand();

                // The escaped code base is turned back into a local path so that its file name,
                // not the full URI, names the resource.
                var escapedUri = assembly.EscapedCodeBase;
                satelliteName = new Uri(escapedUri).LocalPath;

                satelliteName = new FileInfo(satelliteName).Name;
            }
            catch (SecurityException)
            {
                // missing permissions, look up by assembly name only
            }
            catch
            {
                // Any other failure, such as a code base that is not a file URI, blocks the
                // resource lookups below. The key is then cached as a miss.
                exceptionOccurs = true;
            }

            // Look for licenses using GetManifestResourceStream
            if (!exceptionOccurs)
            {
                if (satelliteName != null)
                {
                    stream = ManifestResourceStreamLookup(assembly, $"{satelliteName}.licenses");
                }

                var assemblyName = LicenseResource.GetAssemblyName(assembly);

                // Falls back to the names built from the assembly name, since a resource can be
                // named after either the application or the library.
                if (stream == null)
                {
                    satelliteName = $"{assemblyName}.exe";
                    stream = ManifestResourceStreamLookup(assembly, $"{satelliteName}.licenses");
                }

                if (stream == null)
                {
                    satelliteName = $"{assemblyName}.dll";
                    stream = ManifestResourceStreamLookup(assembly, $"{satelliteName}.licenses");
                }
            }

            // Lazily creates the outer table. CompareExchange keeps the first instance if two
            // threads race, the same way as for the AppDomain cache.
            if (_licenseDataCacheForAssemblies == null)
            {
                Interlocked.CompareExchange(ref _licenseDataCacheForAssemblies, new Hashtable(), null);
            }

            var cacheForAssembly = _licenseDataCacheForAssemblies[assembly] as Hashtable;
            // Double-checked creation of the per-assembly table: a cheap read first, then a second
            // read under the lock so only one inner table is ever stored for an assembly.
            if (cacheForAssembly == null)
            {
                lock (_licenseDataCacheForAssemblies.SyncRoot)
                {
                    cacheForAssembly = _licenseDataCacheForAssemblies[assembly] as Hashtable;
                    if (cacheForAssembly == null)
                    {
                        cacheForAssembly = new Hashtable();
                        _licenseDataCacheForAssemblies[assembly] = cacheForAssembly;
                    }
                }
            }

            // Load license to cache
            if (stream != null)
            {
                licenseData = LoadLicenseData(stream, satelliteName, product, licensedComponentType, cacheForAssembly);
            }
            else
            {
                // With no resource found, a null entry is recorded so this assembly is not
                // searched again for this component.
                lock (cacheForAssembly.SyncRoot)
                {
                    cacheForAssembly[licensedComponentType] = null;
                }
            }

            return licenseData;
        }

        /// <summary>
        /// Tries the exact resource name first, then a case-insensitive invariant match over all
        /// resource names. If nothing matches, the second lookup uses the original name again and
        /// returns null.
        /// </summary>
        static Stream ManifestResourceStreamLookup(Assembly satellite, string name)
        {
            var s = satellite.GetManifestResourceStream(name);
            if (s != null)
                return s;

            // Do case insenstive lookup
            var comparer = CultureInfo.InvariantCulture.CompareInfo;

            foreach (var existingName in satellite.GetManifestResourceNames())
            {
                if (comparer.Compare(existingName, name, CompareOptions.IgnoreCase) == 0)
                {
                    // Found case insensitive match; try with this
                    name = existingName;
                    break;
                }
            }

            return satellite.GetManifestResourceStream(name);
        }
        #endregion

        #region Package Code configurations

        /// <summary>
        /// Formats the package code as four uppercase hex digits, for example 7342 as "1CAE". A
        /// null product gives "0000".
        /// </summary>
        static string GetRuntimePackagecodeString(ProductInfo product)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X4}", new object[] { product == null ? (ushort)0 : product.PackageCode });
        }

        /// <summary>
        /// Reads the four hex digits that follow the prefix tag in a wrapped license string.
        /// Strings of ten characters or fewer cannot hold a prefix, a code and any payload, so they
        /// give an empty string.
        /// </summary>
        static string GetRuntimePackagecodeString(string licenseRawString)
        {
            if (licenseRawString.Length > GcPrefixLicenseTag.Length + PackageCodeCharacterCount)
            {
                return licenseRawString.Substring(GcPrefixLicenseTag.Length, PackageCodeCharacterCount);
            }
            return string.Empty;
        }

        #endregion

        #region Save license data

        /// <summary>
        /// Hands the wrapped license string to the LicenseContext so it is saved as the component's
        /// license key, which the run-time lookups later find in the .licenses data.
        /// </summary>
        internal virtual void SaveLicenseData(LicenseContext context, ProductInfo product, Type componentType, LicenseData licenseData)
        {
            context.SetSavedLicenseKey(componentType, GetLicenseData(product, componentType, licenseData));
        }

        /// <summary>
        /// The Base64 type name inside the string is also the key the run-time lookup rebuilds from
        /// the component type, so it must use the same RemoveVersionInformation form here and
        /// there.
        /// </summary>
        internal static string GetLicenseData(ProductInfo product, Type componentType, LicenseData licenseData)
        {
            return GcPrefixLicenseTag + // as license tag
                   GetRuntimePackagecodeString(product) + // as package code
                   RemoveVersionInformation(componentType.AssemblyQualifiedName) + // faked product name info, it's for backward compatible
                   licenseData.GetData() + // orginal license
                   GcSuffixLicenseTag;
        }

        static string RemoveVersionInformation(string assemblyQualifiedName)
        {
            var versionPattern = @"(\.v\d*)?\,Version=\d*(\.\d*){1,3}";
            var regex = new Regex(versionPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            // Spaces are removed before the pattern runs because the pattern expects ",Version="
            // with no space after the comma.
            var actualName = regex.Replace(assemblyQualifiedName.Replace(" ", string.Empty), string.Empty);
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(actualName));
        }

        #endregion

        #region Load license data

        /// <summary>
        /// Reads a .licenses stream whose root must be an object[] holding a name string and a
        /// Hashtable. The Hashtable is returned only when the name equals fileName, ignoring case;
        /// any other shape returns null. Binder or format errors propagate to RetriveLicenseData.
        /// </summary>
        internal virtual Hashtable DeserializeLicenseStream(Stream stream, string fileName, string licensedComponentType)
        {
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The binder limits the types the formatter may create to the short mscorlib list in
            // LicenseStreamBinder.
            formatter.Binder = new LicenseStreamBinder();
            // While deserializing, the only permission in effect is SerializationFormatter. The
            // finally block reverts this even when deserializing throws.
            new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
            try
            {
                var retrievedObject = formatter.Deserialize(stream);
                Hashtable licenseData = null;
                // The name in the first slot must match the resource or file name, so license data
                // meant for another application or assembly is ignored.
                if (retrievedObject is object[])
                {
                    var dataArr = (object[])retrievedObject;
                    if (dataArr[0] is string && StringComparer.InvariantCultureIgnoreCase.Compare((string)dataArr[0], fileName) == 0)
                    {
                        licenseData = dataArr[1] as Hashtable;
                    }
                }
                return licenseData;
            }
            finally
            {
                CodeAccessPermission.RevertPermitOnly();
            }
        }

        /// <summary>
        /// Cuts out the payload between the prefix-plus-key start tag and the next suffix tag. If
        /// the start tag is missing, or no suffix follows it, the string is left unchanged.
        /// Example: "{[GCLP1C5D&lt;name&gt;&lt;data&gt;GCLP]}" with key "1C5D&lt;name&gt;" becomes
        /// "&lt;data&gt;".
        /// </summary>
        static void UnwrapGcLicenseString(string licensedComponentType, ref string rawLicenseString)
        {
            var startTag = GcPrefixLicenseTag + licensedComponentType;
            var index = rawLicenseString.IndexOf(startTag, StringComparison.Ordinal);
            if (index >= 0)
            {
                var stopIndex = rawLicenseString.IndexOf(GcSuffixLicenseTag, index, StringComparison.Ordinal);
                if (stopIndex >= index)
                {
                    index = index + startTag.Length;
                    rawLicenseString = rawLicenseString.Substring(index, stopIndex - index);
                }
            }
        }

        /// <summary>
        /// Turns the deserialized table into one keyed the way the run-time lookups key it. A
        /// wrapped value gets the key package code + Base64 of its version-free original key, and
        /// is unwrapped to its payload. If deserializing fails, the raw bytes are scanned as ASCII
        /// text for a wrapped string instead.
        /// </summary>
        private Hashtable RetriveLicenseData(Stream stream, string fileName, ProductInfo product, string licensedComponentType)
        {
            // The starting position is recorded so the text fallback can rewind after the
            // formatter has consumed part of the stream.
            var streamPos = stream.Position;
            try
            {
                var licenseData = DeserializeLicenseStream(stream, fileName, licensedComponentType);

                if (licenseData != null && licenseData.Count > 0)
                {
                    // verify license data
                    var verifiedLicenseData = new Hashtable();
                    foreach (string key in licenseData.Keys)
                    {
                        var keyword = key;
                        var value = (string)licenseData[key];
                        // Only values that start with the prefix tag are re-keyed and unwrapped.
                        // Other values keep their original key and text.
                        if (value != null && value.StartsWith(GcPrefixLicenseTag, StringComparison.Ordinal))
                        {
                            keyword = GetRuntimePackagecodeString(value) + RemoveVersionInformation(keyword);
                            UnwrapGcLicenseString(keyword, ref value);
                        }

                        // Empty values are dropped so they are never cached as licenses.
                        if (!string.IsNullOrEmpty(value))
                        {
                            verifiedLicenseData[keyword] = value;
                        }
                    }
                    licenseData = verifiedLicenseData;
                }

                return licenseData;
            }
            catch
            {
                // fall back to scanning the raw license text
                stream.Seek(streamPos, SeekOrigin.Begin);
                // The whole stream, from its start, is read as ASCII. Non-ASCII bytes become '?',
                // which does not affect the ASCII tags and Base64.
                var content = new byte[stream.Length];
                stream.Read(content, 0, (int)stream.Length);
                var text = Encoding.ASCII.GetString(content);
                // The uppercase form of the file name must appear somewhere in the raw text before
                // the text is used at all; otherwise the result is null and no license is found.
                if (text.IndexOf(fileName.ToUpperInvariant(), StringComparison.Ordinal) >= 0)
                {
                    var ht = new Hashtable();
                    // If the tag for this component is missing, the whole text stays in place.
                    // LicenseData.GetLicense then returns null when that text does not decode as a
                    // payload.
                    UnwrapGcLicenseString(licensedComponentType, ref text);
                    if (!string.IsNullOrEmpty(text))
                    {
                        ht[licensedComponentType] = text;
                    }
                    return ht;
                }
                return null;
            }
        }

        /// <summary>
        /// Caches every entry read from the stream, not just the one asked for, so other components
        /// licensed in the same file are found without reading it again. It returns the entry that
        /// LicensedComponentTypeEquals matches, and records a null miss for the requested key when
        /// none does.
        /// </summary>
        internal virtual LicenseData LoadLicenseData(Stream stream, string fileName, ProductInfo product, string licensedComponentType, IDictionary licenseDataCache)
        {
            var hashTable = RetriveLicenseData(stream, fileName, product, licensedComponentType);

            LicenseData matchedLicenseData = null;

            // Cache the resources.  Note that we cache all of them,
            // because we don't know which one we'll need right now.
            if (hashTable != null)
            {
                foreach (DictionaryEntry entry in hashTable)
                {
                    var keyword = (string)entry.Key;

                    if (keyword != null)
                    {
                        var licenseData = new LicenseData((string)entry.Value);
                        lock (licenseDataCache.SyncRoot)
                        {
                            // When several entries match, each is cached under its own key and the
                            // last match seen is the one returned.
                            licenseDataCache[keyword] = licenseData;
                        }

                        if (LicensedComponentTypeEquals(keyword, licensedComponentType, product))
                        {
                            matchedLicenseData = licenseData;
                        }
                    }
                }
            }

            // If we couldn't find the type, there is no license for this component.
            if (matchedLicenseData == null)
            {
                // Stores the miss under the exact requested key so TryGet... reports it on later
                // calls without reloading.
                lock (licenseDataCache.SyncRoot)
                {
                    licenseDataCache[licensedComponentType] = null;
                }
            }
            return matchedLicenseData;
        }

        /// <summary>
        /// Two keys match when both start with this product's package code and their Base64 name
        /// parts decode to the same text, ignoring case. Keys for another package code never match,
        /// even for the same type name.
        /// </summary>
        static bool LicensedComponentTypeEquals(string licensedComponentType1, string licensedComponentType2, ProductInfo product)
        {
            var packageCode = GetRuntimePackagecodeString(product);
            // A wrong prefix is rejected before any decoding, which also keeps licenses for other
            // editions stored in the same file from matching.
            if (!licensedComponentType1.StartsWith(packageCode) || !licensedComponentType2.StartsWith(packageCode))
            {
                return false;
            }

            try
            {
                // A malformed Base64 part throws FormatException, which is caught below and counts
                // as no match rather than an error.
                var nameBase64String1 = licensedComponentType1.Substring(packageCode.Length);
                var licensedComponentTypeName1 = Encoding.ASCII.GetString(Convert.FromBase64String(nameBase64String1));
                var nameBase64String2 = licensedComponentType2.Substring(packageCode.Length);
                var licensedComponentTypeName2 = Encoding.ASCII.GetString(Convert.FromBase64String(nameBase64String2));
                return string.Equals(licensedComponentTypeName1, licensedComponentTypeName2, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (DecoderFallbackException)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region GetLicense

        /// <summary>
        /// Get a license of given type under given usage case.
        /// </summary>
        /// <param name="context">The <see cref="T:System.ComponentModel.LicenseContext"/> indicating where and how the instance is to be used; otherwise, null.</param>
        /// <param name="type">The <see cref="T:System.Type"/> of the object for which to get a license.</param>
        /// <param name="instance">An instance of the object for which <paramref name="type"/> is requesting a license. This object may be null if you are using the <see cref="F:System.ComponentModel.LicenseUsageMode.Designtime"/> value for <paramref name="context"/>.UsageMode.</param>
        /// <param name="allowExceptions">true if a <see cref="T:System.ComponentModel.LicenseException"/> should be thrown when <paramref name="type"/> does not have a valid license; otherwise, false.</param>
        /// <returns>
        /// A valid <see cref="T:System.ComponentModel.License"/> for the type.
        /// </returns>
        /// <exception cref="T:System.ComponentModel.LicenseException">
        /// The object is only used in runtime mode, does not have a valid runtime license,
        /// and <paramref name="allowExceptions"/> is true.
        /// -or-
        /// The object is used in design time mode and does not have a valid design time license.
        /// </exception>
        public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // errorCode stays 0 unless a check returns an ErrorLicense code. actualUsageMode may
            // differ from context.UsageMode, and it selects the dialog and the end-of-application
            // rules below.
            ProductInfo product = null;
            PowerToolsLicense license = null;
            Assembly licenseLocation = null;
            int errorCode = 0; // success

            var actualUsageMode = context.UsageMode;

            try
            {
                // In the app-tools hosts the registry check is run, but the outcome is handled as
                // run-time usage.
                if (IsAppToolsLicensingMode)
                {
                    errorCode = GetDesignTimeLicense(context, type, out product, out license);
                    actualUsageMode = LicenseUsageMode.Runtime;
                }
                else if (context.UsageMode == LicenseUsageMode.Designtime)
                {
                    // verify in design time
                    errorCode = GetDesignTimeLicense(context, type, out product, out license);
                }
                else
                {
                    // runtime verification, try design-time-in-runtime when not full function
                    errorCode = GetRunTimeLicense(context, type, out license, out licenseLocation);

                    // An embedded license that is missing or not full function gets a second
                    // chance. When the code is running inside a designer host with full trust, the
                    // design-time registry check replaces the run-time result and mode.
                    if (errorCode == (int)ErrorLicense.SUCCESS)
                    {
                        // valid for design time
                        if (license == null || !license.FullFunction)
                        {
                            try
                            {
                                // Throws unless every caller has full trust. The empty catch below
                                // then keeps the run-time result.
                                new PermissionSet(PermissionState.Unrestricted).Demand();

                                // check if running inside a designer
                                if (VerifyDesignTimeEnvironment())
                                {
                                    errorCode = GetDesignTimeLicense(context, type, out product, out license);

                                    actualUsageMode = LicenseUsageMode.Designtime;
                                }
                            }
                            catch
                            {
                                // Caller Demand for Unrestricted FileIOPermissions and others failed
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Without allowExceptions an exception is swallowed and processing goes on with
                // the values at that point. IO and access errors are rethrown as new, message-free
                // exceptions of the same type.
                if (allowExceptions)
                {
                    if (e is IOException)
                    {
                        throw new IOException();
                    }

                    if (e is UnauthorizedAccessException)
                    {
                        throw new UnauthorizedAccessException();
                    }

                    throw e;
                }
            }

            // A missing license is replaced by a placeholder for the actual mode, so the dialog
            // and end-application checks below always get an object to inspect.
            if (license == null)
            {
                license = new PowerToolsLicense(actualUsageMode);
            }

            // Dialogs appear only when the caller allows exceptions, the AllowShowDialog and
            // ShouldShowDialog rules pass, and a ShowDialogDummy is then constructed to show them.
            Action showDialog = () =>
            {
                if (allowExceptions)
                {
                    if (AllowShowDialog(actualUsageMode, license, instance)
                        && ShouldShowDialog(actualUsageMode, license))
                    {
                        CreateShowDialogDummy(actualUsageMode, type, product, license, licenseLocation, instance);
                    }
                }
            };

            // A failed check may show the dialog, then disposes the placeholder license. It throws
            // through OnError when exceptions are allowed and returns null otherwise.
            if (errorCode != (int)ErrorLicense.SUCCESS)
            {
                // 抛出异常
                showDialog();
                license.Dispose();

                if (allowExceptions)
                {
                    OnError(actualUsageMode, errorCode, type);
                }
                return null;
            }

            // At design time the license is saved into the context so the component's license key
            // carries the current state and date. The test uses the context's mode, not
            // actualUsageMode.
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                if (allowExceptions)
                {
                    // for auto-license test term license
                    if (IsTermSerialKey(license.LicenseKey) && license.Expired)
                    {
                        // An expired term key is saved as an empty, unlicensed license, so a built
                        // application gets no run-time license from it.
                        var forceToUnlicense = new PowerToolsLicense(LicenseUsageMode.Designtime, "", false, false, false, false, 0, DateTime.Today, LicenseResource.GetMachineName(), false);
                        SaveLicenseData(context, product, type, new LicenseData(forceToUnlicense));
                    }
                    else
                    {
                        SaveLicenseData(context, product, type, new LicenseData(license));
                    }
                }
            }

            // The dialog comes before the end-application check so the user sees it before the
            // LicenseException is thrown.
            showDialog();
            if (allowExceptions)
            {
                if (ShouldEndApplication(actualUsageMode, license))
                {
                    EndApplication(actualUsageMode, type, license);
                }
            }

            return license;
        }

        /// <summary>
        /// The run-time end-application case bypasses the once-per-AppDomain limit, so a missing or
        /// expired license shows the dialog each time. Every other case shows it only while no
        /// dialog marker exists.
        /// </summary>
        internal virtual bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
        {
            return
                // Run-time context always show message except already show.
                // If end application is ture, always show, to solve time-over problem.
                (actualUsageMode == LicenseUsageMode.Runtime && ShouldEndApplication(actualUsageMode, license)) ||
                // Show Dialog Dummy must be created once.
                !IsShowDialogDummyCreated();
        }

        /// <summary>
        /// Full-function licenses never show the dialog. One more case is suppressed: a valid,
        /// unexpired run-time license compiled today whose saved computer name differs, ignoring
        /// case, from this machine's name. Every other case shows the dialog.
        /// </summary>
        internal virtual bool ShouldShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license)
        {
            // license is full function
            if (license.Exist && license.Valid && license.FullFunction)
                return false;

            if (actualUsageMode == LicenseUsageMode.Runtime && license.Exist && license.Valid && !license.Expired)
            {
                // designer-runtime license today has been used
                if (license.CompiledDate == DateTime.Today)
                {
                    var machineName = LicenseResource.GetMachineName();
                    // An empty local machine name does not suppress the dialog.
                    if (!string.IsNullOrEmpty(machineName) &&
                        StringComparer.OrdinalIgnoreCase.Compare(machineName, license.ComputerName) != 0)
                    {
                        return false;
                    }
                }
            }

            // show dialog to user
            return true;
        }

        /// <summary>
        /// Storing the dummy in the static field is what marks the dialog as shown for the whole
        /// AppDomain.
        /// </summary>
        internal virtual object CreateShowDialogDummy(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, Assembly licenseLocation, object instance)
        {
            _showDialogDummy = new ShowDialogDummy(actualUsageMode, this, componentType, product, license, licenseLocation, instance);
            return _showDialogDummy;
        }

        /// <summary>
        /// Reads the static marker set by CreateShowDialogDummy. It is never reset, so once true it
        /// stays true for the AppDomain.
        /// </summary>
        internal virtual bool IsShowDialogDummyCreated()
        {
            return _showDialogDummy != null;
        }

        /// <summary>
        /// Any license that is missing, invalid or expired ends the application. An evaluation
        /// license still inside its days does not.
        /// </summary>
        internal virtual bool ShouldEndApplication(LicenseUsageMode actualUsageMode, PowerToolsLicense license)
        {
            return !license.Exist || !license.Valid || license.Expired;
        }

        /// <summary>
        /// Always throws, so callers never resume after it. An empty message gives the plain
        /// LicenseException for the type.
        /// </summary>
        internal virtual void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license)
        {
            var message = GetEndApplicationMessage(license, componentType);

            if (string.IsNullOrEmpty(message))
            {
                throw new LicenseException(componentType);
            }
            throw new LicenseException(componentType, null, message);
        }

        /// <summary>
        /// Turns an ErrorLicense code into a LicenseException with the matching resource message.
        /// It always throws.
        /// </summary>
        internal virtual void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
        {
            var message = LicenseResource.GetErrorCodeMessage(errorCode);
            throw new LicenseException(type, null, message);
        }

        #region AboutBox

        [DoNotObfuscate]
        internal virtual void ShowAboutBox(Type componentType)
        {
        }

        #endregion

        /// <summary>
        /// Reports a designer host when the AppDomain manager's type name equals one of two fixed
        /// names, or, with no manager at all, when the entry assembly's simple name and public key
        /// token equal fixed values. Any other case is false.
        /// </summary>
        internal virtual bool VerifyDesignTimeEnvironment()
        {
            var appDomainManager = AppDomain.CurrentDomain.DomainManager;
            if (appDomainManager != null)
            {
                if (string.CompareOrdinal(appDomainManager.GetType().Name, "VsAppDomainManager") == 0 || string.CompareOrdinal(appDomainManager.GetType().Name, "ProcessAppDomainManager") == 0)
                {
                    return true;
                }
            }

            // This branch dereferences the entry assembly without a null check. GetLicense calls
            // it inside a catch-all, so a failure there leaves the run-time result in place.
            if (appDomainManager == null)
            {
                var stringComparer = StringComparer.InvariantCultureIgnoreCase;
                var entryAssembly = Assembly.GetEntryAssembly();
                var publicKeyToken = GetPublicKeyToken(entryAssembly);
                if (stringComparer.Equals("Blend", entryAssembly.GetName().Name)
                    && stringComparer.Equals("31bf3856ad364e35", publicKeyToken))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the text after '=' in the last comma-separated part of the full name. Example: a
        /// name ending ", PublicKeyToken=null" gives "null".
        /// </summary>
        protected static string GetPublicKeyToken(Assembly assembly)
        {
            // assembly.FullName gives "System.Windows.Forms, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"
            var fullName = assembly.FullName;
            var token = fullName.Split(',');
            if (token == null || token.Length == 0)
            {
                return string.Empty;
            }

            // Trim removes the space after the comma before the '=' is searched for. A last part
            // with no '=' is returned whole.
            var lastToken = token[token.Length - 1].Trim();
            var separatorIndex = lastToken.IndexOf('=');
            return separatorIndex >= 0 ? lastToken.Substring(separatorIndex + 1) : lastToken;
        }


        /// <summary>
        /// Starts the activation executable named by LicenseResource with "-j" and the product
        /// GUID. Any failure, such as a missing file, is silently ignored.
        /// </summary>
        internal static void RunActivateTool(ProductInfo product)
        {
            try
            {
                try
                {
                    Process.Start(LicenseResource.GetCoreLicenseExecutableName(), "-j " + product.Guid);
                }
                catch
                {
                    // ignore;
                }
            }
            catch
            {
                // if it's failed, simply ignore it
            }
        }

        /// <summary>
        /// Creates the instance through LicenseManager under one shared DesigntimeLicenseContext,
        /// so this provider runs its design-time path, registry check included, even in a running
        /// application.
        /// </summary>
        public static object CreateInstanceWithDesigntime(Type type)
        {
            if (_designtimeContext == null)
            {
                _designtimeContext = new DesigntimeLicenseContext();
            }

            return LicenseManager.CreateWithContext(type, _designtimeContext);
        }

        /// <summary>
        /// Same as the one-argument overload but passes constructor arguments through. It shares
        /// the same lazily created context.
        /// </summary>
        public static object CreateInstanceWithDesigntime(Type type, params object[] args)
        {
            if (_designtimeContext == null)
            {
                _designtimeContext = new DesigntimeLicenseContext();
            }

            return LicenseManager.CreateWithContext(type, _designtimeContext, args);
        }


        #endregion

        #region Utility Methods

        /// <summary>
        /// A term key is exactly 24 characters with '4' at index 20, the 21st character. Anything
        /// else, including null or empty, counts as an evaluation or permanent key.
        /// </summary>
        internal static bool IsTermSerialKey(string serialKey)
        {
            /** Default: Is not Term serial key */
            var result = false;

            if (string.IsNullOrEmpty(serialKey))
            {
                return result;
            }
            // key length must be 24
            if (serialKey.Length != 24)
            {
                return result;
            }
            // if 21th digit is 4 => Term, otherwise => Non-Term
            return serialKey[20] == '4';
        }

        /// <summary>
        /// True only when the entry assembly's full name, compared ignoring case, equals one of
        /// three fixed full names. Because each includes a version and public key token, any other
        /// build of those hosts gives false.
        /// </summary>
        internal static bool IsAppToolsLicensingMode
        {
            get
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null)
                {
                    var assemblyName = entryAssembly.GetName().FullName;
                    var stringComparer = StringComparer.InvariantCultureIgnoreCase;
                    return
                        stringComparer.Equals(assemblyName, "GrapeCity.QuaveRen.Viewer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff") ||
                        stringComparer.Equals(assemblyName, "GrapeCity.QuaveRen.Designer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff") ||
                        stringComparer.Equals(assemblyName, "GrapeCity.QuaveRen.WpfViewer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff");
                }
                return false;
            }
        }

#endregion == Utility Methods ==

        #region EditionDifference

        /// <summary>
        /// Reads the installed package code from the "SAPackage" value and maps it to an edition. A
        /// missing key or value counts as Standard. A value that does not parse leaves the code at
        /// 0 and gives None.
        /// </summary>
        internal static QuaveRenEdition GetEdition()
        {
            ushort packageCode = 0;
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(EditonKey))
            {
                object value = null;
                if (key != null)
                {
                    value = key.GetValue("SAPackage");
                }

                if (value != null)
                {
                    // A failed TryParse sets packageCode to 0, which matches no case in the switch
                    // below.
                    ushort.TryParse(value.ToString(), out packageCode);
                }
                else
                {
                    packageCode = StandardPackageCode;
                }
            }

            // Example: a stored "7342" gives Professional. The designer-runtime code 6036 has no
            // case here and gives None.
            switch (packageCode)
            {
                case StandardPackageCode:
                    return QuaveRenEdition.Standard;
                case ProfessionalPackageCode:
                    return QuaveRenEdition.Professional;
                default:
                    return QuaveRenEdition.None;
            }
        }

        #endregion
    }
}
