/*
 * Common base for value sources: subclasses resolve field names to values, either for one row
 * index or for a list of (name, index) pairs, and report item counts. It also supplies key parsing
 * by field kind, a scalar test and a comparer that orders those pairs by name.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;
namespace GrapeCity.Documents.Core
{
	internal abstract class ValueSourceBase
	{
		public FieldKind Kind
		{
			get
			{
				return this.kind;
			}
			set
			{
				this.kind = value;
			}
		}

		public object Value { get; protected set; }

		public System.Globalization.CultureInfo Culture { get; set; }

		public virtual object GetValue(string name, int index)
		{
			return null;
		}

		public abstract object GetValue(string name, List<ValueTuple<string, int>> indexes);

		public abstract int? GetCount(string name, List<ValueTuple<string, int>> indexes);

		/// <summary>
		/// value must be non-null; native-sized integers are excluded even though they are
		/// primitive.
		/// </summary>
		public static bool IsScalar(object value)
		{
			Type type = value.GetType();
			return (type.IsPrimitive && type != typeof(nint) && type != typeof(nuint)) || type == typeof(string) || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(decimal);
		}

		public static ValueTuple<string, string, string> ParseKey(string key, FieldKind kind)
		{
			switch (kind)
			{
			case FieldKind.None:
				throw new InvalidOperationException();
			case FieldKind.Number:
			case FieldKind.Reference:
			case FieldKind.Formula:
				// Number, reference and formula keys pass through whole as the first item.
				return new ValueTuple<string, string, string>(key, string.Empty, string.Empty);
			case FieldKind.Hyperlink:
				return new ValueTuple<string, string, string>(string.Empty, string.Empty, string.Empty);
			case FieldKind.Date:
			case FieldKind.Page:
			{
				// Splits at the first dot only: "Orders.Line.Price" gives table "Orders" and field
				// "Line.Price"; a key without a dot throws.
				string[] array = key.Split(new char[]
				{
					'.'
				}, 2);
				if (array.Length < 2)
				{
					throw new InvalidTemplateStructureException(string.Format(LocalizedMessages.Label032, key));
				}
				return new ValueTuple<string, string, string>(string.Empty, array[0], array[1]);
			}
			default:
				throw new InvalidOperationException();
			}
		}

		protected IComparer<ValueTuple<string, int>> Comparer
		{
			get
			{
				return ValueSourceBase.defaultComparer;
			}
		}

		private FieldKind kind;

		protected const string ValueName = "value";

		private static IComparer<ValueTuple<string, int>> defaultComparer = new ValueSourceBase.TupleItem1Comparer();

		/// <summary>
		/// Orders pairs by Item1 alone using string.CompareTo, with nulls first; lists searched
		/// with Comparer must be sorted the same way.
		/// </summary>
		private class TupleItem1Comparer : IComparer<ValueTuple<string, int>>
		{
			public int Compare(ValueTuple<string, int> x, ValueTuple<string, int> y)
			{
				if (x.Item1 == null)
				{
					if (y.Item1 == null)
					{
						return 0;
					}
					return -1;
				}
				else
				{
					if (y.Item1 == null)
					{
						return 1;
					}
					return x.Item1.CompareTo(y.Item1);
				}
			}
		}
	}
}
