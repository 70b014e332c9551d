/*
 * Lays out a virtualized, zoomable list of C1ListViewerItem containers along one axis, sizing and
 * positioning them from a table of cumulative item lengths. MeasureOverride drives the work: it
 * recomputes the zoom, maps the scroll viewer's viewport into unscaled coordinates, finds which
 * item indices fall in a visible band and a wider preview band, recycles containers outside the
 * preview band, then generates and measures the rest. Each measured size is fed back into the
 * table and into the cross-axis length. ArrangeOverride then places each child at its table
 * offset, centred across the axis, while Refresh drops every cache and container.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Represents a container which contains all visible C1ListViewValueItem.
	/// </summary>
	/// <remarks>
	/// This class derived from WPF VirtualizingPanel. we overriden some important functions so that
	/// we can customize it work as we expected.
	/// </remarks>
	public class C1ListViewerPanel : VirtualizingPanel, INotifyPropertyChanged
	{
		#region Constructor

		/// <summary>
		/// Creates a new instance of <see cref="C1ListViewerPanel"/>.
		/// </summary>
		public C1ListViewerPanel()
		{
			// The viewport record is created once and lives as long as the panel; MeasureOverride
			// and Refresh only rewrite its values.
			_viewport = new C1ListViewerViewport(this);
		}

		#endregion

		#region Fileds and Dependency Properties

		ItemContainerGenerator _generator;
		C1ListViewerViewport _viewport;
		/// <summary>
		/// Desired size of item 0 measured without limits, used as the starting length of every row
		/// until items are measured; Refresh clears it.
		/// </summary>
		Size? _firstItemDesiredSize = null;
		/// <summary>
		/// One transform instance is shared by every prepared item, so changing its scale in
		/// UpdateZoom rescales all of them at once.
		/// </summary>
		ScaleTransform _transform = new ScaleTransform();
		C1ListViewer _control;
		/// <summary>
		/// Per-item lengths along the scrolling axis, summed so offsets can be looked up by index
		/// or by length; setting it to null makes ScrollingTable rebuild it on next access.
		/// </summary>
		AggregatingTable<double, DoubleSumAggregator> _table;
		/// <summary>
		/// Current scale factor: ConvertToRenderCoordinates multiplies by it and
		/// ConvertToAbsoluteCoordinates divides by it.
		/// </summary>
		double _actualZoom = 1;
		/// <summary>
		/// Cached fit ratios; null means not yet computed or invalidated.
		/// </summary>
		double? _fillZoom = null;
		double? _oneItemZoom = null;

		/// <summary>
		/// Identifies the Zoom dependency property.
		/// </summary>
		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.Register("Zoom",
			typeof(C1ZoomUnit), typeof(C1ListViewerPanel),
			new PropertyMetadata(C1ZoomUnit.Fill,
				(d, e) =>
				{
					// Any zoom mode change clears both cached fit ratios before recomputing, so
					// they are recalculated against current sizes.
					var panel = d as C1ListViewerPanel;
					panel.InvalidateOneItemZoom();
					panel.InvalidateFillZoom();
					panel.UpdateZoom();
				}));

		#endregion

		#region Properties
		/// <summary>
		/// Gets the <see cref="C1ListViewer"/> owner.
		/// </summary>
		public C1ListViewer Owner
		{
			get
			{
				if (_control == null)
				{
					// The owner lookup result is cached; if it yields null, the next access looks
					// it up again.
					_control = ItemsControl.GetItemsOwner(this) as C1ListViewer;
				}
				return _control;
			}
		}

		/// <summary>
		/// Gets the <see cref="ItemContainerGenerator"/> of the owner.
		/// </summary>
		protected ItemContainerGenerator GeneratorForPanel
		{
			get
			{
				if (_generator == null)
				{
					var c = Children; // Make sure to request a generator
					_generator = ItemContainerGenerator.GetItemContainerGeneratorForPanel(this);
				}
				return _generator;
			}
		}

		/// <summary>
		/// Gets or sets how to zoom the controls. 
		/// </summary>
		public C1ZoomUnit Zoom
		{
			get { return (C1ZoomUnit)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}
		#endregion

		#region Property Wrappers

		/// <summary>
		/// Gets the width of item.
		/// </summary>
		public double ItemWidth
		{
			get
			{
				return Owner.ItemWidth;
			}
		}

		/// <summary>
		/// Gets the height of item.
		/// </summary>
		public double ItemHeight
		{
			get
			{
				return Owner.ItemHeight;
			}
		}

		/// <summary>
		/// Gets the padding of left side, right side, top side, bottom side.
		/// </summary>
		public Thickness Padding
		{
			get
			{
				return Owner.Padding;
			}
		}

		/// <summary>
		/// Gets the orientation of the ListViewer.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return Owner.Orientation;
			}
		}

		/// <summary>
		/// Gets the gap between viewport and the actual viewport.
		/// </summary>
		public double ViewportGap
		{
			get
			{
				return Owner.ViewportGap;
			}
		}

		/// <summary>
		/// Gets the gap between preview and the actual viewport.
		/// </summary>
		public double ViewportPreviewGap
		{
			get
			{
				return Owner.ViewportPreviewGap;
			}
		}

		/// <summary>
		/// Gets the <see cref="ScrollViewer"/> of the items.
		/// </summary>
		protected ScrollViewer ScrollViewer
		{
			get
			{
				return Owner == null ? null : Owner.ScrollViewer;
			}
		}

		internal C1ListViewerViewport Viewport
		{
			get { return _viewport; }
		}

		/// <summary>
		/// Gets the size used to measure an item; an unset item width or height is measured without limit.
		/// </summary>
		protected virtual Size MeasureSize
		{
			get
			{
				return new Size(
					double.IsNaN(ItemWidth) ? double.PositiveInfinity : ItemWidth,
					double.IsNaN(ItemHeight) ? double.PositiveInfinity : ItemHeight);
			}
		}

		internal Size EstimatedItemSize
		{
			get
			{
				// Once item 0 has been measured its size is reused; with no items the result is 0
				// x 0 and nothing is cached, so a later call tries again.
				if (_firstItemDesiredSize != null) return _firstItemDesiredSize.Value;
				else
				{
					bool newlyCreated;
					if (Owner.Items.Count > 0)
					{
						var children = Children;
						var generator = ItemContainerGenerator;
						var generatorPosition = generator.GeneratorPositionFromIndex(0);
						// Generating item 0 realizes its container and keeps it as a prepared
						// child carrying the zoom transform, so it can be measured with infinite
						// constraints.
						using (generator.StartAt(generatorPosition, GeneratorDirection.Forward, true))
						{
							var item = generator.GenerateNext(out newlyCreated) as C1ListViewerItem;
							if (item != null)
							{
								item.State = C1ListBoxItemState.Full;
								if (!Children.Contains(item)) AddInternalChild(item);
								generator.PrepareItemContainer(item);
								AfterItemPrepared(item);
								// calculate size of first item;
								item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
								_firstItemDesiredSize = item.DesiredSize;
								return _firstItemDesiredSize.Value;
							}
						}
					}
					return new Size(0, 0);
				}
			}
		}

		internal AggregatingTable<double, DoubleSumAggregator> ScrollingTable
		{
			get
			{
				if (_table == null)
				{
					// Each row starts with the fixed item length along the scrolling axis, or the
					// estimated first-item size when that length is unset. Example: vertical,
					// ItemHeight NaN, item 0 measuring 120 high gives 120 for every row until
					// AfterItemMeasure replaces measured rows.
					var length = Orientation == Orientation.Vertical ? (double.IsInfinity(MeasureSize.Height) ? EstimatedItemSize.Height : MeasureSize.Height) :  // height is dynamic
						(double.IsInfinity(MeasureSize.Width) ? EstimatedItemSize.Width : MeasureSize.Width);
					var rows = new double[Owner.Items.Count];
					for (int i = 0; i < rows.Length; i++)
					{
						rows[i] = length;
					}
					_table = new AggregatingTable<double, DoubleSumAggregator>(rows);
				}
				return _table;
			}
		}

		/// <summary>
		/// Largest measured item extent across the scrolling axis (width when vertical, height when
		/// horizontal) in unscaled units; AfterItemMeasure only raises it and Refresh resets it to
		/// 0.
		/// </summary>
		double _nonScrollingLength = 0;
		internal double NonScrollingLength
		{
			get { return _nonScrollingLength; }
			set { _nonScrollingLength = value; }
		}

		#endregion

		#region ActualZoom

		internal double FillZoom
		{
			get
			{
				if (!_fillZoom.HasValue)
				{
					_fillZoom = GetFillZoom();
				}
				// The cached ratio is clamped into the owner's min/max zoom range; when no ratio
				// could be computed, 1 is clamped instead.
				return Math.Max(ActualMinZoom, Math.Min(ActualMaxZoom, _fillZoom ?? 1));
			}
		}

		internal double OneItemZoom
		{
			get
			{
				if (!_oneItemZoom.HasValue)
				{
					_oneItemZoom = GetOneItemZoom();
				}
				return Math.Max(ActualMinZoom, Math.Min(ActualMaxZoom, _oneItemZoom ?? 1));
			}
		}

		internal void InvalidateFillZoom()
		{
			_fillZoom = null;
		}

		internal void InvalidateOneItemZoom()
		{
			_oneItemZoom = null;
		}

		/// <summary>
		/// Returns the scale at which the widest item fills the viewport across the scrolling axis.
		/// Example: vertical, viewer width 820, left and right padding 10 each, extent 400 gives
		/// 800 / 400 = 2.0. Returns null when the extent or the available space is not positive, or
		/// there is no scroll viewer.
		/// </summary>
		double? GetFillZoom()
		{
			var extent = 0d;
			// A measured cross-axis length takes precedence; before any measurement the fixed item
			// size, or else the estimated first-item size, is used.
			if (NonScrollingLength > 0)
			{
				extent = NonScrollingLength;
			}
			else
			{
				if (Orientation == Orientation.Vertical)
				{
					if (double.IsNaN(ItemWidth) || double.IsInfinity(ItemWidth))
					{
						extent = EstimatedItemSize.Width;
					}
					else
					{
						extent = ItemWidth;
					}
				}
				else
				{
					if (double.IsNaN(ItemHeight) || double.IsInfinity(ItemHeight))
					{
						extent = EstimatedItemSize.Height;
					}
					else
					{
						extent = ItemHeight;
					}
				}
			}

			if (extent > 0)
			{
				if (ScrollViewer != null)
				{
					if (Orientation == Orientation.Vertical)
					{
						var viewport = ScrollViewer.ActualWidth - Padding.Left - Padding.Right;
						if (viewport > 0) return viewport / extent;
					}
					else
					{
						var viewport = ScrollViewer.ActualHeight - Padding.Top - Padding.Bottom;
						if (viewport > 0) return viewport / extent;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the scale at which one item fills the viewport along the scrolling axis, without
		/// subtracting padding. Example: vertical, viewer height 600, item height 300 gives 2.0.
		/// Returns null under the same conditions as GetFillZoom.
		/// </summary>
		double? GetOneItemZoom()
		{
			var extent = 0d;
			if (Orientation == Orientation.Vertical)
			{
				if (double.IsNaN(ItemHeight) || double.IsInfinity(ItemHeight))
				{
					extent = EstimatedItemSize.Height;
				}
				else
				{
					extent = ItemHeight;
				}
			}
			else
			{
				if (double.IsNaN(ItemWidth) || double.IsInfinity(ItemWidth))
				{
					extent = EstimatedItemSize.Width;
				}
				else
				{
					extent = ItemWidth;
				}
			}

			if (extent > 0)
			{
				if (ScrollViewer != null)
				{
					if (Orientation == Orientation.Vertical)
					{
						var viewport = ScrollViewer.ActualHeight;
						if (viewport > 0) return viewport / extent;
					}
					else
					{
						var viewport = ScrollViewer.ActualWidth;
						if (viewport > 0) return viewport / extent;
					}
				}
			}
			return null;
		}

		double ActualMinZoom
		{
			get
			{
				return Owner.ActualMinZoom;
			}
		}

		double ActualMaxZoom
		{
			get
			{
				return Owner.ActualMaxZoom;
			}
		}
		/// <summary>
		/// Gets the current scaling percentage indicating actual scaling of the viewer.
		/// </summary>
		public double ActualZoom
		{
			get
			{
				return _actualZoom;
			}
		}

		/// <summary>
		/// Picks the scale from the zoom mode: fixed value, one-item fit, or fill fit. Only an
		/// actual change touches the shared transform, schedules a new measure and raises
		/// ActualZoom, so the call from every MeasureOverride does no further work when the zoom is
		/// stable.
		/// </summary>
		void UpdateZoom()
		{
			var newValue = 1.0d;
			if (Zoom.IsFixed)
			{
				newValue = Zoom.Value;
			}
			else if (Zoom.IsOneItem)
			{
				newValue = OneItemZoom;
			}
			else
			{
				newValue = FillZoom;
			}

			if (_actualZoom != newValue)
			{
				_actualZoom = newValue;

				// update transform
				_transform.ScaleX = _actualZoom;
				_transform.ScaleY = _actualZoom;
				// Scaling about the origin keeps each item's top-left corner where ArrangeOverride
				// placed it.
				_transform.CenterX = 0;
				_transform.CenterY = 0;

				InvalidateMeasure();

				RaisePropertyChanged("ActualZoom");
			}
		}


		#endregion

		#region Public

		/// <summary>
		/// Refreshes the viewer.
		/// </summary>
		public void Refresh()
		{
			// Clears every cache so the next measure rebuilds the table, estimated size,
			// cross-axis length and both fit ratios; -1 marks the index ranges as unknown.
			_table = null;

			_viewport.FirstVisibleItem = -1;
			_viewport.LastVisibleItem = -1;
			_viewport.StartPosition = -1;
			_viewport.EndPosition = -1;
			_viewport.Dimensions = Rect.Empty;

			_firstItemDesiredSize = null;
			NonScrollingLength = 0;

			InvalidateFillZoom();
			InvalidateOneItemZoom();
			InvalidateMeasure();

			if (ItemContainerGenerator != null)
			{
				// Walking backwards keeps the remaining indices valid during removal; each item
				// loses the shared transform before it is removed, and the generator then discards
				// all containers.
				for (int i = Children.Count - 1; i >= 0; i--)
				{
					var item = Children[i] as C1ListViewerItem;
					BeforeItemRecycled(item);
					RemoveInternalChildRange(i, 1);
				}
				ItemContainerGenerator.RemoveAll();
			}
		}
		#endregion

		#region Layout Methods


		/// <summary>
		/// Determines the size of the area occupied by the panel and its visual children.
		/// </summary>
		/// <param name="availableSize">The width and height of the visual content.</param>
		/// <returns>A Size which contains the width and height of the visual content.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			// Without an owner there are no item sizes or zoom limits to read, so the panel
			// reports zero size.
			if (Owner == null) return new Size(0, 0);

			var panel = Owner.Panel;

			// While the owner reports zooming, items are neither regenerated nor remeasured; only
			// orphan cleanup and the extent at the current zoom run.
			if (!Owner.IsZooming)
			{
				UpdateZoom();

				_viewport.Dimensions = Rect.Empty;
				if (ScrollViewer != null)
				{
					var width = ScrollViewer.ActualWidth;
					var height = ScrollViewer.ActualHeight;
					var x = ScrollViewer.HorizontalOffset;
					var y = ScrollViewer.VerticalOffset;

					// Scroll offsets and sizes are in scaled units; dividing by the zoom maps them
					// into the table's unscaled units. Example: zoom 2, vertical offset 1000,
					// height 600 gives top 500, height 300.
					_viewport.Dimensions = ConvertToAbsoluteCoordinates(new Rect(x, y, width, height));
				}

				if (!_viewport.Dimensions.IsEmpty && _viewport.Dimensions.Width > 0 && _viewport.Dimensions.Height > 0)
				{
					// render items in viewport and preview area
					var isScrolling = Owner.IsScrolling;
					var refreshWhileScrolling = Owner.RefreshWhileScrolling;

					ResetScrollingTable();

					int firstVisibleItem;
					int lastVisibleItem;
					// The visible range is the viewport widened by ViewportGap; the preview range
					// is widened by ViewportPreviewGap and decides which containers exist.
					CalculateItemsInViewport(AugmentViewport(_viewport.Dimensions, ViewportGap), out firstVisibleItem, out lastVisibleItem);

					int startPosition;
					int endPosition;
					CalculateItemsInViewport(AugmentViewport(_viewport.Dimensions, ViewportPreviewGap), out startPosition, out endPosition);

					_viewport.FirstVisibleItem = firstVisibleItem;
					_viewport.LastVisibleItem = lastVisibleItem;
					_viewport.StartPosition = startPosition;
					_viewport.EndPosition = endPosition;

					// Recycling first frees containers outside the preview range so the generator
					// can reuse them in the loop below.
					RecycleContainers();

					var position = ItemContainerGenerator.GeneratorPositionFromIndex(startPosition);
               using (ItemContainerGenerator.StartAt(position, GeneratorDirection.Forward, true))
					{
						// Indices are clamped to the item list, so a range reaching past either
						// end generates only existing items.
						for (int i = Math.Max(0, startPosition); i <= Math.Min(Owner.Items.Count - 1, endPosition); i++)
						{
							bool isNewlyCreated;
							UIElement child = ItemContainerGenerator.GenerateNext(out isNewlyCreated) as UIElement;
							if (child == null)
							{
								continue;
							}
							var item = child as C1ListViewerItem;
							// Fresh or recycled containers are not yet prepared; already prepared
							// ones are skipped so they are not added twice.
							if (!item.IsPrepared)
							{
								AddInternalChild(child);
								ItemContainerGenerator.PrepareItemContainer(child);
								AfterItemPrepared(item);
							}

							bool inViewport = i >= firstVisibleItem && i <= lastVisibleItem;

							// Normally items in view get full state and the rest preview; while
							// scrolling without refresh, items are not upgraded, and only those
							// outside the visible range are set to preview.
							if (refreshWhileScrolling || !isScrolling)
							{
								var shouldState = inViewport ? C1ListBoxItemState.Full : C1ListBoxItemState.Preview;
								if (shouldState != item.State) item.State = shouldState;
							}
							else
							{
								if (!inViewport) item.State = C1ListBoxItemState.Preview;
							}
							
							child.Measure(MeasureSize);

							// Feeds the real size back so the table offsets and cross-axis length
							// used by arrangement reflect measured items.
							AfterItemMeasure(i, child.DesiredSize);
						}
					}

				}
			}
			RemoveOrphanChildren();

			// The extent is computed in unscaled units and scaled by the zoom for the layout
			// system.
			return ConvertToLayoutCoordinates(CalculateExtentSize());
		}

		/// <summary>
		/// Does anything only in design mode; elsewhere the table is rebuilt after OnItemsChanged
		/// or Refresh sets it to null.
		/// </summary>
		void ResetScrollingTable()
		{
			if (PlatformIndependent.IsInDesignMode(this))
			{
				// rebuild the table when the item count no longer matches.
				if (ScrollingTable.Count != Owner.Items.Count)
				{
					_table = null;
					// Reading the property forces the lazy rebuild immediately.
					var t = ScrollingTable;
				}
			}
		}


		/// <summary>
		/// Position Children in left top corner, which is the most common case.
		/// </summary>
		/// <param name="finalSize"></param>
		/// <returns></returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// arrange children
			double y, x;
			// This local holds NonScrollingLength scaled by the zoom and is the band across which
			// items are centred.
			var ItemWidth = NonScrollingLength;
			ItemWidth = ConvertToLayoutCoordinates(ItemWidth); // Scale to render coordination
			if (Orientation == Orientation.Vertical)
			{
				y = ConvertToLayoutCoordinates(Padding.Top);
				var size = finalSize.Width - ConvertToLayoutCoordinates(Padding.Left + Padding.Right);
				// Any space left after padding and the scaled cross-axis length is split evenly on
				// both sides. Example: width 500, no padding, band 300 gives x = 100.
				x = ConvertToLayoutCoordinates(Padding.Left) + Math.Max(0, (size - ItemWidth) / 2);
			}
			else
			{
				var size = finalSize.Height - ConvertToLayoutCoordinates(Padding.Top + Padding.Bottom);
				y = ConvertToLayoutCoordinates(Padding.Top) + Math.Max(0, (size - ItemWidth) / 2);
				x = ConvertToLayoutCoordinates(Padding.Left);
			}

			foreach (UIElement child in Children)
			{
				var index = GeneratorForPanel.IndexFromContainer(child);
				// Each child's position along the scrolling axis is its table offset, the sum of
				// the lengths before it, scaled by the zoom.
				double horizontalOffset = ConvertToLayoutCoordinates(ScrollingTable.FindByIndex(index).Offset);
				if (Orientation == Orientation.Vertical)
				{
					var w = double.IsInfinity(MeasureSize.Width) ? child.DesiredSize.Width : MeasureSize.Width;
					var h = ScrollingTable.GetLength(index);
					// The child is further centred within the band by half the difference between
					// the band and its own scaled width.
					child.Arrange(new Rect(x + (ItemWidth - ConvertToLayoutCoordinates(w)) / 2, y + horizontalOffset, w, h));
				}
				else
				{
					var w = ScrollingTable.GetLength(index);
					var h = double.IsInfinity(MeasureSize.Height) ? child.DesiredSize.Height : MeasureSize.Height;
					child.Arrange(new Rect(x + horizontalOffset, y + (ItemWidth - ConvertToLayoutCoordinates(h)) / 2, w, h));
				}
			}
			return finalSize;
		}

		#endregion

		#region Event Handlers

		protected override void OnClearChildren()
		{
			// Clearing children also empties every cache through Refresh.
			Refresh(); // clear the cache.
		}

		/// <summary>
		/// Adds and removes change the row count, so the table is dropped and rebuilt lazily at the
		/// new size; replacements keep the count and leave it; a reset does a full Refresh.
		/// </summary>
		protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
		{
			switch (args.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					_table = null;
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					_table = null;
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
               Refresh();
					break;
			}
		}

		/// <summary>
		/// Applies the zoom transform to the prepared item and marks it as prepared.
		/// </summary>
		/// <param name="listBoxItem"></param>
		protected virtual void AfterItemPrepared(C1ListViewerItem listBoxItem)
		{
			listBoxItem.RenderTransform = _transform;
			listBoxItem.IsPrepared = true;
		}

		/// <summary>
		/// Counterpart of AfterItemPrepared: clearing the transform and the prepared flag makes
		/// MeasureOverride prepare the container again if it is reused.
		/// </summary>
		protected virtual void BeforeItemRecycled(C1ListViewerItem listBoxItem)
		{
			listBoxItem.RenderTransform = null;
			listBoxItem.IsPrepared = false;
		}

		/// <summary>
		/// Update the length and offset of with current index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="desiredSize"></param>
		protected virtual void AfterItemMeasure(int index, Size desiredSize)
		{
			// An unset (infinite) measure dimension takes the item's desired size; a fixed one
			// overrides it.
			var Width = double.IsInfinity(MeasureSize.Width) ? desiredSize.Width : MeasureSize.Width;
			var height = double.IsInfinity(MeasureSize.Height) ? desiredSize.Height : MeasureSize.Height;
			double lengthToUpdate;
			if (Orientation == Orientation.Vertical)
			{
				// The scrolling-axis length updates that row; the cross-axis length keeps the
				// maximum seen so far, and when it grows the fill ratio is invalidated because
				// GetFillZoom is computed from it.
				ScrollingTable.Update(index, height);
				lengthToUpdate = Math.Max(NonScrollingLength, Width);
			}
			else
			{
				ScrollingTable.Update(index, Width);
				lengthToUpdate = Math.Max(NonScrollingLength, height);
			}

			if (lengthToUpdate != NonScrollingLength)
			{
				NonScrollingLength = lengthToUpdate;
				InvalidateFillZoom();
			}
		}

		/// <summary>
		/// Unscaled extent: summed table lengths along the scrolling axis and the widest item
		/// across it, plus padding on both sides. Example: vertical, 10 rows of 50, width 300,
		/// padding 5 all round gives 310 x 510.
		/// </summary>
		protected virtual Size CalculateExtentSize()
		{
			Size absoluteSize;
			if (Orientation == Orientation.Vertical)
			{
				absoluteSize = new Size(NonScrollingLength, ScrollingTable.TotalLength());
			}
			else
			{
				absoluteSize = new Size(ScrollingTable.TotalLength(), NonScrollingLength);
			}
			return new Size(absoluteSize.Width + Padding.Left + Padding.Right, absoluteSize.Height + Padding.Top + Padding.Bottom);
		}

		protected internal Size ConvertToRenderCoordinates(Size size)
		{
			return new Size(ConvertToRenderCoordinates(size.Width), ConvertToRenderCoordinates(size.Height));
		}

		protected internal Point ConvertToRenderCoordinates(Point size)
		{
			return new Point(ConvertToRenderCoordinates(size.X), ConvertToRenderCoordinates(size.Y));
		}

		protected internal Rect ConvertToRenderCoordinates(Rect rect)
		{
			return new Rect(ConvertToRenderCoordinates(rect.X), ConvertToRenderCoordinates(rect.Y),
				ConvertToRenderCoordinates(rect.Width), ConvertToRenderCoordinates(rect.Height));
		}

		/// <summary>
		/// Render length is the unscaled length times the zoom; ConvertToAbsoluteCoordinates
		/// divides by the same value, so the two are inverses while the zoom is unchanged.
		/// </summary>
		protected internal virtual double ConvertToRenderCoordinates(double length)
		{
			return length * ActualZoom;
		}

		protected internal Size ConvertToLayoutCoordinates(Size size)
		{
			return new Size(ConvertToLayoutCoordinates(size.Width), ConvertToLayoutCoordinates(size.Height));
		}

		protected internal Point ConvertToLayoutCoordinates(Point size)
		{
			return new Point(ConvertToLayoutCoordinates(size.X), ConvertToLayoutCoordinates(size.Y));
		}

		/// <summary>
		/// Layout coordinates are the same as render coordinates, and ConvertFromLayoutCoordinates
		/// matches ConvertToAbsoluteCoordinates.
		/// </summary>
		protected internal double ConvertToLayoutCoordinates(double length)
		{
			return ConvertToRenderCoordinates(length);
		}

		protected internal Size ConvertFromLayoutCoordinates(Size size)
		{
			return new Size(ConvertFromLayoutCoordinates(size.Width), ConvertFromLayoutCoordinates(size.Height));
		}

		protected internal double ConvertFromLayoutCoordinates(double length)
		{
			return ConvertToAbsoluteCoordinates(length);
		}

		protected internal Size ConvertToAbsoluteCoordinates(Size size)
		{
			return new Size(ConvertToAbsoluteCoordinates(size.Width), ConvertToAbsoluteCoordinates(size.Height));
		}

		protected internal Rect ConvertToAbsoluteCoordinates(Rect area)
		{
			return new Rect(ConvertToAbsoluteCoordinates(area.X), ConvertToAbsoluteCoordinates(area.Y), ConvertToAbsoluteCoordinates(area.Width), ConvertToAbsoluteCoordinates(area.Height));
		}

		protected internal Point ConvertToAbsoluteCoordinates(Point point)
		{
			return new Point(ConvertToAbsoluteCoordinates(point.X), ConvertToAbsoluteCoordinates(point.Y));
		}

		protected internal virtual double ConvertToAbsoluteCoordinates(double length)
		{
			return length / ActualZoom;
		}

		/// <summary>
		/// Maps an unscaled position along the scrolling axis, minus leading padding, to the row
		/// FindByLength returns, clamped to 0..count-1 so points before the first or past the last
		/// item give the end rows; returns -1 with no items.
		/// </summary>
		public virtual int GetIndexAt(Point point)
		{
			var count = Owner.Items.Count;
			if (count > 0)
			{
				if (Orientation == Orientation.Vertical)
				{
					return Math.Max(0, Math.Min(count - 1, ScrollingTable.FindByLength(point.Y - Padding.Top).Index));
				}
				else
				{
					return Math.Max(0, Math.Min(count - 1, ScrollingTable.FindByLength(point.X - Padding.Left).Index));
				}
			}
			return -1;
		}

		/// <summary>
		/// Only the top-left and bottom-right corners are used, and GetIndexAt reads just their
		/// scrolling-axis coordinate.
		/// </summary>
		internal void CalculateItemsInViewport(Rect viewport, out int firstIndex, out int lastIndex)
		{
			firstIndex = GetIndexAt(new Point(viewport.Left, viewport.Top));
			lastIndex = GetIndexAt(new Point(viewport.Right, viewport.Bottom));
		}

		#endregion

		#region Virtualization

		/// <summary>
		/// Walks backwards so removals do not shift unvisited children; a container whose index is
		/// outside StartPosition..EndPosition, or maps to no item, loses the transform, goes back
		/// to the recycle pool when the generator has a position for it, and is removed.
		/// </summary>
		void RecycleContainers()
		{
			// Remove containers those are no longer in view.
			for (int i = Children.Count - 1; i >= 0; i--)
			{
				var child = Children[i];
				var index = GeneratorForPanel.IndexFromContainer(child);
				if (index == -1 || index < _viewport.StartPosition || index > _viewport.EndPosition)
				{
					BeforeItemRecycled(child as C1ListViewerItem);
					var position = ItemContainerGenerator.GeneratorPositionFromIndex(index);
					if (position.Index >= 0)
					{
						((IRecyclingItemContainerGenerator)GeneratorForPanel).Recycle(position, 1);
					}
					RemoveInternalChildRange(i, 1);
				}
			}
		}

		/// <summary>
		/// Removes children the generator no longer maps to an item; this runs on every measure,
		/// including while zooming.
		/// </summary>
		void RemoveOrphanChildren()
		{
			for (int i = Children.Count - 1; i >= 0; i--)
			{
				var child = Children[i];
				var index = GeneratorForPanel.IndexFromContainer(child);
				if (index == -1)
				{
					RemoveInternalChildRange(i, 1);
				}
			}
		}

		/// <summary>
		/// Enlarge viewport area to render preview items.
		/// </summary>
		/// <param name="viewport">_innerviewport.Dimensions</param>
		/// <param name="rate">double, Gets how long of the area need to extend. Range （0 ,+Inifinity）</param>
		/// <returns>Extended Area</returns>
		Rect AugmentViewport(Rect viewport, double rate)
		{
			// Extends the viewport on both ends along the scrolling axis by rate times its own
			// length, keeping the cross axis. Example: vertical, top 500, height 300, rate 0.5
			// gives top 350 and bottom 950.
			if (Orientation == Orientation.Vertical)
			{
				var upper = viewport.Top - viewport.Height * rate;
				var lower = viewport.Bottom + viewport.Height * rate;
				return new Rect(new Point(viewport.Left, upper), new Point(viewport.Right, lower));
			}
			else
			{
				var left = viewport.Left - viewport.Width * rate;
				var right = viewport.Right + viewport.Width * rate;
				return new Rect(new Point(left, viewport.Top), new Point(right, viewport.Bottom));
			}
		}

		/// <summary>
		/// Considers only realized children, so items without a container do not contribute.
		/// </summary>
		internal Size GetMaximumItemSize()
		{
			double width = 0;
			double height = 0;
			foreach (UIElement child in Children)
			{
				width = Math.Max(width, child.DesiredSize.Width);
				height = Math.Max(height, child.DesiredSize.Height);
			}
			return new Size(width, height);
		}

		/// <summary>
		/// Returns an item's rectangle in scaled units from its table offset and length plus
		/// padding, spanning the cross-axis length; indices outside the item list throw.
		/// </summary>
		public virtual Rect GetItemPosition(int index)
		{
			if (index < 0 || index >= Owner.Items.Count) throw new IndexOutOfRangeException();
			var offset = ScrollingTable.FindByIndex(index).Offset;
			var length = ScrollingTable.GetLength(index);
			if (Orientation == Orientation.Vertical)
			{
				return new Rect(ConvertToRenderCoordinates(Padding.Left), ConvertToRenderCoordinates(Padding.Top + offset), ConvertToRenderCoordinates(NonScrollingLength), ConvertToRenderCoordinates(length));
			}
			else
			{
				return new Rect(ConvertToRenderCoordinates(Padding.Left + offset), ConvertToRenderCoordinates(Padding.Top), ConvertToRenderCoordinates(length), ConvertToRenderCoordinates(NonScrollingLength));
			}
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised with ActualZoom whenever UpdateZoom changes the scale.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
