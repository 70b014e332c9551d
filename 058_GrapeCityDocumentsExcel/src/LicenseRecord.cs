/*
 * Pairs a license with the key prefix, separator, signature and tags it came with, and derives the
 * values that LicenseChecker2 puts into its result.
 */
using System;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
  internal class LicenseRecord
  {
    private string separator;
    private string prefix;
    private string[] tags;
    private int level;
    private string signature;
    private LicenseData license;
    public string Separator
    {
      get
      {
        return this.separator;
      }
      set
      {
        this.separator = value;
      }
    }
    public string Prefix
    {
      get
      {
        return this.prefix;
      }
      set
      {
        this.prefix = value;
      }
    }
    public string[] Tags
    {
      get
      {
        return this.tags;
      }
      set
      {
        this.tags = value;
      }
    }
    public int Level
    {
      get
      {
        return this.level;
      }
      set
      {
        this.level = value;
      }
    }
    public string Signature
    {
      get
      {
        return this.signature;
      }
      set
      {
        this.signature = value;
      }
    }
    public LicenseData License
    {
      get
      {
        return this.license;
      }
      set
      {
        this.license = value;
      }
    }
    /// <summary>
    /// Returns the value of the first entry whose name equals name under ordinal comparison, or an
    /// empty string when there is no license or no such entry.
    /// </summary>
    internal string GetFieldValue(string name)
    {
      if (this.License == null)
      {
        return string.Empty;
      }
      LicenseEntry entry = this.License.Entries.FirstOrDefault(p => p.Name == name);
      if (entry == null)
      {
        return string.Empty;
      }
      return entry.Value;
    }
    /// <summary>
    /// Counts days from today's local date, so an expiry later today gives 0 and counts as expired,
    /// while two days ahead gives 2. No license reports expired with 0; no expiry reports not
    /// expired with null.
    /// </summary>
    internal int? GetRemainingDays(out bool expired)
    {
      if (this.License == null)
      {
        expired = true;
        return new int?(0);
      }
      if (this.License.Expiry.HasValue)
      {
        int value = (this.License.Expiry.Value - DateTime.Now.Date).Days;
        expired = (value <= 0);
        return new int?(value);
      }
      expired = false;
      return null;
    }
  }
}
