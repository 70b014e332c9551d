/*
 * Type converters for the barcode designer's property grid, covering the quiet zone, several
 * barcode option groups and enum ordering. QuietZoneConverter turns a list of up to four lengths
 * into a DesignQuietZone and back, filling missing entries from BarcodeConstants defaults. Each
 * class named with RootConverter declines conversion from and to every type and returns empty text
 * from ConvertTo. Each of these passes a fixed list of child property names to the base
 * GetProperties helper, and rebuilds its design options object in CreateInstance by reading those
 * same names as dictionary keys. SortedEnumConverter supplies a comparer that orders enum values
 * by their names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Globalization;
using System.Resources;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using DESIGN = GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	#region QuietZoneConverter
	/// <summary>
	/// Expandable converter for DesignQuietZone that also accepts and produces a one-line text form
	/// listing Left, Right, Top and Bottom in that order.
	/// </summary>
	internal sealed class QuietZoneConverter : BaseExpandableConverter
	{
		/// <summary>
		/// Each name serves both as a child property passed to GetProperties and as a dictionary
		/// key read in CreateInstance, so one name cannot change without the other.
		/// </summary>
		private const string LeftProp	= "Left";
		private const string RightProp	= "Right";
		private const string TopProp	= "Top";
		private const string BottomProp	= "Bottom";
		
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Only strings are parsed here; any other source value is handed to the base
			// converter.
			if (!(value is string))
			{
				return base.ConvertFrom(context,culture,value);
			}
			string item = ((string)value).Trim();
			// The defaults are in the same Left, Right, Top, Bottom order as the parsed items.
			// Left and Right share QuietZoneDefault, while Top and Bottom have their own
			// constants.
			Length[] defaults = {BarcodeConstants.QuietZoneDefault, BarcodeConstants.QuietZoneDefault, BarcodeConstants.QuietZoneTopDefault, BarcodeConstants.QuietZoneBottomDefault};
			// Text that is empty or only whitespace, after Trim, yields a quiet zone made entirely
			// of defaults instead of an error.
			if (string.IsNullOrEmpty(item))
			{
				return new DesignQuietZone(defaults[0], defaults[1], defaults[2], defaults[3]);
			}
			// The trimmed text is split into items by the base helper, which is given the culture.
			string[] items = GetValuesFromList(item,culture);
			int length = items.Length;
			// More than four items is rejected. Fewer than four is allowed, and the remaining
			// sides take their defaults.
			if (length > 4)
				throw new ArgumentException(DESIGN.CommonResources.ParameterCountMismatch);
			LengthConverter lengthConverter = new LengthConverter();
			Length[] lengths = new Length[4];
			// Items fill the sides by position. For example, two items give Left from items[0] and
			// Right from items[1], while Top and Bottom fall back to defaults[2] and defaults[3].
			// An item that LengthConverter cannot parse lets its exception propagate out of
			// ConvertFrom.
			for (int i = 0; i < 4; i++)
			{
				lengths[i] = i < length ? (Length)lengthConverter.ConvertFrom(context, culture, items[i]) : defaults[i];
			}
			return new DesignQuietZone(lengths[0], lengths[1], lengths[2], lengths[3]);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only string output is produced here; other destination types go to the base
			// converter.
			if (destinationType == typeof(string))
			{
				// A value that is not a DesignQuietZone, null included, produces empty text.
				if(!(value is DesignQuietZone))
				{
					return string.Empty;
				}
				DesignQuietZone quietZone = (DesignQuietZone) value;
				// A null culture is replaced by the current UI culture so that a list separator
				// can always be read from it.
				if (culture == null)
				{
					culture = CultureInfo.CurrentUICulture;
				}
				// The separator is the culture's list separator followed by a space. With "," as
				// the list separator, for example, the four sides are joined by ", ".
				string separator =  culture.TextInfo.ListSeparator + " ";
				System.Text.StringBuilder s = new System.Text.StringBuilder(30);
				// Output formatting uses LengthExpressionInfoConverter, whereas ConvertFrom parses
				// each item with LengthConverter. The sides are written in the same positional
				// order that ConvertFrom reads them.
				var converter = new LengthExpressionInfoConverter();
				s.Append(converter.ConvertTo(context, culture, quietZone.Left, typeof(string)));
				s.Append(separator);
				s.Append(converter.ConvertTo(context, culture, quietZone.Right, typeof(string)));
				s.Append(separator);
				s.Append(converter.ConvertTo(context, culture, quietZone.Top, typeof(string)));
				s.Append(separator);
				s.Append(converter.ConvertTo(context, culture, quietZone.Bottom, typeof(string)));
				return s.ToString();
			}
			return base.ConvertTo(context,culture,value,destinationType);
		}

		/// <summary>
		/// Exposes the four sides as child properties, using the same constants that CreateInstance
		/// reads.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context,value,attributes, new string[] {LeftProp, RightProp, TopProp, BottomProp});
		}

		/// <summary>
		/// Rebuilds the quiet zone from the child values the grid collects. A value of a type other
		/// than Length makes its cast throw.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var left = (Length)propertyValues[LeftProp];
			var right = (Length)propertyValues[RightProp];
			var top = (Length)propertyValues[TopProp];
			var bottom = (Length)propertyValues[BottomProp];
			return new DesignQuietZone(left, right, top, bottom);
		}
	}
	#endregion QuietZoneConverter

	#region SupplementOptionsRootConverter
	/// <summary>
	/// Expandable converter for supplement options that shows no text of its own and is edited only
	/// through its four children.
	/// </summary>
	internal sealed class SupplementOptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return "";
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// These names must match the keys read in CreateInstance below.
			return GetProperties(context, value, attributes, new string[]{"Value", "CaptionLocation", "BarHeight", "Spacing"});
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Values are read by key, so the order of reading does not matter. They are then
			// passed to the constructor in the order value, caption location, bar height, spacing.
			var value = (ExpressionInfo)propertyValues["Value"];
			var barHeight = (Length)propertyValues["BarHeight"];
			var captionLocation = (BarCodeCaptionPosition)propertyValues["CaptionLocation"];
			Length spacing = (Length)propertyValues["Spacing"];
			return new DesignSupplementOptions(value, captionLocation, barHeight, spacing);
		}
	}
	#endregion SupplementOptionsRootConverter

	#region RssExpandedStackedOptionsRootConverter
	/// <summary>
	/// Expandable converter for RSS expanded stacked options, whose only child is the row count.
	/// </summary>
	internal sealed class RssExpandedStackedOptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[]{"RowCount"});
		}
		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			// The dictionary entry must hold a boxed int, or else the unboxing cast throws.
			var rowCount = (int)propertyValues["RowCount"];
			return new DesignRssExpandedStackedOptions(rowCount);
		}
	}
	#endregion RssExpandedStackedOptionsRootConverter

	#region Pdf417OptionsRootConverter
	/// <summary>
	/// Expandable converter for PDF417 options with four children: columns, rows, error correction
	/// level and type.
	/// </summary>
	internal sealed class Pdf417OptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[]{ "Columns", 
																		   "Rows",
																		   "ErrorCorrectionLevel",
																		   "Type"});
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var columns = (int)propertyValues["Columns"];
			var rows = (int)propertyValues["Rows"];
			// The error correction level enum is taken from the ReportsCore barcode namespace, so
			// the stored value must be of that exact type.
			var level = (GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel)propertyValues["ErrorCorrectionLevel"];
			var type = (Rendering.Components.Barcode.Pdf417Type)propertyValues["Type"];
			// The constructor receives the values in the same order as the names listed in
			// GetProperties.
			return new DesignPdf417Options(columns, rows, level, type);
		}
	}
	#endregion Pdf417OptionsRootConverter

	#region MicroPDF417OptionsRootConverter
	/// <summary>
	/// Expandable converter for MicroPDF417 options with five children: compaction mode, version,
	/// segment index, segment count and file ID.
	/// </summary>
	internal sealed class MicroPDF417OptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[]{ "CompactionMode",
																		   "Version",
																		   "SegmentIndex",
																		   "SegmentCount",
																		   "FileID" });
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var compactionMode = (SymbolCompactionMode)propertyValues["CompactionMode"];
			var version = (SymbolVersion)propertyValues["Version"];
			// Segment index, segment count and file ID must all be boxed ints, or else the casts
			// throw.
			var segmentIndex = (int)propertyValues["SegmentIndex"];
			var segmentCount = (int)propertyValues["SegmentCount"];
			var fileID = (int)propertyValues["FileID"];
			return new DesignMicroPdf417Options(compactionMode, version, segmentIndex, segmentCount, fileID);
		}
	}
	#endregion MicroPDF417OptionsRootConverter

	#region GS1CompositeOptionsRootConverter
	/// <summary>
	/// Expandable converter for GS1 composite options with two children: the composite type and a
	/// value expression.
	/// </summary>
	internal sealed class GS1CompositeOptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[] { "Type", "Value" });
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var type = (CompositeType)propertyValues["Type"];
			// The value child is an ExpressionInfo, as in the supplement options, not a plain
			// string.
			var value = (ExpressionInfo)propertyValues["Value"];
			return new DesignGS1CompositeOptions(type, value);
		}
	}
	#endregion GS1CompositeOptionsRootConverter
	
	#region SortedEnumConverter
	/// <summary>
	/// SortedEnumConverter provides a mechanism to return 
	/// a list of enum values sorted by their names.
	/// </summary>
	internal sealed class SortedEnumConverter : EnumConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SortedEnumConverter"/> class.
		/// </summary>
		/// <param name="type">Type of Enum.</param>
		public SortedEnumConverter(Type type) : base(type)
		{
		}

		/// <summary>
		/// Gets a IComparer object that specifies the sort algorith to use.
		/// </summary>
		protected override IComparer Comparer
		{
			// A new comparer bound to this converter is created on each access. It only needs the
			// converter in order to read EnumType.
			get 
			{
				return new EnumSortComparer (this);
			}
		}

		/// <summary>
		/// A sorting comparer class that performs a sort on two enum objects.
		/// </summary>
		private class EnumSortComparer : IComparer
		{
			/// <summary>The Enum converter firing the sort.</summary>
			private SortedEnumConverter _converter;

			/// <summary>
			/// Initializes a new instance of the <see cref="EnumSortComparer"/> class.
			/// </summary>
			/// <param name="converter">A SortedEnumConverter instance.</param>
			internal EnumSortComparer (SortedEnumConverter converter)
			{
				// The converter is kept so that Compare can check each argument against its
				// EnumType.
				_converter = converter;
			}



			/// <summary>
			/// Compares two enum objects by their names.
			/// </summary>
			/// <param name="x">An Enum object.</param>
			/// <param name="y">An Enum object.</param>
			/// <returns>The result of the comparison of the names.</returns>
			public int Compare(object x, object y)
			{
				// Names start out empty, so an argument that is not of the converter's enum type
				// compares as an empty string. Such arguments therefore sort before any named
				// value.
				string stringX = string.Empty;
				string stringY = string.Empty;
				if (x.GetType() == _converter.EnumType)
				{
					stringX = Enum.GetName(_converter.EnumType, x);
				}
				if (y.GetType() == _converter.EnumType)
				{
					stringY = Enum.GetName(_converter.EnumType, y);
				}
				// String.CompareTo compares names using the current culture. For example, a value
				// named Bottom sorts before one named Top, whatever their numeric values are.
				return stringX.CompareTo(stringY);
			}
		}	
	}
	#endregion

	#region QRCodeOptionsRootConverter
	/// <summary>
	/// Expandable converter for QR code options with seven children, which include the connection
	/// settings, version, error level, mask, model and encoding.
	/// </summary>
	internal sealed class QRCodeOptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return "";
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context,value,attributes, new string[] {"Connection", 
																		 "ConnectionNumber",
																		 "Version",
																		 "ErrorLevel",
																		 "Mask",
																		 "Model",
																		 "Encoding"});
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Each child is unboxed to its exact type. Connection must be a bool, while
			// ConnectionNumber, Version and Encoding must be ints.
			var connection = (bool)propertyValues["Connection"];
			var connectionNumber = (int)propertyValues["ConnectionNumber"];
			var version = (int)propertyValues["Version"];
			var level = (ErrorLevel)propertyValues["ErrorLevel"];
			// The mask and model enums come from the barcode rendering namespaces, and the stored
			// values must be of those types.
			var mask = (GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.Mask)propertyValues["Mask"];
			var Model = (Rendering.Components.Barcode.Model)propertyValues["Model"];
			int encoding = (int)propertyValues["Encoding"];
			return new DesignQRCodeOptions(connection, connectionNumber, version, level, mask, Model, encoding);
		}
	}
	#endregion QRCodeOptionsRootConverter

	#region MicroQRCodeOptionsRootConverter
	/// <summary>
	/// Expandable converter for Micro QR code options. It corrects the error level when the chosen
	/// level does not fit the chosen version.
	/// </summary>
	internal sealed class MicroQRCodeOptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return "";
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[] {"Version",
																		 "ErrorLevel",
																		 "Mask",
																		 "Encoding" });
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Version and error level are first taken as given. The checks below compare their
			// names through ToString and may replace the level.
			var version = (MicroQRVersion)propertyValues["Version"];
			var level = (MicroQRErrorLevel)propertyValues["ErrorLevel"];
			// Version M1 always gets error level None, whatever level was selected.
			if (propertyValues["Version"].ToString() == "M1")
			{
				level = MicroQRErrorLevel.None;
			}
			// For versions M2 and M3, a selected level of Q is lowered to L.
			if (propertyValues["Version"].ToString() == "M2" || propertyValues["Version"].ToString() == "M3")
			{
				if (propertyValues["ErrorLevel"].ToString() == "Q")
				{
					level = MicroQRErrorLevel.L;
				}
			}
			// Any version other than M1 with level None is raised to L. Traced cases: M1 with L
			// becomes None, M3 with Q becomes L, M4 with None becomes L, and M4 with Q is kept.
			// Every check reads the original dictionary value, not the adjusted level.
			if (propertyValues["Version"].ToString() != "M1" && propertyValues["ErrorLevel"].ToString() == "None")
			{
				level = MicroQRErrorLevel.L;
			}
			// Mask and encoding are passed through unchanged once the level has been settled.
			var mask = (MicroQRMask)propertyValues["Mask"];
			var encoding = (int)propertyValues["Encoding"];
			return new DesignMicroQRCodeOptions(version, level, mask, encoding);
		}
	}
	#endregion MicroQRCodeOptionsRootConverter

	#region Ean128Fnc1OptionsRootConverter
	/// <summary>
	/// Expandable converter for EAN-128 FNC1 options with three integer children: Dpi, ModuleSize
	/// and BarAdjust.
	/// </summary>
	internal sealed class Ean128Fnc1OptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[]{ "Dpi", 
																		   "ModuleSize",
																		   "BarAdjust"});
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// All three values must be boxed ints, or else the unboxing casts throw.
			var dpi = (int)propertyValues["Dpi"];
			var moduleSize = (int)propertyValues["ModuleSize"];
			var barAdjust = (int)propertyValues["BarAdjust"];
			return new DesignEan128Fnc1Options(dpi, moduleSize, barAdjust);
		}
	}
	#endregion Ean128Fnc1OptionsRootConverter

	#region DataMatrixOptionsRootConverter
	/// <summary>
	/// Expandable converter for Data Matrix options with eight children. The child names are
	/// internal constants so that other code in the assembly can use the same names.
	/// </summary>
	internal sealed class DataMatrixOptionsRootConverter : BaseExpandableConverter
	{
		internal const string EccModePropertyName = "EccMode";
		internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
		internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
		internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";
		internal const string StructuredAppendPropertyName = "StructuredAppend";
		internal const string StructureNumberPropertyName = "StructureNumber";
		internal const string FileIdentifierPropertyName = "FileIdentifier";
		internal const string EncodingPropertyName = "Encoding";

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// The names listed here are the same constants that CreateInstance uses as keys, which
			// keeps the two methods in step.
			return GetProperties(context, value, attributes, new string[]{ EccModePropertyName,
																		   Ecc200SymbolSizePropertyName,
																		   Ecc200EncodingModePropertyName,
																		   Ecc000_140SymbolSizePropertyName,
																		   StructuredAppendPropertyName,
																		   StructureNumberPropertyName,
																		   FileIdentifierPropertyName,
																		   EncodingPropertyName});
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Values are read by key in an order different from the list above. The constructor
			// receives them as ECC000-140 size, ECC200 encoding mode, ECC200 size, ECC mode, file
			// identifier, structure number, structured append and encoding.
			var ecc000_140SymbolSize = (BarCodes.DataMatrixEcc000_140SymbolSize)propertyValues[Ecc000_140SymbolSizePropertyName];
			var ecc200EncodingMode = (BarCodes.DataMatrixEcc200EncodingMode)propertyValues[Ecc200EncodingModePropertyName];
			var ecc200SymbolSize = (BarCodes.DataMatrixEcc200SymbolSize)propertyValues[Ecc200SymbolSizePropertyName];
			var eccMode = (BarCodes.DataMatrixEccMode)propertyValues[EccModePropertyName];
			// FileIdentifier must be stored as a boxed byte. A boxed int would make this unboxing
			// cast throw.
			var fileIdentifier = (byte)propertyValues[FileIdentifierPropertyName];
			var structureNumber = (int)propertyValues[StructureNumberPropertyName];
			var structuredAppend = (bool)propertyValues[StructuredAppendPropertyName];
			var encoding = (int)propertyValues[EncodingPropertyName];
			return new DesignDataMatrixOptions(ecc000_140SymbolSize, ecc200EncodingMode, ecc200SymbolSize, eccMode, fileIdentifier, structureNumber, structuredAppend, encoding);
		}
	}
	#endregion DataMatrixOptionsRootConverter

	#region Code49OptionsRootConverter
	/// <summary>
	/// Expandable converter for Code49 options with two children: a grouping flag and a group
	/// number.
	/// </summary>
	internal sealed class Code49OptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return "";
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[] {"Grouping", 
																		   "GroupNumber" });
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var grouping = (bool)propertyValues["Grouping"];
			// GroupNumber must be a boxed int and Grouping a boxed bool for these casts to
			// succeed.
			var groupNumber = (int)propertyValues["GroupNumber"];
			return new DesignCode49Options(grouping, groupNumber);
		}
	}
	#endregion Code49OptionsRootConverter

	#region MaxiCodeOptionsRootConverter
	/// <summary>
	/// Expandable converter for MaxiCode options, whose only child is the mode.
	/// </summary>
	internal sealed class MaxiCodeOptionsRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[]{"Mode"});
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// The mode must be a BarCodes.MaxiCodeMode value, which is passed straight to the
			// design options constructor.
			var mode = (BarCodes.MaxiCodeMode)propertyValues["Mode"];
			return new DesignMaxiCodeOptions(mode);
		}
	}
	#endregion MaxiCodeOptionsRootConverter
}
