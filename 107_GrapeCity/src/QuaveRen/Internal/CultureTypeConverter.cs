/*
 * Maps culture choices to and from their English display names for a property grid drop-down, with
 * a null culture standing for the default. The constructor builds one name-to-culture table from
 * the sorted specific framework cultures. ConvertFrom looks names up in that table, ConvertTo
 * produces the same names, and GetStandardValues lists its values, so the grid's choices and the
 * text it accepts stay in step.
 */
using System.ComponentModel;
using System.Globalization;
using System.Collections;
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.AR;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Internal
{
	internal sealed class CultureTypeConverter : TypeConverter
	{
		/// <summary>
		/// Display text for a null culture. ConvertTo emits it, and ConvertFrom maps it back to
		/// null through the table entry added first.
		/// </summary>
		private const string Default = "(default, inherit)";

		private readonly Dictionary<string, CultureInfo> _niceNames = new Dictionary<string, CultureInfo>();

		public CultureTypeConverter()
		{
			_niceNames.Add(Default, (CultureInfo)null);
			foreach (CultureInfo specificCulture in GetSortedSpecificCultures())
			{
				_niceNames.Add(specificCulture.EnglishName, specificCulture);
			}
		}

		private static IEnumerable<CultureInfo> GetSortedSpecificCultures()
		{
			SortedList<string, CultureInfo> ret = new SortedList<string, CultureInfo>();
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.FrameworkCultures);
			foreach (CultureInfo c in cultures)
			{
				// Neutral cultures and the invariant culture are left out, so only specific
				// cultures can be picked.
				if (!c.IsNeutralCulture && c.LCID != CultureInfo.InvariantCulture.LCID)
				{
					ret.Add(c.EnglishName, c);
				}
			}

			return ret.Values;
		}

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

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object val)
		{
			string strVal = val as string;
			CultureInfo ci;

			// Empty text, an unknown name or the default entry all fall through to a null result.
			if (!string.IsNullOrEmpty(strVal) && _niceNames.TryGetValue(strVal, out ci) && null != ci)
			{
				// it's impossible to get any but seemingly specific cultures from the dictionary
				if (ci.IsNeutralCulture)
				{
					throw new NotSupportedException(CommonResources.ERROR_INVALID_CULTURE);
				}

				return ci;
			}

			return null;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value == null)
			{
				return Default;
			}

			if (value != null && destinationType == typeof(string))
			{
				if (value is CultureInfo ci)
				{
					return ci.EnglishName;
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Includes the null entry, which ConvertTo shows as the default text. Because the
			// values are exclusive, the grid accepts only these.
			return new StandardValuesCollection(_niceNames.Values);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
