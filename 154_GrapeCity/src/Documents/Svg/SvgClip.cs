using System;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
	/// <summary>
	/// Represents an SVG clip attribute.
	/// </summary>
	/// <remarks>
	/// SvgClipAttribute is declared to be a struct instead of a class to prevent misuse the attribute outside the library.
	/// Please do not modify the value arbitrarily if instance or array of SvgClipAttribute is defined.
	/// </remarks>
	internal struct SvgClip : IEquatable<SvgClip>
	{
		#region field

		/// <summary>
		/// Fields are stored in left, top, right, bottom order, but the CSS rect() text uses top,
		/// right, bottom, left; the constructor and Parse both map between the two.
		/// </summary>
		SvgLength left;
		SvgLength top;
		SvgLength right;
		SvgLength bottom;

		#endregion

		#region constructor

		/// <summary>
		/// Initializes a new instance of the SvgClipAttribute structure.
		/// </summary>
		public SvgClip(SvgLength left, SvgLength top, SvgLength right, SvgLength bottom)
		{
			// Each edge is checked before it is stored, so a constructed instance never holds a
			// length that e() rejects; the setters keep the same rule.
			if (!left.e())
				throw SvgException.LengthNotAllowed(left, "SvgClipAttribute");
			this.left = left;
			if (!top.e())
				throw SvgException.LengthNotAllowed(top, "SvgClipAttribute");
			this.top = top;
			if (!right.e())
				throw SvgException.LengthNotAllowed(right, "SvgClipAttribute");
			this.right = right;
			if (!bottom.e())
				throw SvgException.LengthNotAllowed(bottom, "SvgClipAttribute");
			this.bottom = bottom;
		}

		#endregion

		#region property

		/// <summary>
		/// Gets or sets value as a length from the left edge of the generated viewport to the left edge of the clipping region.
		/// </summary>
		/// <value>
		/// The <see cref="SvgLength"/> value which is to get or set the left value.
		/// </value>
		/// <remarks>
		/// Invalid SvgLength values are not allowed.
		/// </remarks>
		public SvgLength Left
		{
			get { return left; }
			set
			{
				if (!value.e())
					throw SvgException.LengthNotAllowed(value, "SvgClipAttribute");
				left = value;
			}
		}

		/// <summary>
		/// Gets or sets value as a length from the top edge of the generated viewport to the top edge of the clipping region.
		/// </summary>
		/// <value>
		/// The <see cref="SvgLength"/> value which is to get or set the top value.
		/// </value>
		/// <remarks>
		/// Invalid SvgLength values are not allowed.
		/// </remarks>
		public SvgLength Top
		{
			get { return top; }
			set
			{
				if (!value.e())
					throw SvgException.LengthNotAllowed(value, "SvgClipAttribute");
				top = value;
			}
		}

		/// <summary>
		/// Gets or sets value as a length from the left edge of the generated viewport to the right edge of the clipping region.
		/// </summary>
		/// <value>
		/// The <see cref="SvgLength"/> value which is to get or set the right value.
		/// </value>
		/// <remarks>
		/// Invalid SvgLength values are not allowed.
		/// </remarks>
		public SvgLength Right
		{
			get { return right; }
			set
			{
				if (!value.e())
					throw SvgException.LengthNotAllowed(value, "SvgClipAttribute");
				right = value;
			}
		}

		/// <summary>
		/// Gets or sets value as a length from the top edge of the generated viewport to the bottom edge of the clipping region.
		/// </summary>
		/// <value>
		/// The <see cref="SvgLength"/> value which is to get or set the bottom value.
		/// </value>
		/// <remarks>
		/// Invalid SvgLength values are not allowed.
		/// </remarks>
		public SvgLength Bottom
		{
			get { return bottom; }
			set
			{
				if (!value.e())
					throw SvgException.LengthNotAllowed(value, "SvgClipAttribute");
				bottom = value;
			}
		}
		#endregion

		#region operator

		/// <summary>
		/// Returns null for empty or "auto" input, meaning no clip; any other text must be
		/// "rect(...)" or this throws.
		/// </summary>
		internal static SvgClip? Parse(string value)
		{
			// Trimming first lets the prefix and closing-parenthesis checks ignore surrounding
			// whitespace, and lets a blank string count as empty.
			value = value.Trim();
			int n = value.Length;
			if (n == 0 || value.Equals("auto", StringComparison.OrdinalIgnoreCase))
				return null;
			// The prefix check ignores case, so "RECT(" is accepted as well.
			if (!value.StartsWith("rect(", StringComparison.OrdinalIgnoreCase) || value[n - 1] != ')')
				throw SvgException.ParseValue(value, "SvgClip");

			// Substring(5, n - 6) drops the five characters of "rect(" and the final ')'; for
			// "rect(1,2,3,4)" with n = 13 it keeps the 7 characters "1,2,3,4".
			string[] parts = NumberFormatter.l(value.Substring(5, n - 6));
			// Exactly four parts are required; three or five parts, or any part that SvgLength.g
			// cannot read, all end in the argument-count exception below.
			if (parts.Length == 4)
			{
				var top = SvgLength.g(parts[0]); // top
				var right = SvgLength.g(parts[1]); // right
				var bottom = SvgLength.g(parts[2]); // bottom
				var left = SvgLength.g(parts[3]); // left

				if (top.HasValue && right.HasValue && bottom.HasValue && left.HasValue)
				{
					// Arguments are reordered here from the parsed top-right-bottom-left order
					// into the constructor's left-top-right-bottom order.
					return new SvgClip(left.Value, top.Value, right.Value, bottom.Value);
				}
			}
			throw SvgException.WrongArgumentCount(value, "SvgClip");
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is equal to another instance of <see cref="SvgClip"/>.
		/// </summary>
		/// <param name="other">
		/// Another instance of SvgClipAttribute to be tested.
		/// </param>
		/// <returns>
		/// true if the current instance is equal to other, otherwise false.
		/// </returns>
		public bool Equals(SvgClip other)
		{
			return left.Equals(other.left)
					&& top.Equals(other.top)
					&& right.Equals(other.right)
					&& bottom.Equals(other.bottom);
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is equal to another instance of <see cref="SvgClip"/>.
		/// </summary>
		/// <param name="obj">
		/// Another instance of SvgClipAttribute to be tested.
		/// </param>
		/// <returns>
		/// true if the current instance is equal to other, otherwise false.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj is SvgClip)
			{
				var temp = (SvgClip)obj;
				return Equals(temp);
			}
			return false;
		}

		/// <summary>
		/// Returns the hash code of the structure.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer hash code.
		/// </returns>
		public override int GetHashCode()
		{
			// Each edge hash is rotated by a different amount (0, 5, 10, 15 bits) before XOR, so
			// swapping two edges' values usually changes the hash.
			var hash = (uint)left.GetHashCode();
			var temp = (uint)top.GetHashCode();
			hash ^= (temp << 5) | (temp >> 27);

			temp = (uint)right.GetHashCode();
			hash ^= (temp << 10) | (temp >> 22);

			temp = (uint)bottom.GetHashCode();
			hash ^= (temp << 15) | (temp >> 17);

			return (int)hash;
		}

		#endregion

		/// <summary>
		/// Returns a string that represents the current SvgClipAttribute.
		/// </summary>
		/// <returns>
		/// A string that represents the current SvgClipAttribute.
		/// </returns>
		public override string ToString()
		{
			// Writes top, right, bottom, left, comma-separated, which matches the order Parse
			// reads back.
			var buffer = new System.Text.StringBuilder();
			buffer.Append("rect(");
			buffer.Append(top.ToString());
			buffer.Append(',');
			buffer.Append(right.ToString());
			buffer.Append(',');
			buffer.Append(bottom.ToString());
			buffer.Append(',');
			buffer.Append(left.ToString());
			buffer.Append(')');
			return buffer.ToString();
		}
	}
}
