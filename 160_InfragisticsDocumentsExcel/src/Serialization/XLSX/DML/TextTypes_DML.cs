using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>The horizontal alignment of a text paragraph (ST_TextAlignType).</summary>
	internal enum ST_TextAlignType
	{
		L, Ctr, R, Just, JustLow, Dist, ThaiDist,
	}

	/// <summary>The vertical alignment of the fonts of a text line (ST_TextFontAlignType).</summary>
	internal enum ST_TextFontAlignType
	{
		Auto, T, Ctr, Base, B,
	}

	/// <summary>The alignment of a tab stop (ST_TextTabAlignType).</summary>
	internal enum ST_TextTabAlignType
	{
		L, Ctr, R, Dec,
	}

	/// <summary>
	/// A coordinate in EMUs (ST_Coordinate32): written as an integer, read as one or as a
	/// universal measure ("2.5cm", "1in", "12pt").
	/// </summary>
	internal struct ST_Coordinate32
	{
		private const double EmusPerInch = 914400;

		private readonly int emus;

		private ST_Coordinate32(int emus)
		{
			this.emus = emus;
		}

		public static explicit operator int(ST_Coordinate32 value)
		{
			return value.emus;
		}

		public static explicit operator ST_Coordinate32(int emus)
		{
			return new ST_Coordinate32(emus);
		}

		internal static ST_Coordinate32 Parse(string value)
		{
			value = value.Trim();
			double perUnit;
			switch (value.Length > 2 ? value.Substring(value.Length - 2) : string.Empty)
			{
				case "mm": perUnit = EmusPerInch / 25.4; break;
				case "cm": perUnit = EmusPerInch / 2.54; break;
				case "in": perUnit = EmusPerInch; break;
				case "pt": perUnit = EmusPerInch / 72; break;
				case "pc":
				case "pi": perUnit = EmusPerInch / 6; break;
				default:
					return new ST_Coordinate32(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
			}
			double number = double.Parse(value.Substring(0, value.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture);
			return new ST_Coordinate32((int)Math.Round(number * perUnit));
		}

		public override string ToString()
		{
			return this.emus.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The indent of a paragraph's first line in EMUs (ST_TextIndent).</summary>
	internal struct ST_TextIndent
	{
		private readonly int value;

		private ST_TextIndent(int value)
		{
			this.value = value;
		}

		public static explicit operator int(ST_TextIndent value)
		{
			return value.value;
		}

		public static explicit operator ST_TextIndent(int value)
		{
			return new ST_TextIndent(value);
		}
	}

	/// <summary>The list level of a paragraph, 0 to 8 (ST_TextIndentLevelType).</summary>
	internal struct ST_TextIndentLevelType
	{
		private readonly int value;

		private ST_TextIndentLevelType(int value)
		{
			this.value = value;
		}

		public static explicit operator int(ST_TextIndentLevelType value)
		{
			return value.value;
		}

		public static explicit operator ST_TextIndentLevelType(int value)
		{
			return new ST_TextIndentLevelType(value);
		}
	}

	/// <summary>A paragraph margin in EMUs (ST_TextMargin).</summary>
	internal struct ST_TextMargin
	{
		private readonly int value;

		private ST_TextMargin(int value)
		{
			this.value = value;
		}

		public static explicit operator int(ST_TextMargin value)
		{
			return value.value;
		}

		public static explicit operator ST_TextMargin(int value)
		{
			return new ST_TextMargin(value);
		}
	}


	/// <summary>The spacing of lines or before or after a paragraph: a percentage of the line, or points.</summary>
	internal class CT_TextSpacing : ISaveToXLSX
	{
		public CT_TextSpacingPercent SpcPct { get; set; }

		public CT_TextSpacingPoint SpcPts { get; set; }

		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			writer.WriteStartElement(elementName, "a");
			if (this.SpcPct != null)
				WriteValElement(writer, "http://purl.oclc.org/ooxml/drawingml/main/spcPct", this.SpcPct.Val);
			if (this.SpcPts != null)
				WriteValElement(writer, "http://purl.oclc.org/ooxml/drawingml/main/spcPts", this.SpcPts.Val);
			writer.WriteEndElement();
		}

		private static void WriteValElement(XmlWriteManager writer, string elementName, int val)
		{
			writer.WriteStartElement(elementName, "a");
			writer.WriteAttribute("val", val.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
	}

	/// <summary>Spacing in thousandths of a percent of the line.</summary>
	internal class CT_TextSpacingPercent
	{
		public int Val { get; set; }
	}

	/// <summary>Spacing in hundredths of a point.</summary>
	internal class CT_TextSpacingPoint
	{
		public int Val { get; set; }
	}

	/// <summary>A tab stop of a paragraph.</summary>
	internal class CT_TextTabStop
	{
		public ST_Coordinate32? Pos { get; set; }

		public ST_TextTabAlignType? Algn { get; set; }

		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			writer.WriteStartElement(elementName, "a");
			if (this.Pos != null)
				writer.WriteAttribute("pos", this.Pos.Value.ToString());
			if (this.Algn != null)
				writer.WriteAttribute("algn", OfficeOpenXml.Core.NamespaceDefinitions.XmlNamespaceDefinitionBase.GetEnumAttributeString(this.Algn.Value));
			writer.WriteEndElement();
		}
	}

	/// <summary>The tab stops of a paragraph (tabLst).</summary>
	internal class CT_TextTabStopList : List<CT_TextTabStop>
	{
	}

	/// <summary>
	/// A DrawingML element whose attributes are kept as the document gave them and whose child
	/// elements are kept in their order: written back as they were read.
	/// </summary>
	internal abstract class DrawingMLElementBase : ISupportSetProperty, ISaveToXLSX
	{
		private readonly List<AttributeValue> attributes = new List<AttributeValue>();
		private readonly List<ISaveToXLSX> children = new List<ISaveToXLSX>();

		/// <summary>Keeps the attributes of the element the reader stands on.</summary>
		protected void ReadAttributes(XmlPartManagerBase partManager)
		{
			this.attributes.AddRange(partManager.XmlReadManager.CurrentElementAttributes);
		}

		public void SetProperty(ElementPropertyIds propId, object value)
		{
			ISaveToXLSX child = value as ISaveToXLSX;
			if (child != null)
				this.children.Add(child);
		}

		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			writer.WriteStartElement(elementName, "a");
			foreach (AttributeValue attribute in this.attributes)
				writer.WriteAttribute(attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager), attribute.Value);
			foreach (ISaveToXLSX child in this.children)
				child.Save(partManager, saveManager, writer, null);
			writer.WriteEndElement();
		}
	}

	/// <summary>The character properties of a text run, or the defaults of a paragraph's runs.</summary>
	internal class CT_TextCharacterProperties_DML : DrawingMLElementBase
	{
		internal static CT_TextCharacterProperties_DML Read(XmlPartManagerBase partManager, string elementName)
		{
			CT_TextCharacterProperties_DML properties = new CT_TextCharacterProperties_DML();
			properties.ReadAttributes(partManager);
			return properties;
		}
	}

	/// <summary>The properties of a text body (bodyPr): insets, wrapping, anchoring.</summary>
	internal class CT_TextBodyProperties_DML : DrawingMLElementBase
	{
	}

	/// <summary>The paragraph properties of the list levels of a text body (lstStyle).</summary>
	internal class CT_TextListStyle_DML : DrawingMLElementBase
	{
	}

	/// <summary>A run of a paragraph: a text run, a line break or a field, which writes itself.</summary>
	internal class EG_TextRun : ISupportSetProperty
	{
		private ISaveToXLSX run;

		public void SetProperty(ElementPropertyIds propId, object value)
		{
			this.run = value as ISaveToXLSX;
		}

		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			if (this.run != null)
				this.run.Save(partManager, saveManager, writer, elementName);
		}
	}

	/// <summary>
	/// A group of paragraph bullet elements of which a paragraph holds one: the element last set
	/// is written, under the element name of its id (CT_TextParagraphProperties_buChar is buChar).
	/// </summary>
	internal abstract class TextBulletGroupBase : ISupportSetProperty
	{
		private const string IdPrefix = "CT_TextParagraphProperties_";

		private readonly ElementPropertyIds[] propertyIds;
		private ElementPropertyIds propId;
		private ISaveToXLSX value;

		protected TextBulletGroupBase(params ElementPropertyIds[] propertyIds)
		{
			this.propertyIds = propertyIds;
		}

		public bool HasProperty(ElementPropertyIds propId)
		{
			return Array.IndexOf(this.propertyIds, propId) >= 0;
		}

		public void SetProperty(ElementPropertyIds propId, object value)
		{
			this.propId = propId;
			this.value = value as ISaveToXLSX;
		}

		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			if (this.value == null)
				return;

			string localName = this.propId.ToString().Substring(IdPrefix.Length);
			this.value.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/" + localName);
		}
	}

	/// <summary>The bullet colour: that of the text (buClrTx) or its own (buClr).</summary>
	internal class EG_TextBulletColor : TextBulletGroupBase
	{
		public EG_TextBulletColor()
			: base(ElementPropertyIds.CT_TextParagraphProperties_buClrTx, ElementPropertyIds.CT_TextParagraphProperties_buClr)
		{
		}
	}

	/// <summary>The bullet size: that of the text (buSzTx), a percentage (buSzPct) or points (buSzPts).</summary>
	internal class EG_TextBulletSize : TextBulletGroupBase
	{
		public EG_TextBulletSize()
			: base(ElementPropertyIds.CT_TextParagraphProperties_buSzTx, ElementPropertyIds.CT_TextParagraphProperties_buSzPct, ElementPropertyIds.CT_TextParagraphProperties_buSzPts)
		{
		}
	}

	/// <summary>The bullet font: that of the text (buFontTx) or its own (buFont).</summary>
	internal class EG_TextBulletTypeface : TextBulletGroupBase
	{
		public EG_TextBulletTypeface()
			: base(ElementPropertyIds.CT_TextParagraphProperties_buFontTx, ElementPropertyIds.CT_TextParagraphProperties_buFont)
		{
		}
	}

	/// <summary>The bullet: none, a number, a character or a picture.</summary>
	internal class EG_TextBullet : TextBulletGroupBase
	{
		public EG_TextBullet()
			: base(ElementPropertyIds.CT_TextParagraphProperties_buNone, ElementPropertyIds.CT_TextParagraphProperties_buAutoNum,
				ElementPropertyIds.CT_TextParagraphProperties_buChar, ElementPropertyIds.CT_TextParagraphProperties_buBlip)
		{
		}
	}
}

namespace Infragistics.Documents.Core
{
	using Infragistics.Documents.Excel.Serialization.XLSX.DML;

	/// <summary>The attributes of a text paragraph's properties, and the default properties of its runs.</summary>
	internal class CT_TextParagraphProperties
	{
		public ST_TextAlignType? Algn { get; set; }

		public ST_Coordinate32? DefTabSz { get; set; }

		public bool? EaLnBrk { get; set; }

		public ST_TextFontAlignType? FontAlgn { get; set; }

		public bool? HangingPunct { get; set; }

		public ST_TextIndent? Indent { get; set; }

		public bool? LatinLnBrk { get; set; }

		public ST_TextIndentLevelType? Lvl { get; set; }

		public ST_TextMargin? MarL { get; set; }

		public ST_TextMargin? MarR { get; set; }

		public bool? Rtl { get; set; }

		public object DefRPr { get; set; }
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Core
{
	/// <summary>An on/off value (ST_OnOff): "1", "true" or "on"; "0", "false" or "off".</summary>
	internal static class ST_OnOff
	{
		internal static bool ParseBool(string value)
		{
			switch (value.Trim())
			{
				case "1":
				case "true":
				case "on":
					return true;
				case "0":
				case "false":
				case "off":
					return false;
			}
			throw new FormatException(value);
		}

		internal static string ToString(bool value)
		{
			return value ? "1" : "0";
		}
	}
}
