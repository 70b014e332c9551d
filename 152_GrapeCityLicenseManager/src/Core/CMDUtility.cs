/*
 * Builds a table of installed products once, in the static constructor, from the registry and the
 * license-provider assemblies it points to. It then sends command-line activation, deactivation
 * and computer-ID requests to delegates that each provider placed in a LicenseServiceStore. For
 * each registry subkey, the provider assembly is loaded and the assembly attribute whose second
 * argument matches the subkey name is found. The provider type from that attribute is built with a
 * fresh store, which it fills. GetExtraProductInfo turns the filled store into a ProductInfo keyed
 * by the lowercased Name. Each public method lowercases the requested name, looks it up, checks
 * status flags and returns the delegate's text or an exception message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using GrapeCity.LicenseManager.Data;

namespace GrapeCity.LicenseManager.Core
{
  internal class CMDUtility
  {
    /// <summary>
    /// Keyed by the lowercased Name from each provider's store, and every lookup lowercases its
    /// argument to match. When two providers report the same name, the later one replaces the
    /// earlier.
    /// </summary>
    internal static Dictionary<string, CMDUtility.ProductInfo> PRODUCTINFODICT = new Dictionary<string, CMDUtility.ProductInfo>();
    /// <summary>
    /// Returned by ProductInfo when the provider supplied no delegate for the requested operation.
    /// </summary>
    internal static string NOTSUPPORTSTRING = "This command is not supported by this product.";

    /// <summary>
    /// Runs before the first use of any static member, so PRODUCTINFODICT is filled before any
    /// command is handled.
    /// </summary>
    static CMDUtility()
    {
      CMDUtility.GetInstalledProductsInformation();
    }

    private static void GetInstalledProductsInformation()
    {
      // Each subkey name is passed on as the service GUID, and the subkey's default value holds
      // the provider assembly path.
      string str1 = "Software\\GrapeCity\\PowerTools\\InstalledComponents";
      // A failure opening the root key is swallowed and leaves the dictionary empty.
      try
      {
        using (RegistryKey subKey1 = Registry.LocalMachine.OpenSubKey(str1))
        {
          if (subKey1 != null)
          {
            string[] subKeyNames = subKey1.GetSubKeyNames();
            if (subKeyNames != null)
            {
              foreach (string str2 in subKeyNames)
              {
                // A try per subkey, so a bad path, a load failure, a missing store key or a
                // throwing provider skips only that product.
                try
                {
                  RegistryKey subKey2 = subKey1.OpenSubKey(str2);
                  if (subKey2 != null)
                  {
                    // GetValue(string.Empty) reads the default value; a missing value converts to
                    // an empty string and is skipped.
                    string path2 = Convert.ToString(subKey2.GetValue(string.Empty));
                    if (!string.IsNullOrEmpty(path2) && File.Exists(path2))
                    {
                      LicenseServiceStore productLicenseStatusStore = CMDUtility.GetProductLicenseStatusStore(str2, path2);
                      // Only a store the provider actually filled produces a product entry.
                      if (productLicenseStatusStore != null && productLicenseStatusStore.Count > 0)
                      {
                        CMDUtility.ProductInfo extraProductInfo = CMDUtility.GetExtraProductInfo(productLicenseStatusStore, path2);
                        if (CMDUtility.PRODUCTINFODICT.ContainsKey(extraProductInfo.Name))
                          CMDUtility.PRODUCTINFODICT[extraProductInfo.Name] = extraProductInfo;
                        else
                          CMDUtility.PRODUCTINFODICT.Add(extraProductInfo.Name, extraProductInfo);
                      }
                    }
                  }
                }
                catch
                {
                }
              }
            }
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Scans the assembly-level attributes for one with exactly three constructor arguments whose
    /// second equals serviceGuid, ignoring case. The first argument is the provider type and the
    /// third is the schema string. The provider is built around a new store and must fill it in its
    /// constructor. Returns null at once for an unknown schema, and also when no attribute yields a
    /// non-empty store.
    /// </summary>
    private static LicenseServiceStore GetProductLicenseStatusStore(string serviceGuid, string licenseProviderPath)
    {
      // LoadFrom throws for a missing or invalid file; the caller's per-subkey catch absorbs that.
      Assembly assembly = Assembly.LoadFrom(licenseProviderPath);
      if (assembly != null)
      {
        foreach (CustomAttributeData customAttribute in CustomAttributeData.GetCustomAttributes(assembly))
        {
          if (customAttribute.ConstructorArguments != null && customAttribute.ConstructorArguments.Count == 3 && string.Compare(serviceGuid, Convert.ToString(customAttribute.ConstructorArguments[1].Value), StringComparison.OrdinalIgnoreCase) == 0)
          {
            CustomAttributeTypedArgument constructorArgument = customAttribute.ConstructorArguments[0];
            Type type = constructorArgument.Value as Type;
            if ((object) type != null)
            {
              LicenseServiceStore serviceStore = new LicenseServiceStore();
              string str = Convert.ToString(customAttribute.ConstructorArguments[2].Value);
              // The single-service schema passes only the store; the multiple-service schema also
              // passes serviceGuid.
              if (str == "http://schemas.grapecity.com/LicenseService/Provider/v1.0")
                Activator.CreateInstance(type, serviceStore);
              else if (str == "http://schemas.grapecity.com/MultipleLicenseService/Provider/v1.0")
                Activator.CreateInstance(type, serviceStore, serviceGuid);
              else
                return (LicenseServiceStore) null;
              // An empty store is ignored and the scan goes on to the next attribute.
              if (serviceStore.Count > 0)
                return serviceStore;
            }
          }
        }
      }
      return (LicenseServiceStore) null;
    }

    /// <summary>
    /// Copies the known store keys into a ProductInfo.
    /// </summary>
    private static CMDUtility.ProductInfo GetExtraProductInfo(LicenseServiceStore serviceStore, string licenseSvrPath)
    {
      CMDUtility.ProductInfo productInfo = (CMDUtility.ProductInfo) null;
      // Dictionary indexers throw KeyNotFoundException for absent keys, so a store lacking any key
      // read directly here makes the caller skip the product.
      string lower = Convert.ToString(serviceStore["Name"]).ToLower();
      string str1 = Convert.ToString(serviceStore["ProductKey"]);
      string str2 = Convert.ToString(serviceStore["Status"]);
      string str4 = Convert.ToString(serviceStore["Action"]);
      // The value may be null or of another type, and as Delegate yields null for a non-delegate.
      Delegate doAction = serviceStore["DoActionEx"] != null ? serviceStore["DoActionEx"] as Delegate : (Delegate) null;
      Delegate getComputerId = serviceStore["GetComputerIDAction"] != null ? serviceStore["GetComputerIDAction"] as Delegate : (Delegate) null;
      Delegate getDeactivateCode = serviceStore["GetDeactivateCodeAction"] != null ? serviceStore["GetDeactivateCodeAction"] as Delegate : (Delegate) null;
      Delegate installationDateAction = serviceStore["SaveInstallationDateAction"] != null ? serviceStore["SaveInstallationDateAction"] as Delegate : (Delegate) null;
      string str5 = string.Empty;
      Delegate doUpgradeDegrade = (Delegate) null;
      // Upgrade takes precedence when both keys exist. The chosen text later decides CanUpgrade
      // and CanDegrade, and its delegate backs DoUpDegrade.
      if (serviceStore.ContainsKey("Upgrade"))
      {
        str5 = Convert.ToString(serviceStore["Upgrade"]);
        if (serviceStore.ContainsKey("DoUpgrade"))
          doUpgradeDegrade = serviceStore["DoUpgrade"] as Delegate;
      }
      else if (serviceStore.ContainsKey("Degrade"))
      {
        str5 = Convert.ToString(serviceStore["Degrade"]);
        if (serviceStore.ContainsKey("DoDegrade"))
          doUpgradeDegrade = serviceStore["DoDegrade"] as Delegate;
      }
      // These keys must also exist; only a null value falls back to an empty string.
      string str6 = serviceStore["VendorID"] != null ? serviceStore["VendorID"].ToString() : string.Empty;
      string str7 = serviceStore["PackageID"] != null ? serviceStore["PackageID"].ToString() : string.Empty;
      string productGuid = serviceStore["Guid"] != null ? serviceStore["Guid"].ToString() : string.Empty;
      string password = serviceStore["Password"] != null ? serviceStore["Password"].ToString() : string.Empty;
      string serviceGuid = serviceStore["ServiceGuid"] != null ? serviceStore["ServiceGuid"].ToString() : string.Empty;
      ushort result1;
      // The TryParse result is ignored, so empty text, non-numeric text or a value above 65535
      // (for example "70000") leaves 0.
      ushort.TryParse(str6, out result1);
      ushort result2;
      ushort.TryParse(str7, out result2);
      productInfo = new CMDUtility.ProductInfo(result1, result2, productGuid, serviceGuid, password, lower, str1, str2, str4, doAction, str5, doUpgradeDegrade, getComputerId, getDeactivateCode, installationDateAction);
      return productInfo;
    }

    /// <summary>
    /// Online activation sends the provider "name,key" with offline=false and returns its reply
    /// text.
    /// </summary>
    public static string ActivateOnline(
      string productName,
      string productKey,
      string userName,
      string companyName,
      string email,
      bool upgrade = false)
    {
      string index = productName.ToLower();
      if (!CMDUtility.PRODUCTINFODICT.ContainsKey(index))
        return string.Format("{0} is unknown, please contact sales@vendor.example.", (object) productName);
      // SaveInstallationDate runs first, and a missing delegate or a false result blocks
      // activation. Then a normal run needs CanActivate, while upgrade=true needs CanUpgrade. For
      // example, Action "Activate" with upgrade=false passes.
      if (CMDUtility.PRODUCTINFODICT[index].SaveInstallationDate(CMDUtility.PRODUCTINFODICT[index].ProductGuid) && (CMDUtility.PRODUCTINFODICT[index].CanActivate && !upgrade || CMDUtility.PRODUCTINFODICT[index].CanUpgrade && upgrade))
      {
        try
        {
          // DynamicInvoke wraps provider exceptions in TargetInvocationException, so the returned
          // message is the wrapper's.
          return CMDUtility.PRODUCTINFODICT[index].DoAction(string.Format("{0},{1}", (object) productName, (object) productKey), false, upgrade);
        }
        catch (Exception ex)
        {
          return ex.Message;
        }
      }
      else
        return string.Format("{0} cannot be activated, please contact sales@vendor.example.", (object) productName);
    }

    /// <summary>
    /// Deactivation is allowed only when CanActivate is false, meaning the Action text contains
    /// "deactivate". The provider gets just the name and offline=false, and degrade goes in the
    /// third argument.
    /// </summary>
    public static string DeactivateOnline(string productName, bool degrade = false)
    {
      string index = productName.ToLower();
      if (!CMDUtility.PRODUCTINFODICT.ContainsKey(index))
        return string.Format("{0} is unknown, please contact sales@vendor.example.", (object) productName);
      if (!CMDUtility.PRODUCTINFODICT[index].CanActivate)
      {
        try
        {
          return CMDUtility.PRODUCTINFODICT[index].DoAction(productName, false, degrade);
        }
        catch (Exception ex)
        {
          return ex.Message;
        }
      }
      else
        return string.Format("{0} cannot be deactivated, please contact sales@vendor.example.", (object) productName);
    }

    /// <summary>
    /// Same gating as ActivateOnline, but the provider receives "name,key,authNum,licenseKey" with
    /// offline=true.
    /// </summary>
    public static string ActivateOffline(
      string productName,
      string productKey,
      string authNum,
      string licenseKey,
      bool upgrade = false)
    {
      string index = productName.ToLower();
      if (!CMDUtility.PRODUCTINFODICT.ContainsKey(index))
        return string.Format("{0} is unknown, please contact sales@vendor.example.", (object) productName);
      if (CMDUtility.PRODUCTINFODICT[index].SaveInstallationDate(CMDUtility.PRODUCTINFODICT[index].ProductGuid) && (CMDUtility.PRODUCTINFODICT[index].CanActivate && !upgrade || CMDUtility.PRODUCTINFODICT[index].CanUpgrade && upgrade))
      {
        try
        {
          return CMDUtility.PRODUCTINFODICT[index].DoAction(string.Format("{0},{1},{2},{3}", (object) productName, (object) productKey, (object) authNum, (object) licenseKey), true, upgrade);
        }
        catch (Exception ex)
        {
          return ex.Message;
        }
      }
      else
        return string.Format("{0} cannot be activated, please contact sales@vendor.example.", (object) productName);
    }

    /// <summary>
    /// On success, the user is shown the product key and a deactivation code from the provider to
    /// release the license elsewhere.
    /// </summary>
    public static string DeactivateOffline(string productName, string productKey, bool degrade = false)
    {
      string index = productName.ToLower();
      if (CMDUtility.PRODUCTINFODICT.ContainsKey(index))
      {
        if (!CMDUtility.PRODUCTINFODICT[index].CanActivate)
        {
          try
          {
            string str = CMDUtility.PRODUCTINFODICT[index].DoAction(productName, true, degrade);
            // Success means the reply contains "successful" in any case; any other reply is
            // returned unchanged. {1} places line breaks inside the message.
            return str.ToLower().Contains("successful") ? string.Format("The license is removed from current computer, please DO remember below information and go to https://licensing.example/deactivation to release your license.{1} Product Key: {0} {1} Deactivation Key: {2}", (object) productKey, (object) Environment.NewLine, (object) CMDUtility.GetDeactivateCode(productName, productKey)) : str;
          }
          catch (Exception ex)
          {
            return ex.Message;
          }
        }
        else
          return string.Format("{0} cannot be deactivated, please contact sales@vendor.example.", (object) productName);
      }
      else
        return string.Format("{0} is unknown, please contact sales@vendor.example.", (object) productName);
    }

    /// <summary>
    /// Returns the provider's computer-ID text, or NOTSUPPORTSTRING when it has no such delegate.
    /// </summary>
    public static string GetAuthenticationNumber(string productName)
    {
      string key = productName.ToLower();
      return !CMDUtility.PRODUCTINFODICT.ContainsKey(key) ? string.Format("{0} is unknown, please contact sales@vendor.example.", (object) productName) : CMDUtility.PRODUCTINFODICT[key].GetComputerID();
    }

    /// <summary>
    /// Passes the product's ProductGuid and the given key to the provider's deactivation-code
    /// delegate.
    /// </summary>
    private static string GetDeactivateCode(string productName, string productKey)
    {
      string key = productName.ToLower();
      return !CMDUtility.PRODUCTINFODICT.ContainsKey(key) ? string.Format("{0} is unknown, please contact sales@vendor.example.", (object) productName) : CMDUtility.PRODUCTINFODICT[key].GetDeactivateCode(CMDUtility.PRODUCTINFODICT[key].ProductGuid, productKey);
    }

    /// <summary>
    /// An empty string returns true and a null string throws. char.IsDigit also accepts non-ASCII
    /// Unicode decimal digits.
    /// </summary>
    public static bool IsDigit(string s)
    {
      for (int index = 0; index < s.Length; ++index)
      {
        if (!char.IsDigit(s[index]))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Holds one provider's text fields and delegates. Calls go through DynamicInvoke, so argument
    /// count and types must match the provider's delegate signature or invocation throws.
    /// </summary>
    internal class ProductInfo
    {
      private Delegate _doAction;
      private Delegate _doUpgradeDegrade;
      private Delegate _getComputerID;
      private Delegate _getDeactivateCode;
      private Delegate _saveInstallationDateAction;
      private ushort _vendoId;
      private ushort _packageId;
      private string _name = string.Empty;
      private string _productKey = string.Empty;
      private string _status = string.Empty;
      private string _action = string.Empty;
      private string _upgradeDegrade = string.Empty;
      private string _productGuid = string.Empty;
      private string _serviceGuid = string.Empty;
      private string _password = string.Empty;

      public ProductInfo(
        ushort vendoId,
        ushort packageId,
        string productGuid,
        string serviceGuid,
        string password,
        string name,
        string productKey,
        string status,
        string action,
        Delegate doAction,
        string upgradeDegrade,
        Delegate doUpgradeDegrade,
        Delegate getComputerID,
        Delegate getDeactivateCode,
        Delegate saveInstallationDateAction)
      {
        this._vendoId = vendoId;
        this._packageId = packageId;
        this._productGuid = productGuid;
        this._serviceGuid = serviceGuid;
        this._password = password;
        this._name = name;
        this._productKey = productKey;
        this._status = status;
        this._action = action;
        this._doAction = doAction;
        this._upgradeDegrade = upgradeDegrade;
        this._doUpgradeDegrade = doUpgradeDegrade;
        this._getComputerID = getComputerID;
        this._getDeactivateCode = getDeactivateCode;
        this._saveInstallationDateAction = saveInstallationDateAction;
      }

      public ushort VendorID => this._vendoId;

      public ushort PackageID => this._packageId;

      public string ProductGuid => this._productGuid;

      public string Password => this._password;

      public string Name => this._name;

      public string ServiceGuid => this._serviceGuid;

      public string LicenseStatus => this._status;

      /// <summary>
      /// Substring test on the Upgrade or Degrade text; both flags are false when neither key
      /// existed, because the text stays empty.
      /// </summary>
      public bool CanUpgrade => this._upgradeDegrade.ToLower().Contains("upgrade");

      public bool CanDegrade => this._upgradeDegrade.ToLower().Contains("degrade");

      /// <summary>
      /// "Activate" gives true and "Deactivate" gives false.
      /// </summary>
      public bool CanActivate => !this._action.ToLower().Contains("deactivate");

      public string DoAction(string parameters, bool offline, bool upgrade)
      {
        // The provider's result is converted with ToString, so a null return throws.
        return this._doAction != null ? this._doAction.DynamicInvoke((object) parameters, (object) offline, (object) upgrade).ToString() : CMDUtility.NOTSUPPORTSTRING;
      }

      public void DoUpDegrade(string parameters)
      {
        // Does nothing when the store held no DoUpgrade or DoDegrade delegate.
        if (this._doUpgradeDegrade == null)
          return;
        this._doUpgradeDegrade.DynamicInvoke((object) parameters);
      }

      public string GetComputerID()
      {
        return this._getComputerID != null ? this._getComputerID.DynamicInvoke().ToString() : CMDUtility.NOTSUPPORTSTRING;
      }

      public string GetDeactivateCode(string productID, string productKey)
      {
        return this._getDeactivateCode != null ? this._getDeactivateCode.DynamicInvoke((object) productID, (object) productKey).ToString() : CMDUtility.NOTSUPPORTSTRING;
      }

      public bool SaveInstallationDate(string productID)
      {
        // A missing delegate counts as failure, and the cast requires the provider delegate to
        // return a bool.
        return this._saveInstallationDateAction != null && (bool) this._saveInstallationDateAction.DynamicInvoke((object) productID);
      }
    }
  }
}
