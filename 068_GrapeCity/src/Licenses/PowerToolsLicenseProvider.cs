using GrapeCity.QuaveRen;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Used to validate a component's license.
	/// </summary>
	/// <seealso cref="System.ComponentModel.License"/>
	/// <seealso cref="System.ComponentModel.LicenseException"/>
	/// <seealso cref="System.ComponentModel.LicenseManager"/>
	/// <seealso cref="System.ComponentModel.LicenseProviderAttribute"/>
	/// <seealso cref="System.ComponentModel.LicenseContext"/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract class PowerToolsLicenseProvider : LicenseProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MAXDAYSDESIGNTIME = 20;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MAXDAYSDESIGNTIMEFORSPECIALCONTROL = 30;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MAXDAYSRUNTIME = 20;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MAXINTERVAL = 30;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static ShowDialogDummy _showDialogDummy;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Hashtable _licenseDataCacheForAppDomain;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Hashtable _licenseDataCacheForAssemblies;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Regex _typePatternRegex = new Regex(@"(\.v\d*)?\,Version=\d*(\.\d*){1,3}", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Hashtable _licenseDataCacheForType = new Hashtable();

		const int PackageCodeCharacterCount = 4;
		const string GcSuffixLicenseTag = "GCLP]}";
		const string GcPrefixLicenseTag = "{[GCLP";

		private static DesigntimeLicenseContext _designtimeContext;

		public const string ResultNameSuffix = ".GrapeCity.Licenses";
		public const string ResultDllSuffix = ".GrapeCity.Licenses.dll";

		internal abstract ProductInfo DefaultProductInfo { get; }

		internal abstract void ShowDesignTimeLicenseDialog(Type componentType, ProductInfo product, PowerToolsLicense license, object instance);

		internal abstract void ShowRunTimeLicenseDialog(Type componentType, PowerToolsLicense license, System.Reflection.Assembly licenseLocation, object instance);

#region overrides
		/// <summary>
		/// Retrieves a license for the requested type.
		/// </summary>
		/// <param name="context">A <see cref="System.ComponentModel.LicenseContext"/> object that specifies the context of the license request.</param>
		/// <param name="type">The type of the component requesting the license.</param>
		/// <param name="instance">The object requesting the license.</param>
		/// <param name="allowExceptions">True if a LicenseException should be thrown if a valid license cannot be found; false if null should be returned instead.</param>
		/// <exception cref="System.ComponentModel.LicenseException">A valid license cannot be found and <paramref name="allowExceptions"/> is true.</exception>
		/// <returns>A <see cref="System.ComponentModel.License"/> object if a license is granted; null if a license cannot be granted.</returns>
		/// <seealso cref="VerifyDesignTimeEnvironment"/>
		public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			ProductInfo product = null;
			PowerToolsLicense license = null;
			System.Reflection.Assembly licenseLocation = null;

			int status = 0;
			LicenseUsageMode actualUsageMode = context.UsageMode;

			// Shows a dialog at most once per call path, and only when exceptions are allowed. It
			// is used on failure and success alike, so the user sees trial or error information
			// before any exception is thrown.
			Action provideLicenseDataDummyIfNeed = delegate
			{
				if (allowExceptions && AllowShowDialog(actualUsageMode, license, instance) && ShouldShowDialog(actualUsageMode, license))
				{
					CreateShowDialogDummy(actualUsageMode, type, product, license, licenseLocation, instance);
				}
			};

			try
			{
				if (context.UsageMode == LicenseUsageMode.Designtime)
				{
					status = GetDesignTimeLicense(context, type, out product, out license);
				}
				else
				{
					status = GetRunTimeLicense(context, type, out license, out licenseLocation);
					// With no full runtime license, a process that is really a designer host falls
					// back to the design-time registry license. The demand makes sure this happens
					// only in full trust.
					if (status == 0 && (license == null || !license.FullFunction))
					{
						try
						{
							new PermissionSet(PermissionState.Unrestricted).Demand();
							if (VerifyDesignTimeEnvironment())
							{
								status = GetDesignTimeLicense(context, type, out product, out license);
								// Later checks use design-time rules, even though the context
								// asked for runtime.
								actualUsageMode = LicenseUsageMode.Designtime;
							}
						}
						catch { }
					}
					else if (license != null && license.UsageMode == LicenseUsageMode.Designtime)
					{
						try
						{
							new PermissionSet(PermissionState.Unrestricted).Demand();

							if (VerifyDesignTimeEnvironment())
							{
								actualUsageMode = LicenseUsageMode.Designtime;
							}
						}
						catch { }
					}
				}
			}
			catch (LicenseException)
			{
				// A placeholder license is built so the dialog and the error path always have an
				// instance to work with.
				if (license == null)
				{
					license = new PowerToolsLicense(actualUsageMode);
				}

				provideLicenseDataDummyIfNeed();

				license.Dispose();

				if (allowExceptions)
					OnError(actualUsageMode, status, type);

				return null;
			}
			catch (Exception ex)
			{
				if (allowExceptions)
				{
					throw ex;
				}
			}

			if (license == null)
			{
				license = new PowerToolsLicense(actualUsageMode);
			}

			if (status != 0)
			{
				provideLicenseDataDummyIfNeed();

				license.Dispose();

				if (allowExceptions)
					OnError(actualUsageMode, status, type);

				return null;
			}

			// Only a real design-time request saves license data into the context, which embeds it
			// into the compiled application.
			if ((context.UsageMode == LicenseUsageMode.Designtime) & allowExceptions)
				SaveLicenseData(context, product, type, new LicenseData(license));

			provideLicenseDataDummyIfNeed();

			// Ends with a LicenseException when the license is missing, invalid or expired, even
			// when the key was found.
			if (allowExceptions && ShouldEndApplication(license))
				EndApplication(actualUsageMode, type, license);

			return license;
		}


		internal virtual bool ProfessionalComponent => false;

		internal virtual bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
		{
			if (IsLicenseCompiler)
				return false;

			// At design time an expired or invalid license always shows the dialog, even if one
			// has already been shown.
			if ((actualUsageMode == LicenseUsageMode.Designtime) && ShouldEndApplication(license))
				return true;

			return !IsShowDialogDummyCreated(license);
		}

		internal virtual bool ShouldShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license)
		{
			// In this mode only the full-function flag decides whether the dialog is shown.
			if (IsAppToolsLicensingMode)
				return !license.FullFunction;

			if (license.Exist && license.Valid && license.FullFunction)
				return ProfessionalComponent && !license.IsPRO;

			// A trial license compiled today on another machine shows no dialog at design time.
			if (license.Exist && license.Valid && !license.FullFunction && !license.Expired && (actualUsageMode == LicenseUsageMode.Designtime) && license.CompiledDate == DateTime.Today)
			{
				string machineName = LicenseResource.GetMachineName();
				if (!string.IsNullOrEmpty(machineName) && !machineName.Equals(license.ComputerName, StringComparison.OrdinalIgnoreCase))
					return false;
			}

			return true;
		}

		internal virtual object CreateShowDialogDummy(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, System.Reflection.Assembly licenseLocation, object instance)
		{
			// The dialog is shown in the constructor. The static field then marks that the dialog
			// has been shown for this AppDomain.
			_showDialogDummy = new ShowDialogDummy(actualUsageMode, this, componentType, product, ref license, licenseLocation, instance);

			return _showDialogDummy;
		}

		internal virtual bool IsShowDialogDummyCreated(PowerToolsLicense license)
		{
			return _showDialogDummy != null;
		}

		internal virtual bool ShouldEndApplication(PowerToolsLicense license)
		{
			return !license.Exist || !license.Valid || license.Expired;
		}

		internal virtual void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license)
		{
			string errorMsg = GetEndApplicationMessage(license, componentType);
			if (string.IsNullOrEmpty(errorMsg))
			{
				throw new LicenseException(componentType);
			}
			else
			{
				throw new LicenseException(componentType, null, errorMsg);
			}
		}

		internal virtual string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
		{
			return LicenseResource.GetEndApplicationMessage(license, componentType);
		}

		internal virtual void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
		{
			string errorMsg = LicenseResource.GetErrorCodeMessage(errorCode);
			throw new LicenseException(type, null, errorMsg);
		}
#endregion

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

		[Obfuscation(Feature = "renaming", Exclude = true)]
		internal virtual void ShowAboutBox(Type componentType)
		{
		}

		internal virtual bool VerifyDesignTimeEnvironment()
		{
			AppDomainManager domainManager = AppDomain.CurrentDomain.DomainManager;

			if (domainManager != null)
			{
				// A designer host is recognized by the name of its AppDomainManager type, or by
				// the entry assembly's name and public key token when there is no manager.
				if (string.CompareOrdinal(domainManager.GetType().Name, "VsAppDomainManager") == 0 || //VS2005
					string.CompareOrdinal(domainManager.GetType().Name, "ProcessAppDomainManager") == 0)//VS2003
				{
					return true;
				}
			}

			if (domainManager == null)
			{
				StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly == null)
				{
					return false;
				}

				string entryAssemblyPublicKey = GetPublicKeyToken(entryAssembly.GetName());

				if (comparer.Equals("Blend", entryAssembly.GetName().Name) && comparer.Equals("31bf3856ad364e35", entryAssemblyPublicKey))
				{
					return true;
				}
			}

			return false;
		}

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
			catch (Exception ex)
			{
				throw new LicenseException(componentType, null, ex.Message, ex);
			}
		}

		internal int GetDesignTimeLicenseFromRegistry(LicenseContext context, ProductInfo product, out PowerToolsLicense license)
		{
			new PermissionSet(PermissionState.Unrestricted).Demand();
			license = null;

			DateTime authenticationDate;
			// Status codes returned here: 1 not installed, 2 install record damaged, 3 license key
			// damaged, 4 clock set back, 5 days-left state inconsistent, 0 license built.
			var status = LicenseService.GetProductInstallDate(product.Guid, out authenticationDate);
			switch (status)
			{
				case LicenseService.RegistryStatus.NotExist:
					return 1; //The product is not installed
				case LicenseService.RegistryStatus.Success:
					LicenseService.ProductLicenseKey productLicenseKey;
					status = LicenseService.GetProductLicenseKey(product, out productLicenseKey);
					if (status == LicenseService.RegistryStatus.Damaged)
						return 3;

					var daysLeft = 0;
					var expired = false;
					var valid = false;
					var exists = status != LicenseService.RegistryStatus.NotExist;
					var functionType = KeyType.Trial;
					if (status == LicenseService.RegistryStatus.Success)
					{
						// An install date later than the authentication date recorded in the
						// license means the clock was changed, so status 4 is returned.
						if (authenticationDate > productLicenseKey.AuthenticationDate) //Check if this is a clock backward attack
							return 4;

						var data = LicenseService.GetLicenseKeyInfo(product, productLicenseKey);
						valid = data.Valid;
						functionType = data.FunctionType;
						if (data.Valid && data.FunctionType == KeyType.Trial)
						{
							// Only valid trial keys count down days. A false result means the
							// stored days-left state failed its consistency checks.
							if (!LicenseService.CheckDaysLeft(product.Guid, productLicenseKey.ProductKey, productLicenseKey.AuthenticationDate, out daysLeft))
								return 5;
							expired = daysLeft <= 0;
						}
					}

					// Trial and Pro keys both report IsPRO, so a trial can use professional
					// features while it lasts. The license records today's date and the machine
					// name for the runtime check.
					license = new PowerToolsLicense(LicenseUsageMode.Designtime, productLicenseKey == null ? String.Empty : productLicenseKey.ProductKey, exists, valid, functionType != KeyType.Trial, expired, daysLeft, DateTime.Today, LicenseResource.GetMachineName(), functionType == KeyType.Pro || functionType == KeyType.Trial);
					return 0;
			}
			// Reached when the install-date record is damaged.
			return 2;
		}

		internal virtual int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out System.Reflection.Assembly licenseLocation)
		{
			license = null;
			licenseLocation = null;

			ProductInfo product = DefaultProductInfo;
			// Cache key: 4 hex digits of the package ID followed by the Base64 of the type name
			// without version. For example, package ID 26 gives the prefix "001A".
			string licensedComponentType = GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName);

			license = GetRunTimeLicenseFromAppDomain(product, licensedComponentType);
			if (license != null)
				return 0;

			Assembly entryAssembly = Assembly.GetEntryAssembly();

			// Dynamic assemblies have no manifest resources to read, and the test container host
			// is skipped.
			if (entryAssembly != null && !(entryAssembly is AssemblyBuilder) && !entryAssembly.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
			{
				license = GetRunTimeLicenseFromAssembly(entryAssembly, product, licensedComponentType);
				if (license != null)
				{
					licenseLocation = entryAssembly;
					return 0;
				}
			}

			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!(assembly is AssemblyBuilder))
				{
					PowerToolsLicense match = GetRunTimeLicenseFromAssembly(assembly, product, licensedComponentType);
					if (match != null)
					{
						license = match;
						licenseLocation = assembly;
						return 0;
					}
				}
			}
			// No license found still returns 0 with a null license. GetLicense then treats that as
			// not full-function.
			return 0;
		}

		internal PowerToolsLicense GetRunTimeLicenseFromAppDomain(ProductInfo product, string licensedComponentType)
		{
			LicenseData licenseData = null;
			if (!TryGetLicenseFromAppDomainCache(licensedComponentType, out licenseData))
				licenseData = RetrieveLicenseFromAppDomainCache(product, licensedComponentType);

			return licenseData == null ? null : licenseData.GetLicense();
		}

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
			{
				return false;
			}
		}

		private LicenseData RetrieveLicenseFromAppDomainCache(ProductInfo product, string licensedComponentType)
		{
			LicenseData licenseData = null;

			try
			{
				new FileIOPermission(PermissionState.Unrestricted).Demand();
				new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERNAME").Demand();

				Uri licenseUri = null;

				string licenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
				string applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
				// Both the configured license file and the application base are needed to resolve
				// the license file URI.
				if (licenseFile != null && applicationBase != null)
				{
					licenseUri = new Uri(new Uri(applicationBase), licenseFile);
				}

				Stream stream = null;

				if (licenseUri != null)
				{
					// A web client is used so that a license file given by URL can also be read,
					// not only a local path.
					using (var wb = new WebClient())
					{
						wb.Credentials = CredentialCache.DefaultCredentials;
						stream = wb.OpenRead(licenseUri.ToString());
					}
				}

				if (_licenseDataCacheForAppDomain == null)
				{
					// Creates the shared cache at most once even under concurrent callers.
					Interlocked.CompareExchange(ref _licenseDataCacheForAppDomain, new Hashtable(), null);
				}

				if (stream != null)
				{
					string[] segments = licenseUri.Segments;
					string str = segments[segments.Length - 1];
					// The resource name is the file name without its last extension. It must match
					// the name stored inside the serialized license data.
					string name = str.Substring(0, str.LastIndexOf(".", StringComparison.OrdinalIgnoreCase));

					licenseData = LoadLicenseData(stream, name, product, licensedComponentType, _licenseDataCacheForAppDomain);
					stream.Close();
				}
				else
				{
					lock (_licenseDataCacheForAppDomain.SyncRoot)
					{
						// A null entry records that nothing was found, so later lookups skip the
						// file.
						_licenseDataCacheForAppDomain[licensedComponentType] = null;
					}
				}
			}
			catch (SecurityException)
			{
			}
			return licenseData;
		}

		internal PowerToolsLicense GetRunTimeLicenseFromAssembly(Assembly assembly, ProductInfo product, string licensedComponentType)
		{
			LicenseData licenseData = null;
			if (!TryGetLicenseFromAssemblyCache(assembly, licensedComponentType, out licenseData))
				licenseData = RetrieveLicenseFromAssemblyCache(assembly, product, licensedComponentType);

			return licenseData == null ? null : licenseData.GetLicense();
		}

		private bool TryGetLicenseFromAssemblyCache(Assembly assembly, string licensedComponentType, out LicenseData licenseData)
		{
			licenseData = null;
			if (_licenseDataCacheForAssemblies == null)
				return false;

			var dic = _licenseDataCacheForAssemblies[assembly] as Hashtable;
			if (dic == null)
				return false;

			if (dic.ContainsKey(licensedComponentType))
			{
				licenseData = dic[licensedComponentType] as LicenseData;
				return true;
			}

			return false;
		}

		private LicenseData RetrieveLicenseFromAssemblyCache(Assembly assembly, ProductInfo product, string licensedComponentType)
		{
			LicenseData licenseData = null;

			// Tries <name>.exe.licenses, then <name>.dll.licenses, then the code base file name.
			// This matches how license resources are named for executables and libraries.
			string filename = LicenseResource.GetAssemblyName(assembly);
			string baseName = filename + ".exe";
			Stream stream = ManifestResourceStreamLookup(assembly, baseName + ".licenses");

			if (stream == null)
			{
				baseName = filename + ".dll";
				stream = ManifestResourceStreamLookup(assembly, baseName + ".licenses");
			}

			if (stream == null)
			{
				try
				{
					baseName = Path.GetFileName(new Uri(assembly.EscapedCodeBase).LocalPath);
					stream = ManifestResourceStreamLookup(assembly, baseName + ".licenses");
				}
				catch { }
			}

			if (_licenseDataCacheForAssemblies == null)
				Interlocked.CompareExchange(ref _licenseDataCacheForAssemblies, new Hashtable(), null);

			var dic = _licenseDataCacheForAssemblies[assembly] as Hashtable;

			if (dic == null)
			{
				// Double-checked lock, so every caller for one assembly shares the same
				// per-assembly table.
				lock (_licenseDataCacheForAssemblies.SyncRoot)
				{
					dic = _licenseDataCacheForAssemblies[assembly] as Hashtable;
					if (dic == null)
					{
						dic = new Hashtable();
						_licenseDataCacheForAssemblies[assembly] = dic;
					}
				}
			}

			if (stream != null)
			{
				licenseData = LoadLicenseData(stream, baseName, product, licensedComponentType, dic);
			}
			else
			{
				lock (dic.SyncRoot)
				{
					dic[licensedComponentType] = null;
				}
			}

			return licenseData;
		}

		static Stream ManifestResourceStreamLookup(Assembly satellite, string name)
		{
			try
			{
				Stream stream = satellite.GetManifestResourceStream(name);
				if (stream != null)
				{
					return stream;
				}
			}
			catch (NotSupportedException)
			{
				return null;
			}

			// An exact lookup failed, so a case-insensitive search finds resources whose names
			// differ only in case.
			CompareInfo compareInfo = CultureInfo.InvariantCulture.CompareInfo;
			foreach (string resourceName in satellite.GetManifestResourceNames())
			{
				if (compareInfo.Compare(resourceName, name, CompareOptions.IgnoreCase) == 0)
				{
					name = resourceName;
					break;
				}
			}

			return satellite.GetManifestResourceStream(name);
		}

		static string GetRuntimePackagecodeString(ProductInfo product)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:X4}", product == null ? (ushort)0 : product.PackageID);
		}

		static string GetRuntimePackagecodeString(string licenseRawString)
		{
			//GC license tag + package code + Base64 encoded component string
			if (licenseRawString.Length > GcPrefixLicenseTag.Length + PackageCodeCharacterCount)
				return licenseRawString.Substring(GcPrefixLicenseTag.Length, PackageCodeCharacterCount);
			return string.Empty;
		}

		internal virtual void SaveLicenseData(LicenseContext context, ProductInfo product, Type componentType, LicenseData licenseData)
		{
			context.SetSavedLicenseKey(componentType, GetLicenseData(product, componentType, licenseData));
		}

		internal virtual string GetLicenseData(ProductInfo product, Type componentType, LicenseData licenseData)
		{
			// The saved string is the prefix tag, package code, versionless type, serialized
			// license and suffix tag. UnwrapGcLicenseString relies on this layout.
			return GcPrefixLicenseTag + GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName) + licenseData.GetData() + GcSuffixLicenseTag;
		}

		private static string RemoveVersionInformation(string assemblyQualifiedName)
		{
			lock (_licenseDataCacheForType.SyncRoot)
			{
				var normalizedTypeName = (_licenseDataCacheForType[assemblyQualifiedName] as string);
				if (string.IsNullOrEmpty(normalizedTypeName))
				{
					// Spaces, version numbers and any ".v<digits>" suffix are removed, so a
					// license still matches after the product is upgraded. The result is cached
					// per qualified name.
					normalizedTypeName = _typePatternRegex.Replace(assemblyQualifiedName.Replace(" ", string.Empty), string.Empty);

					normalizedTypeName = Convert.ToBase64String(Encoding.ASCII.GetBytes(normalizedTypeName));
					_licenseDataCacheForType[assemblyQualifiedName] = normalizedTypeName;
				}
				return normalizedTypeName;
			}
		}

		internal virtual Hashtable DeserializeLicenseStream(Stream stream, string fileName, string licensedComponentType)
		{
			IFormatter formatter = new BinaryFormatter();
			// The binder allows only Hashtable, object[] and string, and the permission is
			// narrowed while deserializing.
			formatter.Binder = new LicenseStreamBinder();
			new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
			try
			{
				object licData = formatter.Deserialize(stream);
				Hashtable data = null;
				if (licData is object[])
				{
					object[] parts = (object[])licData;
					// The payload is [fileName, Hashtable]. A different file name gives null, so
					// licenses from another assembly are ignored.
					if (parts[0] is string && StringComparer.InvariantCultureIgnoreCase.Compare((string)parts[0], fileName) == 0)
					{
						data = parts[1] as Hashtable;
					}
				}
				return data;
			}
			finally
			{
				CodeAccessPermission.RevertPermitOnly();
			}
		}

		private sealed class LicenseStreamBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(Hashtable).FullName)
					return typeof(Hashtable);
				if (typeName == typeof(object[]).FullName)
					return typeof(object[]);
				if (typeName == typeof(string).FullName)
					return typeof(string);

				throw new SerializationException("Unexpected type in license data: " + typeName);
			}
		}

		private static void UnwrapGcLicenseString(string licensedComponentType, ref string rawLicenseString)
		{
			string licStartTag = GcPrefixLicenseTag + licensedComponentType;
			int startIndex = rawLicenseString.IndexOf(licStartTag, StringComparison.Ordinal);
			if (startIndex >= 0)
			{
				// The end tag is searched from the start tag onward. Without a match the string is
				// left unchanged.
				int endIndex = rawLicenseString.IndexOf(GcSuffixLicenseTag, startIndex, StringComparison.Ordinal);
				if (endIndex >= startIndex)
				{
					startIndex += licStartTag.Length;
					rawLicenseString = rawLicenseString.Substring(startIndex, endIndex - startIndex);
				}
			}
		}

		private Hashtable RetriveLicenseData(Stream stream, string fileName, ProductInfo product, string licensedComponentType)
		{
			long originalPosition = stream.Position;
			try
			{
				var data = DeserializeLicenseStream(stream, fileName, licensedComponentType);

				if (data != null && data.Count > 0)
				{
					var newData = new Hashtable();
					foreach (string key in data.Keys)
					{
						string newKey = key;
						string value = (string)data[key];

						if (value != null && value.StartsWith(GcPrefixLicenseTag, StringComparison.Ordinal))
						{
							// Entries in the tag format are re-keyed the way lookups build their
							// keys, and only the license body is kept.
							newKey = GetRuntimePackagecodeString(value) + RemoveVersionInformation(newKey);
							UnwrapGcLicenseString(newKey, ref value);
						}

						if (!string.IsNullOrEmpty(value))
						{
							newData[newKey] = value;
						}
					}
					return newData;
				}

				return data;
			}
			catch
			{
				//fail back to full text searching: for injected component instance 
				stream.Seek(originalPosition, SeekOrigin.Begin);

				byte[] buf = new byte[stream.Length];
				stream.Read(buf, 0, (int)stream.Length);
				string rawData = Encoding.ASCII.GetString(buf);

				//look for file name, to examine if it is a resource that aligns with the dll
				if (rawData.IndexOf(fileName.ToUpperInvariant(), StringComparison.Ordinal) >= 0)
				{
					var data = new Hashtable();
					UnwrapGcLicenseString(licensedComponentType, ref rawData);

					if (!string.IsNullOrEmpty(rawData))
						data[licensedComponentType] = rawData;

					return data;
				}

				return null;
			}
		}

		internal virtual LicenseData LoadLicenseData(Stream stream, string fileName, ProductInfo product, string licensedComponentType, IDictionary licenseDataCache)
		{
			var data = RetriveLicenseData(stream, fileName, product, licensedComponentType);
			LicenseData match = null;
			LicenseData licenseData;

			if (data != null)
			{
				foreach (DictionaryEntry entry in data)
				{
					string key = (string)entry.Key;

					if (key != null)
					{
						licenseData = new LicenseData((string)entry.Value);

						lock (licenseDataCache.SyncRoot)
						{
							// Every entry in the stream is cached, so other component types found
							// in the same file need no new read.
							licenseDataCache[key] = licenseData;
						}

						if (LicensedComponentTypeEquals(key, licensedComponentType, product))
							match = licenseData;
					}
				}
			}

			if (match == null)
			{
				lock (licenseDataCache.SyncRoot)
				{
					licenseDataCache[licensedComponentType] = null;
				}
			}
			return match;
		}

		static bool LicensedComponentTypeEquals(string licensedComponentType1, string licensedComponentType2, ProductInfo product)
		{
			string packageCode = GetRuntimePackagecodeString(product);

			// Keys match only with the same package code. The type names are then compared
			// case-insensitively after Base64 decoding.
			if (!licensedComponentType1.StartsWith(packageCode) ||
				!licensedComponentType2.StartsWith(packageCode))
			{
				return false;
			}

			try
			{
				string desString1 = Encoding.ASCII.GetString(Convert.FromBase64String(licensedComponentType1.Substring(packageCode.Length)));
				string desString2 = Encoding.ASCII.GetString(Convert.FromBase64String(licensedComponentType2.Substring(packageCode.Length)));

				return string.Equals(desString1, desString2, StringComparison.InvariantCultureIgnoreCase);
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

		protected static bool IsLicenseCompiler
		{
			get
			{
				var assembly = Assembly.GetEntryAssembly();
				if (assembly == null)
					return false;

				var assemblyName = assembly.GetName();
				if (assemblyName == null)
					return false;

				// "lc" is the license compiler. No dialogs are shown while it runs.
				return (assemblyName.Name ?? string.Empty).ToLowerInvariant() == "lc";
			}
		}

		static internal void RunActivateTool(ProductInfo product)
		{
			try
			{
				using (RegistryKey gcproductRegKey = Registry.LocalMachine.OpenSubKey("Software\\GrapeCity\\PowerTools") ?? Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\GrapeCity\\PowerTools"))
				{
					if (gcproductRegKey == null)
						return;

					string exe = gcproductRegKey.GetValue("LicenseManager") as string;

					if (String.IsNullOrEmpty(exe))
						return;

					if (File.Exists(exe))
					{
						Process.Start(exe);
					}
				}
			}
			catch
			{
			}
		}

		[Obfuscation(Feature = "renaming", Exclude = true)]
		public string GetLicenseData(LicenseContext context, Type componentType)
		{
			string lk, ld;
			GetLicenseData(context, componentType, out lk, out ld);
			return ld;
		}

		public void GetSavedLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out System.Reflection.Assembly licenseLocation)
		{
			// Without full trust, process modules cannot be listed, so only loaded assembly paths
			// are searched.
			var moduleAssemblyPaths = IsFullTrust ? GetModulesAndAssemblies() : MtSafeGetAssembliesPaths();

			foreach (var filePath in moduleAssemblyPaths)
			{
				var product = DefaultProductInfo;
				string licensedComponentType = GetRuntimePackagecodeString(product) + RemoveVersionInformation(componentType.AssemblyQualifiedName);

				try
				{
					var dllPath = filePath + ResultDllSuffix;
					if (!File.Exists(dllPath))
						continue;

					licenseLocation = Assembly.LoadFrom(dllPath);
					license = GetRunTimeLicenseFromAssembly(licenseLocation, product, licensedComponentType);
					if (license != null)
						return;
				}
				catch (Exception)
				{
					//Assembly.LoadFrom can throw an exception under full trust without FileIO and/or Environment permissions.
					//Swallow it and fallback to loading .licenses from the assembly file if there is no LicenseFile config.
				}

				try
				{
					string assemblyName = (new FileInfo(filePath).Name + ResultNameSuffix);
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
			} // foreach

			licenseLocation = null;
			license = null;
		}

		internal void GetSavedLicenseWithAssert(LicenseContext context, Type componentType, out PowerToolsLicense license, out System.Reflection.Assembly licenseLocation)
		{
			PowerToolsLicense savedLicense = null;
			System.Reflection.Assembly savedLicenseLocation = null;
			QuaveRen.AssertionHelper.ExecuteWithAssert(new FileIOPermission(PermissionState.Unrestricted), (_) => GetSavedLicense(context, componentType, out savedLicense, out savedLicenseLocation));
			license = savedLicense;
			licenseLocation = savedLicenseLocation;
		}

		private void GetLicenseData(LicenseContext context, Type componentType, out String licenseKey, out String licenseData)
		{
			licenseData = null;

			licenseKey = null;

			PowerToolsLicense license;
			ProductInfo product;

			try
			{
				GetDesignTimeLicense(context, componentType, out product, out license);
			}
			catch (LicenseException ex)
			{
				System.Diagnostics.Trace.TraceError("License error: " + ex.Message);
				return;
			}

			if (license == null)
			{
				System.Diagnostics.Trace.TraceError("Cannot obtain license.");
				return;
			}

			if (ShouldEndApplication(license))
			{
				System.Diagnostics.Trace.TraceError(LicenseResource.GetEndApplicationMessage(license, componentType));
				return;
			}

			string str = GetLicenseData(product, componentType, new LicenseData(license));

			if (String.IsNullOrEmpty(str))
				return;

			licenseKey = license.LicenseKey;
			licenseData = str;
			// The license is disposed only on success. The early-return paths leave it as it is.
			license.Dispose();
		}

		static List<string> GetModulesAndAssemblies()
		{
			var fileNames = GetAssembliesPaths();
			fileNames.AddRange(MtSafeGetAssembliesPaths());
			return fileNames;
		}

		static List<string> MtSafeGetAssembliesPaths()
		{
			var fileNames = new List<string>();
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var assembly in assemblies)
			{
				try
				{
					var uri = new Uri(assembly.EscapedCodeBase).LocalPath;
					fileNames.Add(uri);
				}
				catch (Exception)
				{
				}
			}

			return fileNames;
		}

		static List<string> GetAssembliesPaths()
		{
			var fileNames = new List<string>();
			var process = Process.GetCurrentProcess();
			var modules = process.Modules;
			foreach (ProcessModule module in modules)
			{
				fileNames.Add(module.FileName);
			}

			return fileNames;
		}

		static bool IsFullTrust
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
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

				// The trust result is worked out once and reused.
				return __isFullTrust.GetValueOrDefault();
			}
		}

		private static bool? __isFullTrust;

		protected static bool IsAppToolsLicensingMode
		{
			get
			{
				Assembly assembly = Assembly.GetEntryAssembly();
				if (assembly != null)
				{
					var token = GetPublicKeyToken(assembly.GetName());
					var fullName = assembly.GetName().FullName;
					var isAppToolsToken = StringComparer.InvariantCultureIgnoreCase.Equals("cc4967777c49a3ff", token);
					return isAppToolsToken && (StringComparer.InvariantCultureIgnoreCase.Equals(fullName, "GrapeCity.QuaveRen.Viewer, Version=13.2.18731.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")
						|| StringComparer.InvariantCultureIgnoreCase.Equals(fullName, "GrapeCity.QuaveRen.Designer, Version=13.2.18731.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")
						|| StringComparer.InvariantCultureIgnoreCase.Equals(fullName, "GrapeCity.QuaveRen.WpfViewer, Version=13.2.18731.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")
						|| StringComparer.InvariantCultureIgnoreCase.Equals(fullName, "GrapeCity.QuaveRen.AdvancedDesigner, Version=13.2.18731.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"));
				}
				return false;
			}
		}

		public static string GetPublicKeyToken(AssemblyName assemblyName)
		{
			byte[] token = assemblyName.GetPublicKeyToken();

			// Anything other than an 8-byte token gives an empty string, so it never matches a
			// known token.
			if (token == null || token.Length != 8)
				return String.Empty;

			StringBuilder s = new StringBuilder(16);

			foreach (byte b in token)
			{
				s.AppendFormat("{0:x2}", b);
			}

			return s.ToString();
		}

		protected PowerToolsLicenseProvider()
		{
		}

		private class ShowDialogDummy
		{
			public ShowDialogDummy(LicenseUsageMode actualUsageMode, PowerToolsLicenseProvider provider, Type componentType, ProductInfo product, ref PowerToolsLicense license, System.Reflection.Assembly licenseLocation, object instance)
			{
				if (actualUsageMode == LicenseUsageMode.Designtime)
				{
					provider.ShowDesignTimeLicenseDialog(componentType, product, license, instance);
					return;
				}
				provider.ShowRunTimeLicenseDialog(componentType, license, licenseLocation, instance);
			}
		}

		private static class LicenseService
		{
			public class DefaultLicenseInfo : ILicenseKeyInfo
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

			public class ProductLicenseKey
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

			public interface ILicenseKeyInfo
			{
				bool Valid { get; }
				KeyType FunctionType { get; }
				bool Expired { get; }
			}

			public enum RegistryStatus
			{
				Success, NotExist, Damaged
			}

			static internal ILicenseKeyInfo GetLicenseKeyInfo(ProductInfo product, ProductLicenseKey productLicenseKey)
			{
				KeyType functionType = KeyType.Trial;
				functionType = GetProductKeyType(product.VendorID, product.PackageID, productLicenseKey.ProductKey);

				sac.ReturnCode returnLicenseStatus = sac.CheckLicense(product.VendorID, product.PackageID, productLicenseKey.ProductKey, productLicenseKey.AuthenticationNumber, productLicenseKey.LicenseKey, null);
				bool valid = (returnLicenseStatus & sac.ReturnCode.LICENSE_INVALID) == 0;
				// Full function is granted only when the native check reports it and the key type
				// is not Trial.
				if ((returnLicenseStatus & sac.ReturnCode.LICENSE_FULLFUNCTION) != 0 && functionType != KeyType.Trial)
				{
					return new DefaultLicenseInfo(valid, functionType);
				}
				else
				{
					return new DefaultLicenseInfo(valid, KeyType.Trial);
				}
			}

			internal static KeyType GetProductKeyType(ushort vendorId, ushort packageId, string productKey)
			{
				return sac.GetProductKeyType(productKey, vendorId, packageId);
			}

			internal static RegistryStatus GetProductLicenseKey(ProductInfo product, out ProductLicenseKey licenseKey)
			{
				try
				{
					// The 64-bit registry view is tried first, then the 32-bit view.
					using (RegistryKey licenseKeyRegisty = Registry.ClassesRoot.OpenSubKey("Licenses\\" + product.Guid) ?? Registry.ClassesRoot.OpenSubKey("Wow6432Node\\Licenses\\" + product.Guid))
					{
						byte[] authLicenseDataBytes = null;
						if (licenseKeyRegisty != null)
							authLicenseDataBytes = licenseKeyRegisty.GetValue(string.Empty) as byte[];

						if (authLicenseDataBytes != null)
						{
							RegistryStatus status = GetProductLicenseBytes(product, authLicenseDataBytes, out licenseKey);
							// Even a well-formed registry blob counts as damaged unless its HMAC
							// matches the identity file stored under common application data.
							if (status == RegistryStatus.Success && !IsLicenseValid(product.Guid, authLicenseDataBytes))
							{
								return RegistryStatus.Damaged;
							}

							return status;
						}
					}
				}
				catch
				{
				}

				licenseKey = null;
				return RegistryStatus.NotExist;
			}

			private static bool IsLicenseValid(string productGuid, byte[] licenseData)
			{
				try
				{
					var productGuidData = Encoding.ASCII.GetBytes(productGuid);
					// The HMAC is keyed with the product GUID. The directory name is the hex HMAC
					// of the GUID itself, so each product has its own identity folder.
					var hmac = new HMACSHA1(productGuidData);
					var hashData = hmac.ComputeHash(productGuidData);
					var identitiesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IsolatedIdentities");
					identitiesPath = Path.Combine(identitiesPath, GetHexString(hashData));
					identitiesPath = Path.Combine(identitiesPath, "identity.dat");
					if (File.Exists(identitiesPath))
					{
						using (FileStream identityStream = File.OpenRead(identitiesPath))
						{
							if (identityStream.Length > 0)
							{
								var identity = new byte[identityStream.Length];
								identityStream.Read(identity, 0, identity.Length);

								var encryptedLicenseData = hmac.ComputeHash(licenseData);
								// Only the first 20 bytes (the HMAC-SHA1 length) of the identity
								// file are compared.
								for (int i = 0; i < encryptedLicenseData.Length; i++)
								{
									if (encryptedLicenseData[i] != identity[i])
									{
										return false;
									}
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

			private static string GetHexString(byte[] bytes)
			{
				var sb = new StringBuilder();
				foreach (var b in bytes)
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}

			private static RegistryStatus GetProductLicenseBytes(ProductInfo product, byte[] authLicenseDataBytes, out ProductLicenseKey licenseKey)
			{
				licenseKey = null;

				if (authLicenseDataBytes != null)
				{
					if (authLicenseDataBytes.Length <= 20)
					{
						return RegistryStatus.Damaged;
					}
					byte[] chksum = new byte[20];
					Array.Copy(authLicenseDataBytes, 0, chksum, 0, 20);
					// The first 20 bytes are a checksum header. Everything after it is the
					// encrypted payload, which must fit in the 1024-byte buffer.
					uint datalen = (uint)authLicenseDataBytes.Length - 20;
					byte[] lic = new byte[1024];
					Array.Copy(authLicenseDataBytes, 20, lic, 0, datalen);
					if (sac.Decrypt(lic, product.Guid + "-ENCRYPTION-KEY-PLACEHOLDER", ref datalen) == 0)
					{
						// The first 4 decrypted bytes are a repeating XOR key for the rest. The
						// last byte is an XOR checksum over the unmasked bytes before the
						// package-ID mask is applied.
						byte[] xorbuf = new byte[4];
						Array.Copy(lic, 0, xorbuf, 0, 4);
						List<byte> licenseStringBytes = new List<byte>();
						byte calc_checksum = 0;
						// The loop runs from 4 to datalen - 2, leaving out the key bytes and the
						// trailing checksum byte.
						for (int i = 4; i < datalen - 1; i++)
						{
							byte k = xorbuf[i % xorbuf.Length];
							byte b = lic[i];
							b ^= k;
							calc_checksum ^= b;
							b ^= (byte)product.PackageID;
							licenseStringBytes.Add(b);
						}
						byte checksum = lic[datalen - 1];
						if (calc_checksum != checksum)
						{
							return RegistryStatus.Damaged;
						}
						string licsenseString = Encoding.ASCII.GetString(licenseStringBytes.ToArray());
						// The decoded text must be exactly 84 characters: product key (24),
						// authentication number (24), license key (28) and an 8-character yyyyMMdd
						// authentication date.
						if (licsenseString.Length == 84)
						{
							licenseKey = new ProductLicenseKey(licsenseString.Substring(0, 24), licsenseString.Substring(24, 24), licsenseString.Substring(48, 28), ConvertStringToDateTime(licsenseString.Substring(76, 8)));
							return RegistryStatus.Success;
						}
					}
					return RegistryStatus.Damaged;
				}
				else
				{
					return RegistryStatus.NotExist;
				}
			}

			internal static RegistryStatus GetProductInstallDate(string productGuid, out DateTime installDate)
			{
				installDate = default(DateTime);
				try
				{
					using (var regKey = Registry.LocalMachine.OpenSubKey(string.Format("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{{{0}}}", productGuid)) ?? Registry.LocalMachine.OpenSubKey(string.Format("Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{{{0}}}", productGuid)))
					{
						if (regKey == null)
							return RegistryStatus.NotExist;

						byte[] installDateBytes = regKey.GetValue(string.Empty) as byte[];
						return GetProductInstallDate(productGuid, installDateBytes, out installDate);
					}
				}
				catch
				{
					return RegistryStatus.Damaged;
				}
			}

			internal static RegistryStatus GetProductInstallDate(string productGuid, byte[] installDateBytes, out DateTime installDate)
			{
				installDate = default(DateTime);

				// The decrypted blob holds a 1-byte checksum, a 20-byte HMAC-SHA1 of the date
				// bytes, then 8 inverted date bytes, 29 bytes in all.
				byte[] authifier = new byte[1024];
				Array.Copy(installDateBytes, 0, authifier, 0, installDateBytes.Length);
				uint lic_size = (uint)installDateBytes.Length;

				if (sac.Decrypt(authifier, productGuid + "-ENCRYPTION-KEY-PLACEHOLDER", ref lic_size) == 0)
				{
					byte[] key = new byte[(int)lic_size];
					Array.Copy(authifier, 0, key, 0, key.Length);
					byte checkSum = key[0];
					byte[] hmac = new byte[20];
					Array.Copy(key, 1, hmac, 0, 20);
					byte[] date = new byte[8];
					Array.Copy(key, 21, date, 0, 8);

					var hmacSHA1 = new HMACSHA1(Encoding.ASCII.GetBytes(productGuid));
					var calculatedHMAC = hmacSHA1.ComputeHash(date);

					for (int l = 0; l < calculatedHMAC.Length; l++)
					{
						if (calculatedHMAC[l] != hmac[l])
						{
							return RegistryStatus.Damaged;
						}
					}

					byte calcChechSum = 0;
					for (int i = 0; i < date.Length; i++)
					{
						// Date bytes are stored bit-inverted. The checksum is the XOR of the
						// restored bytes.
						date[i] = (byte)~date[i];
						calcChechSum = (byte)(calcChechSum ^ date[i]);
					}

					if (checkSum != calcChechSum)
					{
						return RegistryStatus.Damaged;
					}

					// The date is ASCII yyyyMMdd, for example "20240115", which becomes year 2024,
					// month 1, day 15.
					string istr = Encoding.ASCII.GetString(date);
					if (istr.Length == 8)
					{
						installDate = ConvertStringToDateTime(istr);
						return RegistryStatus.Success;
					}
				}

				return RegistryStatus.Damaged;
			}

			private static DateTime ConvertStringToDateTime(string dateString)
			{
				// Expects exactly 8 digits in yyyyMMdd form. Bad digits or an impossible date
				// throw.
				int year = Convert.ToInt32(dateString.Substring(0, 4));
				int month = Convert.ToInt32(dateString.Substring(4, 2));
				int day = Convert.ToInt32(dateString.Substring(6, 2));
				return new DateTime(year, month, day);
			}

			#region Clock backward attack restriction
			private static object _daysFileLockObject = new object();
			internal static bool CheckDaysLeft(string guid, string productKey, DateTime authenticationDate, out int daysLeft)
			{
				string regKeyName = string.Join("\\", new[] { "SAIdentities", guid, productKey });
				string daysLeftFilePath = string.Join("\\", new[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), regKeyName });
				string daysLeftFileName = string.Join("\\", new[] { daysLeftFilePath, "Data.dat" });
				// A named auto-reset event, created signalled, lets one caller at a time across
				// processes read and rewrite the days-left state. It is set again in the finally
				// block even when the check returns early.
				var eventHandle = new EventWaitHandle(true, EventResetMode.AutoReset, "AR_LICENSE_MUTEX");
				try
				{
					eventHandle.WaitOne();

					RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regKeyName, true);
					bool dataFileExists = File.Exists(daysLeftFileName);
					FileStream daysFileStream = null;
					var today = DateTime.Today;
					// Starts at the full 30 days. This value is kept only on the first-use path,
					// where no stored state exists.
					daysLeft = 30;

					// With neither the registry value nor the data file present, this is the first
					// use on this account, and only the 30-day window from the authentication date
					// is checked.
					if (regKey == null && !dataFileExists)
					{
						//This is the first time this product was used (authenticationDate > DateTime.Today will be checked in the licence algorithm)
						if (today < authenticationDate || today >= authenticationDate + new TimeSpan(30, 0, 0, 0)) //Authentication time was before compile time or more than 30 days ago -> make it outdated
						{
							daysLeft = -1;
							return true;
						}
					}
					else
					{
						// Trial days count from the authentication date, not from today's first
						// use. For example, authenticated 12 days ago gives 30 - 12 = 18 days
						// left.
						daysLeft = 30 - (int)(today - authenticationDate).TotalDays;

						// Placeholder dates lie far in the future and differ by a year. If a
						// decrypt leaves either one unset, the equality check below fails instead
						// of passing by accident.
						var lastUsedFromHKCU = today.AddYears(20);
						var lastUsedFromFile = today.AddYears(21);
						int daysLeftFromHKCU = -1;

						// Reached only when the registry key or the data file exists. Both are
						// read, so both are expected to be present together.
						byte[] registryData = regKey.GetValue("Data") as byte[];
						try
						{
							if (registryData != null && !DecryptDaysLeft(registryData, guid, out daysLeftFromHKCU, out lastUsedFromHKCU))
								return false;
						}
						finally
						{
							regKey.Flush();
							regKey.Close();
						}

						daysFileStream = File.OpenRead(daysLeftFileName);
						try
						{
							// The whole file is read and decrypted, so any extra bytes make the
							// decoded record differ.
							byte[] fileData = new byte[daysFileStream.Length]; //This is to make sure no other information is put inside the file.
							daysFileStream.Read(fileData, 0, fileData.Length);

							int daysFromFile;
							if (!DecryptDaysLeft(fileData, guid, out daysFromFile, out lastUsedFromFile))
								return false;
						}
						finally
						{
							daysFileStream.Flush();
							daysFileStream.Close();
						}

						// The registry copy and the file copy are written together from the same
						// bytes, so their last-used dates must agree. A mismatch makes the check
						// fail, and the caller then reports status 5.
						if (lastUsedFromHKCU != lastUsedFromFile)
							return false;

						//Generic case - see if time went backward
						if (today < lastUsedFromHKCU)
						{
							daysLeft = -1;
							return true;
						}

						// Days left may only go down between runs. A larger value than the one
						// stored means the stored state does not match the authentication date, so
						// the check fails.
						if (daysLeft > daysLeftFromHKCU)
							return false;
					}

					// State is written only while days remain. An expired trial (-1) leaves the
					// stored data as it is.
					if (daysLeft >= 0)
					{
						var data = EncryptDaysLeft(daysLeft, today, guid);

						using (var regKeyWrite = Registry.CurrentUser.CreateSubKey(regKeyName))
						{
							regKeyWrite.SetValue("Data", data, RegistryValueKind.Binary);
						}

						if (!Directory.Exists(daysLeftFilePath))
							Directory.CreateDirectory(daysLeftFilePath);

						using (var daysLeftFileWrite = File.Create(daysLeftFileName))
						{
							daysLeftFileWrite.Write(data, 0, data.Length);
							daysLeftFileWrite.Flush();
						}
					}
				}
				finally
				{
					eventHandle.Set();
				}

				return true;
			}

			private static byte[] EncryptDaysLeft(int daysLeft, DateTime lastUsed, string password)
			{
				MemoryStream ms = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(ms);

				// Record layout is a 4-byte days-left value followed by 8-byte date ticks, 12
				// bytes in all before encryption.
				bw.Write(daysLeft);
				bw.Write(lastUsed.Date.Ticks);

				bw.Flush();
				bw.Close();
				byte[] data = ms.ToArray();

				uint len = (uint)data.Length;
				// The buffer is twice the plain length to leave room for the encrypted output. The
				// final length comes back through len.
				var encrypted = new byte[data.Length * 2];

				Array.Copy(data, encrypted, data.Length);

				sac.Encrypt(encrypted, password, ref len, len * 2);

				var ret = new byte[len];

				Array.Copy(encrypted, ret, len);
				return ret;
			}

			private static bool DecryptDaysLeft(byte[] encryptedData, string password, out int daysLeft, out DateTime lastUsed)
			{
				daysLeft = -1;

				lastUsed = default(DateTime);

				try
				{
					uint size = (uint)encryptedData.Length;
					sac.Decrypt(encryptedData, password, ref size);

					byte[] decrypted = new byte[size];
					Array.Copy(encryptedData, decrypted, size);

					int dl = -1;
					long ticks = 0L;

					using (BinaryReader br = new BinaryReader(new MemoryStream(decrypted)))
					{
						dl = br.ReadInt32();
						ticks = br.ReadInt64();
					}

					// -1 is allowed because an expired trial is recorded as -1. Negative ticks
					// cannot form a DateTime.
					if (dl >= -1 && ticks >= 0L)
					{
						daysLeft = dl;
						lastUsed = new DateTime(ticks).Date;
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
		}

		internal class LicenseData
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PowerToolsLicense _license;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private string _data;

			public LicenseData(PowerToolsLicense license)
			{
				this._license = license;
			}

			public LicenseData(string encryptedData)
			{
				this._data = encryptedData;
			}

			public string GetData()
			{
				return Convert.ToBase64String(SerializeLicense(this._license));
			}

			[DebuggerNonUserCode]
			public PowerToolsLicense GetLicense()
			{
				// Entries cached as null, or empty data, mean no license was found for this key.
				if (string.IsNullOrEmpty(this._data))
				{
					return null;
				}

				try
				{
					return DeserializeLicense(Convert.FromBase64String(this._data));
				}
				catch
				{
					return null;
				}
			}

			private static byte[] SerializeLicense(PowerToolsLicense license)
			{
				MemoryStream ms = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8);
				bw.Write(license.LicenseKey);
				bw.Write(license.Exist);
				bw.Write(license.Valid);
				bw.Write(license.FullFunction);
				bw.Write(license.Expired);
				bw.Write(license.CompiledDate.Ticks);
				bw.Write(license.ComputerName);
				bw.Write(license.IsPRO);
				bw.Flush();
				bw.Close();
				byte[] data = ms.ToArray();
				// Each byte is XORed with its own index (mod 256). The same loop in
				// DeserializeLicense undoes it, so both sides must keep the same field order.
				for (int i = 0; i < data.Length; i++)
				{
					data[i] ^= (byte)i;
				}
				return data;
			}

			static PowerToolsLicense DeserializeLicense(byte[] licenseData)
			{
				for (int i = 0; i < licenseData.Length; i++)
				{
					licenseData[i] ^= (byte)i;
				}
				BinaryReader br = new BinaryReader(new MemoryStream(licenseData), Encoding.UTF8);
				string licenseKey = br.ReadString();
				bool exist = br.ReadBoolean();
				bool valid = br.ReadBoolean();
				bool fullFunction = br.ReadBoolean();
				bool expired = br.ReadBoolean();
				long compileDateTicks = br.ReadInt64();
				string computerName = br.ReadString();
				bool isPro = br.ReadBoolean();
				br.Close();

				var compileDate = new DateTime(compileDateTicks).Date;
				var daysLeft = 0;
				// Runtime trials get MAXDAYSRUNTIME days from the date the license was compiled
				// into the application. For example, compiled 5 days ago gives 20 - 5 = 15 days.
				if (exist && valid && !fullFunction && !expired)
				{
					var today = DateTime.Today;
					if (today >= compileDate)
					{
						daysLeft = MAXDAYSRUNTIME - (today - compileDate).Days;
						if (daysLeft <= 0)
						{
							daysLeft = 0;
							expired = true;
						}
					}
					else // Today less than CompileDate - backward clock
					{
						daysLeft = 0;
						expired = true;
					}
				}

				return new PowerToolsLicense(LicenseUsageMode.Runtime, licenseKey, exist, valid, fullFunction, expired, daysLeft, new DateTime(compileDateTicks).Date, computerName, isPro);
			}
		}

		internal class sac
		{
			static IntPtr instance;

			[DllImport("kernel32.dll")]
			static extern IntPtr LoadLibrary(string lpFileName);

			[DllImport("kernel32.dll", SetLastError = true)]
			static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

			[DllImport("kernel32.dll", SetLastError = true)]
			static extern bool FreeLibrary([In] IntPtr hModule);

			private delegate uint CheckLicenseDelegate(short wVendorCode, short wPackageCode, string strProductKey, string strAuthenticationNumber, string strLicenseKey, ushort[] pwCookies);
			private delegate bool MD5HashDelegate(byte[] lpbyte, uint dwSize, byte[] lpHash);
			private delegate uint EncryptDelegate(byte[] lpbyte, string strKey, ref uint pdwSize, uint dwLen);
			private delegate uint DecryptDelegate(byte[] lpbyte, string strKey, ref uint pdwSize);
			private delegate int GetProductKeyTypeDelegate(string strProductKey, int dwVendorCode, int dwPackageCode);

			private static CheckLicenseDelegate CheckLicenseMethod;
			private static MD5HashDelegate MD5HashMethod;
			private static EncryptDelegate EncryptMethod;
			private static DecryptDelegate DecryptMethod;
			private static GetProductKeyTypeDelegate GetProductKeyTypeMethod;

			static sac()
			{
				instance = LoadResource();
				try
				{
					CheckLicenseMethod = (CheckLicenseDelegate)(GetAddress<CheckLicenseDelegate>("CheckLicense"));
					MD5HashMethod = (MD5HashDelegate)(GetAddress<MD5HashDelegate>("MD5Hash"));
					EncryptMethod = (EncryptDelegate)(GetAddress<EncryptDelegate>("Encrypt"));
					DecryptMethod = (DecryptDelegate)(GetAddress<DecryptDelegate>("Decrypt"));
					GetProductKeyTypeMethod = (GetProductKeyTypeDelegate)(GetAddress<GetProductKeyTypeDelegate>("CheckProductKeyType"));
				}
				catch (Exception)
				{
					// In some cases (e.g. if AV quarantined the file), the library will be unresolved. Suppress it.
				}
			}

			internal static ReturnCode CheckLicense(ushort wVendorCode, ushort wPackageCode, string strProductKey, string strAuthenticationNumber, string strLicenseKey, ushort[] pwCookies)
			{
				// If the native library could not load, every license counts as invalid and the
				// key type as Unknown.
				if (CheckLicenseMethod == null)
				{
					return ReturnCode.LICENSE_INVALID;
				}
				return (ReturnCode)CheckLicenseMethod((short)wVendorCode, (short)wPackageCode, strProductKey, strAuthenticationNumber, strLicenseKey, pwCookies);
			}

			internal static bool MD5Hash(byte[] lpbyte, uint dwSize, byte[] lpHash)
			{
				if (MD5HashMethod == null)
				{
					return false;
				}
				return MD5HashMethod(lpbyte, dwSize, lpHash);
			}

			internal static uint Encrypt(byte[] lpbyte, string strKey, ref uint pdwSize, uint dwLen)
			{
				return EncryptMethod(lpbyte, strKey, ref pdwSize, dwLen);
			}

			internal static uint Decrypt(byte[] lpbyte, string strKey, ref uint pdwSize)
			{
				return DecryptMethod(lpbyte, strKey, ref pdwSize);
			}

			internal static KeyType GetProductKeyType(string strProductKey, int dwVendorCode, int dwPackageCode)
			{
				if (GetProductKeyTypeMethod == null)
				{
					return KeyType.Unknown;
				}
				return (KeyType)GetProductKeyTypeMethod(strProductKey, dwVendorCode, dwPackageCode);
			}

			internal enum ReturnCode : uint
			{
				LICENSE_INVALID = 0x80000000,
				LICENSE_FULLFUNCTION = 0x8000,
				LICENSE_EXPIRED = 0x4000
			}

			[SecuritySafeCritical]
			static IntPtr LoadResource()
			{
				// The native library must match the process bitness.
				string filename = IntPtr.Size == 4 ? "gsac" : "gsac64";
				var assemblyName = typeof(sac).Assembly.GetName();
				// The folder is named after this assembly and its version, so different versions
				// do not share one extracted library.
				var path = Path.Combine(Path.GetTempPath(), "gsac." + assemblyName.Name + "_" + assemblyName.Version);

				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				string fileFullname = Path.Combine(path, filename + ".dll");

				if (File.Exists(fileFullname))
				{
					return LoadLibraryImpl(fileFullname);
				}

				byte[] data = IntPtr.Size == 4 ? StaticResource.gsac : StaticResource.gsac64;

				try
				{
					using (Stream fs = File.Create(fileFullname))
					{
						fs.Write(data, 0, data.Length);
					}
				}
				catch { } // Suppress any other exceptions during loading to the temp directory if the file exists nevertheless.

				IntPtr result = IntPtr.Zero;

				try
				{
					result = LoadLibraryImpl(fileFullname);
				}
				catch (Exception)
				{
					throw;
				}
				return result;
			}

			static IntPtr LoadLibraryImpl(string dllPath)
			{
				var sha1 = HashAlgorithm.Create("SHA1");
				var hash = string.Empty;

				// Keep the file open with write and delete sharing denied until it is loaded,
				// so the image that is loaded is the one whose hash was computed.
				using (var file = new FileStream(dllPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					hash = Convert.ToBase64String(sha1.ComputeHash(file));

					// Only a library whose SHA-1 hash matches one of the known values is loaded.
					// Otherwise the zero handle leaves every native entry point unresolved.
					if (hash != "l4zCzhF+phrg94peSK6Lp1ewLlE=" && hash != "tEJauuqI9H+JgorNN8Qey3ahJHo=")
						return IntPtr.Zero;

					return LoadLibrary(dllPath);
				}
			}

			[SecuritySafeCritical]
			static Delegate GetAddress<T>(string functionname)
			{
				IntPtr pAddressOfFunctionToCall = GetProcAddress(instance, functionname);
				if (pAddressOfFunctionToCall == IntPtr.Zero)
				{
					return null;
				}
				return Marshal.GetDelegateForFunctionPointer(pAddressOfFunctionToCall, typeof(T));
			}
		}
	}
}
