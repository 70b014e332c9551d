using System;

using GrapeCity.Common;

// The licence states that LicenseResolver creates besides the licence data read from a key (CalendarGrid): written from
// LicenseResolver's calls, after the same states of the other licence versions (NoLicenseState, ExpiredLicense2 in Ribbon.cs).

#region ToggleButtonElement

/// <summary>
/// The licence of a product for which no licence was found (LicenseResolver.CreateLicense).
/// </summary>
internal sealed class ToggleButtonElement<T> : ILicenseStatus<T> where T : ProductInfo2, new()
{
    T product;
    bool isRunTime;

    public ToggleButtonElement(T product, bool isRunTime)
    {
        this.product = product;
        this.isRunTime = isRunTime;
    }

    public T Product { get { return product; } }

    public ActivationState State { get { return ActivationState.NoLicense; } }

    public string Message { get { return "No License"; } }

    public string LicenseKey { get { return string.Empty; } }

    public string LicenseOwner { get { return string.Empty; } }

    public string LicenseType { get { return string.Empty; } }

    public string Edition { get { return string.Empty; } }

    public bool IsTrial { get { return !isRunTime; } }

    public bool IsTrial2 { get { return false; } }

    public bool IsActivated { get; set; }

    public bool IsExpired { get { return false; } }

    public DateTime BaseDate { get { return DateTime.MinValue; } }

    public int EnsureTabSelection()
    {
        return -1;
    }

    public void Evaluate(out ActivationState state, out string message)
    {
        state = State;
        message = Message;
    }
}

#endregion

#region EvaluationLicense

/// <summary>
/// The invalid licence of a product at design time (LicenseResolver.CreateDesignTimeLicense).
/// </summary>
internal sealed class EvaluationLicense<T> : ILicenseStatus<T> where T : ProductInfo2, new()
{
    T product;

    public EvaluationLicense(T product)
    {
        this.product = product;
    }

    public T Product { get { return product; } }

    public ActivationState State { get { return ActivationState.InvalidLicense; } }

    public string Message { get { return "Invalid License"; } }

    public string LicenseKey { get { return string.Empty; } }

    public string LicenseOwner { get { return string.Empty; } }

    public string LicenseType { get { return string.Empty; } }

    public string Edition { get { return string.Empty; } }

    public bool IsTrial { get { return true; } }

    public bool IsTrial2 { get { return false; } }

    public bool IsActivated { get; set; }

    public bool IsExpired { get { return false; } }

    public DateTime BaseDate { get { return DateTime.MinValue; } }

    public int EnsureTabSelection()
    {
        return -1;
    }

    public void Evaluate(out ActivationState state, out string message)
    {
        state = State;
        message = Message;
    }
}

#endregion

#region ActivatedLicense

/// <summary>
/// A copy of an activated licence, so that marking the copy (IsActivated) leaves the cached licence as it is
/// (LicenseResolver.GetRunTimeLicenseFor).
/// </summary>
internal sealed class ActivatedLicense<T> : ILicenseStatus<T> where T : ProductInfo2, new()
{
    readonly T product;
    readonly ActivationState state;
    readonly string message, licenseKey, licenseOwner, licenseType, edition;
    readonly bool isTrial, isTrial2, isExpired;
    readonly DateTime baseDate;
    readonly int daysLeft;

    public ActivatedLicense(ILicenseStatus<T> license)
    {
        product = license.Product;
        license.Evaluate(out state, out message);
        licenseKey = license.LicenseKey;
        licenseOwner = license.LicenseOwner;
        licenseType = license.LicenseType;
        edition = license.Edition;
        isTrial = license.IsTrial;
        isTrial2 = license.IsTrial2;
        isExpired = license.IsExpired;
        baseDate = license.BaseDate;
        daysLeft = license.EnsureTabSelection();
        IsActivated = license.IsActivated;
    }

    public T Product { get { return product; } }

    public ActivationState State { get { return state; } }

    public string Message { get { return message; } }

    public string LicenseKey { get { return licenseKey; } }

    public string LicenseOwner { get { return licenseOwner; } }

    public string LicenseType { get { return licenseType; } }

    public string Edition { get { return edition; } }

    public bool IsTrial { get { return isTrial; } }

    public bool IsTrial2 { get { return isTrial2; } }

    public bool IsActivated { get; set; }

    public bool IsExpired { get { return isExpired; } }

    public DateTime BaseDate { get { return baseDate; } }

    public int EnsureTabSelection()
    {
        return daysLeft;
    }

    public void Evaluate(out ActivationState state, out string message)
    {
        state = this.state;
        message = this.message;
    }
}

#endregion

#region TrackBarElement

/// <summary>
/// Starts the licence manager tool from the licence dialog's activate link (LicenseDialog2), as
/// ProductLicenseProvider.LaunchLicenseManager does for the other licence version.
/// </summary>
internal static class TrackBarElement<T> where T : ProductInfo2, new()
{
    internal static void InvokeActivationToolExe()
    {
        string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GrapeCity", "gclm", "gclm.exe");

        if (System.IO.File.Exists(path))
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = path,
                UseShellExecute = true
            });
        }
    }
}

#endregion
