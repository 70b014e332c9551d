/*
 * Base class for one license record: it wraps optional parsed LicenseData together with the raw
 * text it came from. Edition, feature set, grace period, flags and local expiration are read once
 * in the constructor from JSON-like strings through SA3Utility.TryGetValue. Expiry, remaining days
 * and State are recomputed on each access against today's date. Compare orders licenses for
 * sorting, and GetBaseKey extracts the unmasked base key stored in the extra data. With null data,
 * every property falls back to an empty or default value and State is Invalid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Common.SA3
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class SA3ComponentLicense
    {
        private LicenseData? _data;
        private string? _nativeData;

        public abstract string DisplayName { get; }

        /// <summary>
        /// Missing keys give defaults: empty edition, empty feature set, grace period 0, both flags
        /// false, local expiration 0. F is split on commas, so a value "A,B" yields the set {A, B}.
        /// </summary>
        protected SA3ComponentLicense(LicenseData? data, string? nativeData)
        {
            _data = data;
            _nativeData = nativeData;
            Edition = SA3Utility.TryGetValue<string>(_data?.Features, "E") ?? string.Empty;
            var features = SA3Utility.TryGetValue<string>(_data?.Features, "F");
            var items = features?.Split(',');
            Features = new HashSet<string>(items ?? Array.Empty<string>());
            GracePeriod = SA3Utility.TryGetValue<int>(_data?.Features, "GP");
            AllowPlugIn = SA3Utility.TryGetValue<int>(_data?.Features, "P") == 1;
            BuiltInTrial = SA3Utility.TryGetValue<int>(_data?.Features, "T") == 1;
            LocalUsage = SA3Utility.TryGetValue<string>(_data?.ExtraData, "LOCAL") ?? string.Empty;
            LocalExpiration = SA3Utility.TryGetValue<long>(_data?.ExtraData, "LOCAL_EXPIRATION");
        }

        protected LicenseData? Data => _data;

        public string? NativeData => _nativeData;

        public Guid ProductId => _data?.ProductId ?? Guid.Empty;

        public string InstanceName => _data?.InstanceName ?? string.Empty;

        public string? SerialKey => _data?.MaskedSerialKey ?? string.Empty;

        /// <summary>
        /// Unmasked base key from the extra data, or an empty string when there is no data.
        /// </summary>
        public string? BasedSerialKey
        {
            get
            {
                if (_data != null)
                {
                    return GetBaseKey(_data);
                }
                return string.Empty;
            }
        }

        public DateTimeOffset Date => _data?.Date ?? DateTimeOffset.MinValue;

        public Version Version => _data?.Version ?? new Version();

        /// <summary>
        /// Version number 0 is the same all-versions marker that ProductDescriptor.Accepts tests
        /// for.
        /// </summary>
        public bool ApplyToAllVersion
        {
            get
            {
                if (_data == null)
                {
                    return false;
                }
                return Crypto.VersionToNumber(_data.Version) == 0L;
            }
        }

        public string Edition
        {
            get;
            private set;
        }

        public HashSet<string> Features
        {
            get;
            private set;
        }

        public int GracePeriod
        {
            get;
            private set;
        }

        public bool AllowPlugIn
        {
            get;
            private set;
        }

        public bool BuiltInTrial
        {
            get;
            private set;
        }

        public string LocalUsage
        {
            get;
            private set;
        }

        public long LocalExpiration
        {
            get;
            private set;
        }

        public bool CanRefresh => _data?.ActivationParameters.AllowDeactivation ?? false;

        public bool CanDeactivate => _data?.ActivationParameters.AllowDeactivation ?? false;

        public bool Trial => _data?.ActivationParameters.Trial ?? false;

        /// <summary>
        /// Whole calendar days from today to the local expiry date, ignoring the time of day;
        /// expiring today gives 0 and yesterday gives -1, while null means there is no expiry.
        /// </summary>
        public int? LeftDays
        {
            get
            {
                var expiredDate = ExpiredDate;
                if (!expiredDate.HasValue)
                {
                    return default(int?);
                }

                return (expiredDate.Value.LocalDateTime.Date - DateTime.Today.Date).Days;
            }
        }

        /// <summary>
        /// Lifted int addition keeps null when LeftDays is null; for example -3 days left with a
        /// 7-day grace period gives 4.
        /// </summary>
        public int? LeftGraceDays => LeftDays + GracePeriod;

        /// <summary>
        /// Takes the earlier of the activation expiry and the LOCAL_EXPIRATION value (Unix seconds,
        /// with 0 treated as absent) and converts it to local time; a local expiry ten days before
        /// the activation expiry wins.
        /// </summary>
        public virtual DateTimeOffset? ExpiredDate
        {
            get
            {
                var expiredDate = _data?.ActivationParameters.ExpiredDate;
                var localExp = LocalExpiration;
                if (localExp != 0)
                {
                    var localExpiredDate = DateTimeOffset.FromUnixTimeSeconds(localExp);
                    expiredDate = expiredDate == null ? localExpiredDate : expiredDate < localExpiredDate ? expiredDate : localExpiredDate;
                }
                return expiredDate?.ToLocalTime();
            }
        }

        /// <summary>
        /// No data gives Invalid, and no expiry or LeftDays of 0 or more gives Valid. Otherwise the
        /// grace window decides: LeftDays -2 with GracePeriod 5 gives 3 and GracePeriod, while
        /// LeftDays -6 gives -1 and Expired.
        /// </summary>
        public ActivationState State
        {
            get
            {
                if (_data == null)
                {
                    return ActivationState.Invalid;
                }

                var leftDays = LeftDays;
                if ((leftDays == null) || (leftDays >= 0))
                {
                    return ActivationState.Valid;
                }

                var leftGraceDays = leftDays + GracePeriod;
                if (leftGraceDays >= 0)
                {
                    return ActivationState.GracePeriod;
                }

                return ActivationState.Expired;
            }
        }

        /// <summary>
        /// Sort comparison in which nulls go last and a higher State enum value comes first (lic2 -
        /// lic1 is negative when lic1 is higher). Ties are broken by non-trial before trial, then
        /// by more remaining days including grace, where no expiry counts as 3650000, then by
        /// ordinal display name.
        /// </summary>
        public static int Compare(SA3ComponentLicense lic1, SA3ComponentLicense lic2)
        {
            if (ReferenceEquals(lic1, lic2))
            {
                return 0;
            }

            if ((lic1 == null) || (lic2 == null))
            {
                return (lic1 == null) ? 1 : -1;
            }

            if (lic1.State != lic2.State)
            {
                return lic2.State - lic1.State;
            }

            if (lic1.Trial != lic2.Trial)
            {
                return lic1.Trial ? 1 : -1;
            }

            var day1 = lic1.LeftGraceDays ?? 3650000;
            var day2 = lic2.LeftGraceDays ?? 3650000;
            if (day1 != day2)
            {
                return day2 - day1;
            }

            return string.CompareOrdinal(lic1.DisplayName, lic2.DisplayName);
        }

        /// <summary>
        /// Reads the BK entry from the extra data and unmasks it in place; missing extra data or
        /// any exception, including one from unmasking, yields an empty string.
        /// </summary>
        public static string GetBaseKey(LicenseData licenseData)
        {
            try
            {
                if (licenseData.ExtraData != null)
                {
                    var databaseKey = SA3Utility.TryGetValue<string>(licenseData.ExtraData, "BK");
                    if (!string.IsNullOrEmpty(databaseKey))
                    {
                        SA3Mask.UnmaskString(ref databaseKey, false, true, "");
                    }
                    return databaseKey ?? string.Empty;
                }
            }
            catch
            {
            }

            return string.Empty;
        }
    }
}
