using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// Represents the options for MicroPDF417 Barcode in string representation.
	/// </summary>
	/// <remarks>
	/// The options are given as comma-delimited key-value pairs.
	/// <list type="table">
	///		<listheader>
	///			<term>Key</term>
	///			<description>Value</description>
	///		</listheader>
	///		<item>
	///			<term><c>SegmentIndex</c></term>
	///			<description>
	///			The segment index, from 0 to 99998.
	///			Default is 0.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>SegmentCount</c></term>
	///			<description>
	///			The segment count, from 0 to 99999.
	///			Default is 0.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>FileID</c></term>
	///			<description>
	///			The file id, from 0 to 899.
	///			Default is 0.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>EncodingCodePage</c></term>
	///			<description>
	///			Encoding of barcode.
	///			Int32 value.
	///			Default is 65001 (UTF8).
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>CompactionMode</c></term>
	///			<description>
	///			<see cref="MicroPDF417SymbolCompactionMode"/> enumeration value.
	///			Default is Auto.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>Version</c></term>
	///			<description>
	///			<see cref="MicroPDF417SymbolVersion"/> enumeration value.
	///			Default is ColumnPriorAuto.
	///			</description>
	///		</item>
	/// </list>
	/// </remarks>
	public class MicroPDF417Options : BarCodeOptionsBase
	{
		private const string Option_CompactionMode = "CompactionMode";
		private const string Option_SymbolVersion = "Version";
		private const string Option_SegmentIndex = "SegmentIndex";
		private const string Option_SegmentCount = "SegmentCount";
		private const string Option_FileID = "FileID";
		private const string Option_Encoding = "EncodingCodePage";

		private MicroPDF417SymbolCompactionMode _compactionMode;
		private MicroPDF417SymbolVersion _symbolVersion;
		private int _segmentIndex;
		private int _segmentCount;
		private int _fileID;
		private Encoding _encoding;
		internal const char FNC1 = '\u2000';

		/// <summary>
		/// Initializes an instance of MicroPDF417 Barcode options with default settings.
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
		/// Initializes an instance of MicroPDF417 Barcode options with a <see cref="System.String"/>.
		/// </summary>
		/// <param name="str"><c>String</c> representation of the options.</param>
		public MicroPDF417Options(string str) : this()
		{
			if (string.IsNullOrEmpty(str))
				return;

			string[] strs = str.Split(',');
			int index;
			foreach (string s in strs)
			{
				// Unlike DataMatrix, the checks form an else-if chain, so each segment sets at
				// most one option, the first key in this order that occurs anywhere in it.
				if ((index = s.IndexOf(Option_CompactionMode, StringComparison.OrdinalIgnoreCase)) >= 0)
					_compactionMode = (MicroPDF417SymbolCompactionMode)Enum.Parse(typeof(MicroPDF417SymbolCompactionMode), s.Substring(index + Option_CompactionMode.Length + 1), true);
				else if ((index = s.IndexOf(Option_SymbolVersion, StringComparison.OrdinalIgnoreCase)) >= 0)
					_symbolVersion = (MicroPDF417SymbolVersion)Enum.Parse(typeof(MicroPDF417SymbolVersion), s.Substring(index + Option_SymbolVersion.Length + 1), true);
				else if ((index = s.IndexOf(Option_SegmentIndex, StringComparison.OrdinalIgnoreCase)) >= 0)
					_segmentIndex = int.Parse(s.Substring(index + Option_SegmentIndex.Length + 1));
				else if ((index = s.IndexOf(Option_SegmentCount, StringComparison.OrdinalIgnoreCase)) >= 0)
					_segmentCount = int.Parse(s.Substring(index + Option_SegmentCount.Length + 1));
				else if ((index = s.IndexOf(Option_FileID, StringComparison.OrdinalIgnoreCase)) >= 0)
					_fileID = int.Parse(s.Substring(index + Option_FileID.Length + 1));
				else if ((index = s.IndexOf(Option_Encoding, StringComparison.OrdinalIgnoreCase)) >= 0)
					_encoding = Encoding.GetEncoding(int.Parse(s.Substring(index + Option_Encoding.Length + 1)));
			}
		}

		/// <summary>
		/// Gets or sets encoding of barcode.
		/// <para>Default is 65001 (UTF8).</para>
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(65001)]
		public int EncodingCodePage
		{
			get { return _encoding.CodePage; }
			set
			{
				// Comparison is by code page number, so assigning the current one raises no change
				// notification.
				if (_encoding.CodePage != value)
				{
					_encoding = Encoding.GetEncoding(value);
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// <para style="word-wrap: break-word; width: 300px">Gets or sets encoding of barcode.</para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal Encoding Encoding
		{
			get { return _encoding; }
			set
			{
				if (_encoding != value)
				{
					// Null stands for the default encoding; the field is replaced only when the
					// code page actually differs.
					if (_encoding.CodePage != (value ?? DEFAULT_ENCODING).CodePage)
					{
						_encoding = value ?? DEFAULT_ENCODING;
						NotifyChangeValue();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the <see cref="MicroPDF417SymbolCompactionMode"/>,
		/// and its default value is <see cref="MicroPDF417SymbolCompactionMode.Auto"/>.
		/// </summary>
		[NotifyParentProperty(true)]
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

		/// <summary>
		/// Gets or sets a value specifying the <see cref="MicroPDF417SymbolVersion"/>,
		/// and its default value is <see cref="MicroPDF417SymbolVersion.ColumnPriorAuto"/>.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(MicroPDF417SymbolVersion.ColumnPriorAuto)]
		public MicroPDF417SymbolVersion Version
		{
			get { return _symbolVersion; }
			set
			{
				if (_symbolVersion != value)
				{
					_symbolVersion = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets the segment index, from 0 to 99998, and its default value is 0.
		/// </summary>
		/// <exception cref="BarCodeException"><c>MicroPDF417SegmentIndex</c></exception>
		[NotifyParentProperty(true)]
		[DefaultValue(0)]
		public int SegmentIndex
		{
			get { return _segmentIndex; }
			set
			{
				if (_segmentIndex != value)
				{
					// Index goes to 99998 while count goes to 99999.
					if (value < 0 || value > 99998)
						throw new BarCodeException(BarCodeException.ErrorCodes.MicroPDF417SegmentIndex);
					_segmentIndex = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets the segment count, from 0 to 99999, and its default value is 0.
		/// </summary>
		/// <exception cref="BarCodeException"><c>MicroPDF417SegmentCount</c></exception>
		[NotifyParentProperty(true)]
		[DefaultValue(0)]
		public int SegmentCount
		{
			get { return _segmentCount; }
			set
			{
				if (_segmentCount != value)
				{
					if (value < 0 || value > 99999)
						throw new BarCodeException(BarCodeException.ErrorCodes.MicroPDF417SegmentCount);
					_segmentCount = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets the file id, from 0 to 899, and its default value is 0.
		/// </summary>
		/// <exception cref="BarCodeException"><c>MicroPDF417FileID</c></exception>
		[NotifyParentProperty(true)]
		[DefaultValue(0)]
		public int FileID
		{
			get { return _fileID; }
			set
			{
				if (_fileID != value)
				{
					if (value < 0 || value > 899)
						throw new BarCodeException(BarCodeException.ErrorCodes.MicroPDF417FileID);
					_fileID = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Returns comparable string representation of the options.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// default?
			if (_compactionMode == MicroPDF417SymbolCompactionMode.Auto &&
				_symbolVersion == MicroPDF417SymbolVersion.ColumnPriorAuto &&
				_segmentIndex == 0 &&
				_segmentCount == 0 &&
				_fileID == 0 &&
				_encoding.CodePage == DEFAULT_ENCODING.CodePage)
				return string.Empty;

			// Only non-default values are written, each with a leading ", ", so equal options give
			// the same text.
			StringBuilder sb = new StringBuilder();
			if (_compactionMode != MicroPDF417SymbolCompactionMode.Auto)
				sb.AppendFormat(", {0}={1}", Option_CompactionMode, _compactionMode);
			if (_symbolVersion != MicroPDF417SymbolVersion.ColumnPriorAuto)
				sb.AppendFormat(", {0}={1}", Option_SymbolVersion, _symbolVersion);
			if (_segmentIndex != 0)
				sb.AppendFormat(", {0}={1}", Option_SegmentIndex, _segmentIndex);
			if (_segmentCount != 0)
				sb.AppendFormat(", {0}={1}", Option_SegmentCount, _segmentCount);
			if (_fileID != 0)
				sb.AppendFormat(", {0}={1}", Option_FileID, _fileID);
			if (_encoding.CodePage != DEFAULT_ENCODING.CodePage)
				sb.AppendFormat(", {0}={1}", Option_Encoding, _encoding.CodePage);

			// Strips the leading ", " of the first pair; the all-default case has already returned
			// an empty string.
			return sb.Remove(0, 2).ToString();
		}

		/// <summary>
		/// Determines whether two options are equal in value.
		/// </summary>
		/// <param name="obj">The target to compare.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality compares text forms, so an all-default instance equals any object whose
			// ToString is empty.
			return obj != null && obj.ToString() == this.ToString();
		}

		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Assigning through the setters reapplies the range checks, so values that bypassed
			// them in the string constructor make Clone throw.
			return new MicroPDF417Options() {
				CompactionMode = this.CompactionMode,
				EncodingCodePage = this.EncodingCodePage,
				FileID = this.FileID,
				SegmentCount = this.SegmentCount,
				SegmentIndex = this.SegmentIndex,
				Version = this.Version
			};
		}
	}
}
