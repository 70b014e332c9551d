/*
 * Value type carrying render flags, row and column spans and extra HTML attributes between area
 * renderers. AddFlags and RemoveFlags return modified copies that hold the same attributes
 * collection reference.
 */
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	/// <summary>
	/// Contains the flags, spans and attributes for the rendering step.
	/// </summary>
	internal struct RenderInfo
	{
		/// <summary>
		/// Empty's attributes collection is a single instance held by every copy of Empty.
		/// </summary>
		public static readonly RenderInfo Empty = new RenderInfo(RenderOptions.None);

		private RenderOptions flags;
		private int rowSpan, colSpan;
		private NameValueCollection attributes;

		public RenderInfo(RenderOptions flags)
			: this(flags, 0, 0, new NameValueCollection())
		{
		}

		public RenderInfo(RenderOptions flags, NameValueCollection attributes)
			: this(flags, 0, 0, attributes)
		{
		}

		/// <summary>
		/// Creates a fresh attributes collection, whereas the four-argument constructor keeps the
		/// caller's reference.
		/// </summary>
		public RenderInfo(RenderOptions flags, int rowSpan, int colSpan)
		{
			this.flags = flags;
			this.rowSpan = rowSpan;
			this.colSpan = colSpan;
			this.attributes = new NameValueCollection();
		}

		public RenderInfo(RenderOptions flags, int rowSpan, int colSpan, NameValueCollection attributes)
		{
			this.flags = flags;
			this.rowSpan = rowSpan;
			this.colSpan = colSpan;
			this.attributes = attributes;
		}

		/// <summary>
		/// Combines by bitwise OR: None plus HideOverflowStyle|ForceRelative yields both flags; the
		/// original value is unchanged.
		/// </summary>
		public RenderInfo AddFlags(RenderOptions newFlags)
		{
			return new RenderInfo(flags | newFlags, rowSpan, colSpan, attributes);
		}

		/// <summary>
		/// Clears by AND with the complement, so removing a flag that is not set has no effect.
		/// </summary>
		public RenderInfo RemoveFlags(RenderOptions removeFlags)
		{
			return new RenderInfo(flags & ~removeFlags, rowSpan, colSpan, attributes);
		}

		/// <summary>
		/// Because RenderInfo is a struct, these setters change only the copy they are called on.
		/// </summary>
		public RenderOptions Flags
		{
			get
			{
				return flags;
			}
			set
			{
				flags = value;
			}
		}

		public int ColSpan
		{
			get
			{
				return colSpan;
			}
			set
			{
				colSpan = value;
			}
		}

		public int RowSpan
		{
			get
			{
				return rowSpan;
			}
			set
			{
				rowSpan = value;
			}
		}
		public NameValueCollection Attributes => attributes;
	}
}
