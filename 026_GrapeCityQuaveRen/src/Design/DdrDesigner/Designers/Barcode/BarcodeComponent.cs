/*
 * Wraps a report's CustomReportItem and exposes its barcode settings as typed properties. Each
 * setting is kept in the item's CustomProperties collection as a text expression under a "dd:"
 * key. Getters look up the key, parse the text, and fall back to a per-property default when the
 * key is missing or cannot be parsed. Setters check ranges, turn the value into text, replace the
 * entry, and report the change to the designer's IComponentChangeService. A few setters also
 * adjust related settings: Code49 grouping with group number, and QR connection, version and
 * model. Standard report item properties are passed straight through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.SectionReportModel;
using BarCodeCaptionPosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition;
using Pdf417Type = GrapeCity.QuaveRen.Rendering.Components.Barcode.Pdf417Type;
using Model = GrapeCity.QuaveRen.Rendering.Components.Barcode.Model;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode
{
	/// <summary>
	/// Holds no barcode state of its own. Every read goes back to the wrapped item's custom
	/// properties, so edits made elsewhere show up here at once.
	/// </summary>
	sealed internal class BarcodeComponent : System.ComponentModel.Component
	{
		/// <summary>
		/// The item whose properties this class reads and writes. All custom-property helpers index
		/// its CustomProperties by key.
		/// </summary>
		private readonly CustomReportItem _customReportItem;
		/// <summary>
		/// Stays null when there is no item or the item has no Site. SetCustomProperty then changes
		/// values without sending any change notification.
		/// </summary>
		private readonly IComponentChangeService _changeService;

		/// <summary>
		/// Does not throw on a null item or a missing Site. It returns early, and only the
		/// change-service lookup is skipped.
		/// </summary>
		internal BarcodeComponent(CustomReportItem customReportItem)
		{
			_customReportItem = customReportItem;
			if (_customReportItem == null)
				return;
			if (_customReportItem.Site == null)
				return;

			// The `as` cast leaves the field null if the site returns no service or a service of
			// another type.
			_changeService = _customReportItem.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
		}

		#region ReportItem properties
		/// <summary>
		/// This region forwards each property directly to the wrapped item. Unlike the
		/// custom-property setters, these setters make no OnComponentChanged call of their own.
		/// </summary>
		public string Name
		{
			get { return _customReportItem.Name; }
			set { _customReportItem.Name = value; }
		}

		public Length Top
		{
			get { return _customReportItem.Top; }
			set { _customReportItem.Top = value; }
		}

		public Length Left
		{
			get { return _customReportItem.Left; }
			set { _customReportItem.Left = value; }
		}

		public Length Height
		{
			get { return _customReportItem.Height; }
			set { _customReportItem.Height = value; }
		}

		public Length Width
		{
			get { return _customReportItem.Width; }
			set { _customReportItem.Width = value; }
		}

		public int ZIndex
		{
			get { return _customReportItem.ZIndex; }
			set { _customReportItem.ZIndex = value; }
		}

		public ExpressionInfo ToolTip
		{
			get { return _customReportItem.ToolTip; }
			set { _customReportItem.ToolTip = value; }
		}

		public ExpressionInfo Label
		{
			get { return _customReportItem.Label; }
			set { _customReportItem.Label = value; }
		}

		public ExpressionInfo Bookmark
		{
			get { return _customReportItem.Bookmark; }
			set { _customReportItem.Bookmark = value; }
		}

		public string DataElementName
		{
			get { return _customReportItem.DataElementName; }
			set { _customReportItem.DataElementName = value; }
		}

		public DataElementOutput DataElementOutput
		{
			get { return _customReportItem.DataElementOutput; }
			set { _customReportItem.DataElementOutput = value; }
		}
		#endregion

		/// <summary>
		/// Zero is both the getter's default when the key is absent and a value the setter accepts
		/// without a range check.
		/// </summary>
		public float NWRatio
		{
			get
			{
				return GetCustomPropertyAsFloat("dd:NWRatio", 0f);
			}

			set
			{
                // Any value other than 0 must lie in the inclusive range 2.00–3.00. For example,
                // 2.5 is stored, while 1.5 or 3.1 throws ArgumentOutOfRangeException before
                // anything is written.
                if (value != 0f)
                {
                    if (value < 2.00f || value > 3.00f)
                        throw new ArgumentOutOfRangeException("", CommonResources.NWRatioOutOfRange);
                }
                // XmlConvert writes the float in invariant form, which matches the
                // invariant-culture Convert.ToSingle in GetCustomPropertyAsFloat. A value such as
                // 2.5 therefore reads back the same under any UI culture.
                SetCustomProperty("dd:NWRatio", System.Xml.XmlConvert.ToString(value));
            }
		}
		/// <summary>
		/// Gets specified CustomPropertyValue as a float value
		/// </summary>
		/// <param name="propertyName">CustomProperty name</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns>Float value of the CustomProperty</returns>
		/// <remarks>Returns default value if CustomProperty with specified name not found, or the value could not be converted</remarks>
		private float GetCustomPropertyAsFloat(string propertyName, float defaultValue)
		{
			CustomPropertyDefinition customPropertyDef = _customReportItem.CustomProperties[propertyName];
			if (customPropertyDef != null)
			{
				try
				{
					return Convert.ToSingle(customPropertyDef.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
					Trace.TraceError("Failed to evaluate integer expression");
				}
				catch (InvalidCastException)
				{
					Trace.TraceError("Failed to evaluate integer expression");
				}
			}
			return defaultValue;
		}


		/// <summary>
		/// Length settings are stored as the text of Length.ToString() and rebuilt with the
		/// Length(string) constructor in GetCustomPropertyAsLength. When the key is absent, the
		/// getter returns DesignerDefaults.SupplementSpacingDefault.
		/// </summary>
		[TypeConverter(typeof(NullableLengthConverter))]
		public Length SupplementSpacing
		{
			get
			{
				return GetCustomPropertyAsLength("dd:SupplementOptions.SupplementSpacing", DesignerDefaults.SupplementSpacingDefault);
			}

			set
			{
				// Validation runs before the write, so if Utils.ValidateLength throws, the stored
				// value stays as it was.
				Utils.ValidateLength("SupplementSpacing", value);
				SetCustomProperty("dd:SupplementOptions.SupplementSpacing", value.ToString());
			}
		}

		/// <summary>
		/// The left and right quiet zones share BarcodeConstants.QuietZoneDefault. The top and
		/// bottom zones use their own defaults.
		/// </summary>
		[TypeConverter(typeof(NullableLengthConverter))]
		public Length QuietZoneLeft
		{
			get
			{
				return GetCustomPropertyAsLength("dd:QuietZone.Left", BarcodeConstants.QuietZoneDefault);
			}
			set
			{
				Utils.ValidateLength("QuietZoneLeft", value);
				SetCustomProperty("dd:QuietZone.Left", value.ToString());
			}
		}
		[TypeConverter(typeof(NullableLengthConverter))]
		public Length QuietZoneRight
		{
			get
			{
				return GetCustomPropertyAsLength("dd:QuietZone.Right", BarcodeConstants.QuietZoneDefault);
			}
			set
			{
				Utils.ValidateLength("QuietZoneRight", value);
				SetCustomProperty("dd:QuietZone.Right", value.ToString());
			}
		}
		[TypeConverter(typeof(NullableLengthConverter))]
		public Length QuietZoneTop
		{
			get
			{
				return GetCustomPropertyAsLength("dd:QuietZone.Top", BarcodeConstants.QuietZoneTopDefault);
			}
			set
			{
				Utils.ValidateLength("QuietZoneTop", value);
				SetCustomProperty("dd:QuietZone.Top", value.ToString());
			}
		}
		[TypeConverter(typeof(NullableLengthConverter))]
		public Length QuietZoneBottom
		{
			get
			{
				return GetCustomPropertyAsLength("dd:QuietZone.Bottom", BarcodeConstants.QuietZoneBottomDefault);
			}
			set
			{
				Utils.ValidateLength("QuietZoneBottom", value);
				SetCustomProperty("dd:QuietZone.Bottom", value.ToString());
			}
		}

		[TypeConverter(typeof(NullableLengthConverter))]
		public Length NarrowBarWidth
		{
			get
			{
				// Length.Empty is returned when no width has been stored. Assigning a value whose
				// ToString() is empty removes the key again, because SetCustomProperty(string,
				// string) treats empty text as "no value".
				return GetCustomPropertyAsLength("dd:NarrowBarWidth", Length.Empty);
			}
			set
			{
				Utils.ValidateLength("NarrowBarWidth", value);
				SetCustomProperty("dd:NarrowBarWidth", value.ToString());
			}
		}

		[TypeConverter(typeof(NullableLengthConverter))]
		public Length BarHeight
		{
			get
			{
				return GetCustomPropertyAsLength("dd:BarHeight", Length.Empty);
			}
			set
			{
				Utils.ValidateLength("BarHeight", value);
				SetCustomProperty("dd:BarHeight", value.ToString());
			}
		}
		[TypeConverter(typeof(NullableLengthConverter))]
		public Length SupplementBarHeight
		{
			get
			{
				// Without a stored value, the supplement bar height falls back to
				// DesignerDefaults.BarcodeBarHeight, not to BarHeight.
				return GetCustomPropertyAsLength("dd:SupplementOptions.SupplementBarHeight", DesignerDefaults.BarcodeBarHeight);
			}
			set
			{
				Utils.ValidateLength("SupplementBarHeight", value);
				SetCustomProperty("dd:SupplementOptions.SupplementBarHeight", value.ToString());
			}
		}

		/// <summary>
		/// Unlike the numeric helpers, this one has no try/catch. Any exception from the
		/// Length(string) constructor on malformed text reaches the caller of the property getter.
		/// </summary>
		private Length GetCustomPropertyAsLength(string propertyName, Length defaultValue)
		{
			CustomPropertyDefinition customPropertyDef = _customReportItem.CustomProperties[propertyName];
			if (customPropertyDef != null)
				return new Length(customPropertyDef.Value.ToString());

			return defaultValue;
		}

		/// <summary>
		/// The expression object is stored and returned as is, without turning it into text. An
		/// absent key yields null.
		/// </summary>
		public ExpressionInfo Value
		{
			get { return this.GetCustomPropertyAsExpressionInfo("dd:Value", null); }
			set
			{
				this.SetCustomProperty("dd:Value", value);
			}
		}

		public ExpressionInfo SupplementValue
		{
			get { return this.GetCustomPropertyAsExpressionInfo("dd:SupplementOptions.SupplementValue", null); }
			set
			{
				this.SetCustomProperty("dd:SupplementOptions.SupplementValue", value);
			}
		}

		public ExpressionInfo InvalidBarcodeText
		{
			// When the key is absent, the getter returns a new empty-string expression, not null.
			get { return this.GetCustomPropertyAsExpressionInfo("dd:InvalidBarcodeText", ExpressionInfo.FromString("")); }
			set
			{
				this.SetCustomProperty("dd:InvalidBarcodeText", value);
			}
		}

		/// <summary>
		/// Returns the stored expression object itself. The other typed getters are built on the
		/// string form of this same value.
		/// </summary>
		private ExpressionInfo GetCustomPropertyAsExpressionInfo(string propertyName, ExpressionInfo defaultValue)
		{
			CustomPropertyDefinition customPropertyDef = _customReportItem.CustomProperties[propertyName];
			if (customPropertyDef != null)
			{
				return customPropertyDef.Value;
			}
			return defaultValue;
		}

		/// <summary>
		/// Booleans are written with XmlConvert as "true"/"false" and read back with
		/// Convert.ToBoolean, which accepts these ignoring case. An absent key gives true here and
		/// for CheckSum.
		/// </summary>
		public bool CaptionGrouping
		{
			get { return this.GetCustomPropertyAsBoolean("dd:CaptionGrouping", true); }
			set
			{
				this.SetCustomProperty("dd:CaptionGrouping", System.Xml.XmlConvert.ToString(value));
			}
		}

		public bool CheckSum
		{
			get { return this.GetCustomPropertyAsBoolean("dd:ComputeChecksum", true); }
			set
			{
				this.SetCustomProperty("dd:ComputeChecksum", System.Xml.XmlConvert.ToString(value));
			}
		}

		public bool Code49Grouping
		{
			get { return this.GetCustomPropertyAsBoolean("dd:Code49Options.Grouping", false); }
			set
			{
				this.SetCustomProperty("dd:Code49Options.Grouping", System.Xml.XmlConvert.ToString(value));
				// The grouping flag is written first, and then the group number is reset. In the
				// Code49GroupNumber setter, Code49Grouping therefore already reads false, so the
				// range check is skipped and 0 is stored.
				if (!value)
				{
					this.Code49GroupNumber = 0;
				}
			}
		}

		/// <summary>
		/// Text other than true/false, such as "yes", is caught as a FormatException and the
		/// default is returned.
		/// </summary>
		private bool GetCustomPropertyAsBoolean(string propertyName, bool defaultValue)
		{
			CustomPropertyDefinition customPropertyDef = _customReportItem.CustomProperties[propertyName];
			if (customPropertyDef != null)
			{
				try
				{
					return Convert.ToBoolean(customPropertyDef.Value.ToString());
				}
				catch (FormatException)
				{
					Trace.TraceError("Failed to evaluate boolean expression");
				}
				catch (InvalidCastException)
				{
					Trace.TraceError("Failed to evaluate boolean expression");
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// The row count defaults to 2 when absent, and the setter accepts only the inclusive range
		/// 1–11.
		/// </summary>
		public int RssExpandedStackedRowCount
		{
			get { return this.GetCustomPropertyAsInteger("dd:RssExpandedStacked.RowCount", 2, false); }
			set
			{
				if (value < 1 || value > 11)
					throw new ArgumentOutOfRangeException("", CommonResources.RssExpandedStackedOutOfRange);

				this.SetCustomProperty("dd:RssExpandedStacked.RowCount", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// Reads and writes the "dd:Resolution" key, with 96 as the default.
		/// </summary>
		public int Ean128Fnc1Dpi
		{
			get { return this.GetCustomPropertyAsInteger("dd:Resolution", 96, false); }
			set
			{
				this.SetCustomProperty("dd:Resolution", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// A value of -1 is the default and passes validation. Any other value must be between 1
		/// and 30; for example, 0 and 31 are rejected.
		/// </summary>
		public int Pdf417OptionsColumns
		{
			get { return this.GetCustomPropertyAsInteger("dd:Pdf417Options.Columns", -1, false); }
			set
			{
				this.ValidatePdf417OptionsColumns(value);
				this.SetCustomProperty("dd:Pdf417Options.Columns", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// Internal and separate from the setter, so other code can run the same check without
		/// storing a value.
		/// </summary>
		internal void ValidatePdf417OptionsColumns(int value)
		{
			if (value != -1 && (value < 1 || value > 30))
			{
				throw new ArgumentOutOfRangeException("", CommonResources.PDF417ColOutOfRange);
			}
		}

		/// <summary>
		/// As with the column count, -1 is always allowed. Other row counts must be between 3 and
		/// 90.
		/// </summary>
		public int Pdf417OptionsRows
		{
			get { return this.GetCustomPropertyAsInteger("dd:Pdf417Options.Rows", -1, false); }
			set
			{
				this.ValidatePdf417OptionsRows(value);
				this.SetCustomProperty("dd:Pdf417Options.Rows", System.Xml.XmlConvert.ToString(value));
			}
		}

		internal void ValidatePdf417OptionsRows(int value)
		{
			if (value != -1 && (value < 3 || value > 90))
			{
				throw new ArgumentOutOfRangeException("", CommonResources.PDF417RowOutOfRange);
			}
		}

		/// <summary>
		/// ModuleSize and BarAdjust are stored with no range check and default to 0.
		/// </summary>
		public int Ean128Fnc1ModuleSize
		{
			get { return this.GetCustomPropertyAsInteger("dd:Ean128Fnc1Options.ModuleSize", 0, false); }
			set
			{
				this.SetCustomProperty("dd:Ean128Fnc1Options.ModuleSize", System.Xml.XmlConvert.ToString(value));
			}
		}

		public int Ean128Fnc1BarAdjust
		{
			get { return this.GetCustomPropertyAsInteger("dd:Ean128Fnc1Options.BarAdjust", 0, false); }
			set
			{
				this.SetCustomProperty("dd:Ean128Fnc1Options.BarAdjust", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// The stored number depends on the current grouping flag: with grouping on, 0–8 is
		/// accepted as given; with grouping off, any input, even 99, is quietly stored as 0.
		/// </summary>
		public int Code49GroupNumber
		{
			get { return this.GetCustomPropertyAsInteger("dd:Code49Options.GroupNumber", 0, false); }
			set
			{
				this.ValidateCode49GroupNumber(value, this.Code49Grouping);
				if (!this.Code49Grouping)
				{
					value = 0;
				}
				this.SetCustomProperty("dd:Code49Options.GroupNumber", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// The range 0–8 is enforced only when grouping is true. Otherwise every value passes.
		/// </summary>
		internal void ValidateCode49GroupNumber(int value, bool grouping)
		{
			if (grouping && (value < 0 || value > 8))
			{
				throw new ArgumentOutOfRangeException("", CommonResources.Code49GroupNoOutOfRange);
			}
		}

		/// <summary>
		/// Convert.ToByte accepts only text for 0–255. Text that is not a number falls back to the
		/// default.
		/// </summary>
		private byte GetCustomPropertyAsByte(string propertyName, byte defaultValue)
		{
			CustomPropertyDefinition customPropertyDef = _customReportItem.CustomProperties[propertyName];
			if (customPropertyDef != null)
			{
				try
				{
					return Convert.ToByte(customPropertyDef.Value.ToString());
				}
				catch (FormatException)
				{
					Trace.TraceError("Failed to evaluate byte expression");
				}
				catch (InvalidCastException)
				{
					Trace.TraceError("Failed to evaluate byte expression");
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// Parses the stored text with Convert.ToInt32. Only FormatException and
		/// InvalidCastException are caught, so an OverflowException on a number too large for int
		/// reaches the caller.
		/// </summary>
		private int GetCustomPropertyAsInteger(string propertyName, int defaultValue, bool setIfNull = false)
		{
			CustomPropertyDefinition customPropertyDef = _customReportItem.CustomProperties[propertyName];
			if (customPropertyDef != null)
			{
				try
				{
					return Convert.ToInt32(customPropertyDef.Value.ToString());
				}
				catch (FormatException)
				{
					Trace.TraceError("Failed to evaluate integer expression");
				}
				catch (InvalidCastException)
				{
					Trace.TraceError("Failed to evaluate integer expression");
				}
			}
			// When setIfNull is true and no number could be read, the default is written under the
			// QR code encoding key. Only QRCodeEncodingCodePage passes true, so its getter stores
			// the default on first read and raises a change notification.
			if (setIfNull)
				this.SetCustomProperty("dd:QRCodeOptions.Encoding", defaultValue.ToString());
			return defaultValue;
		}

		/// <summary>
		/// An absent key or empty text returns the default at once. Otherwise Enum.Parse matches
		/// names ignoring case, and any unknown name returns the default after a trace entry.
		/// </summary>
		private T GetCustomPropertyAsEnum<T>(string propertyName, T defaultValue)
		{
			string value = this.GetCustomPropertyAsString(propertyName);
			if (!string.IsNullOrEmpty(value))
			{
				try
				{
					// Enum.Parse also accepts numeric text, so a stored "2" maps to whichever
					// member has value 2.
					return (T)Enum.Parse(typeof(T), value, true);
				}
				catch (ArgumentException)
				{
					Trace.TraceError("Unable to convert " + propertyName + " to type of " + typeof(T).Name + ".");
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// Enum setters store the member name from Enum.GetName. For a value that is not a defined
		/// member, GetName returns null, the key is removed, and the getter then returns its
		/// default.
		/// </summary>
		public BarCodeCaptionPosition CaptionLocation
		{
			get { return this.GetCustomPropertyAsEnum("dd:CaptionLocation", BarCodeCaptionPosition.None); }
			set { this.SetCustomProperty("dd:CaptionLocation", Enum.GetName(typeof(BarCodeCaptionPosition), value)); }
		}

		public BarCodeStyle Symbology
		{
			get
			{
				string value = this.GetCustomPropertyAsString("dd:Symbology");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (BarCodeStyle)Enum.Parse(typeof(BarCodeStyle), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of Symbology.");
					}
				}
				// Returned both when the key is missing and when the stored name does not parse.
				return BarCodeStyle.Ansi39;

			}
			set { this.SetCustomProperty("dd:Symbology", Enum.GetName(typeof(BarCodeStyle), value)); }
		}

		public Pdf417Type Pdf417OptionsType
		{
			get
			{
				string value = this.GetCustomPropertyAsString("dd:Pdf417Options.Type");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (Pdf417Type)Enum.Parse(typeof(Pdf417Type), value, true);
					}
					catch (ArgumentException)
					{
						// An unparsable type name goes straight to Normal, with no trace entry,
						// unlike the other enum getters.
						return Pdf417Type.Normal;
					}
				}
				return Pdf417Type.Normal;
			}
			set { this.SetCustomProperty("dd:Pdf417Options.Type", Enum.GetName(typeof(Pdf417Type), value)); }
		}

		public Rotation Rotation
		{
			get
			{
				string value = this.GetCustomPropertyAsString("dd:Rotation");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (Rotation)Enum.Parse(typeof(Rotation), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of Rotation.");
					}
				}
				return Rotation.None;
			}
			set { this.SetCustomProperty("dd:Rotation", Enum.GetName(typeof(Rotation), value)); }
		}

		/// <summary>
		/// Unlike CaptionLocation, which defaults to None, the supplement caption defaults to
		/// Above.
		/// </summary>
		public BarCodeCaptionPosition SupplementCaptionLocation
		{
			get { return this.GetCustomPropertyAsEnum("dd:SupplementOptions.SupplementCaptionLocation", BarCodeCaptionPosition.Above); }
			set { this.SetCustomProperty("dd:SupplementOptions.SupplementCaptionLocation", Enum.GetName(typeof(BarCodeCaptionPosition), value)); }
		}

		public ErrorCorrectionLevel Pdf417OptionsErrorCorrectionLevel
		{
			get
			{
				string value = this.GetCustomPropertyAsString("dd:Pdf417Options.ErrorCorrectionLevel");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (ErrorCorrectionLevel)Enum.Parse(typeof(ErrorCorrectionLevel), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of ErrorCorrectionLevel.");
					}
				}
				return ErrorCorrectionLevel.Level0;
			}
			set { this.SetCustomProperty("dd:Pdf417Options.ErrorCorrectionLevel", Enum.GetName(typeof(ErrorCorrectionLevel), value)); }
		}

		public DataElementStyle DataElementStyle
		{
			get
			{
				string value = this.GetCustomPropertyAsString("dd:DataElementStyle");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (DataElementStyle)Enum.Parse(typeof(DataElementStyle), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of DataElementStyle.");
					}
				}
				return DataElementStyle.Auto;
			}
			set { this.SetCustomProperty("dd:DataElementStyle", Enum.GetName(typeof(DataElementStyle), value)); }
		}

		/// <summary>
		/// Returns string.Empty, never null, for a missing key. Callers test only with
		/// IsNullOrEmpty.
		/// </summary>
		private string GetCustomPropertyAsString(string propertyName)
		{
			CustomPropertyDefinition customPropertyDef = _customReportItem.CustomProperties[propertyName];
			if (customPropertyDef != null)
				return customPropertyDef.Value.ToString();
			return string.Empty;
		}

		#region QR Code

		/// <summary>
		/// Defaults to false when absent.
		/// </summary>
		public bool QRCodeConnection
		{
			get { return this.GetCustomPropertyAsBoolean("dd:QRCodeOptions.Connection", false); }
			set
			{
				// Turning the connection on while the version is still automatic (-1) first sets
				// version 1. This happens before the connection flag is written, so the
				// QRCodeVersion setter still sees the old flag, and its early return for -1 does
				// not apply to the value 1 anyway.
				if (value && this.QRCodeVersion == -1)
				{
					this.QRCodeVersion = 1;
				}
				this.SetCustomProperty("dd:QRCodeOptions.Connection", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// The number 0–15 is kept only while Connection is on. With Connection off, any input is
		/// stored as 0 without validation.
		/// </summary>
		public int QRCodeConnectionNumber
		{
			get { return this.GetCustomPropertyAsInteger("dd:QRCodeOptions.ConnectionNumber", 0, false); }
			set
			{
				this.ValidateQRCodeConnectionNumber(value, this.QRCodeConnection);
				if (!this.QRCodeConnection)
				{
					value = 0;
				}
				this.SetCustomProperty("dd:QRCodeOptions.ConnectionNumber", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// Range 0–15 inclusive applies only when the connection flag passed in is true.
		/// </summary>
		internal void ValidateQRCodeConnectionNumber(int value, bool connection)
		{
			if (connection && (value < 0 || value > 15))
			{
				throw new ArgumentOutOfRangeException("", CommonResources.QRCodeConnectionNoOutOfRange);
			}
		}

		/// <summary>
		/// -1 is the default and always passes validation. The allowed range depends on QRCodeModel
		/// as it is read at the time of the call.
		/// </summary>
		public int QRCodeVersion
		{
			get { return this.GetCustomPropertyAsInteger("dd:QRCodeOptions.Version", -1, false); }
			set
			{
				this.ValidateQRCodeVersion(value, this.QRCodeModel);
				// While Connection is on, assigning -1 is silently ignored. The stored version
				// stays unchanged, so a connected symbol keeps an explicit version.
				if (value == -1 && this.QRCodeConnection)
					return;
				this.SetCustomProperty("dd:QRCodeOptions.Version", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// Model1 allows 1–14 and Model2 allows 1–40. For example, version 20 passes under Model2
		/// but throws under Model1. Any other model value skips both checks.
		/// </summary>
		internal void ValidateQRCodeVersion(int value, Model model)
		{
			if (value != -1)
			{
				if (model == Model.Model1 && (value < 1 || value > 14))
				{
					throw new ArgumentOutOfRangeException("", CommonResources.QRCodeModel1VersionOutOfRange);
				}

				if (model == Model.Model2 && (value < 1 || value > 40))
				{
					throw new ArgumentOutOfRangeException("", CommonResources.QRCodeModel2VersionOutOfRange);
				}
			}
		}

		/// <summary>
		/// The getter passes setIfNull = true, so reading a missing or unparsable code page writes
		/// BarCodeEncodingDefault into the item.
		/// </summary>
		[TypeConverter(typeof(EncodingTypeConverter))]
		public int QRCodeEncodingCodePage
		{
			get { return this.GetCustomPropertyAsInteger("dd:QRCodeOptions.Encoding", BarcodeConstants.BarCodeEncodingDefault, true); }
			set
			{
				// Values are not rejected but are replaced: anything below 37 or above 65001
				// becomes BarCodeEncodingDefault. For example, 20 and 70000 both store the
				// default, while 65001 is kept.
				value = value < 37 ? BarcodeConstants.BarCodeEncodingDefault : value;
				value = value > 65001 ? BarcodeConstants.BarCodeEncodingDefault : value;
				this.SetCustomProperty("dd:QRCodeOptions.Encoding", value.ToString());
			}
		}

		/// <summary>
		/// Defaults to L when the key is absent or holds an unknown name.
		/// </summary>
		public ErrorLevel QRCodeErrorLevel
		{
			get
			{
				var value = this.GetCustomPropertyAsString("dd:QRCodeOptions.ErrorLevel");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (ErrorLevel)Enum.Parse(typeof(ErrorLevel), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of ErrorLevel.");
					}
				}
				return ErrorLevel.L;
			}
			set { this.SetCustomProperty("dd:QRCodeOptions.ErrorLevel", Enum.GetName(typeof(ErrorLevel), value)); }
		}

		public Mask QRCodeMask
		{
			get
			{
				var value = this.GetCustomPropertyAsString("dd:QRCodeOptions.Mask");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (Mask)Enum.Parse(typeof(Mask), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of Mask.");
					}
				}
				return Mask.Auto;
			}
			set { this.SetCustomProperty("dd:QRCodeOptions.Mask", Enum.GetName(typeof(Mask), value)); }
		}

		/// <summary>
		/// Defaults to Model2, which allows the wider 1–40 version range in ValidateQRCodeVersion.
		/// </summary>
		public Model QRCodeModel
		{
			get
			{
				var value = this.GetCustomPropertyAsString("dd:QRCodeOptions.Model");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (Model)Enum.Parse(typeof(Model), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of Model.");
					}
				}
				return Model.Model2;
			}
			set
			{
				this.SetCustomProperty("dd:QRCodeOptions.Model", Enum.GetName(typeof(Model), value));
				// The model is written first, so that when the version is clamped, the
				// QRCodeVersion setter validates 14 against Model1. For example, version 20
				// followed by switching to Model1 leaves version 14, while versions up to 14 and
				// -1 are left as they are.
				if (this.QRCodeVersion > 14 && value == Model.Model1)
				{
					this.QRCodeVersion = 14;
				}
			}
		}

		#endregion
		#region Micro QR Code

		/// <summary>
		/// Micro QR settings use their own "dd:MicroQRCodeOptions" keys and are not linked to the
		/// QR code properties above.
		/// </summary>
		[TypeConverter(typeof(MicroQRCodeErrorLevelEnumConverter))]
		public MicroQRErrorLevel MicroQRCodeErrorLevel
		{
			get
			{
				var value = this.GetCustomPropertyAsString("dd:MicroQRCodeOptions.ErrorLevel");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (MicroQRErrorLevel)Enum.Parse(typeof(MicroQRErrorLevel), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of MicroQRErrorLevel.");
					}
				}
				return MicroQRErrorLevel.L;
			}
			set { this.SetCustomProperty("dd:MicroQRCodeOptions.ErrorLevel", Enum.GetName(typeof(MicroQRErrorLevel), value)); }
		}

		public MicroQRMask MicroQRCodeMask
		{
			get
			{
				var value = this.GetCustomPropertyAsString("dd:MicroQRCodeOptions.Mask");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (MicroQRMask)Enum.Parse(typeof(MicroQRMask), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of MicroQRMask.");
					}
				}
				return MicroQRMask.Auto;
			}
			set { this.SetCustomProperty("dd:MicroQRCodeOptions.Mask", Enum.GetName(typeof(MicroQRMask), value)); }
		}

		/// <summary>
		/// Defaults to Auto when no version name is stored.
		/// </summary>
		public MicroQRVersion MicroQRCodeVersion
		{
			get
			{
				var value = this.GetCustomPropertyAsString("dd:MicroQRCodeOptions.Version");
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						return (MicroQRVersion)Enum.Parse(typeof(MicroQRVersion), value, true);
					}
					catch (ArgumentException)
					{
						Trace.TraceError("Unable to convert value to type of MicroQRVersion.");
					}
				}
				return MicroQRVersion.Auto;
			}
			set { this.SetCustomProperty("dd:MicroQRCodeOptions.Version", Enum.GetName(typeof(MicroQRVersion), value)); }
		}

		[TypeConverter(typeof(EncodingTypeConverter))]
		public int MicroQRCodeEncodingCodePage
		{
			// Unlike the QR code page getter, this one uses the default setIfNull of false, so
			// reading never writes to the item.
			get { return this.GetCustomPropertyAsInteger("dd:MicroQRCodeOptions.Encoding", BarcodeConstants.BarCodeEncodingDefault); }
			set
			{
				value = value < 37 ? BarcodeConstants.BarCodeEncodingDefault : value;
				value = value > 65001 ? BarcodeConstants.BarCodeEncodingDefault : value;
				this.SetCustomProperty("dd:MicroQRCodeOptions.Encoding", value.ToString());
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Replaces the entry in three steps: remove any existing definition, add a new one unless
		/// the value counts as empty, then notify. An empty value therefore deletes the key, and
		/// every getter falls back to its default.
		/// </summary>
		private void SetCustomProperty(string name, ExpressionInfo value)
		{
			object oldValue = null;
			CustomPropertyDefinition customPropertyDef = _customReportItem.CustomProperties[name];
			if (customPropertyDef != null)
			{
				oldValue = customPropertyDef.Value;
				// Removing before adding keeps at most one definition per name in the collection.
				_customReportItem.CustomProperties.Remove(customPropertyDef);
			}

			if (!IsEmptyExpression(value))
			{
				_customReportItem.CustomProperties.Add(new CustomPropertyDefinition(name, value));
			}

			// Passes null as the member descriptor with the old and new values. When no change
			// service was found, the model is still updated but the designer is not told.
			if (_changeService != null)
				_changeService.OnComponentChanged(_customReportItem, null, oldValue, value);
		}

		/// <summary>
		/// Null or empty text becomes a null expression, so assigning it removes the property
		/// instead of storing an empty string.
		/// </summary>
		private void SetCustomProperty(string name, string value)
		{
			ExpressionInfo expression = null;
			if (!string.IsNullOrEmpty(value))
			{
				expression = ExpressionInfo.FromString(value);
			}
			this.SetCustomProperty(name, expression);
		}

		/// <summary>
		/// Treats three cases as empty: null, a value comparing equal to an expression built from
		/// "", and a value comparing equal to one built from a pair of double quotes.
		/// </summary>
		private static bool IsEmptyExpression(ExpressionInfo expression)
		{
			return (expression == null ||
					expression == ExpressionInfo.FromString("") ||
					expression == ExpressionInfo.FromString("\"\""));
		}
		#endregion

		#region DataMatrix
		/// <summary>
		/// DataMatrix enum properties share the GetCustomPropertyAsEnum path. Each has its own
		/// default, such as Auto, SquareAuto or ECC200.
		/// </summary>
		public BarCodes.DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize
		{
			get { return this.GetCustomPropertyAsEnum("dd:DataMatrixOptions.Ecc000_140SymbolSize", BarCodes.DataMatrixEcc000_140SymbolSize.Auto); }
			set { this.SetCustomProperty("dd:DataMatrixOptions.Ecc000_140SymbolSize", Enum.GetName(typeof(BarCodes.DataMatrixEcc000_140SymbolSize), value)); }
		}

		public BarCodes.DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode
		{
			get { return this.GetCustomPropertyAsEnum("dd:DataMatrixOptions.Ecc200EncodingMode", BarCodes.DataMatrixEcc200EncodingMode.Auto); }
			set { this.SetCustomProperty("dd:DataMatrixOptions.Ecc200EncodingMode", Enum.GetName(typeof(BarCodes.DataMatrixEcc200EncodingMode), value)); }
		}

		public BarCodes.DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize
		{
			get { return this.GetCustomPropertyAsEnum("dd:DataMatrixOptions.Ecc200SymbolSize", BarCodes.DataMatrixEcc200SymbolSize.SquareAuto); }
			set { this.SetCustomProperty("dd:DataMatrixOptions.Ecc200SymbolSize", Enum.GetName(typeof(BarCodes.DataMatrixEcc200SymbolSize), value)); }
		}

		public BarCodes.DataMatrixEccMode DataMatrixEccMode
		{
			get { return this.GetCustomPropertyAsEnum("dd:DataMatrixOptions.EccMode", BarCodes.DataMatrixEccMode.ECC200); }
			set { this.SetCustomProperty("dd:DataMatrixOptions.EccMode", Enum.GetName(typeof(BarCodes.DataMatrixEccMode), value)); }
		}

		/// <summary>
		/// Stored with XmlConvert and read back with Convert.ToByte. A missing or unparsable value
		/// gives 0.
		/// </summary>
		public byte DataMatrixFileIdentifier
		{
			get { return this.GetCustomPropertyAsByte("dd:DataMatrixOptions.FileIdentifier", 0); }
			set
			{
				this.ValidateDataMatrixFileIdentifier(value);
				this.SetCustomProperty("dd:DataMatrixOptions.FileIdentifier", System.Xml.XmlConvert.ToString(value));
			}
		}

		internal void ValidateDataMatrixFileIdentifier(byte value)
		{
			// Of all byte values, only 0xFF is rejected. Every value from 0 to 254 is accepted.
			if (value == 0xFF)
			{
				throw new ArgumentOutOfRangeException("", CommonResources.DataMatrixFileIdentifierOutOfRange);
			}
		}

		/// <summary>
		/// The structure number must be 0–15 inclusive and defaults to 0.
		/// </summary>
		public int DataMatrixStructureNumber
		{
			get { return this.GetCustomPropertyAsInteger("dd:DataMatrixOptions.StructureNumber", 0, false); }
			set
			{
				this.ValidateDataMatrixStructureNumber(value);
				this.SetCustomProperty("dd:DataMatrixOptions.StructureNumber", System.Xml.XmlConvert.ToString(value));
			}
		}

		internal void ValidateDataMatrixStructureNumber(int value)
		{
			if (value < 0 || value > 15)
			{
				throw new ArgumentOutOfRangeException("", CommonResources.DataMatrixStructureNumberOutOfRange);
			}
		}

		/// <summary>
		/// Stored on its own. Setting it does not change or validate DataMatrixStructureNumber or
		/// DataMatrixFileIdentifier.
		/// </summary>
		public bool DataMatrixStructuredAppend
		{
			get { return this.GetCustomPropertyAsBoolean("dd:DataMatrixOptions.StructuredAppend", false); }
			set
			{
				this.SetCustomProperty("dd:DataMatrixOptions.StructuredAppend", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// Uses the same 37–65001 replacement rule as the QR code pages.
		/// </summary>
		[TypeConverter(typeof(EncodingTypeConverter))]
		public int DataMatrixEncodingCodePage
		{
			get { return this.GetCustomPropertyAsInteger("dd:DataMatrixOptions.Encoding", BarcodeConstants.BarCodeEncodingDefault, false); }
			set
			{
				value = value < 37 ? BarcodeConstants.BarCodeEncodingDefault : value;
				value = value > 65001 ? BarcodeConstants.BarCodeEncodingDefault : value;
				this.SetCustomProperty("dd:DataMatrixOptions.Encoding", value.ToString());
			}
		}
		#endregion

		#region MicroPDF417

		public SymbolCompactionMode MicroPDF417CompactionMode
		{
			get { return this.GetCustomPropertyAsEnum("dd:MicroPDF417Options.CompactionMode", SymbolCompactionMode.Auto); }
			set { this.SetCustomProperty("dd:MicroPDF417Options.CompactionMode", Enum.GetName(typeof(SymbolCompactionMode), value)); }
		}

		public SymbolVersion MicroPDF417Version
		{
			get { return this.GetCustomPropertyAsEnum("dd:MicroPDF417Options.Version", SymbolVersion.ColumnPriorAuto); }
			set { this.SetCustomProperty("dd:MicroPDF417Options.Version", Enum.GetName(typeof(SymbolVersion), value)); }
		}

		/// <summary>
		/// The segment index, segment count and file ID are each checked only against their own
		/// fixed range, not against one another. For example, index 5 with count 3 is accepted.
		/// </summary>
		public int MicroPDF417SegmentIndex
		{
			get { return this.GetCustomPropertyAsInteger("dd:MicroPDF417Options.SegmentIndex", 0, false); }
			set
			{
				this.ValidateMicroPDF417SegmentIndex(value);
				this.SetCustomProperty("dd:MicroPDF417Options.SegmentIndex", System.Xml.XmlConvert.ToString(value));
			}
		}

		public int MicroPDF417SegmentCount
		{
			get { return this.GetCustomPropertyAsInteger("dd:MicroPDF417Options.SegmentCount", 0, false); }
			set
			{
				this.ValidateMicroPDF417SegmentCount(value);
				this.SetCustomProperty("dd:MicroPDF417Options.SegmentCount", System.Xml.XmlConvert.ToString(value));
			}
		}

		public int MicroPDF417FileID
		{
			get { return this.GetCustomPropertyAsInteger("dd:MicroPDF417Options.FileID", 0, false); }
			set
			{
				this.ValidateMicroPDF417MicroPDF417FileID(value);
				this.SetCustomProperty("dd:MicroPDF417Options.FileID", System.Xml.XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// The file ID must be between 0 and 899 inclusive.
		/// </summary>
		private void ValidateMicroPDF417MicroPDF417FileID(int value)
		{
			if (value < 0 || value > 899)
			{
				throw new ArgumentOutOfRangeException("", CommonResources.MicroPDF417FileIDOutOfRange);
			}
		}

		/// <summary>
		/// The upper bound 99998 is one less than the segment count's upper bound of 99999.
		/// </summary>
		private void ValidateMicroPDF417SegmentIndex(int value)
		{
			if (value < 0 || value > 99998)
			{
				throw new ArgumentOutOfRangeException("", CommonResources.MicroPDF417SegmentIndexOutOfRange);
			}
		}

		private void ValidateMicroPDF417SegmentCount(int value)
		{
			if (value < 0 || value > 99999)
			{
				throw new ArgumentOutOfRangeException("", CommonResources.MicroPDF417SegmentCountOutOfRange);
			}
		}

		#endregion

		#region GS1

		/// <summary>
		/// The composite type defaults to None. The composite value is an expression stored like
		/// Value, with null as its default.
		/// </summary>
		public CompositeType GS1CompositeType
		{
			get { return this.GetCustomPropertyAsEnum("dd:GS1CompositeOptions.Type", CompositeType.None); }
			set { this.SetCustomProperty("dd:GS1CompositeOptions.Type", Enum.GetName(typeof(CompositeType), value)); }
		}
		public ExpressionInfo GS1CompositeValue
		{
			get { return this.GetCustomPropertyAsExpressionInfo("dd:GS1CompositeOptions.Value", null); }
			set
			{
				this.SetCustomProperty("dd:GS1CompositeOptions.Value", value);
			}
		}

		#endregion

		#region MaxiCode

		/// <summary>
		/// Defaults to Mode4 when no mode name is stored or the name does not parse.
		/// </summary>
		public BarCodes.MaxiCodeMode MaxiCodeMode
		{
			get { return GetCustomPropertyAsEnum("dd:MaxiCodeOptions.Mode", BarCodes.MaxiCodeMode.Mode4); }
			set { SetCustomProperty("dd:MaxiCodeOptions.Mode", Enum.GetName(typeof(BarCodes.MaxiCodeMode), value)); }
		}

		#endregion
	}
}
