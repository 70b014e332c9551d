/*
 * Decides whether the component may run, and either returns a license record or throws
 * LicenseException. ValidateLicense first lets the call through when any stack frame belongs to an
 * assembly accepted by TrustedAssemblyAttribute. Next, when the entry assembly is a design-tool or
 * test host, it asks LicenseChecker for a design-time license. Otherwise it loads a run-time
 * license, shows the license dialog at most once per process and caches the result. The about-box
 * and data helpers reuse that cached record and the same dialog path. The static fields
 * cachedLicense and licenseNotified are shared by every caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Versioning;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Microsoft.Win32;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

namespace C1.Util.Licensing
{
	/// <summary>
	/// Pairs a product code with a GUID; several may be applied to one assembly or class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, Inherited=false, AllowMultiple = true)]
	internal class C1ProductInfoAttribute4 : System.Attribute
	{
		#region fields
		private String _productCode;
		private String _productGUID;
		#endregion

		public C1ProductInfoAttribute4(string productCode, string productGUID)
		{
			_productCode = productCode;
			_productGUID = productGUID;
		}
		public string ProductCode { get { return _productCode; } }
		public string ProductGUID { get { return _productGUID; } }

		public static C1ProductInfoAttribute4[] GetProductInfoAttributes()
		{
			// Reads only attributes applied directly to the executing assembly, not to classes in
			// it.
			return (Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute4), false) as C1ProductInfoAttribute4[]);
		}
	}
	#region Licensing Infrastructure

	internal class ProviderInfo4
	{
		/// <summary>
		/// Last record produced by ValidateLicense; it is read by later calls and by the about-box
		/// and data helpers.
		/// </summary>
		static ILicenseInfo<EditionInfo> cachedLicense = null;
		/// <summary>
		/// Edition used for the run-time lookup and as the dialog product when no license record is
		/// supplied.
		/// </summary>
		private static EditionInfo product = new WinFormsEdition2();

		/// <summary>
		/// The showDialog argument is not forwarded; RequestLicense always passes true.
		/// </summary>
		public ILicenseInfo<EditionInfo> GetLicense (System.Type type, object instance, bool showDialog)
		{
			return RequestLicense(type, instance);
		}

		internal static ILicenseInfo<EditionInfo> RequestLicense(System.Type type, object instance)
		{
			return ValidateLicense(type, instance, true);
		}
		internal static ILicenseInfo<EditionInfo> ValidateLicense(System.Type type, object instance, bool showDialog)
		{
			// A trusted caller gets a fresh NativeLicenseData without consulting LicenseChecker
			// and without touching cachedLicense or licenseNotified.
			if (TrustedAssemblyAttribute.IsCallerTrusted())
			{
				return new NativeLicenseData<EditionInfo>(null, true, System.DateTime.MinValue);
			}

			// The entry assembly can be null; the null name then fails IsMatchingAssembly, so the
			// run-time path is taken.
			var entryAssemblyFullName = Assembly.GetEntryAssembly()?.FullName;
			// Both the name prefix and the PublicKeyToken suffix must match, e.g. "testhost,
			// Version=…, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a".
			var isDesignToolsServer = IsMatchingAssembly(entryAssemblyFullName, "DesignToolsServer", "31bf3856ad364e35") ||
									  IsMatchingAssembly(entryAssemblyFullName, "testhost", "b03f5f7f11d50a3a"); // when running unit tests

			if (isDesignToolsServer)
			{
				// ProductCodes must be set before LicenseChecker is queried, as in
				// LoadRunTimeLicense.
				LicenseChecker.ProductCodes = product.ProductCodes;
				ILicenseInfo<EditionInfo> config = LicenseChecker.GetDesignTimeLicense();

				// These defaults stand when config is null, because GetLicenseDetails runs only on
				// a non-null record.
				ActivationState4 state = ActivationState4.NoLicense;
				string errorMsg = "";
                if (config != null)
                    config.GetLicenseDetails(out state, out errorMsg);
                // A missing license, or an error message containing "Expired", rejects design-time
                // use; the dialog is shown only in the missing case.
                if (config == null || errorMsg.Contains("Expired"))
				{
					if (config == null)
					{
						var tempconfig = LicenseChecker.CreateNoLicense(new WinFormsEdition2(), false);
						ShowLicenseDialog(tempconfig.Product, tempconfig.State, tempconfig);
					}

					throw new LicenseException(type);
				}
				// Every call in a design host queries LicenseChecker again; the cache here serves
				// only the helpers below.
				cachedLicense = config;
				return config;
			}

			// After a dialog has been shown or a license accepted, the cached record is returned
			// without reloading.
			if (cachedLicense != null && licenseNotified)
			{
				return cachedLicense;
			}

			var conf = LoadRunTimeLicense();
			var st = conf.State;
			// A dialog appears only when the caller asks for one and the process is interactive,
			// e.g. not a Windows service.
			if (st != ActivationState4.ProductActivated && !licenseNotified)
			{
				if (showDialog && Environment.UserInteractive)
				{
					licenseNotified = true;
					ShowLicenseDialog(conf.Product, st, conf);
				}

				// When no dialog could be shown, the record is marked IsRegistered and
				// notification is recorded, so later calls take the cached path.
				if (!licenseNotified)
				{
					conf.IsRegistered = true;
					licenseNotified = true;
				}
			}
			// Cached before the switch so the helpers can read the record even when this call
			// throws.
			cachedLicense = conf;

			// Only ProductActivated and TrialActivated return; any other state throws with the
			// record's license key.
			switch (st)
			{
				case ActivationState4.ProductActivated:
				case ActivationState4.TrialActivated:
					// Only an activated license sets the flag here; a trial leaves it unchanged.
					licenseNotified |= st == ActivationState4.ProductActivated;
					return conf;
				default:
					throw new LicenseException(type, instance, conf.LicenseKey);
			}
		}

		/// <summary>
		/// Set once a dialog has been shown, a non-interactive call has passed through, or an
		/// activated license has been returned.
		/// </summary>
		static private bool licenseNotified;

		/// <summary>
		/// This API supports product infrastructure and is not intended to be used directly from your code.
		/// </summary>
		static internal string GetAboutBoxLicenseData(Type type, object instance)
		{
			string results = null;
			// On a cache miss, RequestLicense runs and may show a dialog or throw.
			var conf = cachedLicense != null ? cachedLicense : RequestLicense(type, instance);

			if (conf != null)
			{
				// Three fields joined by ';': product name, state and status code.
				results = conf.Product.ProductName + ";" + conf.State + ";" + conf.GetStatus();
			}
			else
			{
				// Fixed fallback in the same three-field layout, with NoLicense and status -1.
				results = "VelteNor WinForms;NoLicense;-1";
			}

			return results;
		}
		internal static string[] GetLicenseData(Type type, object instance)
		{
			var conf = cachedLicense != null ? cachedLicense : RequestLicense(type, instance);
			if (conf != null)
			{
				// NativeData and BaseDate are read by reflection because they are not part of the
				// interface; a missing property or a null value leaves that entry null.
				string conInfo = conf.GetType().GetProperty("NativeData", BindingFlags.Instance | BindingFlags.Public)?.GetValue(conf)?.ToString();
				string conDates = conf.GetType().GetProperty("BaseDate", BindingFlags.Instance | BindingFlags.Public)?.GetValue(conf)?.ToString();
				string prodCode = conf.Product.ProductName;
				string prodKind = conf.Product.ProductId.ToString();
				string prodGUID = conf.Product.ProductCode;

				// Callers index this array by position: native data, base date, product name,
				// product id, product code.
				return new string[] { conInfo, conDates, prodCode, prodKind, prodGUID };
			}
			return null;
		}

		/// <summary>
		/// Launches the about box for the control.
		/// This API supports product infrastructure and is not intended to be used directly from your code.
		/// </summary>
		/// <param name="instance">Instance of the control</param>
		internal static void ShowAboutBox(object instance)
		{

			// Nothing is shown when no type in the hierarchy comes from an assembly carrying the
			// product attribute.
			Type currentTypeInHierarchy = FindLicensedType(instance);
			if (currentTypeInHierarchy != null)
			{
				ShowAboutDialog(currentTypeInHierarchy, cachedLicense);
			}
		}

		private static void ShowAboutDialog(System.Type type, ILicenseInfo<EditionInfo> license)
		{
			ShowLicenseDialog(product, license.State, license);
		}

		/// <summary>
		/// This API supports product infrastructure and is not intended to be used directly from your code.
		/// </summary>
		internal static void DisplayLicenseDialog(Type type, ILicenseInfo<EditionInfo> license, bool showDialog)
		{
			// Shows the dialog for the given license using the same path as the about box.
			ShowLicenseDialog(product, license.State, license);
		}

		internal static Type FindLicensedType(object target)
		{
			// Walks from the runtime type up to, but not including, object. Example: a subclass in
			// an application assembly without the attribute yields its first base type whose
			// assembly has it, or null if none does.
			Type type = target.GetType();
			while (type != null && type != typeof(object))
			{
				if (HasProductInfoAttribute(type.Assembly))
					return type;
				type = type.BaseType;
			}
			return null;
		}

		private static bool HasProductInfoAttribute(Assembly asm)
		{
			var attrs = asm.GetCustomAttributes(false);
			foreach (var a in attrs)
			{
				// Matching is by simple type name, so any attribute named C1ProductInfoAttribute
				// counts; C1ProductInfoAttribute4 does not match.
				if (a.GetType().Name == "C1ProductInfoAttribute")
					return true;
			}
			return false;
		}


		protected static void ShowLicenseDialog(EditionInfo p, ActivationState4 state, ILicenseInfo<EditionInfo> dt)
		{
			// Only the exact culture name "ja-JP" switches LicenseResource4 to Japanese resources;
			// the static change persists for later dialogs.
			if (CultureInfo.CurrentUICulture.Name == "ja-JP")
			{
				LicenseResource4.aw = new ResourceManager("GrapeCity.Common.Resources.ja.LicenseResource", Assembly.GetExecutingAssembly());
				LicenseResource4.ax = new CultureInfo("ja");
			}

			// The license's own product takes precedence over the passed edition.
			if (dt != null)
				p = dt.Product;

			// Modal, so it blocks the calling thread until closed; the null reset action hides the
			// about button.
			new LicenseDialog6<EditionInfo>(p, dt, null).ShowDialog();
		}


		/// <summary>
		/// This API supports product infrastructure and is not intended to be used directly from your code.
		/// </summary>
		internal static ILicenseInfo<EditionInfo> LoadRunTimeLicense()
		{
			LicenseChecker.ProductCodes = product.ProductCodes;
			return LicenseChecker.FindRunTimeLicense(product);
		}

		static internal bool IsMatchingAssembly(string assemblyName, string start, string end) {
			// StartsWith uses the current culture's comparison; the token check needs the literal
			// "PublicKeyToken=" prefix at the end of the name.
			return (assemblyName != null && assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end));
		}
	}
	#endregion
}

/// <summary>
/// Assembly-level list of names whose frames on the call stack make IsCallerTrusted succeed. Names
/// from these attributes are stored with false and built-in names with true; a false entry never
/// matches frames from the executing assembly itself.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, Inherited=false, AllowMultiple = true)]
sealed class TrustedAssemblyAttribute : System.Attribute
{
    public TrustedAssemblyAttribute(params string[] assemblyQualifiedNames)
    {
        foreach (var assemblyQualifiedName in assemblyQualifiedNames)
        {
            // Runs when LoadTrustedAssemblies materializes the attributes; a duplicate name
            // overwrites, so it keeps the last value written.
            AssemblyQualifiedNames[assemblyQualifiedName] = false;
        }
    }

    private static IDictionary<string, bool> AssemblyQualifiedNames
    {
        get { return _assemblyQualifiedNames; }
    }

    /// <summary>
    /// Order matters: built-in names are added first, then attribute names, and then the current
    /// stack is scanned.
    /// </summary>
    internal static bool IsCallerTrusted()
    {
        AddCommonAssemblies();
        LoadTrustedAssemblies();

        // Stays null unless the executing assembly has at least one TrustedAssemblyAttribute, so
        // without one even the built-in names trust nothing.
        if (_assemblies == null || _assemblies.Count == 0)
        {
            return false;
        }

        var thisAssemblyQualifiedName = Assembly.GetExecutingAssembly().FullName;

        if (string.IsNullOrEmpty(thisAssemblyQualifiedName))
        {
            return false;
        }

        var thisAssemblyToken = GetAssemblyToken(thisAssemblyQualifiedName);

        if (string.IsNullOrEmpty(thisAssemblyToken))
        {
            return false;
        }

        // Captures the current thread's frames, including this method's own.
        var frames = new StackTrace().GetFrames();

        if (frames == null || frames.Length == 0)
        {
            return false;
        }

        return frames.Any(stackFrame => IsTrustedFrame(stackFrame, thisAssemblyQualifiedName, thisAssemblyToken));
    }

    private static void AddCommonAssemblies()
    {
        // While _assemblies is null this runs on every call, and the indexer keeps the names from
        // duplicating.
        if (_assemblies != null)
        {
            return;
        }

        foreach (var assemblyQualifiedName in _commonAssemblies)
        {
            AssemblyQualifiedNames[assemblyQualifiedName] = true;
        }
    }

    private static void LoadTrustedAssemblies()
    {
        if (_assemblies != null)
        {
            return;
        }

        TrustedAssemblyAttribute[] attrs = null;

        try
        {
            // Reading the attributes runs their constructors, which fill the dictionary; any
            // exception leaves attrs null and the caller untrusted.
            attrs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(TrustedAssemblyAttribute), false) as TrustedAssemblyAttribute[];
        }
        catch { }

        if (attrs == null || attrs.Length == 0)
        {
            return;
        }

        if (AssemblyQualifiedNames.Count == 0)
        {
            return;
        }

        // Aliases the same dictionary; once it is set, both loaders return early on later calls.
        _assemblies = AssemblyQualifiedNames;
    }

    private static  bool IsTrustedFrame(StackFrame stackFrame, string thisAssemblyQualifiedName, string thisAssemblyToken)
    {
        var stackFrameAssemblyQualifiedName = GetFrameAssemblyName(stackFrame);

        if (string.IsNullOrEmpty(stackFrameAssemblyQualifiedName))
        {
            return false;
        }

        var stackFrameAssemblyToken = GetAssemblyToken(stackFrameAssemblyQualifiedName);

        if (string.IsNullOrEmpty(stackFrameAssemblyToken))
        {
            return false;
        }

        // Uses ordinal, case-sensitive comparison; true only for frames from the executing
        // assembly.
        var isThisAssembly = string.Equals(stackFrameAssemblyQualifiedName, thisAssemblyQualifiedName) &&
                             string.Equals(stackFrameAssemblyToken, thisAssemblyToken);

        return _assemblies.Any(token => MatchesAssembly(token.Key, stackFrameAssemblyQualifiedName, isThisAssembly, token.Value));
    }

    private static string GetFrameAssemblyName(StackFrame stackFrame)
    {
        try
        {
            var method = stackFrame.GetMethod();

            if (method == null)
            {
                return null;
            }

            // ReflectedType is null for module-level methods, and reflection failures are caught;
            // both give null, so the frame is skipped.
            var type = method.ReflectedType;

            if (type == null)
            {
                return null;
            }

            var assembly = type.Assembly;

            if (assembly == null)
            {
                return null;
            }

            return assembly.FullName;
        }
        catch { }

        return null;
    }

    private static string GetAssemblyToken(string assemblyQualifiedName)
    {
        // Returns the text from the last "PublicKeyToken=" to the end, prefix included; e.g. "X,
        // PublicKeyToken=null" gives "PublicKeyToken=null", which is not empty.
        var index = assemblyQualifiedName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);

        if (index == -1)
        {
            return null;
        }

        return assemblyQualifiedName.Substring(index);
    }

    private static bool MatchesAssembly(string restrictedAssemblyQualifiedName, string stackFrameAssemblyQualifiedName, bool isThisAssembly, bool enabled)
    {
        if (isThisAssembly && !enabled)
        {
            return false;
        }

        var restrictTokens = restrictedAssemblyQualifiedName.Split(';');

        if (restrictTokens == null && restrictTokens.Length == 0)
        {
            return false;
        }

        var nextIndex = 0;

        foreach (var restrictToken in restrictTokens)
        {
            nextIndex = stackFrameAssemblyQualifiedName.IndexOf(restrictToken, nextIndex, StringComparison.OrdinalIgnoreCase);

            if (nextIndex == -1)
            {
                break;
            }

            nextIndex += restrictToken.Length;
        }

        // A missing part breaks out with -1; otherwise the index lies past the last part found.
        return nextIndex >= 0;
    }

    /// <summary>
    /// Built-in entries, stored as enabled; they take effect only once an attribute has loaded.
    /// </summary>
    private static readonly List<string> _commonAssemblies = new List<string>
    {
        "FarPoint.Win.Spread;PublicKeyToken=327c3516b1b18457",
        "FarPoint.Win.Spread;PublicKeyToken=a5fa960294d899e7",
        "GrapeCity.Spreadsheet.WinForms;PublicKeyToken=327c3516b1b18457",
        "GrapeCity.Spreadsheet.WinForms;PublicKeyToken=a5fa960294d899e7",
        "GrapeCity.Win.Spread;PublicKeyToken=327c3516b1b18457",
        "GrapeCity.Win.Spread;PublicKeyToken=a5fa960294d899e7",
        "FarPoint.SpreadDesigner;PublicKeyToken=327c3516b1b18457",
        "FarPoint.SpreadDesigner;PublicKeyToken=a5fa960294d899e7"
    };

    /// <summary>
    /// Null until LoadTrustedAssemblies succeeds, then the same object as _assemblyQualifiedNames.
    /// </summary>
    private static IDictionary<string, bool> _assemblies = null;

    /// <summary>
    /// Collects names from both the built-in list and the attributes.
    /// </summary>
    private static readonly IDictionary<string, bool> _assemblyQualifiedNames = new Dictionary<string, bool>();
}
