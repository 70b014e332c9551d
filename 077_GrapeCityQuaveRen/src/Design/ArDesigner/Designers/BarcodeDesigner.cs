/*
 * Provides the design-time designer for a section-report Barcode control. In the property grid it
 * replaces the control's per-symbology option properties with designer-owned properties of nested
 * Design* types. Each designer getter builds a fresh Design* snapshot from the current Barcode
 * settings, and each setter copies an assigned snapshot's fields back onto the Barcode. Changes
 * therefore reach the control only when a whole object is assigned. The nested types print and
 * parse comma-separated option strings, check ranges in their setters and clone themselves, while
 * the ShouldSerialize methods report when a composite value differs from its defaults.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Component is cast to Barcode by the shortcut below, so this designer expects to be attached
	/// only to a Barcode component.
	/// </summary>
	internal sealed class BarcodeDesigner : ReportControlDesigner
	{
		#region Constants
		/// <summary>
		/// Each name must match a designer property declared in this class, because
		/// TypeDescriptor.CreateProperty binds to the designer type by name when these entries are
		/// added in PreFilterProperties.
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

		/// <summary>
		/// These component properties are removed before designer-bound properties with the same
		/// names are added. QuietZone and SupplementOptions are not listed here and are only added.
		/// </summary>
		private static readonly string[] RemovePropertyNames =
		{
			DataMatrixPropertyName,
			MicroQRCodePropertyName,
			QRCodePropertyName,
			Code49PropertyName,
            GS1CompositePropertyName,
			Code128PropertyName,
			MaxiCodePropertyName,
			MicroPDF417PropertyName,
			PDF417PropertyName,
			RssExpandedStackedProperyName
		};
		#endregion

		#region Get shortcuts

		/// <summary>
		/// Every designer property reads and writes through this cast, so it is valid only after
		/// Initialize has set Component.
		/// </summary>
		private Barcode Barcode
		{
			get { return (Barcode)Component; }
		}

		#endregion

		#region Initialize

		public override void Initialize(IComponent component)
		{
			// This must run first, because the Barcode shortcut reads Component and the base
			// initialization is what sets it.
			base.Initialize(component);

            // The three symbologies that carry a code page are given the shared default whenever
            // the designer attaches, replacing any value the component held at that point.
            Barcode.DataMatrix.EncodingCodePage = DdrDesigner.Designers.Barcode.BarcodeConstants.BarCodeEncodingDefault;
            Barcode.MicroQRCode.EncodingCodePage = DdrDesigner.Designers.Barcode.BarcodeConstants.BarCodeEncodingDefault;
            Barcode.QRCode.EncodingCodePage = DdrDesigner.Designers.Barcode.BarcodeConstants.BarCodeEncodingDefault;
		}

		#endregion

		/// <summary>
		/// The grid's property set is rebuilt in four steps: base filtering, removal of the
		/// component's own option properties, a float converter for BarHeight, and designer-bound
		/// properties added under the same names.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			// Removing these names first keeps the later Add calls from meeting an existing key
			// for the same name.
			foreach(string propertyName in RemovePropertyNames)
				properties.Remove(propertyName);

			// BarHeight stays the component's own property, and only its type converter is
			// replaced with FloatTypeConverter.
			string[] floatPropertyNames = new string[] { "BarHeight" };
			foreach (string propertyName in floatPropertyNames)
				ControlDesignersImpl.UpdatePropertyTypeConverter(properties, propertyName, typeof(FloatTypeConverter));

			// The descriptor is created against the designer's own type, so the grid reads and
			// writes the designer's SupplementOptions property. Hidden visibility keeps the
			// serializer from writing this designer-side value.
			properties.Add(SupplementOptionsPropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   SupplementOptionsPropertyName,
				   typeof(DesignSupplementOptions),
				   new Attribute[]
						{
							new CategoryAttribute("Appearance"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_Barcode_SupplementOptions"),
                            new TypeConverterAttribute(typeof(BarCodeSupplementOptionsConverter))
						}));

			// The four quiet-zone margins appear as one composite entry. ShouldSerializeQuietZone
			// reports whether any of them differs from zero.
			properties.Add(QuietZonePropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   QuietZonePropertyName,
				   typeof(DesignQuietZone),
				   new Attribute[]
						{
							new CategoryAttribute("Appearance"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_Barcode_QuietZone"),
                            new TypeConverterAttribute(typeof(BarCodeQuietZoneTypeConverter))
						}));

			// From here on, each symbology gets one Misc-category entry typed as its Design* class
			// and paired with its own converter and resource description.
			properties.Add(DataMatrixPropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   DataMatrixPropertyName,
				   typeof(DesignDataMatrix),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_DataMatrix"),
							new TypeConverterAttribute(typeof(DataMatrixConverter))
						}));

			properties.Add(MicroQRCodePropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   MicroQRCodePropertyName,
				   typeof(DesignMicroQRCode),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_MicroQRCode"),
							new TypeConverterAttribute(typeof(MicroQRCodeConverter))
						}));

			properties.Add(QRCodePropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   QRCodePropertyName,
				   typeof(DesignQRCode),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_QRCode"),
							new TypeConverterAttribute(typeof(QRCodeConverter))
						}));

			properties.Add(Code49PropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   Code49PropertyName,
				   typeof(DesignCode49),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_Code49"),
							new TypeConverterAttribute(typeof(Code49Converter))
						}));

			properties.Add(GS1CompositePropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
                   GS1CompositePropertyName,
                   typeof(DesignGS1Composite),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
                            new DescriptionRes("Desc_GS1Composite"),
                            new TypeConverterAttribute(typeof(GS1CompositeOptionsConverter))
						}));

            properties.Add(Code128PropertyName,
                TypeDescriptor.CreateProperty(
                   GetType(),
                   Code128PropertyName,
                   typeof(DesignCode128),
                   new Attribute[]
                        {
                            new CategoryAttribute("Misc"),
                            new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
                            new DescriptionRes("Desc_Code128"),
                            new TypeConverterAttribute(typeof(Code128Converter))
                        }));

			properties.Add(MaxiCodePropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   MaxiCodePropertyName,
				   typeof(DesignMaxiCode),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_MaxiCode"),
							new TypeConverterAttribute(typeof(MaxiCodeConverter))
						}));

			properties.Add(MicroPDF417PropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   MicroPDF417PropertyName,
				   typeof(DesignMicroPDF417),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_MicroPDF417"),
							new TypeConverterAttribute(typeof(MicroPDF417OptionsConverter))
						}));

			properties.Add(PDF417PropertyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   PDF417PropertyName,
				   typeof(DesignPDF417),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_PDF417"),
							new TypeConverterAttribute(typeof(PDF417Converter))
						}));

			properties.Add(RssExpandedStackedProperyName,
				TypeDescriptor.CreateProperty(
				   GetType(),
				   RssExpandedStackedProperyName,
				   typeof(DesignRssExpandedStacked),
				   new Attribute[]
						{
							new CategoryAttribute("Misc"),
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
							new DescriptionRes("Desc_RssExpandedStacked"),
							new TypeConverterAttribute(typeof(RssExpandedStackedConverter))
						}));
		}

		/// <summary>
		/// Only RowCount is carried. The getter returns a new object on every read, so editing that
		/// object alone does not reach the Barcode until it is assigned back through the setter.
		/// </summary>
		public DesignRssExpandedStacked RssExpandedStacked
		{
			get { return new DesignRssExpandedStacked(Barcode.RssExpandedStacked.RowCount); }
			set { Barcode.RssExpandedStacked.RowCount = value.RowCount; }
		}

		public DesignPDF417 PDF417
		{
			// The four-argument constructor reruns the range checks of Column, Row and ErrorLevel
			// on the Barcode's current values.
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
		/// The five-argument constructor applies the FileID, SegmentCount and SegmentIndex range
		/// checks to the values read from the Barcode.
		/// </summary>
		public DesignMicroPDF417 MicroPDF417
		{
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

		/// <summary>
		/// Only the mode is carried between the Barcode and the snapshot.
		/// </summary>
		public DesignMaxiCode MaxiCode
		{
			get { return new DesignMaxiCode(Barcode.MaxiCode.Mode); }
			set
			{
				Barcode.MaxiCode.Mode = value.Mode;
			}
		}

		/// <summary>
		/// Three integers are carried unchecked, because DesignCode128 has no range validation.
		/// </summary>
		public DesignCode128 Code128
		{
			get { return new DesignCode128(Barcode.Code128.Dpi, Barcode.Code128.BarAdjust, Barcode.Code128.ModuleSize); }
			set
			{
				Barcode.Code128.Dpi = value.Dpi;
				Barcode.Code128.BarAdjust = value.BarAdjust;
				Barcode.Code128.ModuleSize = value.ModuleSize;
			}
		}

        /// <summary>
        /// The constructor turns a null Value from the Barcode into an empty string. The setter
        /// passes the snapshot's Value through as it stands.
        /// </summary>
        public DesignGS1Composite GS1Composite
        {
            get { return new DesignGS1Composite(Barcode.GS1Composite.Type, Barcode.GS1Composite.Value); }
            set
            {
                Barcode.GS1Composite.Type = value.Type;
                Barcode.GS1Composite.Value = value.Value;
            }
        }

        /// <summary>
        /// The wizard is built by BarcodeWizard.CreateWizard with this designer as its argument.
        /// </summary>
        internal override DesignerActionUI.IWizardNavigator CreateWizardCore()
        {
            return GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.BarcodeWizard.CreateWizard(this);
        }

        /// <summary>
        /// The getter's constructor assigns Grouping before Group, so the Barcode's group number
        /// survives only when grouping is on; otherwise the snapshot shows 0.
        /// </summary>
        public DesignCode49 Code49
		{
			get { return new DesignCode49(Barcode.Code49.Grouping, Barcode.Code49.Group); }
			set
			{
				Barcode.Code49.Grouping = value.Grouping;
				Barcode.Code49.Group = value.Group;
			}
		}

		/// <summary>
		/// The eight-argument constructor is used, so the Barcode's code page is carried rather
		/// than the UTF-8 default. The setter copies all eight fields.
		/// </summary>
		public DesignDataMatrix DataMatrix
		{
			get { return new DesignDataMatrix(Barcode.DataMatrix.EccMode, Barcode.DataMatrix.Ecc200SymbolSize, Barcode.DataMatrix.Ecc200EncodingMode, Barcode.DataMatrix.Ecc000_140SymbolSize, Barcode.DataMatrix.StructuredAppend, Barcode.DataMatrix.StructureNumber, Barcode.DataMatrix.FileIdentifier,Barcode.DataMatrix.EncodingCodePage); }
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
			// The constructor takes the encoding first, matching the parameter order of
			// DesignMicroQRCode's four-argument constructor.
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
			get
			{
				// The seven-argument constructor sets Connection before ConnectionNumber and Model
				// before Version, so the Barcode's values pass through the snapshot's dependent
				// setters intact.
				return new DesignQRCode(Barcode.QRCode.Connection, Barcode.QRCode.ConnectionNumber, Barcode.QRCode.EncodingCodePage, Barcode.QRCode.ErrorLevel, Barcode.QRCode.Mask, Barcode.QRCode.Model, Barcode.QRCode.Version);
			}
			set
			{
                // For the GS1 QR style, a value that asks for connection or a model other than
                // Model2 is reset to Model2 without connection. Its version is then replaced by
                // the Barcode's current one. Connection is cleared before Version is assigned,
                // because the value's Version setter ignores -1 while connection is on.
                if (Barcode.Style == BarCodeStyle.GS1QRCode)
                {
                    if (value.Connection || value.Model != QRCodeModel.Model2)
                    {
                        value.Model = QRCodeModel.Model2;
                        value.Connection = false;
                        value.Version = Barcode.QRCode.Version;
                    }

                    // Clearing Connection on the value does not reset its stored number, so this
                    // line is what zeroes it. With Connection off, the setter's else branch stores
                    // 0.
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
		/// The four margins are passed in left, right, top, bottom order to match DesignQuietZone's
		/// constructor.
		/// </summary>
		private DesignQuietZone QuietZone
		{
			get
			{
				return new DesignQuietZone(Barcode.QuietZoneLeft, Barcode.QuietZoneRight, Barcode.QuietZoneTop, Barcode.QuietZoneBottom);
			}
			set
			{
				Barcode.QuietZoneLeft = value.Left;
				Barcode.QuietZoneRight = value.Right;
				Barcode.QuietZoneTop = value.Top;
				Barcode.QuietZoneBottom = value.Bottom;
			}
		}

		/// <summary>
		/// The getter passes the Barcode itself so the snapshot reads all five supplement fields.
		/// The setter copies them back one by one.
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
		/// Holds the row count for the expanded stacked symbology. Its string form is empty at the
		/// default of 2 and otherwise reads, for example, RowCount=4.
		/// </summary>
		public class DesignRssExpandedStacked : ICloneable
		{
			private int m_RowCount;

			/// <summary>
			/// A new instance is built through the RowCount setter, so the copied count passes the
			/// same 1 to 11 check.
			/// </summary>
			public object Clone()
			{
				DesignRssExpandedStacked clone = (DesignRssExpandedStacked)this;
				return new DesignRssExpandedStacked { RowCount = clone.RowCount };
			}

			public DesignRssExpandedStacked()
			{
				// This goes through the setter: the field starts at 0, so 2 differs, passes the
				// range check and is stored.
				RowCount = 2;
			}

			/// <summary>
			/// Items such as rowcount=4 are accepted in any letter case. Items of nine or fewer
			/// characters, or with other keys, are skipped. Example: "RowCount=4,x" gives RowCount
			/// 4, and "RowCount=abc" throws from int.Parse.
			/// </summary>
			public DesignRssExpandedStacked(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				foreach (string s in str.Split(','))
				{
					if (s.Length > 9 && s.Substring(0, 9).ToLower() == "rowcount=")
						RowCount = int.Parse(s.Substring(9));
				}
			}

			/// <summary>
			/// The default of 2 prints as an empty string, and any other count prints as
			/// RowCount=n, the form the string constructor reads back.
			/// </summary>
			public override string ToString()
			{
				if (this.RowCount != 2)
					return "RowCount=" + this.RowCount;
				return "";
			}

			public DesignRssExpandedStacked(int rowCount)
			{
				this.RowCount = rowCount;
			}

			[DefaultValue(2)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_RssExpandedStackedOptions_RowCount")]
			public int RowCount
			{
				get { return m_RowCount; }
				// Assigning the current value returns before the check. Any other value outside 1
				// to 11 throws with the resource message and leaves the previous count in place.
				set
				{
					if (m_RowCount == value)
						return;

					if ((value < 1) || (value > 11))
						throw new Exception(Resources.CommonResources.RssExpandedStackedOutOfRange);
					else
						m_RowCount = value;
				}
			}
		}

		/// <summary>
		/// PDF417 layout options in which -1 marks Column, Row and ErrorLevel as unset. Unset
		/// values skip the range checks and are left out of the string form.
		/// </summary>
		public sealed class DesignPDF417 : ICloneable
		{
			private int _segmentIndex;
			private int _segmentCount;
			private int _fileID;

			#region Fields

			private int m_Col;
			private int m_Row;
			private int m_ErrorLevel;

			#endregion

			/// <summary>
			/// The new object receives all four values through the setters, so each number is
			/// range-checked again.
			/// </summary>
			public object Clone()
			{
				var clone = (DesignPDF417)this;
				return new DesignPDF417()
				{
					Column = clone.Column,
					ErrorLevel = clone.ErrorLevel,
					Row = clone.Row,
					Type = clone.Type
				};
			}

			#region Constructors

			public DesignPDF417()
			{
				// The fields are set directly rather than through the setters, so the -1 starting
				// values skip the range checks.
				m_ErrorLevel = m_Row = m_Col = -1;
				this.Type = PDF417Type.Normal;
			}

			/// <summary>
			/// Each set item is appended with a leading comma and the first comma is dropped at the
			/// end. Example: Column 5, Row -1, ErrorLevel 2 and a non-Normal Type give
			/// ",Col=5,Err=2,Simple", returned as "Col=5,Err=2,Simple". An all-default object
			/// returns an empty string.
			/// </summary>
			public override string ToString()
			{
				string str = "";
				if (m_Col != -1)
					str = str + ",Col=" + m_Col;
				if (m_Row != -1)
					str = str + ",Row=" + m_Row;
				if (m_ErrorLevel != -1)
					str = str + ",Err=" + m_ErrorLevel;
				if (this.Type != PDF417Type.Normal)
				{
					str += ",Simple";
				}
				if (str.Length == 0)
					return string.Empty;
				return str.Substring(1);
			}

			/// <summary>
			/// The first three letters of each item are the key and the number starts at the fifth
			/// character, skipping the separator. Items under five characters are ignored. Example:
			/// "Col=12,Row=20,Simple" sets Column 12, Row 20 and Type Simple. Numbers use the
			/// current culture and go through the normal range checks.
			/// </summary>
			public DesignPDF417(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				foreach (string s in str.Split(','))
				{
					if (s.Length >= 5)
					{
						string val = s.Substring(0, 3).ToLower(CultureInfo.CurrentCulture);
						if (val == "col")
							this.Column = int.Parse(s.Substring(4), CultureInfo.CurrentCulture);
						else if (val == "row")
							this.Row = int.Parse(s.Substring(4), CultureInfo.CurrentCulture);
						else if (val == "err")
							this.ErrorLevel = int.Parse(s.Substring(4), CultureInfo.CurrentCulture);
						else if (s.ToLower(CultureInfo.CurrentCulture) == "simple")
							this.Type = PDF417Type.Simple;
					}
				}
			}

			/// <summary>
			/// This constructor does not chain to the default one, so each field starts at 0. The
			/// setters then store and check every argument, including -1.
			/// </summary>
			public DesignPDF417(int column, int row, int errorLevel, PDF417Type type)
			{
				this.Column = column;
				this.Row = row;
				this.ErrorLevel = errorLevel;
				this.Type = type;
			}

			#endregion

			#region Properties

			/// <summary>
			/// The allowed values are -1 and 1 to 30. Any other new value throws the column range
			/// message.
			/// </summary>
			[TypeConverter(typeof(NumberConverterAuto))]
			[DefaultValue(-1)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_PDF417Options_Column")]
			public int Column
			{
				get
				{
					return m_Col;
				}

				set
				{
					if (m_Col == value)
						return;
					m_Col = value;

					if (m_Col != -1)
						if ((m_Col < 1) || (m_Col > 30))
							throw new Exception(Resources.CommonResources.PDF417ColOutOfRange);
				}
			}

			/// <summary>
			/// The allowed values are -1 and 3 to 90. Any other new value throws the row range
			/// message.
			/// </summary>
			[TypeConverter(typeof(NumberConverterAuto))]
			[DefaultValue(-1)]
			[DescriptionRes("Desc_PDF417Options_Row")]
			[NotifyParentProperty(true)]
			public int Row
			{
				get
				{
					return m_Row;
				}

				set
				{
					if (m_Row == value)
						return;
					m_Row = value;

					if (m_Row != -1)
						if ((m_Row < 3) || (m_Row > 90))
							throw new Exception(Resources.CommonResources.PDF417RowOutOfRange);
				}
			}

			/// <summary>
			/// The allowed values are -1 and 0 to 8. Any other new value throws the error-level
			/// range message.
			/// </summary>
			[TypeConverter(typeof(NumberConverterAuto))]
			[NotifyParentProperty(true)]
			[DefaultValue(-1)]
			[DescriptionRes("Desc_PDF417Options_ErrorLevel")]
			public int ErrorLevel
			{
				get
				{
					return m_ErrorLevel;
				}

				set
				{
					if (m_ErrorLevel == value)
						return;
					m_ErrorLevel = value;

					if (m_ErrorLevel != -1)
						if ((m_ErrorLevel < 0) || (m_ErrorLevel > 8))
							throw new Exception(Resources.CommonResources.PDF417ErrorLevelOutOfRange);
				}
			}

			/// <summary>
			/// ToString writes "Simple" for any Type other than Normal, and the parser maps only
			/// "simple" back.
			/// </summary>
			[DescriptionRes("Desc_PDF417Options_Type")]
			[NotifyParentProperty(true)]
			[DefaultValue(PDF417Type.Normal)]
			public PDF417Type Type { get; set; }

			#endregion
		}

		/// <summary>
		/// Holds the Micro PDF417 options. Segment and file numbers are range-checked, while the
		/// two enum options take any value.
		/// </summary>
		public sealed class DesignMicroPDF417 : ICloneable
		{
			private int _fileID;
			private int _segmentIndex;
			private int _segmentCount;


			/// <summary>
			/// Values are copied through the setters, so FileID, SegmentCount and SegmentIndex are
			/// checked again on the new object.
			/// </summary>
			public object Clone()
			{
				var clone = (DesignMicroPDF417)this;
				return new DesignMicroPDF417()
				{
					CompactionMode = clone.CompactionMode,
					FileID = clone.FileID,
					SegmentCount = clone.SegmentCount,
					SegmentIndex = clone.SegmentIndex,
					Version = clone.Version
				};
			}

			/// <summary>
			/// Non-default items are joined with ", " and the first two characters are dropped.
			/// Example: SegmentIndex 1, SegmentCount 3 and FileID 7 give ", SegmentIndex=1,
			/// SegmentCount=3, FileID=7", returned as "SegmentIndex=1, SegmentCount=3, FileID=7".
			/// All defaults leave the builder empty, which returns an empty string.
			/// </summary>
			public override string ToString()
			{
				var options = new StringBuilder();
				if (this.CompactionMode != MicroPDF417SymbolCompactionMode.Auto)
					options.Append(string.Format(", {0}={1}", "CompactionMode", this.CompactionMode));
				if (this.Version != MicroPDF417SymbolVersion.ColumnPriorAuto)
					options.Append(string.Format(", {0}={1}", "Version", this.Version));
				if (this.SegmentIndex != 0)
					options.Append(string.Format(", {0}={1}", "SegmentIndex", this.SegmentIndex));
				if (this.SegmentCount != 0)
					options.Append(string.Format(", {0}={1}", "SegmentCount", this.SegmentCount));
				if (this.FileID != 0)
					options.Append(string.Format(", {0}={1}", "FileID", this.FileID));

				if (options.Length > 2)
					return options.ToString().Substring(2);
				return string.Empty;
			}

			public DesignMicroPDF417()
			{
				// Assigning 0 to the three counters returns early in each setter, because their
				// fields already start at 0.
				this.SegmentCount = 0;
				this.SegmentIndex = 0;
				this.FileID = 0;
				this.CompactionMode = MicroPDF417SymbolCompactionMode.Auto;
				this.Version = MicroPDF417SymbolVersion.ColumnPriorAuto;
			}


			/// <summary>
			/// Each numeric argument goes through its setter's check, so an out-of-range value from
			/// the Barcode throws here.
			/// </summary>
			public DesignMicroPDF417(MicroPDF417SymbolCompactionMode compactionMode,
		   int fileID,
		   int segmentCount,
		   int segmentIndex,
		   MicroPDF417SymbolVersion version)
			{
				this.CompactionMode = compactionMode;
				this.FileID = fileID;
				this.SegmentCount = segmentCount;
				this.SegmentIndex = segmentIndex;
				this.Version = version;
			}

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_MicroPDF417_CompactionMode")]
			[DefaultValue(MicroPDF417SymbolCompactionMode.Auto)]
			public MicroPDF417SymbolCompactionMode CompactionMode { get; set; }

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_MicroPDF417_FileID")]
			[DefaultValue(0)]
			public int FileID
			{
				get { return _fileID; }
				// The allowed range is 0 to 899. Outside it the setter throws and the stored value
				// is unchanged.
				set
				{
				  if (_fileID == value)
					return;
				  if (value < 0 || value > 899)
					throw new Exception(Resources.CommonResources.MicroPDF417FileIDOutOfRange);
				  _fileID = value;
				}
			}

			[DefaultValue(0)]
			[DescriptionRes("Desc_MicroPDF417_SegmentCount")]
			[NotifyParentProperty(true)]
			public int SegmentCount
			{
				get { return _segmentCount; }
				// The allowed range is 0 to 99999. An equal value returns before the check.
				set
				{
                    if (_segmentCount == value)
                        return;
                    if (value < 0 || value > 99999)
                        throw new Exception(Resources.CommonResources.MicroPDF417SegmentCountOutOfRange);
				    _segmentCount = value;
				}
			}

			[DefaultValue(0)]
			[DescriptionRes("Desc_MicroPDF417_SegmentIndex")]
			[NotifyParentProperty(true)]
			public int SegmentIndex
			{
				get { return _segmentIndex; }
				// The allowed range is 0 to 99998, one below the SegmentCount maximum.
				set
				{
				  if (_segmentIndex == value)
					return;
				  if (value < 0 || value > 99998)
					throw new Exception(Resources.CommonResources.MicroPDF417SegmentIndexOutOfRange);
				  _segmentIndex = value;
				}
			}

			[DescriptionRes("Desc_MicroPDF417_SymbolVersion")]
			[DefaultValue(MicroPDF417SymbolVersion.ColumnPriorAuto)]
			[NotifyParentProperty(true)]
			public MicroPDF417SymbolVersion Version { get; set; }
		}

		/// <summary>
		/// Holds the MaxiCode mode, with Mode4 as the default that prints as an empty string.
		/// </summary>
		public sealed class DesignMaxiCode : ICloneable
		{
			private int _segmentIndex;
			private int _segmentCount;
			private int _fileID;

			public object Clone()
			{
				// Only Mode is copied, since it is the one public value this class exposes.
				return new DesignMaxiCode { Mode = this.Mode };
			}

			/// <summary>
			/// Example: a mode other than Mode4 prints as "Mode=" followed by its enum name. Mode4
			/// returns an empty string.
			/// </summary>
			public override string ToString()
			{
				if (this.Mode != MaxiCodeMode.Mode4)
					return "Mode=" + this.Mode.ToString();
				return string.Empty;
			}

			/// <summary>
			/// The whole string is read as one item. Text longer than five characters that starts
			/// with Mode= in any case has its remainder parsed by Enum.Parse, which throws on an
			/// unknown name. Any other text keeps Mode4.
			/// </summary>
			public DesignMaxiCode(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				if (str.Length > 5)
				{
					if (str.StartsWith("Mode=", StringComparison.OrdinalIgnoreCase))
						this.Mode = (MaxiCodeMode)Enum.Parse(typeof(MaxiCodeMode), str.Substring(5));
				}
			}

			public DesignMaxiCode()
			{
				this.Mode = MaxiCodeMode.Mode4;
			}

			public DesignMaxiCode(MaxiCodeMode mode)
			{
				this.Mode = mode;
			}

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_MaxiCode_Mode")]
			[DefaultValue(MaxiCodeMode.Mode4)]
			public MaxiCodeMode Mode { get; set; }
		}

		/// <summary>
		/// Holds three integer options for Code 128 with no range checks. The string form is
		/// semicolon-separated rather than comma-separated.
		/// </summary>
		public sealed class DesignCode128 : ICloneable
		{
			/// <summary>
			/// Copies the three integers into a new instance through its object initializer.
			/// </summary>
			public object Clone()
			{
				var clone = (DesignCode128)this;
				return new DesignCode128
				{
					BarAdjust = clone.BarAdjust,
					Dpi = clone.Dpi,
					ModuleSize = clone.ModuleSize
				};
			}

			public DesignCode128()
			{
				this.Dpi = 0;
				this.BarAdjust = 0;
				this.ModuleSize = 0;
			}

			public DesignCode128(string options)
				: this()
			{
				// Parsing starts from the all-zero defaults, so any field the string cannot supply
				// stays 0.
				PopulateOptions(options);
			}

			/// <summary>
			/// The expected form is dpi;barAdjust;moduleSize in invariant culture. Any parse error
			/// or missing part is swallowed, and the fields read before the failure are kept.
			/// Example: "300;2" sets Dpi 300 and BarAdjust 2, then the missing third part throws,
			/// the error is caught, and ModuleSize stays 0.
			/// </summary>
			private void PopulateOptions(string options)
			{
				if (string.IsNullOrEmpty(options))
					return;
				var temp = options.Split(';');
				try
				{
					Dpi = int.Parse(temp[0], CultureInfo.InvariantCulture);
					BarAdjust = int.Parse(temp[1], CultureInfo.InvariantCulture);
					ModuleSize = int.Parse(temp[2], CultureInfo.InvariantCulture);
				}
				catch (Exception) { }
			}

			/// <summary>
			/// All three values are stored as given. This is the form the designer's getter uses.
			/// </summary>
			public DesignCode128(int dpi, int barAdjust, int moduleSize)
			{
				this.Dpi = dpi;
				this.BarAdjust = barAdjust;
				this.ModuleSize = moduleSize;
			}

			[DescriptionRes("Desc_Code128Options_Dpi")]
			[DefaultValue(0)]
			public int Dpi { get; set; }

			[DescriptionRes("Desc_Code128Options_BarAdjust")]
			[DefaultValue(0)]
			public int BarAdjust { get; set; }

			[DefaultValue(0)]
			[DescriptionRes("Desc_Code128Options_ModuleSize")]
			public int ModuleSize { get; set; }

			/// <summary>
			/// All three numbers are always written, even at default. Example: defaults give
			/// "0;0;0", which PopulateOptions reads back to the same values.
			/// </summary>
			public override string ToString()
			{
				return string.Empty
					+ Dpi.ToString(CultureInfo.InvariantCulture) + ";"
					+ BarAdjust.ToString(CultureInfo.InvariantCulture) + ";"
					+ ModuleSize.ToString(CultureInfo.InvariantCulture);
			}
		}

        /// <summary>
        /// Holds the GS1 composite type and its value text.
        /// </summary>
        public sealed class DesignGS1Composite : ICloneable
        {
            /// <summary>
            /// Type and Value are copied as they stand. The string is shared between the two
            /// objects rather than duplicated.
            /// </summary>
            public object Clone()
            {
                var clone = (DesignGS1Composite)this;
                return new DesignGS1Composite
                {
                    Type = clone.Type,
                    Value = clone.Value
                };
            }

            /// <summary>
            /// Items are joined with ", " and the leading two characters are dropped. Example: Type
            /// None with Value "abc" gives ", Value=abc", returned as "Value=abc". A null or empty
            /// Value is left out.
            /// </summary>
            public override string ToString()
            {
                var options = new StringBuilder();
                if (this.Type != GS1CompositeType.None)
                    options.Append(string.Format(", {0}={1}", "Type", this.Type));
                if (!string.IsNullOrEmpty(this.Value))
                    options.Append(string.Format(", {0}={1}", "Value", this.Value));
                if (options.Length > 2)
                    return options.ToString().Substring(2);
                return string.Empty;
            }

            /// <summary>
            /// Starting at an empty string makes a default-constructed object match the
            /// DefaultValue("") on Value.
            /// </summary>
            private string _value = string.Empty;

            public DesignGS1Composite()
            {
            }

            /// <summary>
            /// The null guard exists only here, so a null passed to the constructor becomes an
            /// empty string.
            /// </summary>
            public DesignGS1Composite(GS1CompositeType type, string value)
                : this()
            {
                Type = type;
                Value = (value ?? string.Empty);
            }

            [DefaultValue(GS1CompositeType.None)]
            [DescriptionRes("Desc_GS1Composite_Type")]
            [NotifyParentProperty(true)]
            public GS1CompositeType Type { get; set; }

            [NotifyParentProperty(true)]
            [DescriptionRes("Desc_GS1Composite_Value")]
            [DefaultValue("")]
            public string Value
            {
                get { return _value; }
    		    // The setter stores any differing value as given, including null. Only the
    		    // constructor substitutes an empty string.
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
        /// Data Matrix options, including a code page that starts as UTF-8. The string form always
        /// lists that code page, even when everything else is at default.
        /// </summary>
        public sealed class DesignDataMatrix : ICloneable
		{
			private int _structureNumber;
			private byte _fileIdentifier;
			private int _encoding;

			#region Constants
			/// <summary>
			/// These names serve as the keys written by ToString and searched for by the string
			/// constructor. They are also exposed internally.
			/// </summary>
			internal const string EccModePropertyName = "EccMode";
			internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
			internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
			internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";
			internal const string StructuredAppendPropertyName = "StructuredAppend";
			internal const string StructureNumberPropertyName = "StructureNumber";
			internal const string FileIdentifierPropertyName = "FileIdentifier";
			internal const string EncodingPropertyName = "EncodingCodePage";
			#endregion

			/// <summary>
			/// Every field is copied through its setter, including the code page, so
			/// StructureNumber and FileIdentifier are range-checked again.
			/// </summary>
			public object Clone()
			{
				var clone = (DesignDataMatrix)this;
				return new DesignDataMatrix
				{
					Ecc000_140SymbolSize = clone.Ecc000_140SymbolSize,
					Ecc200EncodingMode = clone.Ecc200EncodingMode,
					Ecc200SymbolSize = clone.Ecc200SymbolSize,
					EccMode = clone.EccMode,
					FileIdentifier = clone.FileIdentifier,
					StructureNumber = clone.StructureNumber,
					StructuredAppend = clone.StructuredAppend,
                    EncodingCodePage = clone.EncodingCodePage
				};
			}

            /// <summary>
            /// UTF-8's code page, 65001. A field initializer runs before any constructor body, so
            /// every constructor can read it.
            /// </summary>
            private int _defaultEncoding = System.Text.Encoding.UTF8.CodePage;

			public DesignDataMatrix()
			{
                EccMode = DataMatrixEccMode.ECC200;
                Ecc200SymbolSize = DataMatrixEcc200SymbolSize.SquareAuto;
                Ecc200EncodingMode = DataMatrixEcc200EncodingMode.Auto;
                Ecc000_140SymbolSize = DataMatrixEcc000_140SymbolSize.Auto;
                StructuredAppend = false;
                StructureNumber = 0;
                FileIdentifier = 0;
                // The code page is the last default set, and the string constructor may replace it
                // afterwards.
                EncodingCodePage = this._defaultEncoding;
			}

			/// <summary>
			/// Each item is searched for every key rather than matched at its start, because
			/// ToString joins items with ", " and split items keep a leading space. The value
			/// begins one character past the key, skipping '='. Example: " StructureNumber=3" finds
			/// the key at index 1 and parses "3". Bad text throws from the parse calls or the range
			/// checks.
			/// </summary>
			public DesignDataMatrix(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				foreach (string item in str.Split(','))
				{
					int valuePos = -1;
					if ((valuePos = item.IndexOf(EccModePropertyName, StringComparison.InvariantCulture)) >= 0)
						EccMode = (DataMatrixEccMode)Enum.Parse(typeof(DataMatrixEccMode), item.Substring(valuePos + EccModePropertyName.Length + 1));
					if ((valuePos = item.IndexOf(Ecc200SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc200SymbolSize = (DataMatrixEcc200SymbolSize)Enum.Parse(typeof(DataMatrixEcc200SymbolSize), item.Substring(valuePos + Ecc200SymbolSizePropertyName.Length + 1));
					if ((valuePos = item.IndexOf(Ecc200EncodingModePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc200EncodingMode = (DataMatrixEcc200EncodingMode)Enum.Parse(typeof(DataMatrixEcc200EncodingMode), item.Substring(valuePos + Ecc200EncodingModePropertyName.Length + 1));
					if ((valuePos = item.IndexOf(Ecc000_140SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
						Ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)Enum.Parse(typeof(DataMatrixEcc000_140SymbolSize), item.Substring(valuePos + Ecc000_140SymbolSizePropertyName.Length + 1));
					if ((valuePos = item.IndexOf(StructuredAppendPropertyName, StringComparison.InvariantCulture)) >= 0)
						this.StructuredAppend = bool.Parse(item.Substring(valuePos + StructuredAppendPropertyName.Length + 1));
					if ((valuePos = item.IndexOf(StructureNumberPropertyName, StringComparison.InvariantCulture)) >= 0)
						StructureNumber = int.Parse(item.Substring(valuePos + StructureNumberPropertyName.Length + 1));
					if ((valuePos = item.IndexOf(FileIdentifierPropertyName, StringComparison.InvariantCulture)) >= 0)
						FileIdentifier = byte.Parse(item.Substring(valuePos + FileIdentifierPropertyName.Length + 1));
					if ((valuePos = item.IndexOf(EncodingPropertyName, StringComparison.InvariantCulture)) >= 0)
						EncodingCodePage = int.Parse(item.Substring(valuePos + EncodingPropertyName.Length + 1));
				}
			}

			/// <summary>
			/// Non-default settings are listed with ", " separators, and the code page is always
			/// appended. Example: StructureNumber 2 with other defaults gives "StructureNumber=2,
			/// EncodingCodePage=65001", and an all-default object gives "EncodingCodePage=65001".
			/// </summary>
			public override string ToString()
			{
				var options = new StringBuilder();
				if (this.EccMode != DataMatrixEccMode.ECC200)
					options.Append(string.Format(", {0}={1}", EccModePropertyName, this.EccMode));
				if (this.Ecc200SymbolSize != DataMatrixEcc200SymbolSize.SquareAuto)
					options.Append(string.Format(", {0}={1}", Ecc200SymbolSizePropertyName, this.Ecc200SymbolSize));
				if (this.Ecc200EncodingMode != DataMatrixEcc200EncodingMode.Auto)
					options.Append(string.Format(", {0}={1}", Ecc200EncodingModePropertyName, this.Ecc200EncodingMode));
				if (this.Ecc000_140SymbolSize != DataMatrixEcc000_140SymbolSize.Auto)
					options.Append(string.Format(", {0}={1}", Ecc000_140SymbolSizePropertyName, this.Ecc000_140SymbolSize));
				if (this.StructuredAppend)
					options.Append(string.Format(", {0}={1}", StructuredAppendPropertyName, this.StructuredAppend));
				if (this.StructureNumber != 0)
					options.Append(string.Format(", {0}={1}", StructureNumberPropertyName, this.StructureNumber));
				if (this.FileIdentifier != 0)
					options.Append(string.Format(", {0}={1}", FileIdentifierPropertyName, this.FileIdentifier));
                options.Append(string.Format(", {0}={1}", EncodingPropertyName, this.EncodingCodePage));

                if (options.Length > 2)
					return options.ToString().Substring(2);
				return string.Empty;
			}

			/// <summary>
			/// The seven-argument form falls back to the UTF-8 default code page instead of taking
			/// one.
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
				this.EccMode = eccMode;
				this.Ecc200SymbolSize = ecc200SymbolSize;
				this.Ecc200EncodingMode = ecc200EncodingMode;
				this.Ecc000_140SymbolSize = ecc000_140SymbolSize;
				this.StructuredAppend = structuredAppend;
				this.FileIdentifier = fileIdentifier;
				this.StructureNumber = structureNumber;
                this.EncodingCodePage = this._defaultEncoding;
			}
			
			/// <summary>
			/// The designer's getter uses this form to carry the Barcode's own code page.
			/// </summary>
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
				this.EccMode = eccMode;
				this.Ecc200SymbolSize = ecc200SymbolSize;
				this.Ecc200EncodingMode = ecc200EncodingMode;
				this.Ecc000_140SymbolSize = ecc000_140SymbolSize;
				this.StructuredAppend = structuredAppend;
				this.FileIdentifier = fileIdentifier;
				this.EncodingCodePage = encoding;
				this.StructureNumber = structureNumber;
			}

			[DescriptionRes("Desc_DataMatrix_EccMode")]
			[DefaultValue(DataMatrixEccMode.ECC200)]
			[NotifyParentProperty(true)]
			public DataMatrixEccMode EccMode { get; set; }

			/// <summary>
			/// Unlike its neighbours this property carries no DefaultValue attribute. The
			/// constructors still start it at SquareAuto.
			/// </summary>
			[DescriptionRes("Desc_DataMatrix_Ecc200SymbolSize")]
			[NotifyParentProperty(true)]
			public DataMatrixEcc200SymbolSize Ecc200SymbolSize { get; set; }

			[DescriptionRes("Desc_DataMatrix_Ecc200EncodingMode")]
			[DefaultValue(DataMatrixEcc200EncodingMode.Auto)]
			[NotifyParentProperty(true)]
			public DataMatrixEcc200EncodingMode Ecc200EncodingMode { get; set; }

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_DataMatrix_Ecc000_140SymbolSize")]
			[DefaultValue(DataMatrixEcc000_140SymbolSize.Auto)]
			public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize { get; set; }

            [DefaultValue(false)]
			[DescriptionRes("Desc_DataMatrix_StructuredAppend")]
            [NotifyParentProperty(true)]
		    public bool StructuredAppend { get; set; }

            [DefaultValue(0)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_DataMatrix_StructureNumber")]
			public int StructureNumber
			{
				get { return _structureNumber; }
				// The allowed range is 0 to 15. An equal value returns before the check, and any
				// other out-of-range value throws.
				set
				{
					if (_structureNumber == value)
						return;
					if (value < 0 || value > 15)
						throw new Exception(Resources.CommonResources.DataMatrixStructureNumberOutOfRange);
					_structureNumber = value;
				}
			}

			[DescriptionRes("Desc_DataMatrix_FileIdentifier")]
			[NotifyParentProperty(true)]
			[DefaultValue((byte)0)]
			public byte FileIdentifier
			{
				get { return _fileIdentifier; }
				// Every byte except 0xFF (255) is accepted. That value throws the file identifier
				// message.
				set
				{
					if (_fileIdentifier == value)
						return;
					if (value == 0xFF)
						throw new Exception(Resources.CommonResources.DataMatrixFileIdentifierOutOfRange);
					_fileIdentifier = value;
				}
			}

            /// <summary>
            /// The grid shows this integer code page under the name Encoding, converted by
            /// EncodingTypeConverter. It has no DefaultValue attribute.
            /// </summary>
            [TypeConverter(typeof(EncodingTypeConverter))]
            [DisplayName("Encoding")]
            [DescriptionRes("Desc_DataMatrix_Encoding")]
            [NotifyParentProperty(true)]
		    public int EncodingCodePage { get; set; }
		}

		/// <summary>
		/// Code 49 grouping options, where the group number is forced to 0 whenever grouping is
		/// off.
		/// </summary>
		public sealed class DesignCode49 : ICloneable
		{
			/// <summary>
			/// Grouping is assigned before Group in the initializer, so a nonzero group survives
			/// the copy.
			/// </summary>
			public object Clone()
			{
				var clone = (DesignCode49)this;
				return new DesignCode49
				{
					Grouping = clone.Grouping,
					Group = clone.Group
				};
			}

			#region Fields

			private int					m_Version;
			private QRCodeModel			m_Model;
			private bool				m_Connection;
			private int					m_ConnectionNo;
			/// <summary>
			/// Cleared by the Grouping setter and kept at 0 by the Group setter while grouping is
			/// off.
			/// </summary>
			private bool				m_Grouping;
			private int					m_GroupNo;

			#endregion

			#region Constructors

			public DesignCode49()
			{
				this.Grouping = false;
				this.Group = 0;
			}

			/// <summary>
			/// Only items of the form group=n, in any letter case, are read. Each one turns
			/// grouping on before storing the number. Example: "Group=3" gives Grouping true and
			/// Group 3, and an empty string leaves grouping off.
			/// </summary>
			public DesignCode49(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				foreach (var s in str.Split(','))
				{
					if (s.Length > 6 && s.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "group=")
					{
						this.Grouping = true;
						this.Group = int.Parse(s.Substring(6), CultureInfo.CurrentCulture);
					}
				}
			}

			/// <summary>
			/// Example: grouping on with group 3 prints "Group=3". Grouping off prints an empty
			/// string whatever Group holds.
			/// </summary>
			public override string ToString()
			{
                if (this.Grouping)
                    return "Group=" + this.Group;
                return string.Empty;
			}

			public DesignCode49(
				bool grouping,
				int group)
			{
				// Grouping must come first: with grouping off, the Group setter discards the
				// number and keeps 0.
				this.Grouping = grouping;
				this.Group = group;
			}

			#endregion

			#region Properties

			[DescriptionRes("Desc_Code49Options_Grouping")]
			[NotifyParentProperty(true)]
			[DefaultValue(false)]
			public bool Grouping
			{
				get
				{
					return m_Grouping;
				}

				// Turning grouping off also resets the group number to 0. Turning it on leaves the
				// number as it is.
				set
				{
					if (m_Grouping == value)
						return;
					m_Grouping = value;
					if (!m_Grouping)
						m_GroupNo = 0;
				}
			}

			[NotifyParentProperty(true)]
			[DefaultValue(0)]
			[DescriptionRes("Desc_Code49Options_GroupNo")]
			public int Group
			{
				get
				{
					return m_GroupNo;
				}

				// With grouping on, any value is stored without a range check. With grouping off,
				// every value is replaced by 0. Example: with Grouping false, assigning 5 leaves
				// Group at 0.
				set
				{
					if (this.Grouping)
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

			#endregion
		}

        /// <summary>
        /// Micro QR options with an integer code page. The code page is always written in the
        /// string form.
        /// </summary>
        public sealed class DesignMicroQRCode : ICloneable
		{
			/// <summary>
			/// Copies the four options through plain auto-property setters, so nothing is
			/// rechecked.
			/// </summary>
			public object Clone()
			{
				var clone = (DesignMicroQRCode)this;
				return new DesignMicroQRCode
				{
					ErrorLevel = clone.ErrorLevel,
					Mask = clone.Mask,
					Version = clone.Version,
                    EncodingCodePage = clone.EncodingCodePage
                };
			}

			/// <summary>
			/// Items are prefixed with a comma and the first comma is dropped. The mask is written
			/// as its bare enum name. Example: ErrorLevel M with other settings at default gives
			/// "Err=M,EncodingCodePage=65001". Because the code page is always appended, the result
			/// is never empty.
			/// </summary>
			public override string ToString()
			{
				string str = "";
				if (this.ErrorLevel != MicroQRCodeErrorLevel.L)
					str = str + ",Err=" + this.ErrorLevel;
				if (this.Version != MicroQRVersion.Auto)
					str = str + ",Ver=" + this.Version;
				if (this.Mask != MicroQRCodeMask.Auto)
					str = str + "," + this.Mask;
                str = str + ",EncodingCodePage=" + this.EncodingCodePage;
				if (str.Length == 0)
					return string.Empty;
				return str.Substring(1);
			}

			/// <summary>
			/// The keys err= and ver= are read in any case and converted by the enum type
			/// converters. An item whose first four letters are mask goes to the converter whole,
			/// matching ToString's bare name. encodingcodepage= supplies the integer code page.
			/// </summary>
			public DesignMicroQRCode(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				foreach (string s in str.Split(','))
				{
					if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err=")
						this.ErrorLevel = (MicroQRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(MicroQRCodeErrorLevel))
								.ConvertFrom(null, CultureInfo.CurrentCulture, s.Substring(4));
					else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver=")
						this.Version = (MicroQRVersion)TypeDescriptor.GetConverter(typeof(MicroQRVersion))
								.ConvertFrom(null, CultureInfo.CurrentCulture, s.Substring(4));
					else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask")
						this.Mask = (MicroQRCodeMask)TypeDescriptor.GetConverter(typeof(MicroQRCodeMask))
								.ConvertFrom(null, CultureInfo.CurrentCulture, s);
					else if (s.Length > 17 && s.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
                        this.EncodingCodePage = int.Parse(s.Substring(17), CultureInfo.CurrentCulture);
				}
			}

			#region Constructors

			/// <summary>
			/// UTF8Encoding.UTF8 is the static Encoding.UTF8, so the default code page is 65001,
			/// the same default DesignDataMatrix uses.
			/// </summary>
			public DesignMicroQRCode()
			{
				this.ErrorLevel = MicroQRCodeErrorLevel.L;
				this.Version = MicroQRVersion.Auto;
				this.Mask = MicroQRCodeMask.Auto;
				this.EncodingCodePage = UTF8Encoding.UTF8.CodePage;
			}

			/// <summary>
			/// The encoding comes first, matching the call in the designer's MicroQRCode getter.
			/// </summary>
			public DesignMicroQRCode(
                int encoding,
				MicroQRCodeErrorLevel errorLevel,
				MicroQRCodeMask mask,
				MicroQRVersion version)
			{
                this.EncodingCodePage = encoding;
				this.ErrorLevel = errorLevel;
				this.Mask = mask;
				this.Version = version;
			}
			#endregion

			#region Properties

			[DescriptionRes("Desc_microQRCodeOptions_Encoding")]
			[TypeConverter(typeof(EncodingTypeConverter))]
            [DisplayName("Encoding")]
            [NotifyParentProperty(true)]
            public int EncodingCodePage { get; set; }

			[DescriptionRes("Desc_microQRCodeOptions_ErrorLevel")]
			[NotifyParentProperty(true)]
			[DefaultValue(MicroQRCodeErrorLevel.L)]
			public MicroQRCodeErrorLevel ErrorLevel { get; set; }

			[DescriptionRes("Desc_microQRCodeOptions_Mask")]
			[DefaultValue(MicroQRCodeMask.Auto)]
			[NotifyParentProperty(true)]
			public MicroQRCodeMask Mask { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(MicroQRVersion.Auto)]
			[DescriptionRes("Desc_microQRCodeOptions_Version")]
			public MicroQRVersion Version { get; set; }
			#endregion
		}

		/// <summary>
		/// QR Code options whose Connection, ConnectionNumber, Model and Version setters depend on
		/// one another. The order in which these four are assigned therefore changes the result.
		/// </summary>
		public sealed class DesignQRCode : ICloneable
		{
			/// <summary>
			/// The initializer order matters. Connection precedes ConnectionNumber so the number is
			/// kept, and Model precedes Version so the version is checked against the copied model.
			/// </summary>
			public object Clone()
			{
				var clone = (DesignQRCode)this;
				return new DesignQRCode
				{
					Connection = clone.Connection,
					ErrorLevel = clone.ErrorLevel,
					ConnectionNumber = clone.ConnectionNumber,
					Mask = clone.Mask,
					Model = clone.Model,
					Version = clone.Version,
                    EncodingCodePage = clone.EncodingCodePage
                };
			}

			#region Fields

			/// <summary>
			/// The Version setter checks against this model, and the Model setter clamps m_Version
			/// against it.
			/// </summary>
			private QRCodeModel m_Model;
			private bool		m_Connection;
			private int			m_ConnectionNo;
			/// <summary>
			/// Holds -1 for an automatic version, and otherwise a number within the current model's
			/// range.
			/// </summary>
			private int m_Version;

			#endregion

			#region Constructors

			public DesignQRCode()
			{
				// Model is set before Version so the model is in place before -1 is assigned. With
				// Connection still false, the -1 is stored.
				this.Model = QRCodeModel.Model2;
				this.ErrorLevel = QRCodeErrorLevel.L;
				this.Version = -1;
				this.Mask = QRCodeMask.Auto;
				this.Connection = false;
				this.ConnectionNumber = 0;
                this.EncodingCodePage = UTF8Encoding.UTF8.CodePage;
			}
			/// <summary>
			/// This constructor does not chain to the default one. Connection is set before
			/// ConnectionNumber so the number is kept, and Model before Version so the version is
			/// validated against the given model.
			/// </summary>
			public DesignQRCode(
                bool connection,
                int connectionNumber,
				int encoding,
				QRCodeErrorLevel errorLevel,
				QRCodeMask mask,
				QRCodeModel model,
				int version)
			{
                this.Connection = connection;
                this.ConnectionNumber = connectionNumber;
				this.EncodingCodePage = encoding;
				this.ErrorLevel = errorLevel;
				this.Mask = mask;
				this.Model = model;
				this.Version = version;
			}

			/// <summary>
			/// Items are read after the defaults are applied. model= takes an integer cast to the
			/// enum, and ver= takes a plain integer. An item starting with mask goes to the
			/// converter whole. con= turns Connection on before storing its number. Both
			/// encodingcodepage= and the shorter enc= set the code page.
			/// </summary>
			public DesignQRCode(string str)
				: this()
			{
				if (string.IsNullOrEmpty(str))
					return;

				foreach (string s in str.Split(','))
				{
					if (s.Length > 6 && s.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "model=")
						this.Model = (QRCodeModel)int.Parse(s.Substring(6), CultureInfo.CurrentCulture);
					else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err=")
						this.ErrorLevel = (QRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(QRCodeErrorLevel))
								.ConvertFrom(null, CultureInfo.CurrentCulture, s.Substring(4));
					else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver=")
						this.Version = int.Parse(s.Substring(4), CultureInfo.CurrentCulture);
					else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask")
						this.Mask = (QRCodeMask)TypeDescriptor.GetConverter(typeof(QRCodeMask))
								.ConvertFrom(null, CultureInfo.CurrentCulture, s);
					else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "con=")
					{
                        // Connection must be on first, or the ConnectionNumber setter would
                        // discard the parsed number and store 0.
                        this.Connection = true;
                        this.ConnectionNumber = int.Parse(s.Substring(4), CultureInfo.CurrentCulture);
					}
					else if (s.Length > 17 && s.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
                        this.EncodingCodePage = int.Parse(s.Substring(17), CultureInfo.CurrentCulture);
					else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "enc=")
                        this.EncodingCodePage = int.Parse(s.Substring(4), CultureInfo.CurrentCulture);
				}
			}

			#endregion

			#region Methods

			/// <summary>
			/// Example: Model2, ErrorLevel L, Version 7, Mask Auto, and Connection on with number 2
			/// give ",Ver=7,Con=2,EncodingCodePage=65001", returned as
			/// "Ver=7,Con=2,EncodingCodePage=65001". Model is written as its integer value, which
			/// the parser casts back.
			/// </summary>
			public override string ToString()
			{
				string str = "";
				if (this.Model != QRCodeModel.Model2)
					str = str + ",Model=" + ((int)this.Model);
				if (this.ErrorLevel != QRCodeErrorLevel.L)
					str = str + ",Err=" + this.ErrorLevel;
				if (this.Version != -1)
					str = str + ",Ver=" + this.Version;
				if (this.Mask != QRCodeMask.Auto)
					str = str + "," + this.Mask;
				if (this.Connection)
					str = str + ",Con=" + this.ConnectionNumber;
                str = str + ",EncodingCodePage=" + this.EncodingCodePage;
				if (str.Length == 0)
					return string.Empty;
				return str.Substring(1);
			}

			#endregion

			#region Properties

			[DefaultValue(false)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_QRCodeOptions_Connection")]
			public bool	Connection
			{
				get
				{
					return m_Connection;
				}

				// Turning connection on while the version is automatic (-1) sets the version to 1.
				// Turning it off leaves both the version and the connection number as they are.
				set
				{
					if (m_Connection == value)
						return;

					m_Connection = value;
					if (m_Connection && m_Version == -1)
						m_Version = 1;
				}
			}

			[NotifyParentProperty(true)]
			[DefaultValue(0)]
			[DescriptionRes("Desc_QRCodeOptions_ConnectionNumber")]
			public int ConnectionNumber
			{
				get
				{
					return m_ConnectionNo;
				}

				// With Connection on, values 0 to 15 are stored and others throw. With Connection
				// off, any value results in 0, which is why Connection must be assigned first.
				set
				{
					if (Connection)
					{
						if (m_ConnectionNo == value)
							return;

						if ((value < 0) || (value > 15))
							throw new Exception(Resources.CommonResources.QRCodeConnectionNoOutOfRange);
						else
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

            /// <summary>
            /// The code page has no DefaultValue attribute and is shown under the name Encoding.
            /// </summary>
            [TypeConverter(typeof(EncodingTypeConverter))]
            [DisplayName("Encoding")]
            [NotifyParentProperty(true)]
            [DescriptionRes("Desc_QRCodeOptions_Encoding")]
		    public int EncodingCodePage { get; set; }

			[DefaultValue(QRCodeErrorLevel.L)]
			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_QRCodeOptions_ErrorLevel")]
			public QRCodeErrorLevel ErrorLevel { get; set; }

			[NotifyParentProperty(true)]
			[DefaultValue(QRCodeMask.Auto)]
			[DescriptionRes("Desc_QRCodeOptions_Mask")]
			public QRCodeMask Mask { get; set; }

			[NotifyParentProperty(true)]
			[DescriptionRes("Desc_QRCodeOptions_Model")]
			[DefaultValue(QRCodeModel.Model2)]
			public QRCodeModel Model
			{
				get
				{
					return m_Model;
				}

				// Switching to Model1 clamps a version above 14 down to 14. Example: Version 20
				// under Model2, then Model set to Model1, gives Version 14. Switching back to
				// Model2 does not restore 20.
				set
				{
					if (m_Model == value)
						return;

					m_Model = value;
					if (m_Version > 14 && m_Model == QRCodeModel.Model1)
						m_Version = 14;
				}
			}

			[TypeConverter(typeof(NumberConverterAuto))]
			[DescriptionRes("Desc_QRCodeOptions_Version")]
			[NotifyParentProperty(true)]
			[DefaultValue(-1)]
			public int Version
			{
				get
				{
					return m_Version;
				}

				// Any value other than -1 must lie within 1 to 14 under Model1 or 1 to 40 under
				// Model2, or the setter throws. -1 means automatic, and it is silently ignored
				// while Connection is on. Example: with Connection on and Version 5, assigning -1
				// keeps 5.
				set
				{
					if (m_Version == value)
						return;

					if (value != -1)
					{
						if (m_Model == QRCodeModel.Model1)
						{
							if ((value < 1) || (value > 14))
								throw new Exception(Resources.CommonResources.QRCodeModel1VersionOutOfRange);
						}

						if (m_Model == QRCodeModel.Model2)
						{
							if ((value < 1) || (value > 40))
								throw new Exception(Resources.CommonResources.QRCodeModel2VersionOutOfRange);
						}
					}
					else if (m_Connection)
						return;

					m_Version = value;
				}
			}

			#endregion
		}

		/// <summary>
		/// Immutable-looking holder for the four quiet-zone margins. Left and Right have private
		/// setters, while Top and Bottom are publicly settable.
		/// </summary>
		internal sealed class DesignQuietZone
		{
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
			/// <summary>
			/// All margins are zero. ShouldSerializeQuietZone compares the Barcode's margins
			/// against this value.
			/// </summary>
			internal static readonly DesignQuietZone Default = new DesignQuietZone(0, 0, 0, 0);

		}

		/// <summary>
		/// Read-only snapshot of the Barcode's supplement settings. Values reach the Barcode only
		/// when a whole instance is assigned to the designer's SupplementOptions property.
		/// </summary>
		internal sealed class DesignSupplementOptions
		{
			/// <summary>
			/// Set only by the Barcode-based constructor. The five-value constructor leaves it
			/// null.
			/// </summary>
			internal Barcode _barcode;

			#region Constants
			/// <summary>
			/// These constants serve both as DefaultValue attributes and as the baseline in
			/// ShouldSerializeSupplementOptions.
			/// </summary>
			internal const float DefaultBarHeight = 0;
			internal const float DefaultSpacing = 0;
			internal const string DefaultText = "";
			internal const string DefaultDataField = "";
			internal const BarCodeCaptionPosition DefaultCaptionPosition = BarCodeCaptionPosition.Above;
			#endregion

			/// <summary>
			/// Builds a snapshot from explicit values without a Barcode reference.
			/// </summary>
			public DesignSupplementOptions(float barHeight, BarCodeCaptionPosition captionPosition, string text, string dataField, float spacing)
			{
				BarHeight = barHeight;
				CaptionPosition = captionPosition;
				Text = text;
				DataField = dataField;
				Spacing = spacing;
			}

			/// <summary>
			/// Keeps the Barcode and copies its five supplement fields at construction time, so
			/// later changes to the Barcode do not show in this object.
			/// </summary>
			public DesignSupplementOptions(Barcode barcode)
			{
				this._barcode = barcode;
				BarHeight = barcode.SupplementBarHeight;
				CaptionPosition = barcode.SupplementCaptionPosition;
				Text = barcode.SupplementText;
				DataField = barcode.SupplementDataField;
				Spacing = barcode.SupplementSpacing;
			}

			/// <summary>
			/// Always returns an empty string, so this snapshot has no text form.
			/// </summary>
			public override string ToString()
			{
				return string.Empty;
			}

			[TypeConverter(typeof(FloatTypeConverter))]
			[DefaultValue(DefaultBarHeight)]
			[DescriptionRes("Desc_Barcode_SupplementBarHeight")]
			public float BarHeight { get; private set; }

			[DefaultValue(DefaultCaptionPosition)]
			[DescriptionRes("Desc_Barcode_SupplementCaptionPosition")]
			public BarCodeCaptionPosition CaptionPosition { get; private set; }

			[DefaultValue(DefaultText)]
			[DescriptionRes("Desc_Barcode_SupplementText")]
			public string Text { get; private set; }

			[DefaultValue(DefaultDataField)]
			[DescriptionRes("Desc_Barcode_SupplementDataField")]
			[TypeConverter(typeof(BarCodeSupplementOptionsReportFieldNameConverter))]
			public string DataField { get; private set; }

			[TypeConverter(typeof(FloatTypeConverter))]
			[DefaultValue(DefaultSpacing)]
			[DescriptionRes("Desc_Barcode_SupplementSpacing")]
			public float Spacing { get; private set; }
		}

		/// <summary>
		/// Returns true when any of the four margins differs from zero. Example: QuietZoneTop 0.1
		/// with the other margins at 0 returns true.
		/// </summary>
		public bool ShouldSerializeQuietZone()
		{
			return !(
				Barcode.QuietZoneLeft == DesignQuietZone.Default.Left
				&& Barcode.QuietZoneRight == DesignQuietZone.Default.Right
				&& Barcode.QuietZoneTop == DesignQuietZone.Default.Top
				&& Barcode.QuietZoneBottom == DesignQuietZone.Default.Bottom
				);
		}

		/// <summary>
		/// Returns true when any of the five supplement settings differs from its default. Text and
		/// DataField compare with null treated as equal to the empty default. Each read of
		/// SupplementOptions builds a new snapshot from the Barcode.
		/// </summary>
		public bool ShouldSerializeSupplementOptions()
		{
			return !(
				SupplementOptions.BarHeight == DesignSupplementOptions.DefaultBarHeight
				&& SupplementOptions.CaptionPosition == DesignSupplementOptions.DefaultCaptionPosition
				&& EqualsStringValues(SupplementOptions.DataField, DesignSupplementOptions.DefaultDataField)
				&& SupplementOptions.Spacing == DesignSupplementOptions.DefaultSpacing
				&& EqualsStringValues(SupplementOptions.Text, DesignSupplementOptions.DefaultText)
			);
		}

		/// <summary>
		/// Two strings are equal when both are null or empty, otherwise by ordinary string
		/// equality. Example: null and "" are equal, while "A" and "a" are not.
		/// </summary>
		private static bool EqualsStringValues(string str1, string str2)
		{
			if (string.IsNullOrEmpty(str1) && string.IsNullOrEmpty(str2))
				return true;
			return str1 == str2;
		}
	}
}
