/*
 * Checks a data source alias, then wraps the raw value in the matching ValueSourceBase subtype and
 * stores it under that alias. AddSource validates the key, rejects duplicates and, when asked, any
 * second source. It then lets Classify pick a FieldKind and build the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Core
{
	internal static class DataSourceFactory
	{
		/// <summary>
		/// Key checks run before the duplicate check, so a null key is tested as the empty string.
		/// </summary>
		public static void AddSource(IDictionary<string, object> sources, string key, object value, bool onlyOneDataSourceAllowed, CultureInfo culture = null)
		{
			ValidateKey(ref key);
			if (sources.ContainsKey(key))
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Label003, key));
			}
			// With onlyOneDataSourceAllowed, any add to a non-empty dictionary fails, even under a
			// new key.
			if (sources.Any() & onlyOneDataSourceAllowed)
			{
				throw new ArgumentException(LocalizedMessages.Label005);
			}

			ValueSourceBase source = null;
			object data;
			FieldKind kind = Classify(value, out data);
			switch (kind)
			{
				case FieldKind.Date:
					source = new DataTableSource((DataTable)data);
					break;
				case FieldKind.Page:
					source = new DataSetSource((DataSet)data);
					break;
				case FieldKind.Number:
					source = new ObjectSource2(data);
					break;
				case FieldKind.Reference:
					source = new JsonDocumentSource(data);
					break;
				case FieldKind.Formula:
					source = new NewtonsoftJsonSource((JToken)data);
					break;
				case FieldKind.Hyperlink:
					source = new ObjectSource(data);
					break;
				case FieldKind.None:
					break;
			}
			source.Culture = culture;
			source.Kind = kind;
			sources.Add(key, source);
		}

		/// <summary>
		/// Tests run in a fixed order: DataSet, DataTable, the Newtonsoft loader, the JsonDocument
		/// loader, then ObjectSource.TryWrap. Number is the fallback. A successful TryLoad or
		/// TryWrap replaces data with its loaded form.
		/// </summary>
		private static FieldKind Classify(object value, out object data)
		{
			data = value;
			FieldKind kind;
			if (value is DataSet)
			{
				kind = FieldKind.Page;
			}
			else if (value is DataTable)
			{
				kind = FieldKind.Date;
			}
			else if (NewtonsoftJsonSource.TryLoad(value, out data))
			{
				kind = FieldKind.Formula;
			}
			else if (JsonDocumentSource.TryLoad(value, out data))
			{
				kind = FieldKind.Reference;
			}
			else if (ObjectSource.TryWrap(data, out data))
			{
				kind = FieldKind.Hyperlink;
			}
			else
			{
				kind = FieldKind.Number;
			}
			return kind;
		}

		/// <summary>
		/// A null key becomes the empty string. Any '.', '#' or '/' in the key is rejected.
		/// </summary>
		private static void ValidateKey(ref string key)
		{
			if (key == null)
			{
				key = string.Empty;
			}
			if (key.Contains(".") || key.Contains("#") || key.Contains("/"))
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Label006, ".", "#", "/"));
			}
		}
	}
}
