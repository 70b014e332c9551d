/*
 * Provides three fixed license states that can stand in for a decoded one. ExpiredLicense3 wraps
 * another state and forces the expired activation and text while passing the other properties
 * through. NoLicense2 and TrialLicense keep only a product and return constant values, with
 * TrialLicense reporting 30 days left. LicenseSelector builds all three when no decoded state is
 * suitable.
 */
using System;

using GrapeCity.Common;

#region ExpiredLicense3

/// <summary>
/// The activation and key are fixed; every other property reads through to the wrapped state, and
/// setting IsRegistered writes to it.
/// </summary>
sealed class ExpiredLicense3<TProduct2> : ILicenseState<TProduct2> where TProduct2 : LicensedProduct3, new()
{
    ILicenseState<TProduct2> _ILicense;

    public ExpiredLicense3(ILicenseState<TProduct2> license)
    {
        _ILicense = license;
    }

    public TProduct2 Product
    {
        get { return _ILicense.Product; }
    }

    public ActivationState2 Activation {
        get { return ActivationState2.ProductExpired; }
    }

    public string LicenseKey {
        get { return "Product License, Expired"; }
    }

    public bool IsLicensed {
        get { return false; }
    }

    public string LicenseType {
        get { return _ILicense.LicenseType; }
    }

    public string ProductName {
        get { return _ILicense.ProductName; }
    }

    public string ProductVersion {
        get { return _ILicense.ProductVersion; }
    }

    public string ProductCode
    {
        get { return _ILicense.ProductCode; }
    }

    public string CompanyName {
        get { return _ILicense.CompanyName; }
    }

    public bool IsEvaluation {
        get { return _ILicense.IsEvaluation; }
    }

    public bool IsRegistered
    {
        get { return _ILicense.IsRegistered; }
        set { _ILicense.IsRegistered = value; }
    }

    public bool IsExpired {
        get { return false; }
    }

    public DateTime BaseDate {
        get { return _ILicense.BaseDate; }
    }

    public int GetStatus()
    {
        return _ILicense.GetStatus();
    }

    /// <summary>
    /// Runs the wrapped check first, so its work still happens, then overwrites both outputs with
    /// the fixed expired values.
    /// </summary>
    public void GetLicenseDetails(out ActivationState2 state, out string errorMessage)
    {
        _ILicense.GetLicenseDetails(out state, out errorMessage);
        state = this.Activation;
        errorMessage = this.LicenseKey;
    }
}

#endregion ExpiredLicense3

#region NoLicense2

/// <summary>
/// Every information property is null, the status is 0 days, and the state always reads as
/// NoLicense with the key "No License".
/// </summary>
sealed class NoLicense2<TProduct2> : ILicenseState<TProduct2> where TProduct2 : LicensedProduct3, new()
{
    TProduct2 m_Product;
    bool bSetRuntimeLicense;

    /// <summary>
    /// The run-time flag is only stored.
    /// </summary>
    public NoLicense2(TProduct2 product, bool bFlag = false)
    {
        m_Product = product;
        bSetRuntimeLicense = bFlag;
    }

    public TProduct2 Product
    {
        get { return m_Product; }
    }

    public ActivationState2 Activation
    {
        get { return ActivationState2.NoLicense; }
    }

    public string LicenseKey {
        get { return "No License"; }
    }

    public bool IsLicensed {
        get { return false; }
    }

    public string LicenseType {
        get { return null; }
    }

    public string ProductName {
        get { return null; }
    }

    public string ProductVersion {
        get { return null; }
    }

    public string ProductCode
    {
        get { return null; }
    }

    public string CompanyName {
        get { return null; }
    }

    public bool IsEvaluation {
        get { return false; }
    }

    /// <summary>
    /// Always reads true, and assignments are ignored.
    /// </summary>
    public bool IsRegistered
    {
        get { return true; }
        set { return; }
    }

    public bool IsExpired {
        get { return false; }
    }

    public DateTime BaseDate {
        get { return DateTime.MinValue; }
    }

    public int GetStatus()
    {
        return 0;
    }

    public void GetLicenseDetails(out ActivationState2 state, out string errorMessage)
    {
        state = this.Activation;
        errorMessage = this.LicenseKey;
    }
}

#endregion

#region TrialLicense

/// <summary>
/// A fixed, activated trial: the key text and GetStatus both report 30 days, and IsLicensed is true
/// although no license data exists.
/// </summary>
sealed class TrialLicense<TProduct2> : ILicenseState<TProduct2> where TProduct2 : LicensedProduct3, new()
{
    TProduct2 m_Product;

    public TrialLicense(TProduct2 product)
    {
        m_Product = product;
    }

    public TProduct2 Product
    {
        get { return m_Product; }
    }

    public ActivationState2 Activation
    {
        get { return ActivationState2.TrialActivated; }
    }

    public string LicenseKey {
        get { return "Trial License, Activated (30 days left)"; }
    }

    public bool IsLicensed {
        get { return true; }
    }

    public string LicenseType {
        get { return null; }
    }

    public string ProductName {
        get { return null; }
    }

    public string ProductVersion {
        get { return null; }
    }

    public string ProductCode
    {
        get { return null; }
    }

    public string CompanyName {
        get { return null; }
    }

    public bool IsEvaluation {
        get { return false; }
    }

    public bool IsRegistered
    {
        get { return true; }
        set { return; }
    }

    public bool IsExpired {
        get { return false; }
    }

    public DateTime BaseDate {
        get { return DateTime.MinValue; }
    }

    public int GetStatus()
    {
        return 30;
    }

    public void GetLicenseDetails(out ActivationState2 state, out string errorMessage)
    {
        state = this.Activation;
        errorMessage = this.LicenseKey;
    }
}

#endregion
