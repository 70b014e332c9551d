/*
 * A license that carries a build date and build machine; its display name is the base serial key,
 * or the masked serial key when the base key is empty.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Common.SA3
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class SA3RunTimeLicense : SA3ComponentLicense
    {
        private DateTimeOffset _buildDate;
        private string _buildMachine;
        private string? _displayName;

        public SA3RunTimeLicense(LicenseData data, string? nativeData, DateTimeOffset buildDate, string buildMachine) : base(data, nativeData)
        {
            _buildDate = buildDate;
            _buildMachine = buildMachine;
            var key = BasedSerialKey;
            _displayName = string.IsNullOrEmpty(key) ? SerialKey : key;
        }

        public override string DisplayName => _displayName!;

        public DateTimeOffset BuildDate => _buildDate;

        public string BuildMachine => _buildMachine;

        /// <summary>
        /// Only trial licenses expire, 30 days after the build date, or at the base expiry when the
        /// build date lies in the future. A non-trial license returns null, which makes State
        /// Valid.
        /// </summary>
        public override DateTimeOffset? ExpiredDate
        {
            get
            {
                if (Trial)
                {
                    if (_buildDate > DateTimeOffset.UtcNow)
                    {
                        return base.ExpiredDate;
                    }
                    return _buildDate.AddDays(30);
                }
                return null;
            }
        }
    }
}
