/*
 * Converts Rokuyous flag values to and from pipe-separated text for the designer, building on
 * EnumConverter for the enum. Parsing splits the text on '|', trims and upper-cases each token,
 * and ORs the matching flag into the result. Tokens that match none of the six names or ALL are
 * ignored. Formatting writes "All", "None", or the set names joined by '|' in a fixed order, so
 * text it writes can be parsed back to the same flags.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Win.Calendar;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.Win.Calendar.Design
{
	internal class RokuyosConvertor : EnumConverter
	{
		public RokuyosConvertor()
			: base(typeof(Rokuyous))
		{ }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Non-string input goes to the EnumConverter base.
			if (value is string && value != null)
			{
				Rokuyous rokuyous = Rokuyous.None;

				string str = (value as string).Trim();

				// For example " senbu | Taian " trims to "senbu | Taian" and splits into "senbu "
				// and " Taian", which become SENBU and TAIAN and give Senbu | Taian.
				string[] values = str.Split('|');

				for (int i = 0; i < values.Length; i++)
				{
					string val = values[i];
					if (val != null)
					{
						val = val.Trim().ToUpper();
					}

					switch (val)
					{
						case "SENSHOU":
							rokuyous |= Rokuyous.Senshou;
							break;
						case "TOMOBIKI":
							rokuyous |= Rokuyous.Tomobiki;
							break;
						case "SENBU":
							rokuyous |= Rokuyous.Senbu;
							break;
						case "BUTSUMETSU":
							rokuyous |= Rokuyous.Butsumetsu;
							break;
						case "TAIAN":
							rokuyous |= Rokuyous.Taian;
							break;
						case "SHAKKOU":
							rokuyous |= Rokuyous.Shakkou;
							break;
						case "ALL":
							// ALL assigns rather than ORs, so it replaces whatever earlier tokens
							// set.
							rokuyous = Rokuyous.All;
							break;
						// Unrecognised tokens are skipped, including the empty token from an empty
						// string or a doubled '|'. Text with no known names therefore yields None.
						default:
							continue;
					}
				}

				return rokuyous;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value != null && value is Rokuyous && destinationType == typeof(string))
			{
				Rokuyous rokuyous = (Rokuyous)value;

				string result = string.Empty;

				// All and None are tested by exact equality first, and every other combination is
				// spelled out flag by flag.
				if (rokuyous == Rokuyous.All)
				{
					result = "All";
				}
				else if (rokuyous == Rokuyous.None)
				{
					result = "None";
				}
				else
				{
					List<string> values = new List<string>();

					if ((rokuyous & Rokuyous.Senshou) == Rokuyous.Senshou)
					{
						values.Add("Senshou");
					}
					if ((rokuyous & Rokuyous.Tomobiki) == Rokuyous.Tomobiki)
					{
						values.Add("Tomobiki");
					}
					if ((rokuyous & Rokuyous.Senbu) == Rokuyous.Senbu)
					{
						values.Add("Senbu");
					}
					if ((rokuyous & Rokuyous.Butsumetsu) == Rokuyous.Butsumetsu)
					{
						values.Add("Butsumetsu");
					}
					if ((rokuyous & Rokuyous.Taian) == Rokuyous.Taian)
					{
						values.Add("Taian");
					}
					if ((rokuyous & Rokuyous.Shakkou) == Rokuyous.Shakkou)
					{
						values.Add("Shakkou");
					}

					result = string.Join("|", values.ToArray());
				}

				return result;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
