/*
 * Resolves the product license for controls and caches the result in static state shared by every
 * caller. ResolveLicense does the work: it returns at once in design mode, takes a design-time
 * license when the entry assembly is a design-tools server or test host, and otherwise fetches a
 * run-time license, showing the activation dialog at most once. The about-box and data helpers use
 * the cached status and resolve only when nothing is cached.
 */
namespace C1.Util.Licensing
{
	#region ** License providers

	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Reflection;
    using GrapeCity.Common;

    internal class ProviderInfo
	{
		#region Abstract API 

		/// <summary>
		/// Get license (a <see cref="ILicenseStatus{T}"/> object) that indicates what licensing
		/// procedure must me performed for the given control type.
		/// </summary>
		public ILicenseStatus<ProductLicenseInfo2> GetLicense(Type t, object instance, bool runtimeLicense)
		{
			// The runtimeLicense flag is not consulted, so every request goes through the
			// interactive path and a dialog may appear.
			return ProviderInfo.GetLicenseInteractive(t, instance);
		}
		#endregion Abstract API

		#region Private API

		#region ** private fields
		/// <summary>
		/// Set once a dialog has been shown or suppressed, or once the product is activated. While
		/// it is set and a status is cached, later calls return the cache without resolving again.
		/// </summary>
		private static bool _show;
		private static ILicenseStatus<ProductLicenseInfo2> _instance = null;
		private static ProductLicenseInfo2 _product = new WinFormsEdition3();
		#endregion ** private fields

		#region ** public interface
		/// <summary>
		/// Get license data.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="instance"></param>
		/// <returns></returns>
		static internal ILicenseStatus<ProductLicenseInfo2> GetLicenseInteractive(Type type, object instance)
		{
			return ResolveLicense(type, instance, true);
		}

		/// <summary>
		/// Get license data.
		/// </summary> 
		static internal ILicenseStatus<ProductLicenseInfo2> ResolveLicense(Type type, object instance, bool showDialog)
		{
			if (C1.Win.Design.DesignUtil.IsInDesignMode())
			{
				return new CalendarGrid<ProductLicenseInfo2>(null, true, DateTime.MinValue);
			}

			// Checking current assembly.
			var assemblyName = Assembly.GetEntryAssembly()?.FullName;
			// The entry assembly is matched by name prefix and public key token. A null name, as
			// when there is no managed entry assembly, matches neither.
			var isGcDesignToolsServer = IsAssemblyMatch(assemblyName, "DesignToolsServer", "31bf3856ad364e35");
			var isTestHost = IsAssemblyMatch(assemblyName, "testhost", "b03f5f7f11d50a3a");

			ActivationState activateState = ActivationState.NoLicense;
			if (isGcDesignToolsServer || isTestHost)
			{
				LicenseResolver.ProductCodes = _product.ProductCodes;
				var license = LicenseResolver.GetDesignTimeLicense();
				var licenseString = "";
				// With no license, Evaluate is skipped and licenseString stays empty, so the
				// Contains check cannot throw.
				license?.Evaluate(out activateState, out licenseString);
				if (license == null || licenseString.Contains("Expired"))
				{
					if (license == null)
					{
						var license2 = LicenseResolver.CreateLicense(new WinFormsEdition3(), false);
						ShowActivationDialog(license2.Product, license2.State, license2);
					}

					throw new LicenseException(type);
				}

				// This path caches the status but never reads or sets _show, so every call repeats
				// the design-time lookup.
				_instance = license;
				return license;
			}

			if (_instance != null && _show)
			{
				return _instance;
			}

			var licInfo = ExpandLicense();
			activateState = licInfo.State;
			// The state is captured before IsActivated is set below, so a missing license still
			// throws in the switch. Example: a non-interactive process with a trial license skips
			// the dialog, marks the status activated and sets _show, then returns; later calls hit
			// the cache.
			if (activateState != ActivationState.ProductActivated && !_show)
			{
				if (showDialog && Environment.UserInteractive)
				{
					_show = true; // Avoid multiple show at once.
					ShowActivationDialog(licInfo.Product, activateState, licInfo);
				}

				if (!_show)
				{
					licInfo.IsActivated = true;
					_show = true; // Mark rest components to not show the dialog again.
				}
			}

			//** Cache the info for the remaining C1Controls at design-time.
			_instance = licInfo;
			switch (activateState)
			{
				case ActivationState.ProductActivated:
				case ActivationState.TrialActivated:
					//** We need to call this one time at deisgn-time to mark that we've shown the dialog.
					_show |= activateState == ActivationState.ProductActivated;
					return licInfo;
				default:
				{
					throw new LicenseException(type, instance, licInfo.Message);
				}
			}
		}

		static internal string GetAboutBoxLicenseData(Type type, object instance)
		{
			// Falls back to interactive resolution only when nothing is cached, so reading the
			// about data can raise the activation dialog or a LicenseException.
			var instanceLicense = ProviderInfo._instance ?? GetLicenseInteractive(type, instance);
			string nativeData = null;
			if (instanceLicense != null)
			{
				nativeData = instanceLicense.Product.ProductName + ";" + instanceLicense.State + ";" +
							 instanceLicense.EnsureTabSelection();
			}
			else
			{
				nativeData = "VelteNor WinForms;NoLicense;-1";
			}

			return nativeData;
		}

		static internal string[] GetLicenseData(Type type, object instance)
		{
			var license = ProviderInfo._instance ?? GetLicenseInteractive(type, instance);
			if (license != null)
			{
				// NativeData and BaseDate are read by reflection as public instance properties. If
				// the concrete status type lacks one, or its value is null, that slot is null. The
				// slots are always in this order: native data, base date, product name, product
				// id, default product code.
				var nativeData = license.GetType().GetProperty("NativeData", BindingFlags.Public | BindingFlags.Instance)?.GetValue(license)?.ToString();
				var baseDateData = license.GetType().GetProperty("BaseDate", BindingFlags.Public | BindingFlags.Instance)?.GetValue(license)?.ToString();
				var licenseProdcutName = license.Product.ProductName;
				var licenseType = license.Product.ProductId.ToString();
				var licenseBuildDate = license.Product.DefaultProductCode;
				return new[]
				{
					nativeData,
					baseDateData,
					licenseProdcutName,
					licenseType,
					licenseBuildDate
				};
			}

			return null;
		}
		#endregion ** public interface

		static internal void ShowAboutBox(object instance)
		{
			Type t = FindLicensedType(instance);
			if (t != null)
			{
				// 今回はこれで回避
				ShowAboutDialog(t, _instance);
			}
		}

		private static void ShowAboutDialog(Type licensedType, ILicenseStatus<ProductLicenseInfo2> license)
		{
			ShowActivationDialog(_product, license.State, license);
		}

		/// <summary>
		/// ライセンスダイアログを表示
		/// </summary>
		/// <param name="licensedType"></param>
		/// <param name="license"></param>
		/// <param name="isRevode"></param>
		static internal void ShowLicenseDialog(Type licensedType, ILicenseStatus<ProductLicenseInfo2> license, bool isRevode)
		{
			ShowActivationDialog(_product, license.State, license);
		}

		/// <summary>
		/// Check if the assembly containing the given object is a licensed product.
		/// </summary>
		/// <param name="instance"></param>
		/// <returns></returns>
		static internal Type FindLicensedType(object instance)
		{
			// Walks from the runtime type up through its base types and returns the first one
			// defined in a product assembly, or null if none is. A null instance throws.
			var t = instance.GetType();
			while (t != null && t != typeof(object))
			{
				if (IsProductAssembly(t.Assembly))
					return t;
				t = t.BaseType;
			}
			return null;
		}

		/// <summary>
		/// Check if the given assembly is a licensed product assembly.
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private static bool IsProductAssembly(Assembly a)
		{
			var attributes = a.GetCustomAttributes(false);
			foreach (Attribute attr in attributes)
			{
				// Compares only simple type names, so an attribute with the same name in any
				// namespace or assembly also counts.
				if (attr.GetType().Name == typeof(C1ProductInfoAttribute).Name)
					return true;
			}
			return false;
		}
		#endregion Private API

		#region Expanding a license key based on various factors 

		private static ILicenseStatus<ProductLicenseInfo2> ExpandLicense()
		{
			LicenseResolver.ProductCodes = _product.ProductCodes;
			return LicenseResolver.GetRunTimeLicenseFor(_product);
		}
		#endregion

		protected static void ShowActivationDialog(ProductLicenseInfo2 p, ActivationState state, ILicenseStatus<ProductLicenseInfo2> info)
		{
			// Only the exact ja-JP UI culture switches the shared license resources to the
			// Japanese set from this assembly, and the change is not reverted here.
			if(CultureInfo.CurrentUICulture.Name == "ja-JP")
			{
				GrapeCity.Common.Resources.LicenseResource.Culture = new CultureInfo("ja");
				GrapeCity.Common.Resources.LicenseResource.ResourceManager = new System.Resources.ResourceManager("GrapeCity.Common.Resources.ja.LicenseResource",
																						System.Reflection.Assembly.GetExecutingAssembly());
			}

			if (info != null)
			{
				p = info.Product;
			}

			var lr = new LicenseDialog2<ProductLicenseInfo2>(p, info, null);
			lr.ShowDialog();

		}

		internal static bool IsAssemblyMatch(string assemblyName, string start, string end)
		{
			return assemblyName != null && assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end);
		}
	}
	#endregion ** license providers
}
