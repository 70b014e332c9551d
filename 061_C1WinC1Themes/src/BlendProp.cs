/*
 * Theme property that holds a ThemeBlend. It reads and writes the blend through the theme
 * serializer under the shared value property name. It counts as having a value only when one can
 * be fetched and that blend is non-null and valid.
 */
using System;
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BlendProp : ThemeProp<ThemeBlend>
	{

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type,
			string objectName)
		{
			if (propName == c_propValue)
			{
				Value = (ThemeBlend)serializer.ReadObject(typeof(ThemeBlend));
				return;
			}
			base.SerializeReadProp(serializer, propName, type, objectName);
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			// The blend object is written only when the value is constant. The base writer runs
			// afterward in every case.
			if (IsValueConst)
				serializer.WriteObjectProp(c_propValue, m_Value, false);

			base.SerializeWrite(serializer);
		}

		public override ValueConverter Converter
		{
			get { return ValueConverter.ThemeBlend; }
		}

		public override bool HasValue
		{
			get
			{
				ThemeBlend v;
				if (!TryGetValue(out v))
					return false;
				// A stored blend that is null or not valid makes HasValue false, even though
				// TryGetValue succeeded.
				return v != null && v.Valid;
			}
		}
	}
}
