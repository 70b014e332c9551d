/*
 * Caches number formatters by InvariantFormats and then by format string, creating them on demand
 * through a NumberFormatFactory. GetFormatter maps a null or empty format to "General" and builds
 * both dictionary levels lazily. On a cache hit it points a ValueFormatter2 at the factory's
 * current measurement section. GetFormatterOrDefault falls back to General when creation throws.
 */
using GrapeCity.Documents.Excel.Functions;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GrapeCity.Documents.Excel
{
	internal class NumberFormatProvider : IFormatCache
	{
		private Dictionary<InvariantFormats, Dictionary<string, IFormatter>> cache;

		public IFormatSectionHolder Sections
		{
			get
			{
				return this.factory.MeasurementContext;
			}
		}

		public IFormatter GetFormatter(string format, InvariantFormats formats)
		{
			if (string.IsNullOrEmpty(format))
			{
				format = "General";
			}
			if (this.cache == null)
			{
				this.cache = new Dictionary<InvariantFormats, Dictionary<string, IFormatter>>();
			}
			Dictionary<string, IFormatter> dictionary;
			// Format strings use the default case-sensitive comparer, so "general" and "General"
			// are cached separately.
			if (!this.cache.TryGetValue(formats, out dictionary))
			{
				dictionary = new Dictionary<string, IFormatter>();
				this.cache.Add(formats, dictionary);
			}
			IFormatter formatter;
			if (!dictionary.TryGetValue(format, out formatter))
			{
				// Stored only after creation succeeds, so a format that throws is never cached and
				// is tried again on every request.
				formatter = this.factory.CreateFormatter(format, formats, false);
				dictionary.Add(format, formatter);
			}
			else if (formatter is ValueFormatter2)
			{
				((ValueFormatter2)formatter).SetMeasurer(this.Sections.Section);
			}
			return formatter;
		}

		public IFormatter GetFormatterOrDefault(string format, InvariantFormats formats)
		{
			IFormatter result;
			try
			{
				result = this.GetFormatter(format, formats);
			}
			catch (Exception)
			{
				// If building General itself throws, that exception escapes.
				result = this.GetFormatter("General", formats);
			}
			return result;
		}

		private readonly NumberFormatFactory factory = new NumberFormatFactory();

		internal class DebugLog
		{
			/// <summary>
			/// Calls are removed unless DEBUG is defined; the static HashSet keeps each entry once,
			/// shared by all instances.
			/// </summary>
			[Conditional("DEBUG")]
			public static void Record(string entry)
			{
				NumberFormatProvider.DebugLog.entries.Add(entry);
			}

			public static IReadOnlyCollection<string> Entries
			{
				get
				{
					return NumberFormatProvider.DebugLog.entries;
				}
			}

			private static readonly HashSet<string> entries = new HashSet<string>();
		}
	}
}
