/*
 * Holds one product's display fields for a grid row, along with the action, upgrade and degrade
 * delegates. Each Do method invokes its delegate by DynamicInvoke with a single argument, and a
 * null delegate makes that call throw.
 */
using System;
using GrapeCity.LicenseManager.Core;

namespace GrapeCity.LicenseManager.Data
{
  internal class ProductGridViewRowData
  {
    private Delegate _doAction;
    private Delegate _doUpgrade;
    private Delegate _doDegrade;

    public ProductGridViewRowData(
      string name,
      string productKey,
      string status,
      string action,
      Delegate doAction,
      string upgrade,
      Delegate doUpgrade,
      string degrade,
      Delegate DoDegrade,
      string sGuid)
    {
      this.Name = name;
      this.ProductKey = productKey;
      this.Status = status;
      this.Action = action;
      this._doAction = doAction;
      this.Upgrade = upgrade;
      this._doUpgrade = doUpgrade;
      this.Degrade = degrade;
      this._doDegrade = DoDegrade;
      this.ServiceGuid = sGuid;
    }

    /// <summary>
    /// Both overloads call the same delegate, so only the one matching the delegate's parameter
    /// type succeeds.
    /// </summary>
    public void DoAction(int action)
    {
      this._doAction.DynamicInvoke((object) action);
    }

    public void DoAction(string svrGuid)
    {
      this._doAction.DynamicInvoke((object) svrGuid);
    }

    /// <summary>
    /// Check CanUpgrade first, because a null delegate throws here.
    /// </summary>
    public void DoUpgrade(int action)
    {
      this._doUpgrade.DynamicInvoke((object) action);
    }

    /// <summary>
    /// Availability depends only on whether a delegate was supplied, not on the Upgrade text.
    /// </summary>
    public bool CanUpgrade => this._doUpgrade != null;

    /// <summary>
    /// Check CanDegrade first, because a null delegate throws here.
    /// </summary>
    public void DoDegrade(int action)
    {
      this._doDegrade.DynamicInvoke((object) action);
    }

    public bool CanDegrade => this._doDegrade != null;

    public string Name { get; private set; }

    public string ProductKey { get; private set; }

    public string Status { get; private set; }

    public string Action { get; private set; }

    public string Upgrade { get; private set; }

    public string Degrade { get; private set; }

    public string ServiceGuid { get; private set; }
  }
}
