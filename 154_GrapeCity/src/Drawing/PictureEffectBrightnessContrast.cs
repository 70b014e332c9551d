/*
 * Holds a brightness/contrast picture effect as two fractions. It imports them from the bright and
 * contrast attributes and exports them to an a14:brightnessContrast element. They are also exposed
 * as two indexed parameters.
 */
using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectBrightnessContrast : PictureEffect
	{
		private double _brightness;
		private double _contrast;

		/// <summary>
		/// Priority 3, above saturation's 2 and sharpen/soften's 1.
		/// </summary>
		internal override int Priority => 3;

		public double Brightness
		{
			get { return _brightness; }
			set { _brightness = value; }
		}

		public double Contrast
		{
			get { return _contrast; }
			set { _contrast = value; }
		}

		private protected override bool ImportAttribute(string name, string value)
		{
			switch (name)
			{
				case "bright":
					// File values are in thousandths of a percent, so bright="-20000" gives -0.2.
					// Unrecognised names return false.
					Brightness = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0d;
					break;
				case "contrast":
					Contrast = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0d;
					break;
				default:
					return false;
			}

			return true;
		}

		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
		{
			writer.WriteStartElement("a14", "brightnessContrast", null);
			// Zero values are omitted, so an effect with both values zero exports as a bare
			// element.
			if (Brightness != 0)
				writer.WriteAttributeString("bright", OpenXmlHelper.ToExportPercentage(Brightness));
			if (Contrast != 0)
				writer.WriteAttributeString("contrast", OpenXmlHelper.ToExportPercentage(Contrast));
			writer.WriteEndElement();
		}

		internal override PictureEffectType Type
		{
			get
			{
				return PictureEffectType.BrightnessContrast;
			}
		}

		public override int Length => 2;

		internal override string GetParameterName(int index)
		{
			switch (index)
			{
				case 0: return "Brightness";
				case 1: return "Contrast";
			}
			return null;
		}

		internal override void SetParameterValue(int index, object value)
		{
			// The value must be a boxed double, or the cast throws. Nothing is clamped here,
			// unlike saturation; an index other than 0 or 1 is ignored.
			switch (index)
			{
				case 0: Brightness = (double)value; break;
				case 1: Contrast = (double)value; break;
			}
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 0: return Brightness;
				case 1: return Contrast;
			}
			return null;
		}
	}
}
