/*
 * Checks a license key taken from an IFieldSource and reports the outcome through a callback. The
 * constructor subscribes OnChanged to the source's Changed event. On each change, unless the
 * shared static cache already holds a usable record for the product code, the key is split at the
 * separator taken from codec 'c' and its body is decoded into a LicenseRecord. The prefix,
 * separator and license JSON are then verified against the record's signature with the RSA key
 * from factory 's'. The callback runs only when verification succeeds; it receives the IsValid
 * result and a factory that builds a CheckResult on demand.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
  internal class LicenseChecker2
  {
    /// <summary>
    /// Static, so every instance shares it; entries are keyed by product code.
    /// </summary>
    private static readonly ConcurrentDictionary<string, LicenseRecord> records;
    private readonly IFieldSource source;
    private readonly Func<char, SymbolCodec> codecFactory;
    private readonly Func<char, RsaPublicKey> keyFactory;
    private readonly Action<bool, Func<IFieldDescriptor>> callback;
    private readonly Func<object, bool> tagValidator;
    private readonly Func<string, bool> keyFilter;
    static LicenseChecker2()
    {
      LicenseChecker2.records = new ConcurrentDictionary<string, LicenseRecord>();
    }
    public LicenseChecker2(IFieldSource source, Func<char, SymbolCodec> codecFactory, Func<char, RsaPublicKey> keyFactory, Action<bool, Func<IFieldDescriptor>> callback, Func<object, bool> tagValidator, Func<string, bool> keyFilter)
    {

      this.source = source;
      this.source.Changed += new EventHandler(this.OnChanged);
      this.codecFactory = codecFactory;
      this.keyFactory = keyFactory;
      this.callback = callback;
      this.tagValidator = tagValidator;
      this.keyFilter = keyFilter;
    }
    /// <summary>
    /// True only for a cached record that has a non-empty signature, a license, and an entry named
    /// after the current product code.
    /// </summary>
    private bool TryGetCached(out LicenseRecord record)
    {
      if (records.TryGetValue(source.ProductCode, out record) && record != null)
      {
          return !string.IsNullOrEmpty(record.Signature)
        && record.License != null
        && Enumerable.Any(record.License.Entries, p => p.Name == this.source.ProductCode);
      }
      return false;
    }
    /// <summary>
    /// Caption is the product code's entry value (empty if there is none), and Text is the key
    /// prefix. Operator is Neutral without a license, Negative for a lifetime license and Positive
    /// otherwise. IsEnabled is the expired flag and FirstValue the remaining days.
    /// </summary>
    private IFieldDescriptor CreateResult(LicenseRecord record)
    {
      string text = record.GetFieldValue(source.ProductCode);
      string prefix = record.Prefix;
      SortDirectionSign sign = record.License == null ? SortDirectionSign.Neutral : (record.License.IsLifetime ? SortDirectionSign.Negative : SortDirectionSign.Positive);
      bool expired;
      int? remaining = record.GetRemainingDays(out expired);
      CheckResult result = new CheckResult
      {
        Caption = text,
        Text = prefix,
        Operator = sign,
        IsEnabled = expired,
        FirstValue = remaining,
        Values = (record.Tags ?? new string[0])
      };
      // IsChecked stays null unless the license states a revocation value.
      if (record.License != null && record.License.IsRevoked.HasValue)
      {
        result.IsChecked = record.License.IsRevoked;
      }

      return result;
    }
    private void OnChanged(object sender, EventArgs e)
    {
      if (!this.TryGetCached(out var value))
      {
        // Parsing throws LicenseException for an empty key or one without the separator; that
        // exception propagates out of this event handler.
        value = this.ParseRecord(source.LicenseKey, codecFactory('c').Tag);
        RsaPublicKey key = keyFactory('s');
        // The signed text must be rebuilt exactly as it was signed, so the parts are joined under
        // the invariant culture and the license is serialised back to JSON.
        string text = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", value.Prefix, value.Separator, value.License == null ? string.Empty : LicenseJson.ToJson(value.License));
        if (key.Verify(text, value.Signature))
        {
          // A failed verification ends with no callback; the descriptor is built only if the
          // callback invokes the factory.
          callback(this.IsValid(value.License), () => this.CreateResult(value));
        }
      }
    }
    private LicenseRecord ParseRecord(string licenseKey, string separator)
    {
      if (string.IsNullOrEmpty(licenseKey))
      {
        throw new LicenseException(Resources.ResourceStrings.ExceptionLicenseInvalidKey2);
      }
      // The separator is found case-insensitively. E.g. key abc#Xdef with separator #x gives
      // prefix abc and body def.
      int num = licenseKey.IndexOf(separator, StringComparison.OrdinalIgnoreCase);
      if (num == -1)
      {
        throw new LicenseException(Resources.ResourceStrings.ExceptionLicenseInvalidKey2);
      }
      string prefix = licenseKey.Substring(0, num);
      string body = licenseKey.Substring(num + separator.Length);
      LicenseRecord record = LicenseJson.FromJson(this.codecFactory('c').Decode(body));
      record.Separator = separator;
      record.Prefix = prefix;
      return record;
    }
    /// <summary>
    /// The checks run in order, and the first one that fails returns false.
    /// </summary>
    private bool IsValid(LicenseData license)
    {
      if (license == null)
      {
        return false;
      }
      if (license.Entries == null)
      {
        return false;
      }
      // When the filter accepts the key, the result comes only from tagValidator applied to the
      // source's Tag, and the entry, expiry, revocation and host checks are skipped.
      if (keyFilter(source.LicenseKey))
      {
        object tag = source.Tag;
        return tagValidator(tag);
      }
      if (!Enumerable.Any(license.Entries, p => p.Name == this.source.ProductCode))
      {
        return false;
      }
      if (license.Expiry.HasValue)
      {
        // Counts whole days from today's local date: an expiry tomorrow gives 1 and passes, while
        // an expiry today gives 0 and fails.
        if ((license.Expiry.Value - DateTime.Now.Date).Days <= 0)
        {
          return false;
        }
      }
      if (license.IsRevoked.GetValueOrDefault(false))
      {
        return false;
      }
      if (!string.IsNullOrEmpty(license.AllowedDomains) || !string.IsNullOrEmpty(license.AllowedHosts))
      {
        // When the license's revocation flag is unset, subdomains of any listed domain are also
        // accepted.
        if (!MatchesHost(source.HostName, license.AllowedDomains, license.AllowedHosts, !license.IsRevoked.HasValue))
        {
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// An empty host name always matches. Each comma-separated domain is first compared exactly and
    /// case-sensitively, then as a case-insensitive dot suffix when it starts with *. or
    /// allowSubdomains is set; e.g. *.b.c matches both a.b.c and b.c. Only the domain list is read,
    /// so with no domains the result is false.
    /// </summary>
    private static bool MatchesHost(string hostName, string domains, string hosts, bool allowSubdomains)
    {
      if (string.IsNullOrEmpty(hostName))
      {
        return true;
      }
      if (!string.IsNullOrEmpty(domains))
      {
        string[] array = domains.Split(new char[]
        {
                ','
        }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < array.Length; i++)
        {
          string text = array[i];
          bool flag = false;
          if (text.StartsWith("*.", StringComparison.Ordinal))
          {
            flag = true;
          }
          text = (flag ? text.Substring(2) : text);
          if (string.Equals(hostName, text, StringComparison.Ordinal))
          {
            return true;
          }
          if (flag && hostName.EndsWith("." + text, StringComparison.OrdinalIgnoreCase))
          {
            return true;
          }
          if (allowSubdomains && hostName.EndsWith("." + text, StringComparison.OrdinalIgnoreCase))
          {
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Plain property holder that the callback's factory returns.
    /// </summary>
    private class CheckResult : IFieldDescriptor
    {
      private string text;
      private string[] values;
      private SortDirectionSign sign;
      private bool isEnabled;
      private int? firstValue;
      private string caption;
      private bool? isChecked;
      public string Text
      {
        get
        {
          return this.text;
        }
        set
        {
          this.text = value;
        }
      }
      public string[] Values
      {
        get
        {
          return this.values;
        }
        set
        {
          this.values = value;
        }
      }
      public SortDirectionSign Operator
      {
        get
        {
          return this.sign;
        }
        set
        {
          this.sign = value;
        }
      }
      public bool IsEnabled
      {
        get
        {
          return this.isEnabled;
        }
        set
        {
          this.isEnabled = value;
        }
      }
      public int? FirstValue
      {
        get
        {
          return this.firstValue;
        }
        set
        {
          this.firstValue = value;
        }
      }
      public string Caption
      {
        get
        {
          return this.caption;
        }
        set
        {
          this.caption = value;
        }
      }
      public bool? IsChecked
      {
        get
        {
          return this.isChecked;
        }
        set
        {
          this.isChecked = value;
        }
      }
    }
  }
}
