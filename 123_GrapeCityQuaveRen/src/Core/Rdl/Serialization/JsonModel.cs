/*
 * Models JSON values as small immutable structs behind the RdlValue marker interface, and converts
 * .NET values to and from them through pairs of encode and decode delegates. A ValueCoder holds
 * one such pair. StandardCoders supplies coders for strings, integers and collections, and wraps
 * them so that a chosen default encodes as JsonVariants.Undefined and a NullValue decodes back to
 * that default, which leaves the member out. Decoding pattern-matches the expected variant and
 * throws FormatException on any other. Equality compares members with the default comparers, and
 * for lists and arrays those compare references.
 */
using System.Linq;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// A JSON value of the coders: string, number, object, array, true, false, null, or the
	/// undefined value (NullValue) that leaves a member out.
	/// </summary>
	internal interface RdlValue
	{
	}

	/// <summary>
	/// A JSON string. Equality and hashing go through EqualityComparer&lt;string&gt;.Default, so
	/// comparison is ordinal and case-sensitive. A null Value is allowed: it hashes to 0 and equals
	/// only another null.
	/// </summary>
	internal readonly struct JsonString: RdlValue, System.IEquatable<JsonString>
	{
		public readonly string Value;
		public JsonString(string Value)
		{
			this.Value = Value;
		}
		/// <summary>
		/// Every variant builds its text the same way: its name, " { ", its members, then a space
		/// only if AppendMembers wrote something, then '}'. For example, Value "abc" gives
		/// "JsonVariantString { Value = abc }".
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonVariantString");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private bool AppendMembers(System.Text.StringBuilder str)
		{
			str.Append("Value = ");
			// A null Value appends nothing here, giving "JsonVariantString { Value =  }".
			str.Append(Value);
			return true;
		}
		public static bool operator != (JsonString left, JsonString right)
		{
			return !(left == right);
		}
		/// <summary>
		/// Being a struct, neither side can be null, so == simply forwards to the typed Equals.
		/// </summary>
		public static bool operator == (JsonString left, JsonString right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Value);
		}
		public override bool Equals(object obj)
		{
			return obj is JsonString other && Equals(other);
		}
		public bool Equals(JsonString other)
		{
			return System.Collections.Generic.EqualityComparer<string>.Default.Equals(Value, other.Value);
		}
		public void Deconstruct(out string Value)
		{
			Value = this.Value;
		}
	}

	/// <summary>
	/// A JSON object held as a read-only list of PropertyValue pairs. Both default(ObjectValue) and
	/// new ObjectValue() leave Properties null.
	/// </summary>
	internal readonly struct ObjectValue: RdlValue, System.IEquatable<ObjectValue>
	{
		public readonly System.Collections.Generic.IReadOnlyList<GrapeCity.QuaveRen.Core.Rdl.Serialization.PropertyValue> Properties;
		public ObjectValue(System.Collections.Generic.IReadOnlyList<GrapeCity.QuaveRen.Core.Rdl.Serialization.PropertyValue> Properties)
		{
			this.Properties = Properties;
		}
		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonVariantObject");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private bool AppendMembers(System.Text.StringBuilder str)
		{
			str.Append("Properties = ");
			// Append(object) writes the list's own ToString(), which for a List<T> or an array is
			// its type name, not the properties.
			str.Append(Properties);
			return true;
		}
		public static bool operator != (ObjectValue left, ObjectValue right)
		{
			return !(left == right);
		}
		public static bool operator == (ObjectValue left, ObjectValue right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			// Equality and hashing use the list's own Equals and GetHashCode. For List<T> and
			// arrays that is reference identity, so two objects with equal properties held in
			// separate lists are unequal.
			return System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<GrapeCity.QuaveRen.Core.Rdl.Serialization.PropertyValue>>.Default.GetHashCode(Properties);
		}
		public override bool Equals(object obj)
		{
			return obj is ObjectValue other && Equals(other);
		}
		public bool Equals(ObjectValue other)
		{
			return System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<GrapeCity.QuaveRen.Core.Rdl.Serialization.PropertyValue>>.Default.Equals(Properties, other.Properties);
		}
		public void Deconstruct(out System.Collections.Generic.IReadOnlyList<GrapeCity.QuaveRen.Core.Rdl.Serialization.PropertyValue> Properties)
		{
			Properties = this.Properties;
		}
	}

	/// <summary>
	/// A JSON number stored as a single-precision float, so integers above 2^24 lose precision (see
	/// Int below).
	/// </summary>
	internal readonly struct JsonNumber: RdlValue, System.IEquatable<JsonNumber>
	{
		public readonly float Value;
		public JsonNumber(float Value)
		{
			this.Value = Value;
		}
		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonVariantNumber");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private bool AppendMembers(System.Text.StringBuilder str)
		{
			str.Append("Value = ");
			// StringBuilder.Append(float) formats with the current culture, so 1.5 may print as
			// "1,5".
			str.Append(Value);
			return true;
		}
		public static bool operator != (JsonNumber left, JsonNumber right)
		{
			return !(left == right);
		}
		public static bool operator == (JsonNumber left, JsonNumber right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return System.Collections.Generic.EqualityComparer<float>.Default.GetHashCode(Value);
		}
		public override bool Equals(object obj)
		{
			return obj is JsonNumber other && Equals(other);
		}
		public bool Equals(JsonNumber other)
		{
			// float.Equals treats NaN as equal to NaN, unlike ==, so a NaN number equals itself
			// here and hashes consistently.
			return System.Collections.Generic.EqualityComparer<float>.Default.Equals(Value, other.Value);
		}
		public void Deconstruct(out float Value)
		{
			Value = this.Value;
		}
	}

	/// <summary>
	/// A JSON array. The constructor stores the caller's array reference as Items without copying
	/// it.
	/// </summary>
	internal readonly struct JsonArray: RdlValue, System.IEquatable<JsonArray>
	{
		public readonly GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue[] Items;
		public JsonArray(GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue[] Items)
		{
			this.Items = Items;
		}
		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonVariantArray");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private bool AppendMembers(System.Text.StringBuilder str)
		{
			str.Append("Items = ");
			// Like ObjectValue, this prints the array's type name rather than its items.
			str.Append(Items);
			return true;
		}
		public static bool operator != (JsonArray left, JsonArray right)
		{
			return !(left == right);
		}
		public static bool operator == (JsonArray left, JsonArray right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return System.Collections.Generic.EqualityComparer<GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue[]>.Default.GetHashCode(Items);
		}
		public override bool Equals(object obj)
		{
			return obj is JsonArray other && Equals(other);
		}
		public bool Equals(JsonArray other)
		{
			// Arrays compare by reference, so two arrays with equal items in separate array
			// instances are unequal.
			return System.Collections.Generic.EqualityComparer<GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue[]>.Default.Equals(Items, other.Items);
		}
		public void Deconstruct(out GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue[] Items)
		{
			Items = this.Items;
		}
	}

	/// <summary>
	/// The undefined value. It has no members, every instance equals every other and all hash to 0.
	/// It prints as "JsonVariantUndefined { }" because AppendMembers returns false. The
	/// StandardCoders decoders treat it as a missing member.
	/// </summary>
	internal readonly struct NullValue: RdlValue, System.IEquatable<NullValue>
	{

		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonVariantUndefined");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private bool AppendMembers(System.Text.StringBuilder str)
		{
			return false;
		}
		public static bool operator != (NullValue left, NullValue right)
		{
			return !(left == right);
		}
		public static bool operator == (NullValue left, NullValue right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return 0;
		}
		public override bool Equals(object obj)
		{
			return obj is NullValue other && Equals(other);
		}
		public bool Equals(NullValue other)
		{
			return true;
		}
	}

	/// <summary>
	/// JSON true. Like NullValue, all instances are equal and hash to 0, but Equals(object) still
	/// rejects JsonFalse, JsonNull and NullValue through its type test.
	/// </summary>
	internal readonly struct JsonTrue: RdlValue, System.IEquatable<JsonTrue>
	{

		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonVariantTrue");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private bool AppendMembers(System.Text.StringBuilder str)
		{
			return false;
		}
		public static bool operator != (JsonTrue left, JsonTrue right)
		{
			return !(left == right);
		}
		public static bool operator == (JsonTrue left, JsonTrue right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return 0;
		}
		public override bool Equals(object obj)
		{
			return obj is JsonTrue other && Equals(other);
		}
		public bool Equals(JsonTrue other)
		{
			return true;
		}
	}

	/// <summary>
	/// JSON false, with the same all-instances-equal behaviour as JsonTrue.
	/// </summary>
	internal readonly struct JsonFalse: RdlValue, System.IEquatable<JsonFalse>
	{

		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonVariantFalse");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private bool AppendMembers(System.Text.StringBuilder str)
		{
			return false;
		}
		public static bool operator != (JsonFalse left, JsonFalse right)
		{
			return !(left == right);
		}
		public static bool operator == (JsonFalse left, JsonFalse right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return 0;
		}
		public override bool Equals(object obj)
		{
			return obj is JsonFalse other && Equals(other);
		}
		public bool Equals(JsonFalse other)
		{
			return true;
		}
	}

	/// <summary>
	/// JSON null, distinct from NullValue: the StandardCoders decoders do not treat it as missing.
	/// StringDefNull, for example, passes a JsonNull on to String's decoder, which throws "String
	/// value expected, but was JsonNull".
	/// </summary>
	internal readonly struct JsonNull: RdlValue, System.IEquatable<JsonNull>
	{

		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonVariantNull");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private bool AppendMembers(System.Text.StringBuilder str)
		{
			return false;
		}
		public static bool operator != (JsonNull left, JsonNull right)
		{
			return !(left == right);
		}
		public static bool operator == (JsonNull left, JsonNull right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return 0;
		}
		public override bool Equals(object obj)
		{
			return obj is JsonNull other && Equals(other);
		}
		public bool Equals(JsonNull other)
		{
			return true;
		}
	}

	/// <summary>
	/// One named member of an ObjectValue. Unlike the variants it is a mutable struct. Its methods
	/// are marked readonly so that calling them on a readonly field or an in parameter does not
	/// force a defensive copy.
	/// </summary>
	internal struct PropertyValue: System.IEquatable<PropertyValue>
	{
		public string Name;
		public GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue Value;
		public PropertyValue(string Name, GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue Value)
		{
			this.Name = Name;
			this.Value = Value;
		}
		public override readonly string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonProperty");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}

		private readonly bool AppendMembers(System.Text.StringBuilder str)
		{
			str.Append("Name = ");
			str.Append(Name);
			str.Append(", ");
			str.Append("Value = ");
			str.Append(Value);
			return true;
		}
		public static bool operator != (PropertyValue left, PropertyValue right)
		{
			return !(left == right);
		}
		public static bool operator == (PropertyValue left, PropertyValue right)
		{
			return left.Equals(right);
		}

		public override readonly int GetHashCode()
		{
			// Combines the two hashes with the multiplier -1521134295. In the default unchecked
			// context the product wraps rather than throwing. A null Name or Value hashes as 0.
			return System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Name) * -1521134295 + System.Collections.Generic.EqualityComparer<GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue>.Default.GetHashCode(Value);
		}
		public override readonly bool Equals(object obj)
		{
			return obj is PropertyValue other && Equals(other);
		}
		public readonly bool Equals(PropertyValue other)
		{
			// Value is compared through RdlValue's default comparer, which calls the boxed
			// variant's Equals(object), so two properties both holding JsonString("a") under the
			// same name compare equal.
			return System.Collections.Generic.EqualityComparer<string>.Default.Equals(Name, other.Name) && System.Collections.Generic.EqualityComparer<GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue>.Default.Equals(Value, other.Value);
		}
		public readonly void Deconstruct(out string Name, out GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue Value)
		{
			Name = this.Name;
			Value = this.Value;
		}
	}

	/// <summary>
	/// Pairs an encode delegate and a decode delegate between T0 and T1. Instances are immutable,
	/// and equality covers CoderType and both delegates.
	/// </summary>
	internal class Coder<T0,T1>: System.IEquatable<Coder<T0,T1>>
	{
		private readonly System.Func<T0,T1> encode;
		private readonly System.Func<T1,T0> decode;
		public Coder(System.Func<T0,T1> Encode, System.Func<T1,T0> Decode)
		{
			this.encode = Encode;
			this.decode = Decode;
		}
		/// <summary>
		/// Included in equality and hashing so that a Coder and a derived coder built from the same
		/// delegates do not compare equal. Each derived class overrides it with its own type.
		/// </summary>
		protected virtual System.Type CoderType
		{
			get
			{
				return typeof(GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,T1>);
			}
		}
		public System.Func<T0,T1> Encode
		{
			get
			{
				return encode;
			}
		}

		public System.Func<T1,T0> Decode
		{
			get
			{
				return decode;
			}
		}

		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("Coder");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}
		protected virtual bool AppendMembers(System.Text.StringBuilder str)
		{
			// Throws InsufficientExecutionStackException instead of overflowing the stack if
			// ToString ends up recursing deeply.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			str.Append("Encode = ");
			// Appending a delegate writes its type name, such as System.Func`2[...], not the
			// lambda body.
			str.Append(Encode);
			str.Append(", ");
			str.Append("Decode = ");
			str.Append(Decode);
			return true;
		}
		public static bool operator != (GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,T1> left, GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,T1> right)
		{
			return !(left == right);
		}
		public static bool operator == (GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,T1> left, GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,T1> right)
		{
			// ReferenceEquals covers the case of two nulls. A null left with a non-null right
			// makes left?.Equals yield null, which is not true, so the result is false.
			return ReferenceEquals(left, right) || left?.Equals(right) == true;
		}

		public override int GetHashCode()
		{
			return (System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(CoderType) * -1521134295 + System.Collections.Generic.EqualityComparer<System.Func<T0,T1>>.Default.GetHashCode(encode)) * -1521134295 + System.Collections.Generic.EqualityComparer<System.Func<T1,T0>>.Default.GetHashCode(decode);
		}
		public override bool Equals(object obj)
		{
			return Equals(obj as GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0, T1>);
		}
		/// <summary>
		/// Reference-equal coders match at once. Otherwise other must be non-null, have the same
		/// CoderType and hold delegates equal under Delegate.Equals, which compares target and
		/// method, so two separately written lambdas do not match.
		/// </summary>
		public virtual bool Equals(GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,T1> other)
		{
			if (!ReferenceEquals(this, other))
			{
				if (!(other is null))
				{
					if (this.CoderType == other.CoderType)
						if (System.Collections.Generic.EqualityComparer<System.Func<T0,T1>>.Default.Equals(this.encode, other.encode))
							if (System.Collections.Generic.EqualityComparer<System.Func<T1,T0>>.Default.Equals(this.decode, other.decode))
								return true;
				}
				return false;
			}
			return true;
		}
		/// <summary>
		/// The protected copy constructor shares the original's delegates. Derived classes override
		/// Clone so the copy keeps the runtime type, and with it the CoderType.
		/// </summary>
		public virtual GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,T1> Clone()
		{
			return new Coder<T0,T1>(this);
		}

		protected Coder(GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,T1> original)
		{
			encode = original.encode;
			decode = original.decode;
		}
		public void Deconstruct(out System.Func<T0,T1> Encode, out System.Func<T1,T0> Decode)
		{
			Encode = this.Encode;
			Decode = this.Decode;
		}
	}

	/// <summary>
	/// A coder whose encoded side is an RdlValue, the form every StandardCoders member takes.
	/// </summary>
	internal class ValueCoder<T0>: GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue>, System.IEquatable<ValueCoder<T0>>
	{
			public ValueCoder(System.Func<T0,GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue> Encode, System.Func<GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue,T0> Decode) : base(Encode, Decode)
			{
			}
		protected override System.Type CoderType
		{
			get
			{
				return typeof(GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T0>);
			}
		}

		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("JsonCoder");
			str.Append(" { ");
			if (AppendMembers(str))
				str.Append(' ');
			str.Append('}');
			return str.ToString();
		}
		protected override bool AppendMembers(System.Text.StringBuilder str)
		{
			return base.AppendMembers(str);
		}
		public static bool operator != (GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T0> left, GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T0> right)
		{
			return !(left == right);
		}
		public static bool operator == (GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T0> left, GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T0> right)
		{
			return ReferenceEquals(left, right) || left?.Equals(right) == true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			return Equals(obj as GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T0>);
		}
		/// <summary>
		/// Sealed so that base-typed comparisons route through Equals(object). A plain Coder
		/// argument fails the cast to ValueCoder&lt;T0&gt;, becomes null and yields false, which
		/// matches the base side, where CoderType differs and the result is also false.
		/// </summary>
		public sealed override bool Equals(GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue> other)
		{
			return Equals((object)other);
		}
		public virtual bool Equals(GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T0> other)
		{
			// After the reference check this defers to the base comparison of CoderType and both
			// delegates, which rejects a null other.
			return ReferenceEquals(this, other) || base.Equals((GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue>)other);
		}
		public override GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue> Clone()
		{
			return new ValueCoder<T0>(this);
		}

		protected ValueCoder(GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T0> original) : base((GrapeCity.QuaveRen.Core.Rdl.Serialization.Coder<T0,GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue>)original)
		{
		}
		public void Deconstruct(out System.Func<T0,GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue> Encode, out System.Func<GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlValue,T0> Decode)
		{
			Encode = this.Encode;
			Decode = this.Decode;
		}
	}

	/// <summary>
	/// Ready-made coders and combinators. Static readonly fields initialize in textual order, so
	/// String must stay above StringDefNull and StringDefEmpty, and Int above IntDefZero. Otherwise
	/// Optional would capture a null coder.
	/// </summary>
	internal static class StandardCoders
	{
	/// <summary>
	/// Behaves the same as Optional(coder, defValue) below, but is callable as an extension. Values
	/// are compared with object.Equals, so a string default matches by content and a null default
	/// matches null. Default(Int, 0), for example, turns 0 into Undefined and a NullValue back into
	/// 0, while a JsonNull still reaches the inner decoder.
	/// </summary>
	public static GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T> Default<T>(this GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T> coder, T defValue)
	{
		return new ValueCoder<T>(value => Equals(value, defValue) ? JsonVariants.Undefined : coder.Encode(value), value => value is NullValue ? defValue : coder.Decode(value));
	}
	/// <summary>
	/// Decoding accepts only JsonString. Any other variant, including NullValue for a missing
	/// member, throws FormatException naming the variant's type, such as "String value expected,
	/// but was JsonNumber".
	/// </summary>
	public static readonly GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<string> String = new ValueCoder<string>(value =>
	{
		return JsonVariants.String(value);
	}, value =>
	{
		return value switch
		{
			GrapeCity.QuaveRen.Core.Rdl.Serialization.JsonString variant => variant.Value,
			_ => throw new System.FormatException("String value expected, but was " + value.GetType().Name),
		};
	});
	/// <summary>
	/// On encode, null is left out, and a missing member decodes to null.
	/// </summary>
	public static readonly GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<string> StringDefNull = Optional(String, default(string));
	/// <summary>
	/// On encode, the empty string is left out, and a missing member decodes to the empty string.
	/// </summary>
	public static readonly GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<string> StringDefEmpty = Optional(String, string.Empty);
	public static GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T> Optional<T>(GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T> coder, T defValue)
	{
		return new ValueCoder<T>(value => Equals(value, defValue) ? JsonVariants.Undefined : coder.Encode(value), value => value is NullValue ? defValue : coder.Decode(value));
	}
	/// <summary>
	/// Encodes each item with itemCoder, in enumeration order, into a JsonArray, so an empty
	/// collection becomes an empty array rather than being left out. Decoding accepts only a
	/// JsonArray and builds a fresh TCollection. Anything else, including NullValue, throws
	/// FormatException("Array expected").
	/// </summary>
	public static GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<TCollection> Collection<T, TCollection>(GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T> itemCoder) where TCollection : System.Collections.ObjectModel.Collection<T>, new()
	{
		return new ValueCoder<TCollection>(collection => new JsonArray(collection.Select(itemCoder.Encode).ToArray()), value => value switch
		{
			GrapeCity.QuaveRen.Core.Rdl.Serialization.JsonArray array => StandardCoders.ToCollection<TCollection, T>(array.Items.Select(itemCoder.Decode)),
			_ => throw new System.FormatException("Array expected"),
		});
	}
	public static GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<TCollection> CollectionDefNull<T, TCollection>(GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T> itemCoder) where TCollection : System.Collections.ObjectModel.Collection<T>, new()
	{
		// Optional checks for the default first, so a null collection becomes Undefined before
		// Collection's encoder could call Select on it, which would throw ArgumentNullException. A
		// missing member decodes to null.
		return Optional(Collection<T, TCollection>(itemCoder), default(TCollection));
	}
	/// <summary>
	/// Creates the collection through its parameterless constructor and passes the lazy Select
	/// sequence to AddRange. Item decoding, and any FormatException from it, therefore happens as
	/// AddRange enumerates that sequence.
	/// </summary>
	private static T0 ToCollection<T0, T1>(System.Collections.Generic.IEnumerable<T1> items) where T0 : System.Collections.ObjectModel.Collection<T1>, new()
	{
		T0 result = new T0();
		result.AddRange(items);
		return result;
	}
	/// <summary>
	/// Encoding converts int to float implicitly: 16777217 (2^24 + 1) becomes 16777216, so ints
	/// beyond ±2^24 may not survive a round trip.
	/// </summary>
	public static readonly GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<int> Int = new ValueCoder<int>(value =>
	{
		return new JsonNumber(value);
	}, value =>
	{
		return value switch
		{
			GrapeCity.QuaveRen.Core.Rdl.Serialization.JsonNumber variant => System.Convert.ToInt32(variant.Value),
			_ => throw new System.FormatException("Integer value expected."),
		};
	});
	/// <summary>
	/// On encode, 0 is left out, and a missing member decodes to 0.
	/// </summary>
	public static readonly GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<int> IntDefZero = Optional(Int, 0);
	/// <summary>
	/// For coders that produce objects. The encoded result is replaced by Undefined when it is an
	/// ObjectValue with no property whose Value differs from NullValue: [("a", NullValue)] is left
	/// out, while [("a", JsonNumber 1)] is kept. Non-object results pass through unchanged. On
	/// decode, a NullValue is swapped for new ObjectValue(), whose Properties is null, before the
	/// inner decoder runs.
	/// </summary>
	public static GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T> Optional<T>(this GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueCoder<T> coder)
	{
		return new ValueCoder<T>(value => coder.Encode(value) is var encoded && (!(encoded is GrapeCity.QuaveRen.Core.Rdl.Serialization.ObjectValue variant) || variant.Properties.Count(x => !(x.Value is NullValue)) != 0) ? encoded : JsonVariants.Undefined, value => coder.Decode(value is NullValue ? new ObjectValue() : value));
	}
	}
}
