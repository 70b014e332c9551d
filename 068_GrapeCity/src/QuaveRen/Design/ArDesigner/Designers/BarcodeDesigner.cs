/*
 * Designer for the barcode report control that, in the property grid, replaces the control's
 * nested symbology option objects with editable snapshot objects declared here.
 * PreFilterProperties removes the component's own entries and adds same-named properties bound to
 * this designer, hidden from designer serialization. Each designer property getter builds a fresh
 * Design* object from the Barcode's current values. Its setter copies every field back, so edits
 * reach the control only when a whole object is assigned. The Design* classes check ranges in
 * their setters, and several round-trip through a comma-separated text form that leaves out
 * default values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	internal sealed class BarcodeDesigner : ReportControlDesigner
	{
		/// <summary>
		/// Typed view of the designed component; the cast throws InvalidCastException if the
		/// designer is attached to a component that is not a Barcode.
		/// </summary>
		Barcode Barcode
		{
			get { return (Barcode)Component; }
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Runs after base initialization and assigns the shared default code page to all three
			// code-page-carrying symbologies, replacing whatever they held at that moment; the
			// 65001 defaults inside the Design* classes are separate values.
			Barcode.DataMatrix.EncodingCodePage = BarcodeConstants.BarCodeEncodingDefault;
			Barcode.MicroQRCode.EncodingCodePage = BarcodeConstants.BarCodeEncodingDefault;
			Barcode.QRCode.EncodingCodePage = BarcodeConstants.BarCodeEncodingDefault;
		}

		/// <summary>
		/// Entries removed from the component's property set so that the same-named designer
		/// properties added in PreFilterProperties take their place; IDictionary.Add rejects a
		/// duplicate key, so each name here must stay paired with its Add call.
		/// </summary>
		private static readonly string[] RemovePropertyNames = { "DataMatrix", "MicroQRCode", "QRCode", "Code49", "GS1Composite", "Code128", "MaxiCode", "MicroPDF417", "PDF417", "RssExpandedStacked" };
		/// <summary>
		/// Properties whose existing descriptor only gets its converter swapped for
		/// FloatTypeConverter, rather than being replaced.
		/// </summary>
		private static readonly string[] FloatPropertyNames = { "BarHeight" };
		/// <summary>
		/// QuietZone and SupplementOptions are only added, never removed first, unlike the
		/// symbology names below.
		/// </summary>
		private const string QuietZonePropertyName = "QuietZone";
		private const string SupplementOptionsPropertyName = "SupplementOptions";
		private const string DataMatrixPropertyName = "DataMatrix";
		private const string MicroQRCodePropertyName = "MicroQRCode";
		private const string QRCodePropertyName = "QRCode";
		private const string Code49PropertyName = "Code49";
		private const string GS1CompositePropertyName = "GS1Composite";
		private const string Code128PropertyName = "Code128";
		private const string MaxiCodePropertyName = "MaxiCode";
		private const string MicroPDF417PropertyName = "MicroPDF417";
		private const string PDF417PropertyName = "PDF417";
		private const string RssExpandedStackedProperyName = "RssExpandedStacked";

		protected override void PreFilterProperties(IDictionary properties)
		{
			// Base filtering runs first, so the removals and additions below act on the set the
			// base designer produced.
			base.PreFilterProperties(properties);
			foreach (string propName in RemovePropertyNames)
				properties.Remove(propName);
			foreach (string propName in FloatPropertyNames)
				ControlDesignersImpl.UpdatePropertyTypeConverter(properties, propName, typeof(FloatTypeConverter));

			// CreateProperty binds to GetType(), the designer type, so the grid reads and writes
			// through this designer's getter and setter and not the Barcode's. Hidden keeps the
			// designer serializer from writing these values, because every setter stores the data
			// on the component itself.
			properties.Add(SupplementOptionsPropertyName, TypeDescriptor.CreateProperty(GetType(),
				SupplementOptionsPropertyName, typeof(DesignSupplementOptions),
				new CategoryAttribute("Appearance"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_Barcode_SupplementOptions"),
				new TypeConverterAttribute(typeof(BarCodeSupplementOptionsConverter))));

			properties.Add(QuietZonePropertyName, TypeDescriptor.CreateProperty(GetType(),
				QuietZonePropertyName, typeof(DesignQuietZone),
				new CategoryAttribute("Appearance"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_Barcode_QuietZone"),
				new TypeConverterAttribute(typeof(BarCodeQuietZoneTypeConverter))));

			// Symbology option groups go into the "Misc" category, while the quiet zone and
			// supplement entries above sit under "Appearance".
			properties.Add(DataMatrixPropertyName, TypeDescriptor.CreateProperty(GetType(),
				DataMatrixPropertyName, typeof(DesignDataMatrix),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_DataMatrix"),
				new TypeConverterAttribute(typeof(DataMatrixConverter))));

			properties.Add(MicroQRCodePropertyName, TypeDescriptor.CreateProperty(GetType(),
				MicroQRCodePropertyName, typeof(DesignMicroQRCode),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_MicroQRCode"),
				new TypeConverterAttribute(typeof(MicroQRCodeConverter))));

			properties.Add(QRCodePropertyName, TypeDescriptor.CreateProperty(GetType(),
				QRCodePropertyName, typeof(DesignQRCode),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_QRCode"),
				new TypeConverterAttribute(typeof(QRCodeConverter))));

			properties.Add(Code49PropertyName, TypeDescriptor.CreateProperty(GetType(),
				Code49PropertyName, typeof(DesignCode49),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_Code49"),
				new TypeConverterAttribute(typeof(Code49Converter))));

			properties.Add(GS1CompositePropertyName, TypeDescriptor.CreateProperty(GetType(),
				GS1CompositePropertyName, typeof(DesignGS1Composite),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_GS1Composite"),
				new TypeConverterAttribute(typeof(GS1CompositeOptionsConverter))));

			properties.Add(Code128PropertyName, TypeDescriptor.CreateProperty(GetType(),
				Code128PropertyName, typeof(DesignCode128),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_Code128"),
				new TypeConverterAttribute(typeof(Code128Converter))));

			properties.Add(MaxiCodePropertyName, TypeDescriptor.CreateProperty(GetType(),
				MaxiCodePropertyName, typeof(DesignMaxiCode),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_MaxiCode"),
				new TypeConverterAttribute(typeof(MaxiCodeConverter))));

			properties.Add(MicroPDF417PropertyName, TypeDescriptor.CreateProperty(GetType(),
				MicroPDF417PropertyName, typeof(DesignMicroPDF417),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_MicroPDF417"),
				new TypeConverterAttribute(typeof(MicroPDF417OptionsConverter))));

			properties.Add(PDF417PropertyName, TypeDescriptor.CreateProperty(GetType(),
				PDF417PropertyName, typeof(DesignPDF417),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_PDF417"),
				new TypeConverterAttribute(typeof(PDF417Converter))));

			properties.Add(RssExpandedStackedProperyName, TypeDescriptor.CreateProperty(GetType(),
				RssExpandedStackedProperyName, typeof(DesignRssExpandedStacked),
				new CategoryAttribute("Misc"),
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionRes("Desc_RssExpandedStacked"),
				new TypeConverterAttribute(typeof(RssExpandedStackedConverter))));
		}

		/// <summary>
		/// The getter returns a new snapshot each time, so changing RowCount on a returned object
		/// changes nothing on the Barcode until that object is assigned back through the setter.
		/// </summary>
		public DesignRssExpandedStacked RssExpandedStacked
		{
			get { return new DesignRssExpandedStacked(Barcode.RssExpandedStacked.RowCount); }
			set { Barcode.RssExpandedStacked.RowCount = value.RowCount; }
		}

		/// <summary>
		/// Text form is "RowCount=N", and it is empty when N is the default of 2.
		/// NotifyParentProperty on RowCount marks the parent entry as affected when the row count
		/// changes.
		/// </summary>
		public class DesignRssExpandedStacked : ICloneable
		{
			int m_RowCount;

			public object Clone()
			{
				// Goes through the default constructor and then the RowCount setter, so the copy
				// is range-checked like any other assignment.
				return new DesignRssExpandedStacked { RowCount = RowCount };
			}

			public DesignRssExpandedStacked()
			{
				RowCount = 2;
			}

			public DesignRssExpandedStacked(String str)
				: this()
			{
				// Null or empty text keeps the default of 2 set by the chained constructor.
				if (string.IsNullOrEmpty(str))
					return;

				string[] properties = str.Split(',');

				foreach (string property in properties)
				{
					// The "rowcount=" prefix is matched case-insensitively and needs at least one
					// character after it. For example, "RowCount=4" gives 4, while a bare
					// "rowcount=" is skipped. Non-numeric text makes int.Parse throw, and a later
					// matching entry overwrites an earlier one.
					if (property.Length > 9 && property.Substring(0, 9).ToLower() == "rowcount=")
						RowCount = int.Parse(property.Substring(9));
				}
			}

			public override string ToString()
			{
				string strOut = "";
				// The default 2 is omitted, so a default object prints as empty text, and the
				// string constructor turns empty text back into 2.
				if (RowCount != 2)
					strOut = "RowCount=" + RowCount.ToString();
				return strOut;
			}

			/// <summary>
			/// Does not chain to the default constructor; it takes the row count from the Barcode
			/// directly, through the validating setter.
			/// </summary>
			public DesignRssExpandedStacked(int rowCount)
			{
				RowCount = rowCount;
			}

			[DefaultValue(2)]
			[DescriptionRes("Desc_RssExpandedStackedOptions_RowCount")]
			[NotifyParentProperty(true)]
			public int RowCount
			{
				get { return m_RowCount; }
				set
				{
					// An equal value returns before the range check.
					if (m_RowCount == value)
						return;
					// Accepts 1 through 11 inclusive. Anything else throws with a resource message
					// and leaves the stored value unchanged.
					if (value < 1 || value > 11)
						throw new Exception(CommonResources.RssExpandedStackedOutOfRange);
					m_RowCount = value;
				}
			}
		}


		public DesignPDF417 PDF417
		{
			// Snapshot of the Barcode's four PDF417 settings. The setter copies all four back, so
			// a partial edit needs a full object.
			get { return new DesignPDF417(Barcode.PDF417.Column, Barcode.PDF417.Row, Barcode.PDF417.ErrorLevel, Barcode.PDF417.Type); }
			set
			{
				Barcode.PDF417.Column = value.Column;
				Barcode.PDF417.Row = value.Row;
				Barcode.PDF417.Type = value.Type;
				Barcode.PDF417.ErrorLevel = value.ErrorLevel;
			}
		}

		/// <summary>
		/// For Column, Row and ErrorLevel, -1 means "automatic". It is skipped by each setter's
		/// range check and left out of the text form.
		/// </summary>
		public sealed class DesignPDF417 : ICloneable
		{
			int m_Col;
			int m_Row;
			int m_ErrorLevel;

			public object Clone()
			{
				return new DesignPDF417
				{
					Column = Column,
					ErrorLevel = ErrorLevel,
					Row = Row,
					Type = Type
				};
			}

			public DesignPDF417()
			{
				// The chained assignment sets all three fields to -1, which each setter accepts
				// without a range check.
				Row = Column = ErrorLevel = -1;
				Type = PDF417Type.Normal;
			}

			/// <summary>
			/// Builds something like ",Col=5,Row=10,Err=2,Simple" and then drops the leading comma.
			/// For example, a Column of 5 with the rest left at default gives "Col=5", and an
			/// all-default object gives empty text.
			/// </summary>
			public override string ToString()
			{
				string strOut = "";
				if (Column != -1)
					strOut = strOut + ",Col=" + Column.ToString();
				if (Row != -1)
					strOut = strOut + ",Row=" + Row.ToString();
				if (ErrorLevel != -1)
					strOut = strOut + ",Err=" + ErrorLevel.ToString();
				if (Type != PDF417Type.Normal)
					strOut = strOut + ",Simple";

				if (strOut.Length == 0)
					return string.Empty;

				return strOut.Substring(1);
			}

			public DesignPDF417(string str)
				: this()
			{
				// Null or empty text leaves every value at automatic and Type at Normal.
				if (string.IsNullOrEmpty(str))
					return;

				char[] seps = { ',' };
				string[] options = str.Split(seps);

				foreach (string option in options)
				{
					// Entries shorter than five characters are skipped, so "Col=" with no digits
					// is ignored, while "Simple" (six characters) still reaches the checks below.
					if (option.Length < 5)
						continue;

					// The key is the first three characters, lowercased, and the number is read
					// from index 4, assuming '=' at index 3. For example, "Row=12" gives 12. A bad
					// number makes int.Parse throw, and an out-of-range number makes the setter
					// throw.
					string opt = option.Substring(0, 3).ToLower(System.Globalization.CultureInfo.CurrentCulture);
					if (opt == "col")
					{
						int val = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
						Column = val;
					}
					else if (opt == "row")
					{
						int val = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
						Row = val;
					}
					else if (opt == "err")
					{
						int val = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
						ErrorLevel = val;
					}
					else if (option.ToLower(System.Globalization.CultureInfo.CurrentCulture) == "simple")
					{
						Type = PDF417Type.Simple;
					}
				}
			}

			/// <summary>
			/// Does not chain to the default constructor; the values come straight from the Barcode
			/// and go through the validating setters.
			/// </summary>
			public DesignPDF417(int column, int row, int errorLevel, PDF417Type type)
			{
				Column = column;
				Row = row;
				ErrorLevel = errorLevel;
				Type = type;
			}

			[TypeConverter(typeof(NumberConverterAuto))]
			[DefaultValue(-1)]
			[DescriptionRes("Desc_PDF417Options_Column")]
			[NotifyParentProperty(true)]
			public int Column
			{
				get { return m_Col; }
				set
				{
					if (m_Col == value)
						return;
					m_Col = value;
					// -1 is exempt from the check. Any other column count must lie in 1 through
					// 30.
					if (m_Col != -1)
					{
						if (m_Col < 1 || m_Col > 30)
							throw new Exception(CommonResources.PDF417ColOutOfRange);
					}
				}
			}

			[TypeConverter(typeof(NumberConverterAuto))]
			[DefaultValue(-1)]
			[DescriptionRes("Desc_PDF417Options_Row")]
			[NotifyParentProperty(true)]
			public int Row
			{
				get { return m_Row; }
				set
				{
					if (m_Row == value)
						return;
					m_Row = value;
					// -1 is exempt from the check. Any other row count must lie in 3 through 90.
					if (m_Row != -1)
					{
						if (m_Row < 3 || m_Row > 90)
							throw new Exception(CommonResources.PDF417RowOutOfRange);
					}
				}
			}

			[TypeConverter(typeof(NumberConverterAuto))]
			[DefaultValue(-1)]
			[DescriptionRes("Desc_PDF417Options_ErrorLevel")]
			[NotifyParentProperty(true)]
			public int ErrorLevel
			{
				get { return m_ErrorLevel; }
				set
				{
					if (m_ErrorLevel == value)
						return;
					m_ErrorLevel = value;
					// -1 is exempt from the check. Any other error level must lie in 0 through 8.
					if (m_ErrorLevel != -1)
					{
						if (m_ErrorLevel < 0 || m_ErrorLevel > 8)
							throw new Exception(CommonResources.PDF417ErrorLevelOutOfRange);
					}
				}
			}

			[DefaultValue(PDF417Type.Normal)]
			[DescriptionRes("Desc_PDF417Options_Type")]
			[NotifyParentProperty(true)]
			public PDF417Type Type { get; set; }
		}

		public DesignMicroPDF417 MicroPDF417
		{
			// Snapshot of the five MicroPDF417 settings. The setter writes all five back in one
			// assignment.
			get
			{
				return new DesignMicroPDF417(
					Barcode.MicroPDF417.CompactionMode, Barcode.MicroPDF417.FileID, Barcode.MicroPDF417.SegmentCount, Barcode.MicroPDF417.SegmentIndex, Barcode.MicroPDF417.Version);
			}
			set
			{
				Barcode.MicroPDF417.CompactionMode = value.CompactionMode;
				Barcode.MicroPDF417.FileID = value.FileID;
				Barcode.MicroPDF417.SegmentCount = value.SegmentCount;
				Barcode.MicroPDF417.SegmentIndex = value.SegmentIndex;
				Barcode.MicroPDF417.Version = value.Version;
			}
		}

		/// <summary>
		/// Holds compaction mode, version and three validated integers. This class prints a text
		/// form but has no constructor that reads one back.
		/// </summary>
		public sealed class DesignMicroPDF417 : ICloneable
		{
			int _fileID;
			int _segmentIndex;
			int _segmentCount;

			public object Clone()
			{
				return new DesignMicroPDF417
				{
					CompactionMode = CompactionMode,
					FileID = FileID,
					SegmentCount = SegmentCount,
					SegmentIndex = SegmentIndex,
					Version = Version
				};
			}

			/// <summary>
			/// Writes ", Name=Value" pairs in the order CompactionMode, Version, SegmentIndex,
			/// SegmentCount, FileID, skipping default values, and then cuts the first ", ". For
			/// example, SegmentCount 3 and FileID 5 give "SegmentCount=3, FileID=5".
			/// </summary>
			public override string ToString()
			{
				var sb = new StringBuilder();
				if (CompactionMode != BarCodes.MicroPDF417SymbolCompactionMode.Auto)
					sb.Append(string.Format(", {0}={1}", "CompactionMode", CompactionMode));
				if (Version != BarCodes.MicroPDF417SymbolVersion.ColumnPriorAuto)
					sb.Append(string.Format(", {0}={1}", "Version", Version));
				if (SegmentIndex != 0)
					sb.Append(string.Format(", {0}={1}", "SegmentIndex", SegmentIndex));
				if (SegmentCount != 0)
					sb.Append(string.Format(", {0}={1}", "SegmentCount", SegmentCount));
				if (FileID != 0)
					sb.Append(string.Format(", {0}={1}", "FileID", FileID));
				if (sb.Length > 2)
					return sb.ToString().Substring(2);
				return string.Empty;
			}

			public DesignMicroPDF417()
			{
				// The backing fields already hold 0, so these three assignments return early in
				// their setters.
				SegmentCount = 0;
				SegmentIndex = 0;
				FileID = 0;
				CompactionMode = BarCodes.MicroPDF417SymbolCompactionMode.Auto;
				Version = BarCodes.MicroPDF417SymbolVersion.ColumnPriorAuto;
			}

			public DesignMicroPDF417(BarCodes.MicroPDF417SymbolCompactionMode compactionMode, int fileID, int segmentCount, int segmentIndex, BarCodes.MicroPDF417SymbolVersion version)
			{
				CompactionMode = compactionMode;
				FileID = fileID;
				SegmentCount = segmentCount;
				SegmentIndex = segmentIndex;
				Version = version;
			}

			[DefaultValue(BarCodes.MicroPDF417SymbolCompactionMode.Auto)]
			[DescriptionRes("Desc_MicroPDF417_CompactionMode")]
			[NotifyParentProperty(true)]
			public BarCodes.MicroPDF417SymbolCompactionMode CompactionMode { get; set; }

			[DefaultValue(0)]
			[DescriptionRes("Desc_MicroPDF417_FileID")]
			[NotifyParentProperty(true)]
			public int FileID
			{
				get { return _fileID; }
				set
				{
					if (_fileID == value)
						return;
					// FileID must lie in 0 through 899.
					if (value < 0 || value > 899)
						throw new Exception(CommonResources.MicroPDF417FileIDOutOfRange);
					_fileID = value;
				}
			}

			[DefaultValue(0)]
			[DescriptionRes("Desc_MicroPDF417_SegmentCount")]
			[NotifyParentProperty(true)]
			public int SegmentCount
			{
				get { return _segmentCount; }
				set
				{
					if (_segmentCount == value)
						return;
					// SegmentCount must lie in 0 through 99999.
					if (value < 0 || value > 99999)
						throw new Exception(CommonResources.MicroPDF417SegmentCountOutOfRange);
					_segmentCount = value;
				}
			}

			[DefaultValue(0)]
			[DescriptionRes("Desc_MicroPDF417_SegmentIndex")]
			[NotifyParentProperty(true)]
			public int SegmentIndex
			{
				get { return _segmentIndex; }
				set
				{
					if (_segmentIndex == value)
						return;
					// SegmentIndex must lie in 0 through 99998.
					if (value < 0 || value > 99998)
						throw new Exception(CommonResources.MicroPDF417SegmentIndexOutOfRange);
					_segmentIndex = value;
				}
			}

			[DefaultValue(BarCodes.MicroPDF417SymbolVersion.ColumnPriorAuto)]
			[DescriptionRes("Desc_MicroPDF417_SymbolVersion")]
			[NotifyParentProperty(true)]
			public BarCodes.MicroPDF417SymbolVersion Version { get; set; }
		}

		public DesignMaxiCode MaxiCode
		{
			// Only the mode travels between the grid and the Barcode's MaxiCode options.
			get { return new DesignMaxiCode(Barcode.MaxiCode.Mode); }
			set { Barcode.MaxiCode.Mode = value.Mode; }
		}

		public sealed class DesignMaxiCode : ICloneable
		{
			int _segmentIndex;
			int _segmentCount;
			int _fileID;

			public object Clone()
			{
				// Copies Mode only, which is the one value the text form, the designer getter and
				// the designer setter use.
				return new DesignMaxiCode { Mode = Mode };
			}

			public override string ToString()
			{
				// Mode4 is the default and prints as empty text. Any other mode prints as "Mode="
				// followed by its enum name.
				if (Mode != MaxiCodeMode.Mode4)
					return "Mode=" + Mode.ToString();
				return string.Empty;
			}

			public DesignMaxiCode(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				// The "Mode=" prefix is matched ignoring case. The remainder goes to Enum.Parse
				// without ignoreCase, so it must match an enum name exactly, or be a number; other
				// text throws.
				if (str.Length > 5 && str.StartsWith("Mode=", StringComparison.OrdinalIgnoreCase))
					Mode = (MaxiCodeMode)Enum.Parse(typeof(MaxiCodeMode), str.Substring(5));
			}

			public DesignMaxiCode()
			{
				Mode = MaxiCodeMode.Mode4;
			}

			public DesignMaxiCode(MaxiCodeMode mode)
			{
				Mode = mode;
			}

			[DefaultValue(MaxiCodeMode.Mode4)]
			[DescriptionRes("Desc_MaxiCode_Mode")]
			[NotifyParentProperty(true)]
			public MaxiCodeMode Mode { get; set; }
		}

		public DesignCode128 Code128
		{
			// Snapshot of the three Code128 integers. None of them is range-checked on this side.
			get { return new DesignCode128(Barcode.Code128.Dpi, Barcode.Code128.BarAdjust, Barcode.Code128.ModuleSize); }
			set
			{
				Barcode.Code128.Dpi = value.Dpi;
				Barcode.Code128.BarAdjust = value.BarAdjust;
				Barcode.Code128.ModuleSize = value.ModuleSize;
			}
		}

		/// <summary>
		/// Text form is always "Dpi;BarAdjust;ModuleSize" in invariant culture, with all three
		/// present, so defaults print as "0;0;0" and not as empty text.
		/// </summary>
		public sealed class DesignCode128 : ICloneable
		{
			public object Clone()
			{
				return new DesignCode128
				{
					BarAdjust = BarAdjust,
					Dpi = Dpi,
					ModuleSize = ModuleSize
				};
			}

			public DesignCode128()
			{
				Dpi = 0;
				BarAdjust = 0;
				ModuleSize = 0;
			}

			public DesignCode128(string options)
				: this()
			{
				PopulateOptions(options);
			}

			private void PopulateOptions(string options)
			{
				if (string.IsNullOrEmpty(options))
					return;

				// Parses the fields in order, and any exception is swallowed, so fields set before
				// the failure keep their values. For example, "300" sets Dpi to 300, then strs[1]
				// throws IndexOutOfRangeException, which is caught and leaves BarAdjust and
				// ModuleSize at 0. Likewise "300;x;2" sets only Dpi.
				var strs = options.Split(';');
				try
				{
					Dpi = int.Parse(strs[0], System.Globalization.CultureInfo.InvariantCulture);
					BarAdjust = int.Parse(strs[1], System.Globalization.CultureInfo.InvariantCulture);
					ModuleSize = int.Parse(strs[2], System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
				}
			}

			public DesignCode128(int dpi, int barAdjust, int moduleSize)
			{
				Dpi = dpi;
				BarAdjust = barAdjust;
				ModuleSize = moduleSize;
			}

			[DefaultValue(0)]
			[DescriptionRes("Desc_Code128Options_Dpi")]
			public int Dpi { get; set; }

			[DefaultValue(0)]
			[DescriptionRes("Desc_Code128Options_BarAdjust")]
			public int BarAdjust { get; set; }

			[DefaultValue(0)]
			[DescriptionRes("Desc_Code128Options_ModuleSize")]
			public int ModuleSize { get; set; }

			public override string ToString()
			{
				// Invariant culture keeps the digits and separators stable, so the string
				// constructor can read the text back.
				return string.Empty + Dpi.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" + BarAdjust.ToString(System.Globalization.CultureInfo.InvariantCulture) +
				";" + ModuleSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		public DesignGS1Composite GS1Composite
		{
			// Snapshot of the composite type and value. The setter writes both back.
			get { return new DesignGS1Composite(Barcode.GS1Composite.Type, Barcode.GS1Composite.Value); }
			set
			{
				Barcode.GS1Composite.Type = value.Type;
				Barcode.GS1Composite.Value = value.Value;
			}
		}

		public sealed class DesignGS1Composite : ICloneable
		{
			/// <summary>
			/// Starts as empty text rather than null, so a new instance matches its DefaultValue of
			/// "".
			/// </summary>
			string _value = string.Empty;

			public object Clone()
			{
				return new DesignGS1Composite { Type = Type, Value = Value };
			}

			/// <summary>
			/// Writes ", Type=..." only when Type is not None and ", Value=..." only when the value
			/// is non-empty, then cuts the first ", ". For example, a value "ABC" with type None
			/// gives "Value=ABC".
			/// </summary>
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				if (Type != GS1CompositeType.None)
					sb.Append(string.Format(", {0}={1}", "Type", Type));
				if (!string.IsNullOrEmpty(Value))
					sb.Append(string.Format(", {0}={1}", "Value", Value));
				if (sb.Length > 2)
					return sb.ToString().Substring(2);
				return string.Empty;
			}

			public DesignGS1Composite()
			{
			}

			public DesignGS1Composite(GS1CompositeType type, string value)
				: this()
			{
				Type = type;
				// A null value from the Barcode is stored as empty text, so ToString and the grid
				// see "" and not null.
				Value = value ?? string.Empty;
			}

			[DefaultValue(GS1CompositeType.None)]
			[DescriptionRes("Desc_GS1Composite_Type")]
			[NotifyParentProperty(true)]
			public GS1CompositeType Type { get; set; }

			[DefaultValue("")]
			[DescriptionRes("Desc_GS1Composite_Value")]
			[NotifyParentProperty(true)]
			public string Value
			{
				get
				{
					return _value;
				}

				set
				{
					// The setter stores null unchanged when it is assigned directly; only the
					// two-argument constructor converts null.
					if (_value != value)
					{
						_value = value;
					}
				}
			}
		}

		internal override DesignerActionUI.IWizardNavigator CreateWizardCore()
		{
			// The smart-dialog wizard for this control is built by BarcodeWizard around this
			// designer instance.
			return BarcodeWizard.CreateWizard(this);
		}

		public DesignCode49 Code49
		{
			// Snapshot of Grouping and Group. The setter copies Grouping first and then Group.
			get { return new DesignCode49(Barcode.Code49.Grouping, Barcode.Code49.Group); }
			set
			{
				Barcode.Code49.Grouping = value.Grouping;
				Barcode.Code49.Group = value.Group;
			}
		}

		/// <summary>
		/// Only Grouping and Group affect behaviour. The group number is kept at 0 whenever
		/// Grouping is off, so the two must be assigned in that order.
		/// </summary>
		public sealed class DesignCode49 : ICloneable
		{
			int m_Version;
			QRCodeModel m_Model;
			bool m_Connection;
			int m_ConnectionNo;
			bool m_Grouping;
			int m_GroupNo;

			public object Clone()
			{
				// Grouping is assigned before Group. The reverse order would zero the group
				// number, because the Group setter forces 0 while Grouping is still false.
				return new DesignCode49
				{
					Grouping = Grouping,
					Group = Group
				};
			}

			public DesignCode49()
			{
				Grouping = false;
				Group = 0;
			}

			public DesignCode49(String str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				char[] seps = { ',' };
				string[] options = str.Split(seps);

				foreach (string option in options)
				{
					// A "group=" entry, matched ignoring case, both turns Grouping on and sets the
					// number. For example, "Group=3" gives Grouping true and Group 3. A
					// non-numeric number throws in int.Parse.
					if ((option.Length > 6) && (option.Substring(0, 6).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "group="))
					{
						Grouping = true;
						Group = int.Parse(option.Substring(6), System.Globalization.CultureInfo.CurrentCulture);
					}
				}
			}

			public override string ToString()
			{
				// With Grouping on, the output is "Group=N" even when N is 0, so reading it back
				// still turns Grouping on. With Grouping off, the output is empty.
				if (Grouping)
					return "Group=" + Group.ToString();
				return string.Empty;
			}

			/// <summary>
			/// Assigns Grouping before Group, for the same reason as in Clone.
			/// </summary>
			public DesignCode49(bool grouping, int group)
			{
				Grouping = grouping;
				Group = group;
			}

			[DefaultValue(false)]
			[DescriptionRes("Desc_Code49Options_Grouping")]
			[NotifyParentProperty(true)]
			public bool Grouping
			{
				get { return m_Grouping; }
				set
				{
					if (m_Grouping == value)
						return;
					m_Grouping = value;
					// Turning Grouping off clears the group number directly in the field.
					if (!m_Grouping)
						m_GroupNo = 0;
				}
			}

			[DefaultValue(0)]
			[DescriptionRes("Desc_Code49Options_GroupNo")]
			[NotifyParentProperty(true)]
			public int Group
			{
				get { return m_GroupNo; }
				set
				{
					// While grouping, any integer is stored without a range check. While not
					// grouping, every assignment leaves the number at 0.
					if (Grouping)
					{
						if (m_GroupNo == value)
							return;

						m_GroupNo = value;
						return;
					}

					if (m_GroupNo == 0)
						return;

					m_GroupNo = 0;
				}
			}
		}

		public DesignDataMatrix DataMatrix
		{
			get
			{
				// Uses the eight-argument constructor, so the Barcode's own code page travels with
				// the other seven values.
				return new DesignDataMatrix(Barcode.DataMatrix.EccMode, Barcode.DataMatrix.Ecc200SymbolSize, Barcode.DataMatrix.Ecc200EncodingMode,
					 Barcode.DataMatrix.Ecc000_140SymbolSize, Barcode.DataMatrix.StructuredAppend, Barcode.DataMatrix.StructureNumber, Barcode.DataMatrix.FileIdentifier, Barcode.DataMatrix.EncodingCodePage);
			}
			set
			{
				Barcode.DataMatrix.EccMode = value.EccMode;
				Barcode.DataMatrix.Ecc200SymbolSize = value.Ecc200SymbolSize;
				Barcode.DataMatrix.Ecc200EncodingMode = value.Ecc200EncodingMode;
				Barcode.DataMatrix.Ecc000_140SymbolSize = value.Ecc000_140SymbolSize;
				Barcode.DataMatrix.StructuredAppend = value.StructuredAppend;
				Barcode.DataMatrix.StructureNumber = value.StructureNumber;
				Barcode.DataMatrix.FileIdentifier = value.FileIdentifier;
				Barcode.DataMatrix.EncodingCodePage = value.EncodingCodePage;
			}
		}

		/// <summary>
		/// The name constants below serve both as the keys ToString writes and as the text the
		/// string constructor searches for.
		/// </summary>
		public sealed class DesignDataMatrix : ICloneable
		{
			internal const string EccModePropertyName = "EccMode";
			internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
			internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
			internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";
			internal const string StructuredAppendPropertyName = "StructuredAppend";
			internal const string StructureNumberPropertyName = "StructureNumber";
			internal const string FileIdentifierPropertyName = "FileIdentifier";
			internal const string EncodingPropertyName = "EncodingCodePage";

			int _structureNumber;
			byte _fileIdentifier;
			/// <summary>
			/// Code page used by the default and seven-argument constructors when none is given.
			/// </summary>
			int _defaultEncoding = 65001;

			public object Clone()
			{
				return new DesignDataMatrix
				{
					Ecc000_140SymbolSize = Ecc000_140SymbolSize,
					Ecc200EncodingMode = Ecc200EncodingMode,
					Ecc200SymbolSize = Ecc200SymbolSize,
					EccMode = EccMode,
					FileIdentifier = FileIdentifier,
					StructureNumber = StructureNumber,
					StructuredAppend = StructuredAppend,
					EncodingCodePage = EncodingCodePage
				};
			}

			public DesignDataMatrix()
			{
				EccMode = DataMatrixEccMode.ECC200;
				Ecc200SymbolSize = DataMatrixEcc200SymbolSize.SquareAuto;
				Ecc200EncodingMode = DataMatrixEcc200EncodingMode.Auto;
				Ecc000_140SymbolSize = DataMatrixEcc000_140SymbolSize.Auto;
				StructuredAppend = false;
				StructureNumber = 0;
				FileIdentifier = 0;
				EncodingCodePage = _defaultEncoding;
			}

			public DesignDataMatrix(string str)
				: this()
			{
				// Null or empty text keeps every default, including the default code page.
				if (string.IsNullOrEmpty(str))
					return;

				char[] seps = { ',' };
				string[] options = str.Split(seps);

				foreach (string option in options)
				{
					int pos;
					// IndexOf is used rather than a prefix test because ToString joins entries
					// with ", ", so after Split(',') each entry but the first starts with a space.
					// For example, " StructureNumber=3" gives pos 1, and Substring(1 + 15 + 1)
					// yields "3". Each entry is tested against every name, not only the first
					// match.
					if ((pos = option.IndexOf(EccModePropertyName, StringComparison.InvariantCulture)) >= 0)
						EccMode = (DataMatrixEccMode)Enum.Parse(typeof(DataMatrixEccMode), option.Substring(pos + EccModePropertyName.Length + 1));
					if ((pos = option.IndexOf(Ecc200SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc200SymbolSize = (DataMatrixEcc200SymbolSize)Enum.Parse(typeof(DataMatrixEcc200SymbolSize), option.Substring(pos + Ecc200SymbolSizePropertyName.Length + 1));
					if ((pos = option.IndexOf(Ecc200EncodingModePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc200EncodingMode = (DataMatrixEcc200EncodingMode)Enum.Parse(typeof(DataMatrixEcc200EncodingMode), option.Substring(pos + Ecc200EncodingModePropertyName.Length + 1));
					if ((pos = option.IndexOf(Ecc000_140SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)Enum.Parse(typeof(DataMatrixEcc000_140SymbolSize), option.Substring(pos + Ecc000_140SymbolSizePropertyName.Length + 1));
					if ((pos = option.IndexOf(StructuredAppendPropertyName, StringComparison.InvariantCulture)) >= 0)
						StructuredAppend = bool.Parse(option.Substring(pos + StructuredAppendPropertyName.Length + 1));
					// int, bool and byte parsing and Enum.Parse all throw on bad text, and the
					// validating setters throw on out-of-range numbers.
					if ((pos = option.IndexOf(StructureNumberPropertyName, StringComparison.InvariantCulture)) >= 0)
						StructureNumber = int.Parse(option.Substring(pos + StructureNumberPropertyName.Length + 1));
					if ((pos = option.IndexOf(FileIdentifierPropertyName, StringComparison.InvariantCulture)) >= 0)
						FileIdentifier = byte.Parse(option.Substring(pos + FileIdentifierPropertyName.Length + 1));
					if ((pos = option.IndexOf(EncodingPropertyName, StringComparison.InvariantCulture)) >= 0)
						EncodingCodePage = int.Parse(option.Substring(pos + EncodingPropertyName.Length + 1));
				}
			}

			/// <summary>
			/// Default values are skipped, except EncodingCodePage, which is always appended, so
			/// the result is never empty. An all-default object prints "EncodingCodePage=65001"
			/// after Substring(2) removes the first ", ".
			/// </summary>
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				if (EccMode != DataMatrixEccMode.ECC200)
					sb.Append(string.Format(", {0}={1}", EccModePropertyName, EccMode));
				if (Ecc200SymbolSize != DataMatrixEcc200SymbolSize.SquareAuto)
					sb.Append(string.Format(", {0}={1}", Ecc200SymbolSizePropertyName, Ecc200SymbolSize));
				if (Ecc200EncodingMode != DataMatrixEcc200EncodingMode.Auto)
					sb.Append(string.Format(", {0}={1}", Ecc200EncodingModePropertyName, Ecc200EncodingMode));
				if (Ecc000_140SymbolSize != DataMatrixEcc000_140SymbolSize.Auto)
					sb.Append(string.Format(", {0}={1}", Ecc000_140SymbolSizePropertyName, Ecc000_140SymbolSize));
				if (StructuredAppend)
					sb.Append(string.Format(", {0}={1}", StructuredAppendPropertyName, StructuredAppend));
				if (StructureNumber != 0)
					sb.Append(string.Format(", {0}={1}", StructureNumberPropertyName, StructureNumber));
				if (FileIdentifier != 0)
					sb.Append(string.Format(", {0}={1}", FileIdentifierPropertyName, FileIdentifier));
				sb.Append(string.Format(", {0}={1}", EncodingPropertyName, EncodingCodePage));
				if (sb.Length > 2)
					return sb.ToString().Substring(2);
				return string.Empty;
			}

			/// <summary>
			/// Seven-argument form; the code page falls back to the class default of 65001.
			/// </summary>
			public DesignDataMatrix(DataMatrixEccMode eccMode, DataMatrixEcc200SymbolSize ecc200SymbolSize, DataMatrixEcc200EncodingMode ecc200EncodingMode,
				DataMatrixEcc000_140SymbolSize ecc000_140SymbolSize, bool structuredAppend, int structureNumber, byte fileIdentifier)
			{
				EccMode = eccMode;
				Ecc200SymbolSize = ecc200SymbolSize;
				Ecc200EncodingMode = ecc200EncodingMode;
				Ecc000_140SymbolSize = ecc000_140SymbolSize;
				StructuredAppend = structuredAppend;
				FileIdentifier = fileIdentifier;
				StructureNumber = structureNumber;
				EncodingCodePage = _defaultEncoding;
			}

			/// <summary>
			/// Eight-argument form, used by the designer getter, which also carries the Barcode's
			/// current code page.
			/// </summary>
			public DesignDataMatrix(DataMatrixEccMode eccMode, DataMatrixEcc200SymbolSize ecc200SymbolSize, DataMatrixEcc200EncodingMode ecc200EncodingMode,
				DataMatrixEcc000_140SymbolSize ecc000_140SymbolSize, bool structuredAppend, int structureNumber, byte fileIdentifier, int encoding)
			{
				EccMode = eccMode;
				Ecc200SymbolSize = ecc200SymbolSize;
				Ecc200EncodingMode = ecc200EncodingMode;
				Ecc000_140SymbolSize = ecc000_140SymbolSize;
				StructuredAppend = structuredAppend;
				FileIdentifier = fileIdentifier;
				EncodingCodePage = encoding;
				StructureNumber = structureNumber;
			}

			[DefaultValue(DataMatrixEccMode.ECC200)]
			[DescriptionRes("Desc_DataMatrix_EccMode")]
			[NotifyParentProperty(true)]
			public DataMatrixEccMode EccMode { get; set; }

			[DescriptionRes("Desc_DataMatrix_Ecc200SymbolSize")]
			[NotifyParentProperty(true)]
			public DataMatrixEcc200SymbolSize Ecc200SymbolSize { get; set; }

			[DefaultValue(DataMatrixEcc200EncodingMode.Auto)]
			[DescriptionRes("Desc_DataMatrix_Ecc200EncodingMode")]
			[NotifyParentProperty(true)]
			public DataMatrixEcc200EncodingMode Ecc200EncodingMode { get; set; }

			[DefaultValue(DataMatrixEcc000_140SymbolSize.Auto)]
			[DescriptionRes("Desc_DataMatrix_Ecc000_140SymbolSize")]
			[NotifyParentProperty(true)]
			public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize { get; set; }

			[DefaultValue(false)]
			[DescriptionRes("Desc_DataMatrix_StructuredAppend")]
			[NotifyParentProperty(true)]
			public bool StructuredAppend { get; set; }

			[DefaultValue(0)]
			[DescriptionRes("Desc_DataMatrix_StructureNumber")]
			[NotifyParentProperty(true)]
			public int StructureNumber
			{
				get { return _structureNumber; }
				set
				{
					if (_structureNumber == value)
						return;
					// StructureNumber must lie in 0 through 15.
					if (value < 0 || value > 15)
						throw new Exception(CommonResources.DataMatrixStructureNumberOutOfRange);
					_structureNumber = value;
				}
			}

			[DefaultValue((byte)0)]
			[DescriptionRes("Desc_DataMatrix_FileIdentifier")]
			[NotifyParentProperty(true)]
			public byte FileIdentifier
			{
				get { return _fileIdentifier; }
				set
				{
					if (_fileIdentifier == value)
						return;
					// Only 255 is rejected; any byte from 0 to 254 is stored.
					if (value == 255)
						throw new Exception(CommonResources.DataMatrixFileIdentifierOutOfRange);
					_fileIdentifier = value;
				}
			}

			/// <summary>
			/// The code page is not validated here. The grid shows it as "Encoding" through
			/// EncodingTypeConverter.
			/// </summary>
			[DescriptionRes("Desc_DataMatrix_Encoding")]
			[NotifyParentProperty(true)]
			[DisplayName("Encoding")]
			[TypeConverter(typeof(EncodingTypeConverter))]
			public int EncodingCodePage { get; set; }
		}

		public DesignMicroQRCode MicroQRCode
		{
			// Snapshot of the four MicroQR settings, including the code page. The setter writes
			// all four back.
			get { return new DesignMicroQRCode(Barcode.MicroQRCode.EncodingCodePage, Barcode.MicroQRCode.ErrorLevel, Barcode.MicroQRCode.Mask, Barcode.MicroQRCode.Version); }
			set
			{
				Barcode.MicroQRCode.EncodingCodePage = value.EncodingCodePage;
				Barcode.MicroQRCode.ErrorLevel = value.ErrorLevel;
				Barcode.MicroQRCode.Mask = value.Mask;
				Barcode.MicroQRCode.Version = value.Version;
			}
		}

		public sealed class DesignMicroQRCode : ICloneable
		{
			public object Clone()
			{
				return new DesignMicroQRCode
				{
					ErrorLevel = ErrorLevel,
					Mask = Mask,
					Version = Version,
					EncodingCodePage = EncodingCodePage
				};
			}

			/// <summary>
			/// Adds "Err=", "Ver=" and the bare mask name for non-default values, then always adds
			/// ",EncodingCodePage=N", and drops the leading comma. An all-default object prints
			/// "EncodingCodePage=65001".
			/// </summary>
			public override string ToString()
			{
				string strOut = "";
				if (ErrorLevel != MicroQRCodeErrorLevel.L)
					strOut = strOut + ",Err=" + ErrorLevel.ToString();
				if (Version != MicroQRVersion.Auto)
					strOut = strOut + ",Ver=" + Version.ToString();
				// The mask is written with no key, only its enum name.
				if (Mask != MicroQRCodeMask.Auto)
					strOut = strOut + "," + Mask.ToString();
				strOut = strOut + ",EncodingCodePage=" + EncodingCodePage.ToString();
				if (strOut.Length == 0)
					return string.Empty;
				return strOut.Substring(1);
			}

			public DesignMicroQRCode(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;
				char[] seps = { ',' };
				string[] options = str.Split(seps);

				foreach (string option in options)
				{
					// Keys are matched ignoring case, and the first match in this else-if chain
					// wins. Err and Ver values pass through the enum's TypeConverter. A mask entry
					// is recognised by its first four letters "mask", and the whole entry goes to
					// the converter, matching the bare name ToString writes. "encodingcodepage="
					// is 17 characters, and the number after it is read with int.Parse.
					if ((option.Length > 4) && (option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "err="))
						ErrorLevel = (MicroQRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(MicroQRCodeErrorLevel)).ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, option.Substring(4));
					else if ((option.Length > 4) && (option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "ver="))
						Version = (MicroQRVersion)TypeDescriptor.GetConverter(typeof(MicroQRVersion)).ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, option.Substring(4));
					else if ((option.Length > 4) && (option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "mask"))
						Mask = (MicroQRCodeMask)TypeDescriptor.GetConverter(typeof(MicroQRCodeMask)).ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, option);
					else if ((option.Length > 17) && (option.Substring(0, 17).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "encodingcodepage="))
						EncodingCodePage = int.Parse(option.Substring(17), System.Globalization.CultureInfo.CurrentCulture);
				}
			}

			public DesignMicroQRCode()
			{
				ErrorLevel = MicroQRCodeErrorLevel.L;
				Version = MicroQRVersion.Auto;
				Mask = MicroQRCodeMask.Auto;
				// Fixed default code page, separate from the shared constant that Initialize
				// assigns to the Barcode.
				EncodingCodePage = 65001;
			}

			/// <summary>
			/// Does not chain to the default constructor; every field comes straight from the
			/// Barcode.
			/// </summary>
			public DesignMicroQRCode(int encoding, MicroQRCodeErrorLevel errorLevel, MicroQRCodeMask mask, MicroQRVersion version)
			{
				EncodingCodePage = encoding;
				ErrorLevel = errorLevel;
				Mask = mask;
				Version = version;
			}

			[TypeConverter(typeof(EncodingTypeConverter))]
			[DisplayName("Encoding")]
			[DescriptionRes("Desc_microQRCodeOptions_Encoding")]
			[NotifyParentProperty(true)]
			public int EncodingCodePage { get; set; }

			[DefaultValue(MicroQRCodeErrorLevel.L)]
			[DescriptionRes("Desc_microQRCodeOptions_ErrorLevel")]
			[NotifyParentProperty(true)]
			public MicroQRCodeErrorLevel ErrorLevel { get; set; }

			[DefaultValue(MicroQRCodeMask.Auto)]
			[DescriptionRes("Desc_microQRCodeOptions_Mask")]
			[NotifyParentProperty(true)]
			public MicroQRCodeMask Mask { get; set; }

			[DefaultValue(MicroQRVersion.Auto)]
			[DescriptionRes("Desc_microQRCodeOptions_Version")]
			[NotifyParentProperty(true)]
			public MicroQRVersion Version { get; set; }
		}

		public DesignQRCode QRCode
		{
			get
			{
				string pluginVersion = System.Reflection.Assembly.GetAssembly(typeof(BarcodeDesigner)).FullName;

				// Returns a fresh snapshot of all seven QR settings; changes reach the Barcode
				// only when the object is assigned back.
				return new DesignQRCode(Barcode.QRCode.Connection, Barcode.QRCode.ConnectionNumber, Barcode.QRCode.EncodingCodePage, Barcode.QRCode.ErrorLevel, Barcode.QRCode.Mask, Barcode.QRCode.Model, Barcode.QRCode.Version);
			}
			set
			{
				// For the GS1QRCode style, a connected or non-Model2 value is rewritten to Model2,
				// disconnected, and given the Barcode's current version. ConnectionNumber is then
				// always cleared. For example, a value with Model1, version 10 and Connection on
				// becomes Model2 with Connection off and whatever version the Barcode already had.
				if (Barcode.Style == BarCodeStyle.GS1QRCode)
				{
					if (value.Connection || value.Model != QRCodeModel.Model2)
					{
						value.Model = QRCodeModel.Model2;
						value.Connection = false;
						value.Version = Barcode.QRCode.Version;
					}
					value.ConnectionNumber = 0;
				}

				Barcode.QRCode.Connection = value.Connection;
				Barcode.QRCode.ConnectionNumber = value.ConnectionNumber;
				Barcode.QRCode.EncodingCodePage = value.EncodingCodePage;
				Barcode.QRCode.ErrorLevel = value.ErrorLevel;
				Barcode.QRCode.Mask = value.Mask;
				Barcode.QRCode.Model = value.Model;
				Barcode.QRCode.Version = value.Version;
			}
		}

		/// <summary>
		/// Connection, ConnectionNumber, Model and Version depend on one another through their
		/// setters. Connection must be set before ConnectionNumber, and Model before Version, or
		/// the later value is zeroed, ignored or checked against the wrong model.
		/// </summary>
		public sealed class DesignQRCode : ICloneable
		{
			QRCodeModel m_Model;
			bool m_Connection;
			int m_ConnectionNo;
			int m_Version;

			public object Clone()
			{
				// The default constructor runs first (Model2, version -1, disconnected). Then
				// Connection precedes ConnectionNumber and Model precedes Version, so the copy
				// ends with the source's values.
				return new DesignQRCode
				{
					Connection = Connection,
					ErrorLevel = ErrorLevel,
					ConnectionNumber = ConnectionNumber,
					Mask = Mask,
					Model = Model,
					Version = Version,
					EncodingCodePage = EncodingCodePage
				};
			}

			public DesignQRCode()
			{
				// Model is set before Version, and Version becomes -1 while Connection is still
				// false, so the automatic value is stored rather than ignored.
				Model = QRCodeModel.Model2;
				ErrorLevel = QRCodeErrorLevel.L;
				Version = -1;
				Mask = QRCodeMask.Auto;
				Connection = false;
				ConnectionNumber = 0;
				EncodingCodePage = 65001;
			}

			/// <summary>
			/// Does not chain to the default constructor. Connection comes first so the connection
			/// number is kept, and Model comes before Version so the version is checked against the
			/// given model.
			/// </summary>
			public DesignQRCode(bool connection, int connectionNumber, int encoding, QRCodeErrorLevel errorLevel, QRCodeMask mask, QRCodeModel model, int version)
			{
				Connection = connection;
				ConnectionNumber = connectionNumber;
				EncodingCodePage = encoding;
				ErrorLevel = errorLevel;
				Mask = mask;
				Model = model;
				Version = version;
			}

			public DesignQRCode(string str)
				: this()
			{
				// Null or empty text keeps every default: Model2, level L, automatic version and
				// mask, disconnected, code page 65001.
				if (string.IsNullOrEmpty(str))
					return;
				char[] seps = { ',' };
				string[] options = str.Split(seps);

				foreach (string option in options)
				{
					// Entries are applied in textual order, and ToString writes Model before Ver
					// before Con, so each setter sees the value it depends on. For example,
					// "Con=2" on its own turns Connection on, which moves the automatic version -1
					// to 1, and then stores 2. The model is given as an integer and cast to the
					// enum.
					if ((option.Length > 6) && (option.Substring(0, 6).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "model="))
						Model = (QRCodeModel)int.Parse(option.Substring(6), System.Globalization.CultureInfo.CurrentCulture);
					else if ((option.Length > 4) && (option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "err="))
						ErrorLevel = (QRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(QRCodeErrorLevel)).ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, option.Substring(4));
					else if ((option.Length > 4) && (option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "ver="))
						Version = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
					else if ((option.Length > 4) && (option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "mask"))
						Mask = (QRCodeMask)TypeDescriptor.GetConverter(typeof(QRCodeMask)).ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, option);
					else if ((option.Length > 4) && (option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "con="))
					{
						Connection = true;
						ConnectionNumber = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
					}
					else if ((option.Length > 17) && (option.Substring(0, 17).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "encodingcodepage="))
						EncodingCodePage = int.Parse(option.Substring(17), System.Globalization.CultureInfo.CurrentCulture);
					else if ((option.Length > 4) && (option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "enc="))
						EncodingCodePage = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
				}
			}

			public override string ToString()
			{
				string strOut = "";
				// The model is written as its integer value, which the "model=" parser casts back.
				if (Model != QRCodeModel.Model2)
					strOut = strOut + ",Model=" + ((int)Model).ToString();
				if (ErrorLevel != QRCodeErrorLevel.L)
					strOut = strOut + ",Err=" + ErrorLevel.ToString();
				if (Version != -1)
					strOut = strOut + ",Ver=" + Version.ToString();
				if (Mask != QRCodeMask.Auto)
					strOut = strOut + "," + Mask.ToString();
				if (Connection)
					strOut = strOut + ",Con=" + ConnectionNumber.ToString();
				// The code page is always written, so the output is never empty; all defaults
				// print "EncodingCodePage=65001".
				strOut = strOut + ",EncodingCodePage=" + EncodingCodePage.ToString();
				if (strOut.Length == 0)
					return string.Empty;
				return strOut.Substring(1);
			}

			[DefaultValue(false)]
			[DescriptionRes("Desc_QRCodeOptions_Connection")]
			[NotifyParentProperty(true)]
			public bool Connection
			{
				get { return m_Connection; }
				set
				{
					if (m_Connection == value)
						return;
					m_Connection = value;
					// Turning Connection on while the version is automatic (-1) selects version 1.
					if (m_Connection && m_Version == -1)
						m_Version = 1;
				}
			}

			[DefaultValue(0)]
			[DescriptionRes("Desc_QRCodeOptions_ConnectionNumber")]
			[NotifyParentProperty(true)]
			public int ConnectionNumber
			{
				get { return m_ConnectionNo; }
				set
				{
					// While connected, the connection number must lie in 0 through 15. While
					// disconnected, any assignment leaves it at 0.
					if (m_Connection)
					{
						if (m_ConnectionNo == value)
							return;
						if (value < 0 || value > 15)
							throw new Exception(CommonResources.QRCodeConnectionNoOutOfRange);
						m_ConnectionNo = value;
						return;
					}
					if (m_ConnectionNo == 0)
						return;
					m_ConnectionNo = 0;
				}
			}

			[TypeConverter(typeof(EncodingTypeConverter))]
			[DisplayName("Encoding")]
			[DescriptionRes("Desc_QRCodeOptions_Encoding")]
			[NotifyParentProperty(true)]
			public int EncodingCodePage { get; set; }

			[DefaultValue(QRCodeErrorLevel.L)]
			[DescriptionRes("Desc_QRCodeOptions_ErrorLevel")]
			[NotifyParentProperty(true)]
			public QRCodeErrorLevel ErrorLevel { get; set; }

			[DefaultValue(QRCodeMask.Auto)]
			[DescriptionRes("Desc_QRCodeOptions_Mask")]
			[NotifyParentProperty(true)]
			public QRCodeMask Mask { get; set; }

			[DefaultValue(QRCodeModel.Model2)]
			[DescriptionRes("Desc_QRCodeOptions_Model")]
			[NotifyParentProperty(true)]
			public QRCodeModel Model
			{
				get { return m_Model; }
				set
				{
					if (m_Model == value)
						return;
					m_Model = value;
					// Switching to Model1 lowers any version above 14 to 14, for example 20 to 14.
					// Switching to Model2 leaves the version unchanged.
					if (m_Version > 14 && m_Model == QRCodeModel.Model1)
						m_Version = 14;
				}
			}

			[TypeConverter(typeof(NumberConverterAuto))]
			[DefaultValue(-1)]
			[DescriptionRes("Desc_QRCodeOptions_Version")]
			[NotifyParentProperty(true)]
			public int Version
			{
				get { return m_Version; }
				set
				{
					if (m_Version == value)
						return;
					// -1 (automatic) skips the range checks. A non-automatic version must lie in 1
					// through 14 under Model1, or 1 through 40 under Model2.
					if (value != -1)
					{
						if (m_Model == QRCodeModel.Model1)
						{
							if (value < 1 || value > 14)
								throw new Exception(CommonResources.QRCodeModel1VersionOutOfRange);
						}

						if (m_Model == QRCodeModel.Model2)
						{
							if (value < 1 || value > 40)
								throw new Exception(CommonResources.QRCodeModel2VersionOutOfRange);
						}
					}
					else if (m_Connection)
					{
						return;
					}
					m_Version = value;
				}
			}
		}

		sealed internal class DesignQuietZone
		{
			/// <summary>
			/// All-zero margins that ShouldSerializeQuietZone compares the Barcode against.
			/// </summary>
			internal static readonly DesignQuietZone Default = new DesignQuietZone(0f, 0f, 0f, 0f);

			public DesignQuietZone(float left, float right, float top, float bottom)
			{
				Left = left;
				Right = right;
				Top = top;
				Bottom = bottom;
			}

			/// <summary>
			/// Left and Right have private setters, so outside this class they can be given only
			/// through the constructor.
			/// </summary>
			public float Left { get; private set; }
			public float Right { get; private set; }
			public float Top { get; set; }
			public float Bottom { get; set; }
		}

		/// <summary>
		/// Private designer property backing the QuietZone grid entry. The getter builds a snapshot
		/// of the four margins, and the setter writes all four back.
		/// </summary>
		private DesignQuietZone QuietZone
		{
			get { return new DesignQuietZone(Barcode.QuietZoneLeft, Barcode.QuietZoneRight, Barcode.QuietZoneTop, Barcode.QuietZoneBottom); }
			set
			{
				Barcode.QuietZoneLeft = value.Left;
				Barcode.QuietZoneRight = value.Right;
				Barcode.QuietZoneTop = value.Top;
				Barcode.QuietZoneBottom = value.Bottom;
			}
		}

		/// <summary>
		/// Read-only view of the five supplement settings; every setter is private, so values come
		/// only from a constructor. The constants below feed both the DefaultValue attributes and
		/// ShouldSerializeSupplementOptions.
		/// </summary>
		sealed internal class DesignSupplementOptions
		{
			/// <summary>
			/// Set only by the Barcode constructor; the five-value constructor leaves it null.
			/// </summary>
			internal Barcode _barcode;

			internal const float DefaultBarHeight = 0f;
			internal const float DefaultSpacing = 0f;
			internal const string DefaultText = "";
			internal const string DefaultDataField = "";
			internal const BarCodeCaptionPosition DefaultCaptionPosition = BarCodeCaptionPosition.Above;

			public DesignSupplementOptions(float barHeight, BarCodeCaptionPosition captionPosition, string text, string dataField, float spacing)
			{
				BarHeight = barHeight;
				CaptionPosition = captionPosition;
				Text = text;
				DataField = dataField;
				Spacing = spacing;
			}

			public DesignSupplementOptions(Barcode barcode)
			{
				_barcode = barcode;
				BarHeight = barcode.SupplementBarHeight;
				CaptionPosition = barcode.SupplementCaptionPosition;
				Text = barcode.SupplementText;
				DataField = barcode.SupplementDataField;
				Spacing = barcode.SupplementSpacing;
			}

			public override string ToString()
			{
				// Always empty, so the collapsed supplement entry shows no summary text.
				return string.Empty;
			}

			[DescriptionRes("Desc_Barcode_SupplementBarHeight")]
			[TypeConverter(typeof(FloatTypeConverter))]
			[DefaultValue(DefaultBarHeight)]
			public float BarHeight { get; private set; }

			[DescriptionRes("Desc_Barcode_SupplementCaptionPosition")]
			[DefaultValue(DefaultCaptionPosition)]
			public BarCodeCaptionPosition CaptionPosition { get; private set; }

			[DescriptionRes("Desc_Barcode_SupplementText")]
			[DefaultValue(DefaultText)]
			public string Text { get; private set; }

			[DescriptionRes("Desc_Barcode_SupplementDataField")]
			[DefaultValue(DefaultDataField)]
			[TypeConverter(typeof(BarCodeSupplementOptionsReportFieldNameConverter))]
			public string DataField { get; private set; }

			[DescriptionRes("Desc_Barcode_SupplementSpacing")]
			[DefaultValue(DefaultSpacing)]
			[TypeConverter(typeof(FloatTypeConverter))]
			public float Spacing { get; private set; }
		}

		/// <summary>
		/// Private designer property behind the SupplementOptions grid entry. Each read builds a
		/// new snapshot from the Barcode, and the setter copies all five values back.
		/// </summary>
		private DesignSupplementOptions SupplementOptions
		{
			get
			{
				return new DesignSupplementOptions(Barcode);
			}
			set
			{
				Barcode.SupplementBarHeight = value.BarHeight;
				Barcode.SupplementCaptionPosition = value.CaptionPosition;
				Barcode.SupplementText = value.Text;
				Barcode.SupplementDataField = value.DataField;
				Barcode.SupplementSpacing = value.Spacing;
			}
		}

		/// <summary>
		/// Per the ShouldSerialize&lt;Name&gt; naming convention, this returns true when any of the
		/// Barcode's four margins differs from zero, using exact float comparison.
		/// </summary>
		public bool ShouldSerializeQuietZone()
		{
			return Barcode.QuietZoneLeft != DesignQuietZone.Default.Left || Barcode.QuietZoneRight != DesignQuietZone.Default.Right ||
				Barcode.QuietZoneTop != DesignQuietZone.Default.Top || Barcode.QuietZoneBottom != DesignQuietZone.Default.Bottom;
		}

		public bool ShouldSerializeSupplementOptions()
		{
			// Each SupplementOptions access builds a fresh snapshot from the Barcode. The two
			// string values go through EqualsStringValues, so a null text or data field still
			// counts as the default "".
			return SupplementOptions.BarHeight != DesignSupplementOptions.DefaultBarHeight ||
				SupplementOptions.CaptionPosition != DesignSupplementOptions.DefaultCaptionPosition ||
				!EqualsStringValues(SupplementOptions.DataField, DesignSupplementOptions.DefaultDataField) ||
				SupplementOptions.Spacing != DesignSupplementOptions.DefaultSpacing ||
				!EqualsStringValues(SupplementOptions.Text, DesignSupplementOptions.DefaultText);
		}

		/// <summary>
		/// Treats null and empty text as equal and otherwise uses ordinal ==. For example, (null,
		/// "") gives true, ("A", "A") gives true, and (null, "A") gives false.
		/// </summary>
		private static bool EqualsStringValues(string str1, string str2)
		{
			if (string.IsNullOrEmpty(str1) && string.IsNullOrEmpty(str2))
				return true;
			return str1 == str2;
		}
	}
}
