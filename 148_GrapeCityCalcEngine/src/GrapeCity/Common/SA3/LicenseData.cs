/*
 * Holds the decoded fields of a license record and can build one from a comma-separated string.
 * Each field of that string is decoded by Crypto into text or bytes and then parsed. The
 * properties wrap private fields without validation, so an instance can also be filled in by hand.
 * Parse does not throw: null or empty input, too few fields, and any decoding or parsing failure
 * all yield null.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.Common.SA3
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LicenseData
    {
        private int _token;

        private DateTimeOffset _date;

        private Guid _productId;

        private Version _version;

        private string _maskedSerialKey;

        private string _instanceName;

        private Guid _instanceId;

        private Guid _activationCode;

        private DateTimeOffset _activationDate;

        /// <summary>
        /// Parse either sets this from a field that parses or returns null for the whole record.
        /// </summary>
        private ActivationParameters _activationParameters;

        private string _features;

        private string _extraData;

        public int Token
        {
            get
            {
                return this._token;
            }
            set
            {
                this._token = value;
            }
        }

        public DateTimeOffset Date
        {
            get
            {
                return this._date;
            }
            set
            {
                this._date = value;
            }
        }

        public Guid ProductId
        {
            get
            {
                return this._productId;
            }
            set
            {
                this._productId = value;
            }
        }

        public Version Version
        {
            get
            {
                return this._version;
            }
            set
            {
                this._version = value;
            }
        }

        public string MaskedSerialKey
        {
            get
            {
                return this._maskedSerialKey;
            }
            set
            {
                this._maskedSerialKey = value;
            }
        }

        public string InstanceName
        {
            get
            {
                return this._instanceName;
            }
            set
            {
                this._instanceName = value;
            }
        }

        public Guid InstanceId
        {
            get
            {
                return this._instanceId;
            }
            set
            {
                this._instanceId = value;
            }
        }

        public Guid ActivationCode
        {
            get
            {
                return this._activationCode;
            }
            set
            {
                this._activationCode = value;
            }
        }

        public DateTimeOffset ActivationDate
        {
            get
            {
                return this._activationDate;
            }
            set
            {
                this._activationDate = value;
            }
        }

        public ActivationParameters ActivationParameters
        {
            get
            {
                return this._activationParameters;
            }
            set
            {
                this._activationParameters = value;
            }
        }

        public string Features
        {
            get
            {
                return this._features;
            }
            set
            {
                this._features = value;
            }
        }

        public string ExtraData
        {
            get
            {
                return this._extraData;
            }
            set
            {
                this._extraData = value;
            }
        }

        /// <summary>
        /// Fields are read in a fixed order: token, issue date, product id, version, masked serial
        /// key, instance id, instance name, activation code, activation date, activation
        /// parameters, features, extra data. Numbers are hex text and dates are hex Unix seconds.
        /// </summary>
        public static LicenseData Parse(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
            {
                return null;
            }
            string[] parts = licenseData.Split(',');
            // A record this short returns null before any decoding is attempted.
            if (parts.Length < 11)
            {
                return null;
            }
            try
            {
                // If any field's conversion throws, including the ArgumentException from
                // ActivationParameters.Parse, the partly built object is discarded and control
                // falls to the catch.
                return new LicenseData
                {
                    Token = int.Parse(DecodeText(parts[0]), NumberStyles.HexNumber, CultureInfo.InvariantCulture),
                    Date = DateTimeOffset.FromUnixTimeSeconds(long.Parse(DecodeText(parts[1]), NumberStyles.HexNumber, CultureInfo.InvariantCulture)),
                    ProductId = DecodeGuid(parts[2]),
                    Version = Crypto.NumberToVersion(ulong.Parse(DecodeText(parts[3]), NumberStyles.HexNumber, CultureInfo.InvariantCulture)),
                    MaskedSerialKey = DecodeText(parts[4]),
                    InstanceId = DecodeGuid(parts[5]),
                    InstanceName = DecodeText(parts[6]),
                    ActivationCode = DecodeGuid(parts[7]),
                    ActivationDate = DateTimeOffset.FromUnixTimeSeconds(long.Parse(DecodeText(parts[8]), NumberStyles.HexNumber, CultureInfo.InvariantCulture)),
                    ActivationParameters = ActivationParameters.Parse(DecodeText(parts[9])),
                    Features = DecodeText(parts[10]),
                    ExtraData = DecodeText(parts[11])
                };
            }
            catch
            {
                // Because every exception is swallowed here, callers see only null and cannot tell
                // a malformed record from an empty input.
                return null;
            }
        }

        /// <summary>
        /// Every text field goes through this, including the numeric ones, which are decoded to hex
        /// text before they are parsed.
        /// </summary>
        private static string DecodeText(string value)
        {
            return Crypto.TextFromBase64(value);
        }

        /// <summary>
        /// The decoded bytes go to the Guid(byte[]) constructor, which throws unless there are
        /// exactly 16 of them; Parse catches that and returns null.
        /// </summary>
        private static Guid DecodeGuid(string value)
        {
            return new Guid(Crypto.FromBase64(value));
        }
    }
}
