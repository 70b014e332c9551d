/*
 * Describes a gradient as an ordered collection of position and color pairs, whose values may be
 * constants or references to other theme properties, and converts it to and from the GDI+
 * ColorBlend. ThemeColorBlendItem holds one pair and answers the reference queries used for
 * reference tracking. ThemeColorBlend is the collection: it checks validity and pads the ends of
 * the blend during conversion. ColorBlendProp is the theme property that serializes a blend under
 * its Value key and reports a value only when that blend is valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeColorBlendItem : ThemeCollectionItem
	{
		const string propPosition = "Position";
		const string propColor = "Color";

		/// <summary>
		/// These defaults are shared by construction, reset and serialization. SerializeWrite omits
		/// a field equal to its default, and SerializeReset puts the defaults back, so a field
		/// skipped on write ends equal to its default when a reset comes before the reads.
		/// </summary>
		private static readonly ThemeFloatValue defPosition = ThemeFloatValue.Zero;
		private static readonly ThemeColorValue defColor = ThemeColorValue.White;
		private ThemeFloatValue mPosition = defPosition;
		private ThemeColorValue mColor = defColor;

		public ThemeColorBlendItem()
		{
		}

		public ThemeColorBlendItem(ThemeFloatValue position, ThemeColorValue color)
		{
			mPosition = position;
			mColor = color;
		}

		public ThemeColorBlendItem(float position, Color color) : this(new ThemeFloatValue(position), new ThemeColorValue(color))
		{
		}

		protected override void SerializeReset()
		{
			mPosition = defPosition;
			mColor = defColor;
		}

		/// <summary>
		/// Handles only the Position and Color keys and passes any other key to the base class.
		/// Each value is read as a whole serialized object of its value type, not as a bare number
		/// or color.
		/// </summary>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case propPosition:
					mPosition = (ThemeFloatValue)serializer.ReadObject(typeof(ThemeFloatValue));
					return;
				case propColor:
					mColor = (ThemeColorValue)serializer.ReadObject(typeof(ThemeColorValue));
					return;
			}
			base.SerializeReadProp(serializer, propName, type, objectName);
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			if (!mPosition.Equals(defPosition))
				serializer.WriteObjectProp(propPosition, mPosition);
			if (!mColor.Equals(defColor))
				serializer.WriteObjectProp(propColor, mColor);
			base.SerializeWrite(serializer);
		}

		public override bool IsStateEqual(object obj)
		{
			ThemeColorBlendItem v = obj as ThemeColorBlendItem;
			if (v == null)
				return false;
			return mPosition.IsStateEqual(v.mPosition) && mColor.IsStateEqual(v.mColor);
		}

		public override bool ContainsReference(ThemeItem r)
		{
			return ((ThemeItem)mPosition.Ref == r) || ((ThemeItem)mColor.Ref == r);
		}

		public override void GetReferences(List<ThemeItem> references)
		{
			if (mPosition.Ref != null)
				references.Add((ThemeItem)mPosition.Ref);
			if (mColor.Ref != null)
				references.Add((ThemeItem)mColor.Ref);
		}

		/// <summary>
		/// Items are never changed in place. When neither value refers to oldRef, the same instance
		/// is returned. Otherwise a new item is built: each matching value becomes a reference to
		/// newRef and the other value is kept as it was.
		/// </summary>
		public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			if (((ThemeItem)mPosition.Ref != oldRef) && ((ThemeItem)mColor.Ref != oldRef))
				return this;
			ThemeFloatValue position = ((ThemeItem)mPosition.Ref == oldRef) ? new ThemeFloatValue((ThemePropBase)newRef) : mPosition;
			ThemeColorValue color = ((ThemeItem)mColor.Ref == oldRef) ? new ThemeColorValue((ThemePropBase)newRef) : mColor;
			return new ThemeColorBlendItem(position, color);
		}

		public ThemeFloatValue Position
		{
			get { return mPosition; }
		}

		public ThemeColorValue Color
		{
			get { return mColor; }
		}

		/// <summary>
		/// Hashes the same two fields that Equals compares, so equal items give equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			return mPosition.GetHashCode() ^ mColor.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			ThemeColorBlendItem v = obj as ThemeColorBlendItem;
			if (v == null)
				return false;
			return mPosition.Equals(v.mPosition) && mColor.Equals(v.mColor);
		}
	}


	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeColorBlend : ThemeCollection<ThemeColorBlendItem>
	{
		public ThemeColorBlend()
		{
		}

		public ThemeColorBlend(params ThemeColorBlendItem[] items)
			: base(items)
		{
		}

		public ThemeColorBlend(IEnumerable<ThemeColorBlendItem> items)
			: base(items)
		{
		}

		/// <summary>
		/// A null Positions or Colors array counts as length zero, so a blend with both null gives
		/// an empty collection, while arrays of different lengths throw. Pairs are copied in array
		/// order with no sorting and no range check.
		/// </summary>
		public ThemeColorBlend(ColorBlend colorBlend)
		{
			int positionsLength = (colorBlend.Positions == null) ? 0 : colorBlend.Positions.Length;
			int colorsLength = (colorBlend.Colors == null) ? 0 : colorBlend.Colors.Length;
			if (positionsLength != colorsLength)
				throw new ArgumentException();
			for (int index = 0; index < positionsLength; index++)
				Add(new ThemeColorBlendItem(colorBlend.Positions[index], colorBlend.Colors[index]));
		}

		protected override ThemeCollection<ThemeColorBlendItem> CreateInstance()
		{
			return new ThemeColorBlend();
		}

		/// <summary>
		/// Requires at least two items, each resolving to a concrete position and color; otherwise
		/// it throws with the invalid-blend message. The ends are padded so the result spans 0 to
		/// 1: positions 0.3 and 0.7 with Red and Blue become 0, 0.3, 0.7, 1 with Red, Red, Blue,
		/// Blue, so the first and last colors extend flat to the edges.
		/// </summary>
		public ColorBlend ToColorBlend()
		{
			if (Count < 2)
				throw new Exception(Strings.C1Theme.InvalidColorBlend);

			List<float> positions = new List<float>();
			List<Color> colors = new List<Color>();
			for (int i = 0; i < this.Count; i++)
			{
				float position;
				if (!this[i].Position.TryGetValue(out position))
					throw new Exception(Strings.C1Theme.InvalidColorBlend);
				positions.Add(position);

				Color color;
				if (!this[i].Color.TryGetValue(out color))
					throw new Exception(Strings.C1Theme.InvalidColorBlend);
				colors.Add(color);
			}

			// Only the first and last entries are checked; inner entries pass through as resolved.
			if (positions[0] != 0f)
			{
				positions.Insert(0, 0f);
				colors.Insert(0, colors[0]);
			}

			if (positions[positions.Count - 1] != 1f)
			{
				positions.Add(1f);
				colors.Add(colors[colors.Count - 1]);
			}

			return new ColorBlend()
			{
				Positions = positions.ToArray(),
				Colors = colors.ToArray()
			};
		}

		/// <summary>
		/// Stricter than ToColorBlend, because every resolved position must also lie within 0 to 1
		/// inclusive. It reports false instead of throwing.
		/// </summary>
		public bool Valid
		{
			get
			{
				if (Count < 2)
					return false;
				foreach (ThemeColorBlendItem v in this)
				{
					float position;
					if (!v.Position.TryGetValue(out position) || (position < 0f) || (position > 1f))
						return false;
					Color color;
					if (!v.Color.TryGetValue(out color))
						return false;
				}
				return true;
			}
		}

		public static readonly ThemeColorBlend Default = new ThemeColorBlend(new ThemeColorBlendItem[]
		{
			new ThemeColorBlendItem(0f, Color.White),
			new ThemeColorBlendItem(1f, Color.Black)
		});

		/// <summary>
		/// Two nulls are equal and one null is not; otherwise the collection's own Equals decides.
		/// </summary>
		public static bool IsBlendEqual(ThemeColorBlend v1, ThemeColorBlend v2)
		{
			if ((v1 == null) && (v2 == null))
				return true;
			if (((v1 == null) && (v2 != null)) || ((v1 != null) && (v2 == null)))
				return false;
			return v1.Equals(v2);
		}

		/// <summary>
		/// Both conversions pass null through. Converting to ColorBlend throws in the same cases as
		/// ToColorBlend, and converting from ColorBlend throws on arrays of mismatched length.
		/// </summary>
		public static implicit operator ColorBlend(ThemeColorBlend value)
		{
			if (value == null)
				return null;
			return value.ToColorBlend();
		}

		public static implicit operator ThemeColorBlend(ColorBlend value)
		{
			if (value == null)
				return null;
			return new ThemeColorBlend(value);
		}
	}


    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ColorBlendProp : ThemeProp<ThemeColorBlend>
	{
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
			{
				this.Value = (ThemeColorBlend)serializer.ReadObject(typeof(ThemeColorBlend));
				return;
			}
			base.SerializeReadProp(serializer, propName, type, objectName);
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			// Only a constant value is written under the Value key; everything else is left to the
			// base class.
			if (IsValueConst)
				serializer.WriteObjectProp(c_propValue, m_Value);
			base.SerializeWrite(serializer);
		}

		public override ValueConverter Converter
		{
			get { return ValueConverter.ThemeColorBlend; }
		}

		/// <summary>
		/// True only when the value resolves, is not null and passes Valid, so a blend that
		/// ToColorBlend would reject reports no value.
		/// </summary>
		public override bool HasValue
		{
			get
			{
				ThemeColorBlend curValue;
				if (!TryGetValue(out curValue))
					return false;
				return (curValue != null) && curValue.Valid;
			}
		}
	}
}
