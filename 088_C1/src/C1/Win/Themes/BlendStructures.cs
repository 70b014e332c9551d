/*
 * Gradient blend settings are kept as theme data that converts to and from the GDI+ Blend class.
 * ThemeBlendItem pairs a position with a factor; each is a ThemeFloatValue that either holds a
 * number or points, through Ref, at another theme property. The reference methods let callers list
 * and swap those links without changing an item in place. ThemeBlend collects the items, and
 * ToBlend turns them into a Blend after padding the ends. BlendProp stores one ThemeBlend and
 * reports a value only when that blend is valid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;

using C1.Win.Themes.Serialization;

namespace C1.Win.Themes
{
	#region ThemeBlendItem
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ThemeBlendItem : ThemeCollectionItem
	{
		#region ctors

		public ThemeBlendItem()
		{
		}

		public ThemeBlendItem(ThemeFloatValue position, ThemeFloatValue factor)
		{
			_position = position;
			_factor = factor;
		}

		public ThemeBlendItem(float position, float factor)
			: this(new ThemeFloatValue(position), new ThemeFloatValue(factor))
		{
		}

		#endregion

		#region consts

		private const string strPosition = "Position";
		private const string strFactor = "Factor";

		/// <summary>
		/// Both defaults are zero. SerializeWrite leaves out a position or factor still equal to
		/// zero, and SerializeReset puts zero back, so an item read with no entries ends as zero
		/// and zero.
		/// </summary>
		private static readonly ThemeFloatValue Empty1 = ThemeFloatValue.Zero;
		private static readonly ThemeFloatValue Empty2 = ThemeFloatValue.Zero;
		#endregion

		#region fields

		private ThemeFloatValue _position = Empty1;
		private ThemeFloatValue _factor = Empty2;

		#endregion

		#region protected override members
		protected override void SerializeReset()
		{
			_position = Empty1;
			_factor = Empty2;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case strPosition:
					_position = (ThemeFloatValue)serializer.ReadObject(typeof(ThemeFloatValue));
					break;
				case strFactor:
					_factor = (ThemeFloatValue)serializer.ReadObject(typeof(ThemeFloatValue));
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			if (!_position.Equals((object)Empty1))
				serializer.WriteObjectProp(strPosition, _position, false);
			if (!_factor.Equals((object)Empty2))
				serializer.WriteObjectProp(strFactor, _factor, false);
			base.SerializeWrite(serializer);
		}

		public override bool IsStateEqual(object obj)
		{
			ThemeBlendItem op = obj as ThemeBlendItem;
			if (op == null)
				return false;
			return _position.IsStateEqual(op._position) && _factor.IsStateEqual(op._factor);
		}

		/// <summary>
		/// The casts to object force a reference comparison, so only the very same ThemeItem
		/// instance matches.
		/// </summary>
		public override bool ContainsReference(ThemeItem r)
		{
			return (object)_position.Ref == r || (object)_factor.Ref == r;
		}

		/// <summary>
		/// Appends zero, one or two references. The list is not cleared first and duplicates are
		/// not filtered, so an item whose position and factor point at the same prop adds it twice.
		/// </summary>
		public override void GetReferences(List<ThemeItem> references)
		{
			if (_position.Ref != null)
				references.Add((ThemeItem)_position.Ref);
			if (_factor.Ref != null)
				references.Add((ThemeItem)_factor.Ref);
		}

		/// <summary>
		/// The item is never modified. When neither value points at oldRef, the same instance is
		/// returned. Otherwise a new item is built in which each matching value becomes a reference
		/// to newRef, and newRef must be a ThemePropBase or the cast throws.
		/// </summary>
		public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			if ((object)_position.Ref != oldRef && (object)_factor.Ref != oldRef)
				return this;
			ThemeFloatValue position = (object)_position.Ref == oldRef
				? new ThemeFloatValue((ThemePropBase)newRef)
				: _position;
			ThemeFloatValue factor = (object)_factor.Ref == oldRef
				? new ThemeFloatValue((ThemePropBase)newRef)
				: _factor;
			return new ThemeBlendItem(position, factor);
		}

		#region Equals and GetHashCode implementation

		/// <summary>
		/// XOR of the two value hashes, in step with Equals, which also compares both values.
		/// </summary>
		public override int GetHashCode()
		{
			return _position.GetHashCode() ^ _factor.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			ThemeBlendItem op = obj as ThemeBlendItem;
			if (op == null)
				return false;
			return _position.Equals((object)op._position) && _factor.Equals((object)op._factor);
		}

		#endregion

		#endregion

		#region props
		public ThemeFloatValue Position
		{
			get { return _position; }
		}

		public ThemeFloatValue Factor
		{
			get { return _factor; }
		}

		#endregion
	}
	#endregion

	#region ThemeBlend
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ThemeBlend : ThemeCollection<ThemeBlendItem>
	{
		#region ctors

		public ThemeBlend()
		{
		}

		public ThemeBlend(params ThemeBlendItem[] items)
			: base(items)
		{
		}

		public ThemeBlend(IEnumerable<ThemeBlendItem> items)
			: base(items)
		{
		}

		/// <summary>
		/// A null Positions or Factors array counts as length zero. Lengths that differ throw
		/// ArgumentException, and two null arrays give an empty blend.
		/// </summary>
		public ThemeBlend(Blend blend)
		{
			int c1 = blend.Positions == null ? 0 : blend.Positions.Length;
			int c2 = blend.Factors == null ? 0 : blend.Factors.Length;
			if (c1 != c2)
				throw new ArgumentException();
			for (int i = 0; i < c1; i++)
				Add(new ThemeBlendItem(new ThemeFloatValue(blend.Positions[i]), new ThemeFloatValue(blend.Factors[i])));
		}

		#endregion

		#region protected override members

		protected override ThemeCollection<ThemeBlendItem> CreateInstance()
		{
			return new ThemeBlend();
		}

		#endregion

		#region public members

		/// <summary>
		/// Needs at least two items, and every position and factor must resolve to a number, else
		/// it throws with the InvalidBlend message. A start at 0 and an end at 1 are added when
		/// missing: items (0.3, 0.5) and (0.7, 0.8) give positions 0, 0.3, 0.7, 1 and factors 0,
		/// 0.5, 0.8, 1.
		/// </summary>
		public Blend ToBlend()
		{
			if (Count < 2)
				throw new Exception(Strings.C1Theme.InvalidBlend);
			List<float> positions = new List<float>();
			List<float> factors = new List<float>();

			for (int i = 0; i < Count; i++)
			{
				float value;
				if (!this[i].Position.TryGetValue(out value))
					throw new Exception(Strings.C1Theme.InvalidBlend);
				positions.Add(value);
				if (!this[i].Factor.TryGetValue(out value))
					throw new Exception(Strings.C1Theme.InvalidBlend);
				factors.Add(value);
			}
			if (positions[0] != 0f)
			{
				positions.Insert(0, 0f);
				factors.Insert(0, 0f);
			}
			if (positions[positions.Count - 1] != 1f)
			{
				positions.Add(1f);
				factors.Add(1f);
			}
			Blend blend = new Blend();
			blend.Positions = positions.ToArray();
			blend.Factors = factors.ToArray();
			return blend;
		}

		#endregion

		#region props

		/// <summary>
		/// True only with at least two items whose position and factor both resolve to numbers
		/// between 0 and 1 inclusive.
		/// </summary>
		public bool Valid
		{
			get
			{
				if (Count < 2)
					return false;
				foreach (ThemeBlendItem item in this)
				{
					float value;
					if (!item.Position.TryGetValue(out value) || value < 0 || value > 1)
						return false;
					if (!item.Factor.TryGetValue(out value) || value < 0 || value > 1)
						return false;
				}
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Two nulls count as equal and one null as unequal; otherwise the collection's own Equals
		/// decides.
		/// </summary>
		public static bool IsBlendEqual(ThemeBlend v1, ThemeBlend v2)
		{
			if ((v1 == null && v2 == null))
				return true;
			if ((v1 == null && v2 != null) || (v1 != null && v2 == null))
				return false;
			return v1.Equals(v2);
		}

		/// <summary>
		/// Goes through ToBlend, so converting a blend with fewer than two items throws.
		/// </summary>
		public static implicit operator Blend(ThemeBlend value)
		{
			return value == null ? null : value.ToBlend();
		}

		public static implicit operator ThemeBlend(Blend value)
		{
			return value == null ? null : new ThemeBlend(value);
		}

		/// <summary>
		/// Two points, (0, 0) and (1, 1).
		/// </summary>
		public static readonly ThemeBlend Default = new ThemeBlend(new ThemeBlendItem(0F, 0F), new ThemeBlendItem(1F, 1F));
	}
	#endregion

	#region BlendProp
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class BlendProp : ThemeProp<ThemeBlend>
	{
		#region Serialization

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
				Value = (ThemeBlend)serializer.ReadObject(typeof(ThemeBlend));
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

		/// <summary>
		/// Writes the stored m_Value field directly rather than going through the Value getter.
		/// </summary>
		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteObjectProp(c_propValue, base.m_Value, false);
			base.SerializeWrite(serializer);
		}

		#endregion

		public override ValueConverter Converter
		{
			get { return ValueConverter.ThemeBlend; }
		}

		#region HasValue
		/// <summary>
		/// Stricter than holding a value: a null blend, or one that fails Valid, such as a single
		/// item or a factor of 1.5, reports false.
		/// </summary>
		public override bool HasValue
		{
			get
			{
				ThemeBlend blend;
				if (!TryGetValue(out blend))
					return false;
				return blend != null && blend.Valid;
			}
		}

		#endregion
	}
	#endregion
}
