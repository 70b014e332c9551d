using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// A singleton class storing global information.
  /// </summary>
  internal class LicenseChecker
  {
    /// <summary>
    /// <inheritdoc cref="LicenseChecker"/>
    /// </summary>
    public static readonly LicenseChecker Instance = new LicenseChecker();
    private readonly LicenseState state;

    /// <summary>
    /// The evaluation timer first fires this many hours after the instance is created.
    /// </summary>
    private const int EvaluationHours = 10;

    /// <summary>
    /// Gets the validation status.
    /// </summary>
    /// <remarks>
    /// The value of 0 means the validation is in progress. -1 means the validation has failed.
    /// 1 means the validation has finished successfully.
    /// </remarks>
    public int StatusCode
    {
      get
      {
        // Any status not listed maps to 0, the same as validation in progress.
        switch (state.Status)
        {
          case SortDirectionSign.Negative:
            return -1;
          case SortDirectionSign.Neutral:
            return 0;
          case SortDirectionSign.Positive:
            return 1;
          default:
            return 0;
        }
      }
    }

    private System.Threading.Timer timer;

    public bool IsUsable
    {
      get
      {
        return StatusCode == 0 || IsEvaluationOver;
      }
    }

    public bool IsEvaluationOver
    {
      get
      {
        // During evaluation (status 0), the period counts as over only after the timer has fired
        // and cleared itself.
        if (StatusCode == 0)
          return timer == null;
        return state.IsValidNow;
      }
    }

    /// <summary>
    /// Gets whether the validation has just failed.
    /// </summary>
    public bool CanEvaluate
    {
      get
      {
        return StatusCode == 0 && state.IsBlocked;
      }
    }

    public bool IsRowLimitReached
    {
      get
      {
        // The counters start at 100, so the limit is reported from the 101st use onward.
        if (StatusCode == 0)
          return rowsLeft < 0;
        return IsEvaluationOver;
      }
    }

    public bool IsColumnLimitReached
    {
      get
      {
        if (StatusCode == 0)
          return columnsLeft < 0;
        return IsEvaluationOver;
      }
    }

    private int rowsLeft = 100, columnsLeft = 100;

    internal LicenseChecker()
    {
      // The one-minute period never takes effect, because the callback disposes the timer on its
      // first run.
      timer = new System.Threading.Timer(OnTimer, null, new TimeSpan(EvaluationHours, 0, 0), new TimeSpan(0, 1, 0));
      state = new();
    }

    private void OnTimer(object context)
    {
      // The callback runs on a thread-pool thread and clears the field that IsEvaluationOver
      // reads.
      timer.Dispose();
      timer = null;
    }

    public void SetLicense(string key, object tag)
    {
      state.Tag = tag;
      state.LicenseKey = key;
    }

    /// <summary>
    /// Detects whether the license string is an internal license.
    /// </summary>
    /// <param name="key">The license string.</param>
    /// <returns><see langword="true"/> if the license is an internal license; otherwise <see langword="false"/>.</returns>
    internal bool IsInternalLicense(string key) => key?.StartsWith("GrapeCity-Internal-License,", StringComparison.Ordinal) == true;

    /// <summary>
    /// Detects whether the assembly is signed with one of the trusted public key tokens.
    /// </summary>
    /// <param name="value">The .NET Reflection.Assembly instance.</param>
    /// <returns><see langword="true"/> if the assembly is trusted; otherwise <see langword="false"/>.</returns>
    internal bool IsTrustedAssembly(object value)
    {
      // Anything that is not an Assembly, including null, is rejected.
      if (!(value is System.Reflection.Assembly assembly))
        return false;

      var token = assembly.GetName().GetPublicKeyToken();
      ulong tokenValue = 0;
      if (token == null)
        return false;
      // The token bytes are folded big-endian into a ulong. An 8-byte token fills it exactly;
      // bytes beyond 8 would push out the earliest ones.
      for (int index = 0; index < token.Length; index++)
        tokenValue = (tokenValue << 8) | token[index];

      return new HashSet<ulong>()
      {
                8757299328925775578ul,
                10685601461268105732ul,
                15833087347736823688ul,
                11201956651387526890ul,
                14720410619921146879ul,
                7968347106218921853ul,
                15374571409480962149ul
      }.Contains(tokenValue);
    }

    /// <summary>
    /// Decreases the number of remaining evaluation rows. This method is effective only for the evaluative mode.
    /// </summary>
    public void UseRow()
    {
      if (StatusCode == 0)
        rowsLeft--;
    }

    /// <summary>
    /// Decreases the number of remaining evaluation columns. This method is effective only for the evaluative mode.
    /// </summary>
    public void UseColumn()
    {
      if (StatusCode == 0)
        columnsLeft--;
    }

    private class LicenseState : IFieldSource
    {
      private string licenseKey;

      private readonly LicenseChecker2 validator;

      private IFieldDescriptor result;

      private DateTime expiry;

      private bool? isValid;

      private bool isBlocked;

      private EventHandler changed;

      private object tag;

      /// <summary>
      /// Occurs after the <see cref="LicenseKey"/> property has changed.
      /// </summary>
      public event EventHandler Changed
      {
        add
        {
          // This is a lock-free add. The combine is retried until no other thread changed the
          // handler between the read and the exchange.
          EventHandler p2;
          EventHandler p1 = changed;
          do
          {
            p2 = p1;
            EventHandler p3 = (EventHandler)System.Delegate.Combine(p2, value);
            p1 = System.Threading.Interlocked.CompareExchange(ref changed, p3, p2);
          } while (p1 != p2);
        }

        remove
        {
          // This is a lock-free remove, using the same retry loop as add.
          EventHandler p2;
          EventHandler p1 = changed;
          do
          {
            p2 = p1;
            EventHandler p3 = (EventHandler)System.Delegate.Remove(p2, value);
            p1 = System.Threading.Interlocked.CompareExchange(ref changed, p3, p2);
          } while (p1 != p2);
        }
      }

      /// <summary>
      /// Gets or sets the license string.
      /// </summary>
      public string LicenseKey
      {
        get
        {
          return licenseKey;
        }

        set
        {
          // Changed is raised only when the key actually differs, so setting the same key again
          // triggers no renvozoation.
          if (value != licenseKey)
          {
            licenseKey = value;
            changed?.Invoke(this, EventArgs.Empty);
          }
        }
      }

      /// <summary>
      /// Gets the product code.
      /// </summary>
      public string ProductCode
      {
        get
        {
          return "SGM9";
        }
      }

      /// <summary>
      /// Gets the host name used by the client application.
      /// </summary>
      public string HostName
      {
        get
        {
          return "localhost";
        }
      }

      /// <summary>
      /// Gets the validation status.
      /// </summary>
      public SortDirectionSign Status
      {
        get
        {
          // The status is Neutral (in progress) until a result has been applied.
          if (this.result != null)
            return result.Operator;
          return SortDirectionSign.Neutral;
        }
      }

      /// <summary>
      /// Gets whether the license validation has successfully passed in the past.
      /// </summary>
      public bool IsValidNow
      {
        get
        {
          // Once cached, the answer never changes until ApplyResult resets it.
          if (isValid.HasValue)
            return isValid.Value;
          // While a result exists and its expiry has not passed, false is returned without
          // caching. When no result is present, or the expiry has passed, true is cached.
          if (this.result != null && DateTime.Compare(DateTime.Now, expiry) <= 0)
            return false;
          isValid = true;
          return true;
        }
      }

      /// <summary>
      /// Gets whether the license validation has just failed.
      /// </summary>
      public bool IsBlocked
      {
        get
        {
          return isBlocked;
        }
      }

      /// <summary>
      /// Gets or sets user specific data which can be set to any object.
      /// </summary>
      public object Tag
      {
        get
        {
          return tag;
        }

        set
        {
          tag = value;
        }
      }

      public LicenseState()
      {
        validator = new
        LicenseChecker2(this, (a) => new
        SymbolCodec("Sample", "A0"), (a) => new
        RsaPublicKey("wE+VWE4exHP+ieziZg+Cgf7sJslBhVzJbPXZQwfGUfU27NqODPzCpizjAPz6NnKw8GCiHpug6D+bUxmutcBmUw==",
        "AQAB"), ApplyResult, a =>
        {
          return LicenseChecker.Instance.IsTrustedAssembly(a);
        },
        a =>
        {
          return LicenseChecker.Instance.IsInternalLicense(a);
        });
      }

      private void ApplyResult(bool succeeded, Func<IFieldDescriptor> getResult)
      {
        // The result is fetched before any branch, and each failure path then decides whether to
        // keep it.
        result = getResult();
        if (!succeeded)
        {
          if (result.Operator != SortDirectionSign.Negative)
          {
            // A failed, non-negative result with an empty Caption (the key names no entry for this
            // product) clears the result and marks validation as blocked.
            if (string.IsNullOrEmpty(result.Caption))
            {
              result = null;
              isBlocked = true;
              return;
            }

            // A failed result with IsEnabled (expired) set counts as valid, but the result itself is kept.
            if (result.IsEnabled)
            {
              this.isValid = true;
              return;
            }
            else
            {
              result = null;
              return;
            }
          }
          else
          {
            result = null;
            return;
          }
        }
        if (result.FirstValue != null)
        {
          var today = DateTime.Today;
          // The expiry is today plus FirstValue days. Clearing the cache makes IsValidNow compare against
          // it on the next read.
          expiry = today.AddDays((double)result.FirstValue.Value);
          isValid = default(bool?);
          return;
        }
        isValid = false;
      }
    }
  }
}
