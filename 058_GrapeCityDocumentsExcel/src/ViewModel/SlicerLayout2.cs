/*
 * Lays out two kinds of in-cell graphics: a slicer panel, and the value and date axes that
 * position sparkline points. SlicerLayout2 builds a framed caption, a separator line and a
 * SlicerLayout items block, stacks them top to bottom inside the slicer bounds, and publishes the
 * frame as Content. SparklineAxisBase turns SparklineStyle Tags and Annotations into cached
 * numeric values, date values and a list of visible indexes, then maps each point to a slot, a
 * baseline and a bar rectangle within a given size. The column, line and 100%-stacked subclasses
 * override bar height, offset, margins and bounds. Cached state is filled lazily on first read and
 * cleared by the base Reset.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
	using System.Collections.Generic;
	using System.Linq;
	using System;
	using Drawing;
	/// <summary>
	/// Slicer view item: the frame carries a background and a border, and the children are placed
	/// by summing each node's padding and extent down the frame.
	/// </summary>
	internal class SlicerLayout2 : ViewModelItem
	{
		/// <summary>
		/// Each side of the caption, separator and frame uses this 4-unit inset; the separator
		/// subtracts it four times, once for the frame margin and once for its own padding on each
		/// side.
		/// </summary>
		private const int FramePadding = 2 * 2;
		private const int ItemsPadding = FramePadding;
		private const int ItemsMargin = 2;
		private const int FrameVerticalPadding = 2;
		private const int SeparatorPadding = 1;
		private readonly ISlicer slicer;
		private readonly DoubleRect bounds;
		private readonly IValueFactory valueFactory;
		private readonly PageSettings pageSettings;
		private readonly FontStyle2 font;
		/// <summary>
		/// Fallbacks used when the slicer style, its WholeTable element, or that element's borders
		/// or interior is null.
		/// </summary>
		private static readonly Color2 DefaultBorderColor = Color2.b(-12291388);
		private static readonly Color2 DefaultInteriorColor = Color2.b(-1);
		/// <summary>
		/// Walks Style, then the WholeTable element, then Borders; a null at any step returns
		/// DefaultBorderColor. The colour also strokes the separator line.
		/// </summary>
		internal Color2 BorderColor
		{
			get
			{
				ITableStyle ess = this.slicer.Style;
				if (ess != null)
				{
					ITableStyleElement esc = ess.TableStyleElements[TableStyleElementType.WholeTable];
					if (esc != null)
					{
						IBorders bor = esc.Borders;
						if (bor != null)
						{
							return Color2.b(bor.Color.ToArgb());
						}
					}
				}

				return DefaultBorderColor;
			}
		}

		internal Color2 InteriorColor
		{
			get
			{
				ITableStyle ess = this.slicer.Style;
				if (ess != null)
				{
					ITableStyleElement esc = ess.TableStyleElements[TableStyleElementType.WholeTable];
					if (esc != null)
					{
						IInterior iot = esc.Interior;
						if (iot != null)
						{
							return Color2.b(iot.Color.ToArgb());
						}
					}
				}

				return DefaultInteriorColor;
			}
		}

		/// <summary>
		/// The stored font is the result of font.Clone(), and MeasureCaption later toggles Bold on
		/// that object.
		/// </summary>
		public SlicerLayout2(ISlicer slicer, DoubleRect bounds, IValueFactory valueFactory, PageSettings pageSettings, FontStyle2 font)
		{
			this.slicer = slicer;
			this.bounds = bounds;
			this.valueFactory = valueFactory;
			this.pageSettings = pageSettings;
			this.font = font.Clone();
		}

		/// <summary>
		/// Caption and separator must already be in the list when CreateItems runs, because it
		/// subtracts their heights from the bounds to size the items block.
		/// </summary>
		protected override void OnUpdateLayout()
		{
			base.OnUpdateLayout();
			var frame = CreateFrame();
			var list = new List<ILayoutNode<DrawingElement>>();
			list.Add(CreateCaption());
			list.Add(CreateSeparator());
			list.Add(CreateItems(frame, list));
			ArrangeNodes(frame, list);
			AddChildren(frame, list);
		}

		/// <summary>
		/// Background and border both span the full bounds at the origin. The 4/2/4/2 margin is
		/// read later by CreateItems for height and by ArrangeNodes for the x and y start of
		/// children.
		/// </summary>
		private ILayoutNode<DrawingContainer> CreateFrame()
		{
			var container = new DrawingContainer();
			var background = new BackgroundFill(new DoubleRect(0.0, 0.0, this.bounds.Width, this.bounds.Height), InteriorColor);
			container.Elements.Add(background);
			var border = new StrokeShape(new DoubleRect(0.0, 0.0, this.bounds.Width, this.bounds.Height), BorderColor, 1.0);
			container.Elements.Add(border);
			var node = new LayoutNode<DrawingContainer>(container);
			var margin = node.Margin;
			margin.Left = FramePadding;
			margin.Top = 2;
			margin.Right = FramePadding;
			margin.Bottom = 2;
			return node;
		}

		/// <summary>
		/// The caption draws bold at the font size, and its extent comes from MeasureCaption. Its
		/// 3-unit top and bottom padding feeds into both the item height budget and the vertical
		/// stacking.
		/// </summary>
		private ILayoutNode<DrawingElement> CreateCaption()
		{
			string caption = this.slicer.Caption;
			var node = new LayoutNode<DrawingElement>(new TextElement
			{
				FontSize = this.font.Size,
				Text = caption,
				Format = new FontStyleKey
				{
					Bold = true,
					FontName = this.font.Name
				}
			});
			var padding = node.Padding;
			padding.Left = FramePadding;
			padding.Top = 3;
			padding.Right = FramePadding;
			padding.Bottom = 3;
			node.Extent = MeasureCaption(caption);
			return node;
		}

		/// <summary>
		/// Sets Bold only for the measuring call and restores the previous value, so SlicerLayout,
		/// which receives the same font object, sees the original weight.
		/// </summary>
		private DoubleSize MeasureCaption(string str)
		{
			bool wasBold = this.font.Bold;
			this.font.Bold = true;
			var size = this.valueFactory.CreateTypedValue(str, this.font, null, false, 0);
			this.font.Bold = wasBold;
			return size;
		}

		private ILayoutNode<DrawingElement> CreateSeparator()
		{
			// For a bounds width of 200 the line is 200 - 16 = 184 wide, and its height is 1.
			double width = this.bounds.Width - FramePadding - FramePadding - FramePadding - FramePadding;
			var node = new LayoutNode<DrawingElement>(new LineShape(0.0, 0.0, width, 0.0, BorderColor))
			{
				Extent = new DoubleSize(width, 1.0)
			};
			var padding = node.Padding;
			padding.Left = FramePadding;
			padding.Top = 1;
			padding.Right = FramePadding;
			padding.Bottom = 1;
			return node;
		}

		/// <summary>
		/// The remaining height is bounds height minus frame margins and each earlier node's
		/// padding plus extent. With a 15-high caption: 4 + (3+15+3) + (1+1+1) = 28, so a 100-high
		/// slicer gives the items block 72, at width bounds minus 8. The items node's own 6-unit
		/// bottom padding is not subtracted.
		/// </summary>
		private ILayoutNode<DrawingElement> CreateItems(ILayoutNode<DrawingContainer> conn, List<ILayoutNode<DrawingElement>> list)
		{
			double height = conn.Margin.Top + conn.Margin.Bottom;
			foreach (var ness in list)
			{
				height = height + ness.Padding.Top + ness.Extent.Height + ness.Padding.Bottom;
			}

			double width = this.bounds.Width - FramePadding - FramePadding;
			double height2 = this.bounds.Height - height;
			var items = new SlicerLayout(this.slicer, this.valueFactory, this.font, width, height2);
			var node = new LayoutNode<DrawingElement>(items.CreateElement());
			var padding = node.Padding;
			padding.Left = ItemsMargin;
			padding.Top = 0;
			padding.Right = ItemsMargin;
			padding.Bottom = 2 * 3;
			return node;
		}

		/// <summary>
		/// Frame margin top 2, caption padding 3 and height 15 put the caption at (8, 5). The
		/// separator goes to (8, 24), and the items block goes to (6, 26), since its x is 2 + 4.
		/// </summary>
		private void ArrangeNodes(ILayoutNode<DrawingContainer> conn, IReadOnlyList<ILayoutNode<DrawingElement>> list)
		{
			double left = this.bounds.Left;
			double top = this.bounds.Top;
			// CreateFrame never sets the frame's padding, so its Spacing stays zero and the frame
			// lands at the bounds' top-left.
			conn.Element.Translate(conn.Padding.Left + left, conn.Padding.Top + top);
			double y = conn.Margin.Top;
			for (int i = 0; i < list.Count; i++)
			{
				var node = list[i];
				int x = node.Padding.Left + conn.Margin.Left;
				int f = node.Padding.Top;
				y = y + f;
				node.Element.Translate(x, y);
				y = y + node.Extent.Height;
				y = y + node.Padding.Bottom;
			}
		}

		/// <summary>
		/// Children are added in list order (caption, separator, items), which is also their
		/// drawing order inside the frame.
		/// </summary>
		private void AddChildren(ILayoutNode<DrawingContainer> chf, IReadOnlyList<ILayoutNode<DrawingElement>> list)
		{
			var container = chf.Element;
			for (int i = 0; i < list.Count; i++)
			{
				var node = list[i];
				container.Elements.Add(node.Element);
			}

			Content = container;
		}

		/// <summary>
		/// A class, not a struct. Callers read node.Padding or node.Margin into a local and set its
		/// sides, which only reaches the node because the local shares the same object.
		/// </summary>
		private class Spacing
		{
			private int left;
			private int top;
			private int right;
			private int bottom;
			public int Left
			{
				get
				{
					return this.left;
				}

				set
				{
					this.left = value;
				}
			}

			public int Top
			{
				get
				{
					return this.top;
				}

				set
				{
					this.top = value;
				}
			}

			public int Right
			{
				get
				{
					return this.right;
				}

				set
				{
					this.right = value;
				}
			}

			public int Bottom
			{
				get
				{
					return this.bottom;
				}

				set
				{
					this.bottom = value;
				}
			}
		}

		/// <summary>
		/// Covariant in TElement, so a node's element can be read as a less derived DrawingElement.
		/// </summary>
		private interface ILayoutNode<out TElement>
			where TElement : DrawingElement
		{
			DoubleSize Extent
			{
				get;
				set;
			}
			TElement Element
			{
				get;
			}
			Spacing Padding
			{
				get;
				set;
			}
			Spacing Margin
			{
				get;
				set;
			}
		}

		/// <summary>
		/// The constructor gives every node fresh zeroed Padding and Margin objects, so sides left
		/// unset count as 0 in the layout sums.
		/// </summary>
		private class LayoutNode<TElement> : ILayoutNode<TElement>
			where TElement : DrawingElement
		{
			private Spacing padding;
			private Spacing margin;
			private DoubleSize extent;
			private TElement element;
			public Spacing Padding
			{
				get
				{
					return this.padding;
				}

				set
				{
					this.padding = value;
				}
			}

			public Spacing Margin
			{
				get
				{
					return this.margin;
				}

				set
				{
					this.margin = value;
				}
			}

			public DoubleSize Extent
			{
				get
				{
					return this.extent;
				}

				set
				{
					this.extent = value;
				}
			}

			public TElement Element
			{
				get
				{
					return this.element;
				}

				set
				{
					this.element = value;
				}
			}

			public LayoutNode(TElement element)
			{
				Padding = new Spacing();
				Margin = new Spacing();
				Element = element;
			}
		}
	}

	/// <summary>
	/// Base for sparkline axes. Min and max come from the style through sentinel-guarded caches.
	/// Value lists, visible indexes, date range and marker are built on first read and cleared by
	/// Reset.
	/// </summary>
	internal abstract class SparklineAxisBase
	{
		/// <summary>
		/// double.MinValue and double.MaxValue, and the DateTime extremes below, mean "not yet
		/// resolved". A real value equal to a sentinel gets re-read on every call.
		/// </summary>
		private double dataMin = double.MinValue;
		private double dataMax = double.MaxValue;
		private SparklineStyle style;
		private List<double?> numericValues;
		private double highValue = double.MinValue;
		private double lowValue = double.MaxValue;
		private List<DateTime?> dateValues;
		private List<bool> dateValidity;
		private List<int> visibleIndexes;
		private DateTime latestDate = DateTime.MinValue;
		private DateTime earliestDate = DateTime.MaxValue;
		private BorderLine markerInfo;
		private double zoom = 1.0;
		public SparklineAxisBase(SparklineStyle iDataModel)
		{
			this.style = iDataModel;
			this.Reset();
		}

		public SparklineStyle Source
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

		public double DataMin
		{
			get
			{
				return this.dataMin;
			}
		}

		public double DataMax
		{
			get
			{
				return this.dataMax;
			}
		}

		public virtual int MaxPoints
		{
			get
			{
				return 100;
			}
		}

		public virtual double LeftMargin
		{
			get
			{
				return 3.0;
			}
		}

		public virtual double RightMargin
		{
			get
			{
				return 3.0;
			}
		}

		public virtual double TopMargin
		{
			get
			{
				return 3.0;
			}
		}

		public virtual double BottomMargin
		{
			get
			{
				return 3.0;
			}
		}

		/// <summary>
		/// Clamped to 0.1–4.0; for example, 5 is stored as 4 and 0.05 as 0.1.
		/// </summary>
		public double Zoom
		{
			get
			{
				return this.zoom;
			}

			set
			{
				if (value < 0.1)
				{
					value = 0.1;
				}
				else if (value > 4.0)
				{
					value = 4.0;
				}

				if (this.zoom != value)
				{
					this.zoom = value;
				}
			}
		}

		/// <summary>
		/// False when ShowAxis is off. If either bound is still a sentinel it returns true.
		/// Otherwise the range is valid when min equals max or their product is not positive: min
		/// -2 and max 5 give -10 (valid), while 1 and 5 give 5 (not valid).
		/// </summary>
		public virtual bool HasValidRange
		{
			get
			{
				if (this.style.ShowAxis)
				{
					double xp = this.ResolveMinimum();
					if (xp != double.MinValue)
					{
						double mx = ResolveMaximum();
						if (mx != double.MaxValue)
						{
							return xp == mx || !(xp * mx > 0.0);
						}
					}

					return true;
				}

				return false;
			}
		}

		public abstract ExcelColor? GetDefaultStyle();
		public abstract SparkType ChartType
		{
			get;
		}

		/// <summary>
		/// Clears every lazy cache and resets zoom to 1. lowValue, highValue and dateValidity are
		/// not touched here; dateValidity is rebuilt with DateValues.
		/// </summary>
		public void Reset()
		{
			this.dataMin = double.MinValue;
			this.dataMax = double.MaxValue;
			this.numericValues = null;
			this.dateValues = null;
			this.visibleIndexes = null;
			this.latestDate = DateTime.MinValue;
			this.earliestDate = DateTime.MaxValue;
			this.markerInfo = null;
			this.zoom = 1.0;
		}

		/// <summary>
		/// The scale is plot height divided by (minimum minus maximum). With min -2, max 8 and a
		/// 26-high size, the plot is 20 and the scale -2, so a value of 4 gives -8. When min equals
		/// max, the span becomes |min|, or the result is 0 if both are 0.
		/// </summary>
		public virtual double GetBarHeight(DoubleSize my, int i)
		{
			var plotArea = this.GetPlotArea(my);
			double xp = this.ResolveMinimum();
			double mx = ResolveMaximum();
			double num = xp - mx;
			if (xp == mx)
			{
				if (xp == 0.0)
				{
					return 0.0;
				}

				num = Math.Abs(xp);
			}

			double nullable = this.GetValue(i).GetValueOrDefault();
			double num2 = plotArea.Height / num;
			return nullable * num2;
		}

		/// <summary>
		/// When min and max differ and share a sign, a value is measured from max if it is
		/// non-negative and from min otherwise. Min 2, max 10 and plot 16 give a scale of -2, so a
		/// value of 6 yields (6 - 10) * -2 = 8.
		/// </summary>
		public virtual double GetBarOffset(DoubleSize my, int i)
		{
			var plotArea = this.GetPlotArea(my);
			double xp = this.ResolveMinimum();
			double mx = ResolveMaximum();
			double num = xp - mx;
			if (xp == mx)
			{
				if (xp == 0.0)
				{
					return 0.0;
				}

				num = xp;
			}

			double num2 = plotArea.Height / num;
			double nullable = this.GetValue(i).GetValueOrDefault();
			if (xp != mx && xp * mx > 0.0)
			{
				double num3 = 0.0;
				if (nullable >= 0.0)
				{
					num3 = (nullable - mx) * num2;
				}
				else
				{
					num3 = (nullable - xp) * num2;
				}

				return num3;
			}

			return nullable * num2;
		}

		/// <summary>
		/// Without RightToLeft, the usable width is split evenly: width 100 minus margins 3 and 3,
		/// over 4 visible points, gives 23.5. With no visible points, the double division yields
		/// infinity, or NaN if the usable width is also 0.
		/// </summary>
		public virtual double GetSlotWidth(DoubleSize size)
		{
			if (this.Source.RightToLeft)
			{
				return this.GetDateSlotWidth(size);
			}

			int count = this.VisibleIndexes.Count;
			return (size.Width - this.LeftMargin - this.RightMargin) / count;
		}

		/// <summary>
		/// In date mode, a point is placed by how far its date lies between earliestDate and
		/// latestDate. With a 10-day span, a point 5 days after the earliest, and an 84 usable
		/// width after removing the slot, the position is 3 + floor(0.5 * 84) = 45. A null date
		/// gives 0, and a single date centres the slot.
		/// </summary>
		public double GetCategoryPosition(DoubleSize size, int i)
		{
			if (this.Source.RightToLeft)
			{
				double content = this.GetSlotWidth(size);
				var minDate = this.GetMinDate();
				var maxDate = this.GetMaxDate();
				if (minDate == maxDate)
				{
					return this.LeftMargin + content / 2.0;
				}

				var nullable2 = this.DateValues[i];
				if (!nullable2.HasValue)
				{
					return 0.0;
				}

				double num = size.Width - this.LeftMargin - this.RightMargin;
				num -= content;
				double num2 = (minDate - maxDate).TotalDays;
				return this.LeftMargin + Math.Floor((nullable2.Value - maxDate).TotalDays / num2 * num);
			}

			// Position follows rank among visible indexes, so index 2 with a 23.5 slot lands at
			// floor(3 + 47) = 50. An index that is not visible gives IndexOf -1, which puts it
			// left of the margin.
			double content2 = this.GetSlotWidth(size);
			int index = this.VisibleIndexes.IndexOf(i);
			return Math.Floor(this.LeftMargin + content2 * (double)index);
		}

		/// <summary>
		/// With both bounds unresolved, or min equal to max equal to 0, this returns mid-height.
		/// Otherwise it is TopMargin + min * scale: min -2, max 8 and height 26 give 3 + (-2)(-2) =
		/// 7. For equal bounds the span is min itself, and a negative min is treated as 0.
		/// </summary>
		public virtual double GetBaseline(DoubleSize my)
		{
			var plotArea = this.GetPlotArea(my);
			double xp = this.ResolveMinimum();
			double mx = ResolveMaximum();
			if (xp == double.MinValue && mx == double.MaxValue)
			{
				return my.Height / 2.0;
			}

			double num = xp - mx;
			if (xp == mx)
			{
				if (xp == 0.0)
				{
					return my.Height / 2.0;
				}

				num = xp;
				if (xp < 0.0)
				{
					xp = 0.0;
				}
			}

			double num2 = plotArea.Height / num;
			return this.TopMargin + xp * num2;
		}

		/// <summary>
		/// Widens lowValue and highValue across all values, skipping NaN (error cells) and nulls. A
		/// blank already turned into 0 by GetValue does count.
		/// </summary>
		public void UpdateExtremes()
		{
			for (int i = 0; i < this.NumericValues.Count; i++)
			{
				var nullable = this.GetValue(i);
				if (!nullable.HasValue || !double.IsNaN(nullable.Value))
				{
					if (nullable.HasValue)
					{
						double? num = nullable;
						double num2 = this.lowValue;
						if (num.GetValueOrDefault() < num2 & num.HasValue)
						{
							this.lowValue = nullable.Value;
						}

						num = nullable;
						num2 = this.highValue;
						if (num.GetValueOrDefault() > num2 & num.HasValue)
						{
							this.highValue = nullable.Value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Blanks become 0 only under DisplayBlanksAs.Zero; for other settings they stay null.
		/// </summary>
		public virtual double? GetValue(int index)
		{
			var nullable = this.NumericValues[index];
			if (!nullable.HasValue && this.Source.DisplayBlanks == DisplayBlanksAs.Zero)
			{
				nullable = 0.0;
			}

			return nullable;
		}

		/// <summary>
		/// Built lazily from Style.Tags. A string counts as 0 and null stays null. A CalcError
		/// becomes NaN, so indexes here match the Tags positions.
		/// </summary>
		public List<double?> NumericValues
		{
			get
			{
				if (this.numericValues == null)
				{
					this.numericValues = new List<double?>();
					for (int i = 0; i < this.style.Tags.Count; i++)
					{
						object obj = this.style.Tags[i];
						if (obj != null)
						{
							if (obj is string)
							{
								this.numericValues.Add(0.0);
							}
							else if (!(obj is CalcError))
							{
								this.numericValues.Add(Convert.ToDouble(obj));
							}
							else
							{
								this.numericValues.Add(double.NaN);
							}
						}
						else
						{
							this.numericValues.Add(null);
						}
					}
				}

				return this.numericValues;
			}
		}

		/// <summary>
		/// Built from Annotations alongside DateValidity, one entry per annotation. NaN becomes
		/// DateTime.MinValue marked invalid, null stays null marked valid, and any other serial is
		/// converted with rounding.
		/// </summary>
		public List<DateTime?> DateValues
		{
			get
			{
				if (this.dateValues == null)
				{
					this.dateValidity = new List<bool>();
					this.dateValues = new List<DateTime?>();
					for (int i = 0, count = this.Source.Annotations.Count; i < count; i++)
					{
						object obj = this.Source.Annotations[i];
						if (obj != null)
						{
							// Non-null annotations must be boxed doubles: unboxing any other boxed
							// type throws InvalidCastException.
							if (double.IsNaN((double)obj))
							{
								this.dateValues.Add(DateTime.MinValue);
								this.dateValidity.Add(false);
							}
							else
							{
								this.dateValues.Add(DateSerial.SerialToDateTimeRounded((double)obj));
								this.dateValidity.Add(true);
							}
						}
						else
						{
							this.dateValues.Add(null);
							this.dateValidity.Add(true);
						}
					}
				}

				return this.dateValues;
			}
		}

		/// <summary>
		/// Stays null until DateValues has been read at least once.
		/// </summary>
		public List<bool> DateValidity
		{
			get
			{
				return this.dateValidity;
			}
		}

		/// <summary>
		/// Without RightToLeft, it lists every index whose value is not NaN, in original order. In
		/// date mode, it lists indexes in ascending date order, limited to the shorter of the two
		/// lists, and drops null dates, invalid dates and NaN values.
		/// </summary>
		public List<int> VisibleIndexes
		{
			get
			{
				if (this.visibleIndexes == null)
				{
					if (this.Source.RightToLeft)
					{
						int count = this.NumericValues.Count;
						int count2 = this.DateValues.Count;
						int num = Math.Min(count, count2);
						var list = this.DateValues.GetRange(0, num);
						list.Sort();
						this.visibleIndexes = new List<int>();
						for (int i = 0; i < list.Count; i++)
						{
							var nullable = list[i];
							if (nullable.HasValue)
							{
								// Duplicate dates map to distinct positions by searching past
								// indexes already taken. For dates [d2, d1, d2] with d1 < d2, the
								// sorted list gives 1, then 0, then IndexOf finds 0 taken and
								// searches on to 2.
								int num2 = this.DateValues.IndexOf(nullable);
								while (this.visibleIndexes.Contains(num2))
								{
									num2 = this.DateValues.IndexOf(nullable, num2 + 1);
								}

								if (this.dateValidity[num2])
								{
									double? num3 = this.NumericValues[num2];
									if (!num3.HasValue || !double.IsNaN(num3.Value))
									{
										this.visibleIndexes.Add(num2);
									}
								}
							}
						}
					}
					else
					{
						this.visibleIndexes = new List<int>();
						for (int j = 0; j < this.NumericValues.Count; j++)
						{
							double? num4 = this.NumericValues[j];
							if (!num4.HasValue || !double.IsNaN(num4.Value))
							{
								this.visibleIndexes.Add(j);
							}
						}
					}
				}

				return this.visibleIndexes;
			}
		}

		/// <summary>
		/// Reads the style bound once and caches it; Reset puts the sentinel back so the next call
		/// re-reads it.
		/// </summary>
		public double ResolveMinimum()
		{
			if (this.dataMin == double.MinValue)
			{
				this.dataMin = this.style.MinValue;
			}

			return this.dataMin;
		}

		public double ResolveMaximum()
		{
			if (this.dataMax == double.MaxValue)
			{
				this.dataMax = this.style.MaxValue;
			}

			return this.dataMax;
		}

		/// <summary>
		/// Slot width is clamped at 0, floored and bumped to even (23.5 becomes 23, then 24). When
		/// both bounds are negative, the top is at least TopMargin. Otherwise a non-negative height
		/// lifts the top above the baseline. Height is |GetBarOffset|.
		/// </summary>
		public virtual DoubleRect GetBarBounds(int i, DoubleSize size)
		{
			double content = this.GetSlotWidth(size);
			double num4 = this.GetCategoryPosition(size, i);
			if (content < 0.0)
			{
				content = 0.0;
			}

			content = Math.Floor(content);
			if (content % 2.0 == 1.0)
			{
				content += 1.0;
			}

			double num = this.GetBarHeight(size, i);
			double num2 = this.GetBaseline(size);
			double xp = this.ResolveMinimum();
			double mx = ResolveMaximum();
			double num3 = 0.0;
			if (xp < 0.0 && mx < 0.0)
			{
				num3 = Math.Max(this.TopMargin, num2);
			}
			else
			{
				num3 = num2;
				if (num >= 0.0)
				{
					num3 = num2 - num;
				}
			}

			double num5 = this.GetBarOffset(size, i);
			var result = new DoubleRect(num4, num3, content, Math.Abs(num5));
			// Non-zero bars get a one-unit nudge. A bar lying wholly above the top margin is grown
			// to floor(height + 1), and one sitting on the bottom margin line is moved up one unit
			// and made one unit taller.
			if (num != 0.0)
			{
				if (result.Y < this.TopMargin && result.Bottom < this.TopMargin + 1.0)
				{
					result.Height = Math.Floor(result.Height + 1.0);
				}
				else
				{
					double h = size.Height - this.BottomMargin;
					if (result.Bottom > h && (double)result.Y > h - 1.0)
					{
						result.Y--;
						result.Height++;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Margins are removed from each side and each dimension is clamped at 0, so tiny cells
		/// give an empty plot instead of negative sizes.
		/// </summary>
		public DoubleSize GetPlotArea(DoubleSize my)
		{
			double width = Math.Max(my.Width - this.LeftMargin - this.RightMargin, 0.0);
			double num = my.Height - this.TopMargin - this.BottomMargin;
			num = Math.Max(num, 0.0);
			return new DoubleSize(width, num);
		}

		/// <summary>
		/// Null values get null. Otherwise the checks run in a fixed order: equal to lowValue,
		/// equal to highValue, first visible point, last point, then below zero, each gated by its
		/// own Source flag. The first match wins, and GetDefaultStyle covers the rest.
		/// </summary>
		public ExcelColor? GetPointFormat(int i)
		{
			var nullable = default(ExcelColor?);
			var nullable2 = this.GetValue(i);
			if (nullable2.HasValue)
			{
				// Extremes are filled on first use while either still holds its sentinel.
				if (this.lowValue == double.MaxValue || this.highValue == double.MinValue)
				{
					this.UpdateExtremes();
				}

				double? num = nullable2;
				double num2 = this.lowValue;
				if (num.GetValueOrDefault() == num2 & num.HasValue && this.Source.ShowHigh)
				{
					nullable = this.style.MarkersColor;
				}

				if (!nullable.HasValue)
				{
					num = nullable2;
					num2 = this.highValue;
					if (num.GetValueOrDefault() == num2 & num.HasValue && this.Source.ShowLast)
					{
						nullable = this.style.NegativeColor;
					}
				}

				if (!nullable.HasValue)
				{
					if (this.Source.RightToLeft)
					{
						if (this.VisibleIndexes.IndexOf(i) == 0 && this.Source.ShowLow)
						{
							nullable = this.style.FirstColor;
						}
					}
					else if (i == 0 && this.Source.ShowLow)
					{
						// In index mode, first and last mean raw positions 0 and
						// NumericValues.Count - 1, even if those points are hidden.
						nullable = this.style.FirstColor;
					}
				}

				if (!nullable.HasValue)
				{
					if (this.Source.RightToLeft)
					{
						if (this.VisibleIndexes.IndexOf(i) == this.VisibleIndexes.Count - 1 && this.Source.ShowNegative)
						{
							nullable = this.style.LastColor;
						}
					}
					else if (i == this.NumericValues.Count - 1 && this.Source.ShowNegative)
					{
						nullable = this.style.LastColor;
					}
				}

				if (!nullable.HasValue)
				{
					num = nullable2;
					num2 = 0.0;
					if (num.GetValueOrDefault() < num2 & num.HasValue && this.Source.ShowMarkers)
					{
						nullable = this.style.MarkerColor;
					}
				}

				if (!nullable.HasValue)
				{
					nullable = this.GetDefaultStyle();
				}
			}

			if (!nullable.HasValue)
			{
				return null;
			}

			return new ExcelColor?(nullable.Value);
		}

		/// <summary>
		/// Both getters run ComputeDateRange while their field holds its sentinel. With no usable
		/// dates, the sentinel is returned and the scan repeats on every call.
		/// </summary>
		public DateTime GetMinDate()
		{
			if (this.latestDate == DateTime.MinValue)
			{
				this.ComputeDateRange();
			}

			return this.latestDate;
		}

		public DateTime GetMaxDate()
		{
			if (this.earliestDate == DateTime.MaxValue)
			{
				this.ComputeDateRange();
			}

			return this.earliestDate;
		}

		/// <summary>
		/// A 100x20 rect at (10, 5) becomes (13, 8, 94, 14). It returns null when margins exceed
		/// either dimension.
		/// </summary>
		public virtual DoubleRect? InsetBounds(DoubleRect size)
		{
			double width = size.Width - this.LeftMargin - this.RightMargin;
			double height = size.Height - this.TopMargin - this.BottomMargin;
			if (width >= 0.0 && height >= 0.0)
			{
				return new DoubleRect(this.LeftMargin + size.X, this.TopMargin + size.Y, width, height);
			}

			return null;
		}

		public BorderLine MarkerInfo
		{
			get
			{
				return this.markerInfo;
			}
		}

		/// <summary>
		/// Infinite sizes are ignored. The marker is created once, then repositioned on each call
		/// from the current baseline, so resizes move it.
		/// </summary>
		public void UpdateMarker(DoubleSize size)
		{
			if (!double.IsInfinity(size.Width) && !double.IsInfinity(size.Height))
			{
				if (this.markerInfo == null)
				{
					this.markerInfo = this.CreateMarker(size);
				}

				if (this.markerInfo != null)
				{
					this.markerInfo.StartX = this.LeftMargin;
					this.markerInfo.EndX = size.Width - this.RightMargin;
					double num = this.GetBaseline(size);
					// Adding 0.5 to a floored baseline centres a one-unit line on a pixel row.
					// When min equals max and is non-negative, the line goes half a unit above
					// instead.
					this.markerInfo.StartY = Math.Floor(num) + 0.5;
					double mx = ResolveMaximum();
					double xp = this.ResolveMinimum();
					if (xp == mx && xp >= 0.0)
					{
						this.markerInfo.StartY = Math.Floor(num) - 0.5;
					}

					this.markerInfo.EndY = this.markerInfo.StartY;
					double xp2 = this.Zoom;
					if (xp2 < 1.0)
					{
						xp2 = 1.0;
					}

					// Zoom is truncated to an integer thickness of at least 1; a zoom of 2.7 gives
					// 2.
					this.markerInfo.Thickness = (int)xp2;
				}
			}
		}

		/// <summary>
		/// Returns null unless ShowAxis is set and HasValidRange holds. In that case markerInfo
		/// stays null and UpdateMarker retries on its next call.
		/// </summary>
		public BorderLine CreateMarker(DoubleSize size)
		{
			if (!this.Source.ShowAxis)
			{
				return null;
			}

			if (this.HasValidRange)
			{
				var line = new BorderLine();
				line.StartX = this.LeftMargin;
				line.EndX = size.Width - this.RightMargin;
				line.StartY = this.GetBaseline(size);
				line.EndY = line.StartY;
				line.Thickness = 1.0;
				return line;
			}

			return null;
		}

		/// <summary>
		/// Only visible indexes with a valid non-null date and a non-NaN value extend latestDate
		/// upward and earliestDate downward.
		/// </summary>
		private void ComputeDateRange()
		{
			for (int i = 0; i < this.VisibleIndexes.Count; i++)
			{
				int num = this.VisibleIndexes[i];
				var nullable = this.DateValues[num];
				if (this.dateValidity[num])
				{
					var nullable2 = this.GetValue(num);
					if (!nullable2.HasValue || !double.IsNaN(nullable2.Value))
					{
						var nullable3 = nullable;
						var dateTime = this.latestDate;
						if (nullable3.HasValue ? nullable3.GetValueOrDefault() > dateTime : false)
						{
							this.latestDate = nullable.Value;
						}

						nullable3 = nullable;
						dateTime = this.earliestDate;
						if (nullable3.HasValue ? nullable3.GetValueOrDefault() < dateTime : false)
						{
							this.earliestDate = nullable.Value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Half the usable width scaled by the smallest positive gap over the total span of sorted
		/// date serials. Serials 10, 12, 13, 20 give gaps 2, 1, 7; with width 100 that is 94 * 1 /
		/// 10 / 2 = 4.7, raised to 2 if smaller. One date, or equal bounds, gives 47.
		/// </summary>
		private double GetDateSlotWidth(DoubleSize size)
		{
			double num = DateSerial.DateTimeToSerialRounded(this.GetMaxDate());
			double num2 = DateSerial.DateTimeToSerialRounded(this.GetMinDate());
			var list = new List<double>();
			for (int i = 0; i < this.VisibleIndexes.Count; i++)
			{
				int num3 = this.VisibleIndexes[i];
				var nullable = this.DateValues[num3];
				if (nullable.HasValue && this.DateValidity[num3] && !(nullable.Value == DateTime.MinValue))
				{
					double num4 = DateSerial.DateTimeToSerialRounded(nullable.Value);
					list.Add(num4);
				}
			}

			list.Sort();
			if (list.Count > 1 && num != num2)
			{
				double num5 = double.MaxValue;
				double num6 = 0.0;
				for (int j = 1; j < list.Count; j++)
				{
					double num7 = list[j] - list[j - 1];
					if (num7 < num5 && num7 > 0.0)
					{
						num5 = num7;
					}

					num6 += num7;
				}

				double num8 = (size.Width - this.LeftMargin - this.RightMargin) * num5 / num6 / 2.0;
				if (num8 < 2.0)
				{
					num8 = 2.0;
				}

				return num8;
			}

			return (size.Width - this.LeftMargin - this.RightMargin) / 2.0;
		}
	}

	/// <summary>
	/// Column axis: blanks shown as zero get no height, near-zero bars get a minimum sliver, and
	/// default colour comes from LineColor.
	/// </summary>
	internal class ColumnSparklineAxis : SparklineAxisBase
	{
		internal const double BarThreshold = 0.2;
		public ColumnSparklineAxis(SparklineStyle iDataModel)
			: base(iDataModel)
		{
		}

		public override double GetBarHeight(DoubleSize my, int i)
		{
			if (!this.NumericValues[i].HasValue && this.Source.DisplayBlanks == DisplayBlanksAs.Zero)
			{
				return 0.0;
			}

			return base.GetBarHeight(my, i);
		}

		/// <summary>
		/// A non-zero value whose offset falls inside (-0.2, 0.2) is forced to ±0.2, so tiny values
		/// still draw. A value of exactly 0 keeps its computed offset.
		/// </summary>
		public override double GetBarOffset(DoubleSize my, int i)
		{
			double num = base.GetBarOffset(my, i);
			if (num > -0.2 && num < 0.2)
			{
				double nullable = this.GetValue(i).GetValueOrDefault();
				if (nullable != 0.0)
				{
					if (nullable > 0.0)
					{
						return 0.2;
					}

					return -0.2;
				}
			}

			return num;
		}

		public override ExcelColor? GetDefaultStyle()
		{
			return this.Source.LineColor;
		}

		public override SparkType ChartType
		{
			get
			{
				return SparkType.Column;
			}
		}

		/// <summary>
		/// Unlike the base version, this skips GetBarHeight and the one-unit edge nudges, and
		/// positions the bar from baseline and offset alone.
		/// </summary>
		public override DoubleRect GetBarBounds(int index, DoubleSize size)
		{
			double content = this.GetSlotWidth(size);
			double num4 = this.GetCategoryPosition(size, index);
			if (content < 0.0)
			{
				content = 0.0;
			}

			content = Math.Floor(content);
			// Rounds an odd floored width up by one (23 to 24) and leaves even widths alone.
			content += content % 2.0;
			double num = this.GetBaseline(size);
			double xp = this.ResolveMinimum();
			double mx = ResolveMaximum();
			double num2 = this.GetBarOffset(size, index);
			double num3 = num;
			// With both bounds negative, bars hang from max(0, baseline) + TopMargin. With both
			// positive, the top first drops by BottomMargin plus any overshoot of the baseline
			// below the size. A non-negative offset then lifts the top by that amount.
			if (xp < 0.0 && mx < 0.0)
			{
				num3 = Math.Max(0.0, num) + this.TopMargin;
			}
			else
			{
				if (mx > 0.0 && xp > 0.0)
				{
					num3 -= Math.Max(0.0, num - size.Height) + this.BottomMargin;
				}

				if (num2 >= 0.0)
				{
					num3 -= num2;
				}
			}

			return new DoubleRect(num4, num3, content, Math.Abs(num2));
		}
	}

	/// <summary>
	/// Line axis: each point becomes a small square marker centred in its slot, and Segments joins
	/// the centres of consecutive plotted points.
	/// </summary>
	internal class LineSparklineAxis : SparklineAxisBase
	{
		private List<Tuple<DoublePoint, DoublePoint>> segments = new List<Tuple<DoublePoint, DoublePoint>>();
		public LineSparklineAxis(SparklineStyle iDataModel)
			: base(iDataModel)
		{
		}

		/// <summary>
		/// Width w is LineWeight * Zoom. The square is centred horizontally, raised by w/2 for
		/// non-negative values or placed at bottom - w/2 for negative ones, and sized max(2w, 2).
		/// Weight 1.5 in a 24 slot moves x by 11.25 and gives a 3x3 square. Blanks get zero size.
		/// </summary>
		public override DoubleRect GetBarBounds(int i, DoubleSize my)
		{
			double num = this.Reset();
			var result = base.GetBarBounds(i, my);
			result.X = result.X + (result.Width - num) / 2.0;
			double? nullable = this.GetValue(i);
			if (nullable.HasValue)
			{
				if (nullable.Value >= 0.0)
				{
					result.Y -= num / 2.0;
				}
				else
				{
					result.Y = result.Bottom - num / 2.0;
				}

				result.Width = Math.Max(num * 2.0, 2.0);
				result.Height = result.Width;
			}
			else
			{
				result.Width = 0.0;
				result.Height = 0.0;
			}

			return result;
		}

		public List<Tuple<DoublePoint, DoublePoint>> Segments
		{
			get
			{
				return this.segments;
			}

			set
			{
				this.segments = value;
			}
		}

		/// <summary>
		/// Top margin 2 and bottom 4.5, which shift the plot area for line charts.
		/// </summary>
		public override double TopMargin
		{
			get
			{
				return base.TopMargin - 1.0;
			}
		}

		public override double BottomMargin
		{
			get
			{
				return base.BottomMargin + 1.5;
			}
		}

		/// <summary>
		/// Grows the base inset by line width + 1 on each side. Weight 1 at zoom 1 turns 100x20 at
		/// (0, 0) into 98x17.5 at (1, 0).
		/// </summary>
		public override DoubleRect? InsetBounds(DoubleRect my)
		{
			double num = this.Reset() + 1.0;
			double width = my.Width - this.LeftMargin - this.RightMargin + num * 2.0;
			double height = my.Height - this.TopMargin - this.BottomMargin + num * 2.0;
			if (width >= 0.0 && height >= 0.0)
			{
				return new DoubleRect(my.X + this.LeftMargin - num, my.Y + this.TopMargin - num, width, height);
			}

			return null;
		}

		/// <summary>
		/// When ShowFirst is off, points matching no earlier rule in GetPointFormat get no colour.
		/// </summary>
		public override ExcelColor? GetDefaultStyle()
		{
			if (this.Source.ShowFirst)
			{
				return this.Source.LowColor;
			}

			return null;
		}

		public override SparkType ChartType
		{
			get
			{
				return SparkType.Line;
			}
		}

		/// <summary>
		/// Returns the drawn line width and performs no cache clearing. A call through a
		/// LineSparklineAxis reference binds here, not to the base Reset; the base constructor's
		/// call binds to the base version.
		/// </summary>
		public double Reset()
		{
			return this.Source.LineWeight * this.Zoom;
		}

		/// <summary>
		/// Slot i holds the segment from visible point i to the next plotted point. A blank start
		/// is kept only under Zero. A blank end becomes 0 under Zero, or jumps ahead under
		/// Interpolated.
		/// </summary>
		public void BuildSegments(DoubleSize my)
		{
			int num = this.VisibleIndexes.Count - 1;
			if (num < 0)
			{
				num = 0;
			}

			// The list is pre-sized with null tuples, one per gap, so unplotted gaps stay null
			// rather than shrinking the list.
			this.segments = new List<Tuple<DoublePoint, DoublePoint>>(new Tuple<DoublePoint, DoublePoint>[num]);
			for (int i = 0; i < num; i++)
			{
				double? num2 = this.NumericValues[this.VisibleIndexes[i]];
				if (!num2.HasValue)
				{
					switch (this.Source.DisplayBlanks)
					{
						case DisplayBlanksAs.NotPlotted:
						{
							break;
						}

						case DisplayBlanksAs.Zero:
						{
							num2 = 0.0;
							break;
						}

						case DisplayBlanksAs.Interpolated:
						{
							break;
						}
					}
				}

				if (num2.HasValue)
				{
					int num3 = i + 1;
					double? num4 = this.NumericValues[this.VisibleIndexes[num3]];
					if (!num4.HasValue)
					{
						switch (this.Source.DisplayBlanks)
						{
							case DisplayBlanksAs.NotPlotted:
							{
								break;
							}

							case DisplayBlanksAs.Zero:
							{
								num4 = 0.0;
								break;
							}

							// Scans forward for the next non-null value up to the last visible
							// position. Values [1, null, 3] give segment 0 running to point 2,
							// while slot 1 stays null.
							case DisplayBlanksAs.Interpolated:
							{
								num3 = i + 2;
								while (num3 <= num)
								{
									double? num5 = this.NumericValues[this.VisibleIndexes[num3]];
									if (num5.HasValue)
									{
										num4 = num5;
										break;
									}

									num3++;
								}

								break;
							}
						}
					}

					if (num4.HasValue)
					{
						DoubleRect size = this.GetBarBounds(this.VisibleIndexes[i], my);
						DoubleRect size2 = this.GetBarBounds(this.VisibleIndexes[num3], my);
						// Both ends are offset by half the first square's width, which equals the
						// second's since all squares share the same size.
						double num6 = size.Width / 2.0;
						DoublePoint value = new DoublePoint(size.X + num6, size.Y + num6);
						DoublePoint value2 = new DoublePoint(size2.X + num6, size2.Y + num6);
						this.segments[i] = new Tuple<DoublePoint, DoublePoint>(value, value2);
					}
					else
					{
						i++;
					}
				}
			}
		}
	}

	/// <summary>
	/// 100%-stacked column axis: each non-zero point fills half the plot above or below a fixed
	/// mid-height baseline, regardless of magnitude.
	/// </summary>
	internal class Stacked100ColumnSparklineAxis : SparklineAxisBase
	{
		public Stacked100ColumnSparklineAxis(SparklineStyle iDataModel)
			: base(iDataModel)
		{
		}

		public override double GetBaseline(DoubleSize my)
		{
			return my.Height / 2.0;
		}

		/// <summary>
		/// Values are read raw, so blanks give 0 height regardless of DisplayBlanks. A 26-high size
		/// gives ±10 with the base margins.
		/// </summary>
		public override double GetBarHeight(DoubleSize my, int i)
		{
			double num = this.NumericValues[i].GetValueOrDefault();
			if (num == 0.0)
			{
				return 0.0;
			}

			DoubleSize plotArea = this.GetPlotArea(my);
			if (num >= 0.0)
			{
				return plotArea.Height / 2.0;
			}

			return (0.0 - plotArea.Height) / 2.0;
		}

		public override double GetBarOffset(DoubleSize my, int i)
		{
			return this.GetBarHeight(my, i);
		}

		/// <summary>
		/// When the base check fails (including ShowAxis off), this still reports a valid range if
		/// any visible point has a non-null value.
		/// </summary>
		public override bool HasValidRange
		{
			get
			{
				bool result = base.HasValidRange;
				if (!result && this.VisibleIndexes.Count > 0)
				{
					List<int>.Enumerator enumerator = this.VisibleIndexes.GetEnumerator();
					while (enumerator.MoveNext())
					{
						int current = enumerator.Current;
						if (this.NumericValues[current].HasValue)
						{
							return true;
						}
					}
				}

				return result;
			}
		}

		public override ExcelColor? GetDefaultStyle()
		{
			return this.Source.LineColor;
		}

		public override SparkType ChartType
		{
			get
			{
				return SparkType.ColumnStacked100;
			}
		}
	}
}
