/*
 * Holds the DataMatrix encoding settings: ECC mode, symbol sizes, encoding mode, the
 * structured-append fields and the text encoding. It can round-trip them through a comma-separated
 * "Key=value" string. ToString writes only the values that differ from their defaults, and the
 * string constructor reads such a string back. The property setters raise NotifyChangeValue only
 * when a value actually changes. AssignFrom copies another instance's fields, and Clone is built
 * on it. ApplyToEngine pushes every setting onto a BarEngine in one pass, so the engine sees the
 * current state at the moment of the call.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.Documents.Barcode
{
    /// Represents an options to configure how to encode the information into the DataMatrix barcode.
    public class DataMatrixOptions : BarCodeOptionsBase
    {
        /// <summary>
        /// Each key is the name written by ToString and searched for by the string constructor, so
        /// renaming one breaks parsing of strings that were saved earlier.
        /// </summary>
        internal const string EccModeKey = "EccMode";
        internal const string Ecc200SymbolSizeKey = "Ecc200SymbolSize";
        internal const string Ecc200EncodingModeKey = "Ecc200EncodingMode";
        internal const string Ecc000_140SymbolSizeKey = "Ecc000_140SymbolSize";
        internal const string StructuredAppendKey = "StructuredAppend";
        internal const string StructureNumberKey = "StructureNumber";
        internal const string FileIdentifierKey = "FileIdentifier";
        private const string EncodingCodePageKey = "EncodingCodePage";

        /// <summary>
        /// ShouldSerialize, Reset and ToString all compare against these defaults. Changing one
        /// shifts which values count as "set" and therefore get written out.
        /// </summary>
        private const DataMatrixEccMode DEFAULTECCMODE = DataMatrixEccMode.ECC200;
        private const DataMatrixEcc200SymbolSize DEFAULTECC200SYMBOLSIZE = DataMatrixEcc200SymbolSize.SquareAuto;
        private const DataMatrixEcc200EncodingMode DEFAULTECC200ENCODINGMODE = DataMatrixEcc200EncodingMode.Auto;
        private const DataMatrixEcc000_140SymbolSize DEFAULTECC000_140SYMBOLSIZE = DataMatrixEcc000_140SymbolSize.Auto;
        private const bool DEFAULTSTRUCTUREDAPPEND = false;
        private const int DEFAULTSTRUCTURENO = 0;
        private const byte DEFAULTFILEIDENTIFIER = 0;

        private DataMatrixEccMode _eccMode = DEFAULTECCMODE;
        private DataMatrixEcc200SymbolSize _ecc200SymbolSize = DEFAULTECC200SYMBOLSIZE;
        private DataMatrixEcc200EncodingMode _ecc200EncodingMode = DEFAULTECC200ENCODINGMODE;
        private DataMatrixEcc000_140SymbolSize _ecc000_140SymbolSize = DEFAULTECC000_140SYMBOLSIZE;
        private bool _structuredAppend = DEFAULTSTRUCTUREDAPPEND;
        private int _structureNumber = DEFAULTSTRUCTURENO;
        private byte _fileIdentifier = DEFAULTFILEIDENTIFIER;

        internal const char EnQuadChar = '\u2000';
        internal const char ThreePerEmChar = '\u2004';
        internal const char FourPerEmChar = '\u2005';

        /// <summary>
        /// Starts as the base class's UTF-8 instance. ToString leaves the code page out while its
        /// code page matches that instance's.
        /// </summary>
        private Encoding _enc = BarCodeOptionsBase.Utf8Encoding;

        public DataMatrixOptions()
        {
        }

        /// <summary>
        /// Parses the ToString format. Unknown pieces are ignored. A malformed value makes
        /// Enum.Parse, Boolean.Parse, Int32.Parse, Byte.Parse or Encoding.GetEncoding throw. Fields
        /// are assigned directly, so no change notification is raised.
        /// </summary>
        public DataMatrixOptions(string x) : this()
        {
            _enc = BarCodeOptionsBase.Utf8Encoding;

            if (String.IsNullOrEmpty(x))
                return;
            // The pieces are not trimmed, and every piece is tested against every key rather than
            // stopping at the first match. A leading space left by ToString's ", " separator is
            // harmless because IndexOf locates the key anywhere in the piece.
            foreach (string opt in x.Split(new[] { ',' }))
            {
                // i becomes the key's start index. The value is taken from i + key length + 1,
                // which skips the one separator character after the key. For " StructureNumber=3",
                // i is 1, the key is 15 characters long, and Substring(17) yields "3".
                int i = -1;

                //ECC Mode (default is 200)
                if ((i = opt.IndexOf(EccModeKey, StringComparison.Ordinal)) >= 0)
                    _eccMode = (DataMatrixEccMode)Enum.Parse(typeof(DataMatrixEccMode), opt.Substring(i + EccModeKey.Length + 1));

                //Ecc200SymbolSize(default is Auto)
                if ((i = opt.IndexOf(Ecc200SymbolSizeKey, StringComparison.Ordinal)) >= 0)
                    _ecc200SymbolSize = (DataMatrixEcc200SymbolSize)Enum.Parse(typeof(DataMatrixEcc200SymbolSize), opt.Substring(i + Ecc200SymbolSizeKey.Length + 1));

                //Ecc200EncodingMode(default is Auto)
                if ((i = opt.IndexOf(Ecc200EncodingModeKey, StringComparison.Ordinal)) >= 0)
                    _ecc200EncodingMode = (DataMatrixEcc200EncodingMode)Enum.Parse(typeof(DataMatrixEcc200EncodingMode), opt.Substring(i + Ecc200EncodingModeKey.Length + 1));

                //Ecc000_140SymbolSize(default is Auto)
                if ((i = opt.IndexOf(Ecc000_140SymbolSizeKey, StringComparison.Ordinal)) >= 0)
                    _ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)Enum.Parse(typeof(DataMatrixEcc000_140SymbolSize), opt.Substring(i + Ecc000_140SymbolSizeKey.Length + 1));

                //StructuredAppend(default is false)
                if ((i = opt.IndexOf(StructuredAppendKey, StringComparison.Ordinal)) >= 0)
                    _structuredAppend = Boolean.Parse(opt.Substring(i + StructuredAppendKey.Length + 1));

                //StructureNumber(default is 0)
                if ((i = opt.IndexOf(StructureNumberKey, StringComparison.Ordinal)) >= 0)
                    _structureNumber = Int32.Parse(opt.Substring(i + StructureNumberKey.Length + 1));

                //FileIdentifier(default is 0)
                if ((i = opt.IndexOf(FileIdentifierKey, StringComparison.Ordinal)) >= 0)
                    _fileIdentifier = Byte.Parse(opt.Substring(i + FileIdentifierKey.Length + 1));

                //Encoding Code Page
                if ((i = opt.IndexOf(EncodingCodePageKey, StringComparison.Ordinal)) >= 0)
                    _enc = Encoding.GetEncoding(Int32.Parse(opt.Substring(i + EncodingCodePageKey.Length + 1)));
            }
        }

        /// <summary>
        /// This ShouldSerializeX/ResetX pair follows the System.ComponentModel naming pattern that
        /// designers and serializers look for. Here it covers the encoding, which has no public
        /// property.
        /// </summary>
        protected bool ShouldSerializeEncoding()
        {
            return !BarCodeOptionsBase.IsDefaultEncoding(_enc);
        }

        protected void ResetEncoding()
        {
            _enc = BarCodeOptionsBase.Utf8Encoding;
        }

        /// <summary>
        /// Returns true as soon as any field differs from its default, including a non-default
        /// encoding. Callers can use it to skip persisting an untouched options object.
        /// </summary>
        public bool ShouldSerialize()
        {
            return _eccMode != DEFAULTECCMODE ||
                _ecc200SymbolSize != DEFAULTECC200SYMBOLSIZE ||
                _ecc200EncodingMode != DEFAULTECC200ENCODINGMODE ||
                _ecc000_140SymbolSize != DEFAULTECC000_140SYMBOLSIZE ||
                _structuredAppend ||
                _structureNumber != DEFAULTSTRUCTURENO ||
                _fileIdentifier != DEFAULTFILEIDENTIFIER ||
                ShouldSerializeEncoding();
        }

        /// <summary>
        /// Restores every field directly, so unlike the setters it raises no change notification.
        /// </summary>
        public void Reset()
        {
            _eccMode = DEFAULTECCMODE;
            _ecc200SymbolSize = DEFAULTECC200SYMBOLSIZE;
            _ecc200EncodingMode = DEFAULTECC200ENCODINGMODE;
            _ecc000_140SymbolSize = DEFAULTECC000_140SYMBOLSIZE;
            _structuredAppend = DEFAULTSTRUCTUREDAPPEND;
            _structureNumber = DEFAULTSTRUCTURENO;
            _fileIdentifier = DEFAULTFILEIDENTIFIER;
            _enc = BarCodeOptionsBase.Utf8Encoding;
        }

        /// <summary>
        /// Each non-default value is appended as ", Key=value". With StructureNumber 3 and
        /// FileIdentifier 7 this gives ", StructureNumber=3, FileIdentifier=7". The leading ", " is
        /// then dropped, producing "StructureNumber=3, FileIdentifier=7". When everything is at its
        /// default, the result is "".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if (EccMode != DEFAULTECCMODE)
                sb.Append(", " + EccModeKey + "=" + EccMode);
            if (Ecc200SymbolSize != DEFAULTECC200SYMBOLSIZE)
                sb.Append(", " + Ecc200SymbolSizeKey + "=" + Ecc200SymbolSize);
            if (Ecc200EncodingMode != DEFAULTECC200ENCODINGMODE)
                sb.Append(", " + Ecc200EncodingModeKey + "=" + Ecc200EncodingMode);
            if (Ecc000_140SymbolSize != DEFAULTECC000_140SYMBOLSIZE)
                sb.Append(", " + Ecc000_140SymbolSizeKey + "=" + Ecc000_140SymbolSize);
            if (StructuredAppend)
                sb.Append(", " + StructuredAppendKey + "=" + StructuredAppend);
            if (StructureNumber != DEFAULTSTRUCTURENO)
                sb.Append(", " + StructureNumberKey + "=" + StructureNumber);
            if (FileIdentifier != DEFAULTFILEIDENTIFIER)
                sb.Append(", " + FileIdentifierKey + "=" + FileIdentifier);
            // Encodings are compared by code page rather than by instance. Any encoding with
            // UTF-8's code page is therefore treated as the default and omitted.
            if (TextEncoding.CodePage != BarCodeOptionsBase.Utf8Encoding.CodePage)
                sb.Append(", " + EncodingCodePageKey + "=" + TextEncoding.CodePage);
            // The length is above 2 only when at least one pair was appended. Substring(2) removes
            // the ", " in front of the first pair.
            if (sb.Length > 2)
                return sb.ToString().Substring(2);
            return "";
        }

        ///<summary> Selects the ECC type. </summary>
        [DefaultValue(DataMatrixEccMode.ECC200)]
        public DataMatrixEccMode EccMode
        {
            get { return _eccMode; }
            set
            {
                // Assigning the current value is a no-op and raises no notification.
                if (_eccMode != value)
                {
                    _eccMode = value;
                    NotifyChangeValue();
                }
            }
        }

        ///<summary> ECC200 symbol size. </summary>
        [DefaultValue(DataMatrixEcc200SymbolSize.SquareAuto)]
        public DataMatrixEcc200SymbolSize Ecc200SymbolSize
        {
            get { return _ecc200SymbolSize; }
            set
            {
                if (_ecc200SymbolSize != value)
                {
                    _ecc200SymbolSize = value;
                    NotifyChangeValue();
                }
            }
        }

        ///<summary> ECC200 encoding mode. </summary>
        [DefaultValue(DataMatrixEcc200EncodingMode.Auto)]
        public DataMatrixEcc200EncodingMode Ecc200EncodingMode
        {
            get { return _ecc200EncodingMode; }
            set
            {
                if (_ecc200EncodingMode != value)
                {
                    _ecc200EncodingMode = value;
                    NotifyChangeValue();
                }
            }
        }

        ///<summary> ECC000-140 symbol size. </summary>
        [DefaultValue(DataMatrixEcc000_140SymbolSize.Auto)]
        public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize
        {
            get { return _ecc000_140SymbolSize; }
            set
            {
                if (_ecc000_140SymbolSize != value)
                {
                    _ecc000_140SymbolSize = value;
                    NotifyChangeValue();
                }
            }
        }

        ///<summary> Specifies whether or not the barcode is part of structured append. </summary>
        [DefaultValue(false)]
        public bool StructuredAppend
        {
            get { return _structuredAppend; }
            set
            {
                if (_structuredAppend != value)
                {
                    _structuredAppend = value;
                    NotifyChangeValue();
                }
            }
        }

        ///<summary> The sequence number of the barcode with respect to its siblings in multi-part structure-linked symbology. </summary>
        [DefaultValue(DEFAULTSTRUCTURENO)]
        public int StructureNumber
        {
            get { return _structureNumber; }
            set
            {
                // The range check runs only when the value changes. An out-of-range value throws
                // before assignment, leaving the old number in place. Valid numbers are 0 through
                // 15.
                if (_structureNumber != value)
                {
                    if (value < 0 || value > 15)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.DataMatrixStructureNumber);
                    _structureNumber = value;
                    NotifyChangeValue();
                }
            }
        }

        ///<summary> Unique identifier of structured append barcode in multi-part structure-linked symbology. </summary>
        [DefaultValue(DEFAULTFILEIDENTIFIER)]
        public byte FileIdentifier
        {
            get { return _fileIdentifier; }
            set
            {
                if (_fileIdentifier != value)
                {
                    // Every byte except 255 is accepted. A rejected value leaves the field
                    // unchanged.
                    if (value == 255)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.DataMatrixFileIdentifier);
                    _fileIdentifier = value;
                    NotifyChangeValue();
                }
            }
        }

        ///<summary> Encoding of the text. </summary>
        internal Encoding TextEncoding
        {
            get { return _enc; }
            set
            {
                // BarCodeOptionsBase.TrySetEncoding decides whether the field was replaced. A
                // notification is raised only when it reports true.
                if (BarCodeOptionsBase.TrySetEncoding(ref _enc, value))
                    NotifyChangeValue();
            }
        }

        /// <summary>
        /// Built on AssignFrom, so a clone carries exactly the fields that AssignFrom copies,
        /// including the same Encoding instance.
        /// </summary>
        public override object Clone()
        {
            var options = new DataMatrixOptions();
            options.AssignFrom(this);
            return options;
        }

        /// <summary>
        /// A source of any other options type, or null, is silently ignored. Otherwise all eight
        /// fields are copied without the setter checks, followed by a single notification.
        /// </summary>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            var opt = source as DataMatrixOptions;
            if (opt == null)
                return;
            _ecc000_140SymbolSize = opt._ecc000_140SymbolSize;
            _ecc200EncodingMode = opt._ecc200EncodingMode;
            _ecc200SymbolSize = opt._ecc200SymbolSize;
            _eccMode = opt._eccMode;
            _enc = opt._enc;
            _fileIdentifier = opt._fileIdentifier;
            _structureNumber = opt._structureNumber;
            _structuredAppend = opt._structuredAppend;
            NotifyChangeValue();
        }

        /// <summary>
        /// A null engine is ignored. The values are read through the public properties, and the
        /// encoding through TextEncoding.
        /// </summary>
        internal override void ApplyToEngine(BarEngine a)
        {
            if (a == null)
                return;
            a.DataMatrixEccMode = EccMode;
            a.DataMatrixEcc200SymbolSize = Ecc200SymbolSize;
            a.DataMatrixEcc200EncodingMode = Ecc200EncodingMode;
            a.DataMatrixEcc000_140SymbolSize = Ecc000_140SymbolSize;
            a.DataMatrixStructuredAppend = StructuredAppend;
            a.DataMatrixStructureNumber = StructureNumber;
            a.DataMatrixFileIdentifier = FileIdentifier;
            a.DataMatrixEncoding = TextEncoding;
        }
    }
}
