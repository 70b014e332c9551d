/*
 * Shows a report Barcode's per-symbology settings in the property grid as small editable option
 * objects, and writes edits back to the component. PreFilterProperties drops the component's own
 * descriptors for those names and adds ones built with TypeDescriptor.CreateProperty on this
 * designer's type, so the grid reads and writes the same-named designer properties instead. Each
 * getter builds a fresh option object from the Barcode's current values, and each setter copies
 * the edited object's fields back. The nested Design* classes check ranges in their setters. Most
 * of them also pair a string constructor with ToString, so a comma-separated Key=Value text can
 * round-trip through a type converter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using MicroQRVersion = GrapeCity.QuaveRen.BarCodes.MicroQRVersion;
using NumberConverterAuto = GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.NumberConverterAuto;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Design-time bridge between the property grid and a Barcode. It keeps no option state of its
	/// own: every option value lives on the component and is copied in or out on each get or set.
	/// </summary>
	internal sealed class BarcodeDesigner : ReportControlDesigner
	{
		/// <summary>
		/// Each name here is removed in PreFilterProperties and then added back as a
		/// designer-backed descriptor. IDictionary.Add throws on an existing key, so a new
		/// symbology option must be listed here as well as added below.
		/// </summary>
		private static readonly string[] RemovePropertyNames = new[] { DataMatrixPropertyName, MicroQRCodePropertyName, QRCodePropertyName, Code49PropertyName, GS1CompositePropertyName, Code128PropertyName, MaxiCodePropertyName, MicroPDF417PropertyName, PDF417PropertyName, RssExpandedStackedProperyName };
		/// <summary>
		/// Properties whose converter is swapped for FloatTypeConverter, keeping the existing
		/// descriptor otherwise.
		/// </summary>
		private static readonly string[] FloatPropertyNames = new[] { "BarHeight" };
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

		/// <summary>
		/// Component is assigned by base.Initialize, so this cast is only meaningful afterwards,
		/// and it throws if the designer is attached to anything that is not a Barcode.
		/// </summary>
		private Barcode Barcode
		{
			get { return (Barcode)Component; }
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Runs after base.Initialize, which makes Component available. It overwrites whatever
			// encoding the three symbologies held when the designer attached, so they all start
			// from the same shared default.
			Barcode.DataMatrix.EncodingCodePage = BarcodeConstants.BarCodeEncodingDefault;
			Barcode.MicroQRCode.EncodingCodePage = BarcodeConstants.BarCodeEncodingDefault;
			Barcode.QRCode.EncodingCodePage = BarcodeConstants.BarCodeEncodingDefault;
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			// The base filter runs first so that the removals and additions below work on its
			// finished dictionary.
			base.PreFilterProperties(properties);
			foreach (var name in RemovePropertyNames)
				properties.Remove(name);
			// Only the converter changes here. The property stays bound to the component rather
			// than to the designer.
			foreach (var name in FloatPropertyNames)
				ControlDesignersImpl.UpdatePropertyTypeConverter(properties, name, typeof(FloatTypeConverter));
			// SupplementOptions and QuietZone are added without a matching removal, so this Add
			// succeeds only while the dictionary holds no entry of that name. The Hidden
			// visibility keeps the option object itself from being serialized; the values reach
			// storage through the Barcode members that the setter writes.
			properties.Add(SupplementOptionsPropertyName, TypeDescriptor.CreateProperty(GetType(), SupplementOptionsPropertyName, typeof (DesignSupplementOptions),
				new CategoryAttribute("Appearance"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_Barcode_SupplementOptions"), new TypeConverterAttribute(typeof(BarCodeSupplementOptionsConverter))));
			properties.Add(QuietZonePropertyName, TypeDescriptor.CreateProperty(GetType(), QuietZonePropertyName, typeof(DesignQuietZone),
				new CategoryAttribute("Appearance"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_Barcode_QuietZone"), new TypeConverterAttribute(typeof(BarCodeQuietZoneTypeConverter))));
			// Every symbology option below follows one pattern: category Misc, hidden from
			// serialization, a resource description key and a dedicated converter. Because the
			// descriptor is created on this designer's type, it resolves to the public property of
			// the same name declared further down.
			properties.Add(DataMatrixPropertyName, TypeDescriptor.CreateProperty(GetType(), DataMatrixPropertyName, typeof(DesignDataMatrix),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_DataMatrix"), 
				new TypeConverterAttribute(typeof(DataMatrixConverter))));
			properties.Add(MicroQRCodePropertyName, TypeDescriptor.CreateProperty(GetType(), MicroQRCodePropertyName, typeof(DesignMicroQRCode),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_MicroQRCode"), 
				new TypeConverterAttribute(typeof(MicroQRCodeConverter))));
			properties.Add(QRCodePropertyName, TypeDescriptor.CreateProperty(GetType(), QRCodePropertyName, typeof(DesignQRCode),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_QRCode"), 
				new TypeConverterAttribute(typeof(QRCodeConverter))));
			properties.Add(Code49PropertyName, TypeDescriptor.CreateProperty(GetType(), Code49PropertyName, typeof(DesignCode49),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_Code49"), 
				new TypeConverterAttribute(typeof(Code49Converter))));
			properties.Add(GS1CompositePropertyName, TypeDescriptor.CreateProperty(GetType(), GS1CompositePropertyName, typeof(DesignGS1Composite),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_GS1Composite"), 
				new TypeConverterAttribute(typeof(GS1CompositeOptionsConverter))));
			properties.Add(Code128PropertyName, TypeDescriptor.CreateProperty(GetType(), Code128PropertyName, typeof(DesignCode128),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_Code128"), 
				new TypeConverterAttribute(typeof(Code128Converter))));
			properties.Add(MaxiCodePropertyName, TypeDescriptor.CreateProperty(GetType(), MaxiCodePropertyName, typeof(DesignMaxiCode),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_MaxiCode"), 
				new TypeConverterAttribute(typeof(MaxiCodeConverter))));
			properties.Add(MicroPDF417PropertyName, TypeDescriptor.CreateProperty(GetType(), MicroPDF417PropertyName, typeof(DesignMicroPDF417),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_MicroPDF417"), 
				new TypeConverterAttribute(typeof(MicroPDF417OptionsConverter))));
			properties.Add(PDF417PropertyName, TypeDescriptor.CreateProperty(GetType(), PDF417PropertyName, typeof(DesignPDF417),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_PDF417"), 
				new TypeConverterAttribute(typeof(PDF417Converter))));
			properties.Add(RssExpandedStackedProperyName, TypeDescriptor.CreateProperty(GetType(), RssExpandedStackedProperyName, typeof(DesignRssExpandedStacked),
				new CategoryAttribute("Misc"), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new DescriptionRes("Desc_RssExpandedStacked"), 
				new TypeConverterAttribute(typeof(RssExpandedStackedConverter))));
		}

		/// <summary>
		/// Each get returns a new snapshot. Changing the returned object does nothing until the
		/// grid assigns it back through the setter.
		/// </summary>
		public DesignRssExpandedStacked RssExpandedStacked
		{
			get { return new DesignRssExpandedStacked(Barcode.RssExpandedStacked.RowCount); }
			set
			{
				Barcode.RssExpandedStacked.RowCount = value.RowCount;
			}
		}

		public DesignPDF417 PDF417
		{
			// The constructor runs each value through the range-checking setters, so a component
			// value outside a setter's range throws here.
			get { return new DesignPDF417(Barcode.PDF417.Column, Barcode.PDF417.Row, Barcode.PDF417.ErrorLevel, Barcode.PDF417.Type); }
			set
			{
				// Copies fields one by one. The component's own setters decide whether the
				// combination is accepted.
				Barcode.PDF417.Column = value.Column;
				Barcode.PDF417.Row = value.Row;
				Barcode.PDF417.Type = value.Type;
				Barcode.PDF417.ErrorLevel = value.ErrorLevel;
			}
		}

		public DesignMicroPDF417 MicroPDF417
		{
			// Uses the five-argument constructor, so the value passes through FileID, SegmentCount
			// and SegmentIndex validation on the way out.
			get { return new DesignMicroPDF417(Barcode.MicroPDF417.CompactionMode, Barcode.MicroPDF417.FileID, Barcode.MicroPDF417.SegmentCount, Barcode.MicroPDF417.SegmentIndex, Barcode.MicroPDF417.Version); }
			set
			{
				Barcode.MicroPDF417.CompactionMode = value.CompactionMode;
				Barcode.MicroPDF417.FileID = value.FileID;
				Barcode.MicroPDF417.SegmentCount = value.SegmentCount;
				Barcode.MicroPDF417.SegmentIndex = value.SegmentIndex;
				Barcode.MicroPDF417.Version = value.Version;
			}
		}

		public DesignMaxiCode MaxiCode
		{
			get { return new DesignMaxiCode(Barcode.MaxiCode.Mode); }
			set
			{
				Barcode.MaxiCode.Mode = value.Mode;
			}
		}

		public DesignCode128 Code128
		{
			// Code128 takes the three integers as they are. DesignCode128 does no range checking.
			get { return new DesignCode128(Barcode.Code128.Dpi, Barcode.Code128.BarAdjust, Barcode.Code128.ModuleSize); }
			set
			{
				Barcode.Code128.Dpi = value.Dpi;
				Barcode.Code128.BarAdjust = value.BarAdjust;
				Barcode.Code128.ModuleSize = value.ModuleSize;
			}
		}

		public DesignGS1Composite GS1Composite
		{
			// The constructor turns a null Value into an empty string, so the grid never sees null
			// here.
			get { return new DesignGS1Composite(Barcode.GS1Composite.Type, Barcode.GS1Composite.Value); }
			set
			{
				Barcode.GS1Composite.Type = value.Type;
				Barcode.GS1Composite.Value = value.Value;
			}
		}

		/// <summary>
		/// Hands this designer to the wizard factory, which drives its own editing steps against
		/// the same component.
		/// </summary>
		internal override IWizardNavigator CreateWizardCore()
		{
			return BarcodeWizard.CreateWizard(this);
		}

		public DesignCode49 Code49
		{
			get { return new DesignCode49(Barcode.Code49.Grouping, Barcode.Code49.Group); }
			set
			{
				Barcode.Code49.Grouping = value.Grouping;
				Barcode.Code49.Group = value.Group;
			}
		}

		public DesignDataMatrix DataMatrix
		{
			// Uses the eight-argument constructor, so the current encoding is carried over instead
			// of being reset to the default.
			get { return new DesignDataMatrix(Barcode.DataMatrix.EccMode, Barcode.DataMatrix.Ecc200SymbolSize, Barcode.DataMatrix.Ecc200EncodingMode, Barcode.DataMatrix.Ecc000_140SymbolSize, Barcode.DataMatrix.StructuredAppend, Barcode.DataMatrix.StructureNumber, Barcode.DataMatrix.FileIdentifier, Barcode.DataMatrix.EncodingCodePage); }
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

		public DesignMicroQRCode MicroQRCode
		{
			get { return new DesignMicroQRCode(Barcode.MicroQRCode.EncodingCodePage, Barcode.MicroQRCode.ErrorLevel, Barcode.MicroQRCode.Mask, Barcode.MicroQRCode.Version); }
			set
			{
				Barcode.MicroQRCode.EncodingCodePage = value.EncodingCodePage;
				Barcode.MicroQRCode.ErrorLevel = value.ErrorLevel;
				Barcode.MicroQRCode.Mask = value.Mask;
				Barcode.MicroQRCode.Version = value.Version;
			}
		}

		public DesignQRCode QRCode
		{
			// The snapshot carries all seven QR fields. The constructor sets Connection before
			// ConnectionNumber and Model before Version, so each later check sees the earlier
			// value.
			get { var str = System.Reflection.Assembly.GetAssembly(typeof(BarcodeDesigner)).FullName; return new DesignQRCode(Barcode.QRCode.Connection, Barcode.QRCode.ConnectionNumber, Barcode.QRCode.EncodingCodePage, Barcode.QRCode.ErrorLevel, Barcode.QRCode.Mask, Barcode.QRCode.Model, Barcode.QRCode.Version); }
			set
			{
				// For the GS1QRCode style, only an unconnected Model2 symbol is kept. Example: the
				// value arrives with Connection true, Model1 and Version 5 while the component
				// holds Version 3. The value is rewritten to Model2, no connection and Version 3.
				if (Barcode.Style == SectionReportModel.BarCodeStyle.GS1QRCode)
				{
					if (value.Connection || value.Model != QRCodeModel.Model2)
					{
						// Model changes before Version is restored, so the restored version is
						// range-checked against Model2's 1–40 rather than Model1's 1–14.
						value.Model = QRCodeModel.Model2;
						// Connection is cleared before Version is assigned. While connected, the
						// Version setter ignores -1, so a component version of -1 would otherwise
						// be dropped.
						value.Connection = false;
						value.Version = Barcode.QRCode.Version;
					}
					// Runs even when model and connection were already acceptable. With Connection
					// false, the setter forces the number to 0 whatever is assigned.
					value.ConnectionNumber = 0;
				}

				// After any GS1 adjustment, all seven fields are copied to the component.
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
		/// Private, but the grid still reaches it through the descriptor added in
		/// PreFilterProperties. The four margins travel as one value.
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

		private DesignSupplementOptions SupplementOptions
		{
			// Passes the component itself, so the snapshot reads all five supplement values in one
			// step.
			get { return new DesignSupplementOptions(Barcode); }
			set
			{
				// DesignSupplementOptions has private setters, so an instance reaching this setter
				// was built by one of its constructors, normally through its type converter.
				Barcode.SupplementBarHeight = value.BarHeight;
				Barcode.SupplementCaptionPosition = value.CaptionPosition;
				Barcode.SupplementText = value.Text;
				Barcode.SupplementDataField = value.DataField;
				Barcode.SupplementSpacing = value.Spacing;
			}
		}

		/// <summary>
		/// Found by the ShouldSerialize naming convention for the QuietZone descriptor. Returns
		/// true as soon as any side differs from the all-zero Default, e.g. Left = 0.1 with the
		/// other three at 0.
		/// </summary>
		public bool ShouldSerializeQuietZone()
		{
			return Barcode.QuietZoneLeft != DesignQuietZone.Default.Left
				|| Barcode.QuietZoneRight != DesignQuietZone.Default.Right
				|| Barcode.QuietZoneTop != DesignQuietZone.Default.Top
				|| Barcode.QuietZoneBottom != DesignQuietZone.Default.Bottom;
		}

		/// <summary>
		/// Each access to SupplementOptions builds a new snapshot, so up to five are created here.
		/// Strings go through EqualsStringValues, so a null SupplementText still counts as default.
		/// </summary>
		public bool ShouldSerializeSupplementOptions()
		{
			return SupplementOptions.BarHeight != DesignSupplementOptions.DefaultBarHeight
				|| SupplementOptions.CaptionPosition != DesignSupplementOptions.DefaultCaptionPosition
				|| !EqualsStringValues(SupplementOptions.DataField, DesignSupplementOptions.DefaultDataField)
				|| SupplementOptions.Spacing != DesignSupplementOptions.DefaultSpacing
				|| !EqualsStringValues(SupplementOptions.Text, DesignSupplementOptions.DefaultText);
		}

		/// <summary>
		/// Null and empty count as equal. Otherwise the comparison is string ==, which is ordinal
		/// and case-sensitive: "Qty" and "qty" differ.
		/// </summary>
		private static bool EqualsStringValues(string str1, string str2)
		{
			if (string.IsNullOrEmpty(str1) && string.IsNullOrEmpty(str2))
				return true;
			return str1 == str2;
		}

		/// <summary>
		/// RssExpandedStacked option with a single row count. Its text form is "RowCount=n", and
		/// the default of 2 is written as an empty string.
		/// </summary>
		public class DesignRssExpandedStacked : ICloneable
		{
			private int m_RowCount;
			int _rowCount;

			public object Clone()
			{
				// The object initializer runs after the default constructor, so RowCount goes from
				// 2 to the copied value through the validating setter.
				return new DesignRssExpandedStacked { RowCount = RowCount };
			}

			public DesignRssExpandedStacked()
			{
				// The backing field starts at 0, so this assignment passes the equality check and
				// is range-checked like any other value.
				RowCount = 2;
			}

			/// <summary>
			/// Parses comma-separated pieces. A piece counts only if it is longer than nine
			/// characters and its first nine, lowercased, read "rowcount=". Example: "RowCount=4"
			/// gives 4. A bare "RowCount=" or " RowCount=4" with a leading space is ignored and 2
			/// stays. A non-number makes int.Parse throw, and later pieces override earlier ones.
			/// </summary>
			public DesignRssExpandedStacked(string str) : this()
			{
				if (string.IsNullOrEmpty(str))
					return;
				var data = str.Split(new char[] { ',' });
				foreach (var str1 in data)
				{
					if (str1.Length > 9 && str1.Substring(0, 9).ToLower() == "rowcount=")
						RowCount = int.Parse(str1.Substring(9));
				}
			}

			/// <summary>
			/// The inverse of the string constructor. An empty result parses back to the default of
			/// 2, so every value in range round-trips.
			/// </summary>
			public override string ToString()
			{
				if (RowCount != 2)
					return "RowCount=" + RowCount;
				return "";
			}

			public DesignRssExpandedStacked(int rowCount)
			{
				// Does not chain to the default constructor, so the backing field starts at 0
				// rather than 2 before this assignment.
				RowCount = rowCount;
			}

			[NotifyParentProperty(true)]
			[DefaultValue(2)]
			[DescriptionRes("Desc_RssExpandedStackedOptions_RowCount")]
			public int RowCount
			{
				get { return m_RowCount; }
				set
				{
					// An unchanged value returns before the range check.
					if (m_RowCount == value)
						return;
					// Accepts 1 to 11 inclusive and throws a plain Exception carrying the resource
					// message otherwise.
					if (value < 1 || value > 11)
						throw new Exception(CommonResources.RssExpandedStackedOutOfRange);
					m_RowCount = value;
				}
			}
		}

		/// <summary>
		/// PDF417 options. Column, Row and ErrorLevel use -1 to mean automatic. The text form is a
		/// comma list such as "Col=5,Row=10,Err=2,Simple".
		/// </summary>
		public sealed class DesignPDF417 : ICloneable
		{
			private int _segmentIndex;
			private int _segmentCount;
			private int _fileID;

			public object Clone()
			{
				// The default constructor runs first and sets -1s and Normal, and the initializer
				// then overwrites them through the validating setters.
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
				Type = PDF417Type.Normal;
				// C# assigns right to left, so Column becomes -1 first and its result feeds
				// ErrorLevel and then Row. Each setter skips its range check for -1, and since the
				// fields start at 0 the -1 is actually stored.
				Row = ErrorLevel = Column = -1;
			}

			/// <summary>
			/// Every non-default part is written with a leading comma, and the first character is
			/// then cut off. Example: Column 5 and ErrorLevel 2 build ",Col=5,Err=2" and return
			/// "Col=5,Err=2". All defaults give an empty string.
			/// </summary>
			public override string ToString()
			{
				string str = "";
				if (Column != -1)
					str += ",Col=" + Column.ToString();
				if (Row != -1)
					str += ",Row=" + Row.ToString();
				if (ErrorLevel != -1)
					str += ",Err=" + ErrorLevel.ToString();
				// Any type other than Normal is written as "Simple", which the parser reads back
				// as PDF417Type.Simple.
				if (Type != PDF417Type.Normal)
					str += ",Simple";
				if (str.Length == 0)
					return string.Empty;
				return str.Substring(1);
			}

			/// <summary>
			/// Pieces shorter than five characters are skipped. The key is the first three
			/// characters, lowercased, and the number starts at index 4, so the fourth character is
			/// skipped whatever it is. "Simple" matches no three-letter key and falls through to
			/// the whole-piece check. Parsing uses the current culture, and out-of-range numbers
			/// throw from the setters.
			/// </summary>
			public DesignPDF417(string str) : this()
			{
				if (string.IsNullOrEmpty(str))
					return;
				var data = str.Split(new char[] { ',' });
				foreach (var str1 in data)
				{
					if (str1.Length >= 5)
					{
						var type = str1.Substring(0, 3).ToLower(CultureInfo.CurrentCulture);
						if (type == "col")
						{
							Column = Int32.Parse(str1.Substring(4), CultureInfo.CurrentCulture);
						}
						else if (type == "row")
						{
							Row = Int32.Parse(str1.Substring(4), CultureInfo.CurrentCulture);
						}
						else if (type == "err")
						{
							ErrorLevel = Int32.Parse(str1.Substring(4), CultureInfo.CurrentCulture);
						}
						else if (str1.ToLower(CultureInfo.CurrentCulture) == "simple")
						{
							Type = PDF417Type.Simple;
						}
					}
				}
			}

			/// <summary>
			/// Sets each field through its setter, so the same range checks apply as for grid
			/// edits.
			/// </summary>
			public DesignPDF417(int column, int row, int errorLevel, PDF417Type type)
			{
				Column = column;
				Row = row;
				ErrorLevel = errorLevel;
				Type = type;
			}
			private int m_Col;

			/// <summary>
			/// -1 means automatic. Any other column count must be 1 to 30.
			/// </summary>
			[DefaultValue(-1), NotifyParentProperty(true)]
            [TypeConverter(typeof(NumberConverterAuto))]
			[DescriptionRes("Desc_PDF417Options_Column")]
			public int Column
			{
				get { return m_Col; }
				set
				{
					if (m_Col == value)
						return;
					m_Col = value;
					if (m_Col != -1)
					{
						if (m_Col < 1 || (m_Col > 30))
							throw new Exception(CommonResources.PDF417ColOutOfRange);
					}
				}
			}
			private int m_Row;

			/// <summary>
			/// -1 means automatic. Any other row count must be 3 to 90.
			/// </summary>
			[DefaultValue(-1), NotifyParentProperty(true)]
            [TypeConverter(typeof(NumberConverterAuto))]
			[DescriptionRes("Desc_PDF417Options_Row")]
			public int Row
			{
				get { return m_Row; }
				set
				{
					if (m_Row == value)
						return;
					m_Row = value;
					if (m_Row != -1)
					{
						if (m_Row < 3 || (m_Row > 90))
							throw new Exception(CommonResources.PDF417RowOutOfRange);
					}
				}
			}
			private int m_ErrorLevel;

			/// <summary>
			/// -1 means automatic. Any other error level must be 0 to 8.
			/// </summary>
			[DefaultValue(-1), NotifyParentProperty(true)]
            [TypeConverter(typeof(NumberConverterAuto))]
			[DescriptionRes("Desc_PDF417Options_ErrorLevel")]
			public int ErrorLevel
			{
				get { return m_ErrorLevel; }
				set
				{
					if (m_ErrorLevel == value)
						return;
					m_ErrorLevel = value;
					if (m_ErrorLevel != -1)
					{
						if (m_ErrorLevel < 0 || (m_ErrorLevel > 8))
							throw new Exception(CommonResources.PDF417ErrorLevelOutOfRange);
					}
				}
			}

			[DefaultValue(PDF417Type.Normal), NotifyParentProperty(true)]
			[DescriptionRes("Desc_PDF417Options_Type")]
			public PDF417Type Type { get; set; }
		}

		/// <summary>
		/// MicroPDF417 options. There is no string constructor, so ToString is display text for the
		/// grid only.
		/// </summary>
		public sealed class DesignMicroPDF417 : ICloneable
		{
			private int _fileID;
			private int _segmentIndex;
			private int _segmentCount;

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
			/// Each non-default part is appended as ", Key=Value" and the first two characters are
			/// cut. Example: SegmentIndex 1 and SegmentCount 3 build ", SegmentIndex=1,
			/// SegmentCount=3" and return "SegmentIndex=1, SegmentCount=3". Enum values appear by
			/// name.
			/// </summary>
			public override string ToString()
			{
				var strb = new StringBuilder();

				if (CompactionMode != MicroPDF417SymbolCompactionMode.Auto)
					strb.Append(string.Format(", {0}={1}", "CompactionMode", CompactionMode));

				if (Version != MicroPDF417SymbolVersion.ColumnPriorAuto)
					strb.Append(string.Format(", {0}={1}", "Version", Version));

				if (SegmentIndex != 0)
					strb.Append(string.Format(", {0}={1}", "SegmentIndex", SegmentIndex));

				if (SegmentCount != 0)
					strb.Append(string.Format(", {0}={1}", "SegmentCount", SegmentCount));

				if (FileID != 0)
					strb.Append(string.Format(", {0}={1}", "FileID", FileID));

				if (strb.Length > 2)
					return strb.ToString().Substring(2); // cut ", "

				return string.Empty;
			}

			/// <summary>
			/// The integer fields already hold 0, so these three assignments return at the equality
			/// check without validation.
			/// </summary>
			public DesignMicroPDF417()
			{
				SegmentCount = 0;
				SegmentIndex = 0;
				FileID = 0;
				CompactionMode = MicroPDF417SymbolCompactionMode.Auto;
				Version = MicroPDF417SymbolVersion.ColumnPriorAuto;
			}

			public DesignMicroPDF417(MicroPDF417SymbolCompactionMode compactionMode, int fileID, int segmentCount, int segmentIndex, MicroPDF417SymbolVersion version)
			{
				CompactionMode = compactionMode;
				FileID = fileID;
				SegmentCount = segmentCount;
				SegmentIndex = segmentIndex;
				Version = version;
			}

			[NotifyParentProperty(true)]
			[DefaultValue(MicroPDF417SymbolCompactionMode.Auto)]
			[DescriptionRes("Desc_MicroPDF417_CompactionMode")]
			public MicroPDF417SymbolCompactionMode CompactionMode { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(0)]
			[DescriptionRes("Desc_MicroPDF417_FileID")]
			public int FileID
			{
				get { return _fileID; }
				set
				{
					if (_fileID == value)
						return;
					// FileID must be 0 to 899 inclusive.
					if (value < 0 || value > 899)
						throw new Exception(CommonResources.MicroPDF417FileIDOutOfRange);
					_fileID = value;
				}
			}

			[NotifyParentProperty(true)]
			[DefaultValue(0)]
			[DescriptionRes("Desc_MicroPDF417_SegmentCount")]
			public int SegmentCount
			{
				get { return _segmentCount; }
				set
				{
					if (_segmentCount == value)
						return;
					// SegmentCount must be 0 to 99999 inclusive.
					if (value < 0 || value > 99999)
						throw new Exception(CommonResources.MicroPDF417SegmentCountOutOfRange);
					_segmentCount = value;
				}
			}

			[DefaultValue(0)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_MicroPDF417_SegmentIndex")]
			public int SegmentIndex
			{
				get { return _segmentIndex; }
				set
				{
					if (_segmentIndex == value)
						return;
					// SegmentIndex must be 0 to 99998, one less than SegmentCount's upper limit.
					if (value < 0 || value > 99998)
						throw new Exception(CommonResources.MicroPDF417SegmentIndexOutOfRange);
					_segmentIndex = value;
				}
			}

			[NotifyParentProperty(true)]
			[DefaultValue(MicroPDF417SymbolVersion.ColumnPriorAuto)]
			[DescriptionRes("Desc_MicroPDF417_SymbolVersion")]
			public MicroPDF417SymbolVersion Version { get; set; }
		}

		/// <summary>
		/// MaxiCode option with a single mode. Its text form is "Mode=&lt;name&gt;", and the
		/// default Mode4 is written as an empty string.
		/// </summary>
		public sealed class DesignMaxiCode : ICloneable
		{
			private int _segmentIndex;
			private int _segmentCount;
			private int _fileID;

			public object Clone()
			{
				return new DesignMaxiCode
				{
					Mode = Mode
				};
			}

			public override string ToString()
			{
				// Enum ToString gives the member name, which Enum.Parse in the string constructor
				// reads back.
				if (Mode != MaxiCodeMode.Mode4)
					return "Mode=" + Mode;
				return String.Empty;
			}

			/// <summary>
			/// Reads the whole string, without splitting. The prefix "Mode=" is matched ignoring
			/// case, and the rest goes to Enum.Parse, which is case-sensitive here and throws
			/// ArgumentException for an unknown name. A string of five characters or fewer leaves
			/// Mode4.
			/// </summary>
			public DesignMaxiCode(string str) : this()
			{
				if (string.IsNullOrEmpty(str))
					return;
				if (str.Length > 5 && str.StartsWith("Mode=", StringComparison.OrdinalIgnoreCase))
				{
					var s = str.Substring(5);
					Mode = (MaxiCodeMode)Enum.Parse(typeof(MaxiCodeMode), s);
				}
			}

			public DesignMaxiCode()
			{
				Mode = MaxiCodeMode.Mode4;
			}

			public DesignMaxiCode(MaxiCodeMode mode)
			{
				Mode = mode;
			}

			[NotifyParentProperty(true)]
			[DefaultValue(MaxiCodeMode.Mode4)]
			[DescriptionRes("Desc_MaxiCode_Mode")]
			public MaxiCodeMode Mode { get; set; }
		}

		/// <summary>
		/// Code128 options held as three integers. The text form is "dpi;barAdjust;moduleSize" in
		/// the invariant culture, e.g. "0;0;0" for the defaults.
		/// </summary>
		public sealed class DesignCode128 : ICloneable
		{
			private const char OptionsSeparator = ';';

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

			/// <summary>
			/// Reads the fields by position, and any exception ends parsing quietly. Example:
			/// "300;x;2" sets Dpi to 300, fails on "x" and leaves BarAdjust and ModuleSize at 0.
			/// Fewer than three parts stop the same way at the missing index.
			/// </summary>
			private void PopulateOptions(string options)
			{
				if (String.IsNullOrEmpty(options))
					return;
				var opt = options.Split(OptionsSeparator);
				try
				{
					Dpi = int.Parse(opt[0], CultureInfo.InvariantCulture);
					BarAdjust = int.Parse(opt[1], CultureInfo.InvariantCulture);
					ModuleSize = int.Parse(opt[2], CultureInfo.InvariantCulture);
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

			public override String ToString()
			{
				// All three numbers are always written, even at their defaults, so the string
				// constructor gets back exactly these values.
				String result = String.Empty
				 + Dpi.ToString(CultureInfo.InvariantCulture)
				 + OptionsSeparator
				 + BarAdjust.ToString(CultureInfo.InvariantCulture)
				 + OptionsSeparator
				 + ModuleSize.ToString(CultureInfo.InvariantCulture);
				return result;
			}
		}

		/// <summary>
		/// GS1 Composite options with a type and a string value. The text form is ", Key=Value"
		/// parts with the leading separator cut.
		/// </summary>
		public sealed class DesignGS1Composite : ICloneable
		{
			public object Clone()
			{
				return new DesignGS1Composite { Type = Type, Value = Value };
			}

			public override string ToString()
			{
				StringBuilder builder = new StringBuilder();

				// The type is omitted when its underlying value is zero.
				if (Type != 0)
					builder.Append(string.Format(", {0}={1}", "Type", Type));

				if (!String.IsNullOrEmpty(Value))
					builder.Append(string.Format(", {0}={1}", "Value", Value));

				if (builder.Length > 2)
					return builder.ToString().Substring(2);

				return string.Empty;
			}

			/// <summary>
			/// Starts as empty, so a default-constructed instance never returns a null Value.
			/// </summary>
			private string _value = string.Empty;

			public DesignGS1Composite()
			{

			}

			public DesignGS1Composite(GS1CompositeType type, string value)
				: this()
			{
				Type = type;
				// Only this constructor maps null to empty. The Value setter stores whatever it is
				// given, and ToString treats null and empty alike.
				Value = value ?? string.Empty;
			}

			[NotifyParentProperty(true)]
			[DefaultValue(GS1CompositeType.None)]
			[DescriptionRes("Desc_GS1Composite_Type")]
			public GS1CompositeType Type { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue("")]
			[DescriptionRes("Desc_GS1Composite_Value")]
			public string Value
			{
				get { return _value; }
				set
				{
					if (_value != value)
					{
						_value = value;
					}
				}
			}
		}

		/// <summary>
		/// DataMatrix options. Its text form is ", Key=Value" parts named by the constants below,
		/// and the string constructor and ToString both key off those names.
		/// </summary>
		public sealed class DesignDataMatrix : ICloneable
		{
			/// <summary>
			/// These names are searched for with IndexOf while parsing, so a new name must not
			/// contain an existing one as a substring.
			/// </summary>
			internal const string EccModePropertyName = "EccMode";
			internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
			internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
			internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";
			internal const string StructuredAppendPropertyName = "StructuredAppend";
			internal const string StructureNumberPropertyName = "StructureNumber";
			internal const string FileIdentifierPropertyName = "FileIdentifier";
			internal const string EncodingPropertyName = "EncodingCodePage";

			private int _structureNumber;
			private byte _fileIdentifier;
			private int _encoding;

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

			private int _defaultEncoding = 65001; // encoding _utf_8;

			/// <summary>
			/// StructureNumber and FileIdentifier already hold 0, so those assignments skip
			/// validation.
			/// </summary>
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

			/// <summary>
			/// Each comma piece is searched for every key, and the text after the key plus one
			/// separator character is parsed. Example: "StructureNumber=3" gives pos 0, length 15
			/// and Substring(16) = "3". Because ToString joins with ", ", later pieces begin with a
			/// space, and IndexOf still finds the key at position 1. Bad values throw from Parse or
			/// from the setters.
			/// </summary>
			public DesignDataMatrix(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;
				var data = str.Split(new char[] { ',' });
				foreach (var str1 in data)
				{
					var pos = -1;
					if ((pos = str1.IndexOf(EccModePropertyName, StringComparison.InvariantCulture)) >= 0)
						EccMode = (DataMatrixEccMode)Enum.Parse(typeof(DataMatrixEccMode), str1.Substring(pos + EccModePropertyName.Length + 1));
					if ((pos = str1.IndexOf(Ecc200SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc200SymbolSize = (DataMatrixEcc200SymbolSize)Enum.Parse(typeof(DataMatrixEcc200SymbolSize), str1.Substring(pos + Ecc200SymbolSizePropertyName.Length + 1));
					if ((pos = str1.IndexOf(Ecc200EncodingModePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc200EncodingMode = (DataMatrixEcc200EncodingMode)Enum.Parse(typeof(DataMatrixEcc200EncodingMode), str1.Substring(pos + Ecc200EncodingModePropertyName.Length + 1));
					if ((pos = str1.IndexOf(Ecc000_140SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)Enum.Parse(typeof(DataMatrixEcc000_140SymbolSize), str1.Substring(pos + Ecc000_140SymbolSizePropertyName.Length + 1));
					if ((pos = str1.IndexOf(StructuredAppendPropertyName, StringComparison.InvariantCulture)) >= 0)
						StructuredAppend = bool.Parse(str1.Substring(pos + StructuredAppendPropertyName.Length + 1));
					if ((pos = str1.IndexOf(StructureNumberPropertyName, StringComparison.InvariantCulture)) >= 0)
						StructureNumber = int.Parse(str1.Substring(pos + StructureNumberPropertyName.Length + 1));
					if ((pos = str1.IndexOf(FileIdentifierPropertyName, StringComparison.InvariantCulture)) >= 0)
						FileIdentifier = byte.Parse(str1.Substring(pos + FileIdentifierPropertyName.Length + 1));
					if ((pos = str1.IndexOf(EncodingPropertyName, StringComparison.InvariantCulture)) >= 0)
						EncodingCodePage = Int32.Parse(str1.Substring(pos + EncodingPropertyName.Length + 1));
				}
			}

			/// <summary>
			/// Same scheme as the other option types. EncodingCodePage is appended unconditionally,
			/// so even a default instance renders its encoding part.
			/// </summary>
			public override string ToString()
			{
				var strb = new StringBuilder();

				if (EccMode != DataMatrixEccMode.ECC200)
					strb.Append(", " + EccModePropertyName + "=" + EccMode);

				if (Ecc200SymbolSize != DataMatrixEcc200SymbolSize.SquareAuto)
					strb.Append(", " + Ecc200SymbolSizePropertyName + "=" + Ecc200SymbolSize);

				if (Ecc200EncodingMode != DataMatrixEcc200EncodingMode.Auto)
					strb.Append(", " + Ecc200EncodingModePropertyName + "=" + Ecc200EncodingMode);

				if (Ecc000_140SymbolSize != DataMatrixEcc000_140SymbolSize.Auto)
					strb.Append(", " + Ecc000_140SymbolSizePropertyName + "=" + Ecc000_140SymbolSize);

				if (StructuredAppend)
					strb.Append(", " + StructuredAppendPropertyName + "=" + StructuredAppend);

				if (StructureNumber != 0)
					strb.Append(", " + StructureNumberPropertyName + "=" + StructureNumber);

				if (FileIdentifier != 0)
					strb.Append(", " + FileIdentifierPropertyName + "=" + FileIdentifier);

				strb.Append(", " + EncodingPropertyName + "=" + EncodingCodePage);

				if (strb.Length > 2)
					return strb.ToString().Substring(2); // cut ", "

				return string.Empty;
			}

			/// <summary>
			/// Without an encoding argument, the instance falls back to the default code page
			/// field.
			/// </summary>
			public DesignDataMatrix(
				DataMatrixEccMode eccMode,
				DataMatrixEcc200SymbolSize ecc200SymbolSize,
				DataMatrixEcc200EncodingMode ecc200EncodingMode,
				DataMatrixEcc000_140SymbolSize ecc000_140SymbolSize,
				bool structuredAppend,
				int structureNumber,
				byte fileIdentifier)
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

			public DesignDataMatrix(
				DataMatrixEccMode eccMode,
				DataMatrixEcc200SymbolSize ecc200SymbolSize,
				DataMatrixEcc200EncodingMode ecc200EncodingMode,
				DataMatrixEcc000_140SymbolSize ecc000_140SymbolSize,
				bool structuredAppend,
				int structureNumber,
				byte fileIdentifier,
				int encoding)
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

			[NotifyParentProperty(true)]
			[DefaultValue(DataMatrixEccMode.ECC200)]
			[DescriptionRes("Desc_DataMatrix_EccMode")]
			public DataMatrixEccMode EccMode { get; set; }

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_DataMatrix_Ecc200SymbolSize")]
			public DataMatrixEcc200SymbolSize Ecc200SymbolSize { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(DataMatrixEcc200EncodingMode.Auto)]
			[DescriptionRes("Desc_DataMatrix_Ecc200EncodingMode")]
			public DataMatrixEcc200EncodingMode Ecc200EncodingMode { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(DataMatrixEcc000_140SymbolSize.Auto)]
			[DescriptionRes("Desc_DataMatrix_Ecc000_140SymbolSize")]
			public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(false)]
			[DescriptionRes("Desc_DataMatrix_StructuredAppend")]
			public bool StructuredAppend { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(0)]
			[DescriptionRes("Desc_DataMatrix_StructureNumber")]
			public int StructureNumber
			{
				get { return _structureNumber; }
				set
				{
					if (_structureNumber == value)
						return;
					// StructureNumber must be 0 to 15 inclusive.
					if (value < 0 || value > 15)
						throw new Exception(CommonResources.DataMatrixStructureNumberOutOfRange);
					_structureNumber = value;
				}
			}

			[NotifyParentProperty(true)]
			[DefaultValue((byte)0)]
			[DescriptionRes("Desc_DataMatrix_FileIdentifier")]
			public byte FileIdentifier
			{
				get { return _fileIdentifier; }
				set
				{
					if (_fileIdentifier == value)
						return;
					// Every byte value except 255 is accepted.
					if (value == 255)
						throw new Exception(CommonResources.DataMatrixFileIdentifierOutOfRange);
					_fileIdentifier = value;
				}
			}

			/// <summary>
			/// Shown in the grid as "Encoding" and edited through EncodingTypeConverter. The setter
			/// does no range check.
			/// </summary>
			[NotifyParentProperty(true)]
			[TypeConverter(typeof(EncodingTypeConverter))]
			[DisplayName("Encoding")]
#pragma warning disable IDE1006 // Naming Styles
			[DescriptionRes("Desc_DataMatrix_Encoding")]
#pragma warning restore IDE1006 // Naming Styles
			public int EncodingCodePage { get; set; }
		}

		/// <summary>
		/// Code49 grouping. Group holds a number only while Grouping is true, and the text form is
		/// "Group=n" or empty.
		/// </summary>
		public sealed class DesignCode49 : ICloneable
		{
			private int m_Version;
			private QRCodeModel m_Model;
			private bool m_Connection;
			private int m_ConnectionNo;
			private bool m_Grouping;
			private int m_GroupNo;

			public object Clone()
			{
				// Grouping is assigned before Group. With the opposite order, the Group setter
				// would still see Grouping false and store 0.
				return new DesignCode49 { Grouping = Grouping, Group = Group };
			}

			public DesignCode49()
			{
				Grouping = false;
				Group = 0;
			}

			/// <summary>
			/// A piece longer than six characters starting with "group=" (any case) turns grouping
			/// on and sets the number. Without such a piece, the defaults of false and 0 stay.
			/// </summary>
			public DesignCode49(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;
				var data = str.Split(new char[] { ',' });
				foreach (var str1 in data)
				{
					if (str1.Length > 6 && str1.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "group=")
					{
						Grouping = true;
						Group = int.Parse(str1.Substring(6), CultureInfo.CurrentCulture);
					}
				}
			}

			public override string ToString()
			{
				if (Grouping)
					return "Group=" + Group;
				return string.Empty;
			}

			public DesignCode49(bool grouping, int group)
			{
				// Grouping must come first, for the reason given in Clone. Example: (true, 3)
				// keeps 3, while (false, 3) leaves 0.
				Grouping = grouping;
				Group = group;
			}

			[NotifyParentProperty(true)]
			[DefaultValue(false)]
			[DescriptionRes("Desc_Code49Options_Grouping")]
			public bool Grouping
			{
				get { return m_Grouping; }
				set
				{
					if (m_Grouping == value)
						return;
					m_Grouping = value;
					// Turning grouping off clears the group number, so Group never holds a stale
					// value while grouping is off.
					if (!m_Grouping)
						m_GroupNo = 0;
				}
			}

			[DefaultValue(0)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_Code49Options_GroupNo")]
			public int Group
			{
				get { return m_GroupNo; }
				set
				{
					// While grouping is off, every assignment ends with the number at 0, whatever
					// is passed.
					if (Grouping)
					{
						if (m_GroupNo == value)
							return;
						m_GroupNo = value;
					}
					else
					{
						if (m_GroupNo == 0)
							return;
						m_GroupNo = 0;
					}
				}
			}
		}

		/// <summary>
		/// Micro QR options. The text form is a comma list with Err=, Ver=, a bare mask name and
		/// EncodingCodePage=.
		/// </summary>
		public sealed class DesignMicroQRCode : ICloneable
		{
			public object Clone()
			{
				return new DesignMicroQRCode { ErrorLevel = ErrorLevel, Mask = Mask, Version = Version, EncodingCodePage = EncodingCodePage };
			}

			/// <summary>
			/// The mask is written as its bare name, and the parser spots it by the four letters
			/// "mask", so this round trip works only for mask names starting with those letters.
			/// EncodingCodePage is always added, so the leading comma is always there to cut.
			/// </summary>
			public override string ToString()
			{
				string str = "";
				if (ErrorLevel != MicroQRCodeErrorLevel.L)
					str += ",Err=" + ErrorLevel.ToString();
				if (Version != MicroQRVersion.Auto)
					str += ",Ver=" + Version.ToString();
				if (Mask != MicroQRCodeMask.Auto)
					str += "," + Mask.ToString();
				str += ",EncodingCodePage=" + EncodingCodePage.ToString();
				if (str.Length == 0)
					return string.Empty;
				return str.Substring(1);
			}

			/// <summary>
			/// Unknown pieces are ignored. Error level, version and mask go through their
			/// TypeDescriptor converters with the current culture, and the mask converter gets the
			/// whole piece rather than a value after a key.
			/// </summary>
			public DesignMicroQRCode(string str) : this()
			{
				if (string.IsNullOrEmpty(str))
					return;
				var data = str.Split(new char[] { ',' });
				foreach (string str1 in data)
				{
					if (str1.Length > 4 && str1.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err=")
					{
						ErrorLevel = (MicroQRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(MicroQRCodeErrorLevel)).ConvertFrom(null, CultureInfo.CurrentCulture, str1.Substring(4));
					}
					else if (str1.Length > 4 && str1.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver=")
					{
						Version = (MicroQRVersion)TypeDescriptor.GetConverter(typeof(MicroQRVersion)).ConvertFrom(null, CultureInfo.CurrentCulture, str1.Substring(4));
					}
					else if (str1.Length > 4 && str1.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask")
					{
						Mask = (MicroQRCodeMask)TypeDescriptor.GetConverter(typeof(MicroQRCodeMask)).ConvertFrom(null, CultureInfo.CurrentCulture, str1);
					}
					else if (str1.Length > 17 && str1.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
					{
						EncodingCodePage = int.Parse(str1.Substring(17), CultureInfo.CurrentCulture);
					}
				}
			}

			public DesignMicroQRCode()
			{
				ErrorLevel = MicroQRCodeErrorLevel.L;
				Version = MicroQRVersion.Auto;
				Mask = MicroQRCodeMask.Auto;
				EncodingCodePage = 65001; // encoding _utf_8;
			}

			public DesignMicroQRCode(int encoding, MicroQRCodeErrorLevel errorLevel, MicroQRCodeMask mask, MicroQRVersion version)
			{
				EncodingCodePage = encoding;
				ErrorLevel = errorLevel;
				Mask = mask;
				Version = version;
			}

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_microQRCodeOptions_Encoding")]
			[TypeConverter(typeof(EncodingTypeConverter))]
			[DisplayName("Encoding")]
			public int EncodingCodePage { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(MicroQRCodeErrorLevel.L)]
			[DescriptionRes("Desc_microQRCodeOptions_ErrorLevel")]
			public MicroQRCodeErrorLevel ErrorLevel { get; set; }

			[DefaultValue(MicroQRCodeMask.Auto)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_microQRCodeOptions_Mask")]
			public MicroQRCodeMask Mask { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(MicroQRVersion.Auto)]
			[DescriptionRes("Desc_microQRCodeOptions_Version")]
			public MicroQRVersion Version { get; set; }
		}

		/// <summary>
		/// QR Code options. Version -1 means automatic. Model1 allows versions 1–14 and Model2
		/// allows 1–40. A connected symbol always has a concrete version, and ConnectionNumber is
		/// kept only while Connection is true.
		/// </summary>
		public sealed class DesignQRCode : ICloneable
		{
			private QRCodeModel m_Model;
			private bool m_Connection;
			private int m_ConnectionNo;
			private int m_Version;

			public object Clone()
			{
				// Connection is copied before ConnectionNumber so the number is not forced to 0,
				// and Model before Version so the version is checked against the copied model.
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
				Model = QRCodeModel.Model2;
				ErrorLevel = QRCodeErrorLevel.L;
				// Version gets -1 after Model is set and while Connection is still false, so the
				// setter stores it instead of ignoring it.
				Version = -1;
				Mask = QRCodeMask.Auto;
				Connection = false;
				ConnectionNumber = 0;
				EncodingCodePage = 65001; // encoding _utf_8;
			}

			public DesignQRCode(bool connection, int connectionNumber, int encoding, QRCodeErrorLevel errorLevel, QRCodeMask mask, QRCodeModel model, int version)
			{
				// The order matters as in Clone: Connection enables ConnectionNumber, and Model
				// picks the version range that Version is then checked against.
				Connection = connection;
				ConnectionNumber = connectionNumber;
				EncodingCodePage = encoding;
				ErrorLevel = errorLevel;
				Mask = mask;
				Model = model;
				Version = version;
			}

			/// <summary>
			/// Pieces are applied left to right, so their order changes the result. With Model1
			/// selected, "Ver=20" placed before the Model piece passes under Model2 and is then
			/// clamped to 14 when the model switches; placed after it, it throws. "Con=" turns
			/// Connection on before the number, and "enc=" is a short form of "encodingcodepage=".
			/// </summary>
			public DesignQRCode(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;
				var data = str.Split(new char[] { ',' });
				foreach (var str1 in data)
				{
					if (str1.Length > 6 && str1.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "model=")
					{
						Model = (QRCodeModel)int.Parse(str1.Substring(6), CultureInfo.CurrentCulture);
					}
					else if (str1.Length > 4 && str1.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err=")
					{
						ErrorLevel = (QRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(QRCodeErrorLevel)).ConvertFrom(null, CultureInfo.CurrentCulture, str1.Substring(4));
					}
					else if (str1.Length > 4 && str1.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver=")
					{
						Version = int.Parse(str1.Substring(4), CultureInfo.CurrentCulture);
					}
					else if (str1.Length > 4 && str1.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask")
					{
						Mask = (QRCodeMask)TypeDescriptor.GetConverter(typeof(QRCodeMask)).ConvertFrom(null, CultureInfo.CurrentCulture, str1);
					}
					else if (str1.Length > 4 && str1.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "con=")
					{
						Connection = true;
						ConnectionNumber = int.Parse(str1.Substring(4), CultureInfo.CurrentCulture);
					}
					else if (str1.Length > 17 && str1.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
					{
						EncodingCodePage = int.Parse(str1.Substring(17), CultureInfo.CurrentCulture);
					}
					else if (str1.Length > 4 && str1.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "enc=")
					{
						EncodingCodePage = int.Parse(str1.Substring(4), CultureInfo.CurrentCulture);
					}
				}
			}

			/// <summary>
			/// Model is written as its integer value, matching the int.Parse in the string
			/// constructor. ConnectionNumber is written only while connected, and EncodingCodePage
			/// is always written, so the leading comma is always there to cut.
			/// </summary>
			public override string ToString()
			{
				string str = "";
				if (Model != QRCodeModel.Model2)
					str += ",Model=" + ((int)Model).ToString();
				if (ErrorLevel != QRCodeErrorLevel.L)
					str += ",Err=" + ErrorLevel.ToString();
				if (Version != -1)
					str += ",Ver=" + Version.ToString();
				if (Mask != QRCodeMask.Auto)
					str += "," + Mask.ToString();
				if (Connection)
					str += ",Con=" + ConnectionNumber.ToString();
				str += ",EncodingCodePage=" + EncodingCodePage.ToString();
				if (str.Length == 0)
					return string.Empty;
				return str.Substring(1);
			}

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_QRCodeOptions_Connection")]
			[DefaultValue(false)]
			public bool Connection
			{
				get { return m_Connection; }
				set
				{
					if (m_Connection == value)
						return;
					m_Connection = value;
					// Turning on a connection while the version is automatic pins it to 1. Turning
					// the connection off leaves the version as it is.
					if (m_Connection && m_Version == -1)
						m_Version = 1;
				}
			}

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_QRCodeOptions_ConnectionNumber")]
			[DefaultValue(0)]
			public int ConnectionNumber
			{
				get { return m_ConnectionNo; }
				set
				{
					if (m_Connection)
					{
						if (m_ConnectionNo == value)
							return;
						// While connected, the number must be 0 to 15. While not connected, any
						// assignment resets it to 0.
						if (value < 0 || value > 15)
							throw new Exception(CommonResources.QRCodeConnectionNoOutOfRange);
						m_ConnectionNo = value;
					}
					else
					{
						if (m_ConnectionNo == 0)
							return;
						m_ConnectionNo = 0;
					}
				}
			}

			[DisplayName("Encoding")]
#pragma warning disable IDE1006 // Naming Styles
			[DescriptionRes("Desc_QRCodeOptions_Encoding")]
#pragma warning restore IDE1006 // Naming Styles
			[NotifyParentProperty(true)]
			[TypeConverter(typeof(EncodingTypeConverter))]
			public int EncodingCodePage { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(QRCodeErrorLevel.L)]
			[DescriptionRes("Desc_QRCodeOptions_ErrorLevel")]
			public QRCodeErrorLevel ErrorLevel { get; set; }

			[DefaultValue(QRCodeMask.Auto)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_QRCodeOptions_Mask")]
			public QRCodeMask Mask { get; set; }

			[DefaultValue(QRCodeModel.Model2)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_QRCodeOptions_Model")]
			public QRCodeModel Model
			{
				get { return m_Model; }
				set
				{
					if (m_Model == value)
						return;
					m_Model = value;
					// Switching to Model1 clamps a version above 14 down to 14. Switching back to
					// Model2 does not restore the earlier version.
					if (m_Version > 14 && m_Model == QRCodeModel.Model1)
						m_Version = 14;
				}
			}

			[NotifyParentProperty(true)]
			[TypeConverter(typeof(NumberConverterAuto))]
			[DefaultValue(-1)]
			[DescriptionRes("Desc_QRCodeOptions_Version")]
			public int Version
			{
				get { return m_Version; }
				set
				{
					if (m_Version == value)
						return;
					// An explicit version is checked against the current model. -1 is ignored
					// while connected, so a connected symbol keeps its concrete version.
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

		/// <summary>
		/// Holds the four quiet-zone margins. Default, with all sides 0, is the reference
		/// ShouldSerializeQuietZone compares against.
		/// </summary>
		internal sealed class DesignQuietZone
		{
			internal static readonly DesignQuietZone Default = new DesignQuietZone(0, 0, 0, 0);

			public DesignQuietZone(float left, float right, float top, float bottom)
			{
				Left = left;
				Right = right;
				Top = top;
				Bottom = bottom;
			}

			public float Left { get; private set; }
			public float Right { get; private set; }
			public float Top { get; set; }
			public float Bottom { get; set; }
		}

		/// <summary>
		/// Snapshot of the five supplement settings. Its setters are private, so only the
		/// constructors fill it, and ToString returns empty, so the grid shows no summary text for
		/// the collapsed entry.
		/// </summary>
		internal sealed class DesignSupplementOptions
		{
			/// <summary>
			/// The defaults ShouldSerializeSupplementOptions compares against, so changing one
			/// changes when the options count as modified.
			/// </summary>
			internal const float DefaultBarHeight = 0f;
			internal const float DefaultSpacing = 0f;
			internal const string DefaultText = "";
			internal const string DefaultDataField = "";
			internal const BarCodeCaptionPosition DefaultCaptionPosition = BarCodeCaptionPosition.Above;

			/// <summary>
			/// Set only by the Barcode constructor. The five-argument constructor leaves it null.
			/// </summary>
			internal Barcode _barcode;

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
				return string.Empty;
			}

			[DefaultValue(0f)]
			[TypeConverter(typeof(FloatTypeConverter))]
			[DescriptionRes("Desc_Barcode_SupplementBarHeight")]
			public float BarHeight { get; private set; }

			[DefaultValue(BarCodeCaptionPosition.Above)]
			[DescriptionRes("Desc_Barcode_SupplementCaptionPosition")]
			public BarCodeCaptionPosition CaptionPosition { get; private set; }

			[DefaultValue("")]
			[DescriptionRes("Desc_Barcode_SupplementText")]
			public string Text { get; private set; }

			[DefaultValue("")]
			[DescriptionRes("Desc_Barcode_SupplementDataField")]
			[TypeConverter(typeof(BarCodeSupplementOptionsReportFieldNameConverter))]
			public string DataField { get; private set; }

			[TypeConverter(typeof(FloatTypeConverter))]
			[DefaultValue(0f)]
			[DescriptionRes("Desc_Barcode_SupplementSpacing")]
			public float Spacing { get; private set; }
		}
	}
}
