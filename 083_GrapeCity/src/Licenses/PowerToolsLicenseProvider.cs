/*
 * Decides whether a licensed component may be created, and reports the outcome through the
 * standard LicenseProvider contract. At design time it reads an encrypted license from the machine
 * registry, checks it with a native library and tracks the remaining trial or term days in a
 * per-user registry value mirrored by a file. At run time it looks the license up in the
 * application's license file or in embedded .licenses resources, keyed by package code plus a
 * version-free type name. Results are cached in static Hashtables shared by every provider
 * instance in the AppDomain. After a license is chosen, GetLicense may save it into the build's
 * license context, show one dialog and throw to end the application.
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
using System.Runtime.Serialization.Formatters.Binary;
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
    /// Abstract base for product license providers. Subclasses supply DefaultProductInfo and the
    /// two dialog methods, and may override the virtual hooks that decide when to show dialogs, end
    /// the application or report errors.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal abstract class PowerToolsLicenseProvider : LicenseProvider
    {
        #region Private Classes

        /// <summary>
        /// Exists only for its constructor's side effect, which shows the dialog. The instance is
        /// then kept in the static _showDialogDummy field, so IsShowDialogDummyCreated turns true
        /// and later calls skip the dialog.
        /// </summary>
        private class ShowDialogDummy
        {
            /// <summary>
            /// Tool-mode entry assemblies get the design-time dialog even though GetLicense reports
            /// their usage mode as Runtime. Every other runtime case gets the runtime dialog, with
            /// the assembly the license came from.
            /// </summary>
            public ShowDialogDummy(LicenseUsageMode actualUsageMode, PowerToolsLicenseProvider provider, Type componentType,
                ProductInfo product, PowerToolsLicense license, Assembly licenseLocation, object instance)
            {
                if (actualUsageMode == LicenseUsageMode.Designtime || IsAppToolsLicensingMode)
                {
                    provider.ShowDesignTimeLicenseDialog(actualUsageMode, componentType, product, license, instance);
                }
                else
                {
                    provider.ShowRunTimeLicenseDialog(actualUsageMode, componentType, license, licenseLocation, instance);
                }
            }
            /// <summary>
            /// Returns the fixed id rather than the type name, so anything that prints this object
            /// shows the marker constant.
            /// </summary>
            public override string ToString()
            {
                return SHOWDIALOGDUMMYID;
            }
        }

        /// <summary>
        /// Wraps a license in one of two directions. An instance built from a license can only
        /// produce the saved string through GetData. An instance built from saved text can only
        /// rebuild a license through GetLicense.
        /// </summary>
        internal class LicenseData
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PowerToolsLicense _license;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _data;

            /// <summary>
            /// Used when writing: GetData serializes this license.
            /// </summary>
            public LicenseData(PowerToolsLicense license) => _license = license;

            /// <summary>
            /// Used when reading: the text is the Base64 payload cut out of a license file or
            /// resource.
            /// </summary>
            public LicenseData(string encryptedData) => _data = encryptedData;

            /// <summary>
            /// Produces Base64 of the binary layout written by SerializeLicense. GetLicenseData
            /// wraps it with tags before it is saved.
            /// </summary>
            public string GetData()
            {
                var serializedLicense = SerializeLicense(_license);

                // this is very important!
                // must convert to string to avoid the following error:
                // System.Xml.XmlException: 'test' is an unexpected token. The expected token is '<'. 
                // Line 1, position 3. (Microsoft.VisualBasic)
                return Convert.ToBase64String(serializedLicense);
            }

            /// <summary>
            /// Returns null for empty text and for any decode or read failure, so corrupt license
            /// text counts as no license instead of an error.
            /// </summary>
            public PowerToolsLicense GetLicense()
            {
                if (string.IsNullOrEmpty(_data))
                    return null;
                try
                {
                    var serializedLicense = Convert.FromBase64String(_data);
                    return DeserializeLicense(serializedLicense);
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// The field order here is the wire format. DeserializeLicense reads the same fields in
            /// the same order, so the two methods must be changed together.
            /// </summary>
            private static byte[] SerializeLicense(PowerToolsLicense license)
            {
                var stream= new MemoryStream();
                {
                    var writer = new BinaryWriter(stream,Encoding.UTF8);
                    {
                        // BinaryWriter writes strings with a length prefix, so the later fields
                        // stay aligned whatever the key's length.
                        writer.Write(license.LicenseKey);
                        writer.Write(license.Exist);
                        writer.Write(license.Valid);
                        writer.Write(license.FullFunction);
                        writer.Write(license.Expired);
                        writer.Write(license.HasRunTimeLicense);
                        writer.Write(license.HasValidStandardLicense);
                        // The compile date is stored as raw ticks, and the reader truncates it
                        // back to a date.
                        writer.Write(license.CompiledDate.Ticks);
                        writer.Write(license.ComputerName);
                        writer.Flush();
                        writer.Close();
                    }
                }
                // ToArray still works after Close, so the closed writer does not lose the buffered
                // bytes.
                return stream.ToArray();
            }

            /// <summary>
            /// Rebuilds a runtime license and recomputes days left against today, so the stored
            /// flags alone do not decide the trial state.
            /// </summary>
            private static PowerToolsLicense DeserializeLicense(byte[] licenseData)
            {
                var stream = new MemoryStream(licenseData);
                var reader = new BinaryReader(stream,Encoding.UTF8);
                var licenseKey = reader.ReadString();
                var exist = reader.ReadBoolean();
                var valid = reader.ReadBoolean();
                var fullFunction = reader.ReadBoolean();
                var expired = reader.ReadBoolean();
                var hasRunTimeLicense = reader.ReadBoolean();
                var hasValidStandardLicense = reader.ReadBoolean();
                var compiledDateTick = reader.ReadInt64();
                var computerName = reader.ReadString();
                reader.Close();

                // Only the date part counts, so the day arithmetic below works in whole days.
                var compiledDate = new DateTime(compiledDateTick).Date;
                var daysLeft = 0;
                if (exist)
                {
                    // Only a valid trial (not full function, not already expired) gets its days
                    // counted; other licenses keep daysLeft at zero.
                    if (valid && !fullFunction && !expired)
                    {
                        var today = DateTime.Today;
                        if (today >= compiledDate)
                        {
                            // Example: compiled 3 days ago gives 10 - 3 = 7 days left. Compiled 10
                            // or more days ago gives 0 or less, which clamps to 0 and marks the
                            // license expired.
                            daysLeft = MAXDAYSDESIGNTIME - (today - compiledDate).Days;
                            if (daysLeft <= 0)
                            {
                                daysLeft = 0;
                                expired = true;
                            }
                        }
                        else
                        {
                            // A compile date later than today is treated as expired at once.
                            daysLeft = 0;
                            expired = true;
                        }
                    }
                }

                // The license is always labelled Runtime whatever mode it was saved in.
                return new PowerToolsLicense(LicenseUsageMode.Runtime, licenseKey, exist, valid, fullFunction, expired, daysLeft,
                    hasRunTimeLicense, hasValidStandardLicense, new DateTime(compiledDateTick).Date, computerName);
            }
        }
        #endregion

        /// <summary>
        /// Package codes are numeric ids passed to the native check and formatted as hex for
        /// license keys. GetEdition maps these two to editions.
        /// </summary>
        protected const ushort StandardPackageCode = 7261;
        protected const string StandardId = "6EDA0095-1226-404C-A634-B3FA3311B959";

        protected const ushort ProfessionalPackageCode = 7342;
        protected const string ProfessionalId = "8290348B-8A91-4C24-B44E-9E9B3847D1FE";

        protected const ushort DesignerRuntimePackageCode = 6036;
        protected const string DesignerRuntimeId = "26A4D2EE-B7F1-499D-B43E-0E6C6465108A";

        /// <summary>
        /// Registry path under HKEY_CLASSES_ROOT that GetEdition reads the installed package code
        /// from.
        /// </summary>
        protected const string EditonKey = @"Licenses\3CA57536-94A6-46AB-BEA4-13B08B1567E8";

        /// <summary>
        /// Product whose guid, vendor code and package code drive every registry path, native call
        /// and license key in this class.
        /// </summary>
        internal abstract ProductInfo DefaultProductInfo { get; }

        /// <summary>
        /// Trial length in days. CheckDaysLeft starts from it and DeserializeLicense counts down
        /// from the compile date with it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const int MAXDAYSDESIGNTIME = 10;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const int MAXDAYSRUNTIME = 10;

        /// <summary>
        /// Largest gap in days allowed between authentication or last use and today before a trial
        /// is treated as expired.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const int MAXINTERVAL = 14;

        /// <summary>
        /// Returned by ShowDialogDummy.ToString.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal const string SHOWDIALOGDUMMYID = "{1435D8A0-3DBD-4c26-9381-2A17A599159B}";

        /// <summary>
        /// Number of hex digits of the package code that sit right after the prefix tag in a saved
        /// license string.
        /// </summary>
        private const int PackageCodeCharacterCount = 4;
        /// <summary>
        /// A saved license string has the form prefix tag, four hex package digits, Base64 type
        /// name, Base64 license data, suffix tag. GetLicenseData builds it and
        /// UnwrapGcLicenseString cuts it apart.
        /// </summary>
        private const string GcSuffixLicenseTag = "GCLP]}";
        private const string GcPrefixLicenseTag = "{[GCLP";

        #region sac

        /// <summary>
        /// Holds the P/Invoke declarations for the native library and typed wrappers over them.
        /// </summary>
        private static class sac
        {
            #region Internal Enum

            /// <summary>
            /// Connection options accepted by the Activate and Deactivate imports.
            /// </summary>
            internal enum ConnectionFlag : uint
            {
                CONNECTION_DEFAULT = 0,
                CONNECTION_INTERACTION = 1,
                CONNECTION_AUTOHANGUP = 2,
                CONNECTION_MANUALLY = 4
            }

            /// <summary>
            /// Result codes of the native calls. The CheckLicense result is read as bit flags, not
            /// as a single value.
            /// </summary>
            internal enum ReturnCode : uint
            {
                ERROR_PARAMETER = ERROR_START + 1,				// Incorrect parameters
                ERROR_MEMORY_NOTENOUGH = ERROR_START + 2,			// Memory request failed
                ERROR_INTERNET_CONNECTION = ERROR_START + 3,	// Unable to connect to the Internet
                ERROR_INTERNET_OPEN = ERROR_START + 4,			// InternetOpen function failed.
                ERROR_INTERNET_OFFLINE = ERROR_START + 5,			// InternetAttemptConnect function failed.
                ERROR_INTERNET_OPENURL = ERROR_START + 6,			// InternetOpenUrl function failed.
                ERROR_INTERNET_READFILE = ERROR_START + 7,			// InternetReadFile function failed.

                ERROR_SERVER_APPLICATION = ERROR_START + 10,			// Incorrect application to the server
                ERROR_SERVER_APPLICATION_CMD = ERROR_START + 11,			// Incorrect application to the server , Reserved value

                /// <summary>
                /// Server errors share the 0x88000000 base; activation and deactivation errors use
                /// 0x88800000 and reuse the same offsets.
                /// </summary>
                ERROR_SERVER_UNEXPECTED = 0x88000000 + 0x0000,	// Server is expecting an error.
                ERROR_SERVER_INVALID_VPID = 0x88000000 + 0x0001,	// Invalid VPID option value
                ERROR_SERVER_INVALID_PRODUCTKEY = 0x88000000 + 0x0002,	// Invalid Product Key
                ERROR_SERVER_NOMATCHED_VPID = 0x88000000 + 0x0003,	// VPID does not match the Product Key
                ERROR_SERVER_INVALID_AUTHNUM = 0x88000000 + 0x0004,	// Invalid Authentication Number
                ERROR_SERVER_ERROR_GETLICINFO = 0x88000000 + 0x0005,	// Invalid request for license information
                ERROR_SERVER_ERROR_GETLICKEY = 0x88000000 + 0x0006,	// Invalid request for license key

                ERROR_SERVER_SPACTIVATE_PARAM = 0x88800000 + 0x0002,	// Incorrect activation parameters
                ERROR_SERVER_SPACTIVATE_DENY = 0x88800000 + 0x0003,	// Product activation not allowed
                ERROR_SERVER_SPACTIVATE_LICUSED = 0x88800000 + 0x0004,	// Product activation limit exceeded

                ERROR_SERVER_SPDEACTIVATE_PARAM = 0x88800000 + 0x0002,	// Incorrect deactivation parameters
                ERROR_SERVER_SPDEACTIVATE_DENY = 0x88800000 + 0x0003,	// Product deactivation not allowed
                ERROR_SERVER_SPDEACTIVATE_MID = 0x88800000 + 0x0004,	// Invalid request for deactivation request key

                /// <summary>
                /// Small positive values signal success, while errors have the high bit set.
                /// </summary>
                OK_ACTIVATED_OR_DEACTIVATED = 1,	// Success
                OK_ALREADY_ACTIVATED_OR_DEACTIVATED = 2,	// Already Activated

                // Return value from CheckLicense
                LICENSE_INVALID = 0x80000000,	// Invalid license
                /// <summary>
                /// With LICENSE_INVALID clear, this bit marks a full-function license.
                /// GetDesignTimeLicenseFromRegistry tests the two bits separately.
                /// </summary>
                LICENSE_FULLFUNCTION = 0x00008000,	// Provides full function (valid until expiration date)
                LICENSE_EXPIRED = 0x00004000,	// Provides full function but license has expired

                /// <summary>
                /// Shares the value of LICENSE_INVALID: any result with the top bit set counts as
                /// invalid when tested with that flag.
                /// </summary>
                ERROR_START = 0x80000000
            }

            #endregion

            #region Const

            /// <summary>
            /// Character lengths of the key strings the native routines exchange.
            /// </summary>
            private const short m_nLenProductKey = 24;
            private const short m_nLenAuthenticationNumber = 24;

            private const short m_nLenLicenseKey = 28;
            private const short m_nLenDeactivationRequestKey = 44;

            #endregion

            #region Import coll API for sac.dll

            /// <summary>
            /// Imports take strings marshalled by default except where marked LPStr. Output strings
            /// come back through StringBuilders sized by dwSize.
            /// </summary>
            [DllImport("sac.dll")]
            private static extern uint Activate(
                ushort wVendorCode,
                ushort wPackageCode,
                string strProductKey,
                string strAuthenticationNumber,
                uint dwSize,
                StringBuilder strLicenseKey,
                [MarshalAs(UnmanagedType.LPStr)] string strURLPath,
                uint dwConnectionFlag,
                string strConnectionParam,
                [MarshalAs(UnmanagedType.LPStr)] string strPackagePassword);

            /// <summary>
            /// Declared with the same vendor and package codes and keys as Activate.
            /// </summary>
            [DllImport("sac.dll")]
            private static extern uint Deactivate(
                ushort wVendorCode,
                ushort wPackageCode,
                string strProductKey,
                string strAuthenticationNumber,
                string strDeactivationKey,
                [MarshalAs(UnmanagedType.LPStr)] string strURLPath,
                uint dwConnectionFlag,
                string strConnectionParam);

            [DllImport("sac.dll")]
            private static extern uint CheckLicense(
                short wVendorCode,
                short wPackageCode,
                string strProductKey,
                string strAuthenticationNumber,
                string strLicenseKey,
                ushort[] pwCookies);

            /// <summary>
            /// The native CheckLicense takes signed shorts, so this overload casts the unsigned
            /// codes bit for bit. For example 0x8000 passes as -32768, and the result is returned
            /// as ReturnCode for flag tests.
            /// </summary>
            public static ReturnCode CheckLicense(
                ushort wVendorCode,
                ushort wPackageCode,
                string strProductKey,
                string strAuthenticationNumber,
                string strLicenseKey,
                ushort[] pwCookies)
                => (ReturnCode)CheckLicense((short)wVendorCode, (short)wPackageCode, strProductKey, strAuthenticationNumber, strLicenseKey, pwCookies);

            /// <summary>
            /// Fills the StringBuilder with up to dwSize characters and returns success as bool.
            /// </summary>
            [DllImport("sac.dll")]
            private static extern bool GetAuthenticationNumber(
                uint dwSize,
                StringBuilder strAuthenticationNumber);

            [DllImport("sac.dll")]
            private static extern bool GetDeactivationRequestKey(
                ushort wVendorCode,
                ushort wPackageCode,
                string strProductKey,
                uint dwSize,
                StringBuilder strDeactivationRequestKey,
                [MarshalAs(UnmanagedType.LPStr)] string strPackagePassword);

            /// <summary>
            /// Writes a 16-byte digest of the first dwSize bytes into lpHash. Both integrity checks
            /// compare that digest with the stored checksum.
            /// </summary>
            [DllImport("sac.dll")]
            public static extern bool MD5Hash(
                byte[] lpbyte,
                uint dwSize,
                byte[] lpHash);

            /// <summary>
            /// Encrypts in place. pdwSize goes in as the data length and comes out as the encrypted
            /// length, which may grow up to dwLen, so the buffer must be that large.
            /// </summary>
            [DllImport("sac.dll")]
            public static extern uint Encrypt(
                byte[] lpbyte,
                string strKey,
                ref uint pdwSize,
                uint dwLen);

            /// <summary>
            /// Decrypts in place and updates pdwSize to the plain length. Zero is treated as
            /// success by DecryptRegistryLicense.
            /// </summary>
            [DllImport("sac.dll")]
            public static extern uint Decrypt(
                byte[] lpbyte,
                string strKey,
                ref uint pdwSize);

            /// <summary>
            /// Fills four string buffers with the duration mode, duration, creation date and final
            /// date of a term key. A negative return means failure.
            /// </summary>
            [DllImport("sac.dll", CharSet = CharSet.Ansi)]
            internal static extern int GetDuration(
                StringBuilder strDurationMode,
                StringBuilder strDuration,
                StringBuilder strCreationDate,
                StringBuilder strFinalDate,
                short wVenderCode,
                short wPackageCode,
                string strProductKey,
                string strAuthenticationNumber,
                string strLicenseKey);

            #endregion
        }
        #endregion

        /// <summary>
        /// Set once the first dialog has been shown and never cleared here. Because it is static on
        /// this non-generic base, one dialog covers every derived provider in the AppDomain.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ShowDialogDummy _showDialogDummy;

        /// <summary>
        /// Cache for the application license file. It maps the licensed component key to a
        /// LicenseData, or to null when the file is known to have no entry, so a miss is not looked
        /// up again.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Hashtable _licenseDataCacheForAppDomain;

        /// <summary>
        /// Maps each Assembly to its own Hashtable, which works like the AppDomain cache but is
        /// filled from that assembly's embedded .licenses resource.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Hashtable _licenseDataCacheForAssemblies;

        // Context for Designtime:
        // we are creating one instance of the provider for each instance of 
        // a licensed component. Therefore the provider cannot store any 
        // information across different instances. In order to keep the number
        // of pestering messages across multiple instances small we are storing a
        // special DesigntimeLicenseContext which is shared per AppDomain.
        private static DesigntimeLicenseContext _designtimeContext;

        /// <summary>
        /// Picks the design-time or runtime path and turns a nonzero result into an error. At
        /// design time it saves the license into the context, then shows at most one dialog and may
        /// throw to end the application. It returns null only for a nonzero result when exceptions
        /// are not allowed.
        /// </summary>
        public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            ProductInfo product = null;
            var result = 0;
            PowerToolsLicense license = null;
            var actualUsageMode = context.UsageMode;
            Assembly licenseLocation = null;

            try
            {
                // Tool-mode entry assemblies use the machine registry license but are reported as
                // Runtime, which then drives dialog choice and ShouldEndApplication.
                if (IsAppToolsLicensingMode)
                {
                    result = GetDesignTimeLicense(context, type, out product, out license);
                    actualUsageMode = LicenseUsageMode.Runtime;
                }
                else if(context.UsageMode == LicenseUsageMode.Designtime)
                {
                    result = GetDesignTimeLicense(context, type, out product, out license);
                }
                else
                {
                    result = GetRunTimeLicense(context, type, out license, out licenseLocation);
                    // GetRunTimeLicense always returns 0, so this branch always runs on the
                    // runtime path.
                    if (result == 0)
                    {
                        // A missing or trial runtime license may still be replaced by the
                        // developer's registry license when the process is a design environment.
                        if (license == null || !license.FullFunction)
                        {
                            // So we can attach our lic config to an in-house app
                            // send helpful messages to internal developers.
                            try
                            {
                                // In partial trust the demand throws and the empty catch skips the
                                // fallback, so only full-trust processes can switch to the
                                // registry license.
                                var permissions = new PermissionSet(PermissionState.Unrestricted);
                                permissions.Demand();

                                if (VerifyDesignTimeEnvironment())
                                {
                                    result = GetDesignTimeLicense(context, type, out product, out license);

                                    // Switching the mode here makes the dialog and end-application
                                    // checks use design-time rules, while the save step below
                                    // still keys on the context's mode.
                                    actualUsageMode = LicenseUsageMode.Designtime;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // With allowExceptions, IO and access errors are rethrown as new exceptions of the
                // same standard type, which drops their message and stack. Other exceptions
                // propagate unchanged. Without it, every failure is swallowed and the method goes
                // on with whatever result and license were already set.
                if (allowExceptions)
                {
                    // we tried to avoid obfuscation by catching only specific exceptions which will not obfuscated
                    // may cannot catch the exception, we will map the exception to a standard exception
                    if (ex is IOException) 
                        throw new IOException();

                    if (ex is UnauthorizedAccessException)
                        throw new UnauthorizedAccessException();

                    throw;
                }
            }

            // Later checks read license fields, so a blank license of the actual mode replaces
            // null. That blank license has Exist false, which makes ShouldEndApplication true.
            if (license == null)
                license = new PowerToolsLicense(actualUsageMode);

            // Runs the dialog decision once for either outcome. Dialogs appear only when
            // exceptions are allowed, which also keeps silent probes with allowExceptions false
            // from using up the single dialog.
            Action freezeGuard = () =>
            {
                if (!allowExceptions || !AllowShowDialog(actualUsageMode, license, instance))
                    return;

                if (ShouldShowDialog(actualUsageMode, license))
                    CreateShowDialogDummy(actualUsageMode, type, product, license, licenseLocation, instance);
            };

            // Registry and integrity failures (codes 1 to 5) show the dialog first, dispose the
            // license, and then throw through OnError when allowed.
            if (result != 0)
            {
                freezeGuard();
                license.Dispose();

                if (allowExceptions)
                    OnError(actualUsageMode, result, type);

                return null;
            }

            // Saving into the design-time context is what puts the key into the compiled license
            // resources that the runtime path reads later.
            if (context.UsageMode == LicenseUsageMode.Designtime && allowExceptions)
            {
                // save modified license key
                if (IsTermSerialKey(license.LicenseKey) && license.Expired)
                {
                    // An expired term key is saved as an empty, non-existent license, so a build
                    // made with it carries no usable runtime license.
                    var expiredLicense = new PowerToolsLicense(LicenseUsageMode.Designtime, "", false, false, false, false, 0, DateTime.Today, DataDynamics.QuaveRen.GrapeCity.Licenses.LicenseResource.GetMachineName(), false);
                    SaveLicenseData(context, product, type, new LicenseData(expiredLicense));
                }
                else
                {
                    SaveLicenseData(context, product, type, new LicenseData(license));
                }
            }
            // Placed after the save, so the dialog appears only after the context already holds
            // the key.
            freezeGuard();

            // A license that is missing, invalid or expired throws a LicenseException here, which
            // stops the component from being created.
            if (allowExceptions && ShouldEndApplication(actualUsageMode, license))
                EndApplication(actualUsageMode, type, license);

            return license;
        }

        /// <summary>
        /// A runtime license that will end the application always gets its dialog. Otherwise the
        /// dialog appears only if none has been shown yet in this AppDomain.
        /// </summary>
        internal virtual bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
        {
            if (actualUsageMode == LicenseUsageMode.Runtime && ShouldEndApplication(actualUsageMode, license))
                return true;

            return !IsShowDialogDummyCreated();
        }

        /// <summary>
        /// Decides whether the license state deserves a dialog, given AllowShowDialog already
        /// passed.
        /// </summary>
        internal virtual bool ShouldShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license)
        {
            // Full-function licenses never show a dialog.
            if (license.Exist && license.Valid && license.FullFunction)
                return false;

            // A runtime trial license compiled today on a different machine, whose name is known,
            // shows no dialog. Compiled on this machine, or on any other day, it does.
            if (actualUsageMode == LicenseUsageMode.Runtime &&
                license.Exist && license.Valid && !license.Expired &&
                license.CompiledDate == DateTime.Today)
            {
                var currentComputerName = DataDynamics.QuaveRen.GrapeCity.Licenses.LicenseResource.GetMachineName();
                if (!String.IsNullOrEmpty(currentComputerName) &&
                    StringComparer.OrdinalIgnoreCase.Compare(currentComputerName, license.ComputerName) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        internal virtual object CreateShowDialogDummy(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license,
            Assembly licenseLocation, object instance)
        {
            _showDialogDummy = new ShowDialogDummy(actualUsageMode, this, componentType, product, license, licenseLocation, instance);
            return _showDialogDummy;
        }

        internal virtual bool IsShowDialogDummyCreated()
        {
            return _showDialogDummy != null;
        }

        internal abstract void ShowDesignTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, 
            object instance);

        internal abstract void ShowRunTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license, Assembly licenseLocation,
            object instance);

        /// <summary>
        /// Only an existing, valid license can avoid this. For it the expired flag decides;
        /// anything missing or invalid ends the application.
        /// </summary>
        internal virtual bool ShouldEndApplication(LicenseUsageMode actualUsageMode, PowerToolsLicense license)
        {
            if (license.Exist && license.Valid)
                return license.Expired;

            return true;
        }

        /// <summary>
        /// Always throws. It uses the resource message when there is one and the bare
        /// LicenseException for the type otherwise.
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

        internal virtual string GetEndApplicationMessage(PowerToolsLicense license, Type componentType) 
            => DataDynamics.QuaveRen.GrapeCity.Licenses.LicenseResource.GetEndApplicationMessage(license, componentType);

        /// <summary>
        /// Always throws a LicenseException carrying the message looked up for the numeric result
        /// code from GetLicense.
        /// </summary>
        internal virtual void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
        {
            var message = DataDynamics.QuaveRen.GrapeCity.Licenses.LicenseResource.GetErrorCodeMessage(errorCode);
            throw new LicenseException(type, null, message);
        }

        [DoNotObfuscate]
        internal virtual void ShowAboutBox(Type componentType)
        {
            // nothing by default
        }

        /// <summary>
        /// Detects a design environment by the type name of the AppDomain manager, or by the entry
        /// assembly's name and key token when no manager is set.
        /// </summary>
        internal virtual bool VerifyDesignTimeEnvironment()
        {
            var domainManager = AppDomain.CurrentDomain.DomainManager;
            if (domainManager != null)
            {
                // Ordinal comparison on the short type name only; the namespace and assembly of
                // the manager are not checked.
                if (0 == string.CompareOrdinal(domainManager.GetType().Name, "VsAppDomainManager") ||
                    0 == string.CompareOrdinal(domainManager.GetType().Name, "ProcessAppDomainManager"))
                {
                    return true;
                }
            }

            // This branch needs an entry assembly. It compares its simple name and the value from
            // GetPublicKeyToken without case.
            if (domainManager == null)
            {
                var comparer = StringComparer.InvariantCultureIgnoreCase;
                var entryAssembly = Assembly.GetEntryAssembly();
                var publickeytoken = GetPublicKeyToken(entryAssembly);
                // Expression Blend
                if (comparer.Equals("Blend", entryAssembly.GetName().Name) &&
                    comparer.Equals("31bf3856ad364e35", publickeytoken))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Always uses DefaultProductInfo; the component type does not affect which registry
        /// license is read.
        /// </summary>
        internal virtual int GetDesignTimeLicense(LicenseContext context, Type componentType,
            out ProductInfo product, out PowerToolsLicense license)
        {
            product = DefaultProductInfo;

            return GetDesignTimeLicenseFromRegistry(context, product, out license);
        }

        /// <summary>
        /// Returns 0 with a license built from the registry, or a code from 1 to 5 with license
        /// left null. A product with no installed license still returns 0 with Exist false.
        /// </summary>
        internal int GetDesignTimeLicenseFromRegistry(LicenseContext context, ProductInfo product, out PowerToolsLicense license)
        {
            // In partial trust this throws, and GetLicense handles it as described there.
            var permissions = new PermissionSet(PermissionState.Unrestricted);
            permissions.Demand();

            license = null;

            var exist = false;
            var valid = false;
            var fullFunction = false;
            var expired = false;
            var dayLeft = 0;
            var productKey = string.Empty;
            var authenticationNumber = string.Empty;
            var licenseKey = string.Empty;
            // Encrypted license, date and checksum values are read under HKEY_CLASSES_ROOT at this
            // path.
            var registryPath = @"Licenses\" + product.Guid;

            object objLicense = null;
            object objDate = null;
            object objCheckSum = null;
            // The uninstall entry under HKEY_LOCAL_MACHINE must exist; without it the method fails
            // with 1 before reading any license.
            var uninstallRegistryPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{" + product.Guid + @"}";
            object objUninstallationDate = null;
            object objUninstallationCheckSum = null;

            // check the registry which is only accessible when offline version is installed
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstallRegistryPath))
            {
                if (key == null)
                    return 1;

                // The date uses the MM/dd/yy form, so its string is exactly 8 characters, which
                // the integrity check requires.
                objUninstallationDate = key.GetValue("date");
                objUninstallationCheckSum = key.GetValue("checksum");

                // Now make sure the installation was not interrupted.
                if (!CheckUninstallationInfoIntegrity(objUninstallationDate, objUninstallationCheckSum))
                {
                    // Returned when the uninstall date is missing or its checksum does not match.
                    return 0x2;
                }
            }

            // A missing license key is not an error: exist stays false and the method still
            // succeeds with an empty license.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(registryPath))
            {
                if (key != null)
                {
                    objLicense = key.GetValue("license");
                    objDate = key.GetValue("date");
                    objCheckSum = key.GetValue("checksum");
                }

                exist = (objLicense != null);

                // Now make sure the registry information has not been changed
                //
                if (exist && !CheckInstallationInfoIntegrity(objLicense, objDate, objCheckSum))
                {
                    // A license value whose date or checksum is missing, or whose digest does not
                    // match, fails with 3.
                    return 0x3;
                }
            }

            // Now make sure the installation has not been overlapped with a time travel
            //
            var dtUninstallationDate = new DateTime();
            // Both dates are parsed with the same MM/dd/yy pattern the integrity checks assume. A
            // wrongly formed value throws here, and GetLicense handles that.
            if (objUninstallationDate != null)
            {
                dtUninstallationDate = DateTime.ParseExact(objUninstallationDate.ToString(),
                    "MM/dd/yy",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None);
            }

            var dtDate = new DateTime();
            if (objDate != null)
            {
                dtDate = DateTime.ParseExact(objDate.ToString(),
                    "MM/dd/yy",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None);
            }

            // An uninstall entry dated after the license date fails with 4. Example: uninstall
            // 03/10/24 and license 03/05/24 fails, while equal dates pass.
            if (objUninstallationDate != null && objDate != null && dtUninstallationDate > dtDate)
            {
                return 0x4;
            }

            if (exist)
            {
                // The registry value is split into product key, authentication number and license
                // key, which together form the native check's inputs.
                DecryptRegistryLicense((byte[])objLicense, out productKey, out authenticationNumber, out licenseKey);

                var returnCode = sac.CheckLicense(
                    (ushort)product.VendorCode,
                    (ushort)product.PackageCode,
                    productKey,
                    authenticationNumber,
                    licenseKey,
                    null);
                // Validity and full function are separate bit tests on one result, so an invalid
                // result may still have the full-function bit set.
                valid = ((returnCode & sac.ReturnCode.LICENSE_INVALID) == 0);
                fullFunction = ((returnCode & sac.ReturnCode.LICENSE_FULLFUNCTION) != 0);
            }

            // Verify the license period
            if (exist)
            {
                // Only valid trial licenses need period checks. Full-function and invalid ones
                // keep expired false and dayLeft 0.
                if (valid && !fullFunction)
                {
                    // Ordinary trial keys count down a fixed number of days. Term keys use the
                    // duration and creation date the native library reports.
                    if (!IsTermSerialKey(productKey))
                    {
                        // A corrupt stored counter fails with 5. Otherwise dayLeft is the
                        // remaining count, or -1 when the time window was broken.
                        if (!CheckDaysLeft(product.Guid, productKey, dtDate, out dayLeft))
                            return 0x5;

                        // for .Net 2.0 compatibility, "valid" might be true even when dayleft reaches zero!!!
                        expired = (dayLeft <= 0);
                    }
                    else
                    {
                        // The four output buffers hold up to 32 characters each, which bounds the
                        // strings GetDuration can return.
                        var pMode = new StringBuilder(32);
                        var pDuration = new StringBuilder(32);
                        var pCreationDate = new StringBuilder(32);
                        var pFinalDate = new StringBuilder(32);

                        // GetDuration cannot receive ByRef values for productKey, etc 
                        // arguments for strings get converted to ByVal on the invocation
                        var authenticationNumberCopy = authenticationNumber;
                        var licenseKeyCopy = licenseKey;
                        var productKeyCopy = productKey;
                        // The vendor and package codes are cast to short, as in the CheckLicense
                        // wrapper.
                        var returnGetDuration = sac.GetDuration(pMode, pDuration, pCreationDate, pFinalDate,
                            (short)product.VendorCode, (short)product.PackageCode, productKeyCopy,
                            authenticationNumberCopy, licenseKeyCopy);
                        // Any negative return is reported as code 5.
                        if (returnGetDuration >= 0)
                        {
                            var compiledDate = new DateTime();

                            // An empty creation date leaves the default DateTime, which is far in
                            // the past, so the term range check below fails and the key reads as
                            // expired.
                            if (pCreationDate.Length > 0)
                                compiledDate =
                                    DateTime.Parse(pCreationDate.ToString(), CultureInfo.InvariantCulture);

                            int termDaysLeft;
                            // The duration text must parse as a whole number of days; a
                            // non-numeric value throws int.Parse's FormatException.
                            if (!CheckTermLicenseDaysLeft(product.Guid, productKey, compiledDate,
                                int.Parse(pDuration.ToString()), out termDaysLeft))
                            {
                                return 0x5;
                            }

                            // Unlike trial keys, a term key is still live on its last day (0 days
                            // left) and expires only below zero.
                            expired = (termDaysLeft < 0);

                            if (!expired)
                            {
                                fullFunction = true;
                            }
                        }
                        else
                        {
                            // Invalid Term key
                            return 0x5;
                        }
                    }
                }
            }

            // The edition decides the final constructor flag, which is true only for the standard
            // package code.
            var edition = GetEdition();
            // Full-function licenses carry no machine name. Trial licenses record this machine,
            // which ShouldShowDialog later compares at run time.
            license = new PowerToolsLicense(LicenseUsageMode.Designtime, productKey, exist,
                valid, fullFunction, expired, dayLeft, DateTime.Today,
                fullFunction ? String.Empty : DataDynamics.QuaveRen.GrapeCity.Licenses.LicenseResource.GetMachineName(),
                edition == QuaveRenEdition.Standard);

            return 0;
        }

        /// <summary>
        /// Recomputes the digest over license bytes, then the 8 date characters, then the fixed
        /// signature, and requires all 16 bytes to equal the stored checksum.
        /// </summary>
        private static bool CheckInstallationInfoIntegrity(object objLicense, object objDate, object objCheckSum)
        {
            // check the registry which is only accessible when online-installation is installed
            if (objLicense == null || objDate == null || objCheckSum == null)
                return false;

            const string signature = "hfashfah2611asff6f465va";
            var dateString = objDate.ToString();
            // Only 8-character dates such as 03/05/24 are accepted, since exactly 8 bytes are
            // reserved for them.
            if (dateString.Length != 8)
                return false;

            // GetUpperBound(0) + 1 is the array length; a value that is not a byte array throws
            // InvalidCastException.
            var licenseLength = ((byte[])objLicense).GetUpperBound(0) + 1;

            var dwLength = 0;
            uint dwSize = 0;
            var binChecksum = new byte[16];

            // The stored checksum must be exactly 16 bytes (upper bound 15), the digest size.
            if (((byte[])objCheckSum).GetUpperBound(0) != 15)
                return false;

            // Example: a 100-byte license with the 23-character signature gives a buffer of 100 +
            // 8 + 23 = 131 bytes.
            dwSize = (uint)licenseLength + 8 + (uint)signature.Length;
            var lpBuffer = new byte[dwSize];

            for (dwLength = 0; dwLength < licenseLength; dwLength++)
                lpBuffer[dwLength] = ((byte[])objLicense)[dwLength];
            for (var i = 0; i < 8; i++)
                lpBuffer[dwLength + i] = (byte)dateString[i];
            for (var i = 0; i < signature.Length; i++)
                lpBuffer[dwLength + 8 + i] = (byte)signature[i];

            // A failing native hash counts as a mismatch.
            if (!sac.MD5Hash(lpBuffer, dwSize, binChecksum))
                return false;

            // Byte-by-byte comparison with the stored checksum.
            for (dwLength = 0; dwLength < 16; dwLength++)
            {
                if (binChecksum[dwLength] != ((byte[])objCheckSum)[dwLength])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Same digest scheme as the installation check, but over only the date and the signature.
        /// </summary>
        private static bool CheckUninstallationInfoIntegrity(object objDate, object objCheckSum)
        {
            // check registry which is only accessible when online-installation is installed
            if (objDate == null)
                return false;
            // A missing checksum is accepted as long as the date exists. A missing date always
            // fails.
            if (objCheckSum == null)
                return true;

            const string signature = "hfashfah2611asff6f465va";
            var dateString = objDate.ToString();
            if (dateString.Length != 8)
                return false;

            // The buffer is 8 date bytes plus the signature bytes.
            var dwSize = (uint)(8 + signature.Length);
            var lpBuffer = new byte[dwSize];
            var binChecksum = new byte[16];

            if (((byte[])objCheckSum).GetUpperBound(0) != 15)
                return false;

            int i;
            for (i = 0; i < 8; i++)
                lpBuffer[i] = (byte)dateString[i];
            for (var j = 0; j < signature.Length; j++)
                lpBuffer[i + j] = (byte)signature[j];

            if (!sac.MD5Hash(lpBuffer, dwSize, binChecksum))
                return false;

            for (i = 0; i < 16; i++)
            {
                if (binChecksum[i] != ((byte[])objCheckSum)[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The first three bytes give the encrypted lengths of the three fields, and the fields
        /// follow one after another from offset 6.
        /// </summary>
        private static void DecryptRegistryLicense(
            byte[] bytearrayLicense,
            out string productKey,
            out string authenticationNumber,
            out string licenseKey)
        {
            // Get length of each license info
            uint dwLength1 = bytearrayLicense[0];
            uint dwLength2 = bytearrayLicense[1];
            uint dwLength3 = bytearrayLicense[2];

            // Example: lengths 30, 30 and 34 put the product key at bytes 6 to 35, the
            // authentication number at 36 to 65 and the license key at 66 to 99.
            uint dwStart = 6;
            productKey = DecryptRegistryLicense(bytearrayLicense, dwLength1, dwStart);
            authenticationNumber = DecryptRegistryLicense(bytearrayLicense, dwLength2, dwStart += dwLength1);
            licenseKey = DecryptRegistryLicense(bytearrayLicense, dwLength3, dwStart += dwLength2);
        }

        /// <summary>
        /// Copies one field into a 1024-byte work buffer and decrypts it in place. On success it
        /// returns the plain bytes as characters; otherwise it returns empty.
        /// </summary>
        private static string DecryptRegistryLicense(byte[] lpbyte, uint dwLength, uint dwStart)
        {
            uint dwSize = 1024;
            var license = new byte[dwSize];

            // A field longer than 1024 bytes or past the end of the array makes Array.Copy throw.
            Array.Copy(lpbyte, dwStart, license, 0, dwLength);

            // dwLength comes back as the plain length, which sets the size of the result string.
            if (sac.Decrypt(license, "hfashfah2611asff6f465va", ref dwLength) == 0)
            {
                // Must convert to Ascii, for char type element treated as ucs2 in csharp
                var asciiLicense = new char[dwLength];
                for (var i = 0; i < dwLength; i++)
                    asciiLicense[i] = (char)license[i];
                return new string(asciiLicense);
            }

            return string.Empty;
        }

        /// <summary>
        /// Counts down the trial, storing the count and the last-use date both in the per-user
        /// registry and in a file. Returns false only when stored data can't be decrypted. Returns
        /// true with daysLeft -1 when the time window is broken.
        /// </summary>
        private static bool CheckDaysLeft(string guid, string productKey, DateTime authenticationDate, out int daysLeft)
        {
            // Both stores are keyed per product guid and product key, so each key keeps its own
            // counter.
            var key = @"Identities" + @"\" + guid + @"\" + productKey;
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + key;
            var fileName = appData + @"\" + @"Data.dat";

            // Opened writable so Flush and Close below apply to a live key; null when the key does
            // not exist.
            var registryKey = Registry.CurrentUser.OpenSubKey(key, true);
            var exist = File.Exists(fileName);
            FileStream fileStream = null;

            // First use means neither store exists yet.
            var firstTimeUse = ((registryKey == null) && !exist);
            var today = DateTime.Today;
            var maxDays = MAXDAYSDESIGNTIME;
            // The count starts at the full trial length, and stored values can only lower it.
            daysLeft = maxDays;

            var lastUsed = today;
            if (firstTimeUse)
            {
                // On first use today must be on or after the authentication date and less than 14
                // days after it. Example: authenticated 20 days ago gives -1 at once.
                if (today < authenticationDate || today >= authenticationDate + new TimeSpan(MAXINTERVAL, 0, 0, 0))
                {
                    daysLeft = -1;
                    return true;
                }
            }
            else
            {
                // Only a present registry value counts. A readable value that fails to decrypt
                // returns false and causes error 5.
                if (registryKey != null)
                {
                    var data = registryKey.GetValue(@"Data") as byte[];
                    try
                    {
                        if (data != null)
                        {
                            int daysLeft2;
                            DateTime lastUsed2;
                            if (DecryptDaysLeft(data, guid, out daysLeft2, out lastUsed2))
                            {
                                // Taking the smaller of the stored counts means restoring or
                                // deleting only one copy can't raise the count.
                                if (daysLeft2 <= daysLeft)
                                {
                                    daysLeft = daysLeft2;
                                    lastUsed = lastUsed2;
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
                        registryKey.Flush();
                        registryKey.Close();
                    }
                }

                // The file is read in full and decrypted with the same guid password.
                if (exist)
                {
                    fileStream = File.OpenRead(fileName);

                    var data = new byte[fileStream.Length];
                    fileStream.Read(data, 0, data.Length);

                    try
                    {
                        int daysLeft2;
                        DateTime lastUsed2;
                        if (DecryptDaysLeft(data, guid, out daysLeft2, out lastUsed2))
                        {
                            if (daysLeft2 <= daysLeft)
                            {
                                daysLeft = daysLeft2;
                                lastUsed = lastUsed2;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        fileStream.Flush();
                        fileStream.Close();
                    }
                }

                // A last-use date in the future, or a gap of 14 days or more since last use, ends
                // the trial.
                if (today < lastUsed || today >= lastUsed + new TimeSpan(MAXINTERVAL, 0, 0, 0))
                {
                    daysLeft = -1;
                    return true;
                }

                // Only one day is charged per distinct day of use, however many days have passed.
                // Example: stored 10, last used 3 days ago, gives 9.
                if (lastUsed != today)
                    daysLeft--;
            }

            // Expired counts (-1) are never written back, so the stores keep their last
            // non-negative values.
            if (daysLeft >= 0)
            {
                // Writes happen at most once a day: on first use or when the stored date is not
                // today.
                if (firstTimeUse || lastUsed != today)
                {
                    var data = EncryptDaysLeft(daysLeft, today, guid);
                    // create registry first
                    using (registryKey = Registry.CurrentUser.CreateSubKey(key))
                    {
                        registryKey.SetValue(@"Data", data, RegistryValueKind.Binary);
                    }

                    // create file next, which must in write code block
                    if (!Directory.Exists(appData))
                        Directory.CreateDirectory(appData);

                    // File.Create overwrites any earlier copy, so both stores end up with
                    // identical bytes.
                    using (fileStream = File.Create(fileName))
                    {
                        fileStream.Write(data, 0, data.Length);
                        fileStream.Flush();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Term-key version of CheckDaysLeft. The stores only guard against a clock set back; the
        /// count itself always comes from the authentication date plus the duration.
        /// </summary>
        private static bool CheckTermLicenseDaysLeft(string guid, string productKey, DateTime authenticationDate, int duration, out int daysLeft)
        {
            var key = @"Identities" + @"\" + guid + @"\" + productKey;
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + key;
            var fileName = appData + @"\" + @"Data.dat";

            var registryKey = Registry.CurrentUser.OpenSubKey(key, true);
            var exist = File.Exists(fileName);
            FileStream fileStream = null;
            var firstTimeUse = ((registryKey == null) && !exist);
            var today = DateTime.Today;
            daysLeft = duration;
            var lastUsed = today;

            // Derives the store password from the guid: upper case with the third group lowered.
            // For example aaaaaaaa-bbbb-cccc-dddd-eeee becomes AAAAAAAA-BBBB-cccc-DDDD-EEEE.
            var guidString = guid.ToUpper();
            var tmpStrings = guidString.Split('-');
            tmpStrings[2] = tmpStrings[2].ToLower();
            var modifiedGuidString = string.Join("-", tmpStrings);

            // Stored data is read only when some store exists; decrypt failures return false just
            // as in CheckDaysLeft.
            if (!firstTimeUse)
            {
                if (registryKey != null)
                {
                    var data = registryKey.GetValue(@"Data") as byte[];
                    try
                    {
                        if (data != null)
                        {
                            int daysLeft2;
                            DateTime lastUsed2;
                            if (DecryptDaysLeft(data, modifiedGuidString, out daysLeft2, out lastUsed2))
                            {
                                if (daysLeft2 <= daysLeft)
                                {
                                    daysLeft = daysLeft2;
                                    lastUsed = lastUsed2;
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
                        registryKey.Flush();
                        registryKey.Close();
                    }
                }

                if (exist)
                {
                    fileStream = File.OpenRead(fileName);

                    var data = new byte[fileStream.Length];
                    fileStream.Read(data, 0, data.Length);

                    try
                    {
                        int daysLeft2;
                        DateTime lastUsed2;
                        if (DecryptDaysLeft(data, modifiedGuidString, out daysLeft2, out lastUsed2))
                        {
                            if (daysLeft2 <= daysLeft)
                            {
                                daysLeft = daysLeft2;
                                lastUsed = lastUsed2;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        fileStream.Flush();
                        fileStream.Close();
                    }
                }

                // Only a last-use date later than today ends the term here. There is no 14-day gap
                // rule for term keys.
                if (today < lastUsed)
                {
                    daysLeft = -1;
                    return true;
                }
            }

            // Today must fall between the authentication date and that date plus the duration,
            // both ends included.
            if (today < authenticationDate || today > authenticationDate + new TimeSpan(duration, 0, 0, 0))
            {
                daysLeft = -1;
                return true;
            }

            // Example: authenticated 100 days ago with a duration of 365 gives 265. On the final
            // day it gives 0, which still counts as live.
            daysLeft = (((authenticationDate + new TimeSpan(duration, 0, 0, 0)) - today).Days);

            if (daysLeft >= 0)
            {
                // The recomputed count and today's date are written at most once a day, under the
                // modified guid password.
                if (firstTimeUse || lastUsed != today)
                {
                    var data = EncryptDaysLeft(daysLeft, today, modifiedGuidString);
                    using (registryKey = Registry.CurrentUser.CreateSubKey(key))
                    {
                        registryKey.SetValue(@"Data", data, RegistryValueKind.Binary);
                    }

                    if (!Directory.Exists(appData))
                        Directory.CreateDirectory(appData);

                    using (fileStream = File.Create(fileName))
                    {
                        fileStream.Write(data, 0, data.Length);
                        fileStream.Flush();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Packs the count as a 4-byte int and the date as 8-byte ticks (12 bytes), then encrypts
        /// with the password.
        /// </summary>
        private static byte[] EncryptDaysLeft(int daysLeft, DateTime lastUsed, string password)
        {
            // store information to stream
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(daysLeft);
            writer.Write(lastUsed.Date.Ticks);
            writer.Flush();
            writer.Close();
            // encryption
            var info = stream.ToArray();
            uint dwLength = (uint)info.Length;
            // The buffer is twice the plain size, giving the native routine room to grow the data
            // up to 24 bytes.
            var buffer = new byte[info.Length * 2];
            Array.Copy(info, buffer, info.Length);
            // dwLength comes back as the encrypted length, which sets how many bytes are returned.
            sac.Encrypt(buffer, password, ref dwLength, dwLength * 2);
            var data = new byte[dwLength];
            Array.Copy(buffer, data, dwLength);

            return data;
        }

        /// <summary>
        /// Reverses EncryptDaysLeft. Any exception, or a count below -1 or negative ticks, gives
        /// false with daysLeft -1.
        /// </summary>
        private static bool DecryptDaysLeft(byte[] encryptedData, string password, out int daysLeft, out DateTime lastUsed)
        {
            daysLeft = -1;
            lastUsed = new DateTime();

            try
            {
                // Decryption
                uint dwLength = (uint)encryptedData.Length;
                // Decryption works in place on the caller's array, so the input bytes are changed.
                sac.Decrypt(encryptedData, password, ref dwLength);

                var info = new byte[dwLength];
                Array.Copy(encryptedData, info, dwLength);

                var day = -1;
                long date = 0;
                var stream = new MemoryStream(info);
                // Reading needs at least 12 plain bytes. Shorter data throws and is caught below
                // as a failure.
                using (var reader = new BinaryReader(stream))
                {
                    day = reader.ReadInt32();
                    date = reader.ReadInt64();
                }

                // validate daysLeft and lastUsed
                if (day >= -1 && date >= 0)
                {
                    daysLeft = day;
                    lastUsed = new DateTime(date).Date;
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Looks for a runtime license in the AppDomain license file first, then in the entry
        /// assembly, then in every loaded assembly. It always returns 0, so a missing license shows
        /// up only as license being null.
        /// </summary>
        internal virtual int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
        {
            license = null;
            licenseLocation = null;

            var product = DefaultProductInfo;
            // AssemblyQualifiedName is only available for type, while FullName is available for both type and TypeInfo
            var licensedComponentType = GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName);
            // The key is the 4 hex package digits plus the Base64 of the version-free type name.
            // Example: package code 7261 gives the prefix 1C5D.
            license = GetRunTimeLicenseFromAppDomain(product, licensedComponentType);
            if (license != null)
                return 0;

            // With a usable entry assembly only that assembly is searched, and licenseLocation is
            // set even when no license is found.
            var entryAssembly = Assembly.GetEntryAssembly();
            // Dynamic assemblies are skipped because their manifest resources can't be read this
            // way. Entry assemblies whose name starts with the test container prefix fall through
            // to the full scan.
            if (entryAssembly != null && !(entryAssembly is AssemblyBuilder) &&
                !entryAssembly.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
            {
                license = GetRunTimeLicenseFromAssembly(entryAssembly, product, licensedComponentType);
                licenseLocation = entryAssembly;
                return 0;
            }

            // It is a transient license in a light version of Visual Studio
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // The scan returns the first loaded assembly that has a license for this key; load
            // order decides between duplicates.
            foreach (var assembly in assemblies)
            {
                if (assembly is AssemblyBuilder)
                    continue;

                var licenseInAssembly = GetRunTimeLicenseFromAssembly(assembly, product, licensedComponentType);
                if (licenseInAssembly != null)
                {
                    license = licenseInAssembly;
                    licenseLocation = assembly;
                    return 0;
                }
            }

            // Reached with license null when no assembly holds a license.
            return 0;
        }

        /// <summary>
        /// The cache is consulted before the license file. A cached null entry means no file
        /// license and returns null without reading the file again.
        /// </summary>
        internal PowerToolsLicense GetRunTimeLicenseFromAppDomain(ProductInfo product, string licensedComponentType)
        {
            LicenseData licenseData = null;
            // look for cached information
            if (!TryGetLicenseFromAppDomainCache(licensedComponentType, out licenseData))
                licenseData = RetrieveLicenseFromAppDomainCache(product, licensedComponentType);

            // Null means either no license or no permission to look, since the retrieval swallows
            // security errors.
            if (licenseData == null)
                return null;

            return licenseData.GetLicense();
        }

        /// <summary>
        /// Returns true for any cached key, including ones whose value is null, so callers can tell
        /// a known miss from a key not yet looked up.
        /// </summary>
        private bool TryGetLicenseFromAppDomainCache(string licensedComponentType, out LicenseData licenseData)
        {
            licenseData = null;
            if (_licenseDataCacheForAppDomain == null)
                return false;

            // Hashtable.ContainsKey separates a stored null from an absent key, which the indexer
            // alone can't do.
            if (_licenseDataCacheForAppDomain.ContainsKey(licensedComponentType))
            {
                licenseData = _licenseDataCacheForAppDomain[licensedComponentType] as LicenseData;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the AppDomain's license file, loads all its entries into the AppDomain cache and
        /// returns the entry for this key. Without file and environment permission it returns null
        /// and caches nothing.
        /// </summary>
        private LicenseData RetrieveLicenseFromAppDomainCache(ProductInfo product, string licensedComponentType)
        {
            LicenseData licenseData = null;

            try
            {
                // this is necessary for the AppDomain only caching to work
                new FileIOPermission(PermissionState.Unrestricted).Demand();

                // to make other caching not effective
                new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERNAME").Demand();

                // The license file path is resolved relative to the application base; both must be
                // set.
                Uri licenseFilePath = null;

                // Names without a path resolve next to the application base, e.g.
                // app.exe.licenses.
                var licenseFileName = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
                var applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                if ((licenseFileName != null) && (applicationBase != null))
                    licenseFilePath = new Uri(new Uri(applicationBase), licenseFileName);

                Stream licenseStream = null;

                if (licenseFilePath != null)
                {
                    // WebClient opens the file or web URI with the process's default credentials.
                    // The stream is used after the client is disposed.
                    using (var webClient = new WebClient())
                    {
                        webClient.Credentials = CredentialCache.DefaultCredentials;
                        licenseStream = webClient.OpenRead(licenseFilePath.ToString());
                    }
                }

                // CompareExchange lets only one of several racing threads install the cache, so
                // all of them share the same table.
                if (_licenseDataCacheForAppDomain == null)
                    Interlocked.CompareExchange(ref _licenseDataCacheForAppDomain, new Hashtable(), null);

                if (licenseStream != null)
                {
                    // The name the license file must contain is its last path segment without the
                    // extension. Example: app.exe.licenses gives app.exe.
                    var segments = licenseFilePath.Segments;
                    var lastSegment = segments[segments.Length - 1];
                    var fileName = lastSegment.Substring(0, lastSegment.LastIndexOf(".", StringComparison.OrdinalIgnoreCase));

                    licenseData = LoadLicenseData(licenseStream, fileName, product, licensedComponentType, _licenseDataCacheForAppDomain);

                    licenseStream.Close();
                }
                else
                {
                    // cache the info that there is no licence file
                    lock (_licenseDataCacheForAppDomain.SyncRoot)
                    {
                        // With no license file the miss is cached, so later calls skip the lookup.
                        _licenseDataCacheForAppDomain[licensedComponentType] = null;
                    }
                }
            }
            catch (SecurityException)
            {
            }

            return licenseData;
        }

        /// <summary>
        /// Same flow as the AppDomain lookup, but the cache is per assembly and the license comes
        /// from an embedded resource.
        /// </summary>
        internal PowerToolsLicense GetRunTimeLicenseFromAssembly(Assembly assembly, ProductInfo product, string licensedComponentType)
        {
            LicenseData licenseData = null;
            if (!TryGetLicenseFromAssemblyCache(assembly, licensedComponentType, out licenseData))
                licenseData = RetrieveLicenseFromAssemblyCache(assembly, product, licensedComponentType);

            if (licenseData == null)
                return null;

            return licenseData.GetLicense();
        }

        /// <summary>
        /// Per-assembly version of the AppDomain cache check, including its handling of null
        /// entries.
        /// </summary>
        private bool TryGetLicenseFromAssemblyCache(Assembly assembly, string licensedComponentType, out LicenseData licenseData)
        {
            licenseData = null;
            if (_licenseDataCacheForAssemblies == null)
                return false;

            var licenseDataCacheForAssembly = _licenseDataCacheForAssemblies[assembly] as Hashtable;
            if (licenseDataCacheForAssembly == null)
                return false;

            if (licenseDataCacheForAssembly.ContainsKey(licensedComponentType))
            {
                licenseData = licenseDataCacheForAssembly[licensedComponentType] as LicenseData;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the assembly's embedded .licenses resource, fills that assembly's cache from it
        /// and returns the entry for this key, caching a miss as null.
        /// </summary>
        private LicenseData RetrieveLicenseFromAssemblyCache(Assembly assembly, ProductInfo product, string licensedComponentType)
        {
            LicenseData licenseData = null;
            string assemblyLocation = null;
            Stream licenseStream = null;
            var noPermission = false;

            try
            {
                // this is necessary for the AppDomain only caching to work
                new FileIOPermission(PermissionState.Unrestricted).Demand();

                var escapedCodeBase = assembly.EscapedCodeBase;
                assemblyLocation = new Uri(escapedCodeBase).LocalPath;
                assemblyLocation = new FileInfo(assemblyLocation).Name;
            }
            catch (SecurityException)
            {
            }
            catch
            {
                // technical message: looks like the reflection is behind this and throws this exception; 
                // when assembly can not be loaded from url
                noPermission = true;
            }

            // Any failure other than a security error while reading the code base skips the
            // resource search entirely; a miss is still cached below.
            if (!noPermission)
            {
                // Tries the code-base file name first, then the assembly name with .exe, then with
                // .dll.
                if (assemblyLocation != null)
                {
                    licenseStream = ManifestResourceStreamLookup(assembly, assemblyLocation + ".licenses");
                }

                var assemblyName = DataDynamics.QuaveRen.GrapeCity.Licenses.LicenseResource.GetAssemblyName(assembly);
                if (licenseStream == null)
                {
                    assemblyLocation = assemblyName + ".exe";
                    licenseStream = ManifestResourceStreamLookup(assembly, assemblyLocation + ".licenses");
                }
                if (licenseStream == null)
                {
                    assemblyLocation = assemblyName + ".dll";
                    licenseStream = ManifestResourceStreamLookup(assembly, assemblyLocation + ".licenses");
                }
            }

            // Lazy creation safe under races, as for the AppDomain cache.
            if (_licenseDataCacheForAssemblies == null)
                Interlocked.CompareExchange(ref _licenseDataCacheForAssemblies, new Hashtable(), null);

            // Double-checked creation: only one thread adds the inner table for an assembly, and
            // any thread that lost the race re-reads it inside the lock.
            var licenseDataCacheForAssembly = _licenseDataCacheForAssemblies[assembly] as Hashtable;
            if (licenseDataCacheForAssembly == null)
            {
                lock (_licenseDataCacheForAssemblies.SyncRoot)
                {
                    licenseDataCacheForAssembly = _licenseDataCacheForAssemblies[assembly] as Hashtable;
                    if (licenseDataCacheForAssembly == null)
                    {
                        licenseDataCacheForAssembly = new Hashtable();
                        _licenseDataCacheForAssemblies[assembly] = licenseDataCacheForAssembly;
                    }
                }
            }

            {
                // assemblyLocation at this point is the name that matched a resource, and
                // LoadLicenseData checks it against the file name recorded in the resource.
                if (licenseStream != null)
                {
                    licenseData = LoadLicenseData(licenseStream, assemblyLocation, product, licensedComponentType,
                        licenseDataCacheForAssembly);
                }
                else
                {
                    // cache the info that there is no licence file
                    lock (licenseDataCacheForAssembly.SyncRoot)
                    {
                        // Caches the miss so this assembly is not searched again for this key.
                        licenseDataCacheForAssembly[licensedComponentType] = null;
                    }
                }
            }

            return licenseData;
        }

        /// <summary>
        /// Tries the exact resource name, then a case-insensitive invariant match among all
        /// resource names. With no match the second exact lookup returns null.
        /// </summary>
        private static Stream ManifestResourceStreamLookup(Assembly satellite, string name)
        {
            var stream = satellite.GetManifestResourceStream(name);
            if (stream != null)
                return stream;

            var compare = CultureInfo.InvariantCulture.CompareInfo;

            var resources = satellite.GetManifestResourceNames();
            foreach (var value in resources)
            {
                if (compare.Compare(value, name, CompareOptions.IgnoreCase) == 0)
                {
                    name = value;
                    break;
                }
            }

            return satellite.GetManifestResourceStream(name);
        }

        /// <summary>
        /// Formats the package code as uppercase hex padded to four digits. Example: 7261 gives
        /// 1C5D; a null product gives 0000.
        /// </summary>
        private static string GetRuntimePackagecodeString(ProductInfo product)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X4}", product == null ? 0 : product.PackageCode);
        }

        private static string GetRuntimePackagecodeString(string licenseRawString)
        {
            // Takes the four characters after the prefix tag. Example: {[GCLP1C5D... gives 1C5D.
            // Strings of 10 characters or fewer give an empty string.
            if (licenseRawString.Length > GcPrefixLicenseTag.Length + PackageCodeCharacterCount) // guid style string
                return licenseRawString.Substring(GcPrefixLicenseTag.Length, PackageCodeCharacterCount);

            return string.Empty;
        }

        /// <summary>
        /// Stores the tagged string in the context, where the design-time build keeps it for the
        /// component type.
        /// </summary>
        internal virtual void SaveLicenseData(LicenseContext context, ProductInfo product, Type componentType, LicenseData licenseData)
            => context.SetSavedLicenseKey(componentType, GetLicenseData(product, componentType, licenseData));

        /// <summary>
        /// Example: package code 7261 gives the prefix tag, then 1C5D, then the Base64 type name,
        /// then the Base64 license data, then the suffix tag.
        /// </summary>
        internal static string GetLicenseData(ProductInfo product, Type componentType, LicenseData licenseData)
        {
            // AssemblyQualifiedName is only available for type, while FullName is available for both type and TypeInfo
            return GcPrefixLicenseTag + GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName) + licenseData.GetData() + GcSuffixLicenseTag;
        }

        /// <summary>
        /// Removes the version info returned from AssemblyQualifiedName.
        /// This is required in order to provide the license to all historic versions, otherwise
        /// the k2 compiler will issue a warning "'XYZ.Licensed' is no valid version string.
        /// To suppress version matching specify '*' for all version numbers or remove the version number entirely and use '*' at the end."
        /// </summary>
        /// <param name="assemblyQualifiedName">a type's AssemblyQualifiedName</param>
        /// <returns>the type name and the assembly name with all version information removed, Base64 encoded</returns>
        private static string RemoveVersionInformation(string assemblyQualifiedName)
        {
            // Removes an optional .v plus digits before the version and the Version field with 2
            // to 4 numeric parts. The input first loses its spaces.
            const string regExPattern = @"(\.v\d*)?\,Version=\d*(\.\d*){1,3}";
            var regex = new Regex(regExPattern, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
            var strippedStringWithoutVersionInformed = regex.Replace(assemblyQualifiedName.Replace(" ", string.Empty), string.Empty);
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(strippedStringWithoutVersionInformed));
        }

        /// <summary>
        /// Returns the license Hashtable when the stream holds a two-element array whose first item
        /// equals fileName without case. Otherwise it returns null.
        /// </summary>
        internal virtual Hashtable DeserializeLicenseStream(Stream stream, string fileName, string licensedComponentType)
        {
            var formatter = new BinaryFormatter();
            // PermitOnly limits the deserializer to the serialization permission until the finally
            // block reverts it.
            var permissions = new SecurityPermission(SecurityPermissionFlag.SerializationFormatter);
            permissions.PermitOnly();

            try
            {
                var obj = formatter.Deserialize(stream);

                Hashtable cache = null;
                if (obj is object[])
                {
                    var array = (object[])obj;
                    // The recorded name must match the expected file name, e.g. Demo.exe, so a
                    // resource copied from another application yields null.
                    if (array[0] is string &&
                        StringComparer.InvariantCultureIgnoreCase.Compare((string)array[0], fileName) == 0)
                    {
                        cache = array[1] as Hashtable;
                    }
                }

                return cache;
            }
            finally
            {
                CodeAccessPermission.RevertPermitOnly();
            }
        }

        /// <summary>
        /// Given a string tagged for the key, keeps only the text between that tag and the next
        /// suffix tag. When no tag is found the string is left unchanged.
        /// </summary>
        private static void UnwrapGcLicenseString(string licensedComponentType, ref string rawLicenseString)
        {
            var licensedComponentTypeTag = GcPrefixLicenseTag + licensedComponentType;
            // The tag includes the full key, so only the entry for this package code and type is
            // cut out.
            var startIndex = rawLicenseString.IndexOf(licensedComponentTypeTag, StringComparison.Ordinal);
            if (startIndex >= 0)
            {
                var endIndex = rawLicenseString.IndexOf(GcSuffixLicenseTag, startIndex, StringComparison.Ordinal);
                if (endIndex >= startIndex)
                {
                    // Example: for prefix tag + 1C5D + TypeB64 + DATA + suffix tag, the result is
                    // DATA.
                    startIndex = startIndex + licensedComponentTypeTag.Length;
                    rawLicenseString = rawLicenseString.Substring(startIndex, endIndex - startIndex);
                }
            }
        }

        /// <summary>
        /// Turns a license stream into a key-to-text table, re-keying tagged entries by package
        /// code and version-free type. When deserialization fails it falls back to scanning the raw
        /// bytes.
        /// </summary>
        private Hashtable RetriveLicenseData(Stream stream, string fileName, ProductInfo product, string licensedComponentType)
        {
            // The position is saved so the fallback can re-read the stream from where
            // deserialization started.
            var curpos = stream.Position;
            try
            {
                var cache = DeserializeLicenseStream(stream, fileName, licensedComponentType);

                if (cache != null && cache.Count > 0)
                {
                    var newCache = new Hashtable();
                    foreach (var key in cache.Keys)
                    {
                        var currentLicensedComponentType = (string)key;
                        var rawLicenseString = (string)cache[key];
                        // Untagged entries keep their original key and text as they are.
                        if (rawLicenseString != null && rawLicenseString.StartsWith(GcPrefixLicenseTag, StringComparison.Ordinal))
                        {
                            // The package code comes from the stored string and not from the
                            // product, so entries of other packages get keys that match no lookup
                            // for this product.
                            currentLicensedComponentType = GetRuntimePackagecodeString(rawLicenseString) + RemoveVersionInformation(currentLicensedComponentType);
                            UnwrapGcLicenseString(currentLicensedComponentType, ref rawLicenseString);
                        }

                        // Entries with empty text are dropped rather than cached as empty
                        // licenses.
                        if (!string.IsNullOrEmpty(rawLicenseString))
                            newCache[currentLicensedComponentType] = rawLicenseString;
                    }
                    return newCache;
                }

                return cache;
            }
            catch
            {
                // The fallback reads the whole stream as ASCII text and needs the upper-cased file
                // name to appear in it.
                stream.Seek(curpos, SeekOrigin.Begin);

                var data = new byte[stream.Length];
                stream.Read(data, 0, (int)stream.Length);

                var rawLicenseString = Encoding.ASCII.GetString(data);

                // Only the requested key is extracted in this mode. Other licenses in the stream
                // are not cached.
                if (rawLicenseString.IndexOf(fileName.ToUpperInvariant(), StringComparison.Ordinal) >= 0)
                {
                    var newCache = new Hashtable();
                    UnwrapGcLicenseString(licensedComponentType, ref rawLicenseString);
                    if (!string.IsNullOrEmpty(rawLicenseString))
                        newCache[licensedComponentType] = rawLicenseString;
                    return newCache;
                }

                return null;
            }
        }

        /// <summary>
        /// Caches every entry from the stream and returns the one matching the requested key, or
        /// null. A null result is also stored under the requested key.
        /// </summary>
        internal virtual LicenseData LoadLicenseData(Stream stream, string fileName, ProductInfo product, string licensedComponentType, IDictionary licenseDataCache)
        {
            var cache = RetriveLicenseData(stream, fileName, product, licensedComponentType);

            LicenseData currentLicenseData = null;

            if (cache != null)
            {
                // Each entry gets its own LicenseData. Its text is decoded only later, when
                // GetLicense is called.
                foreach (DictionaryEntry entry in cache)
                {
                    var key = (string)entry.Key;
                    if (key != null)
                    {
                        var licenseData = new LicenseData((string)entry.Value);

                        lock (licenseDataCache.SyncRoot)
                        {
                            licenseDataCache[key] = licenseData;
                        }

                        // Matching decodes both keys and compares them without case, so keys that
                        // differ only in casing still match.
                        if (LicensedComponentTypeEquals(key, licensedComponentType, product))
                            currentLicenseData = licenseData;
                    }
                }
            }

            // caching non-exist licenses
            if (currentLicenseData == null)
            {
                // Caching the miss keeps later lookups from reading the stream again.
                lock (licenseDataCache.SyncRoot)
                {
                    licenseDataCache[licensedComponentType] = null;
                }
            }

            return currentLicenseData;
        }

        /// <summary>
        /// Both keys must start with this product's hex package code. The Base64 type names after
        /// it are decoded and compared without case.
        /// </summary>
        private static bool LicensedComponentTypeEquals(string licensedComponentType1, string licensedComponentType2, ProductInfo product)
        {
            var packageCodeString = GetRuntimePackagecodeString(product);
            // Example: with prefix 1C5D, a key starting with 1C6E returns false without decoding.
            if (!licensedComponentType1.StartsWith(packageCodeString) || !licensedComponentType2.StartsWith(packageCodeString))
                return false;

            try
            {
                // Invalid Base64 or invalid text returns false instead of throwing.
                string decodedLicensedComponentType1 = Encoding.ASCII.GetString(Convert.FromBase64String(licensedComponentType1.Substring(packageCodeString.Length)));
                string decodedLicensedComponentType2 = Encoding.ASCII.GetString(Convert.FromBase64String(licensedComponentType2.Substring(packageCodeString.Length)));
                return string.Equals(decodedLicensedComponentType1, decodedLicensedComponentType2, StringComparison.InvariantCultureIgnoreCase);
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

        /// <summary>
        /// Starts the activation executable named in the resources with -j and the product guid.
        /// Any failure, whether resolving the name or starting the process, is swallowed.
        /// </summary>
        internal static void RunActivateTool(ProductInfo product)
        {
            try
            {
                try
                {
                    Process.Start(DataDynamics.QuaveRen.GrapeCity.Licenses.LicenseResource.GetCoreLicenseExecutableName(), "-j " + product.Guid);
                }
                catch
                {
                    /* Process Error */
                }
            }
            catch
            {
                /* Resource Error */
            }
        }

        /// <summary>
        /// Creates the component under one design-time context shared by the whole AppDomain, so
        /// every instance created this way uses the same context.
        /// </summary>
        public static object CreateInstanceWithDesigntime(Type type)
        {
            if (_designtimeContext == null)
                _designtimeContext = new DesigntimeLicenseContext();

            return LicenseManager.CreateWithContext(type, _designtimeContext);
        }

        public static object CreateInstanceWithDesigntime(Type type, params object[] args)
        {
            if (_designtimeContext == null)
                _designtimeContext = new DesigntimeLicenseContext();

            return LicenseManager.CreateWithContext(type, _designtimeContext, args);
        }

        /// <summary>
        /// A term key has exactly 24 characters with '4' at index 20. Keys of any other length,
        /// null or empty give false.
        /// </summary>
        internal static bool IsTermSerialKey(string serialKey)
        {
            var result = false;
            if (string.IsNullOrEmpty(serialKey))
                return result;

            const short serialKeyLength = 24;
            if (serialKey.Length != serialKeyLength)
                return result;

            // index 21st, if it is '4', Term; if '1', Life.
            const short indexOfTypeChar = 20;
            // Example: a 24-character key whose 21st character is '4' is a term key; with '1'
            // there it is not.
            if (serialKey[indexOfTypeChar] == '4')
                result = true;

            return result;
        }

        /// <summary>
        /// Returns the last comma-separated part of the assembly's display name as it stands.
        /// </summary>
        protected static string GetPublicKeyToken(Assembly assembly)
        {
            //Remarks
            //The AssemblyName object returned by this method provides detailed information about an assembly. 
            //The GetName(Boolean) and FullName properties of that object expose an assembly's display name, 
            //which has the following format:
            //name, Version=majorVersion.minorVersion.buildNumber.revision, 
            //Culture=culturename|neutral, PublicKeyToken=publicKeyToken
            var name = assembly.FullName;
            // get public key token string
            var splitString = name.Split(new[] { ',' });
            if (splitString == null || splitString.Length == 0)
                return string.Empty;

            return splitString[splitString.Length - 1];
        }

        /// <summary>
        /// True only when the entry assembly's full display name equals one of three fixed names,
        /// compared without case. The names include the version and key token, so any other build
        /// reads as false.
        /// </summary>
        internal static bool IsAppToolsLicensingMode
        {
            get
            {
                var ea = Assembly.GetEntryAssembly();
                if (ea != null)
                {
                    var assemblyFullName = ea.GetName().FullName;
                    // ignore case-sensitive
                    var comparer = StringComparer.InvariantCultureIgnoreCase;
                    if (comparer.Equals(assemblyFullName,
                            "GrapeCity.QuaveRen.Viewer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")
                        ||
                        comparer.Equals(assemblyFullName,
                            "GrapeCity.QuaveRen.Designer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")
                        ||
                        comparer.Equals(assemblyFullName,
                            "GrapeCity.QuaveRen.WpfViewer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Reads the package code value under EditonKey. A missing key or value counts as the
        /// standard code, while text that doesn't parse leaves 0 and gives None.
        /// </summary>
        internal static QuaveRenEdition GetEdition()
        {
            ushort edition = 0;
            using (var key = Registry.ClassesRoot.OpenSubKey(EditonKey))
            {
                object value = null;
                if (key != null)
                    value = key.GetValue("SAPackage");

                if (value != null)
                    ushort.TryParse(value.ToString(), out edition);
                else
                    edition = StandardPackageCode; // Standard 
            }

            // Only the standard and professional codes map to editions; every other value gives
            // None.
            switch (edition)
            {
                case StandardPackageCode: return QuaveRenEdition.Standard;
                case ProfessionalPackageCode: return QuaveRenEdition.Professional;
                default: return QuaveRenEdition.None;
            }
        }
    }
}
