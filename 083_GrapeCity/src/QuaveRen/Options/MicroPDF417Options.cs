using System;
using System.Text;
using System.ComponentModel;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Options
{
	/// <summary>
	/// Contains options specific to the <see cref="MicroPDF417"/> barcode type.
	/// To specify options this object should be assigned to the <see cref="BarCodeBase.BarCodeOptions"/> property.
	/// </summary>
	[TypeConverter(typeof(MicroPDF417OptionsConverter))]
	public class MicroPDF417Options : BarCodeOptionsBase
	{
		#region private fields

		private const string Option_CompactionMode = "CompactionMode";
		private const string Option_SymbolVersion = "Version";
		private const string Option_SegmentIndex = "SegmentIndex";
		private const string Option_SegmentCount = "SegmentCount";
		private const string Option_FileID = "FileID";
		private const string Option_Encoding = "EncodingCodePage";

		internal const char FNC1 = (char)0x2000;

		private MicroPDF417SymbolCompactionMode _compactionMode;
		private MicroPDF417SymbolVersion _symbolVersion;

		private int _segmentIndex;
		private int _segmentCount;
		private int _fileID;

		private Encoding _encoding;

		/// <summary>
		/// Creates a new instance of <see cref="MicroPDF417Options"/> class and initializes it with default values.
		/// </summary>
		public MicroPDF417Options()
		{
			_segmentCount = 0;
			_segmentIndex = 0;
			_fileID = 0;
			_compactionMode = MicroPDF417SymbolCompactionMode.Auto;
			_symbolVersion = MicroPDF417SymbolVersion.ColumnPriorAuto;
			_encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// Creates a new instance of <see cref="MicroPDF417Options"/> class and initializes it with options
		/// specified in the string.
		/// </summary>
		/// <param name="str">A string that represents opions specific to the <see cref="MicroPDF417"/> barcode.</param>
		public MicroPDF417Options(string str)
			: this()
		{
			if (!string.IsNullOrEmpty(str))
			{
				foreach (string a in str.Split(','))
				{
					int i = -1;
					if ((i = a.IndexOf(Option_CompactionMode, StringComparison.InvariantCulture))>=0)
						_compactionMode = (MicroPDF417SymbolCompactionMode)Enum.Parse(typeof(MicroPDF417SymbolCompactionMode), a.Substring(i + Option_CompactionMode.Length + 1));
					else if ((i = a.IndexOf(Option_SymbolVersion, StringComparison.InvariantCulture))>=0)
						_symbolVersion = (MicroPDF417SymbolVersion)Enum.Parse(typeof(MicroPDF417SymbolVersion), a.Substring(i + Option_SymbolVersion.Length + 1));
					else if ((i = a.IndexOf(Option_SegmentIndex, StringComparison.InvariantCulture))>=0)
						_segmentIndex = int.Parse(a.Substring(i + Option_SegmentIndex.Length + 1));
					else if ((i = a.IndexOf(Option_SegmentCount, StringComparison.InvariantCulture))>=0)
						_segmentCount = int.Parse(a.Substring(i + Option_SegmentCount.Length + 1));
					else if ((i = a.IndexOf(Option_FileID, StringComparison.InvariantCulture))>=0)
						_fileID = int.Parse(a.Substring(i + Option_FileID.Length + 1));
					else if ((i = a.IndexOf(Option_Encoding, StringComparison.InvariantCulture))>=0)
						_encoding = Encoding.GetEncoding(int.Parse(a.Substring(i + Option_Encoding.Length + 1)));
				}
			}
		}
		#endregion

		#region public properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
#if !NETSTANDARD2_0
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
#endif
		internal Encoding Encoding
		{
			get { return _encoding; }
			set
			{
				if (value == null && _encoding.CodePage == DEFAULT_ENCODING.CodePage || value != null && _encoding.CodePage == value.CodePage) return;
				_encoding = value ?? DEFAULT_ENCODING;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the mode used to compact the encoded data.
		/// </summary>
		[ResDescription("Desc_MicroPDF417_CompactionMode")]
		[NotifyParentProperty(true)]
		[DefaultValue(MicroPDF417SymbolCompactionMode.Auto)]
		public MicroPDF417SymbolCompactionMode CompactionMode
		{
			get { return _compactionMode; }
			set
			{
				if (_compactionMode == value) return;
				_compactionMode = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the dimensions of MicroPDF417 symbol.
		/// </summary>
		[ResDescription("Desc_MicroPDF417_SymbolVersion")]
		[NotifyParentProperty(true)]
		[DefaultValue(MicroPDF417SymbolVersion.ColumnPriorAuto)]
		public MicroPDF417SymbolVersion Version
		{
			get { return _symbolVersion; }
			set
			{
				if (_symbolVersion == value) return;
				_symbolVersion = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the segment index value used for representations of 16-bit binary data.
		/// </summary>
		[ResDescription("Desc_MicroPDF417_SegmentIndex")]
		[NotifyParentProperty(true)]
		[DefaultValue(0)]
		public int SegmentIndex
		{
			get { return _segmentIndex; }
			set
			{
				if (_segmentIndex == value) return;
				if (value < 0 || value > 99998) throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417SegmentIndex);
				_segmentIndex = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the total number of segments into which a 16-bit binary file has been broken down.
		/// </summary>
		[ResDescription("Desc_MicroPDF417_SegmentCount")]
		[NotifyParentProperty(true)]
		[DefaultValue(0)]
		public int SegmentCount
		{
			get { return _segmentCount; }
			set
			{
				if (_segmentCount == value) return;
				if (value < 0 || value > 99999) throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417SegmentCount);
				_segmentCount = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the identifier associated with a 16-bit binary file and all of its segments.
		/// </summary>
		[ResDescription("Desc_MicroPDF417_FileID")]
		[NotifyParentProperty(true)]
		[DefaultValue(0)]
		public int FileID
		{
			get { return _fileID; }
			set
			{
				if (_fileID == value) return;
				if (value < 0 || value > 899) throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417FileID);
				_fileID = value;
				NotifyChangeValue();
			}
		}
		#endregion

		#region public overrides

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current options,
		/// that properly formated can be passed to the constructor.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current options.</returns>
		public override string ToString()
		{
			StringBuilder bld = new StringBuilder();
			if (CompactionMode != MicroPDF417SymbolCompactionMode.Auto) bld.Append(string.Format(", {0}={1}", Option_CompactionMode, CompactionMode));
			if (Version != MicroPDF417SymbolVersion.ColumnPriorAuto) bld.Append(string.Format(", {0}={1}", Option_SymbolVersion, Version));
			if (SegmentIndex != 0) bld.Append(string.Format(", {0}={1}", Option_SegmentIndex, SegmentIndex));
			if (SegmentCount != 0) bld.Append(string.Format(", {0}={1}", Option_SegmentCount, SegmentCount));
			if (FileID != 0) bld.Append(string.Format(", {0}={1}", Option_FileID, FileID));
			bld.Append(string.Format(", {0}={1}", Option_Encoding, Encoding.CodePage));
			if (bld.Length > 2) return bld.ToString().Substring(2);
			return string.Empty;
		}

		public override bool Equals(object obj)
		{
			return obj.ToString() == this.ToString();
		}
		#endregion

		#region ICloneable Members

		public override object Clone()
		{
			MicroPDF417Options o = this;
			MicroPDF417Options copy = new MicroPDF417Options();
			copy.CompactionMode = o.CompactionMode;
			copy.Encoding = o.Encoding;
			copy.FileID = o.FileID;
			copy.SegmentCount = o.SegmentCount;
			copy.SegmentIndex = o.SegmentIndex;
			copy.Version = o.Version;
			return copy;
		}

		#endregion
	}
}
