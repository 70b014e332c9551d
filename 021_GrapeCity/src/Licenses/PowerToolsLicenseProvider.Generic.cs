/*
 * Supplies component licenses to the .NET LicenseManager. At design time, GetLicense builds a
 * license from registry records that are decoded and checked through native functions bound in
 * sac. At run time, it looks for a license string embedded in a .licenses resource or in the
 * AppDomain license file. Design-time licenses are serialized by LicenseData into a tagged string
 * saved in the LicenseContext, and at run time that string is found by a key made of the product's
 * package code and the component's versionless type name. Static hashtables cache lookups,
 * including null entries for misses, and trial day counts are kept in matching registry and file
 * copies guarded by a named cross-process event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using GrapeCity.QuaveRen.Licensing;
using System.Reflection.Emit;
using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract partial class PowerToolsLicenseProvider : LicenseProvider
	{
		#region License

		#region Const Definition

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MAXDAYSDESIGNTIME = 20;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MAXDAYSDESIGNTIMEFORSPECIALCONTROL = 30;
		/// <summary>
		/// Length of the run-time trial in days, counted from the compile date in
		/// DeserializeLicense: a license compiled 5 days ago gets 20 - 5 = 15 remaining days, and
		/// one compiled 20 or more days ago is marked expired.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MAXDAYSRUNTIME = 20;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MAXINTERVAL = 30;

		#region GS Consts

		private const int PackageCodeCharacterCount = 4;

		/// <summary>
		/// Together with GcPrefixLicenseTag this brackets each saved license string as prefix +
		/// 4-hex package code + encoded type name + data + suffix; GetLicenseData writes that
		/// layout and UnwrapGcLicenseString and RetriveLicenseData search for it.
		/// </summary>
		private const string GcSuffixLicenseTag = "GCLP]}";
		private const string GcPrefixLicenseTag = "{[GCLP";
		#endregion

		#region Names
		/// <summary>
		/// Appended to a candidate path or file name by GetSavedLicense to find a companion license
		/// assembly, either by partial name or, with ResultDllSuffix, as a file next to the
		/// original.
		/// </summary>
		public const string ResultNameSuffix = ".GrapeCity.Licenses";
		public const string ResultDllSuffix = ".GrapeCity.Licenses.dll";
		#endregion
		#endregion

		#region Variables
		/// <summary>
		/// Set by CreateShowDialogDummy after a dialog has been shown; IsShowDialogDummyCreated
		/// tests it for null, so once set it stops further dialogs in this AppDomain except in the
		/// design-time end-application case of AllowShowDialog.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static ShowDialogDummy _showDialogDummy;

		/// <summary>
		/// Maps a licensed component type key to its LicenseData, or to null when the AppDomain
		/// license file was searched without a match, so later lookups return at once instead of
		/// rereading the file. It is created lazily with Interlocked.CompareExchange so that
		/// concurrent first callers share one table.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Hashtable _licenseDataCacheForAppDomain;

		/// <summary>
		/// Two-level cache: each Assembly maps to its own Hashtable of licensed component type key
		/// to LicenseData, with null values recording a miss for that assembly.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Hashtable _licenseDataCacheForAssemblies;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Regex _typePatternRegex = new Regex(@"(\.v\d*)?\,Version=\d*(\.\d*){1,3}",
			RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

		/// <summary>
		/// Memo table for RemoveVersionInformation keyed by the full assembly-qualified name; every
		/// access is made under its SyncRoot.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Hashtable _licenseDataCacheForType = new Hashtable();

		/// <summary>
		/// Shared context created on first use by CreateInstanceWithDesigntime, so licenses
		/// requested through it see design-time usage mode.
		/// </summary>
		private static System.ComponentModel.Design.DesigntimeLicenseContext _designtimeContext;
		#endregion

		#endregion

		/// <summary>
		/// Loads a native library extracted from an embedded resource and binds its exports to
		/// delegates once, in the static constructor. The internal wrappers below are the only way
		/// the rest of this class reaches those functions.
		/// </summary>
		internal class sac
		{

		#region Fields

		#region Unmanaged Functions

		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
		private static extern IntPtr LoadLibrary(string lpFileName);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", SetLastError = true)]
		private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

		[DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
		static extern bool FreeLibrary(IntPtr hModule);
		#endregion

		#region External Variable
		/// <summary>
		/// Module handle from LoadResource; it is IntPtr.Zero when the extracted file fails the
		/// digest check in LoadLibraryImpl, and then GetProcAddress finds nothing, so the delegates
		/// stay null.
		/// </summary>
		private static IntPtr instance;

		private delegate UInt32 CheckLicenseDelegate(Int16 wVendorCode, Int16 wPackageCode, string strProductKey,
			string strAuthenticationNumber, string strLicenseKey, UInt16[] pwCookies);


		/// <summary>
		/// Flag bits in the native status value, tested by masking in GetLicenseKeyInfo rather than
		/// by equality, so one status can carry several flags.
		/// </summary>
		internal enum ReturnCode : uint
		{
			LICENSE_INVALID = 0x80000000,
			LICENSE_FULLFUNCTION = 0x8000,
			LICENSE_EXPIRED = 0x4000,
		}

		
		private delegate bool MD5HashDelegate(byte[] lpbyte, uint dwSize, byte[] lpHash);
		


		/// <summary>
		/// Callers pass the data length in pdwSize and the buffer capacity in dwLen, and read the
		/// updated pdwSize as the encrypted length (EncryptDaysLeft allocates twice the input for
		/// this).
		/// </summary>
		private delegate uint EncryptDelegate(byte[] lpbyte, string strKey, ref uint pdwSize, uint dwLen);
		

		/// <summary>
		/// Decrypts in place; callers pass the cipher length in pdwSize and read the updated
		/// pdwSize as the plain length, and GetProductLicenseBytes and GetProductInstallDate treat
		/// a zero return as success.
		/// </summary>
		private delegate uint DecryptDelegate(byte[] lpbyte, string strKey, ref uint pdwSize);

		private delegate Int32 GetProductKeyTypeDelegate(string strProductKey, Int32 dwVendorCode, Int32 dwPackageCode);

		/// <summary>
		/// Each of these stays null when its export is not found or when binding throws, which is
		/// why CheckLicense, MD5Hash and GetProductKeyType check for null before calling.
		/// </summary>
		private static CheckLicenseDelegate CheckLicenseMethod;
		private static MD5HashDelegate MD5HashMethod;
		private static EncryptDelegate EncryptMethod;
		private static DecryptDelegate DecryptMethod;
		private static GetProductKeyTypeDelegate GetProductKeyTypeMethod;
		#endregion
		#endregion


		#region Init Methods
		/// <summary>
		/// Runs before any member of sac is used. LoadResource runs first because every GetAddress
		/// call resolves against its handle; an exception while binding is swallowed, so any fields
		/// not yet assigned remain null instead of failing type initialization.
		/// </summary>
		static sac()
		{
			instance = LoadResource();

			try
			{
				CheckLicenseMethod = (CheckLicenseDelegate)GetAddress<CheckLicenseDelegate>("CheckLicense");
				MD5HashMethod = (MD5HashDelegate)GetAddress<MD5HashDelegate>("MD5Hash");
				EncryptMethod = (EncryptDelegate)GetAddress<EncryptDelegate>("Encrypt");
				DecryptMethod = (DecryptDelegate)GetAddress<DecryptDelegate>("Decrypt");
				GetProductKeyTypeMethod = (GetProductKeyTypeDelegate)GetAddress<GetProductKeyTypeDelegate>("CheckProductKeyType");
			}
			catch (Exception)
			{ }
		}
		#endregion


		#region GS Methods

		/// <summary>
		/// Reports LICENSE_INVALID when the export is unbound. The unsigned codes are cast to Int16
		/// to fit the native signature; the cast keeps the bit pattern, so 0xFFFF becomes -1.
		/// </summary>
		internal static ReturnCode CheckLicense(UInt16 wVendorCode, UInt16 wPackageCode, string strProductKey, string strAuthenticationNumber, string strLicenseKey, UInt16[] pwCookies)
		{
			if (CheckLicenseMethod == null)
				return ReturnCode.LICENSE_INVALID;
			return (ReturnCode)CheckLicenseMethod((Int16)wVendorCode, (Int16)wPackageCode, strProductKey, strAuthenticationNumber, strLicenseKey, pwCookies);
		}

		/// <summary>
		/// Returns false when the export is unbound; otherwise it writes the digest into lpHash.
		/// </summary>
		internal static bool MD5Hash(
			byte[] lpbyte,
			UInt32 dwSize,
			byte[] lpHash)
		{
			if (MD5HashMethod == null)
				return false;
			return MD5HashMethod(lpbyte, dwSize, lpHash);
		}

		internal static UInt32 Encrypt(
			byte[] lpbyte,
			string strKey,
			ref UInt32 pdwSize,
			UInt32 dwLen)
		{
			// Passes straight through; EncryptDaysLeft ignores the return value and relies on the
			// updated pdwSize.
			return EncryptMethod(lpbyte, strKey, ref pdwSize, dwLen);
		}

		internal static UInt32 Decrypt(
			byte[] lpbyte,
			string strKey,
			ref UInt32 pdwSize)
		{
			return DecryptMethod(lpbyte, strKey, ref pdwSize);

		}

		/// <summary>
		/// Maps the native integer result onto KeyType and returns KeyType.Unknown when the export
		/// is unbound. Note that the product key comes first here, unlike in
		/// LicenseService.GetProductKeyType.
		/// </summary>
		internal static KeyType GetProductKeyType(string strProductKey, Int32 dwVendorCode, Int32 dwPackageCode)
		{


			if (GetProductKeyTypeMethod == null)
				return KeyType.Unknown;
			return (KeyType)GetProductKeyTypeMethod(strProductKey, dwVendorCode, dwPackageCode);
		}

		#endregion
		[System.Security.SecuritySafeCritical]
		private static IntPtr LoadResource()
		{
			var fileName = IntPtr.Size == 4 ? "gsac" : "gsac64";
			var asmName = typeof(sac).Assembly.GetName();
			var workdir = Path.Combine(Path.GetTempPath(), "gsac." + asmName.Name + "_" + asmName.Version);
			if(!Directory.Exists(workdir))
				Directory.CreateDirectory(workdir);
			var filePath = Path.Combine(workdir, fileName + ".dll");

			// An existing file is loaded without rewriting, so the digest check in LoadLibraryImpl
			// is what guards against a changed file left from earlier runs.
			if (File.Exists(filePath))
				return LoadLibraryImpl(filePath);

			byte[] dll = IntPtr.Size == 4 ? StaticResource.gsac : StaticResource.gsac64;
			// A failed write, for example when another process holds the file open, is ignored,
			// and the load below is still attempted on whatever file is present.
			try
			{
				using (Stream fwriter = File.Create(filePath))
				{
					fwriter.Write(dll, 0, dll.Length);
				}
			}
			catch { }

			IntPtr libraryHandle = IntPtr.Zero;
			try
			{
				libraryHandle = LoadLibraryImpl(filePath);
			}
			catch (Exception)
			{
				throw;
			}


			return libraryHandle;
		}

		/// <summary>
		/// Computes the SHA1 of the file and encodes it as Base64; it loads the library only when
		/// that digest equals one of the two fixed values, and otherwise returns IntPtr.Zero
		/// without loading.
		/// </summary>
		private static IntPtr LoadLibraryImpl(string dllPath)
		{
			var sha1 = HashAlgorithm.Create("SHA1");
			var hash = string.Empty;
			using (FileStream fs = File.OpenRead(dllPath))
			{
				hash = Convert.ToBase64String(sha1.ComputeHash(fs));
			}

			if (hash != "l4zCzhF+phrg94peSK6Lp1ewLlE=" && hash != "tEJauuqI9H+JgorNN8Qey3ahJHo=")
			{
				return IntPtr.Zero;
			}

			return LoadLibrary(dllPath);
		}

		/// <summary>
		/// Looks up the export by name in the loaded module and wraps it as a delegate of type T;
		/// it returns null when the export is absent, including when the module handle is zero.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		private static Delegate GetAddress<T>(string functionname)
		{
			IntPtr address = PowerToolsLicenseProvider.sac.GetProcAddress(PowerToolsLicenseProvider.sac.instance, functionname);
			if (address == IntPtr.Zero)
				return null;

			return Marshal.GetDelegateForFunctionPointer(address, typeof(T));
		}
	}

		/// <summary>
		/// All of its work happens in the constructor, which synchronously calls the design-time or
		/// run-time dialog of the provider. Storing the instance in _showDialogDummy then marks
		/// that a dialog was shown.
		/// </summary>
		private class ShowDialogDummy
	{
		public ShowDialogDummy(LicenseUsageMode actualUsageMode, PowerToolsLicenseProvider provider, 
			Type componentType, ProductInfo product, ref PowerToolsLicense license,
			Assembly licenseLocation, Object instance)
		{
			if (actualUsageMode == LicenseUsageMode.Designtime)
				provider.ShowDesignTimeLicenseDialog(componentType, product, license, instance);
			else
				provider.ShowRunTimeLicenseDialog(componentType, license, licenseLocation, instance);
		}
	}
		#region License Data Part
		/// <summary>
		/// Carries a license in one of two directions: built from a PowerToolsLicense, GetData
		/// produces the Base64 text saved at design time; built from that text, GetLicense rebuilds
		/// the license at run time.
		/// </summary>
		internal class LicenseData
		{
			#region Variables
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PowerToolsLicense _license;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private string _data;
			#endregion

			#region Constructors
			public LicenseData(PowerToolsLicense license)
			{
				_license = license;
			}

			public LicenseData(string encryptedData)
			{
				_data = encryptedData;
			}
			#endregion

			#region Methods
			/// <summary>
			/// Serializes the held license and encodes the scrambled bytes as Base64; this is the
			/// payload GetLicenseData places between the tags.
			/// </summary>
			public string GetData()
			{
				var logicalPackageAndSpecificControlName = SerializeLicense(_license);
				var data = Convert.ToBase64String(logicalPackageAndSpecificControlName);
				return data;
			}

			/// <summary>
			/// Returns null for empty text and for any failure in Base64 decoding or
			/// deserialization, so a corrupt embedded license reads as no license.
			/// </summary>
			[DebuggerNonUserCode]
			public PowerToolsLicense GetLicense()
			{
				if (string.IsNullOrEmpty(_data))
					return null;
				try
				{
					var bytes = Convert.FromBase64String(_data);
					return DeserializeLicense(bytes);
				}
				catch
				{
					return null;
				}
			}

			/// <summary>
			/// Writes the fields in a fixed order that DeserializeLicense must read back
			/// identically, then XORs each byte with the low byte of its index. For example, 0x41
			/// at index 3 becomes 0x42, and index 256 XORs with 0.
			/// </summary>
			private static byte[] SerializeLicense(PowerToolsLicense license)
			{
				var ms = new System.IO.MemoryStream();
				var writer = new System.IO.BinaryWriter(ms, Encoding.UTF8);
				writer.Write(license.LicenseKey);
				writer.Write(license.Exist);
				writer.Write(license.Valid);
				writer.Write(license.FullFunction);
				writer.Write(license.Expired);
				writer.Write(license.CompiledDate.Ticks);
				writer.Write(license.ComputerName);
				writer.Write(license.IsPRO);
				writer.Flush();
				writer.Close();

				var result = ms.ToArray();
				for (int i = 0; i < result.Length; i++)
					result[i] ^= (byte)i;
				return result;
			}

			/// <summary>
			/// Undoes the index XOR in place, which alters the caller's array, then reads the
			/// fields in the order SerializeLicense wrote them. The expiry state is recomputed
			/// against today's date rather than trusted as stored.
			/// </summary>
			private static PowerToolsLicense DeserializeLicense(byte[] licenseData)
			{
				for (int i = 0; i < licenseData.Length; i++)
					licenseData[i] ^= (byte)i;
				var ms = new System.IO.MemoryStream(licenseData);
				var reader = new System.IO.BinaryReader(ms, Encoding.UTF8);
				string productKey = reader.ReadString();
				bool licenseExist = reader.ReadBoolean();
				bool licenseValid = reader.ReadBoolean();
				bool licenseFullFunction = reader.ReadBoolean();
				bool licenseExpired = reader.ReadBoolean();
				long compiledDateTicks = reader.ReadInt64();
				string computerName = reader.ReadString();
				bool isPRO = reader.ReadBoolean();
				reader.Close();
				var compiledDate = new DateTime(compiledDateTicks).Date;

				// Only an existing, valid, not full-function and not yet expired license gets a
				// day count. A compile date in the future, or 20 or more days back, sets it to 0
				// and marks the license expired; any other license keeps 0 days and its stored
				// flags.
				int remainingDays = 0;
				if (licenseExist)
				{
					if (licenseValid && !licenseFullFunction && !licenseExpired)
					{
						var today = DateTime.Today;
						if (today >= compiledDate)
						{
							remainingDays = MAXDAYSRUNTIME - (today - compiledDate).Days;
							if (remainingDays <= 0)
							{
								remainingDays = 0;
								licenseExpired = true;
							}
						}
						else
						{
							remainingDays = 0;
							licenseExpired = true;
						}
					}
				}

				// The recomputed expiry and day count are used, and the usage mode is always
				// Runtime whatever mode the license was saved in.
				return new PowerToolsLicense(LicenseUsageMode.Runtime, productKey, licenseExist, licenseValid,
					licenseFullFunction, licenseExpired, remainingDays, new DateTime(compiledDateTicks).Date, computerName, isPRO);
			}
			#endregion
		}
		#endregion

		#region GS Part

		/// <summary>
		/// Reads the install-date and license-key records from the registry, decrypts them through
		/// sac and checks their checksums and HMACs. It also keeps the design-time trial day count
		/// in a registry value and a file that must agree.
		/// </summary>
		private static class LicenseService
		{

			private static Object _daysFileLockObject = new Object();

			#region Key

			/// <summary>
			/// A key is valid when the LICENSE_INVALID bit of the native status is clear. Its key
			/// type is reported only when the LICENSE_FULLFUNCTION bit is set and the key type is
			/// not Trial: status 0x8000 with a Pro key gives (true, Pro), while status 0x80000000
			/// gives (false, Trial).
			/// </summary>
			internal static ILicenseKeyInfo GetLicenseKeyInfo(ProductInfo product, ProductLicenseKey productLicenseKey)
			{
				KeyType keyType = KeyType.Trial;

				keyType = PowerToolsLicenseProvider.LicenseService.GetProductKeyType(product.VendorID, product.PackageID, productLicenseKey.ProductKey);

				var statusValue = PowerToolsLicenseProvider.sac.CheckLicense(product.VendorID, product.PackageID, productLicenseKey.ProductKey, productLicenseKey.AuthenticationNumber, productLicenseKey.LicenseKey, null);

				bool valid = (((uint)statusValue & (uint)PowerToolsLicenseProvider.sac.ReturnCode.LICENSE_INVALID)) == 0;
				bool boolFullFunction = ((uint)statusValue & (uint)PowerToolsLicenseProvider.sac.ReturnCode.LICENSE_FULLFUNCTION) != 0;

				if (boolFullFunction && keyType != KeyType.Trial)
					return new DefaultLicenseInfo(valid, keyType);
				return new DefaultLicenseInfo(valid, KeyType.Trial);
			}

			/// <summary>
			/// Reorders the arguments for sac.GetProductKeyType; the Trial initial value is
			/// overwritten by the call.
			/// </summary>
			internal static KeyType GetProductKeyType(UInt16 vendorId, UInt16 packageId, string productKey)
			{

				KeyType keyType = KeyType.Trial;

				
				keyType = PowerToolsLicenseProvider.sac.GetProductKeyType(productKey, vendorId, packageId);

				return keyType;
			}

			/// <summary>
			/// Reads the default binary value of Licenses\&lt;guid&gt; under HKEY_CLASSES_ROOT,
			/// falling back to the Wow6432Node copy. A missing key or value, or any exception,
			/// gives NotExist, and a successful decode still becomes Damaged when the identity file
			/// check fails.
			/// </summary>
			internal static RegistryStatus GetProductLicenseKey(ProductInfo product, out ProductLicenseKey licenseKey)
			{
				try
				{
					using (var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
						@"Licenses\" + product.Guid)
						?? Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
						@"Wow6432Node\Licenses\" + product.Guid))
					{
						byte[] bytes = null;
						if (key != null)
						{
							bytes = key.GetValue(string.Empty) as byte[];
						}

						if (bytes != null)
						{
							var ret = GetProductLicenseBytes(product, bytes, out licenseKey);

							if (ret == RegistryStatus.Success)
							{
								if (!IsLicenseValid(product.Guid, bytes))
									return RegistryStatus.Damaged;
							}
							return ret;
						}
					}
				}
				catch { }

				licenseKey = null;
				return RegistryStatus.NotExist;
			}

			/// <summary>
			/// Keys an HMAC-SHA1 with the ASCII product guid. The hex of the guid's own HMAC names
			/// a folder under the common application data IsolatedIdentities directory, and the
			/// identity.dat file there must begin with the HMAC of the registry bytes. A missing or
			/// empty file, or any exception, returns false.
			/// </summary>
			private static bool IsLicenseValid(string productGuid, byte[] licenseData)
			{
				try
				{
					var asciiBytes = Encoding.ASCII.GetBytes(productGuid);
					var hmac = new System.Security.Cryptography.HMACSHA1(asciiBytes);
					var dirName = hmac.ComputeHash(asciiBytes);

					var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IsolatedIdentities");

					path = System.IO.Path.Combine(path, GetHexString(dirName));
					path = System.IO.Path.Combine(path, "identity.dat");

					if (System.IO.File.Exists(path))
					{
						using (var stream = System.IO.File.OpenRead(path))
						{
							if (stream.Length > 0)
							{
								var buffer = new byte[stream.Length];
								stream.Read(buffer, 0, buffer.Length);
								var hash = hmac.ComputeHash(licenseData);
								for (int k = 0; k < hash.Length; k++)
								{
									if (hash[k] != (byte)buffer[k])
										return false;
								}
								return true;
							}
						}
					}
				}
				catch
				{
				}
				return false;
			}

			/// <summary>
			/// Two lower-case hex digits per byte, so a 20-byte HMAC gives a 40-character folder
			/// name.
			/// </summary>
			private static string GetHexString(byte[] bytes)
			{
				var sb = new StringBuilder();
				foreach (byte b in bytes)
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}

			/// <summary>
			/// Record layout: 20 leading bytes, then ciphertext decrypted with a key derived from
			/// the product guid. After decryption, bytes 0-3 are a mask, the middle bytes are the
			/// masked text, and the last byte is a checksum. The text must be 84 ASCII characters:
			/// product key, authentication number, license key and an 8-digit date.
			/// </summary>
			private static RegistryStatus GetProductLicenseBytes(ProductInfo product, byte[] authLicenseDataBytes, out ProductLicenseKey licenseKey)
			{
				licenseKey = null;

				if (authLicenseDataBytes != null)
				{
					// With 20 bytes or fewer there is no ciphertext after the leading block.
					if (authLicenseDataBytes.Length <= 20)
						return RegistryStatus.Damaged;

					var hashCode = new byte[20];
					Array.Copy(authLicenseDataBytes, 0, hashCode, 0, 20);

					// The buffer is fixed at 1024 bytes, so registry data over 1044 bytes makes
					// Array.Copy throw, which GetProductLicenseKey turns into NotExist.
					var cipherText = new byte[1024];
					uint cipherTextLength = (uint)(authLicenseDataBytes.Length - 20);
					Array.Copy(authLicenseDataBytes, 20, cipherText, 0, cipherTextLength);

					//解密cookie
					if (PowerToolsLicenseProvider.sac.Decrypt(cipherText, product.Guid + "-LICENSE-KEY-SUFFIX-PLACEHOLDER", ref cipherTextLength) == 0)
					{
						var random = new byte[4];
						Array.Copy(cipherText, 0, random, 0, 4);

						var plainText = new List<byte>();
						byte hash = 0;

						// Stops before the last byte, which holds the checksum. Byte i is unmasked
						// with random[i % 4] (byte 5 uses random[1]); the checksum is taken at
						// that stage, before the low byte of PackageID is XORed out.
						for (int i = 4; i < (int)(cipherTextLength - 1); i++)
						{
							var rand = random[i % random.Length];
							var cipher = cipherText[i];

							cipher = (byte)(cipher ^ rand);

							hash = (byte)(hash ^ cipher);

							cipher = (byte)(cipher ^ (byte)product.PackageID);
							plainText.Add(cipher);
						}

						// The XOR of all unmasked bytes must equal the final byte, so any change
						// to a single masked byte is reported as Damaged.
						var hashVal = cipherText[cipherTextLength - 1];
						if (hash != hashVal)
						{
							return RegistryStatus.Damaged;
						}

						var plainString = System.Text.Encoding.ASCII.GetString(plainText.ToArray());
						// 24 + 24 + 28 + 8 = 84. Any other length, like a failed decrypt, falls
						// through to Damaged.
						if (plainString.Length == (24 + 24 + 28 + 8))
						{
							licenseKey = new ProductLicenseKey(plainString.Substring(0, 24), plainString.Substring(24, 24), plainString.Substring(48, 28), ConvertStringToDateTime(plainString.Substring(76, 8)));
							return RegistryStatus.Success;
						}

					}
					return RegistryStatus.Damaged;
				}
				return RegistryStatus.NotExist;
			}

			#endregion

			#region Days

			/// <summary>
			/// Reads the default binary value of the product's Uninstall key under
			/// HKEY_LOCAL_MACHINE, or its Wow6432Node copy. Only a missing key gives NotExist; a
			/// missing value or any decode exception is caught and gives Damaged.
			/// </summary>
			internal static RegistryStatus GetProductInstallDate(string productGuid, out DateTime installDate)
			{
				installDate = default(DateTime);

				try
				{
					using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
						@"Software\Microsoft\Windows\CurrentVersion\Uninstall\{" + productGuid + "}")
						?? Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
						@"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{" + productGuid + "}"))
					{
						if (key == null)
							return RegistryStatus.NotExist;

						byte[] bytes = key.GetValue(string.Empty) as byte[];

						return GetProductInstallDate(productGuid, bytes, out installDate);
					}
				}
				catch
				{
					return RegistryStatus.Damaged;
				}
			}

			/// <summary>
			/// After decryption, byte 0 is a checksum, bytes 1-20 are an HMAC-SHA1 keyed by the
			/// ASCII guid, and bytes 21-28 are the 8 date characters stored bitwise inverted. Fewer
			/// than 29 decrypted bytes make Array.Copy throw.
			/// </summary>
			internal static RegistryStatus GetProductInstallDate(string productGuid, byte[] installDateBytes, out DateTime installDate)
			{
				installDate = default(DateTime);

				var encryptedData = new byte[1024];
				Array.Copy(installDateBytes, 0, encryptedData, 0, installDateBytes.Length);
				uint encryptedDataLength = (uint)installDateBytes.Length;

				//解密cookie
				if (PowerToolsLicenseProvider.sac.Decrypt(encryptedData, productGuid + "-LICENSE-KEY-SUFFIX-PLACEHOLDER", ref encryptedDataLength) == 0)
				{
					var data = new byte[encryptedDataLength];
					Array.Copy(encryptedData, 0, data, 0, data.Length);

					byte checksum = data[0];

					var codeHash = new byte[20];
					Array.Copy(data, 1, codeHash, 0, 20);

					var plainText = new byte[8];
					Array.Copy(data, 21, plainText, 0, 8);

					// The HMAC is taken over the still-inverted stored bytes, so it must be
					// checked before the inversion below.
					var hmac = new System.Security.Cryptography.HMACSHA1(System.Text.Encoding.ASCII.GetBytes(productGuid));
					var hash = hmac.ComputeHash(plainText);
					for (int k = 0; k < hash.Length; k++)
					{
						if (hash[k] != (byte)codeHash[k])
						{
							return RegistryStatus.Damaged;
						}
					}

					// Each byte is inverted back to an ASCII digit and folded into an XOR checksum
					// that must equal byte 0; for example, stored 0xCF becomes 0x30, the digit
					// '0'.
					byte sum = 0;
					for (int k = 0; k < plainText.Length; k++)
					{
						plainText[k] = (byte)~plainText[k];
						sum = (byte)(sum ^ plainText[k]);
					}

					if (checksum != sum)
					{
						return RegistryStatus.Damaged;
					}

					var plainString = System.Text.Encoding.ASCII.GetString(plainText);
					if (plainString.Length == 8)
					{
						installDate = ConvertStringToDateTime(plainString);
						return RegistryStatus.Success;
					}
				}

				return RegistryStatus.Damaged;
			}

			internal enum RegistryStatus
			{
				Success = 0,
				NotExist = 1,
				Damaged = 2,
			}

			/// <summary>
			/// Expects eight digits as a four-digit year, two-digit month and two-digit day.
			/// Non-digit text throws FormatException and an impossible month or day throws
			/// ArgumentOutOfRangeException, both caught by the registry callers.
			/// </summary>
			private static DateTime ConvertStringToDateTime(string dateString)
			{
				int year = Convert.ToInt32(dateString.Substring(0, 4));
				int month = Convert.ToInt32(dateString.Substring(4, 2));
				int day = Convert.ToInt32(dateString.Substring(6, 2));
				return new DateTime(year, month, day);
			}

			/// <summary>
			/// Tracks a 30-day trial counted from the authentication date, stored both as the Data
			/// value under HKEY_CURRENT_USER\SAIdentities\&lt;guid&gt;\&lt;key&gt; and as Data.dat
			/// under the same path in local application data. It returns false when the stored
			/// copies disagree or look tampered with, and returns true with daysLeft -1 when the
			/// trial is over.
			/// </summary>
			internal static bool CheckDaysLeft(string guid, string productKey, DateTime authenticationDate, out int daysLeft)
			{
				var registryPath = String.Join(@"\", "SAIdentities", guid, productKey);
				var isoAppFolder = String.Join(@"\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), registryPath);
				var isoFilePath = String.Join(@"\", isoAppFolder, "Data.dat");
				// The named event starts signaled and auto-resets, so it acts as a cross-process
				// lock: WaitOne lets one caller through and Set in the finally block releases the
				// next.
				EventWaitHandle mutex = new EventWaitHandle(true, EventResetMode.AutoReset, @"AR_LICENSE_MUTEX");
				try
				{
					mutex.WaitOne();

					var isoRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryPath, true);
					var isoFileExist = File.Exists(isoFilePath);
					FileStream file = null;

					// if both registry and files are missing then license hasn't been checked before
					bool firstCheck = isoRegKey == null && !isoFileExist;
					var today = DateTime.Today;
					// On the first check the count starts at the full 30 days and is written to
					// both stores below.
					daysLeft = 30;

					if (firstCheck)
					{
						// the trial is over if the authentication date lies in the future
						// or 30 days or more in the past
						if (today < authenticationDate || today >= authenticationDate + new TimeSpan(30, 0, 0, 0))
						{
							daysLeft = -1;
							return true;
						}
					}
					else
					{
						// Days left are counted from the authentication date: authenticated 10
						// days ago gives 30 - 10 = 20.
						daysLeft = 30 - (int)(today - authenticationDate).TotalDays;

						// if the license has been checked already then there
						// are several files and registry entries we need to check
						// to ensure the same data is in all locations
						var lastUsed = today.AddYears(20);
						var lastUsedPlus1 = today.AddYears(21);
						int tmpDaysLeft = -1;
						int fileDaysLeft;

						byte[] regData = isoRegKey.GetValue("Data") as byte[];
						try
						{
							if (regData != null && !DecryptDaysLeft(regData, guid, out tmpDaysLeft, out lastUsed))
								return false;
						}
						finally
						{
							isoRegKey.Flush();
							isoRegKey.Close();
						}

						file = File.OpenRead(isoFilePath);
						try
						{
							var fileData = new byte[file.Length];
							file.Read(fileData, 0, fileData.Length);
							// The file copy must decrypt as well; its day count is read but only
							// its last-used date is compared.
							if (!DecryptDaysLeft(fileData, guid, out fileDaysLeft, out lastUsedPlus1))
								return false;
						}
						finally
						{
							file.Flush();
							file.Close();
						}

						// if the data is different in any of the locations then
						// licensing data is damaged
						if (lastUsed != lastUsedPlus1)
							return false;

						// if time has rolled back, the license has expired
						if (today < lastUsed)
						{
							daysLeft = -1;
							return true;
						}

						// The stored count only goes down, so a computed count above it is
						// rejected; for example, stored 12 and computed 15 returns false.
						if (daysLeft > tmpDaysLeft)
							return false;
					}

					// Both copies are rewritten with today's date as last used; a negative count
					// is not written, so an expired trial leaves the stores as they were.
					if (daysLeft >= 0)
					{
						// update number of days left in both places
						var enc = EncryptDaysLeft(daysLeft, today, guid);

						using (var isoKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registryPath))
						{
							isoKey.SetValue("Data", enc, Microsoft.Win32.RegistryValueKind.Binary);
						}

						if (!Directory.Exists(isoAppFolder))
						{
							Directory.CreateDirectory(isoAppFolder);
						}

						using (file = File.Create(isoFilePath))
						{
							file.Write(enc, 0, enc.Length);
							file.Flush();
						}
					}
				}
				finally
				{
					mutex.Set();
				}
				return true;
			}

			/// <summary>
			/// Serializes 4 bytes of count plus 8 bytes of date ticks (12 bytes), encrypts them in
			/// a 24-byte buffer with the guid as password, and returns exactly the length the
			/// native call reports in size.
			/// </summary>
			private static byte[] EncryptDaysLeft(int daysLeft, DateTime lastUsed, string password)
			{
				var ms = new System.IO.MemoryStream();
				var writer = new System.IO.BinaryWriter(ms);
				writer.Write(daysLeft);
				writer.Write(lastUsed.Date.Ticks);
				writer.Flush();
				writer.Close();

				var serializedData = ms.ToArray();
				uint size = (uint)serializedData.Length;

				var buffer = new byte[serializedData.Length * 2];
				Array.Copy(serializedData, buffer, serializedData.Length);
				PowerToolsLicenseProvider.sac.Encrypt(buffer, password, ref size, size * 2);

				var encryptedData = new byte[size];
				Array.Copy(buffer, encryptedData, size);
				
				return encryptedData;
			}

			/// <summary>
			/// Decrypts in place, which alters the caller's array, then reads the count and ticks.
			/// It accepts a count of -1 or more and non-negative ticks; short or garbled data
			/// throws inside the try and returns false.
			/// </summary>
			private static bool DecryptDaysLeft(byte[] encryptedData, string password, out int daysLeft, out DateTime lastUsed)
			{
				daysLeft = -1;
				lastUsed = default(DateTime);

				try
				{
					uint size = (uint)encryptedData.Length;
					PowerToolsLicenseProvider.sac.Decrypt(encryptedData, password, ref size);

					var serializedData = new byte[size];
					Array.Copy(encryptedData, serializedData, size);

					int tmpDaysLeft = -1;
					long tmpLastUsedTicks = 0;

					var ms = new System.IO.MemoryStream(serializedData);
					using (var reader = new System.IO.BinaryReader(ms))
					{
						tmpDaysLeft = reader.ReadInt32();
						tmpLastUsedTicks = reader.ReadInt64();
					}

					if (tmpDaysLeft >= -1 && tmpLastUsedTicks >= 0)
					{
						daysLeft = tmpDaysLeft;
						lastUsed = new DateTime(tmpLastUsedTicks).Date;

						return true;
					}

					return false;
				}
				catch
				{
					return false;
				}
			}

			#endregion

			/// <summary>
			/// The four fields decoded from the 84-character license record; AuthenticationDate
			/// comes from its last 8 digits.
			/// </summary>
			internal class ProductLicenseKey
			{
				public ProductLicenseKey(string productKey, string authNumber, string licenseKey, DateTime authDate)
				{
					ProductKey = productKey;
					AuthenticationDate = authDate;
					LicenseKey = licenseKey;
					AuthenticationNumber = authNumber;
				}

				public string ProductKey { get; set; }

				public string AuthenticationNumber { get; set; }

				public string LicenseKey { get; set; }

				public DateTime AuthenticationDate { get; set; }
			}

			internal interface ILicenseKeyInfo
			{
				bool Valid { get; }

				KeyType FunctionType { get; }

				bool Expired { get; }
			}

			/// <summary>
			/// Result holder for GetLicenseKeyInfo; the constructor sets only Valid and
			/// FunctionType.
			/// </summary>
			internal class DefaultLicenseInfo : ILicenseKeyInfo
			{
				public DefaultLicenseInfo(bool valid, KeyType functionType)
				{
					Valid = valid;
					FunctionType = functionType;
				}

				public bool Valid { get; private set; }

				public KeyType FunctionType { get; private set; }

				public bool Expired { get; private set; }
			}
		}
		#endregion

		#region Abstract
		/// <summary>
		/// Supplies the guid and vendor and package IDs that every registry lookup and runtime key
		/// string depends on.
		/// </summary>
		internal abstract ProductInfo DefaultProductInfo { get; }
		#endregion

		/// <summary>
		/// Called from ShowDialogDummy when the effective usage mode is design time.
		/// </summary>
		internal abstract void ShowDesignTimeLicenseDialog(Type componentType, ProductInfo product, PowerToolsLicense license, Object instance);

		internal abstract void ShowRunTimeLicenseDialog(Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance);

		#region LicenseProvider
		/// <summary>
		/// Gets a license from the registry at design time and from embedded license data at run
		/// time. At run time, a missing or trial license falls back to the registry when the
		/// process has full trust and runs in a recognized designer host. A nonzero error code
		/// yields null after OnError, a design-time license is saved into the context, and an
		/// unusable license ends the application by throwing.
		/// </summary>
		public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			ProductInfo product = null;
			PowerToolsLicense license = null;
			Assembly licenseLocation = null;

			int error = 0;

			// May switch to Designtime below when the runtime path falls back to the registry
			// license, and the dialogs and end-application checks use this switched mode.
			var actualUsageMode = context.UsageMode;
			try
			{
				if (context.UsageMode == LicenseUsageMode.Designtime)
				{
					error = GetDesignTimeLicense(context, type, out product, out license);
				}
				else
				{
					error = GetRunTimeLicense(context, type, out license, out licenseLocation);

					if (error == 0)
					{
						// Amounts to: no license found, or a license that is not full-function.
						if (license == null
							|| license != null && (
									(!license.FullFunction)
								))
						{

							try
							{
								// Throws SecurityException in partial trust; the empty catch then
								// skips the design-time fallback entirely.
								new PermissionSet(PermissionState.Unrestricted).Demand();

								if (VerifyDesignTimeEnvironment())
								{
									error = GetDesignTimeLicense(context, type, out product, out license);
									actualUsageMode = LicenseUsageMode.Designtime;
								}
							}
							catch
							{
							}
						}
					}

					// A license built with Designtime mode counts as design time only when the
					// host also passes VerifyDesignTimeEnvironment.
					if (license != null && license.UsageMode == LicenseUsageMode.Designtime)
					{
						try
						{
							new PermissionSet(PermissionState.Unrestricted).Demand();

							if (VerifyDesignTimeEnvironment())
							{
								actualUsageMode = LicenseUsageMode.Designtime;
							}
						}
						catch
						{
						}
					}
				}
			}
			catch (Exception e)
			{
				// With allowExceptions false, failures are swallowed and the code goes on with
				// whatever license and error values were set before the exception.
				if (allowExceptions)
					throw e;
			}

			// Gives the dialog and end-application checks a license object even when none was
			// found.
			if (license == null)
			{
				license = new PowerToolsLicense(actualUsageMode);
			}

			// Wrapped in a lambda so that the error path and the success path run the same dialog
			// checks at their different points.
			Action licenseDialog = () =>
			{
				if (allowExceptions && AllowShowDialog(actualUsageMode, license, instance))
				{
					if (ShouldShowDialog(actualUsageMode, license))
					{
						CreateShowDialogDummy(actualUsageMode, type, product, license, licenseLocation, instance);
					}
				}
			};

			// On error, the dialog may still show, the license is disposed, OnError throws when
			// exceptions are allowed, and null is returned otherwise.
			if (error != 0)
			{
				licenseDialog();
				license.Dispose();
				if (allowExceptions)
					OnError(actualUsageMode, error, type);
				return null;
			}
			// Tests the context's mode rather than actualUsageMode, so a license reached by the
			// runtime fallback is never saved into a runtime context.
			if (context.UsageMode == LicenseUsageMode.Designtime)
			{
				if (allowExceptions)
					SaveLicenseData(context, product, type, new LicenseData(license));
			}

			licenseDialog();

			// Runs after the dialog so that the user sees it before the LicenseException thrown by
			// EndApplication.
			if (allowExceptions && ShouldEndApplication(license))
			{
				EndApplication(actualUsageMode, type, license);
			}

			return license;
		}
		#endregion

		#region virtual methods
		#region License
		/// <summary>
		/// Overridden to true by components that require a PRO license; ShouldShowDialog then shows
		/// a dialog for full licenses without IsPRO.
		/// </summary>
		internal virtual bool ProfessionalComponent { get { return false; } }

		/// <summary>
		/// Returns false when the entry assembly is named "lc". A design-time license that will end
		/// the application always allows a dialog; otherwise a dialog is allowed only until the
		/// first one has been shown in this AppDomain.
		/// </summary>
		internal virtual bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
		{
			if (IsLicenseCompiler)
				return false;

			if (actualUsageMode == LicenseUsageMode.Designtime && ShouldEndApplication(license))
				//runtime mode allow to show the component's login screen. the design mode should disallow end the application.
				return true;
			return !IsShowDialogDummyCreated(license);
		}

		/// <summary>
		/// In app-tools mode, only licenses that are not full-function show a dialog. A full valid
		/// license shows one only for a PRO component without IsPRO. A design-time trial compiled
		/// today skips the dialog when the current machine name differs from the stored one.
		/// </summary>
		internal virtual bool ShouldShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license)
		{
			if (IsAppToolsLicensingMode)
				return !license.FullFunction;

			if (license.Exist && license.Valid && license.FullFunction)
				return ProfessionalComponent && !license.IsPRO;

			if (license.Exist && license.Valid && !license.FullFunction && !license.Expired && actualUsageMode == LicenseUsageMode.Designtime && license.CompiledDate == DateTime.Today)
			{
				var name = LicenseResource.GetMachineName();

				if (!string.IsNullOrEmpty(name) && !name.Equals(license.ComputerName, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// The ShowDialogDummy constructor shows the dialog before the assignment, so
		/// _showDialogDummy is set only after the dialog returns.
		/// </summary>
		internal virtual object CreateShowDialogDummy(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, Assembly licenseLocation, Object instance)
		{
			_showDialogDummy = new ShowDialogDummy(actualUsageMode, this, componentType, product, ref license, licenseLocation, instance);
			return _showDialogDummy;
		}

		internal virtual bool IsShowDialogDummyCreated(PowerToolsLicense license)
		{
			return _showDialogDummy != null;
		}

		/// <summary>
		/// True when the license is missing, invalid or expired; GetLicense then calls
		/// EndApplication and GetLicenseData refuses to produce data.
		/// </summary>
		internal virtual bool ShouldEndApplication(PowerToolsLicense license)
		{
			return (!license.Exist || !license.Valid || license.Expired);
		}

		/// <summary>
		/// Always throws LicenseException, with the resource message when one exists and the
		/// default message otherwise.
		/// </summary>
		internal virtual void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license)
		{
			string endApplicationMessage = this.GetEndApplicationMessage(license, componentType);
			if (string.IsNullOrEmpty(endApplicationMessage))
				throw new LicenseException(componentType);
			throw new LicenseException(componentType, null, endApplicationMessage);
		}

		internal virtual string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
		{
			return LicenseResource.GetEndApplicationMessage(license, componentType);
		}

		/// <summary>
		/// Always throws, with a message looked up from the numeric code returned by
		/// GetDesignTimeLicense or GetRunTimeLicense.
		/// </summary>
		internal virtual void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
		{
			string errorCodeMessage = LicenseResource.GetErrorCodeMessage(errorCode);
			throw new LicenseException(type, null, errorCodeMessage);
		}

		[DoNotObfuscate]
		internal virtual void ShowAboutBox(Type componentType)
		{
		}
		#endregion

		/// <summary>
		/// Recognizes a designer host by the type name of the AppDomainManager, or, when there is
		/// no manager, by an entry assembly whose name and public key token both match the fixed
		/// pair. No entry assembly gives false.
		/// </summary>
		internal virtual bool VerifyDesignTimeEnvironment()
		{
			AppDomainManager appDomainManager = AppDomain.CurrentDomain.DomainManager;
			if ((appDomainManager != null) && ((string.CompareOrdinal(appDomainManager.GetType().Name, "VsAppDomainManager") == 0) || (string.CompareOrdinal(appDomainManager.GetType().Name, "ProcessAppDomainManager") == 0)))
			{
				return true;
			}
			if (appDomainManager == null)
			{
				StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;

				Assembly entry = Assembly.GetEntryAssembly();
				if (entry == null)
					return false;

				string keyToken = PowerToolsLicenseProvider.GetPublicKeyToken(entry.GetName());
				if (comparer.Equals("Blend", entry.GetName().Name) && comparer.Equals("31bf3856ad364e35", keyToken))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Exceptions other than LicenseException are wrapped in one for componentType, keeping the
		/// original as the inner exception so that GetLicense and GetLicenseData see a single
		/// exception type.
		/// </summary>
		internal virtual int GetDesignTimeLicense(LicenseContext context, Type componentType, out ProductInfo product, out PowerToolsLicense license)
		{
			product = DefaultProductInfo;

			try
			{
				return GetDesignTimeLicenseFromRegistry(context, product, out license);
			}
			catch (LicenseException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new LicenseException(componentType, null, e.Message, e);
			}
		}

		/// <summary>
		/// Error codes: 1 no install record, 2 damaged install record, 3 damaged license key, 4
		/// install date later than authentication date, 5 inconsistent trial-day stores, 0 success.
		/// The Demand throws SecurityException in partial trust before any registry access.
		/// </summary>
		internal int GetDesignTimeLicenseFromRegistry(LicenseContext context, ProductInfo product, out PowerToolsLicense license)
		{
			new PermissionSet(PermissionState.Unrestricted).Demand();
			license = null;

			DateTime datetimeForIDE;


			var status = LicenseService.GetProductInstallDate(product.Guid, out datetimeForIDE);
			switch (status)
			{
				case LicenseService.RegistryStatus.NotExist:
					return 1;
				case LicenseService.RegistryStatus.Success:


					LicenseService.ProductLicenseKey productLicenseKey;
					status = LicenseService.GetProductLicenseKey(product, out productLicenseKey);
					if (status == LicenseService.RegistryStatus.Damaged)
					{
						return 3;
					}

					int daysLeft = 0;
					bool expired = false;
					bool valid = false;
					// Passed as the license's Exist argument, so an installed product without a
					// license key yields a license that does not exist, which ShouldEndApplication
					// rejects.
					bool fullFunction = status != LicenseService.RegistryStatus.NotExist;
					KeyType functionType = KeyType.Trial;

					
					if (status == LicenseService.RegistryStatus.Success)
					{
						// Authentication must not come before installation; a key authenticated
						// the day before the recorded install returns 4.
						if (datetimeForIDE > productLicenseKey.AuthenticationDate)
						{
							return 4;
						}

						var info = LicenseService.GetLicenseKeyInfo(product, productLicenseKey);
						valid = info.Valid;
						functionType = info.FunctionType;

						// Only valid trial keys count days; a result of 0 or the -1 that
						// CheckDaysLeft gives for an ended trial marks the license expired.
						if (info.Valid && info.FunctionType == KeyType.Trial)
						{
							if (!LicenseService.CheckDaysLeft(product.Guid, productLicenseKey.ProductKey, productLicenseKey.AuthenticationDate, out daysLeft))
							{
								return 5;
							}

							expired = daysLeft <= 0;
						}
					}

					// The FullFunction argument is true for any non-trial key type, IsPRO is true
					// for Pro and also for Trial, and today's date and this machine's name are
					// stored for the checks in ShouldShowDialog.
					license = new PowerToolsLicense(LicenseUsageMode.Designtime, productLicenseKey == null ? string.Empty : productLicenseKey.ProductKey,
						fullFunction, valid, functionType != KeyType.Trial, expired, daysLeft, DateTime.Today, LicenseResource.GetMachineName(), functionType == KeyType.Pro || functionType == KeyType.Trial);
					return 0;

				default:
					return 2;
			}
		}

		/// <summary>
		/// Always returns 0; a missing license is reported only by a null license. The search runs
		/// in a fixed order: the AppDomain license file, then the entry assembly, then every loaded
		/// non-dynamic assembly, and it stops at the first hit.
		/// </summary>
		internal virtual int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			license = null;
			licenseLocation = null;

			ProductInfo product = this.DefaultProductInfo;

			// The key is the 4-hex package code followed by the encoded versionless type name;
			// PackageID 26 gives the prefix "001A".
			string licensedComponentType = GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName);

			license = this.GetRunTimeLicenseFromAppDomain(product, licensedComponentType);
			if (license != null)
			{
				return 0;
			}

			Assembly assembly = Assembly.GetEntryAssembly();
			// Dynamic assemblies and an entry assembly whose name starts with
			// "UserControlTestContainer" are skipped here; the loop below still visits the latter.
			if (assembly != null && !(assembly is AssemblyBuilder) && !assembly.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
			{
				license = this.GetRunTimeLicenseFromAssembly(assembly, product, licensedComponentType);
				if (license != null)
				{
					licenseLocation = assembly;
					return 0;
				}
			}

			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!(asm is AssemblyBuilder))
				{
					license = this.GetRunTimeLicenseFromAssembly(asm, product, licensedComponentType);
					if (license != null)
					{
						licenseLocation = asm;
						return 0;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// A cache hit may hold a null entry, which returns null without rereading the license
		/// file.
		/// </summary>
		internal PowerToolsLicense GetRunTimeLicenseFromAppDomain(ProductInfo product, string licensedComponentType)
		{
			LicenseData licenseData = null;

			bool success = this.TryGetLicenseFromAppDomainCache(licensedComponentType, out licenseData);
			if (!success)
			{
				licenseData = this.RetrieveLicenseFromAppDomainCache(product, licensedComponentType);
			}

			if (licenseData == null)
				return null;
			else
				return licenseData.GetLicense();
		}

		/// <summary>
		/// Returns true even when the stored value is null, since a null value records a search
		/// that already failed.
		/// </summary>
		private bool TryGetLicenseFromAppDomainCache(string licensedComponentType, out LicenseData licenseData)
		{
			licenseData = null;

			if (_licenseDataCacheForAppDomain == null)
				return false;

			if (_licenseDataCacheForAppDomain.ContainsKey(licensedComponentType))
			{
				licenseData = _licenseDataCacheForAppDomain[licensedComponentType] as LicenseData;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Resolves the AppDomain's LicenseFile against ApplicationBase and opens it through
		/// WebClient, which reads both file and web URIs. Its stream is parsed and cached by
		/// LoadLicenseData; when there is no file, a null entry is cached, and a SecurityException
		/// gives null without caching.
		/// </summary>
		private LicenseData RetrieveLicenseFromAppDomainCache(ProductInfo product, string licensedComponentType)
		{
			LicenseData live = null;

			try
			{
				new FileIOPermission(PermissionState.Unrestricted).Demand();
				new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERNAME").Demand();

				Uri uri = null;

				string licenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
				string applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
				if (licenseFile != null && applicationBase != null)
					uri = new Uri(new Uri(applicationBase), licenseFile);
				
				Stream stream = null;
				if (uri != null)
				{
					using (System.Net.WebClient client = new System.Net.WebClient())
					{
						client.Credentials = System.Net.CredentialCache.DefaultCredentials;
						// The returned stream stays usable after the client is disposed and is
						// closed once LoadLicenseData has read it.
						stream = client.OpenRead(uri.ToString());
					}
				}
				
				if (_licenseDataCacheForAppDomain == null)
					Interlocked.CompareExchange(ref _licenseDataCacheForAppDomain, new Hashtable(), null);

				if (stream != null)
				{
					var segs = uri.Segments;
					var file = segs[segs.Length - 1];
					// Drops the last extension, so "app.exe.licenses" gives "app.exe", which must
					// match the first element of the serialized license array.
					string name = file.Substring(0, file.LastIndexOf(".", StringComparison.OrdinalIgnoreCase));
					live = this.LoadLicenseData(stream, name, product, licensedComponentType, _licenseDataCacheForAppDomain);
					stream.Close();
				}
				else
				{
					lock (_licenseDataCacheForAppDomain.SyncRoot)
					{
						_licenseDataCacheForAppDomain[licensedComponentType] = null;
					}
				}
			}
			catch (SecurityException)
			{
			}

			return live;
		}


		/// <summary>
		/// Same cache-then-load pattern as GetRunTimeLicenseFromAppDomain, but with a separate
		/// cache for each assembly.
		/// </summary>
		internal PowerToolsLicense GetRunTimeLicenseFromAssembly(Assembly assembly, ProductInfo product, string licensedComponentType)
		{
			LicenseData licenseData = null;

			bool success = this.TryGetLicenseFromAssemblyCache(assembly, licensedComponentType, out licenseData);
			if (!success)
			{
				licenseData = this.RetrieveLicenseFromAssemblyCache(assembly, product, licensedComponentType);
			}

			if (licenseData == null)
				return null;
			else
				return licenseData.GetLicense();
		}

		private bool TryGetLicenseFromAssemblyCache(Assembly assembly, string licensedComponentType, out LicenseData licenseData)
		{
			licenseData = null;

			if (_licenseDataCacheForAssemblies == null)
				return false;

			Hashtable assemblyLicenseDataCache;

			assemblyLicenseDataCache = _licenseDataCacheForAssemblies[assembly] as Hashtable;
			if (assemblyLicenseDataCache == null)
				return false;

			if (assemblyLicenseDataCache.ContainsKey(licensedComponentType))
			{
				licenseData = assemblyLicenseDataCache[licensedComponentType] as LicenseData;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Looks for the resource "&lt;name&gt;.exe.licenses", then "&lt;name&gt;.dll.licenses",
		/// then the code base file name plus ".licenses". Whichever name finds a stream is passed
		/// on as the file name the license data must declare.
		/// </summary>
		private LicenseData RetrieveLicenseFromAssemblyCache(Assembly assembly, ProductInfo product, string licensedComponentType)
		{
			LicenseData live = null;

			string assemblyName = LicenseResource.GetAssemblyName(assembly);
			string assemblyFileName = assemblyName + ".exe";

			Stream stream = ManifestResourceStreamLookup(assembly, assemblyFileName + ".licenses");

			if (stream == null)
			{
				assemblyFileName = assemblyName + ".dll";

				stream = ManifestResourceStreamLookup(assembly, assemblyFileName + ".licenses");
			}

			if (stream == null)
			{
				try
				{
					var filepath = new Uri(assembly.EscapedCodeBase).LocalPath;
					assemblyFileName = Path.GetFileName(filepath);
					stream = ManifestResourceStreamLookup(assembly, assemblyFileName + ".licenses");
				}
				catch
				{
				}
			}

			// Both the outer table and the per-assembly table are created lazily; the second
			// lookup under the lock stops two threads from installing different tables for the
			// same assembly.
			if (_licenseDataCacheForAssemblies == null)
				Interlocked.CompareExchange(ref _licenseDataCacheForAssemblies, new System.Collections.Hashtable(), null);

			var assemblyLicenseDataCache = _licenseDataCacheForAssemblies[assembly] as Hashtable;

			if (assemblyLicenseDataCache == null)
			{
				lock (_licenseDataCacheForAssemblies.SyncRoot)
				{
					assemblyLicenseDataCache = _licenseDataCacheForAssemblies[assembly] as Hashtable;
					if (assemblyLicenseDataCache == null)
					{
						assemblyLicenseDataCache = new Hashtable();
						_licenseDataCacheForAssemblies[assembly] = assemblyLicenseDataCache;
					}
				}
			}

			{
				if (stream != null)
				{
					live = this.LoadLicenseData(stream, assemblyFileName, product, licensedComponentType, assemblyLicenseDataCache);
				}
				else
				{
					lock (assemblyLicenseDataCache.SyncRoot)
					{
						assemblyLicenseDataCache[licensedComponentType] = null;
					}
				}
			}

			return live;
		}

		/// <summary>
		/// Tries the exact resource name, then a case-insensitive invariant match among all
		/// resource names. NotSupportedException from the first call gives null; with no match, the
		/// final call repeats the original name and returns whatever that gives.
		/// </summary>
		private static Stream ManifestResourceStreamLookup(Assembly satellite, string name)
		{
			Stream stream;

			try
			{
				stream = satellite.GetManifestResourceStream(name);
				if (stream != null)
					return stream;
			}
			catch (NotSupportedException)
			{
				return null;
			}

			CompareInfo ci = CultureInfo.InvariantCulture.CompareInfo;
			foreach (string rs in satellite.GetManifestResourceNames())
			{
				if (ci.Compare(rs, name, CompareOptions.IgnoreCase) == 0)
				{
					name = rs;
					break;
				}
			}

			return satellite.GetManifestResourceStream(name);
		}

		#region GS Methods

		// If product == null, use {0x0000}
		private static string GetRuntimePackagecodeString(ProductInfo product)
		{
			// Four upper-case hex digits of PackageID, or "0000" when product is null; PackageID
			// 26 gives "001A".
			return string.Format(
				CultureInfo.InvariantCulture, 
				"{0:X4}", 
				product == null ? (ushort)0 : product.PackageID);
		}

		/// <summary>
		/// Takes the four characters right after the six-character prefix when the string is longer
		/// than ten characters: "{[GCLP001A..." gives "001A". Shorter strings give an empty string.
		/// </summary>
		private static string GetRuntimePackagecodeString(string licenseRawString)
		{
			if (licenseRawString.Length > GcPrefixLicenseTag.Length + 4)
			{
				return licenseRawString.Substring(GcPrefixLicenseTag.Length, 4);
			}
			return string.Empty;
		}

		#endregion

		/// <summary>
		/// Stores the tagged license string in the context under the component type; a design-time
		/// context keeps these for later embedding, and run time finds them again through
		/// RetriveLicenseData.
		/// </summary>
		internal virtual void SaveLicenseData(LicenseContext context, ProductInfo product, Type componentType, LicenseData licenseData)
		{
			context.SetSavedLicenseKey(componentType, GetLicenseData(product, componentType, licenseData));
		}

		/// <summary>
		/// Produces prefix + package code + encoded versionless type name + Base64 license payload
		/// + suffix, matching what UnwrapGcLicenseString expects at run time.
		/// </summary>
		internal virtual string GetLicenseData(ProductInfo product, Type componentType, LicenseData licenseData)
		{
			return GcPrefixLicenseTag + GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName) +
				licenseData.GetData() + GcSuffixLicenseTag;
		}

		/// <summary>
		/// Strips spaces, applies the version regex, and Base64-encodes the ASCII bytes, so
		/// non-ASCII characters become '?'. The result is memoized under the original name inside
		/// the lock.
		/// </summary>
		private static string RemoveVersionInformation(string assemblyQualifiedName)
		{
			string result;
			lock (_licenseDataCacheForType.SyncRoot)
			{
				result = _licenseDataCacheForType[assemblyQualifiedName] as string;
				if (string.IsNullOrEmpty(result))
				{
					result = _typePatternRegex.Replace(assemblyQualifiedName.Replace(" ", string.Empty), string.Empty);
					result = Convert.ToBase64String(Encoding.ASCII.GetBytes(result));
					_licenseDataCacheForType[assemblyQualifiedName] = result;
				}
			}
			return result;
		}


		/// <summary>
		/// Restricts the permissions in effect to SerializationFormatter while deserializing, and
		/// undoes that in the finally block. The stream must hold an object array whose first
		/// element equals fileName, ignoring case, and whose second is the table; any other shape
		/// returns null.
		/// </summary>
		internal virtual Hashtable DeserializeLicenseStream(Stream stream, string fileName, string licensedComponentType)
		{
			IFormatter formatter = new BinaryFormatter { Binder = new LicenseStreamBinder() };

			new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
			try
			{
				Object obj = formatter.Deserialize(stream);

				Hashtable retLicenseDataCache = null;
				if (obj is Object[])
				{
					var list = (Object[])obj;
					if (list[0] is string
						&& StringComparer.InvariantCultureIgnoreCase.Compare((string)list[0], fileName) == 0)
						retLicenseDataCache = list[1] as Hashtable;
				}

				return retLicenseDataCache;
			}
			finally
			{
				SecurityPermission.RevertPermitOnly();
			}
		}

		// Restricts the license stream to the types a license file is made of.
		private sealed class LicenseStreamBinder : SerializationBinder
		{
			/// <summary>
			/// Only object arrays, strings and hashtables from mscorlib are allowed; any other type
			/// throws SerializationException, which RetriveLicenseData treats as a failed
			/// deserialization and answers with its raw-text fallback.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (assemblyName != null && assemblyName.StartsWith("mscorlib", StringComparison.Ordinal)
					&& (typeName == "System.Object[]" || typeName == "System.String" || typeName == "System.Collections.Hashtable"))
				{
					return typeof(object).Assembly.GetType(typeName);
				}
				throw new SerializationException("Unexpected type in license stream: " + typeName);
			}
		}

		/// <summary>
		/// Finds prefix plus the given key and cuts out the text up to the next suffix; if either
		/// marker is missing, the string is left unchanged. With key "001AQUJD",
		/// "{[GCLP001AQUJDpayloadGCLP]}" becomes "payload".
		/// </summary>
		private static void UnwrapGcLicenseString(string licensedComponentType, ref string rawLicenseString)
		{
			string licensedComponentTypeExpression = GcPrefixLicenseTag + licensedComponentType;
			int indexforRawLicString = rawLicenseString.IndexOf(licensedComponentTypeExpression, StringComparison.Ordinal);
			if (indexforRawLicString >= 0)
			{
				int endIndexforRawLicString = rawLicenseString.IndexOf(GcSuffixLicenseTag, indexforRawLicString, StringComparison.Ordinal);
				if (endIndexforRawLicString >= indexforRawLicString)
				{
					indexforRawLicString += licensedComponentTypeExpression.Length;
					rawLicenseString = rawLicenseString.Substring(indexforRawLicString, endIndexforRawLicString - indexforRawLicString);
				}
			}
		}
		/// <summary>
		/// Deserialize the licensing part of passed in stream. return null if stream is not vaild. 
		/// </summary>
		/// <param name="stream"> The stream you like to parse. </param>
		/// <param name="fileName">The name of using dll file.</param>
		/// <returns>The licensing part of passed in stream or null.</returns>
		private Hashtable RetriveLicenseData(Stream stream, string fileName, ProductInfo product, string licensedComponentType)
		{
			// Saved so the catch block can rewind and rescan the same bytes as raw text.
			var originalStreamPosition = stream.Position;
			try
			{
				var retLicenseDataCache = DeserializeLicenseStream(stream, fileName, licensedComponentType);

				if (retLicenseDataCache != null && retLicenseDataCache.Count > 0)
				{
					var dicResult = new Hashtable();
					// Tagged values are re-keyed with the package code taken from the value plus
					// the versionless type name, then unwrapped to their payload; untagged values
					// keep their original key and text.
					foreach (string key in retLicenseDataCache.Keys)
					{
						var keyRet = key;
						var retLicenseItem = (string)retLicenseDataCache[key];
						if (retLicenseItem != null && retLicenseItem.StartsWith(GcPrefixLicenseTag, StringComparison.Ordinal))
						{
							keyRet = GetRuntimePackagecodeString(retLicenseItem) + RemoveVersionInformation(keyRet);
							UnwrapGcLicenseString(keyRet, ref retLicenseItem);
						}
						// Empty results are dropped so that LoadLicenseData never caches an empty
						// LicenseData for a key.
						if (!string.IsNullOrEmpty(retLicenseItem))
							dicResult[keyRet] = retLicenseItem;
					}

					return dicResult;
				}
				return retLicenseDataCache;
			}
			catch
			{
				// Any failure above lands here: the whole stream is read as ASCII and used only
				// when it contains the upper-cased file name. The tagged text for the requested
				// type is then unwrapped from that raw text.
				stream.Seek(originalStreamPosition, SeekOrigin.Begin);


				# region Deserialize Fail && Seriablized Date Extend LicenseData Exist
				var data = new byte[stream.Length];
				stream.Read(data, 0, (int)stream.Length);
				var licenseString = System.Text.Encoding.ASCII.GetString(data);
				if (licenseString.IndexOf(fileName.ToUpperInvariant(), StringComparison.Ordinal) >= 0)
				{
					// Compatible with Old version
					var retLicenseDataCache = new Hashtable();
					UnwrapGcLicenseString(licensedComponentType, ref licenseString);
					if (!string.IsNullOrEmpty(licenseString))
						retLicenseDataCache[licensedComponentType] = licenseString;
					return retLicenseDataCache;
				}
				# endregion

				return null;
			}
		}
		/// <summary>
		/// Caches every entry read from the stream, so other component types found in the same file
		/// need no second read, and returns the entry matching the requested key. A null entry is
		/// cached when nothing matches.
		/// </summary>
		internal virtual LicenseData LoadLicenseData(Stream stream, string fileName, ProductInfo product, string licensedComponentType, System.Collections.IDictionary licenseDataCache)
		{
			var retLicenseDataCache = RetriveLicenseData(stream, fileName, product, licensedComponentType);

			LicenseData res = null;
			if (retLicenseDataCache != null)
			{
				foreach (DictionaryEntry item in retLicenseDataCache)
				{

					string currentLicensedComponentType = (string)item.Key;
					if (currentLicensedComponentType != null)
					{
						var live = new LicenseData ((string)item.Value);
						lock (licenseDataCache.SyncRoot)
						{
							licenseDataCache[currentLicensedComponentType] = live;
						}

						// Keys match through LicensedComponentTypeEquals rather than plain
						// equality, so case differences in the decoded type name still match.
						if (LicensedComponentTypeEquals(currentLicensedComponentType, licensedComponentType, product))
						{
							res = live;
						}
					}
				}
			}

			if (res == null)
			{
				lock (licenseDataCache.SyncRoot)
				{
					licenseDataCache[licensedComponentType] = null;
				}
			}

			return res;
		}

		/// <summary>
		/// Both keys must start with this product's package code; the rest of each key is
		/// Base64-decoded and compared ignoring case with the invariant culture. A remainder that
		/// is not valid Base64 returns false.
		/// </summary>
		private static bool LicensedComponentTypeEquals(string licensedComponentType1, string licensedComponentType2, ProductInfo product)
		{
			string packageCodeString = GetRuntimePackagecodeString(product);

			if (!(licensedComponentType1.StartsWith(packageCodeString) && licensedComponentType2.StartsWith(packageCodeString)))
			{
				return false;
			}

			try
			{
				var licenseString1 = Encoding.ASCII.GetString(Convert.FromBase64String(licensedComponentType1.Substring(packageCodeString.Length)));
				var licenseString2 = Encoding.ASCII.GetString(Convert.FromBase64String(licensedComponentType2.Substring(packageCodeString.Length)));
				return string.Equals(licenseString1, licenseString2, StringComparison.InvariantCultureIgnoreCase);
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
		/// True when the entry assembly's name is "lc" in any case; AllowShowDialog then never
		/// shows a dialog.
		/// </summary>
		protected static bool IsLicenseCompiler
		{
			get
			{
				var entry = System.Reflection.Assembly.GetEntryAssembly();

				if (entry == null)
					return false;

				var name = entry.GetName();
				if (name == null)
					return false;

				return (name.Name ?? string.Empty).ToLowerInvariant() == "lc";
			}
		}

		/// <summary>
		/// Reads the tool path from the LicenseManager value under HKEY_LOCAL_MACHINE, or its
		/// Wow6432Node copy, and starts it only if the file exists; every failure is ignored.
		/// </summary>
		internal static void RunActivateTool(ProductInfo product)
		{
			try
			{
				using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
					@"Software\GrapeCity\PowerTools")
					?? Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
					@"Software\Wow6432Node\GrapeCity\PowerTools"))
				{
					if (key == null)
						return;
					var toolPath = key.GetValue("LicenseManager") as string;
					if (string.IsNullOrEmpty(toolPath))
						return;
					if (File.Exists(toolPath))
						System.Diagnostics.Process.Start(toolPath);
				}
			}
			catch
			{
			}
		}
		#endregion

		#region Expose API

		#region CreateInstanceWithDesigntime
		/// <summary>
		/// Creates the instance through LicenseManager with the shared design-time context, so
		/// GetLicense takes its registry branch and saves license data into that context.
		/// </summary>
		public static Object CreateInstanceWithDesigntime(Type type)
		{
			if (_designtimeContext == null)
			{
				_designtimeContext = new System.ComponentModel.Design.DesigntimeLicenseContext();
			}

			return System.ComponentModel.LicenseManager.CreateWithContext(type, _designtimeContext);
		}

		public static Object CreateInstanceWithDesigntime(Type type, params Object[] args)
		{
			if (_designtimeContext == null)
			{
				_designtimeContext = new System.ComponentModel.Design.DesigntimeLicenseContext();
			}

			return System.ComponentModel.LicenseManager.CreateWithContext(type, _designtimeContext, args);
		}
		#endregion

		#region For C1 Types
		/// <summary>
		/// Returns the tagged license string for componentType, or null when no usable design-time
		/// license exists.
		/// </summary>
		[DoNotObfuscate]
		public string GetLicenseData(LicenseContext context, Type componentType)
		{
			string key;
			string data;
			GetLicenseData(context, componentType, out key, out data);
			return data;
		}

		/// <summary>
		/// For each candidate path, loads the file at path plus ResultDllSuffix, then tries the
		/// assembly named by the file name plus ResultNameSuffix, and reads each through the
		/// per-assembly cache. Exceptions for one candidate are ignored and the search goes on;
		/// with no hit, both outputs are null.
		/// </summary>
		public void GetSavedLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			// With full trust, process module paths come first, followed by loaded assembly code
			// bases; otherwise only the assembly paths are used.
			var location = IsFullTrust
				? GetModulesAndAssemblies()
				: MtSafeGetAssembliesPaths();

			ProductInfo product;
			string licensedComponentType;

			foreach (string path in location)
			{
				product = this.DefaultProductInfo;
				licensedComponentType = GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName);

				string dllPath;
				string assemblyName;

				try
				{
					dllPath = path + ResultDllSuffix;
					if (!File.Exists(dllPath))
						continue;

					licenseLocation = Assembly.LoadFrom(dllPath);
					license = GetRunTimeLicenseFromAssembly(licenseLocation, product, licensedComponentType);
					if (license != null)
						return;
				}
				catch (Exception)
				{
				}

				try
				{
					assemblyName = new FileInfo(path).Name + ResultNameSuffix;
					licenseLocation = Assembly.LoadWithPartialName(assemblyName);

					if (licenseLocation == null)
						continue;
					license = GetRunTimeLicenseFromAssembly(licenseLocation, product, licensedComponentType);
					if (license != null)
						return;
				}
				catch (Exception)
				{
				}
			}
			licenseLocation = null;
			license = null;
		}
		internal void GetSavedLicenseWithAssert(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			PowerToolsLicense savedLicense = null;
			Assembly savedLicenseLocation = null;

			// Runs with unrestricted file access asserted. Locals are used because out parameters
			// cannot be captured by the lambda; they are copied to the outputs afterwards.
			QuaveRen.AssertionHelper.ExecuteWithAssert(new FileIOPermission(PermissionState.Unrestricted),
				(access) => GetSavedLicense(context, componentType, out savedLicense, out savedLicenseLocation));

			license = savedLicense;
			licenseLocation = savedLicenseLocation;
		}

		/// <summary>
		/// Builds the same tagged string as a design-time save, but reports failures through Trace
		/// instead of throwing. It returns no data for a license that ShouldEndApplication rejects,
		/// and it disposes the license once the data is built.
		/// </summary>
		private void GetLicenseData(LicenseContext context, Type componentType, out string licenseKey, out string licenseData)
		{
			licenseData = null;
			licenseKey = null;

			PowerToolsLicense license;
			ProductInfo product;

			try
			{
				this.GetDesignTimeLicense(context, componentType, out product, out license);
			}
			catch (LicenseException e)
			{
				Trace.TraceError("License error: " + e.Message);
				return;
			}

			if (license == null)
			{
				Trace.TraceError("Cannot obtain license.");
				return;
			}

			if (this.ShouldEndApplication(license))
			{
				var message = LicenseResource.GetEndApplicationMessage(license, componentType);
				
				Trace.TraceError(message);
				return;
			}

			string data = this.GetLicenseData(product, componentType, new LicenseData(license));

			if (string.IsNullOrEmpty(data))
				return;

			licenseKey = license.LicenseKey;
			licenseData = data;
			license.Dispose();
		}
		#endregion

		private static List<string> GetModulesAndAssemblies()
		{
			var paths = GetAssembliesPaths();
			paths.AddRange(MtSafeGetAssembliesPaths());

			return paths;
		}

		/// <summary>
		/// Converts each loaded assembly's code base URI to a local path; assemblies whose code
		/// base cannot be read are skipped.
		/// </summary>
		private static List<string> MtSafeGetAssembliesPaths()
		{
			var paths = new List<string>();
			string path;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					path = new Uri(asm.EscapedCodeBase).LocalPath;
					paths.Add(path);
				}
				catch (Exception)
				{
				}
			}
			return paths;
		}

		/// <summary>
		/// Lists the file name of every module loaded in the current process.
		/// </summary>
		private static List<string> GetAssembliesPaths()
		{
			var paths = new List<string>();

			var modules = Process.GetCurrentProcess().Modules;

			foreach (ProcessModule pm in modules)
			{
				paths.Add(pm.FileName);
			}

			return paths;
		}

		/// <summary>
		/// Caches the trust check so the permission Demand runs only once per AppDomain.
		/// </summary>
		private static bool? __isFullTrust;
		private static bool IsFullTrust
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Demand throws SecurityException under partial trust, which is recorded as false.
				if (!__isFullTrust.HasValue)
				{
					try
					{
						new PermissionSet(PermissionState.Unrestricted).Demand();
						__isFullTrust = true;
					}
					catch (SecurityException)
					{
						__isFullTrust = false;
					}
				}

				return __isFullTrust.Value;
			}
		}

		#endregion

		#region PublicKeyToken

		/// <summary>
		/// True only when the entry assembly has the fixed public key token and its full name
		/// exactly matches one of the three listed names, ignoring case.
		/// </summary>
		protected static bool IsAppToolsLicensingMode
		{
			get
			{
				var entry = Assembly.GetEntryAssembly();
				if (entry != null)
				{
					string keyToken = GetPublicKeyToken(entry.GetName());
					var assemblyName = entry.GetName().FullName;
					StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;

					return comparer.Equals("cc4967777c49a3ff", keyToken) && (
						comparer.Equals(assemblyName, "GrapeCity.QuaveRen.Viewer, Version=12.3.18660.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff") || 
						comparer.Equals(assemblyName, "GrapeCity.QuaveRen.Designer, Version=12.3.18660.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff") ||
						comparer.Equals(assemblyName, "GrapeCity.QuaveRen.WpfViewer, Version=12.3.18660.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")
					);
				}

				return false;
			}
		}

		/// <summary>
		/// Renders the 8-byte token as 16 lower-case hex digits, and returns an empty string for an
		/// unsigned assembly or any token that is not 8 bytes long.
		/// </summary>
		public static string GetPublicKeyToken(System.Reflection.AssemblyName assemblyName)
		{
			byte[] publicKeyToken = assemblyName.GetPublicKeyToken();
			if (publicKeyToken == null || publicKeyToken.Length != 8)
			{
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder(16);
			foreach (byte num in publicKeyToken)
			{
				builder.AppendFormat("{0:x2}", num);
			}
			return builder.ToString();
		}
		#endregion
	}
}
