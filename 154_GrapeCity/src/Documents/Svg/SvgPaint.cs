using GrapeCity.Documents.Drawing;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Svg
{
	/// <summary>
	/// Represents SVG paint. You can remodel values of
	/// reference and non-reference properties like <c>fill</c> and <c>stroke</c>.
	/// </summary>
	/// <remarks>
	/// <para>To distinguish between different types of paint (such as "none", "currentColor", or colors), use <see cref="SvgPaint.PaintType"/>.</para>
	/// To create instances of this class, use one of the constructors or
	/// the <see cref="SvgPaint(System.Drawing.Color)" /> constructor, which takes a <see cref="Color" />:
	/// <list type="bullet">
	/// <item><description>The <see cref="SvgPaint(SvgReference)"/> constructor
	/// builds an object whose <see cref="PaintType"/> is <see cref="SvgPaintType.Href"/>
	/// and <see cref="SvgReference.ReferenceType"/> is <see cref="SvgReferenceType.ID"/></description></item>
	/// <item><description>The <see cref="SvgPaint(SvgReference,SvgColor)"/> constructor
	/// builds an object whose <see cref="PaintType"/> is <see cref="SvgPaintType.HrefWithFallback"/>
	/// and <see cref="Href"/>.<see cref="SvgReference.ReferenceType"/> is <see cref="SvgReferenceType.ID"/></description></item>
	/// <item><description>The <see cref="SvgPaint(SvgColor)"/> constructor builds an object
	/// whose <see cref="PaintType"/> is <see cref="Color"/></description></item>
	/// </list>
	/// </remarks>
	public class SvgPaint : IEquatable<SvgPaint>
	{
		#region Static fields, PUBLIC
		/// <summary>
		/// A static member that represents (<c>none</c>).
		/// </summary>
		public static readonly SvgPaint None = new SvgPaint(SvgPaintType.None);

		/// <summary>
		/// A static member that represents (<c>context-fill</c>).
		/// </summary>
		public static readonly SvgPaint ContextFill = new SvgPaint(SvgPaintType.ContextFill);

		/// <summary>
		/// A static member that represents (<c>context-stroke</c>).
		/// </summary>
		public static readonly SvgPaint ContextStroke = new SvgPaint(SvgPaintType.ContextStroke);

		/// <summary>
		/// Represents color Black.
		/// </summary>

		public static readonly SvgPaint Black = new SvgPaint(SvgColor.Black);
		#endregion

		#region Properties
		/// <summary>
		/// Gets the paint type, which can be <see cref="SvgPaintType.None"/>,
		/// <see cref="SvgPaintType.ContextFill"/>, <see cref="SvgPaintType.ContextStroke"/>,
		/// <see cref="SvgPaintType.Href"/> (for paint servers), <see cref="SvgPaintType.HrefWithFallback"/>
		/// (for paint servers), or <see cref="SvgPaintType.Color"/>.
		/// </summary>
		/// <seealso cref="SvgPaint.None"/>
		public SvgPaintType PaintType => this._PaintType;

		/// <summary>
		/// If the <see cref="PaintType"/> is <see cref="SvgPaintType.Href"/>,
		/// gets a reference object that specifies the location of a paint server.
		/// If the <see cref="PaintType"/> is <see cref="SvgPaintType.Color"/>,
		/// gets a fallback reference object.
		/// </summary>
		public SvgReference Href => this._Href;

		/// <summary>
		/// Gets <see cref="Color"/> or (the color specified by) fallback value,
		/// if the <see cref="PaintType"/> is <see cref="SvgPaintType.Color"/> or
		/// <see cref="SvgPaintType.HrefWithFallback"/>, respectively.
		/// </summary>
		public SvgColor Color => this._Color;
		#endregion

		#region Private Stuff
		/// <summary>
		/// Stays null for every paint type except Href and HrefWithFallback; the public
		/// constructors reject a null reference, so those two types always carry one.
		/// </summary>
		private readonly SvgReference _Href = null;
		private readonly SvgColor _Color;
		private readonly SvgPaintType _PaintType;

		/// <summary>
		/// Used only for the keyword singletons (none, context-fill, context-stroke), so _Color
		/// keeps its default value and is never read for them.
		/// </summary>
		private SvgPaint(SvgPaintType type)
		{
			this._PaintType = type;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs a <see cref="SvgPaint"/> instance that represents a value
		/// of an SVG paint server.
		/// </summary>
		/// <param name="href">
		/// A reference to a paint server. The value of its <see cref="SvgReference.ReferenceType"/>
		/// must be <see cref="SvgReferenceType.ID"/>.
		/// </param>
		/// <seealso cref="SvgPaint.SvgPaint(SvgReference,SvgColor)"/>
		public SvgPaint(SvgReference href)
		{
			if (href == null)
				throw new ArgumentNullException(nameof(href));

			var hrefType = href.ReferenceType;
			// Empty reference types are accepted as well as ID; any other kind throws.
			if (hrefType != SvgReferenceType.ID && hrefType != SvgReferenceType.Empty)
				throw SvgException.UnsupportedReferenceType(hrefType, "SvgPaint");

			this._Href = href;
			this._PaintType = SvgPaintType.Href;
		}

		/// <summary>
		/// Constructs a <see cref="SvgPaint"/> instance that represents a value
		/// containing reference to an SVG paint server and a fallback color.
		/// </summary>
		/// <param name="href">
		/// A reference to a paint server. The value of its <see cref="SvgReference.ReferenceType"/>
		/// must be <see cref="SvgReferenceType.ID"/>.
		/// </param>
		/// <param name="color">
		/// A <see cref="SvgColor"/> instance that represents the fallback paint.
		/// </param>
		/// <seealso cref="SvgPaint.SvgPaint(SvgReference)"/>
		public SvgPaint(SvgReference href, SvgColor color)
		{
			if (href == null)
				throw new ArgumentNullException(nameof(href));

			var hrefType = href.ReferenceType;
			if (hrefType != SvgReferenceType.ID	&& hrefType != SvgReferenceType.Empty)
				throw SvgException.UnsupportedReferenceType(hrefType, "SvgPaint");

			this._Href = href;
			this._Color = color;
			this._PaintType = SvgPaintType.HrefWithFallback;
		}

		/// <summary>
		/// Constructs a <see cref="SvgPaint"/> instance that represents a color paint.
		/// </summary>
		/// <param name="color"></param>
		public SvgPaint(SvgColor color)
		{
			this._Color = color;
			this._PaintType = SvgPaintType.Color;
		}

		/// <summary>
		/// Constructs a <see cref="SvgPaint"/> instance that represents a color paint.
		/// </summary>
		public SvgPaint(Color color)
		{
			this._Color = new SvgColor(color);
			this._PaintType = SvgPaintType.Color;
		}

		/// <summary>
		/// Constructs a <see cref="SvgPaint"/> instance that represents a color paint.
		/// </summary>
		public SvgPaint(HslColor hslColor)
		{
			this._Color = new SvgColor(hslColor);
			this._PaintType = SvgPaintType.Color;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Returns null for empty or all-whitespace input. It throws for any other text it cannot
		/// turn into a paint.
		/// </summary>
		/// <summary>Like <see cref="Parse"/>, but text it cannot turn into a paint gives null.</summary>
		internal static SvgPaint TryParse(string token)
		{
			try
			{
				return Parse(token);
			}
			catch (SvgException)
			{
				return null;
			}
		}

		internal static SvgPaint Parse(string token)
		{
			token = token.Trim();

			int len = token.Length;
			if (len > 0)
			{
				// Keywords are matched case-insensitively, so "NONE" returns the shared None
				// instance.
				if (token.Equals("none", StringComparison.OrdinalIgnoreCase))
					return None;
				if (token.Equals("context-fill", StringComparison.OrdinalIgnoreCase))
					return ContextFill;
				if (token.Equals("context-stroke", StringComparison.OrdinalIgnoreCase))
					return ContextStroke;

				if (token.StartsWith("url(", StringComparison.OrdinalIgnoreCase))
				{
					SvgReference href = null;
					// The first ')' ends the reference; everything after it is treated as the
					// fallback. With no ')', control falls through to the throw below.
					var closeParenIndex = token.IndexOf(')');
					if (closeParenIndex > 0)
					{
						// Only the text up to and including ')' goes to the reference parser. For
						// "url(#g) red" that is "url(#g)", and the fallback is "red".
						href = SvgReference.Parse(token.Substring(0, closeParenIndex + 1), true);
						if (href != null)
						{
							string fallback = token.Substring(closeParenIndex + 1).Trim();
							// An empty fallback or "none" gives an href-only paint. A fallback
							// that is not a color falls out of this block and reaches the throw
							// below.
							if (fallback.Length > 0 && !fallback.Equals("none", StringComparison.OrdinalIgnoreCase))
							{
								var fallbackInfo = SvgColor.Parse(fallback);
								if (fallbackInfo != null)
									return new SvgPaint(href, fallbackInfo.Value);
							}
							else
								return new SvgPaint(href);
						}
						else
						{
							// If the reference is unusable, a valid fallback color still produces
							// a plain color paint.
							string otherFallback = token.Substring(closeParenIndex + 1).Trim();
							if (otherFallback.Length > 0 && !otherFallback.Equals("none", StringComparison.OrdinalIgnoreCase))
							{
								var info = SvgColor.Parse(otherFallback);
								if (info != null)
									return new SvgPaint(info.Value);
							}
							// An unusable reference with no usable fallback yields null rather
							// than an exception.
							return null;
						}
					}
				}
				else
				{
					// Not a reference, thus value must be a valid color.

					var colorInherit = SvgColor.Parse(token);
					if (colorInherit != null)
						return new SvgPaint(colorInherit.Value);
				}

				// Reached for "url(" without ')', an invalid fallback color, or a token that is
				// neither a keyword nor a color.
				throw SvgException.ParseValue(token, "SvgPaint");
			}
			else
				return null;
		}
		#endregion

		#region IEquatable Members & Object.GetHashCode Override
		public override int GetHashCode()
		{
			var type = this._PaintType;
			// Each branch hashes only the fields that Equals compares for that type.
			if (type == SvgPaintType.Color)
				return this._Color.GetHashCode();
			if (type == SvgPaintType.Href)
				return this._Href.GetHashCode();
			if (type == SvgPaintType.HrefWithFallback)
				unchecked
				{
					uint hash = (uint)this._Href.GetHashCode();
					uint hash2 = (uint)this._Color.GetHashCode();
					// Both hashes are rotated by different amounts before XOR. An equal reference
					// hash and color hash therefore do not cancel to zero.
					uint saltyHash = hash << 27 | hash>>5;
					saltyHash ^= hash2 << 15 | hash2 >> 17;
					return (int)saltyHash;
				}
			else
				unchecked { return (int)type + 482369214; }
		}

		/// <summary>
		/// Compares this instance with another <see cref="SvgPaint"/> instance.
		/// </summary>
		/// <param name="other">
		/// A reference to a <see cref="SvgPaint"/> instance to compare
		/// with this instance.
		/// </param>
		/// <returns>
		/// <c>true</c> if the instances represent the same paint. <c>false</c> otherwise.
		/// </returns>
		public bool Equals(SvgPaint other)
		{
			var type = this._PaintType;

			// The types must match first; after that, only the fields meaningful for the shared
			// type are compared.
			if (other == null || other._PaintType != type)
				return false;

			if (type == SvgPaintType.Href || type == SvgPaintType.HrefWithFallback)
			{
				// Safe to dereference, because both Href-type constructors throw on a null
				// reference.
				if (!this._Href.Equals(other._Href))
					return false;
			}

			if (type == SvgPaintType.Color || type == SvgPaintType.HrefWithFallback)
			{
				if (!this._Color.Equals(other._Color))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Compares this instance with another object reference (possibly <c>null</c>).
		/// </summary>
		/// <param name="value">
		/// A possibly null reference to an instance of a reference type to compare
		/// with this instance.
		/// </param>
		/// <returns>
		/// <c>true</c> if the specified reference points to a <see cref="SvgPaint"/> instance
		/// that represents the same paint as this instance. <c>false</c> otherwise.
		/// </returns>
		public override bool Equals(object value)
		{
			return Equals(value as SvgPaint);
		}

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		/// <returns>A string representation of this instance.</returns>
		public override string ToString()
		{
			switch (this._PaintType)
			{
				case SvgPaintType.Color:
					return this._Color.ToString();
				case SvgPaintType.ContextFill:
					return "context-fill";
				case SvgPaintType.ContextStroke:
					return "context-stroke";
				case SvgPaintType.Href:
					// Output mirrors the form Parse accepts, with the fallback color after a
					// single space.
					return "url(" + this._Href + ')';
				case SvgPaintType.HrefWithFallback:
					return "url(" + this._Href + ") " + this._Color;
				default:
					// Also covers None, the only type not listed above.
					return "none";
			}
		}
		#endregion
	}
}
