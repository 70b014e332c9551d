using System;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>The prefixes that the parts write their namespaces with.</summary>
	internal static class ST_XmlNamespacePrefixes
	{
		internal const string DrawingMLMain = "a";
	}

	/// <summary>The names of the DrawingML attributes that the readers and writers share.</summary>
	internal static class ST_CommonElementNames
	{
		internal const string Action = "action";
		internal const string Algn = "algn";
		internal const string Ang = "ang";
		internal const string B = "b";
		internal const string BuiltIn = "builtIn";
		internal const string Charset = "charset";
		internal const string CX = "cx";
		internal const string CY = "cy";
		internal const string D = "d";
		internal const string EndSnd = "endSnd";
		internal const string ExtrusionOk = "extrusionOk";
		internal const string Fill = "fill";
		internal const string Flip = "flip";
		internal const string FlipH = "flipH";
		internal const string FlipV = "flipV";
		internal const string Fmla = "fmla";
		internal const string GdRefAng = "gdRefAng";
		internal const string GdRefR = "gdRefR";
		internal const string GdRefX = "gdRefX";
		internal const string GdRefY = "gdRefY";
		internal const string H = "h";
		internal const string HighlightClick = "highlightClick";
		internal const string History = "history";
		internal const string HR = "hR";
		internal const string Id = "http://purl.oclc.org/ooxml/officeDocument/relationships/id";
		internal const string Idx = "idx";
		internal const string InvalidUrl = "invalidUrl";
		internal const string L = "l";
		internal const string Len = "len";
		internal const string Lim = "lim";
		internal const string MaxAng = "maxAng";
		internal const string MaxR = "maxR";
		internal const string MaxX = "maxX";
		internal const string MaxY = "maxY";
		internal const string MinAng = "minAng";
		internal const string MinR = "minR";
		internal const string MinX = "minX";
		internal const string MinY = "minY";
		internal const string Name = "name";
		internal const string Panose = "panose";
		internal const string PitchFamily = "pitchFamily";
		internal const string Prst = "prst";
		internal const string R = "r";
		internal const string Rot = "rot";
		internal const string Sp = "sp";
		internal const string StAng = "stAng";
		internal const string Stroke = "stroke";
		internal const string SwAng = "swAng";
		internal const string Sx = "sx";
		internal const string Sy = "sy";
		internal const string T = "t";
		internal const string TgtFrame = "tgtFrame";
		internal const string Tooltip = "tooltip";
		internal const string Tx = "tx";
		internal const string Ty = "ty";
		internal const string Type = "type";
		internal const string Typeface = "typeface";
		internal const string Val = "val";
		internal const string W = "w";
		internal const string WR = "wR";
		internal const string X = "x";
		internal const string Y = "y";
	}

	/// <summary>
	/// Percentages of DrawingML: strict documents write "50%", transitional ones thousandths of a
	/// percent ("50000"); either form is read.
	/// </summary>
	internal static class PercentageText
	{
		internal static double Parse(string value)
		{
			value = value.Trim();
			if (value.EndsWith("%", StringComparison.Ordinal))
				return double.Parse(value.Substring(0, value.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture);

			return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture) / 1000d;
		}

		internal static string ToString(double percent, ST_ConformanceClass conformance)
		{
			if (conformance == ST_ConformanceClass.Strict)
				return percent.ToString(CultureInfo.InvariantCulture) + "%";

			return ((int)Math.Round(percent * 1000)).ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A percentage of zero or more (ST_PositivePercentage).</summary>
	internal struct ST_PositivePercentage
	{
		private readonly double percent;

		private ST_PositivePercentage(double percent)
		{
			this.percent = percent;
		}

		internal static ST_PositivePercentage Parse(string value, ST_ConformanceClass conformance)
		{
			return new ST_PositivePercentage(PercentageText.Parse(value));
		}

		public override string ToString()
		{
			return PercentageText.ToString(this.percent, ST_ConformanceClass.Transitional);
		}
	}

	/// <summary>A percentage from 0 to 100 (ST_PositiveFixedPercentage).</summary>
	internal struct ST_PositiveFixedPercentage
	{
		private readonly double percent;

		private ST_PositiveFixedPercentage(double percent)
		{
			this.percent = percent;
		}

		internal static ST_PositiveFixedPercentage Parse(string value, ST_ConformanceClass conformance)
		{
			return new ST_PositiveFixedPercentage(PercentageText.Parse(value));
		}

		internal string ToString(ST_ConformanceClass conformance)
		{
			return PercentageText.ToString(this.percent, conformance);
		}
	}

	/// <summary>A percentage from -100 to 100 (ST_FixedPercentage).</summary>
	internal struct ST_FixedPercentage
	{
		private readonly double percent;

		private ST_FixedPercentage(double percent)
		{
			this.percent = percent;
		}

		internal static ST_FixedPercentage Parse(string value, ST_ConformanceClass conformance)
		{
			return new ST_FixedPercentage(PercentageText.Parse(value));
		}

		public override string ToString()
		{
			return PercentageText.ToString(this.percent, ST_ConformanceClass.Transitional);
		}
	}

	/// <summary>An angle in 60000ths of a degree (ST_Angle).</summary>
	internal struct ST_Angle
	{
		private readonly int value;

		private ST_Angle(int value)
		{
			this.value = value;
		}

		internal static ST_Angle Parse(string value)
		{
			return new ST_Angle(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
		}

		public override string ToString()
		{
			return this.value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>An angle from 0 up to 360 degrees, in 60000ths of a degree (ST_PositiveFixedAngle).</summary>
	internal struct ST_PositiveFixedAngle
	{
		private readonly int value;

		private ST_PositiveFixedAngle(int value)
		{
			this.value = value;
		}

		internal static ST_PositiveFixedAngle Parse(string value)
		{
			return new ST_PositiveFixedAngle(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
		}

		public override string ToString()
		{
			return this.value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A coordinate in EMUs (ST_Coordinate).</summary>
	internal struct ST_Coordinate
	{
		private readonly long value;

		private ST_Coordinate(long value)
		{
			this.value = value;
		}

		internal static ST_Coordinate Parse(string value)
		{
			return new ST_Coordinate(long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
		}

		public static implicit operator long(ST_Coordinate coordinate)
		{
			return coordinate.value;
		}

		public override string ToString()
		{
			return this.value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The name of a shape guide (ST_GeomGuideName).</summary>
	internal struct ST_GeomGuideName
	{
		public ST_GeomGuideName(string value)
			: this()
		{
			this.Value = value;
		}

		public string Value { get; private set; }
	}

	/// <summary>A coordinate of a shape's geometry: EMUs, or the name of a guide (ST_AdjCoordinate).</summary>
	internal struct ST_AdjCoordinate
	{
		private readonly string text;

		private ST_AdjCoordinate(string text)
		{
			this.text = text;
		}

		internal static ST_AdjCoordinate Parse(string value)
		{
			return new ST_AdjCoordinate(value.Trim());
		}

		internal static string ToString(ST_AdjCoordinate value)
		{
			return value.text ?? "0";
		}

		public override string ToString()
		{
			return ToString(this);
		}
	}

	/// <summary>An angle of a shape's geometry: 60000ths of a degree, or the name of a guide (ST_AdjAngle).</summary>
	internal struct ST_AdjAngle
	{
		private readonly string text;

		private ST_AdjAngle(string text)
		{
			this.text = text;
		}

		internal static ST_AdjAngle Parse(string value)
		{
			return new ST_AdjAngle(value.Trim());
		}

		internal static string ToString(ST_AdjAngle value)
		{
			return value.text ?? "0";
		}
	}

	/// <summary>The ten bytes of a font's PANOSE classification, written as 20 hexadecimal digits.</summary>
	internal sealed class ST_Panose
	{
		private readonly string hex;

		private ST_Panose(string hex)
		{
			this.hex = hex;
		}

		internal static ST_Panose Parse(string value)
		{
			return new ST_Panose(value.Trim().ToUpperInvariant());
		}

		public override string ToString()
		{
			return this.hex;
		}
	}

	internal enum ST_RectAlignment { tl, t, tr, l, ctr, r, bl, b, br }

	internal enum ST_TileFlipMode { none, x, y, xy }

	internal enum ST_LineEndLength { sm, med, lg }

	internal enum ST_LineEndWidth { sm, med, lg }

	internal enum ST_LineEndType { none, triangle, stealth, diamond, oval, arrow }

	internal enum ST_PresetLineDashVal { solid, dot, dash, lgDash, dashDot, lgDashDot, lgDashDotDot, sysDash, sysDot, sysDashDot, sysDashDotDot }

	internal enum ST_PathFillMode { none, norm, lighten, lightenLess, darken, darkenLess }

	internal class CT_PositivePercentage
	{
		public ST_PositivePercentage Value { get; set; }
	}

	internal class CT_PositiveFixedPercentage
	{
		public ST_PositiveFixedPercentage Value { get; set; }
	}

	internal class CT_FixedPercentage
	{
		public ST_FixedPercentage Value { get; set; }
	}

	internal class CT_Angle
	{
		internal const string STR_Val = "val";

		public ST_Angle Value { get; set; }
	}

	internal class CT_PositiveFixedAngle
	{
		internal const string STR_Val = "val";

		public ST_PositiveFixedAngle Value { get; set; }
	}

	/// <summary>A reference to a style of the theme's style matrix by its index.</summary>
	internal class CT_StyleMatrixReference
	{
		public uint Idx { get; set; }
	}

	/// <summary>A font of DrawingML text (latin, ea, cs, sym).</summary>
	internal class CT_TextFont
	{
		public string Typeface { get; set; }

		public ST_Panose Panose { get; set; }

		public sbyte? PitchFamily { get; set; }

		public sbyte? Charset { get; set; }
	}

	/// <summary>A hyperlink of DrawingML text or a shape (hlinkClick, hlinkHover).</summary>
	internal class CT_Hyperlink
	{
		public string Action { get; set; }

		public bool? EndSnd { get; set; }

		public bool? HighlightClick { get; set; }

		public bool? History { get; set; }

		public string Id { get; set; }

		public string InvalidUrl { get; set; }

		public string TgtFrame { get; set; }

		public string Tooltip { get; set; }
	}

	/// <summary>A rectangle given by its offsets from the edges of another, in percent.</summary>
	internal class CT_RelativeRect
	{
		public ST_Percentage B { get; set; }

		public ST_Percentage L { get; set; }

		public ST_Percentage R { get; set; }

		public ST_Percentage T { get; set; }
	}

	/// <summary>How a picture fill is tiled.</summary>
	internal class CT_TileInfoProperties
	{
		public ST_RectAlignment? Algn { get; set; }

		public ST_TileFlipMode? Flip { get; set; }

		public ST_Percentage? Sx { get; set; }

		public ST_Percentage? Sy { get; set; }

		public ST_Coordinate? Tx { get; set; }

		public ST_Coordinate? Ty { get; set; }
	}

	/// <summary>A sound embedded in the package.</summary>
	internal class CT_EmbeddedWAVAudioFile
	{
		public bool? BuiltIn { get; set; }

		public string Embed { get; set; }

		public string Name { get; set; }
	}

	/// <summary>The arrow head or tail of a line.</summary>
	internal class CT_LineEndProperties
	{
		public ST_LineEndLength? Len { get; set; }

		public ST_LineEndType? Type { get; set; }

		public ST_LineEndWidth? W { get; set; }
	}

	/// <summary>The miter join of a line, with its limit.</summary>
	internal class CT_LineJoinMiterProperties
	{
		public ST_PositivePercentage? Lim { get; set; }
	}

	/// <summary>A preset dash of a line.</summary>
	internal class CT_PresetLineDashProperties
	{
		public ST_PresetLineDashVal? Val { get; set; }
	}

	/// <summary>A dash and the space after it, in percent of the line width.</summary>
	internal class CT_DashStop
	{
		public ST_PositivePercentage D { get; set; }

		public ST_PositivePercentage Sp { get; set; }
	}

	/// <summary>A preset geometry of a shape.</summary>
	internal class CT_PresetGeometry2D
	{
		public ST_ShapeType Prst { get; set; }
	}

	/// <summary>The rotation and flips of a shape.</summary>
	internal class CT_Transform2D
	{
		public bool? HorizontalFlip { get; set; }

		public bool? VerticalFlip { get; set; }

		public ST_Angle? Rotation { get; set; }
	}

	/// <summary>The text rectangle of a custom geometry.</summary>
	internal class CT_GeomRect
	{
		public ST_AdjCoordinate B { get; set; }

		public ST_AdjCoordinate L { get; set; }

		public ST_AdjCoordinate R { get; set; }

		public ST_AdjCoordinate T { get; set; }
	}

	/// <summary>A connection site of a custom geometry.</summary>
	internal class CT_ConnectionSite
	{
		public ST_AdjAngle Ang { get; set; }
	}

	/// <summary>A point of a custom geometry, given by coordinates or guides.</summary>
	internal class CT_AdjPoint2D
	{
		public ST_AdjCoordinate X { get; set; }

		public ST_AdjCoordinate Y { get; set; }
	}

	/// <summary>A point in EMUs.</summary>
	internal class CT_Point2D
	{
		public long X { get; set; }

		public long Y { get; set; }
	}

	/// <summary>A size in EMUs.</summary>
	internal class CT_PositiveSize2D
	{
		public long CX { get; set; }

		public long CY { get; set; }
	}

	/// <summary>An element that holds one DrawingML colour.</summary>
	internal class CT_Color_DML : ISupportSetProperty
	{
		private readonly EG_ColorChoice_DML group = new EG_ColorChoice_DML();

		public EG_ColorChoice_DML Group { get { return this.group; } }

		public void SetProperty(ElementPropertyIds propId, object value)
		{
			this.group.SetProperty(propId, value);
		}
	}

	/// <summary>A guide of a shape's geometry: its name and formula.</summary>
	internal class CT_GeomGuide
	{
		public string Fmla { get; set; }

		public string Name { get; set; }
	}

	/// <summary>A path of a custom geometry.</summary>
	internal class CT_Path2D
	{
		public bool? ExtrusionOk { get; set; }

		public ST_PathFillMode? Fill { get; set; }

		public long? H { get; set; }

		public bool? Stroke { get; set; }

		public long? W { get; set; }
	}

	/// <summary>A handle of a custom geometry that moves in angle and radius.</summary>
	internal class CT_PolarAdjustHandle
	{
		public ST_GeomGuideName? GdRefAng { get; set; }

		public ST_GeomGuideName? GdRefR { get; set; }

		public ST_AdjAngle? MaxAng { get; set; }

		public ST_AdjCoordinate? MaxR { get; set; }

		public ST_AdjAngle? MinAng { get; set; }

		public ST_AdjCoordinate? MinR { get; set; }
	}

	/// <summary>A handle of a custom geometry that moves in x and y.</summary>
	internal class CT_XYAdjustHandle
	{
		public ST_GeomGuideName? GdRefX { get; set; }

		public ST_GeomGuideName? GdRefY { get; set; }

		public ST_AdjCoordinate? MaxX { get; set; }

		public ST_AdjCoordinate? MaxY { get; set; }

		public ST_AdjCoordinate? MinX { get; set; }

		public ST_AdjCoordinate? MinY { get; set; }
	}

	/// <summary>An arc of a custom geometry's path.</summary>
	internal class CT_Path2DArcTo
	{
		public ST_AdjCoordinate HR { get; set; }

		public ST_AdjCoordinate WR { get; set; }

		public ST_AdjAngle StAng { get; set; }

		public ST_AdjAngle SwAng { get; set; }
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
{
	using Infragistics.Documents.Excel.Serialization.XLSX.DML;

	/// <summary>The DrawingML main namespace, and the reading of its elements that the parts share.</summary>
	internal sealed class DrawingMLMain : XmlNamespaceDefinitionBase
	{
		internal static readonly DrawingMLMain Instance = new DrawingMLMain();

		private DrawingMLMain()
		{
		}

		internal string GetNamespaceUri(ST_ConformanceClass conformance)
		{
			return conformance == ST_ConformanceClass.Strict
				? "http://purl.oclc.org/ooxml/drawingml/main"
				: "http://schemas.openxmlformats.org/drawingml/2006/main";
		}

		/// <summary>The value of an attribute of the element being read, null where it has none.</summary>
		private static string GetAttribute(XmlPartManagerBase partManager, string strictName)
		{
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager) == strictName)
					return attribute.Value;
			}
			return null;
		}

		/// <summary>Starts the themeManager element of a theme manager part; the caller ends it.</summary>
		internal static void WriteThemeManagerElement(XmlPartManagerBase partManager)
		{
			partManager.XmlWriteManager.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/themeManager", "a");
		}

		internal static void ReadThemeElement(XmlPartManagerBase partManager, out string name)
		{
			name = GetAttribute(partManager, ST_CommonElementNames.Name);
		}

		internal static void ReadClrSchemeElement(XmlPartManagerBase partManager, out string name)
		{
			name = GetAttribute(partManager, ST_CommonElementNames.Name);
		}

		internal static void ReadFontSchemeElement(XmlPartManagerBase partManager, out string name)
		{
			name = GetAttribute(partManager, ST_CommonElementNames.Name);
		}

		/// <summary>A font of a theme's font collection: the script it is for and its typeface.</summary>
		internal static void ReadFontElement(XmlPartManagerBase partManager, out string script, out string typeface)
		{
			script = GetAttribute(partManager, "script");
			typeface = GetAttribute(partManager, ST_CommonElementNames.Typeface);
		}

		internal static void ReadLatinElement(XmlPartManagerBase partManager, out string typeface, out ST_Panose panose, out sbyte? pitchFamily, out sbyte charSet)
		{
			typeface = null;
			panose = null;
			pitchFamily = null;
			sbyte? charset = null;
			ReadCT_TextFontElement(partManager, "latin", ref typeface, ref panose, ref pitchFamily, ref charset, true);
			// The charset defaults to 1 (DEFAULT_CHARSET).
			charSet = charset ?? 1;
		}

		internal static void ReadSrgbClrElement(XmlPartManagerBase partManager, ref ST_HexColorRGB val)
		{
			string value = GetAttribute(partManager, ST_CommonElementNames.Val);
			if (value != null)
				val = ST_HexColorRGB.Parse(value);
		}

		/// <summary>A system colour: its name (3dDkShadow and 3dLight as _3dDkShadow and _3dLight) and the colour it last had.</summary>
		internal static void ReadSysClrElement(XmlPartManagerBase partManager, ref ST_SystemColorVal val, ref ST_HexColorRGB lastClr)
		{
			string value = GetAttribute(partManager, ST_CommonElementNames.Val);
			if (value != null)
				val = (ST_SystemColorVal)Enum.Parse(typeof(ST_SystemColorVal), char.IsDigit(value[0]) ? "_" + value : value);

			string last = GetAttribute(partManager, "lastClr");
			if (last != null)
				lastClr = ST_HexColorRGB.Parse(last);
		}

		/// <summary>Reads the attributes of a font element (latin, ea, cs, sym, font).</summary>
		internal static void ReadCT_TextFontElement(XmlPartManagerBase partManager, string elementName, ref string typeface, ref ST_Panose panose, ref sbyte? pitchFamily, ref sbyte? charset, bool typefaceRequired)
		{
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				switch (attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager))
				{
					case ST_CommonElementNames.Typeface:
						typeface = attribute.Value;
						break;
					case ST_CommonElementNames.Panose:
						panose = ST_Panose.Parse(attribute.Value);
						break;
					case ST_CommonElementNames.PitchFamily:
						pitchFamily = sbyte.Parse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
						break;
					case ST_CommonElementNames.Charset:
						charset = sbyte.Parse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
						break;
				}
			}
		}
	}
}

namespace Infragistics.Documents.Excel.Serialization.XLSX
{
	/// <summary>What the deserializers of the parts share: the conformance and the objects of the context stack.</summary>
	internal static partial class SerializationUtils
	{
		internal static ST_ConformanceClass GetConformance(XmlPartManagerBase partManager)
		{
			return partManager.DocumentManager.Conformance;
		}

		/// <summary>
		/// The innermost object of the context stack of one of the types that an element can be a
		/// child of, as the object that takes the element's object; null where none is open.
		/// </summary>
		internal static ISupportSetProperty GetISupportSetPropertyImpl(XmlPartManagerBase partManager, Type[] parentTypes, bool assert)
		{
			return partManager.ContextStack.Get(parentTypes) as ISupportSetProperty;
		}
	}
}
