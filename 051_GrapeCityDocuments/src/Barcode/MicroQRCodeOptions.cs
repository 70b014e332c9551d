/*
 * Holds the Micro QR settings: error level, version, mask and text encoding. ToString writes them
 * as a comma-joined string, and the string constructor parses that string. Equality and hashing
 * compare those strings. Setting EncodingCodePage replaces the stored Encoding with the one
 * returned by Encoding.GetEncoding for that code page.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Barcode
{
    public class MicroQRCodeOptions : BarCodeOptionsBase
    {
        private MicroQRCodeErrorLevel _errle = MicroQRCodeErrorLevel.L;
        private MicroQRVersion _ver = MicroQRVersion.Auto;
        private MicroQRCodeMask _mask = MicroQRCodeMask.Auto;
        private Encoding _enc = BarCodeOptionsBase.Utf8Encoding;

        public MicroQRCodeOptions()
        {
        }

        public MicroQRCodeOptions(string str) : this()
        {
            if (String.IsNullOrEmpty(str))
                return;
            // Pieces are not trimmed, so a piece with a leading space matches no prefix and is
            // skipped. ToString joins with "," only, without spaces.
            foreach (string f in str.Split(new[] { ',' }))
            {
                // Prefixes are matched after lowercasing the first four characters. For "err=" and
                // "ver=", only the text after the prefix is converted. For the mask, the whole
                // piece is passed to the converter, matching ToString, which writes the mask value
                // with no key.
                if (f.Length > 4 && f.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err=")
                    _errle = (MicroQRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(MicroQRCodeErrorLevel)).ConvertFrom(null, CultureInfo.CurrentCulture, f.Substring(4));
                else if (f.Length > 4 && f.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver=")
                    _ver = (MicroQRVersion)TypeDescriptor.GetConverter(typeof(MicroQRVersion)).ConvertFrom(null, CultureInfo.CurrentCulture, f.Substring(4));
                else if (f.Length > 4 && f.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask")
                    _mask = (MicroQRCodeMask)TypeDescriptor.GetConverter(typeof(MicroQRCodeMask)).ConvertFrom(null, CultureInfo.CurrentCulture, f);
                else if (f.Length > 17 && f.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
                    _enc = Encoding.GetEncoding(Int32.Parse(f.Substring(17), CultureInfo.CurrentCulture));
            }
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Error level, version and mask are written only when they are not the defaults L, Auto
        /// and Auto. The code page is always appended, so every instance produces a non-empty
        /// string. Substring(1) then drops the leading comma.
        /// </summary>
        public override string ToString()
        {
            string s = "";
            if (_errle != MicroQRCodeErrorLevel.L)
                s = String.Concat(s, ",Err=", _errle.ToString());
            if (_ver != MicroQRVersion.Auto)
                s = String.Concat(s, ",Ver=", _ver.ToString());
            if (_mask != MicroQRCodeMask.Auto)
                s = String.Concat(s, ",", _mask.ToString());
            s = String.Concat(s, ",EncodingCodePage=", _enc.CodePage.ToString());
            if (s.Length == 0)
                return "";
            return s.Substring(1);
        }

        [DefaultValue(MicroQRCodeErrorLevel.L)]
        public MicroQRCodeErrorLevel ErrorLevel
        {
            get { return _errle; }
            set
            {
                if (_errle != value)
                {
                    _errle = value;
                    NotifyChangeValue();
                }
            }
        }

        [DefaultValue(MicroQRVersion.Auto)]
        public MicroQRVersion Version
        {
            get { return _ver; }
            set
            {
                if (_ver != value)
                {
                    _ver = value;
                    NotifyChangeValue();
                }
            }
        }

        [DefaultValue(MicroQRCodeMask.Auto)]
        public MicroQRCodeMask Mask
        {
            get { return _mask; }
            set
            {
                if (_mask != value)
                {
                    _mask = value;
                    NotifyChangeValue();
                }
            }
        }

        [DisplayName("Encoding")]
        public int EncodingCodePage
        {
            get { return _enc.CodePage; }
            // Encoding.GetEncoding throws for a code page the platform does not support. In that
            // case the old encoding is kept and no notification is raised.
            set
            {
                if (_enc.CodePage != value)
                {
                    _enc = Encoding.GetEncoding(value);
                    NotifyChangeValue();
                }
            }
        }

        /// <summary>
        /// The copy is made through the public setters, so each changed value raises a notification
        /// on the new instance.
        /// </summary>
        public override object Clone()
        {
            var optNew = new MicroQRCodeOptions();
            optNew.ErrorLevel = ErrorLevel;
            optNew.Mask = Mask;
            optNew.Version = Version;
            optNew.EncodingCodePage = EncodingCodePage;
            return optNew;
        }

        /// <summary>
        /// A source of another type, or null, is ignored. Otherwise the four values are copied
        /// directly, followed by one notification.
        /// </summary>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            var opt = source as MicroQRCodeOptions;
            if (opt == null)
                return;
            _enc = opt._enc;
            _errle = opt.ErrorLevel;
            _mask = opt._mask;
            _ver = opt.Version;
            NotifyChangeValue();
        }
    }
}
