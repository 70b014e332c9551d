/*
 * Holds the MicroPDF417 settings: compaction mode, symbol version, segment index, segment count,
 * file ID and text encoding. It uses the same comma-separated "Key=value" format for ToString and
 * the string constructor, listing only values that differ from their defaults. The setters enforce
 * numeric ranges and notify only on change. AssignFrom copies the fields, Clone uses AssignFrom,
 * and ApplyToEngine forwards every value to a BarEngine.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.Documents.Barcode
{
    public class MicroPDF417Options : BarCodeOptionsBase
    {
        internal const char PaddingChar = '\u2000';

        /// <summary>
        /// These names appear in saved option strings, and the parser searches for them by
        /// substring.
        /// </summary>
        private const string CompactionModeKey = "CompactionMode";
        private const string VersionKey = "Version";
        private const string SegmentIndexKey = "SegmentIndex";
        private const string SegmentCountKey = "SegmentCount";
        private const string FileIDKey = "FileID";
        private const string EncodingCodePageKey = "EncodingCodePage";

        /// <summary>
        /// ShouldSerialize, Reset and ToString compare against these defaults. The three numeric
        /// defaults are all zero.
        /// </summary>
        private const MicroPDF417SymbolCompactionMode DEFAULT_COMPACTION_MODE = MicroPDF417SymbolCompactionMode.Auto;
        private const MicroPDF417SymbolVersion DEFAULT_VERSION = MicroPDF417SymbolVersion.ColumnPriorAuto;
        private const int MICROPDF417_SEGMENT_INDEX = 0;
        private const int MICROPDF417_SEGMENT_COUNT = 0;
        private const int MICROPDF417_FILE_ID = 0;

        private MicroPDF417SymbolCompactionMode _compactionMode = DEFAULT_COMPACTION_MODE;
        private MicroPDF417SymbolVersion _version = DEFAULT_VERSION;
        private int _segmentIndex = MICROPDF417_SEGMENT_INDEX;
        private int _segmentCount = MICROPDF417_SEGMENT_COUNT;
        private int _fileID = MICROPDF417_FILE_ID;
        private Encoding _enc = BarCodeOptionsBase.Utf8Encoding;

        public MicroPDF417Options()
        {
        }

        /// <summary>
        /// Reads the ToString format. Fields are written directly, so the setters' range checks and
        /// notifications do not apply to parsed values. A malformed value makes the parse call or
        /// Encoding.GetEncoding throw.
        /// </summary>
        public MicroPDF417Options(string str) : this()
        {
            _enc = BarCodeOptionsBase.Utf8Encoding;

            if (String.IsNullOrEmpty(str))
                return;
            foreach (string f in str.Split(new[] { ',' }))
            {
                int i = -1;
                // Unlike the DataMatrix parser, this is an else-if chain, so each piece sets at
                // most one field: the first key found in it. Keys are tested in the order listed.
                if ((i = f.IndexOf(CompactionModeKey, StringComparison.Ordinal)) >= 0) //CompactionMode
                    _compactionMode = (MicroPDF417SymbolCompactionMode)Enum.Parse(typeof(MicroPDF417SymbolCompactionMode), f.Substring(i + CompactionModeKey.Length + 1));
                else if ((i = f.IndexOf(VersionKey, StringComparison.Ordinal)) >= 0) //Version
                    _version = (MicroPDF417SymbolVersion)Enum.Parse(typeof(MicroPDF417SymbolVersion), f.Substring(i + VersionKey.Length + 1));
                else if ((i = f.IndexOf(SegmentIndexKey, StringComparison.Ordinal)) >= 0) //SegmentIndex
                    _segmentIndex = Int32.Parse(f.Substring(i + SegmentIndexKey.Length + 1));
                else if ((i = f.IndexOf(SegmentCountKey, StringComparison.Ordinal)) >= 0) //SegmentCount
                    _segmentCount = Int32.Parse(f.Substring(i + SegmentCountKey.Length + 1));
                else if ((i = f.IndexOf(FileIDKey, StringComparison.Ordinal)) >= 0) //FileID
                    _fileID = Int32.Parse(f.Substring(i + FileIDKey.Length + 1));
                else if ((i = f.IndexOf(EncodingCodePageKey, StringComparison.Ordinal)) >= 0) //Encoding(CodePage)
                    _enc = Encoding.GetEncoding(Int32.Parse(f.Substring(i + EncodingCodePageKey.Length + 1)));
            }
        }

        protected bool ShouldSerializeEncoding()
        {
            return !BarCodeOptionsBase.IsDefaultEncoding(_enc);
        }

        protected void ResetEncoding()
        {
            _enc = BarCodeOptionsBase.Utf8Encoding;
        }

        /// <summary>
        /// Returns true if any field, or the encoding, differs from its default.
        /// </summary>
        public bool ShouldSerialize()
        {
            return _segmentCount != MICROPDF417_SEGMENT_COUNT ||
                _segmentIndex != MICROPDF417_SEGMENT_INDEX ||
                _fileID != MICROPDF417_FILE_ID ||
                _compactionMode != DEFAULT_COMPACTION_MODE ||
                _version != DEFAULT_VERSION ||
                ShouldSerializeEncoding();
        }

        /// <summary>
        /// Restores the defaults directly, without raising a change notification.
        /// </summary>
        public void Reset()
        {
            _segmentCount = MICROPDF417_SEGMENT_COUNT;
            _segmentIndex = MICROPDF417_SEGMENT_INDEX;
            _fileID = MICROPDF417_FILE_ID;
            _compactionMode = DEFAULT_COMPACTION_MODE;
            _version = DEFAULT_VERSION;
            _enc = BarCodeOptionsBase.Utf8Encoding;
        }

        /// Encoding of the text.
        internal Encoding TextEncoding
        {
            get { return _enc; }
            set
            {
                // BarCodeOptionsBase.TrySetEncoding reports whether the stored encoding was
                // replaced. A notification follows only in that case.
                if (BarCodeOptionsBase.TrySetEncoding(ref _enc, value))
                    NotifyChangeValue();
            }
        }

        /// Selects the compaction mode.
        /// The mode is one of the following: 
        /// 0:Auto
        /// 1:TextOnly
        /// 2:NumericOnly
        [DefaultValue(MicroPDF417SymbolCompactionMode.Auto)]
        public MicroPDF417SymbolCompactionMode CompactionMode
        {
            get { return _compactionMode; }
            set
            {
                if (_compactionMode != value)
                {
                    _compactionMode = value;
                    NotifyChangeValue();
                }
            }
        }

        /// Specifies the symbol version to use.
        [DefaultValue(MicroPDF417SymbolVersion.ColumnPriorAuto)]
        public MicroPDF417SymbolVersion Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    NotifyChangeValue();
                }
            }
        }

        /// Specifies the index of the current segment.
        [DefaultValue(MICROPDF417_SEGMENT_INDEX)]
        public int SegmentIndex
        {
            get { return _segmentIndex; }
            set
            {
                if (_segmentIndex != value)
                {
                    // Checked only when the value changes. The valid range is 0 through 99998, and
                    // a rejected value leaves the old index in place.
                    if (value < 0 || value > 99998)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417SegmentIndex);
                    _segmentIndex = value;
                    NotifyChangeValue();
                }
            }
        }

        /// Specifies the number of segments in the container.
        [DefaultValue(MICROPDF417_SEGMENT_COUNT)]
        public int SegmentCount
        {
            get { return _segmentCount; }
            set
            {
                if (_segmentCount != value)
                {
                    // The valid range is 0 through 99999, one more than the highest segment index.
                    if (value < 0 || value > 99999)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417SegmentCount);
                    _segmentCount = value;
                    NotifyChangeValue();
                }
            }
        }

        /// unique identifier of the container.
        [DefaultValue(MICROPDF417_FILE_ID)]
        public int FileID
        {
            get { return _fileID; }
            set
            {
                if (_fileID != value)
                {
                    // The valid range is 0 through 899.
                    if (value < 0 || value > 899)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417FileID);
                    _fileID = value;
                    NotifyChangeValue();
                }
            }
        }

        /// <summary>
        /// Builds ", Key=value" pairs for non-default fields and strips the first ", ". For
        /// example, SegmentIndex 1 and SegmentCount 3 give "SegmentIndex=1, SegmentCount=3".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if (CompactionMode != DEFAULT_COMPACTION_MODE)
                sb.Append(", " + CompactionModeKey + "=" + CompactionMode);
            if (Version != DEFAULT_VERSION)
                sb.Append(", " + VersionKey + "=" + Version);
            if (SegmentIndex != MICROPDF417_SEGMENT_INDEX)
                sb.Append(", " + SegmentIndexKey + "=" + SegmentIndex);
            if (SegmentCount != MICROPDF417_SEGMENT_COUNT)
                sb.Append(", " + SegmentCountKey + "=" + SegmentCount);
            if (FileID != MICROPDF417_FILE_ID)
                sb.Append(", " + FileIDKey + "=" + FileID);
            // Compared by code page, so any UTF-8 encoding counts as the default and is omitted.
            if (TextEncoding.CodePage != BarCodeOptionsBase.Utf8Encoding.CodePage)
                sb.Append(", " + EncodingCodePageKey + "=" + TextEncoding.CodePage);
            if (sb.Length > 2)
                return sb.ToString().Substring(2);
            return "";
        }

        public override object Clone()
        {
            var options = new MicroPDF417Options();
            options.AssignFrom(this);
            return options;
        }

        /// <summary>
        /// A source of another type, or null, is ignored. Otherwise all six fields are copied
        /// unchecked, followed by one notification.
        /// </summary>
        public override void AssignFrom(BarCodeOptionsBase src)
        {
            var opt = src as MicroPDF417Options;
            if (opt == null)
                return;
            _compactionMode = opt._compactionMode;
            _enc = opt._enc;
            _fileID = opt._fileID;
            _segmentCount = opt._segmentCount;
            _segmentIndex = opt._segmentIndex;
            _version = opt._version;
            NotifyChangeValue();
        }

        /// <summary>
        /// A null engine is ignored. Every setting is forwarded on each call.
        /// </summary>
        internal override void ApplyToEngine(BarEngine a)
        {
            if (a == null)
                return;
            a.MicroPDF417CompactionMode = CompactionMode;
            a.MicroPDF417Encoding = TextEncoding;
            a.MicroPDF417FileID = FileID;
            a.MicroPDF417SegmentCount = SegmentCount;
            a.MicroPDF417SegmentIndex = SegmentIndex;
            a.MicroPDF417Version = Version;
        }
    }
}
