/*
 * Decodes a three-field, comma-separated hex string into a set of activation options that cannot
 * change after construction. The first field is a flags word whose low four bits become the four
 * booleans, the second is an optional expiry in Unix seconds, and the third is an optional refresh
 * period. The constructor only copies its arguments, and Parse reports malformed input by throwing
 * rather than by returning null.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.Common.SA3
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ActivationParameters
    {
        /// <summary>
        /// Taken from bit 0x1 of the flags field; the next three booleans take bits 0x2, 0x4 and
        /// 0x8 in declaration order.
        /// </summary>
        public readonly bool Trial;

        public readonly bool SkipInstanceCheck;

        public readonly bool AllowDeactivation;

        public readonly bool AllowOffline;

        public readonly DateTimeOffset? ExpiredDate;

        public readonly int? RefreshPeriod;

        public ActivationParameters(bool trial, bool skipInstanceCheck, bool allowDeactivation, bool allowOffline, DateTimeOffset? expiredDate, int? refreshPeriod)
        {
            Trial = trial;
            SkipInstanceCheck = skipInstanceCheck;
            AllowDeactivation = allowDeactivation;
            AllowOffline = allowOffline;
            ExpiredDate = expiredDate;
            RefreshPeriod = refreshPeriod;
        }

        public static ActivationParameters Parse(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException();
            }
            // The middle and last fields may be empty. For example, "d,," splits into three parts:
            // flags 0xD = 13 = 1+4+8 sets Trial, AllowDeactivation and AllowOffline, with no
            // expiry and no refresh period.
            string[] parts = value.Split(',');
            if (parts.Length != 3)
            {
                throw new ArgumentException();
            }
            try
            {
                long? expiredSeconds = ((parts[1].Length != 0) ? new long?(long.Parse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture)) : null);
                int? refreshPeriod = ((parts[2].Length != 0) ? new int?(int.Parse(parts[2], NumberStyles.HexNumber, CultureInfo.InvariantCulture)) : null);
                int flags = int.Parse(parts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                bool trial = (flags & 1) > 0;
                bool skipInstanceCheck = (flags & 2) > 0;
                bool allowDeactivation = (flags & 4) > 0;
                bool allowOffline = (flags & 8) > 0;
                DateTimeOffset? expiredDate = ((!expiredSeconds.HasValue) ? null : new DateTimeOffset?(DateTimeOffset.FromUnixTimeSeconds(expiredSeconds.Value)));
                return new ActivationParameters(trial, skipInstanceCheck, allowDeactivation, allowOffline, expiredDate, refreshPeriod);
            }
            catch
            {
                // A hex parse failure, an empty flags field, or expiry seconds outside the
                // DateTimeOffset range all end here as a bare ArgumentException.
                throw new ArgumentException();
            }
        }
    }
}
