/*
 * Collects the formatting pieces of a chart feature: nineteen object parts, two strings and a kind
 * value. Clone starts from a MemberwiseClone and then replaces each present object part with a
 * copy. It uses DeepClone for axis, title, legend, grid, marker, trendline and error bar, and
 * Clone for the other twelve parts. Null parts stay null. The strings and the kind carry over
 * unchanged, and because strings are immutable, sharing them cannot let one copy alter the other's
 * text.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartFormatting
	{
		private ShapeSizeLimit axis;

		private ShapeSnapshot title;

		private ShapeBookmark legend;

		private ShapeEffectSet grid;

		private ShapeGroup units;

		private ShapeRenderOptions marker;

		private ShapeIndex trendline;

		private ShapeGroupData errorBar;

		private ScaleOptions2 label;

		private BorderSet dataTable;

		private ChartAreaFormat format;

		private ShapeFormat border;

		private ShapeEffects layout;

		private PlaceholderOptions options;

		private ErrorBarOptions2 margin;

		private PaddingOptions padding;

		private BorderSpacing spacing;

		private ImageData image;

		private ShapeItemList font;

		/// <summary>
		/// Text and caption start empty rather than null, matching their DefaultValue attributes,
		/// so they can be read without a null check unless null is assigned later.
		/// </summary>
		private string text = "";

		private string caption = "";

		/// <summary>
		/// Kind starts at PrintQuality2.none, the value its DefaultValue attribute names.
		/// </summary>
		private PrintQuality2 kind = PrintQuality2.none;

		public ShapeSizeLimit Axis
		{
			get
			{
				return axis;
			}
			set
			{
				axis = value;
			}
		}

		public ShapeSnapshot Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		public ShapeBookmark Legend
		{
			get
			{
				return this.legend;
			}
			set
			{
				this.legend = value;
			}
		}

		public ShapeEffectSet Grid
		{
			get
			{
				return this.grid;
			}
			set
			{
				this.grid = value;
			}
		}

		public ShapeGroup Units
		{
			get
			{
				return units;
			}
			set
			{
				units = value;
			}
		}

		public ShapeRenderOptions Marker
		{
			get
			{
				return marker;
			}
			set
			{
				marker = value;
			}
		}

		public ShapeIndex Trendline
		{
			get
			{
				return trendline;
			}
			set
			{
				trendline = value;
			}
		}

		public ShapeGroupData ErrorBar
		{
			get
			{
				return errorBar;
			}
			set
			{
				errorBar = value;
			}
		}

		public ScaleOptions2 Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
			}
		}

		public BorderSet DataTable
		{
			get
			{
				return dataTable;
			}
			set
			{
				dataTable = value;
			}
		}

		public ChartAreaFormat Format
		{
			get
			{
				return format;
			}
			set
			{
				format = value;
			}
		}

		public ShapeFormat Border
		{
			get
			{
				return border;
			}
			set
			{
				border = value;
			}
		}

		public ShapeEffects Layout
		{
			get
			{
				return layout;
			}
			set
			{
				layout = value;
			}
		}

		public PlaceholderOptions Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}

		public ErrorBarOptions2 Margin
		{
			get
			{
				return margin;
			}
			set
			{
				margin = value;
			}
		}

		public PaddingOptions Padding
		{
			get
			{
				return padding;
			}
			set
			{
				padding = value;
			}
		}

		public BorderSpacing Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				spacing = value;
			}
		}

		public ImageData Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}

		public ShapeItemList Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		[System.ComponentModel.DefaultValue(PrintQuality2.none)]
		public PrintQuality2 Kind
		{
			get
			{
				return kind;
			}
			set
			{
				kind = value;
			}
		}

		public ChartFormatting Clone()
		{
			// The memberwise copy already holds every field; the steps below only swap present
			// object parts for their copies.
			ChartFormatting clone = (ChartFormatting)base.MemberwiseClone();
			if (axis != null)
			{
				clone.axis = axis.DeepClone();
			}
			if (this.title != null)
			{
				clone.title = this.title.DeepClone();
			}
			if (this.legend != null)
			{
				clone.legend = this.legend.DeepClone();
			}
			if (this.grid != null)
			{
				clone.grid = this.grid.DeepClone();
			}
			// Units is copied with Clone, unlike the parts around it, which use DeepClone.
			if (units != null)
			{
				clone.units = units.Clone();
			}
			if (marker != null)
			{
				clone.marker = marker.DeepClone();
			}
			if (trendline != null)
			{
				clone.trendline = trendline.DeepClone();
			}
			if (errorBar != null)
			{
				clone.errorBar = errorBar.DeepClone();
			}
			// ScaleOptions2.Clone is a MemberwiseClone of a long and a bool, so the copied label
			// shares nothing with the source.
			if (label != null)
			{
				clone.label = label.Clone();
			}
			// BorderSet.Clone gives the copied data table its own outline and shadow when they are
			// present.
			if (dataTable != null)
			{
				clone.dataTable = dataTable.Clone();
			}
			// ChartAreaFormat.Clone replaces each of its six present drawing parts.
			if (format != null)
			{
				clone.format = format.Clone();
			}
			// ShapeFormat.Clone replaces each of its six present drawing parts.
			if (border != null)
			{
				clone.border = border.Clone();
			}
			if (layout != null)
			{
				clone.layout = layout.Clone();
			}
			if (options != null)
			{
				clone.options = options.Clone();
			}
			// ErrorBarOptions2.Clone is a MemberwiseClone only, so the margin's left and right
			// settings are not cloned separately.
			if (margin != null)
			{
				clone.margin = margin.Clone();
			}
			// PaddingOptions.Clone is a MemberwiseClone only, so the top and bottom settings are
			// not cloned separately.
			if (padding != null)
			{
				clone.padding = padding.Clone();
			}
			// BorderSpacing.Clone is a MemberwiseClone only, so its style setting is not cloned
			// separately.
			if (spacing != null)
			{
				clone.spacing = spacing.Clone();
			}
			// ImageData.Clone gives the copy its own byte array.
			if (image != null)
			{
				clone.image = image.Clone();
			}
			if (font != null)
			{
				// Font is the last part, and after it every present object part has been replaced.
				clone.font = font.Clone();
			}
			return clone;
		}

		public ChartFormatting()
			: base()
		{
			// These repeat the field initializers and keep the values in line with the
			// DefaultValue attributes.
			this.text = "";
			this.caption = "";
			this.kind = PrintQuality2.none;
		}
	}
}
