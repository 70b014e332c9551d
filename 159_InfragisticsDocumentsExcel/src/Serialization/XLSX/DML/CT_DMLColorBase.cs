using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// A DrawingML colour element (srgbClr, schemeClr, prstClr, ...): its value, and the colour
	/// transforms of its child elements in <see cref="Group"/>.
	/// </summary>
	internal abstract class CT_DMLColorBase
	{
		private EG_ColorTransform group;

		/// <summary>The colour transforms; created on first access.</summary>
		public EG_ColorTransform Group
		{
			get
			{
				if (this.group == null)
					this.group = new EG_ColorTransform();
				return this.group;
			}
		}

		public abstract void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer);
	}

	/// <summary>
	/// The colour transforms of a DrawingML colour (the EG_ColorTransform group): the luminance
	/// modulation and offset, and the transforms read from the child elements of a colour, kept in
	/// their order.
	/// </summary>
	internal sealed class EG_ColorTransform : ISupportSetProperty
	{
		private List<ISaveToXLSX> transforms;

		public CT_Percentage LumMod { get; set; }

		public CT_Percentage LumOff { get; set; }

		public void SetProperty(ElementPropertyIds propId, object value)
		{
			ISaveToXLSX transform = value as ISaveToXLSX;
			if (transform == null)
				return;

			if (this.transforms == null)
				this.transforms = new List<ISaveToXLSX>();
			this.transforms.Add(transform);
		}

		/// <summary>Writes the transforms as child elements of the open colour element.</summary>
		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			if (this.transforms != null)
			{
				foreach (ISaveToXLSX transform in this.transforms)
					transform.Save(partManager, saveManager, writer, null);
			}

			if (this.LumMod != null)
				this.LumMod.Save(partManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/lumMod");
			if (this.LumOff != null)
				this.LumOff.Save(partManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/lumOff");
		}
	}

	/// <summary>An element whose val attribute is a percentage (lumMod, lumOff, ...).</summary>
	internal sealed class CT_Percentage
	{
		public ST_Percentage Value { get; set; }

		internal void Save(XmlPartManagerBase partManager, XmlWriteManager writer, string elementName)
		{
			writer.WriteStartElement(elementName, "a");
			writer.WriteAttribute("val", this.Value.ToString(partManager.DocumentManager.Conformance));
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// A percentage (ST_Percentage). Transitional documents write it in thousandths of a percent
	/// ("60000"), strict ones with a percent sign ("60%").
	/// </summary>
	internal struct ST_Percentage
	{
		private readonly double percent;

		private ST_Percentage(double percent)
		{
			this.percent = percent;
		}

		public static explicit operator ST_Percentage(double percent)
		{
			return new ST_Percentage(percent);
		}

		public static explicit operator double(ST_Percentage value)
		{
			return value.percent;
		}

		internal static ST_Percentage Parse(string value, ST_ConformanceClass conformance)
		{
			value = value.Trim();
			if (value.EndsWith("%", StringComparison.Ordinal))
				return new ST_Percentage(double.Parse(value.Substring(0, value.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture));

			return new ST_Percentage(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture) / 1000d);
		}

		internal string ToString(ST_ConformanceClass conformance)
		{
			if (conformance == ST_ConformanceClass.Strict)
				return this.percent.ToString(CultureInfo.InvariantCulture) + "%";

			return ((int)Math.Round(this.percent * 1000)).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>The transitional form.</summary>
		public override string ToString()
		{
			return this.ToString(ST_ConformanceClass.Transitional);
		}
	}

	/// <summary>An RGB colour written as six hexadecimal digits (ST_HexColorRGB).</summary>
	internal struct ST_HexColorRGB
	{
		public static readonly ST_HexColorRGB Empty = new ST_HexColorRGB();

		private readonly Color color;

		private ST_HexColorRGB(Color color)
		{
			this.color = color;
		}

		public Color Color { get { return this.color; } }

		internal static ST_HexColorRGB Parse(string value)
		{
			int rgb = int.Parse(value.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return new ST_HexColorRGB(Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF));
		}

		public override string ToString()
		{
			return this.color.R.ToString("X2", CultureInfo.InvariantCulture)
				+ this.color.G.ToString("X2", CultureInfo.InvariantCulture)
				+ this.color.B.ToString("X2", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The colours of a theme's colour scheme that a schemeClr names.</summary>
	internal enum ST_SchemeColorVal
	{
		bg1, tx1, bg2, tx2,
		accent1, accent2, accent3, accent4, accent5, accent6,
		hlink, folHlink, phClr, dk1, lt1, dk2, lt2,
	}

	/// <summary>The system colours that a sysClr names (3dDkShadow and 3dLight with a leading underscore).</summary>
	internal enum ST_SystemColorVal
	{
		scrollBar, background, activeCaption, inactiveCaption, menu, window, windowFrame, menuText,
		windowText, captionText, activeBorder, inactiveBorder, appWorkspace, highlight, highlightText,
		btnFace, btnShadow, grayText, btnText, inactiveCaptionText, btnHighlight, _3dDkShadow, _3dLight,
		infoText, infoBk, hotLight, gradientActiveCaption, gradientInactiveCaption, menuHighlight, menuBar,
	}

	/// <summary>The named colours that a prstClr names.</summary>
	internal enum ST_PresetColorVal
	{
		aliceBlue, antiqueWhite, aqua, aquamarine, azure, beige, bisque, black, blanchedAlmond, blue,
		blueViolet, brown, burlyWood, cadetBlue, chartreuse, chocolate, coral, cornflowerBlue, cornsilk,
		crimson, cyan, darkBlue, darkCyan, darkGoldenrod, darkGray, darkGrey, darkGreen, darkKhaki,
		darkMagenta, darkOliveGreen, darkOrange, darkOrchid, darkRed, darkSalmon, darkSeaGreen,
		darkSlateBlue, darkSlateGray, darkSlateGrey, darkTurquoise, darkViolet, dkBlue, dkCyan,
		dkGoldenrod, dkGray, dkGrey, dkGreen, dkKhaki, dkMagenta, dkOliveGreen, dkOrange, dkOrchid,
		dkRed, dkSalmon, dkSeaGreen, dkSlateBlue, dkSlateGray, dkSlateGrey, dkTurquoise, dkViolet,
		deepPink, deepSkyBlue, dimGray, dimGrey, dodgerBlue, firebrick, floralWhite, forestGreen,
		fuchsia, gainsboro, ghostWhite, gold, goldenrod, gray, grey, green, greenYellow, honeydew,
		hotPink, indianRed, indigo, ivory, khaki, lavender, lavenderBlush, lawnGreen, lemonChiffon,
		lightBlue, lightCoral, lightCyan, lightGoldenrodYellow, lightGray, lightGrey, lightGreen,
		lightPink, lightSalmon, lightSeaGreen, lightSkyBlue, lightSlateGray, lightSlateGrey,
		lightSteelBlue, lightYellow, ltBlue, ltCoral, ltCyan, ltGoldenrodYellow, ltGray, ltGrey,
		ltGreen, ltPink, ltSalmon, ltSeaGreen, ltSkyBlue, ltSlateGray, ltSlateGrey, ltSteelBlue,
		ltYellow, lime, limeGreen, linen, magenta, maroon, medAquamarine, medBlue, medOrchid,
		medPurple, medSeaGreen, medSlateBlue, medSpringGreen, medTurquoise, medVioletRed,
		mediumAquamarine, mediumBlue, mediumOrchid, mediumPurple, mediumSeaGreen, mediumSlateBlue,
		mediumSpringGreen, mediumTurquoise, mediumVioletRed, midnightBlue, mintCream, mistyRose,
		moccasin, navajoWhite, navy, oldLace, olive, oliveDrab, orange, orangeRed, orchid,
		paleGoldenrod, paleGreen, paleTurquoise, paleVioletRed, papayaWhip, peachPuff, peru, pink,
		plum, powderBlue, purple, red, rosyBrown, royalBlue, saddleBrown, salmon, sandyBrown,
		seaGreen, seaShell, sienna, silver, skyBlue, slateBlue, slateGray, slateGrey, snow,
		springGreen, steelBlue, tan, teal, thistle, tomato, turquoise, violet, wheat, white,
		whiteSmoke, yellow, yellowGreen,
	}
}
