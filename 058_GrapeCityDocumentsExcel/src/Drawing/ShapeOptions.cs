/*
 * Holds the settings of one shape: texts such as Title, AltText, Caption and Tooltip, link and
 * macro strings, hidden, visible, locked, printable and flipped flags, a rotation, a z-order, and
 * the Geometry and Connector objects. Properties only store values, with no checks or links
 * between them. The constructor sets ZOrder to -1 and leaves every other field at its type's
 * default. Clone copies the whole object and then replaces Geometry with the result of that
 * object's own Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal class ShapeOptions
	{
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		public FillKind Anchor
		{
			get
			{
				return this.anchor;
			}
			set
			{
				this.anchor = value;
			}
		}

		/// <summary>
		/// IsHidden and IsVisible live in separate fields with no link between them. Both start
		/// false, and setting one leaves the other unchanged.
		/// </summary>
		public bool IsHidden
		{
			get
			{
				return this.isHidden;
			}
			set
			{
				this.isHidden = value;
			}
		}

		public string AltText
		{
			get
			{
				return this.altText;
			}
			set
			{
				this.altText = value;
			}
		}

		/// <summary>
		/// Starts at -1 from the constructor, while the other numeric fields start at 0. Any int is
		/// accepted, negative values included.
		/// </summary>
		public int ZOrder
		{
			get
			{
				return this.zOrder;
			}
			set
			{
				this.zOrder = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public string Hyperlink
		{
			get
			{
				return this.hyperlink;
			}
			set
			{
				this.hyperlink = value;
			}
		}

		public string Tooltip
		{
			get
			{
				return this.tooltip;
			}
			set
			{
				this.tooltip = value;
			}
		}

		public string Macro
		{
			get
			{
				return this.macro;
			}
			set
			{
				this.macro = value;
			}
		}

		public string Placeholder
		{
			get
			{
				return this.placeholder;
			}
			set
			{
				this.placeholder = value;
			}
		}

		public string Caption
		{
			get
			{
				return this.caption;
			}
			set
			{
				this.caption = value;
			}
		}

		public string Formula
		{
			get
			{
				return this.formula;
			}
			set
			{
				this.formula = value;
			}
		}

		/// <summary>
		/// Stored exactly as assigned. No range is enforced, so a value such as 450 or -90 passes
		/// through unchanged.
		/// </summary>
		public double Rotation
		{
			get
			{
				return this.rotation;
			}
			set
			{
				this.rotation = value;
			}
		}

		public bool IsFlipped
		{
			get
			{
				return this.isFlipped;
			}
			set
			{
				this.isFlipped = value;
			}
		}

		public string Fill
		{
			get
			{
				return this.fill;
			}
			set
			{
				this.fill = value;
			}
		}

		public string LineColor
		{
			get
			{
				return this.lineColor;
			}
			set
			{
				this.lineColor = value;
			}
		}

		public string Shadow
		{
			get
			{
				return this.shadow;
			}
			set
			{
				this.shadow = value;
			}
		}

		public ShadingMode TextFrame
		{
			get
			{
				return this.textFrame;
			}
			set
			{
				this.textFrame = value;
			}
		}

		public bool IsVisible
		{
			get
			{
				return this.isVisible;
			}
			set
			{
				this.isVisible = value;
			}
		}

		public string Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
			}
		}

		public string Theme
		{
			get
			{
				return this.theme;
			}
			set
			{
				this.theme = value;
			}
		}

		public bool IsLocked
		{
			get
			{
				return this.isLocked;
			}
			set
			{
				this.isLocked = value;
			}
		}

		/// <summary>
		/// Only ZOrder is set here. IsVisible and IsPrintable start false because nothing else
		/// initializes them.
		/// </summary>
		public ShapeOptions() {
			this.ZOrder = -1;
		}

		public bool IsPrintable
		{
			get
			{
				return this.isPrintable;
			}
			set
			{
				this.isPrintable = value;
			}
		}

		public string Comment
		{
			get
			{
				return this.comment;
			}
			set
			{
				this.comment = value;
			}
		}

		public ImageData Geometry
		{
			get
			{
				return this.geometry;
			}
			set
			{
				this.geometry = value;
			}
		}

		public ChartTitleHolder Connector
		{
			get
			{
				return this.connector;
			}
			set
			{
				this.connector = value;
			}
		}

		/// <summary>
		/// Connector is copied as a reference, so the original and the clone point at the same
		/// object. A change made through one shows in the other.
		/// </summary>
		public ShapeOptions Clone() {
			ShapeOptions clone = (ShapeOptions)MemberwiseClone();
			// A null Geometry needs no work, since the memberwise copy already holds null.
			if (this.Geometry != null) {
				clone.Geometry = this.Geometry.Clone();
			}
			return clone;
		}

		private string title;

		private FillKind anchor;

		private bool isHidden;

		private string altText;

		private int zOrder;

		private string name;

		private string description;

		private string hyperlink;

		private string tooltip;

		private string macro;

		private string placeholder;

		private string caption;

		private string formula;

		private double rotation;

		private bool isFlipped;

		private string fill;

		private string lineColor;

		private string shadow;

		private ShadingMode textFrame;

		private bool isVisible;

		private string style;

		private string theme;

		private bool isLocked;

		private bool isPrintable;

		private string comment;

		/// <summary>
		/// The only field Clone replaces; every other field keeps the value the memberwise copy
		/// gave it.
		/// </summary>
		private ImageData geometry;

		private ChartTitleHolder connector;
	}
}
