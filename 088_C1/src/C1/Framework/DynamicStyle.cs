/*
 * DynamicStyle wraps a Style, reading Name, Owner and RightToLeft from it, and holds its own
 * settable drawing values: text decoration, fore color, a back brush provider, border brushes,
 * border thickness and a back image. WithStyle makes a memberwise copy and swaps only the wrapped
 * Style, so the copy shares the same brush, image and provider references as the source. Empty
 * starts from Style.DefaultStyle with every own value at its type default.
 */
namespace C1.Framework
{
	public class DynamicStyle
	{
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public DynamicStyle(Style style)
		{
			// Only the wrapped style is set here; the brushes, image and provider stay null and
			// ForeColor stays the default Color until assigned.
			this.style = style;
		}

		public string Name
		{
			get
			{
				// These pass-through getters are read from the wrapped Style on each call rather
				// than stored in this object.
				return this.style.Name;
			}
		}

		public object Owner
		{
			get
			{
				return this.style.Owner;
			}
		}

		public bool RightToLeft
		{
			get
			{
				return this.style.RightToLeft;
			}
		}

		public TextDecoration TextDecoration
		{
			get
			{
				return this.textDecoration;
			}
			set
			{
				this.textDecoration = value;
			}
		}

		public System.Drawing.Color ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				this.foreColor = value;
			}
		}

		public IBrushProvider BackBrushProvider
		{
			get
			{
				return this.backBrushProvider;
			}
			set
			{
				this.backBrushProvider = value;
			}
		}

		public System.Drawing.Brush BorderBrush
		{
			get
			{
				return this.borderBrush;
			}
			set
			{
				this.borderBrush = value;
			}
		}

		public System.Drawing.Brush BorderLeft
		{
			get
			{
				return this.borderLeft;
			}
			set
			{
				this.borderLeft = value;
			}
		}

		public System.Drawing.Brush BorderTop
		{
			get
			{
				return this.borderTop;
			}
			set
			{
				this.borderTop = value;
			}
		}

		public System.Drawing.Brush BorderRight
		{
			get
			{
				return this.borderRight;
			}
			set
			{
				this.borderRight = value;
			}
		}

		public System.Drawing.Brush BorderBottom
		{
			get
			{
				return this.borderBottom;
			}
			set
			{
				this.borderBottom = value;
			}
		}

		public Thickness Border
		{
			get
			{
				return this.border;
			}
			set
			{
				this.border = value;
			}
		}

		public System.Drawing.Image BackImage
		{
			get
			{
				return this.backImage;
			}
			set
			{
				this.backImage = value;
			}
		}

		internal DynamicStyle WithStyle(Style style)
		{
			// MemberwiseClone is shallow, so a Brush changed in place affects both this object and
			// the clone.
			DynamicStyle clone = (DynamicStyle)this.MemberwiseClone();
			clone.style = style;
			return clone;
		}

		private Style style;

		private TextDecoration textDecoration;

		private System.Drawing.Color foreColor;

		private IBrushProvider backBrushProvider;

		private System.Drawing.Brush borderBrush;

		private System.Drawing.Brush borderLeft;

		private System.Drawing.Brush borderTop;

		private System.Drawing.Brush borderRight;

		private System.Drawing.Brush borderBottom;

		private Thickness border;

		private System.Drawing.Image backImage;

		/// <summary>
		/// Empty is a single shared instance; WithStyle on it returns a separate copy, but its
		/// public setters change the shared instance itself.
		/// </summary>
		public static readonly DynamicStyle Empty = new DynamicStyle(Style.DefaultStyle);
	}
}
