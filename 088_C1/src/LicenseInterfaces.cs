/*
 * Two read-only views of a licence, differing in the product base type (LicensedProduct2 or
 * LicensedProduct3) and in the activation-state type they expose. TProduct is covariant and needs
 * a public parameterless constructor, so an ILicenseInfo of a derived product can be used where
 * one of its base product is expected.
 */
using System;

internal interface ILicenseInfo<out TProduct> where TProduct : LicensedProduct2, new()
{
    TProduct Product { get; }
    GrapeCity.Common.ActivationState4 State { get; } // read by ProviderInfo4, LicenseChecker and LicenseDialog6; each licence holds it
    string LicenseKey { get; }
    bool IsLicensed { get; }
    string LicenseType { get; }
    string ProductName { get; }
    string ProductVersion { get; }
    string ProductCode { get; }
    string CompanyName { get; }
    bool IsEvaluation { get; }
    /// <summary>
    /// IsRegistered is the only writable member of this interface.
    /// </summary>
    bool IsRegistered { get; set; }
    bool IsExpired { get; }
    DateTime BaseDate { get; }
    int GetStatus();
    void GetLicenseDetails(out GrapeCity.Common.ActivationState4 state, out string message);
}

internal interface ILicenseState<out TProduct> where TProduct : LicensedProduct3, new()
{
    TProduct Product { get; }
    GrapeCity.Common.ActivationState2 Activation { get; }
    string LicenseKey { get; }
    bool IsLicensed { get; }
    string LicenseType { get; }
    string ProductName { get; }
    string ProductVersion { get; }
    string ProductCode { get; }
    string CompanyName { get; }
    bool IsEvaluation { get; }
    bool IsRegistered { get; set; }
    bool IsExpired { get; }
    DateTime BaseDate { get; }
    int GetStatus();
    void GetLicenseDetails(out GrapeCity.Common.ActivationState2 state, out string message);
}
