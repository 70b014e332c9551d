/*
 * Holds the contents of a license: licensee, edition, serial number, entries, an optional expiry,
 * a revocation flag, and optional domain and host restrictions. Every setter except IsRevoked's is
 * internal. LicenseChecker2 and LicenseRecord read these values to decide validity and to build
 * results.
 */
using System;
namespace GrapeCity.Documents.Excel
{
  internal class LicenseData
  {
    private string licensee;
    private bool isLifetime;
    private string edition;
    private string productCode;
    private string serialNumber;
    private string allowedDomains;
    private string allowedHosts;
    /// <summary>
    /// Null means no expiry, so LicenseChecker2.IsValid and LicenseRecord.GetRemainingDays skip the
    /// date check.
    /// </summary>
    private DateTime? expiry;
    private DateTime issuedDate;
    private LicenseEntry[] entries;
    /// <summary>
    /// Three states. Null leaves revocation unstated, which also lets LicenseChecker2 accept
    /// subdomains; true makes IsValid fail; false passes that check.
    /// </summary>
    private bool? isRevoked;
    public string Licensee
    {
      get
      {
        return this.licensee;
      }
      internal set
      {
        this.licensee = value;
      }
    }
    public bool IsLifetime
    {
      get
      {
        return this.isLifetime;
      }
      internal set
      {
        this.isLifetime = value;
      }
    }
    public string Edition
    {
      get
      {
        return this.edition;
      }
      internal set
      {
        this.edition = value;
      }
    }
    public string ProductCode
    {
      get
      {
        return this.productCode;
      }
      internal set
      {
        this.productCode = value;
      }
    }
    public string SerialNumber
    {
      get
      {
        return this.serialNumber;
      }
      internal set
      {
        this.serialNumber = value;
      }
    }
    public string AllowedDomains
    {
      get
      {
        return this.allowedDomains;
      }
      internal set
      {
        this.allowedDomains = value;
      }
    }
    public string AllowedHosts
    {
      get
      {
        return this.allowedHosts;
      }
      internal set
      {
        this.allowedHosts = value;
      }
    }
    public DateTime? Expiry
    {
      get
      {
        return this.expiry;
      }
      internal set
      {
        this.expiry = value;
      }
    }
    public DateTime IssuedDate
    {
      get
      {
        return this.issuedDate;
      }
      internal set
      {
        this.issuedDate = value;
      }
    }
    public LicenseEntry[] Entries
    {
      get
      {
        return this.entries;
      }
      internal set
      {
        this.entries = value;
      }
    }
    public bool? IsRevoked
    {
      get
      {
        return this.isRevoked;
      }
      set
      {
        this.isRevoked = value;
      }
    }
    public LicenseData()
    {
      // Starts as an empty array rather than null, so entry lookups work on a fresh instance. The
      // internal setter can still replace it with null, which IsValid treats as invalid.
      this.Entries = new LicenseEntry[0];
    }

  }
}
