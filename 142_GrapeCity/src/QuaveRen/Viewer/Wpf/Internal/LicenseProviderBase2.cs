/*
 * Builds a component-model license provider that turns resolved license data into a LicenseInfo,
 * decides whether a license dialog should appear, and throws LicenseException when no usable
 * license is found. GetLicense drives the flow. It reads the run-time license first. When that is
 * missing, and the process looks like a designer host, it falls back to the design-time license
 * and treats the call as design time from then on. Static state is shared by each closed generic
 * type: the dependency set, the assembly-resolve handler and the launcher field that limits
 * dialogs. LicensingTools checks the entry assembly and the machine name, and the constants
 * classes derive a major version from the executing assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal abstract class LicenseProviderBase2<TLicenseData> : System.ComponentModel.LicenseProvider where TLicenseData : GrapeCity.Common.Product, new()
	{
		/// <summary>
		/// Simple assembly names that the resolve handler may load from this assembly's own
		/// directory; only the static constructor fills it.
		/// </summary>
		private static HashSet<string> _dependencies;
		/// <summary>
		/// Static, so one field exists per closed TLicenseData type. The launcher does all its work
		/// in its constructor, so a non-null value only records that a dialog was already launched.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static LicenseDialogLauncher _showDialogDummy;
		
		/// <summary>
		/// Runs once per closed generic type, so each TLicenseData subscribes its own resolve
		/// handler.
		/// </summary>
		static LicenseProviderBase2()
		{
			var a = new HashSet<string> {"System.Buffers", "System.Memory", "System.Numerics.Vectors", "System.Runtime.CompilerServices.Unsafe", "System.Threading.Tasks.Extensions"};
			_dependencies = a;
			LocalizedResourceManager.InjectTo(typeof(GrapeCity.QuaveRen.Licensing.Strings));
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
		}
		
		/// <summary>
		/// Handles only names in the dependency set. For example, a request for "System.Memory,
		/// Version=..., Culture=neutral" yields the name System.Memory and loads System.Memory.dll
		/// from beside the executing assembly. Any other name, or a missing file, returns null so
		/// other handlers or default probing can continue.
		/// </summary>
		private static Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			var assemblyName = new AssemblyName(args.Name);
			if (_dependencies.Contains(assemblyName.Name))
			{
				var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), $"{assemblyName.Name}.dll");
				if (File.Exists(path)) return Assembly.LoadFrom(path);
			}
			return null;
		}
		
		public override sealed System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, System.Type type, object instance, bool allowExceptions)
		{
			var licenseLocation = Assembly.GetEntryAssembly();
			LicenseInfo lc = null;
			// May become Designtime through the fallback below, while context.UsageMode keeps the
			// caller's mode. Dialogs and errors use this value; the license-context write uses the
			// caller's mode.
			var actualUsageMode = context.UsageMode;
			// Acts only when allowExceptions is true, so a silent validity check never opens a
			// dialog.
			var showDialogIfNeeded = new Action<LicenseInfo>(state =>
			{
				if (allowExceptions)
				{
					if (AllowShowDialog(actualUsageMode, state, instance) && ShouldShowDialog(actualUsageMode, state, instance))
						CreateShowDialogDummy(actualUsageMode, type, state, licenseLocation, instance);
				}
			});
			try
			{
				if (context.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
					lc = GetDesignTimeLicense(type);
				else
				{
					lc = GetRunTimeLicense(type);
					if (lc == null || !lc.Exist)
					{
						try
						{
							// Requires full trust. If the demand throws, the empty catch keeps
							// whatever run-time result lc already holds.
							new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted).Demand();
							// The presence of AssemblyLoadContext selects which host check runs:
							// the .NET Core-style check when it exists, the framework check
							// otherwise.
							if (Type.GetType("System.Runtime.Loader.AssemblyLoadContext") == null)
							{
								if (VerifyDesignTimeEnvironment())
								{
									lc = GetDesignTimeLicense(type);
									actualUsageMode = System.ComponentModel.LicenseUsageMode.Designtime;
								}
							}
							else if (VerifyNetCoreDesignTimeEnvironment())
							{
								lc = GetDesignTimeLicense(type);
								actualUsageMode = System.ComponentModel.LicenseUsageMode.Designtime;
							}
						}
						catch
						{
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// With allowExceptions false, errors are swallowed and lc stays at whatever was
				// assigned before the throw, possibly null.
				if (allowExceptions)
				{
					throw ex;
				}
			}
			// A LicenseInfo built from the mode alone still reaches the dialog logic. OnError then
			// throws, so null is returned only to callers that disallowed exceptions.
			if (lc == null)
			{
				lc = new LicenseInfo(actualUsageMode);
				showDialogIfNeeded(lc);
				if (allowExceptions) OnError(actualUsageMode, type);
				return null;
			}
			// This state is always read from the design-time license, but it only matters in the
			// design-time branch below.
			var state = LicenseResolver<TLicenseData>.DesignTimeLicense.State;
			var isDesignTime = context.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
			if (isDesignTime && allowExceptions)
			{
				if (state == GrapeCity.Common.ActivationState.TrialActivated || state == GrapeCity.Common.ActivationState.ProductActivated)
				{
					LicenseResolver<TLicenseData>.WriteLicenseContext(context);
				}
			}
			showDialogIfNeeded(lc);
			if (allowExceptions)
			{
				// In the base class, EndApplication always throws, so a missing, invalid or
				// expired license ends construction here.
				if (ShouldEndApplication(lc, actualUsageMode))
				{
					EndApplication(actualUsageMode, type, lc);
				}
			}
			return new ProductLicense(lc);
		}
		
		/// <summary>
		/// Maps the activation state to flags: Exist is true for any state other than the default.
		/// Valid is true unless the state is InvalidLicense. IsTrial covers TrialActivated and
		/// TrialExpired. Expired covers ProductExpired and TrialExpired. For example, TrialExpired
		/// gives exist, valid, trial and expired all true.
		/// </summary>
		private LicenseInfo CreateLicense(System.ComponentModel.LicenseUsageMode usageMode, LicenseValidator<TLicenseData> licenseData, DateTime compileDate, string computerName)
		{
			return new LicenseInfo(usageMode, (licenseData.State != default(GrapeCity.Common.ActivationState)), (licenseData.State != GrapeCity.Common.ActivationState.InvalidLicense), (licenseData.State == GrapeCity.Common.ActivationState.TrialExpired || licenseData.State == GrapeCity.Common.ActivationState.TrialActivated), (licenseData.State == GrapeCity.Common.ActivationState.ProductExpired || licenseData.State == GrapeCity.Common.ActivationState.TrialExpired), licenseData.GetLeftDays(), compileDate, computerName, ParseFeatures(licenseData.Features), licenseData.LicenseText);
		}
		
		/// <summary>
		/// "all" returns Professional outright. Otherwise the base set is returned as-is for null
		/// or empty input, or gets flags OR'd onto it for comma-separated tokens that match exactly
		/// and case-sensitively after trimming. For example, "designer, export-pro" gives base |
		/// WinDesigner | ExportPro. Unknown tokens are ignored.
		/// </summary>
		private GrapeCity.Licenses.Features ParseFeatures(string licenseDataFeatures)
		{
			if (licenseDataFeatures == "all")
			{
				return GrapeCity.Licenses.Features.Professional;
			}
			var d = (GrapeCity.Licenses.Features)325;
			if (string.IsNullOrEmpty(licenseDataFeatures))
			{
				return d;
			}
			var features = licenseDataFeatures.Split(',').Select(x => x.Trim()).ToArray();
			if (features.Contains("web-viewer"))
			{
				d |= GrapeCity.Licenses.Features.WebViewer;
			}
			if (features.Contains("web-designer"))
			{
				d |= GrapeCity.Licenses.Features.WebDesigner;
			}
			if (features.Contains("designer"))
			{
				d |= GrapeCity.Licenses.Features.WinDesigner;
			}
			if (features.Contains("control-pro"))
			{
				d |= GrapeCity.Licenses.Features.EnginePro;
			}
			if (features.Contains("export-pro"))
			{
				d |= GrapeCity.Licenses.Features.ExportPro;
			}
			if (features.Contains("web-forms-viewer"))
			{
				d |= GrapeCity.Licenses.Features.WebFormsViewer;
			}
			return d;
		}
		
		/// <summary>
		/// None means no particular feature is checked by ShouldShowDialog.
		/// </summary>
		internal virtual GrapeCity.Licenses.Features FeatureRequired
		{
			get
			{
				return GrapeCity.Licenses.Features.None;
			}
		}
		
		/// <summary>
		/// Never allows a dialog inside the license compiler. A run-time license that will end the
		/// application may show a dialog again; otherwise only the first launch per closed type is
		/// allowed.
		/// </summary>
		internal virtual bool AllowShowDialog(System.ComponentModel.LicenseUsageMode actualUsageMode, LicenseInfo state, object instance)
		{
			if (IsLicenseCompiler)
			{
				return false;
			}
			if (actualUsageMode == System.ComponentModel.LicenseUsageMode.Runtime && ShouldEndApplication(state))
			{
				return true;
			}
			return !IsShowDialogDummyCreated();
		}
		
		internal virtual bool ShouldShowDialog(System.ComponentModel.LicenseUsageMode actualUsageMode, LicenseInfo licenseInfo, object instance)
		{
			// In tool mode, a dialog appears for trial, missing or invalid licenses, and for valid
			// ones only when they have expired.
			if (LicensingTools.IsAppToolsLicensingMode)
			{
				if (licenseInfo.IsTrial || !licenseInfo.Exist)
				{
					return true;
				}
				if (licenseInfo.Valid)
				{
					return licenseInfo.Expired;
				}
				return true;
			}
			// For a valid non-trial license, the dialog is skipped when it is PRO or no feature is
			// required; otherwise it is shown only if the parsed features lack FeatureRequired.
			if (licenseInfo.Exist && licenseInfo.Valid)
			{
				if (licenseInfo.IsTrial)
				{
					if (actualUsageMode == System.ComponentModel.LicenseUsageMode.Designtime && FeatureRequired == GrapeCity.Licenses.Features.None)
					{
						return false;
					}
				}
				else
				{
					if (licenseInfo.IsPRO || FeatureRequired == GrapeCity.Licenses.Features.None)
					{
						return false;
					}
					return !licenseInfo.Features.HasFlag(FeatureRequired);
				}
			}
			// A valid, unexpired trial at run time whose compile date is today suppresses the
			// dialog when the current machine differs from the recorded one. An empty machine name
			// skips this check and falls through to true.
			if (licenseInfo.Exist && licenseInfo.Valid && licenseInfo.IsTrial && !licenseInfo.Expired && actualUsageMode == System.ComponentModel.LicenseUsageMode.Runtime && licenseInfo.CompiledDate == DateTime.Today)
			{
				var machineName = LicensingTools.GetMachineName();
				if (!string.IsNullOrEmpty(machineName) && !machineName.Equals(licenseInfo.ComputerName, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// The launcher shows the dialog during construction; storing it afterwards makes
		/// IsShowDialogDummyCreated return true.
		/// </summary>
		internal virtual object CreateShowDialogDummy(System.ComponentModel.LicenseUsageMode actualUsageMode, System.Type componentType, LicenseInfo licenseInfoState, Assembly licenseLocation, object instance)
		{
			_showDialogDummy = new LicenseDialogLauncher(actualUsageMode, this, componentType, licenseInfoState, licenseLocation, instance);
			return _showDialogDummy;
		}
		
		internal bool IsShowDialogDummyCreated()
		{
			return _showDialogDummy != null;
		}
		
		internal virtual void ShowDesignTimeLicenseDialog(Type componentType, LicenseInfo licenseInfo, object instance)
		{
		}
		
		internal virtual void ShowRunTimeLicenseDialog(Type componentType, LicenseInfo licenseInfo, Assembly licenseLocation, object instance)
		{
		}
		
		/// <summary>
		/// A license that exists and is valid ends the application only if it has expired; any
		/// other license always ends it.
		/// </summary>
		internal virtual bool ShouldEndApplication(LicenseInfo licenseInfo)
		{
			if (licenseInfo.Exist && licenseInfo.Valid)
			{
				return licenseInfo.Expired;
			}
			return true;
		}
		
		/// <summary>
		/// Mode-aware hook for subclasses. The base implementation ignores the mode.
		/// </summary>
		internal virtual bool ShouldEndApplication(LicenseInfo licenseInfo, System.ComponentModel.LicenseUsageMode actualUsageMode)
		{
			return ShouldEndApplication(licenseInfo);
		}
		
		/// <summary>
		/// Always throws. When no message is produced, it falls back to the default
		/// LicenseException text.
		/// </summary>
		internal virtual void EndApplication(System.ComponentModel.LicenseUsageMode actualUsageMode, System.Type componentType, LicenseInfo state)
		{
			var message = GetEndApplicationMessage(state, componentType);
			if (string.IsNullOrEmpty(message))
			{
				throw new LicenseException(componentType);
			}
			throw new LicenseException(componentType, null, message);
		}
		
		/// <summary>
		/// The checks run in order, so the first failing condition picks the message. It returns
		/// null when none apply, which leads EndApplication to the plain exception.
		/// </summary>
		internal virtual string GetEndApplicationMessage(LicenseInfo licenseInfo, System.Type componentType)
		{
			var componentName = componentType.Name;
			if (licenseInfo.IsEmpty)
			{
				return string.Format(GrapeCity.QuaveRen.Licensing.Strings.Exception_NoLicense, componentName);
			}
			if (!licenseInfo.Exist)
			{
				return string.Format(GrapeCity.QuaveRen.Licensing.Strings.Exception_LicenseNotExist, componentName);
			}
			if (!licenseInfo.Valid)
			{
				return string.Format(GrapeCity.QuaveRen.Licensing.Strings.Exception_LicenseInvalid, componentName);
			}
			if (licenseInfo.Expired)
			{
				return GrapeCity.QuaveRen.Licensing.Strings.Exception_LicenseExpired;
			}
			return null;
		}
		
		internal virtual void OnError(System.ComponentModel.LicenseUsageMode actualUsageMode, System.Type type)
		{
			var message = GrapeCity.QuaveRen.Licensing.Strings.ErrorCodeMessage;
			throw new LicenseException(type, null, message);
		}
		
		internal virtual void ShowAboutBox(Type componentType)
		{
		}
		
		/// <summary>
		/// Tests the app-domain manager's type name when one is set; otherwise it tests the entry
		/// assembly's name and, for one name, its public key token. It then checks whether the base
		/// directory sits under a subpath of local application data, and finally the process name.
		/// </summary>
		internal virtual bool VerifyDesignTimeEnvironment()
		{
			var domainManager = AppDomain.CurrentDomain.DomainManager;
			if (domainManager != null)
			{
				if (string.CompareOrdinal(domainManager.GetType().Name, "VsAppDomainManager") == 0)
				{
					return true;
				}
				if (string.CompareOrdinal(domainManager.GetType().Name, "ProcessAppDomainManager") == 0)
				{
					return true;
				}
			}
			else
			{
				var comparer = StringComparer.InvariantCultureIgnoreCase;
				var entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly != null)
				{
					var publicKeyToken = AssemblyExtensions.GetPublicKeyToken(entryAssembly);
					if (comparer.Equals("Blend", entryAssembly.GetName().Name) && comparer.Equals("31bf3856ad364e35", publicKeyToken))
					{
						return true;
					}
					if (new string[2] {"WpfSurface", "XDesProc"}.Contains(entryAssembly.GetName().Name))
					{
						return true;
					}
				}
			}
			// The subpath uses backslashes and is matched case-insensitively anywhere in the base
			// directory.
			if (AppDomain.CurrentDomain.BaseDirectory.IndexOf(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\microsoft\\visualstudio\\", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
			return Process.GetCurrentProcess().ProcessName == "devenv";
		}
		
		/// <summary>
		/// Decided only by the entry assembly's name, compared case-insensitively; a null entry
		/// assembly means false.
		/// </summary>
		internal virtual bool VerifyNetCoreDesignTimeEnvironment()
		{
			var comparer = StringComparer.InvariantCultureIgnoreCase;
			var entryAssembly = Assembly.GetEntryAssembly();
			if (entryAssembly == null)
			{
				return false;
			}
			if (comparer.Equals("WpfSurface", entryAssembly.GetName().Name))
			{
				return true;
			}
			return comparer.Equals("DesignToolsServer", entryAssembly.GetName().Name);
		}
		
		/// <summary>
		/// Wraps any non-license exception so callers only ever see LicenseException. The compile
		/// date is today and the machine name is the current one.
		/// </summary>
		internal LicenseInfo GetDesignTimeLicense(Type componentType)
		{
			try
			{
				var licenseData = LicenseResolver<TLicenseData>.DesignTimeLicense;
				return CreateLicense(System.ComponentModel.LicenseUsageMode.Designtime, licenseData, DateTime.Today, LicensingTools.GetMachineName());
			}
			catch (System.ComponentModel.LicenseException)
			{
				throw;
			}
			catch (System.Exception ex)
			{
				throw new LicenseException(componentType, null, ex.Message, ex);
			}
		}
		
		/// <summary>
		/// Returns null when the resolver holds no run-time data. Otherwise the compile date and
		/// machine name come from the license data itself, which feeds the same-day machine check.
		/// </summary>
		internal virtual LicenseInfo GetRunTimeLicense(Type componentType)
		{
			var licenseData = LicenseResolver<TLicenseData>.RunTimeLicense;
			if (licenseData == null)
			{
				return null;
			}
			return CreateLicense(System.ComponentModel.LicenseUsageMode.Runtime, licenseData, licenseData.BaseDate, licenseData.MachineName);
		}
		
		/// <summary>
		/// True only when the entry assembly's simple name is "lc" in any letter case.
		/// </summary>
		protected static bool IsLicenseCompiler
		{
			get
			{
				var entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly == null)
				{
					return false;
				}
				var name = entryAssembly.GetName().Name ?? string.Empty;
				return name.ToLowerInvariant() == "lc";
			}
		}
		
		/// <summary>
		/// Dispatches to the design-time or run-time dialog hook based on the effective mode.
		/// </summary>
		private class LicenseDialogLauncher
		{
			public LicenseDialogLauncher(System.ComponentModel.LicenseUsageMode actualUsageMode, LicenseProviderBase2<TLicenseData> provider, Type componentType, LicenseInfo licenseInfoState, Assembly licenseLocation, object instance)
			{
				if (actualUsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
				{
					provider.ShowDesignTimeLicenseDialog(componentType, licenseInfoState, instance);
					return;
				}
				provider.ShowRunTimeLicenseDialog(componentType, licenseInfoState, licenseLocation, instance);
			}
		}
	}

	internal class LicensingTools
	{
		public static bool IsAppToolsLicensingMode
		{
			get
			{
				var entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly == null)
				{
					return false;
				}
				var publicKeyToken = AssemblyExtensions.GetPublicKeyToken(entryAssembly);
				var assemblyName = entryAssembly.GetName();
				var name = assemblyName.Name;
				var comparer = StringComparer.InvariantCultureIgnoreCase;
				// Both the public key token and the entry assembly's major version must match; the
				// version is compared with ProductConstants.MajorVersion, which is this assembly's
				// own major version.
				if (!comparer.Equals("cc4967777c49a3ff", publicKeyToken) || assemblyName.Version.Major != ProductConstants.MajorVersion)
				{
					return false;
				}
				return comparer.Equals(name, "GrapeCity.QuaveRen.Viewer")
					|| comparer.Equals(name, "GrapeCity.QuaveRen.DesignerClassic")
					|| comparer.Equals(name, "GrapeCity.QuaveRen.WpfViewer")
					|| comparer.Equals(name, "GrapeCity.QuaveRen.Designer");
			}
		}
		
		/// <summary>
		/// Starts the tool only if it exists under common application data, and returns whether a
		/// start was attempted.
		/// </summary>
		public static bool RunActivateTool()
		{
			var toolPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GrapeCity", "gclm", "gclm.exe");
			if (!File.Exists(toolPath))
			{
				return false;
			}
			Process.Start(toolPath);
			return true;
		}
		
		/// <summary>
		/// Returns an empty string when the machine name cannot be read; ShouldShowDialog treats
		/// empty as unknown and skips the machine comparison.
		/// </summary>
		internal static string GetMachineName()
		{
			var machineName = "";
			try
			{
				machineName = Environment.MachineName;
			}
			catch
			{
			}
			return machineName;
		}
	}
	
	/// <summary>
	/// MajorVersion is read from the executing assembly when the type initializes, and the key path
	/// ends in "v" plus that number, for example v17 for version 17.x.
	/// </summary>
	internal static class ProductConstants
	{
		public const string ProductName = "QuaveRen";
		
		public const string CompanyName = "GrapeCity";
		
		public const string CopyrightYear = "2023";
		
		public const string SoftwareKeyPrefix = @"SOFTWARE\";
		
		public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
		
		public static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
		
		public static string QuaveRenKey = $"GrapeCity\\QuaveRen\\v{MajorVersion}";
	}
	
	/// <summary>
	/// Holds the same values as ProductConstants, computed independently.
	/// </summary>
	internal static class ProductConstantsCopy
	{
		public const string ProductName = "QuaveRen";
		
		public const string CompanyName = "GrapeCity";
		
		public const string CopyrightYear = "2023";
		
		public const string SoftwareKeyPrefix = @"SOFTWARE\";
		
		public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
		
		public static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
		
		public static string QuaveRenKey = $"GrapeCity\\QuaveRen\\v{MajorVersion}";
	}
}
