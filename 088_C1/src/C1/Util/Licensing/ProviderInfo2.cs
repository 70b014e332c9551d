/*
 * Resolves the product license for a component and caches it in static fields shared by every
 * call. ResolveLicense first lets allow-listed callers through with a native license. When the
 * entry assembly matches one of two fixed name and token pairs, it uses a design-time license
 * instead. Otherwise it loads the run-time license, shows the license dialog at most once when the
 * session is interactive, and throws LicenseException unless the product or trial is activated.
 * The about-box and data helpers reuse the cached license or resolve one on demand, and the dialog
 * helpers all end in ShowLicenseDialog.
 */
#nullable disable
namespace C1.Util.Licensing
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Linq;
  using System.Reflection;
  using System.Resources;
  using System.Windows.Forms;
  using GrapeCity.Common;
  using GrapeCity.Common.Resources;

  /// <summary>
  /// 根据当前许可证调用相关授权验证处理，并返回处理的许可证结果；
  /// </summary>
  internal class ProviderInfo2
  {
    /// <summary>
    /// Becomes true during the first run-time resolution whatever its outcome; together with a
    /// cached license it makes later run-time calls return the cache without reloading.
    /// </summary>
    static bool licenseShown;
    /// <summary>
    /// Last license resolved in either branch; also read by the about-box helpers and ShowAboutBox.
    /// </summary>
    static ILicenseState<ProductLicenseInfo> cachedLicense = null;
    static ProductLicenseInfo product = new WinFormsLicenseInfo();

    /// <summary>
    /// 验证正版许可证或者非正版许可证是否有效；
    /// </summary>
    /// <param name="type">当前需要验证的对象类型；</param>
    /// <param name="instance">当前需要验证的实例对象；</param>
    /// <returns>返回当前产品验证后的许可证对象；</returns>
    public ILicenseState<ProductLicenseInfo> GetLicense(Type type, object instance, bool ignoreUserInteractive)
    {
      return ProviderInfo2.RequestLicense(type, instance);
    }

    internal static ILicenseState<ProductLicenseInfo> RequestLicense(Type type, object instance) => ProviderInfo2.ResolveLicense(type, instance, true);

    internal static ILicenseState<ProductLicenseInfo> ResolveLicense(
      Type type,
      object instance,
      bool ignoreUserInteractive)
    {
      // Allow-listed callers get a native license built with a null key and DateTime.MinValue,
      // without consulting the license store.
      if (AssemblyAllowListAttribute.IsCallerAllowed())
        return (ILicenseState<ProductLicenseInfo>) new NativeLicense<ProductLicenseInfo>((string) null, true, DateTime.MinValue);
      string fullName = Assembly.GetEntryAssembly()?.FullName;
      // The entry assembly name must start with the given name and end with PublicKeyToken= plus
      // the given token; a null entry assembly fails both checks.
      bool isRuntimeMode = ProviderInfo2.MatchesAssemblyName(fullName, "DesignToolsServer", "31bf3856ad364e35") || ProviderInfo2.MatchesAssemblyName(fullName, "testhost", "b03f5f7f11d50a3a");
      ActivationState2 activationState = ActivationState2.NoLicense;
      ILicenseState<ProductLicenseInfo> license;
      if (isRuntimeMode)
      {
        LicenseSelector.ProductCodes = ProviderInfo2.product.ProductCodes;
        ILicenseState<ProductLicenseInfo> designLicense = LicenseSelector.GetDesignTimeLicense();
        string message = "";
        designLicense?.GetLicenseDetails(out activationState, out message);
        // A missing design license shows the no-license dialog before throwing, while an expired
        // one, detected by the text Expired in the details message, throws without a dialog.
        if (designLicense == null || message.Contains("Expired"))
        {
          if (designLicense == null)
          {
            ILicenseState<ProductLicenseInfo> noLicense = LicenseSelector.CreateNoLicense(new WinFormsLicenseInfo(), false);
            ProviderInfo2.ShowLicenseDialog(noLicense.Product, noLicense.Activation, noLicense);
          }
          throw new LicenseException(type);
        }
        ProviderInfo2.cachedLicense = designLicense;
        return designLicense;
      }
      // Once the dialog step has run and a license is cached, the license store is not read again,
      // so the first resolution's result is reused.
      if (ProviderInfo2.cachedLicense != null && ProviderInfo2.licenseShown)
        return ProviderInfo2.cachedLicense;
      license = ProviderInfo2.LoadLicense();
      activationState = license.Activation;
      // The dialog step runs only for licenses that are not product-activated and only once; in a
      // non-interactive session the license is marked registered instead of showing a dialog.
      if (activationState != GrapeCity.Common.ActivationState2.ProductActivated && !ProviderInfo2.licenseShown)
      {
        if (ignoreUserInteractive && Environment.UserInteractive)
        {
          ProviderInfo2.licenseShown = true;
          ProviderInfo2.ShowLicenseDialog(license.Product, activationState, license);
        }
        if (!ProviderInfo2.licenseShown)
        {
          license.IsRegistered = true;
          ProviderInfo2.licenseShown = true;
        }
      }
      ProviderInfo2.cachedLicense = license;
      // Only product and trial activation return normally; every other state throws, carrying the
      // license key.
      switch (activationState)
      {
        case GrapeCity.Common.ActivationState2.ProductActivated:
        case GrapeCity.Common.ActivationState2.TrialActivated:
          ProviderInfo2.licenseShown |= activationState == GrapeCity.Common.ActivationState2.ProductActivated;
          return license;
        default:
          throw new LicenseException(type, instance, license.LicenseKey);
      }
    }

    internal static string GetAboutBoxLicenseData(Type type, object instance)
    {
      string aboutBoxLicenseData = (string) null;
      // Falls back to a full resolution when nothing is cached, which can show the license dialog
      // or throw LicenseException.
      ILicenseState<ProductLicenseInfo> license = ProviderInfo2.cachedLicense != null ? ProviderInfo2.cachedLicense : ProviderInfo2.RequestLicense(type, instance);
      // Produces 'product name;activation;status', with the activation as its enum name; without a
      // license a fixed string ending in NoLicense;-1 is returned.
      if (license != null)
        aboutBoxLicenseData = license.Product.ProductName + ";" + license.Activation.ToString() + ";" + license.GetStatus().ToString();
      else
        aboutBoxLicenseData = "VelteNor WinForms;NoLicense;-1";
      return aboutBoxLicenseData;
    }

    internal static string[] GetLicenseData(Type type, object instance)
    {
      ILicenseState<ProductLicenseInfo> license = ProviderInfo2.cachedLicense != null ? ProviderInfo2.cachedLicense : ProviderInfo2.RequestLicense(type, instance);
      if (license != null)
      {
        // NativeData and BaseDate are read by reflection as public instance properties of the
        // concrete license type; either is null when the type lacks the property or its value is
        // null.
        string str1 = license.GetType().GetProperty("NativeData", BindingFlags.Instance | BindingFlags.Public)?.GetValue((object) license)?.ToString();
        string str2 = license.GetType().GetProperty("BaseDate", BindingFlags.Instance | BindingFlags.Public)?.GetValue((object) license)?.ToString();
        string str3 = license.Product.ProductName;
        string str4 = license.Product.ProductId.ToString();
        string str5 = license.Product.ProductCode;
        // Fixed order: native data, base date, product name, product id, product code.
        return new string[5]{ str1, str2, str3, str4, str5 };
      }
      return (string[]) null;
    }

    internal static void ShowAboutBox(object instance)
    {
      // Nothing is shown when no type in the instance's hierarchy comes from an assembly carrying
      // the product info attribute.
      Type t = FindLicensedType(instance);
      if ((object) t == null)
        return;
      ProviderInfo2.ShowAboutDialog(t, ProviderInfo2.cachedLicense);
    }

    private static void ShowAboutDialog(Type type, ILicenseState<ProductLicenseInfo> license)
    {
      ProviderInfo2.ShowLicenseDialog(ProviderInfo2.product, license.Activation, license);
    }

    internal static void ShowLicenseForm(Type type, ILicenseState<ProductLicenseInfo> license, bool force)
    {
      ProviderInfo2.ShowLicenseDialog(ProviderInfo2.product, license.Activation, license);
    }

    internal static Type FindLicensedType(object instance)
    {
      // Walks from the runtime type up through base types, stopping before object, and returns the
      // most derived type whose assembly qualifies.
      for (Type type = instance.GetType(); type != (Type) null && type != typeof (object); type = type.BaseType)
      {
        if (HasProductInfo(type.Assembly))
          return type;
      }
      return (Type) null;
    }

    static bool HasProductInfo(Assembly assembly)
    {
      foreach (object customAttribute in assembly.GetCustomAttributes(false))
      {
        // Matched by simple type name only, so any attribute class with that name counts
        // regardless of namespace or assembly.
        if (customAttribute.GetType().Name == "C1ProductInfoAttribute")
          return true;
      }
      return false;
    }

    static ILicenseState<ProductLicenseInfo> LoadLicense()
    {
      // Product codes are set on the shared selector before resolving, as in the design-time
      // branch.
      LicenseSelector.ProductCodes = ProviderInfo2.product.ProductCodes;
      return LicenseSelector.ResolveRunTimeLicense(ProviderInfo2.product);
    }

    /// <summary>显示许可证对话框。</summary>
    /// <param name="product">当前产品信息。</param>
    /// <param name="state">授权状态。</param>
    /// <param name="license">license对象。</param>
    protected static void ShowLicenseDialog(ProductLicenseInfo product, ActivationState2 state, ILicenseState<ProductLicenseInfo> license)
    {
      // Only the exact ja-JP UI culture switches the dialog resources to the Japanese resource set
      // in the executing assembly; the switch is static and stays in place for later dialogs.
      if (CultureInfo.CurrentUICulture.Name == "ja-JP")
      {
        LicenseResource2.Resources = new ResourceManager("GrapeCity.Common.Resources.ja.LicenseResource", Assembly.GetExecutingAssembly());
        LicenseResource2.Culture = new CultureInfo("ja");
      }
      // The license's own product takes precedence over the product argument.
      if (license != null)
        product = license.Product;
      // ShowDialog is modal, so resolution blocks until the user closes the dialog.
      new LicenseDialog8<ProductLicenseInfo>(product, license, (Action) null).ShowDialog();
    }

    internal static bool MatchesAssemblyName(string assemblyName, string start, string end)
    {
      return assemblyName != null && assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end);
    }
  }
}
