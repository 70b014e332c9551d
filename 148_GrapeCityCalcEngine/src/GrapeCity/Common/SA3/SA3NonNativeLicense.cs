/*
 * A license loaded from one of a component's .license files and keyed by that file's name. Its
 * display name is the file name unmasked. For a built-in trial, its expiry is counted from a date
 * unmasked from the activation code.
 */
using System;

namespace GrapeCity.Common.SA3
{
    internal sealed class SA3NonNativeLicense : SA3ComponentLicense
    {
        private SA3ComponentInfo _componentInfo;
        private string _code;
        private string _displayName;

        public SA3NonNativeLicense(SA3ComponentInfo compInfo, string code, LicenseData? data, string? nativeData)
            : base(data, nativeData)
        {
            _componentInfo = compInfo;
            _code = code;
            var name = code;
            SA3Mask.UnmaskString(ref name, true, true, "");
            _displayName = name;
        }

        public SA3ComponentInfo ComponentInfo => _componentInfo;

        public string Code => _code;

        public override string DisplayName => _displayName;

        /// <summary>
        /// For a built-in trial, the date decoded from the activation code plus 30 days becomes the
        /// expiry, provided that date is at most one day ahead of now. Otherwise, and when there is
        /// no data, the base rule applies.
        /// </summary>
        public override DateTimeOffset? ExpiredDate
        {
            get
            {
                if (BuiltInTrial && Trial)
                {
                    if (Data == null)
                    {
                        return base.ExpiredDate;
                    }

                    var buildDate = _componentInfo.SerialKeyInfo.GetUnmaskedDate(Data.ActivationCode);
                    if (buildDate.HasValue && buildDate <= DateTimeOffset.UtcNow.AddDays(1))
                    {
                        return buildDate.Value.AddDays(30);
                    }
                }
                return base.ExpiredDate;
            }
        }
    }
}
