/*
 * Base for theme values that hold either a constant or a reference to a theme property. It routes
 * both serializer interfaces, the object form and the string form, to members that subclasses
 * implement. It also declares the reference queries used to find, list and swap referenced items.
 */
using System;
using System.Collections.Generic;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeValueNotSpecifiedException : Exception
	{
		private object mThemeValue;

		public ThemeValueNotSpecifiedException(object themeValue) 
			: base(Strings.C1Theme.ThemeValueNotSpecified)
		{
			mThemeValue = themeValue;
		}

		/// <summary>
		/// The ThemeValue on which this error occurred.
		/// </summary>
		public object ThemeValue
		{
			get { return mThemeValue; }
		}
	}


    [EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ThemeValueBase : ISerializable, ISerializableAsString
	{
		protected abstract void SerializeReset();
		protected abstract void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName);
		protected abstract void SerializeWrite(Serializer serializer);
		protected virtual void SerializeAfterDeserialization(Serializer serializer) { }
		/// <summary>
		/// The explicit implementations keep the serializer hooks off the public surface;
		/// subclasses override the protected methods instead.
		/// </summary>
		void ISerializable.Reset() { SerializeReset(); }
		void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName) { SerializeReadProp(serializer, propName, type, objectName); }
		void ISerializable.Write(Serializer serializer) { SerializeWrite(serializer); }
		void ISerializable.AfterDeserialization(Serializer serializer) { SerializeAfterDeserialization(serializer); }


		string ISerializableAsString.ToString(Serializer serializer) { return SerializeToString(serializer); }
		void ISerializableAsString.FromString(Serializer serializer, string value) { SerializeFromString(serializer, value); }
		public abstract string SerializeToString(Serializer serializer);
		public abstract void SerializeFromString(Serializer serializer, string value);


		public object Value
		{
			get { return GetValue(); }
		}

		protected abstract object GetValue();

		protected abstract ThemeValueBase CreateInstance();

		protected abstract ThemeValueBase EmptyInstance { get; }

		public abstract bool ContainsReference(ThemeItem r);

		public abstract void GetReferences(List<ThemeItem> references);

		/// <summary>
		/// Returns a value rather than changing this one, as ThemeColorBlendItem.ReplaceReference
		/// does, so callers must use the returned instance.
		/// </summary>
		public abstract ThemeValueBase ReplaceReference(ThemeItem oldRef, ThemeItem newRef);

		public abstract bool IsStateEqual(ThemeValueBase obj);

		/// <summary>
		/// Two nulls are equal and one null is not; otherwise the first value's Equals decides.
		/// </summary>
		public static bool IsEqual(ThemeValueBase v1, ThemeValueBase v2)
		{
			if ((v1 == null) && (v2 == null))
				return true;
			if ((v1 == null) || (v2 == null))
				return false;
			return v1.Equals(v2);
		}

		public abstract ValueConverter Converter { get; }

		public abstract bool HasValue { get; }

		public abstract bool IsValueConst { get; }

		public abstract bool IsEmpty { get; }

		public abstract ThemePropBase Ref { get; }
	}
}
