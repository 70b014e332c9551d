/*
 * Decides whether a licensed control may run, and shows the license dialog. ResolveLicense is the
 * core. It first lets through callers that SpreadLicenseAttribute recognises. When the entry
 * assembly matches one of two name and key-token pairs, it uses LicenseManager's design-time
 * lookup. Otherwise it loads the runtime registration for the default product, shows the dialog at
 * most once on that path, and throws LicenseException unless the state is activated or trial. The
 * static currentLicense and dialogShown are shared by every caller and decide whether later calls
 * reuse the stored registration.
 */
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace C1.Util.Licensing
{
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	internal class C1ProductInfoAttribute3 : Attribute
	{
		private string _productCode;

		private string _productGUID;

		public string ProductCode => _productCode;

		public string ProductGUID => _productGUID;

		public C1ProductInfoAttribute3(string productCode, string productGUID)
		{
			_productCode = productCode;
			_productGUID = productGUID;
		}

		/// <summary>
		/// Reads only the executing assembly's own attributes. The as cast gives null if the
		/// returned array is not typed as C1ProductInfoAttribute3[].
		/// </summary>
		public static C1ProductInfoAttribute3[] GetProductInfoAttributes()
		{
			return Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute3), inherit: false) as C1ProductInfoAttribute3[];
		}
	}

	internal class ProviderInfo3
	{
		/// <summary>
		/// Set once the runtime path has shown the dialog or marked the registration, or once an
		/// activated product is returned. It is never cleared, so from then on ResolveLicense
		/// returns currentLicense without loading again.
		/// </summary>
		private static bool dialogShown;
		/// <summary>
		/// Last registration stored by either path. GetAboutBoxLicenseData and GetLicenseData read
		/// it, and they resolve one first when it is null.
		/// </summary>
		private static IProductRegistration<LicenseProductBase> currentLicense = null;
		/// <summary>
		/// Supplies the product codes and the runtime lookup product, and goes to the dialog when
		/// no registration is given.
		/// </summary>
		private static LicenseProductBase defaultProduct = new WinFormsEditionLicense();

		public ProviderInfo3()
		{
		}

		public IProductRegistration<LicenseProductBase> GetLicense(Type type, object instance, bool showDialog)
		{
			return GetRuntimeLicense(type, instance);
		}

		/// <summary>
		/// Always asks ResolveLicense to allow the dialog; whether it appears still depends on
		/// Environment.UserInteractive and dialogShown.
		/// </summary>
		internal static IProductRegistration<LicenseProductBase> GetRuntimeLicense(Type type, object instance)
		{
			return ResolveLicense(type, instance, true);
		}

		internal static IProductRegistration<LicenseProductBase> ResolveLicense(Type type, object instance, bool showDialog)
		{
			// When this stack-based check passes, a registration is built here and no shared state
			// below is read or written.
			if (SpreadLicenseAttribute.IsCallerLicensed())
			{
				return new IPopupLocator<LicenseProductBase>(null, true, DateTime.MinValue);
			}
			string fullName = Assembly.GetEntryAssembly()?.FullName;
			// Example: an entry assembly full name that begins with "testhost" and ends with the
			// second key token selects the design-time branch. A null entry assembly gives a null
			// name, which IsMatchingAssembly rejects.
			bool flag = IsMatchingAssembly(fullName, "DesignToolsServer", "31bf3856ad364e35") || IsMatchingAssembly(fullName, "testhost", "b03f5f7f11d50a3a");
			ActivationState3 activationState = ActivationState3.NoLicense;
			if (flag)
			{
				// ProductCodes is assigned from the default product before each LicenseManager
				// lookup in this class.
				LicenseManager.ProductCodes = defaultProduct.ProductCodes;
				IProductRegistration<LicenseProductBase> providerInfo = LicenseManager.FindDesignTimeLicense();
				string infoString = string.Empty;
				if (providerInfo != null)
				{
					providerInfo.t(out activationState, out infoString);
				}
				// A registration whose text from t contains "Expired" is rejected like a missing
				// one, but the dialog is shown only when none was found. In both cases
				// LicenseException is thrown and currentLicense keeps its previous value.
				if (providerInfo == null || infoString.Contains("Expired"))
				{
					if (providerInfo == null)
					{
						IProductRegistration<LicenseProductBase> fallback = LicenseManager.CreateLicense(new WinFormsEditionLicense(), false);
						ShowDialog2(fallback.Product, fallback.i, fallback);
					}
					throw new LicenseException(type);
				}
				currentLicense = providerInfo;
				return providerInfo;
			}
			// Once dialogShown is set, the stored registration is returned without reloading it or
			// re-checking its state.
			if (currentLicense != null && dialogShown)
			{
				return currentLicense;
			}
			IProductRegistration<LicenseProductBase> providerInfo2 = LoadRunTimeLicense();
			activationState = providerInfo2.i;
			// Only a non-activated registration on the first pass reaches this block. With a
			// dialog allowed in an interactive session the dialog is shown; otherwise IsSelected
			// is set instead. Either way dialogShown ends true.
			if (activationState != ActivationState3.ProductActivated && !dialogShown)
			{
				if (showDialog && Environment.UserInteractive)
				{
					dialogShown = true;
					ShowDialog2(providerInfo2.Product, activationState, providerInfo2);
				}
				if (!dialogShown)
				{
					providerInfo2.IsSelected = true;
					dialogShown = true;
				}
			}
			currentLicense = providerInfo2;
			// Trace: ProductActivated returns the registration and sets dialogShown;
			// TrialActivated returns it. Any other state throws with the registration's OffsetY,
			// after the registration has already been stored in currentLicense.
			switch (activationState)
			{
			case ActivationState3.ProductActivated:
			case ActivationState3.TrialActivated:
				dialogShown |= activationState == ActivationState3.ProductActivated;
				return providerInfo2;
			default:
				throw new LicenseException(type, instance, providerInfo2.OffsetY);
			}
		}

		/// <summary>
		/// Returns "name;state;value from s" from the stored or newly resolved registration. The
		/// fixed string is used only when that registration is null, and resolving may throw
		/// LicenseException instead.
		/// </summary>
		internal static string GetAboutBoxLicenseData(Type type, object instance)
		{
			IProductRegistration<LicenseProductBase> providerInfo = ((currentLicense != null) ? currentLicense : GetRuntimeLicense(type, instance));
			if (providerInfo != null)
			{
				return $"{providerInfo.Product.ProductName};{providerInfo.i};{providerInfo.s()}";
			}
			return "VelteNor WinForms;NoLicense;-1";
		}

		internal static string[] GetLicenseData(Type type, object instance)
		{
			IProductRegistration<LicenseProductBase> providerInfo = ((currentLicense != null) ? currentLicense : GetRuntimeLicense(type, instance));
			if (providerInfo != null)
			{
				// Both properties are looked up by name on the runtime type, so a registration
				// without a public NativeData or BaseDate property yields null in that slot rather
				// than an exception.
				string obj = providerInfo.GetType().GetProperty("NativeData", BindingFlags.Instance | BindingFlags.Public)?.GetValue(providerInfo)?.ToString();
				string obj2 = providerInfo.GetType().GetProperty("BaseDate", BindingFlags.Instance | BindingFlags.Public)?.GetValue(providerInfo)?.ToString();
				string f = providerInfo.Product.ProductName;
				string text = providerInfo.Product.ProductId.ToString();
				string text2 = providerInfo.Product.DefaultProductCode;
				return new string[5] { obj, obj2, f, text, text2 };
			}
			return null;
		}

		/// <summary>
		/// Does nothing when no type in the instance's hierarchy comes from an attributed assembly;
		/// otherwise it shows the stored registration, not a freshly resolved one.
		/// </summary>
		internal static void ShowAboutBox(object instance)
		{
			Type type = FindLicensedType(instance);
			if (type != null)
			{
				ShowAboutBox(type, currentLicense);
			}
		}

		private static void ShowAboutBox(Type type, IProductRegistration<LicenseProductBase> providerInfo)
		{
			ShowDialog2(defaultProduct, providerInfo.i, providerInfo);
		}

		internal static void ShowLicenseDialog(Type type, IProductRegistration<LicenseProductBase> providerInfo, bool hideTrialState)
		{
			ShowDialog2(defaultProduct, providerInfo.i, providerInfo);
		}

		/// <summary>
		/// Walks from the instance's own type up through its base types, stopping before object. A
		/// null instance throws NullReferenceException.
		/// </summary>
		internal static Type FindLicensedType(object instance)
		{
			Type type = instance.GetType();
			while (type != null && type != typeof(object))
			{
				if (IsAssemblyAttributed(type.Assembly))
				{
					return type;
				}
				type = type.BaseType;
			}
			return null;
		}

		private static bool IsAssemblyAttributed(Assembly assembly)
		{
			object[] customAttributes = assembly.GetCustomAttributes(inherit: false);
			foreach (object obj in customAttributes)
			{
				// Matched by simple type name only, so an attribute with that name from any
				// namespace counts, while C1ProductInfoAttribute3 does not match.
				if (((Attribute)obj).GetType().Name == "C1ProductInfoAttribute")
				{
					return true;
				}
			}
			return false;
		}

		private static IProductRegistration<LicenseProductBase> LoadRunTimeLicense()
		{
			LicenseManager.ProductCodes = defaultProduct.ProductCodes;
			return LicenseManager.GetRunTimeLicense(defaultProduct);
		}

		/// <summary>
		/// Example: "Foo, Culture=neutral, PublicKeyToken=abc" with start "Foo" and end "abc" gives
		/// true; the token must be the very end of the name.
		/// </summary>
		internal static bool IsMatchingAssembly(string assemblyName, string start, string end)
		{
			return assemblyName != null && assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end);
		}

		protected static void ShowDialog2(LicenseProductBase productInfo, ActivationState3 activationState, IProductRegistration<LicenseProductBase> registration)
		{
			// Only the exact "ja-JP" UI culture switches LicenseResource3's aw and ax to the
			// Japanese resource set.
			if (CultureInfo.CurrentUICulture.Name == "ja-JP")
			{
				LicenseResource3.aw = new ResourceManager("GrapeCity.Common.Resources.ja.LicenseResource", Assembly.GetExecutingAssembly());
				LicenseResource3.ax = new CultureInfo("ja");
			}
			// The registration's own product wins over productInfo, so the passed product is shown
			// only when the registration is null.
			if (registration != null)
			{
				productInfo = registration.Product;
			}
			// No continue action is passed, so the About button stays hidden; ShowDialog blocks
			// until the form closes.
			new GenericLicenseProvider<LicenseProductBase>(productInfo, registration, null).ShowDialog();
		}
	}
}
