/*
 * Standalone theme values that hold either a concrete T or a reference to a theme property, never
 * both, and resolve to the concrete value first and the converted value of the referenced property
 * second. ThemeValueBase maps the Serializer interfaces onto protected abstract methods, and
 * ThemeValue<T> implements them with a "Ref" element, a "Value" element or a string form that
 * carries concrete values only. Reference replacement does not mutate the value; it returns a new
 * instance, or the same one when nothing changes. Equality, hashing and state comparison all look
 * at the reference, the concrete-value flag and the value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Serialization;

namespace C1.Win.Themes
{
	#region Core

	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract class ThemeValueBase : ISerializable, ISerializableAsString
	{
		#region Serialize
		protected abstract void SerializeReset();
		protected abstract void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName);
		protected abstract void SerializeWrite(Serializer serializer);
		protected virtual void SerializeAfterDeserialization(Serializer serializer)
		{
		}

		void ISerializable.Reset()
		{
			SerializeReset();
		}

		void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			SerializeReadProp(serializer, propName, type, objectName);
		}

		void ISerializable.Write(Serializer serializer)
		{
			SerializeWrite(serializer);
		}

		void ISerializable.AfterDeserialization(Serializer serializer)
		{
			SerializeAfterDeserialization(serializer);
		}

		string ISerializableAsString.ToString(Serializer serializer)
		{
			return SerializeToString(serializer);
		}

		void ISerializableAsString.FromString(Serializer serializer, string value)
		{
			SerializeFromString(serializer, value);
		}

		public abstract string SerializeToString(Serializer serializer);
		public abstract void SerializeFromString(Serializer serializer, string value);
		#endregion

		protected abstract object GetValue();
		protected abstract ThemeValueBase CreateInstance();

		public object Value
		{
			get
			{
				return GetValue();
			}
		}

		protected abstract ThemeValueBase EmptyInstance
		{
			get;
		}

		public abstract ValueConverter Converter
		{
			get;
		}

		/// <summary>
		/// Two nulls are equal, a null and a non-null are not, and otherwise the subclass Equals
		/// decides.
		/// </summary>
		public static Boolean IsEqual(ThemeValueBase v1, ThemeValueBase v2)
		{
			if (v1 == null && v2 == null)
				return true;
			if (v1 == null || v2 == null)
				return false;
			return v1.Equals(v2);
		}

		public abstract Boolean ContainsReference(ThemeItem r);
		public abstract void GetReferences(List<ThemeItem> references);
		public abstract ThemeValueBase ReplaceReference(ThemeItem oldRef, ThemeItem newRef);
        public abstract bool IsStateEqual(ThemeValueBase obj);
		public abstract Boolean HasValue { get; }
		public abstract Boolean IsValueConst { get; }
		public abstract Boolean IsEmpty { get; }
		public abstract ThemePropBase Ref { get; }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	class ThemeValueNotSpecifiedException: Exception
	{
		private object value;

		public ThemeValueNotSpecifiedException(object themeValue)
            : base(Strings.C1Theme.ThemeValueNotSpecified)
		{
			value = themeValue;
		}

		public object ThemeValue
		{
			get
			{
				return value;
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract class ThemeValue<T> : ThemeValueBase
	{
		#region Serialize
		private const string c_propRef = "Ref";
		protected const string c_propValue = "Value";

		/// <summary>
		/// m_Ref and m_isValue are kept mutually exclusive: every path that sets one clears the
		/// other, and both unset means the value is empty.
		/// </summary>
		ThemePropBase m_Ref = null;
		bool m_isValue = false;

		public abstract T SerializeReadValue(Serializer serializer);
		public abstract void SerializeWriteValue(Serializer serializer);

		protected override void SerializeReset()
		{
			m_Ref = null;
            m_isValue = false;
			m_Value = default(T);
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propRef:
					// The reference arrives through a callback from the serializer, and that
					// callback also drops any concrete value so the instance holds only the
					// reference.
					serializer.ReadRef(
						delegate(Serializer s, object r)
						{
							m_Ref = (ThemePropBase)r;
							m_isValue = false;
							m_Value = default(T); 
						}
					);
					break;
				case c_propValue:
					// Reading a concrete value drops any reference; unknown elements are skipped
					// so the rest of the stream can still be read.
					m_Value = SerializeReadValue(serializer);
					m_isValue = true;
					m_Ref = null;
					break;
				default:
					serializer.SkipCurrentElement();
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			// A reference takes priority over a concrete value; an empty instance writes nothing.
			// SerializeWriteValue receives no value argument, so subclasses write m_Value
			// themselves.
			if (m_Ref != null)
			{
				serializer.WriteRefProp(c_propRef, m_Ref);
			}
			else
			{
				if (m_isValue)
					SerializeWriteValue(serializer);
			}
		}

		public override string SerializeToString(Serializer serializer)
		{
            // Only concrete values have a string form; a reference or an empty instance yields
            // null.
            if (m_isValue)
				return SerializeValueToString(serializer, m_Value);
			return null;
		}

		public override void SerializeFromString(Serializer serializer, string value)
		{
			// Parsing a string always produces a concrete value and discards any reference.
			m_Ref = null;
			m_isValue = true;
			m_Value = SerializeValueFromString(serializer, value);
		}
		#endregion

		#region serialize
		/// <summary>
		/// The base string conversions return default(T) and null; subclasses that support the
		/// string form override both.
		/// </summary>
		public virtual T SerializeValueFromString(Serializer serializer, string value)
		{
			return default(T);
		}

		public virtual string SerializeValueToString(Serializer serializer, T value)
		{
			return null;
		}
		#endregion

		// конкретное значение (поэтому нужно не забывать его проверять еще)
        protected T m_Value = default(T);

        protected ThemeValue()
		{
		}

		/// <summary>
		/// Creates a concrete value; the Ref constructor below creates a reference-only value with
		/// the flag left false.
		/// </summary>
		public ThemeValue(T value)
		{
			m_isValue = true;
			m_Value = value;
		}

		public ThemeValue(ThemePropBase r)
		{
			m_Ref = r;
		}

		protected virtual T ConvertReferenceValue(object value)
		{
			return (T)Converter.ConvertFrom(value);
		}

		#region Overrides

		protected override object GetValue()
		{
			return Value;
		}

		/// <summary>
		/// True for the direct reference or for a reference nested inside a concrete value that
		/// implements IThemeItemRefOwner.
		/// </summary>
		public override Boolean ContainsReference(ThemeItem r)
		{
			if (m_Ref == r)
				return true;

			if (IsValueConst)
			{
				IThemeItemRefOwner valOwner = m_Value as IThemeItemRefOwner;
				if (valOwner != null)
					return valOwner.ContainsReference(r);
			}
			return false;
		}

		public override void GetReferences(List<ThemeItem> references)
		{
			if (m_Ref != null)
			{
				references.Add(m_Ref);
				return;
			}
			if (!IsValueConst)
				return;

			IThemeItemRefOwner valOwner = m_Value as IThemeItemRefOwner;
			if (valOwner == null)
				return;

			valOwner.GetReferences(references);
		}

		public override ThemeValueBase ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			// The result is always a fresh instance when oldRef is this value's reference. With
			// newRef null the referenced property's current value is copied in as a concrete value
			// (or EmptyInstance when it has none); e.g. a value referencing P, whose value is 5,
			// becomes a concrete 5 when P is removed.
			if (m_Ref == oldRef)
			{
				if (newRef == null)
				{
                    if (!((ThemePropBase)oldRef).HasValue)
                        return EmptyInstance;

                    T value = ConvertReferenceValue(((ThemePropBase)oldRef).Value);
                    IThemeItemRefOwner itr = value as IThemeItemRefOwner;
                    if (itr != null)
                        value = (T)itr.ReplaceReference(oldRef, newRef);
					ThemeValue<T> tv = (ThemeValue<T>)CreateInstance();
					tv.m_Value = value;
					tv.m_isValue = true;
					return tv;
				}
				else
				{
					ThemeValue<T> tv = (ThemeValue<T>)CreateInstance();
					tv.m_Ref = (ThemePropBase)newRef;
					return tv;
				}
			}
			// A concrete value that does not contain oldRef is returned as the same instance; one
			// that does gets a new instance with the rewritten value.
			if (IsValueConst)
			{
				IThemeItemRefOwner valOwner = m_Value as IThemeItemRefOwner;
				if (valOwner == null || !valOwner.ContainsReference(oldRef))
					return this;

				ThemeValue<T> tv = (ThemeValue<T>)CreateInstance();
				tv.m_Value = (T)valOwner.ReplaceReference(oldRef, newRef);
                tv.m_isValue = true;
				return tv;
			}
			return this;
		}

		/// <param name="obj">То, с чем сравниваем текущий экземпляр</param>
		public override Boolean Equals(object obj)
		{
			ThemeValue<T> tv = obj as ThemeValue<T>;
			if (tv == null)
				return false;

			// Reference identity, the concrete flag and the value must all match, so a concrete
			// value never equals a reference even if they resolve alike.
			return (Object.ReferenceEquals(m_Ref, tv.m_Ref) && m_isValue == tv.m_isValue &&
				Utils.Utils.IsEqual(m_Value, tv.m_Value));
		}

		public override int GetHashCode()
		{
			// Hashes the value when concrete, otherwise the reference, and 0 for an empty
			// instance, matching the fields Equals compares.
			if (m_isValue)
				return (m_Value == null) ? 0 : m_Value.GetHashCode();
			if (m_Ref != null)
				return m_Ref.GetHashCode();
			return 0;
		}

		public Boolean TryGetValue(out T value)
		{
			// 1. grab concrete value
			// 2. grab value from Ref

			// 1.
			if (m_isValue)
			{
				value = m_Value;
				return true;
			}

			// 2.
			if (m_Ref != null && m_Ref.HasValue)
			{
				// The referenced property resolves its own value chain first, then the result is
				// converted to T.
				value = ConvertReferenceValue(m_Ref.Value);
				return true;
			}

			value = default(T);
			return false;
		}

        public override bool IsStateEqual(ThemeValueBase obj)
        {
            ThemeValue<T> tv = obj as ThemeValue<T>;
            if (tv == null)
                return false;

            // Two concrete values compare directly, or through IThemeItemRefOwner.IsStateEqual
            // when the value owns references; two references compare by path with IsRefPathEqual;
            // a mix is never equal.
            if (m_isValue && tv.m_isValue)
            {
                IThemeItemRefOwner itrO = m_Value as IThemeItemRefOwner;
                return (itrO == null) ? Utils.Utils.IsEqual(m_Value, tv.m_Value) : itrO.IsStateEqual(tv.m_Value);
            }
            if (m_isValue || tv.m_isValue)
                return false;
            return Utils.Utils.IsRefPathEqual(m_Ref, tv.m_Ref);
        }
		#endregion Overrides

		#region public properties

		/// <summary>
		/// Конкретное значение
		/// </summary>
		public T Value
		{
			get
			{
				T res;
				if (!TryGetValue(out res))
					throw new ThemeValueNotSpecifiedException(this);
				return res;
			}
		}

		public override Boolean HasValue
		{
			get
			{
				// A reference counts only if the referenced property itself has a value, so a
				// reference to an unset property reports false.
				if (m_isValue)
					return true;
				return m_Ref == null ? false : m_Ref.HasValue;
			}
		}

		public override Boolean IsValueConst
		{
			get
			{
				return m_isValue;
			}
		}

		/// <summary>
		/// Пустое ли значение, то есть нет ни ссылки, ни значения
		/// </summary>
		public override Boolean IsEmpty
		{
			get
			{
				return (m_Ref == null && !m_isValue);
			}
		}

		/// <summary>
		/// Ссылка на другое свойство
		/// </summary>
		public override ThemePropBase Ref
		{
			get
			{
				return m_Ref;
			}
		}
		#endregion
	}

	#endregion
}
