/*
 * Provides licenses for component types to the component licensing framework. GetLicense reads a
 * run-time license from the license manager, or a design-time license when the context is
 * design-time or when no run-time license exists but the process looks like a designer host.
 * CreateLicense and ParseFeatures turn that activation data into a license info object. Virtual
 * hooks then decide whether to raise a license dialog, which is remembered in a static field, and
 * whether to throw LicenseException. The static constructor injects resource strings and resolves
 * a fixed set of dependency libraries from the provider's own folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Licensing.Tools;
using GrapeCity.QuaveRen.Licensing;
using GrapeCity.Common;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Because the class is generic, each TProduct gets its own static constructor run, dependency
	/// set and dialog marker, so "dialog already shown" is tracked separately for each product
	/// type.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract class GcLicenseProvider<TProduct> : LicenseProvider
		where TProduct : Product, new()
	{
		#region Fields

		private static readonly HashSet<string> _dependencies = new HashSet<string>
		{
			"System.Buffers",
			"System.Memory",
			"System.Numerics.Vectors",
			"System.Runtime.CompilerServices.Unsafe",
			"System.Threading.Tasks.Extensions",
		};

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static ShowDialogDummy _showDialogDummy;

		#endregion

		static GcLicenseProvider()
		{
			// Injects the resource strings before any message is formatted from Strings in the
			// methods below.
			LicenseResourceManager.InjectTo(typeof(Strings));
			// Subscribes once per closed generic type; the handler answers only for names in the
			// dependency set and returns null otherwise, leaving the request to other handlers.
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
		}

		private static Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			var asmName = new AssemblyName(args.Name);
			var dependentLib = _dependencies.Contains(asmName.Name);
			if (dependentLib)
			{
				// Looks for the file next to the executing assembly, e.g. a request for
				// "System.Memory, Version=..." maps to System.Memory.dll in that folder; a missing
				// file falls through to null.
				var dllPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), asmName.Name + ".dll");
				if (File.Exists(dllPath))
					return Assembly.LoadFrom(dllPath);
			}

			return null;
		}

		#region Get License

		public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// Captures the application that asked for the license so the run-time dialog can be
			// told about it.
			Assembly licenseLocation = Assembly.GetEntryAssembly();
			GcLicenseInfo lc = null;
			// Starts as the context's mode but can switch to design-time below; dialog, error and
			// end-application decisions use this value, while the license-context write below
			// still checks the original context mode.
			var actualUsageMode = context.UsageMode;
			// Raises a dialog only when exceptions are allowed, AllowShowDialog passes and
			// ShouldShowDialog asks for one.
			void showDialogIfNeed(GcLicenseInfo licenseInfo)
			{
				if (allowExceptions && AllowShowDialog(actualUsageMode, licenseInfo, instance) && ShouldShowDialog(actualUsageMode, licenseInfo, instance))
				{
					CreateShowDialogDummy(actualUsageMode, type, licenseInfo, licenseLocation, instance);
				}
			}

			try
			{
				if (context.UsageMode == LicenseUsageMode.Designtime)
				{
					lc = GetDesignTimeLicense(type);
				}
				else
				{
					lc = GetRunTimeLicense(type);

					//do nothing if run-time license found
					if (lc == null || !lc.Exist)
					{
						// Swallows every failure here, so a failed demand or environment probe
						// leaves lc as the run-time result, which may be null or non-existent.
						try
						{
							//designtime assembly can only be loaded in VS process
							//this is an emulation of environment of VS process
							new PermissionSet(PermissionState.Unrestricted).Demand();
							if (Type.GetType("System.Runtime.Loader.AssemblyLoadContext") == null)//VS just loads Runtime but pretends to be Designtime, therefore we need to explicitly ensure that VS is used in case of .Net Framework
							{
								if (VerifyDesignTimeEnvironment())
								{
									lc = GetDesignTimeLicense(type);
									// Switching the mode makes the later dialog and error handling
									// behave as design-time even though the context reported
									// run-time.
									actualUsageMode = LicenseUsageMode.Designtime;
								}
							}
							else if (VerifyNetCoreDesignTimeEnvironment())//diagnostic checks might work only after engine assembly is loaded.
							{
								lc = GetDesignTimeLicense(type);
								actualUsageMode = LicenseUsageMode.Designtime;
							}
						}
						catch {
							//ignore all exceptions, design-time assembly is possibly not allowed to be loaded
						}
					}
				}
			}
			catch (Exception e)
			{
				// When exceptions are disallowed, a failure leaves lc null, so the null branch
				// below returns null without throwing.
				if (allowExceptions)
				{
					throw e;
				}
			}

			if (lc == null)
			{
				// Builds an empty info only to drive the dialog decision; OnError then throws when
				// allowed, so this path never returns a license.
				lc = new GcLicenseInfo(actualUsageMode);
				showDialogIfNeed(lc);
				if (allowExceptions)
				{
					OnError(actualUsageMode, type);
				}
				return null;
			}

			// Reads the state from the design-time license even after the run-time path, but uses
			// it only when the context itself is design-time.
			var state = GcLicenseManager<TProduct>.DesignTimeLicense.State;
			if (context.UsageMode == LicenseUsageMode.Designtime && allowExceptions)
			{
				if (state == ActivationState.TrialActivated || state == ActivationState.ProductActivated)
				{
					// Records only a trial or product activation into the context; other states
					// leave it untouched.
					GcLicenseManager<TProduct>.WriteLicenseContext(context);
				}
			}
			showDialogIfNeed(lc);
			if (allowExceptions)
			{
				// Throws LicenseException for a missing, invalid or expired license; otherwise the
				// caller receives a GcLicense wrapping the info.
				if (ShouldEndApplication(lc))
				{
					EndApplication(actualUsageMode, type, lc);
				}
			}

			return new GcLicense(lc);
		}

		private GcLicenseInfo CreateLicense(LicenseUsageMode usageMode, LicenseData<TProduct> licenseData, DateTime compileDate, string computerName)
		{
			// Derives each flag from the activation state. TrialExpired sets both the trial and
			// expired flags, ProductExpired sets only the expired flag, InvalidLicense alone
			// clears the validity flag, and only the default state clears the existence flag.
			return new GcLicenseInfo(
				usageMode,
				licenseData.State != default(ActivationState),
				licenseData.State != ActivationState.InvalidLicense,
				licenseData.State == ActivationState.TrialExpired || licenseData.State == ActivationState.TrialActivated,
				licenseData.State == ActivationState.ProductExpired || licenseData.State == ActivationState.TrialExpired,
				licenseData.GetLeftDays(),
				compileDate,
				computerName,
				ParseFeatures(licenseData.Features),
				licenseData.LicenseText);
		}

		private Features ParseFeatures(string licenseDataFeatures)
		{
			// Requires an exact, case-sensitive "all" to return Professional without further
			// parsing.
			if (licenseDataFeatures == "all")
				return Features.Professional;

			Features features = Features.Standard;
			if (string.IsNullOrEmpty(licenseDataFeatures))
				return features;

			// Trims the tokens but compares them case-sensitively and ignores unknown ones; e.g.
			// "web-viewer, designer" yields Standard | WebViewer | WinDesigner.
			var parts = licenseDataFeatures.Split(',').Select(x => x.Trim()).ToArray();
			if (parts.Contains("web-viewer")) features |= Features.WebViewer;
			if (parts.Contains("web-designer")) features |= Features.WebDesigner;
			if (parts.Contains("designer")) features |= Features.WinDesigner;
			if (parts.Contains("control-pro")) features |= Features.EnginePro;
			if (parts.Contains("export-pro")) features |= Features.ExportPro;
			if (parts.Contains("web-forms-viewer")) features |= Features.WebFormsViewer;
			return features;
		}

		#endregion

		#region Overrides for Designer

		internal virtual Features FeatureRequired
		{
			// Returns None, meaning no specific feature is required; ShouldShowDialog then adds no
			// feature check.
			get { return Features.None; }
		}

		internal virtual bool AllowShowDialog(LicenseUsageMode actualUsageMode, GcLicenseInfo state, object instance)
		{
			// Never shows a dialog inside the license compiler process.
			if (IsLicenseCompiler)
				return false;

			// At design time, an unusable license bypasses the once-only rule, so the dialog is
			// offered again.
			if (actualUsageMode == LicenseUsageMode.Designtime && ShouldEndApplication(state))
				return true;

			// Otherwise shows the dialog only on the first call per product type, since nothing
			// here clears the marker field.
			return IsShowDialogDummyCreated() == false;
		}

		internal virtual bool ShouldShowDialog(LicenseUsageMode actualUsageMode, GcLicenseInfo licenseInfo, object instance)
		{
			// In the tool licensing mode, a trial, missing or invalid license always asks for the
			// dialog, regardless of features.
			if (Utils.IsAppToolsLicensingMode)
			{
				if (licenseInfo.IsTrial || !licenseInfo.Exist)
					return true;
				return !licenseInfo.Valid;
			}

			// For an existing, valid full license, skips the dialog if it is PRO or no feature is
			// required, else shows it only when the required flag is missing. For a trial, skips
			// only at design time with no required feature.
			if (licenseInfo.Exist && licenseInfo.Valid)
			{
				if (licenseInfo.IsTrial)
				{
					if (actualUsageMode == LicenseUsageMode.Designtime && FeatureRequired == Features.None)
						return false;
				}
				else
				{
					if (licenseInfo.IsPRO || FeatureRequired == Features.None)
						return false;
					else
						return !licenseInfo.Features.HasFlag(FeatureRequired);
				}
			}
			// Silences a valid, unexpired design-time trial compiled today when the current
			// machine name is known and differs from the recorded one; every other case falls
			// through to showing the dialog.
			if (licenseInfo.Exist && licenseInfo.Valid &&
				licenseInfo.IsTrial && !licenseInfo.Expired &&
				actualUsageMode == LicenseUsageMode.Designtime &&
				licenseInfo.CompiledDate == DateTime.Today)
			{
				string machineName = Utils.GetMachineName();
				if (!string.IsNullOrEmpty(machineName) && !machineName.Equals(licenseInfo.ComputerName, StringComparison.OrdinalIgnoreCase))
					return false;
			}
			return true;
		}

		internal virtual object CreateShowDialogDummy(LicenseUsageMode actualUsageMode, Type componentType, GcLicenseInfo licenseInfoState, Assembly licenseLocation, object instance)
		{
			// Constructing the dummy shows the dialog immediately, and storing it makes
			// IsShowDialogDummyCreated true for later calls.
			_showDialogDummy = new ShowDialogDummy(actualUsageMode, this, componentType, licenseInfoState, licenseLocation, instance);
			return _showDialogDummy;
		}

		internal bool IsShowDialogDummyCreated()
		{
			return _showDialogDummy != null;
		}

		internal virtual void ShowDesignTimeLicenseDialog(Type componentType, GcLicenseInfo licenseInfo, object instance)
		{
		}

		internal virtual void ShowRunTimeLicenseDialog(Type componentType, GcLicenseInfo licenseInfo, Assembly licenseLocation, object instance)
		{
		}

		#endregion

		#region Shared Methods

		internal virtual bool ShouldEndApplication(GcLicenseInfo licenseInfo)
		{
			// E.g. a missing license ends the application, a valid expired one ends it, a valid
			// unexpired one continues, and an invalid one ends it.
			if (licenseInfo.Exist == false)
				return true;

			if (licenseInfo.Valid)
				return licenseInfo.Expired;

			return true;
		}

		internal virtual void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, GcLicenseInfo state)
		{
			// Throws with a specific message when one applies; a valid, unexpired license yields
			// null and the plain exception.
			string message = GetEndApplicationMessage(state, componentType);
			if (!string.IsNullOrEmpty(message))
			{
				throw new LicenseException(componentType, null, message);
			}
			throw new LicenseException(componentType);
		}

		internal virtual string GetEndApplicationMessage(GcLicenseInfo licenseInfo, Type componentType)
		{
			string message = null;
			string componentName = componentType.Name;

			// Tests from most to least basic, so the first failing condition picks the message;
			// only the expired message omits the component name.
			if (licenseInfo.IsEmpty)
				message = string.Format(Strings.Exception_NoLicense, componentName);
			else if (!licenseInfo.Exist)
				message = string.Format(Strings.Exception_LicenseNotExist, componentName);
			else if (!licenseInfo.Valid)
				message = string.Format(Strings.Exception_LicenseInvalid, componentName);
			else if (licenseInfo.Expired)
				message = Strings.Exception_LicenseExpired;
			return message;
		}

		internal virtual void OnError(LicenseUsageMode actualUsageMode, Type type)
		{
			// Always throws; GetLicense relies on this to stop after a null license.
			string message = Strings.ErrorCodeMessage;
			throw new LicenseException(type, null, message);
		}

		internal virtual void ShowAboutBox(Type componentType)
		{
		}

		internal virtual bool VerifyDesignTimeEnvironment()
		{
			// Recognises a designer host by the AppDomain manager's type name or, without a
			// manager, by an entry assembly with a fixed name and public key token. The base
			// directory and process name serve as fallbacks.
			var domainManager = AppDomain.CurrentDomain.DomainManager;
			if (domainManager != null)
			{
				if (string.CompareOrdinal(domainManager.GetType().Name, "VsAppDomainManager") == 0)
					return true;

				if (string.CompareOrdinal(domainManager.GetType().Name, "ProcessAppDomainManager") == 0)
					return true;
			}
			else
			{
				StringComparer compare = StringComparer.InvariantCultureIgnoreCase;
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly != null)
				{
					string pbk = entryAssembly.GetPublicKeyToken();
					if (compare.Equals("Blend", entryAssembly.GetName().Name) &&
						compare.Equals("31bf3856ad364e35", pbk))
					{
						return true;
					}
				}
			}

			// Checks whether the base directory lies under a fixed subfolder of the user's local
			// application data folder.
			if (AppDomain.CurrentDomain.BaseDirectory.Contains(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToLower() + @"\microsoft\visualstudio\"))
				return true;

			// Checks the process name last, after the AppDomain manager and base directory tests.
			if (Process.GetCurrentProcess().ProcessName == "devenv")
				return true;

			return false;
		}

		internal virtual bool VerifyNetCoreDesignTimeEnvironment()
		{
			// Compares only the entry assembly name, case-insensitively, against two designer host
			// names; a null entry assembly means false.
			StringComparer compare = StringComparer.InvariantCultureIgnoreCase;
			var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null)
                return false;

			if (compare.Equals("WpfSurface", entryAssembly.GetName().Name))
				return true;

			if (compare.Equals("DesignToolsServer", entryAssembly.GetName().Name))
				return true;

		    return false;
		}

		internal GcLicenseInfo GetDesignTimeLicense(Type componentType)
		{
			try
			{
				// Takes the date and machine from the current environment, so design-time info
				// always reports today as its compile date.
				var license = GcLicenseManager<TProduct>.DesignTimeLicense;
				return CreateLicense(
					LicenseUsageMode.Designtime,
					license,
					DateTime.Today,
					Utils.GetMachineName());
			}
			catch (LicenseException)
			{
				// Passes license exceptions through unchanged; any other failure is wrapped with
				// the component type, keeping the original as the inner exception.
				throw;
			}
			catch (Exception e)
			{
				throw new LicenseException(componentType, null, e.Message, e);
			}
		}

		internal virtual GcLicenseInfo GetRunTimeLicense(Type componentType)
		{
			// Returns null when there is no run-time license, which lets GetLicense try the
			// design-time fallback.
			var license = GcLicenseManager<TProduct>.RunTimeLicense;
			
			if (license == null)
				return null;

			// Unlike the design-time path, takes the compile date and machine from the stored
			// license data.
			var result = CreateLicense(
				LicenseUsageMode.Runtime,
				license,
				license.BaseDate,
				license.MachineName);

			return result;
		}

		#endregion

		protected static bool IsLicenseCompiler
		{
			get
			{
				// A host without a managed entry assembly is treated as not the license compiler.
				var entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly == null) return false;
				var name = entryAssembly.GetName().Name ?? string.Empty;
				// Compares after lowercasing, so "LC" also matches.
				return name.ToLowerInvariant() == "lc";
			}
		}

		private class ShowDialogDummy
		{
			public ShowDialogDummy(LicenseUsageMode actualUsageMode, GcLicenseProvider<TProduct> provider, Type componentType, GcLicenseInfo licenseInfoState, Assembly licenseLocation, object instance)
			{
				// Dispatches on the actual mode; both targets are empty virtual hooks here for
				// subclasses to override.
				if (actualUsageMode == LicenseUsageMode.Designtime)
					provider.ShowDesignTimeLicenseDialog(componentType, licenseInfoState, instance);
				else
					provider.ShowRunTimeLicenseDialog(componentType, licenseInfoState, licenseLocation, instance);
			}
		}
	}
	
	internal class Utils
	{
		/// <summary>
		/// Uses only the major part, compared against the entry assembly's major version.
		/// </summary>
		private static readonly Version Version = new Version("15.0.3.0");

		public static bool IsAppToolsLicensingMode
		{
			get
			{
				var entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly == null)
					return false;

				string pkt = entryAssembly.GetPublicKeyToken();

				AssemblyName name = entryAssembly.GetName();
				string asmName = name.Name;
				StringComparer compare = StringComparer.InvariantCultureIgnoreCase;
				// Requires both the public key token and the major version to match before
				// consulting the name list; either mismatch returns false.
				if (!compare.Equals("cc4967777c49a3ff", pkt) || name.Version.Major != Version.Major)
					return false;

				return
					compare.Equals(asmName, "GrapeCity.QuaveRen.Viewer") ||
					compare.Equals(asmName, "GrapeCity.QuaveRen.DesignerClassic") ||
					compare.Equals(asmName, "GrapeCity.QuaveRen.WpfViewer") ||
					compare.Equals(asmName, "GrapeCity.QuaveRen.Designer");
			}
		}

		/// <summary>
		/// Runs license activation tool if it is installed.
		/// </summary>
		/// <returns>True if found, false otherwise.</returns>
		public static bool RunActivateTool()
		{
			// Builds the path under the machine-wide common application data folder; the tool is
			// started without waiting for it to finish.
			var activateToolPath =
				Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					@"GrapeCity\gclm\gclm.exe");
			if (!File.Exists(activateToolPath))
				return false;
			Process.Start(activateToolPath);
			return true;
		}

		internal static string GetMachineName()
		{
			// Stays empty if reading the name throws; ShouldShowDialog treats an empty name as
			// unknown.
			string machineName = "";
			try
			{
				machineName = Environment.MachineName;
			}
			catch
			{
				// access could be blocked
			}
			return machineName;
		}
	}
}
