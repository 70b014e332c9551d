/*
 * Converts a Border to and from a comma-separated list of Name=Value entries, one for each side's
 * style or color, for the component-model type descriptor machinery. ConvertFrom first regroups
 * the raw comma pieces with SplitEntries, then passes each value to the Color or BorderLineStyle
 * type converter and sets the matching Border property. ConvertTo goes through the sides in the
 * order top, bottom, left, right and writes only styles other than None and colors other than
 * Black. Any other source or destination type goes to the ExpandableObjectConverter base.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Converts border styles and colors to and from strings.
	/// </summary>
	internal sealed class BorderConverter : System.ComponentModel.ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			
			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			
			if (value.GetType() == typeof(string))
			{
				Border b = new Border();
				// Expected form is "Name=Value" pairs joined by commas, for example
				// "TopStyle=Solid,TopColor=Red". Entries without exactly one '=' and unknown names
				// are skipped, so an empty string yields a default Border. Pieces without '=' that
				// follow a color entry belong to that color's text (for example RGB components).
				string[] propList = SplitEntries((string)value);
				foreach (string prop in propList)
				{
					string[] t = prop.Split('=');
					// A value that itself contains '=' splits into more than two pieces, so that
					// entry is dropped, just like a piece with no '=' at all.
					if (t.Length == 2)
					{
						// Names must match exactly and case-sensitively; whitespace around the
						// name is not removed before the comparison.
						switch (t[0])
						{
							case "TopColor":
								b.TopColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(t[1]);
								break;

							case "LeftColor":
								b.LeftColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(t[1]);
								break;

							case "BottomColor":
								b.BottomColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(t[1]);
								break;

							case "RightColor":
								b.RightColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(t[1]);
								break;

							case "TopStyle":
								b.TopStyle = (BorderLineStyle)TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(t[1]);
								break;

							case "LeftStyle":
								b.LeftStyle = (BorderLineStyle)TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(t[1]);
								break;

							case "BottomStyle":
								b.BottomStyle = (BorderLineStyle)TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(t[1]);
								break;

							case "RightStyle":
								b.RightStyle = (BorderLineStyle)TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(t[1]);
								break;

							default:
								break;
						}
					}
				}

				return b;
			}

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Rejoins the pieces of a color value that contains commas. For example, "TopColor=10, 20,
		/// 30,TopStyle=Solid" splits into "TopColor=10", " 20", " 30" and "TopStyle=Solid"; the two
		/// middle pieces have no '=' and follow a name ending in Color, so they are appended back,
		/// giving "TopColor=10, 20, 30" and "TopStyle=Solid".
		/// </summary>
		private static string[] SplitEntries(string text)
		{
			List<string> entries = new List<string>();
			foreach (string part in text.Split(','))
			{
				// Blank pieces, such as the one after a trailing comma, are kept as separate
				// entries, which ConvertFrom then skips because they have no '='.
				if (entries.Count > 0 && part.IndexOf('=') < 0 && part.Trim().Length > 0
					&& entries[entries.Count - 1].Split('=')[0].EndsWith("Color"))
					entries[entries.Count - 1] += "," + part;
				else
					entries.Add(part);
			}
			return entries.ToArray();
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			
			if (destinationType == typeof(string))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			
			if (destinationType == typeof(string))
			{
				// "(None)" is written only for a null value; parsing it back finds no '=' and
				// yields a new Border with nothing set.
				string borderString = "";

				if (value != null)
				{
					// A non-null value of any other type throws InvalidCastException here.
					Border b = (Border)value;

					if (b.TopStyle != BorderLineStyle.None)
						borderString += String.Format("TopStyle={0}", b.TopStyle.ToString());

					if (b.TopColor != Color.Black)
					{

						// A comma goes before every entry except the first, so the result has no
						// leading or trailing separator; if every side is None and Black, the
						// string is empty.
						if (borderString.Length > 0)
							borderString += ",";

						borderString += String.Format("TopColor={0}", TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(b.TopColor));
					}

					if (b.BottomStyle != BorderLineStyle.None)
					{
						if (borderString.Length > 0)
							borderString += ",";

						borderString += String.Format("BottomStyle={0}", b.BottomStyle.ToString());
					}

					if (b.BottomColor != Color.Black)
					{
						if (borderString.Length > 0)
							borderString += ",";

						borderString += String.Format("BottomColor={0}", TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(b.BottomColor));
					}

					if (b.LeftStyle != BorderLineStyle.None)
					{
						if (borderString.Length > 0)
							borderString += ",";

						borderString += String.Format("LeftStyle={0}", b.LeftStyle.ToString());
					}

					if (b.LeftColor != Color.Black)
					{
						if (borderString.Length > 0)
							borderString += ",";

						borderString += String.Format("LeftColor={0}", TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(b.LeftColor));
					}

					if (b.RightStyle != BorderLineStyle.None)
					{
						if (borderString.Length > 0)
							borderString += ",";

						borderString += String.Format("RightStyle={0}", b.RightStyle.ToString());
					}

					if (b.RightColor != Color.Black)
					{
						if (borderString.Length > 0)
							borderString += ",";

						borderString += String.Format("RightColor={0}", TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(b.RightColor));
					}
				}
				else
				{
					borderString = "(None)";
				}

				return borderString;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
