/*
 * Maps enum values of T to PDF objects and back using two dictionaries, built either from every
 * enum member's name as a PdfName or from explicit pairs. DefaultValue serves as the fallback for
 * unknown names and is a value that ToName refuses.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.OpenType
{
	internal class EnumNameMap<T> where T : struct
	{
		public readonly T? DefaultValue;
		public readonly Dictionary<T, IPdfObject> ValueToName = new Dictionary<T, IPdfObject>();

		public readonly Dictionary<IPdfObject, T> NameToValue = new Dictionary<IPdfObject, T>();

		public EnumNameMap(T? undefined)
		{
			DefaultValue = undefined;
			// An enum with aliased members repeats a value, and Dictionary.Add then throws
			// ArgumentException; duplicate items in pairs do the same.
			foreach (var z in (T[]) Enum.GetValues(typeof(T)))
			{
				var item = new PdfName(z.ToString());
				ValueToName.Add(z, item);
				NameToValue.Add(item, z);
			}
		}

		public EnumNameMap(T? undefined, params Tuple<T, IPdfObject>[] pairs)
		{
			DefaultValue = undefined;
			foreach (Tuple<T, IPdfObject> pair in pairs)
			{
				ValueToName.Add(pair.Item1, pair.Item2);
				NameToValue.Add(pair.Item2, pair.Item1);
			}
		}

		public T FromName(IPdfObject name)
		{
			T x;
			if (NameToValue.TryGetValue(name, out x))
				return x;
			// An unknown name gives DefaultValue, or default(T) when there is no default, so
			// callers cannot tell a miss from that value.
			if (DefaultValue.HasValue)
				return DefaultValue.Value;
			return default(T);
		}

		public T? TryFromName(IPdfObject name)
		{
			T x;
			if (NameToValue.TryGetValue(name, out x))
				return x;
			// Unlike FromName, a miss with no default gives null.
			return DefaultValue;
		}

		public IPdfObject ToName(T value)
		{
			// must be an error in program
			if (DefaultValue.HasValue &&
				value.Equals(DefaultValue))
				throw new ArgumentException();
			// A value missing from ValueToName gives null rather than an exception.
			IPdfObject obj;
			if (ValueToName.TryGetValue(value, out obj))
				return obj;
			return null;
		}

		// Other names of the members above, as their callers write them.
		public T ToEnum(IPdfObject name) => FromName(name);

		public T? TryToEnum(IPdfObject name) => TryFromName(name);

		public IPdfObject ToPdfObject(T value) => ToName(value);
	}
}
