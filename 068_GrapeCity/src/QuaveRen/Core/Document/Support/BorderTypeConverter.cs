/*
 * Converts Border values to and from a comma-separated list of key=value entries, so they can be
 * edited as text while the expandable base converter still shows the individual sub-properties.
 * Parsing starts from a new Border and sets only the entries named in the text. Formatting writes
 * only styles that are not zero and colors that are not Color.Black, in the order top, bottom,
 * left, right.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal sealed class BorderTypeConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Parts without exactly one '=' and unknown keys are skipped without error. Keys are
		/// compared exactly, so a space after a comma makes the next key fail to match. Properties
		/// not mentioned keep the values that new Border() gives them.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value.GetType() == typeof(string))
			{
				// Each call builds a fresh Border, so nothing carries over from the property's
				// current value.
				Border border = new Border();
				string[] parts = ((string)value).Split(new char[1]
				{
					','
				});
				foreach (string part in parts)
				{
					string[] pair = part.Split(new char[1]
					{
						'='
					});
					if (pair.Length == 2)
					{
						string key = pair[0];
						// The hash only narrows the key to one candidate, and the string
						// comparison in each case confirms it, so a key with a matching hash but
						// different text assigns nothing.
						switch (Fnv1aHasher.ComputeHash(key))
						{
						case 743951613u:
							if (key == ResourceStrings.GetString(36081))
							{
								// Values go through the standard Color and BorderLineStyle
								// converters, which throw on text they cannot parse.
								border.BottomColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(pair[1]);
							}
							break;
						case 3963612255u:
							if (key == ResourceStrings.GetString(36043))
							{
								border.BottomStyle = (BorderLineStyle)TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(pair[1]);
							}
							break;
						case 3102221639u:
							if (key == ResourceStrings.GetString(35975))
							{
								border.LeftColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(pair[1]);
							}
							break;
						case 128265144u:
							if (key == ResourceStrings.GetString(36077))
							{
								border.RightColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(pair[1]);
							}
							break;
						case 1767754069u:
							if (key == ResourceStrings.GetString(36049))
							{
								border.LeftStyle = (BorderLineStyle)TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(pair[1]);
							}
							break;
						case 145967633u:
							if (key == ResourceStrings.GetString(36070))
							{
								border.TopStyle = (BorderLineStyle)TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(pair[1]);
							}
							break;
						case 818643510u:
							if (key == ResourceStrings.GetString(36039))
							{
								border.RightStyle = (BorderLineStyle)TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(pair[1]);
							}
							break;
						case 4017315971u:
							if (key == ResourceStrings.GetString(35980))
							{
								border.TopColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(pair[1]);
							}
							break;
						}
					}
				}

				return border;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// A Border whose styles are all zero and whose colors are all black gives an empty string,
		/// and null gives a fixed resource text.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				string result = "";
				if (value != null)
				{
					Border border = (Border)value;
					if (border.TopStyle != 0)
					{
						result += string.Format(ResourceStrings.GetString(36144), border.TopStyle.ToString());
					}
					// Color equality also compares how the color was created, so a black built
					// from ARGB values is not equal to Color.Black and is still written out.
					if (border.TopColor != Color.Black)
					{
						// The separator goes only between entries, never before the first one.
						if (result.Length != 0)
						{
							result += ResourceStrings.GetString(36143);
						}
						result += string.Format(ResourceStrings.GetString(36129), TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(border.TopColor));
					}
					if (border.BottomStyle != 0)
					{
						if (result.Length != 0)
						{
							result += ResourceStrings.GetString(36143);
						}
						result += string.Format(ResourceStrings.GetString(36124), border.BottomStyle.ToString());
					}
					if (border.BottomColor != Color.Black)
					{
						if (result.Length != 0)
						{
							result += ResourceStrings.GetString(36143);
						}
						result += string.Format(ResourceStrings.GetString(36108), TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(border.BottomColor));
					}
					if (border.LeftStyle != 0)
					{
						if (result.Length != 0)
						{
							result += ResourceStrings.GetString(36143);
						}
						result += string.Format(ResourceStrings.GetString(36220), border.LeftStyle.ToString());
					}
					if (border.LeftColor != Color.Black)
					{
						if (result.Length != 0)
						{
							result += ResourceStrings.GetString(36143);
						}
						result += string.Format(ResourceStrings.GetString(36202), TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(border.LeftColor));
					}
					if (border.RightStyle != 0)
					{
						if (result.Length != 0)
						{
							result += ResourceStrings.GetString(36143);
						}
						result += string.Format(ResourceStrings.GetString(36184), border.RightStyle.ToString());
					}
					if (border.RightColor != Color.Black)
					{
						if (result.Length != 0)
						{
							result += ResourceStrings.GetString(36143);
						}
						result += string.Format(ResourceStrings.GetString(36169), TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(border.RightColor));
					}

					return result;
				}

				return ResourceStrings.GetString(36166);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
