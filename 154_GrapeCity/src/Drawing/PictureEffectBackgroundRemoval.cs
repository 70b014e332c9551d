/*
 * Holds a background-removal picture effect: a marquee given as four fractional edges, plus lists
 * of foreground and background mark rectangles. ImportAttribute turns the t, b, l and r values
 * into fractions. ImportCore reads the mark child elements into the two lists until it meets a
 * closing tag. Export writes a14:backgroundRemoval with all four marquee edges and one child per
 * mark. The indexed parameter methods expose the same data as six slots: four edges and two
 * rectangle arrays.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
	internal sealed class PictureEffectBackgroundRemoval : PictureEffect
	{
		/// <summary>
		/// Marks are kept in the order read or set, and Export writes them in that order.
		/// </summary>
		internal DynamicArray<Rectangle> _forgroundMark;
		internal DynamicArray<Rectangle> _backgroundMark;

		/// <summary>
		/// Marquee edges are stored as fractions of the picture, so a file value of 50000 becomes
		/// 0.5.
		/// </summary>
		private double _top;
		private double _bottom;
		private double _left;
		private double _right;

		public double Top
		{
			get { return _top; }
			set { _top = value; }
		}

		public double Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}

		public double Left
		{
			get { return _left; }
			set { _left = value; }
		}

		public double Right
		{
			get { return _right; }
			set { _right = value; }
		}

		public PictureEffectBackgroundRemoval()
		{
			_forgroundMark = new DynamicArray<Rectangle>(0);
			_backgroundMark = new DynamicArray<Rectangle>(0);
		}

		private protected override bool ImportCore(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
		{
			// Only element and end-element nodes matter here; text and whitespace fall through the
			// switch.
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "foregroundMark":
								_forgroundMark.Add(ReadRectangle(reader));
								break;
							case "backgroundMark":
								_backgroundMark.Add(ReadRectangle(reader));
								break;
							default:
								// An empty unknown element has no end tag to skip past, so only
								// elements with content are skipped.
								if (!reader.IsEmptyElement)
									OpenXmlHelper.IgnoreReadingElement(reader);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						// Returns at the first end tag, taken as the close of the effect element.
						return true;
				}
			}
			return true;
		}

		private Rectangle ReadRectangle(XmlReader reader)
		{
			Rectangle rct = new Rectangle();
			// Captured before the attributes are visited, since IsEmptyElement is false on an
			// attribute node.
			bool isEmptyElement = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					switch (reader.LocalName)
					{
						// x1, y1, x2 and y2 set X, Y, Right and Bottom. Export writes them back
						// from Left, Top, Right and Bottom.
						case "x1":
							rct.X = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
							break;
						case "y1":
							rct.Y = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
							break;
						case "x2":
							rct.Right = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
							break;
						case "y2":
							rct.Bottom = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
							break;
					}

				} while (reader.MoveToNextAttribute());
			}
			if (!isEmptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);

			return rct;
		}

		/// <summary>
		/// Returns false for any name other than t, b, l or r, leaving that attribute unhandled
		/// here; int.Parse throws on a non-integer value.
		/// </summary>
		private protected override bool ImportAttribute(string name, string value)
		{
			switch (name)
			{
				case "t":
					// Example: t="25000" gives Top = 25000 / 100000.0 = 0.25.
					Top = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0d;
					break;
				case "b":
					Bottom = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0d;
					break;
				case "l":
					Left = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0d;
					break;
				case "r":
					Right = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0d;
					break;
				default:
					return false;
			}
			return true;
		}

		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
		{
			writer.WriteStartElement("a14", "backgroundRemoval", null);
			// All four edges are written even when zero, unlike brightness/contrast, which omits
			// zeros.
			writer.WriteAttributeString("t", OpenXmlHelper.ToExportPercentage(Top));
			writer.WriteAttributeString("b", OpenXmlHelper.ToExportPercentage(Bottom));
			writer.WriteAttributeString("l", OpenXmlHelper.ToExportPercentage(Left));
			writer.WriteAttributeString("r", OpenXmlHelper.ToExportPercentage(Right));
			WriteRectangles(writer, "foregroundMark", ref _forgroundMark);
			WriteRectangles(writer, "backgroundMark", ref _backgroundMark);

			writer.WriteEndElement();
		}
		/// <summary>
		/// Uses the list's size and backing array directly and writes only the first size entries.
		/// The size check keeps the do-while from running on an empty list, which writes nothing.
		/// </summary>
		private void WriteRectangles(XmlWriter writer, string elementName, ref DynamicArray<Rectangle> rectngles)
		{
			var size = rectngles._size;
			if (size > 0)
			{
				var retngleArray = rectngles._innerArray;
				int index = 0;
				do
				{
					writer.WriteStartElement("a14", elementName, null);
					writer.WriteAttributeString("x1", OpenXmlHelper.ToExportPercentage(retngleArray[index].Left));
					writer.WriteAttributeString("y1", OpenXmlHelper.ToExportPercentage(retngleArray[index].Top));
					writer.WriteAttributeString("x2", OpenXmlHelper.ToExportPercentage(retngleArray[index].Right));
					writer.WriteAttributeString("y2", OpenXmlHelper.ToExportPercentage(retngleArray[index].Bottom));
					writer.WriteEndElement();
					index = index + 1;
				} while (index < size);
			}
		}

		internal override PictureEffectType Type
		{
			get
			{
				return PictureEffectType.BackgroundRemoval;
			}
		}

		/// <summary>
		/// Six slots, matching indexes 0 to 5 in the three parameter methods.
		/// </summary>
		public override int Length => 6;

		internal override string GetParameterName(int index)
		{
			// Slot order is left, top, right, bottom; this differs from the t, b, l, r order used
			// in the file.
			switch (index)
			{
				case 0: return "MarqueeLeft";
				case 1: return "MarqueeTop";
				case 2: return "MarqueeRight";
				case 3: return "MarqueeBottom";
				case 4: return "ForegroundMarks";
				case 5: return "BackgroundMarks";
			}
			return null;
		}

		internal override void SetParameterValue(int index, object value)
		{
			// Slots 0–3 need a boxed double and slots 4–5 a Rectangle[], or the cast throws. Marks
			// are replaced rather than appended because each list is cleared first. An index
			// outside 0–5 is ignored.
			switch (index)
			{
				case 0: Left = (double)value; break;
				case 1: Top = (double)value; break;
				case 2: Right = (double)value; break;
				case 3: Bottom = (double)value; break;
				case 4:
					_forgroundMark.Clear();
					var forgroudMarks = (Rectangle[])value;
					_forgroundMark.Add(forgroudMarks, 0, forgroudMarks.Length);
					 break;
				case 5: _backgroundMark.Clear();
					var backgroundMarks = (Rectangle[])value;
					_backgroundMark.Add(backgroundMarks, 0, backgroundMarks.Length); break;
			}
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 0: return Left;
				case 1: return Top;
				case 2: return Right;
				case 3: return Bottom;
				// Mark slots return a fresh array built from the list.
				case 4: return _forgroundMark.ToArray();
				case 5: return _backgroundMark.ToArray();
			}
			return null;
		}
	}
}
