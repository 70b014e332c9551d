/*
 * Defines the base for theme brushes, which serialize through two routes. The ISerializable
 * members forward to abstract Serialize hooks, while EncodeToString and TryDecodeFromString
 * produce and parse a flat value string. The static constructor registers each concrete brush type
 * under a name. Encoding writes that name first; decoding looks it up, creates a new instance and
 * lets it read its own values in the order they were written. Clone creates an instance of the
 * runtime type and copies values through AssignFrom.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;

#endregion

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ThemeBrushBase : ICloneable, ISerializable
	{
		protected abstract void SerializeReset();
		protected abstract void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName);
		protected abstract void SerializeWrite(Serializer serializer);

		protected abstract void EncodeValues(ValuesStore store);
		protected abstract bool DecodeValues(ValuesStore store);

		public abstract void AssignFrom(ThemeBrushBase source);
		public abstract Brush GetBrush(Rectangle brushRect);
		public abstract bool DependOnRect();
	    

		public ThemeBrushBase Clone()
		{
			// Requires a public parameterless constructor on the runtime type; the new instance
			// starts at defaults until AssignFrom copies the values.
			var result = (ThemeBrushBase)Activator.CreateInstance(this.GetType());
			result.AssignFrom(this);
			return result;
		}

		public string EncodeToString()
		{
			var store = new ValuesStore();
			// The dictionary indexer throws KeyNotFoundException for any type not registered in
			// the static constructor, so a new concrete brush must be added there before it can be
			// encoded.
			store.Add(types[GetType()]);//it can be a new instance of a descendent type
			EncodeValues(store);

			return store.GetData();
		}

		public static bool IsBrushesEqual(ThemeBrushBase tb1, ThemeBrushBase tb2)
		{
			if (tb1 == null && tb2 == null)
				return true;

			// Exactly one argument is null here; otherwise Equals of the first brush decides.
			if (tb1 == null && tb2 != null ||
				tb1 != null && tb2 == null)
				return false;

			return tb1.Equals(tb2);
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so each type and each name can be registered
		/// only once.
		/// </summary>
		private static void AddByType(Type type, String typeName, BrushCreator getNew)
		{
			types.Add(type, typeName);
			funcs.Add(typeName, getNew);
		}

		static ThemeBrushBase()
		{
			AddByType(typeof(ThemeSolidBrush), "ThemeSolidBrush", () => new ThemeSolidBrush());
			AddByType(typeof(ThemeTwoColorLinearBrush), "ThemeTwoColorLinearBrush", () => new ThemeTwoColorLinearBrush());
			AddByType(typeof(ThemeMultiColorLinearBrush), "ThemeMultiColorLinearBrush", () => new ThemeMultiColorLinearBrush());
			AddByType(typeof(ThemeTwoColorRadialBrush), "ThemeTwoColorRadialBrush", () => new ThemeTwoColorRadialBrush());
			AddByType(typeof(ThemeMultiColorRadialBrush), "ThemeMultiColorRadialBrush", () => new ThemeMultiColorRadialBrush());
		}

		// Read value previously encoded by EncodeToString
		public static bool TryDecodeFromString(string s, out ThemeBrushBase value)
		{
			value = null;
			var store = new ValuesStore(s);

			if (!store.Next())
				return false;

			BrushCreator func;
			// The first token names the brush type; an unknown name returns false rather than
			// throwing.
			if (!funcs.TryGetValue(store.Value, out func))
				return false;

			var item = func();
			// DecodeValues reads the remaining tokens in the order EncodeValues added them. On
			// failure, value stays null and the partly filled instance is dropped.
			if (!item.DecodeValues(store))
				return false;

			value = item;
			return true;
		}

		#region private

		private delegate ThemeBrushBase BrushCreator();

		/// <summary>
		/// types maps a class to its name for encoding; funcs maps the name back to a factory for
		/// decoding.
		/// </summary>
		private static Dictionary<Type, string> types = new Dictionary<Type, string>();
		private static Dictionary<string, BrushCreator> funcs = new Dictionary<string, BrushCreator>();
		#endregion

		#region ICloneable

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		#region ISerializable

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
		}

		#endregion
	}
}
