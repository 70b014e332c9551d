/*
 * Lays out the child regions of one host region in a row (Horizontal) or a column (Vertical). Each
 * child is registered with an AlignmentDef, kept in a table keyed by the child's index in the
 * component collection. Docked children share the main axis; floating ones are placed afterwards
 * inside the plot area or the whole layout rectangle. Prepare has each visible child prepare
 * itself and sums the minimum sizes, and RecalcLayout splits a given rectangle among docked
 * children by minimum size and elasticity and then places floating ones. Visible-item lists are
 * cached and cleared when a child is added or Prepare runs.
 */
using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Describes how one child is placed: docked children use Alignment on the cross axis, floating
	/// ones use FloatingAlignment and the margins. The default value is docked with Alignment Near,
	/// because Near is the enum's first member.
	/// </summary>
	internal struct AlignmentDef
	{
		public bool IsFloating;
		public LayoutMgr.Alignment Alignment;
		public Alignment FloatingAlignment;
		public int MarginX;
		public int MarginY;
		private float _maxWidthRatio;

		/// <summary>
		/// Used only for docked children with zero main-axis elasticity; a positive ratio caps
		/// their minimum length at that fraction of the available length, and 0 means no cap.
		/// </summary>
		public float MaxWidthRatio
		{
			get => _maxWidthRatio;
			set => _maxWidthRatio = value;
		}

		public AlignmentDef(LayoutMgr.Alignment alignment)
		{
			IsFloating = false;
			Alignment = alignment;
			FloatingAlignment = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Auto;
			MarginX = MarginY = 0;
			_maxWidthRatio = 0f;
		}

		/// <summary>
		/// Negative margins are raised to 0.
		/// </summary>
		public AlignmentDef(Alignment alignment, int marginX, int marginY)
		{
			IsFloating = true;
			FloatingAlignment = alignment;
			MarginX = Math.Max(0, marginX); MarginY = Math.Max(0, marginY);
			Alignment = LayoutMgr.Alignment.Near;
			_maxWidthRatio = 0f;
		}
	}

	internal sealed class LayoutMgr
	{
		[DoNotObfuscateType]
		internal enum Orientation
		{
			Vertical,
			Horizontal,
		};

		[DoNotObfuscateType]
		internal enum Alignment
		{
			Near,
			Center,
			Far
		};

		/// <summary>
		/// Starting value when taking the minimum elasticity across the cross axis, so with no
		/// docked children the result is 1000.
		/// </summary>
		private const float MAX_ELASTICITY = 1000f;

		/// <summary>
		/// Floating children are shrunk only when their size plus margin exceeds the space by more
		/// than this many pixels.
		/// </summary>
		private const int SHRINK_PIXEL_THRESHOLD = 5;

		/// <summary>
		/// Smallest width or height given to a floating child.
		/// </summary>
		private const int MIN_OBJ_SIZE = 2;

		private SizeF _minSize = SizeF.Empty;

		private ObjectsCollection _components;

		private Orientation _orientation;

		private SizeF _minDockSize = SizeF.Empty;

		/// <summary>
		/// Maps a child's index in _components to its AlignmentDef.
		/// </summary>
		private Hashtable _alignmentArray;

		private Region _host;

		private Region[] _visibleItemsCache;

		private Region[] _visibleDockedItemsCache;

		private LayoutMgr(Region host, Orientation orientation)
		{
			_components = new ObjectsCollection();
			_orientation = orientation;
			_alignmentArray = new Hashtable();
			_host = host;
		}

		/// <summary>
		/// Builds a manager and attaches it to the region as its Layout.
		/// </summary>
		public static LayoutMgr CreateLayout(Region region, Orientation orientation)
		{
			LayoutMgr result = new LayoutMgr(region, orientation);
			region.Layout = result;
			return result;
		}

		public Orientation LayoutOrientation
		{
			get => _orientation;
		}

		public Region Host
		{
			get => _host;
		}

		public SizeF MinSize
		{
			get => _minSize;
		}

		public SizeF MinDockSize
		{
			get => _minDockSize;
		}

		/// <summary>
		/// Adding a child again keeps its index and replaces its AlignmentDef; Parent is set only
		/// on the first add. Returns this so calls can be chained.
		/// </summary>
		public LayoutMgr AddComponent(Region component, AlignmentDef alignment)
		{
			int index = _components.IndexOf(component);
			if (index < 0)
			{
				index = _components.Add(component);
				component.Parent = Host;
			}
			_alignmentArray[index] = alignment;
			ClearCachedData();
			return this;
		}

		public LayoutMgr AddComponent(Region component, LayoutMgr.Alignment alignment)
		{
			AddComponent(component, new AlignmentDef(alignment));
			return this;
		}

		public LayoutMgr AddComponent(Region component)
		{
			AddComponent(component, new AlignmentDef());
			return this;
		}

		private void ClearCachedData()
		{
			_visibleItemsCache = null;
			_visibleDockedItemsCache = null;
		}

		/// <summary>
		/// Built on first read and reused until ClearCachedData; includes floating children.
		/// </summary>
		public Region[] VisibleItems
		{
			get
			{
				if (_visibleItemsCache == null)
				{
					ArrayList temp = new ArrayList();
					foreach (Region region in _components)
						if (region.Visible) temp.Add(region);
					_visibleItemsCache = (Region[])temp.ToArray(typeof(Region));
				}
				return _visibleItemsCache;
			}
		}

		/// <summary>
		/// Visible children that are not floating, in collection order; RecalcLayout lays out
		/// these.
		/// </summary>
		private Region[] VisibleDockedItems
		{
			get
			{
				if (_visibleDockedItemsCache == null)
				{
					ArrayList temp = new ArrayList();
					for (int i = 0; i < _components.Count; i++)
					{
						Region region = _components[i] as Region;
						AlignmentDef align = (AlignmentDef)_alignmentArray[i];
						if (region.Visible && !align.IsFloating) temp.Add(region);
					}
					_visibleDockedItemsCache = (Region[])temp.ToArray(typeof(Region));
				}
				return _visibleDockedItemsCache;
			}
		}

		/// <summary>
		/// Works in a local frame where X and width run along the main axis and Y and height across
		/// it; for Vertical orientation each rectangle is transposed before use.
		/// </summary>
		public void RecalcLayout(MeasuringDevice device, RectangleF layoutRect)
		{
			Region[] components = VisibleDockedItems;
			int size = components.Length;
			float[] minSizes = new float[size];
			float[] maxSizes = new float[size];
			float[] elasticities = new float[size];
			float[] stretch = new float[size];
			float[] maxWidthRatio = new float[size];

			// calculate minimum and maximum sizes for each item
			int i;
			Region region;
			AlignmentDef align;

			for (i = 0; i < size; i++)
			{
				region = components[i];
				align = (AlignmentDef)_alignmentArray[_components.IndexOf(region)];

				if (_orientation == Orientation.Vertical)
				{
					// minSizes holds each child's length along the main axis, maxSizes its cross
					// size capped to the layout, elasticities its main-axis share, and stretch
					// whether it fills the cross axis.
					minSizes[i] = region.MinSize.Height;
					maxSizes[i] = Math.Min(region.MinSize.Width, layoutRect.Width);
					elasticities[i] = region.VerticalElasticity;
					stretch[i] = region.HorizontalElasticity;
				}
				else
				{
					minSizes[i] = region.MinSize.Width;
					maxSizes[i] = Math.Min(region.MinSize.Height, layoutRect.Height);
					elasticities[i] = region.HorizontalElasticity;
					stretch[i] = region.VerticalElasticity;
				}
				maxWidthRatio[i] = elasticities[i] == 0.0f ? align.MaxWidthRatio : 0;
			}

			// calculate minimum and maximum total sizes
			float totalMin, totalMax, totalUsed, totalRequired, totalElasticity;
			if (_orientation == Orientation.Vertical)
			{
				totalUsed = totalMin = totalMax = layoutRect.Height;
				totalRequired = layoutRect.Width;
				totalElasticity = VerticalElasticity;
			}
			else
			{
				totalUsed = totalMin = totalMax = layoutRect.Width;
				totalRequired = layoutRect.Height;
				totalElasticity = HorizontalElasticity;
			}

			// Elastic children start from zero length; fixed ones keep their minimum, capped by
			// MaxWidthRatio. Example: ratio 0.25, available 400, minimum 150 gives 100. totalMin
			// ends as the space left over.
			for (i = 0; i < size; i++)
			{
				if (elasticities[i] == 0)
				{
					if (maxWidthRatio[i] > 0)
						minSizes[i] = Math.Min(minSizes[i], totalUsed * maxWidthRatio[i]);
				}
				else
					minSizes[i] = 0.0f;
				totalMin -= minSizes[i];
			}

			// The fixed children overflow, so all lengths are scaled by available over needed.
			// Example: 100 available, minima 80 and 40 give totalMin -20, coef 100/120, and
			// lengths 66.7 and 33.3.
			if (totalMin < 0)
			{
				float coef = totalUsed / (totalUsed - totalMin);
				for (i = 0; i < size; i++)
				{
					minSizes[i] *= coef;
				}
			}
			else if (totalMin > 0.0)
			{
				// Leftover space goes to elastic children in proportion to their elasticity over
				// the manager's total, floored to whole pixels. Example: 90 left, elasticities 1
				// and 2 give 30 and 60.
				for (i = 0; i < size; i++)
					if (elasticities[i] > 0.0f)
						minSizes[i] = (float)Math.Floor(totalMin * elasticities[i] / totalElasticity);
			}

			RectangleF region_rect = RectangleF.Empty;
			RectangleF plot_area_rect = RectangleF.Empty;

			for (i = 0; i < size; i++)
			{
				region_rect.Width = minSizes[i];

				// Children with cross-axis elasticity fill the whole cross length; others keep
				// their cross size and are placed by Alignment, with Near leaving Y at 0.
				if (stretch[i] > 0)
				{
					region_rect.Y = 0f;
					region_rect.Height = totalRequired;
				}
				else
				{
					region_rect.Y = 0f;
					region_rect.Height = maxSizes[i];

					// align each object along the stretch axis
					align = (AlignmentDef)_alignmentArray[_components.IndexOf(components[i])];
					switch (align.Alignment)
					{
						case Alignment.Center:
							region_rect.Y = (float)(totalRequired - region_rect.Height) / 2;
							break;
						case Alignment.Far:
							region_rect.Y = totalRequired - region_rect.Height;
							break;
					}
				}

				RectangleF r = region_rect;
				// Transposes back for Vertical orientation, then moves the rectangle into the
				// layout rectangle.
				if (_orientation == Orientation.Vertical)
					r = new RectangleF(r.Y, r.X, r.Height, r.Width);
				r.Offset(layoutRect.Location);

				components[i].SetBoundRect(device, r);

				// If several children are plot areas, the last one's output rectangle frames the
				// floating children.
				if (components[i] is PlotArea)
					plot_area_rect = ((PlotArea)components[i]).OutputRectangle;

				// Children are laid end to end along the main axis in collection order.
				region_rect.X += region_rect.Width;
			}

			if (!plot_area_rect.IsEmpty)
				LayoutFloatingItems(device, plot_area_rect);
			else
				LayoutFloatingItems(device, layoutRect);
		}

		/// <summary>
		/// Floating children keep their minimum size unless it overflows. Auto is placed like
		/// TopLeft; Top, Bottom and Center are centred horizontally, and Left, Right and Center
		/// vertically.
		/// </summary>
		private void LayoutFloatingItems(MeasuringDevice device, RectangleF layoutRect)
		{
			foreach (Region region in VisibleItems)
			{
				AlignmentDef align = (AlignmentDef)_alignmentArray[_components.IndexOf(region)];
				if (align.IsFloating)
				{
					SizeF size = SizeF.Empty;
					// Example: space 100 wide, minimum 104, margin 3: 107 is more than 105, so the
					// width becomes 97; with a minimum of 102 the sum is 105, nothing shrinks and
					// the child overhangs.
					size.Width = Math.Max((float)Math.Floor(region.MinSize.Width + align.MarginX > layoutRect.Width + SHRINK_PIXEL_THRESHOLD ?
					layoutRect.Width - align.MarginX : region.MinSize.Width), MIN_OBJ_SIZE);

					size.Height = Math.Max((float)Math.Floor(region.MinSize.Height + align.MarginY > layoutRect.Height + SHRINK_PIXEL_THRESHOLD ?
					layoutRect.Height - align.MarginY : region.MinSize.Height), MIN_OBJ_SIZE);
					// align along width:
					RectangleF r = new RectangleF(layoutRect.Location, size);
					if (align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Auto ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Left ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomLeft ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopLeft)
						r.Offset(align.MarginX, 0);
					else if (align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Right ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomRight ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopRight)
						r.Offset(layoutRect.Width - r.Width - align.MarginX, 0);

					// align along height:
					if (align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Auto ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Top ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopLeft ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopRight)
						r.Offset(0, align.MarginY);
					else if (align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Bottom ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomRight ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomLeft)
						r.Offset(0, layoutRect.Height - r.Height - align.MarginY);

					if (align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Left ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Right ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Center)
						r.Offset(0, (layoutRect.Height - r.Height) / 2);

					if (align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Top ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Bottom ||
						align.FloatingAlignment == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Center)
						r.Offset((layoutRect.Width - r.Width) / 2, 0);

					// round size and location to improve text rendering
					r.Location = new PointF((float)Math.Floor(r.Left), (float)Math.Floor(r.Top));
					// Location is rounded down and size rounded up to whole pixels.
					r.Width = (float)Math.Ceiling(r.Width);
					r.Height = (float)Math.Ceiling(r.Height);

					region.SetBoundRect(device, r);
				}
			}
		}

		/// <summary>
		/// Clears the caches first so visibility changes since the last pass are picked up, then
		/// calls each visible child's Prepare before reading its MinSize. Docked minima add along
		/// the main axis and take the maximum across it; floating ones need their size plus a
		/// margin on both sides. MinSize is the larger of the two per dimension, and MinDockSize is
		/// the docked part alone.
		/// </summary>
		public void Prepare(MeasuringDevice device)
		{
			ClearCachedData();

			// calculate sums of minimum constraints
			float minDockWidth = 0;
			float minDockHeight = 0;
			float minFloatWidth = 0;
			float minFloatHeight = 0;
			foreach (Region region in VisibleItems)
			{
				region.Prepare(device);

				SizeF minSize = region.MinSize;
				AlignmentDef align = (AlignmentDef)_alignmentArray[_components.IndexOf(region)];
				if (align.IsFloating)
				{
					minFloatWidth = Math.Max(
					minFloatWidth, minSize.Width + 2 * align.MarginX);
					minFloatHeight = Math.Max(
					minFloatHeight, minSize.Height + 2 * align.MarginY);
				}
				else if (_orientation == Orientation.Horizontal)
				{
					minDockWidth += minSize.Width;
					minDockHeight = Math.Max(minDockHeight, minSize.Height);
				}
				else
				{
					minDockWidth = Math.Max(minDockWidth, minSize.Width);
					minDockHeight += minSize.Height;
				}
			}

			_minDockSize = new SizeF(minDockWidth, minDockHeight);
			_minSize = new SizeF(Math.Max(minDockWidth, minFloatWidth),
				Math.Max(minDockHeight, minFloatHeight));
		}

		/// <summary>
		/// Regions that were never added count as not floating.
		/// </summary>
		public bool IsObjectFloating(Region region)
		{
			int index = _components.IndexOf(region);
			if (index >= 0)
				return ((AlignmentDef)_alignmentArray[index]).IsFloating;
			else
				return false;
		}

		/// <summary>
		/// Along the manager's own axis the children's elasticities add up; across it, the least
		/// elastic child limits the whole.
		/// </summary>
		public float VerticalElasticity
		{
			get
			{
				float res;
				if (_orientation == Orientation.Vertical)
				{
					res = 0;
					foreach (Region region in VisibleDockedItems)
						res += region.VerticalElasticity;
				}
				else
				{
					res = MAX_ELASTICITY;
					foreach (Region region in VisibleDockedItems)
						res = Math.Min(res, region.VerticalElasticity);
				}
				return res;
			}
		}

		/// <summary>
		/// Mirror of VerticalElasticity for the X axis.
		/// </summary>
		public float HorizontalElasticity
		{
			get
			{
				float res;
				if (_orientation == Orientation.Horizontal)
				{
					res = 0;
					foreach (Region region in VisibleDockedItems)
						res += region.HorizontalElasticity;
				}
				else
				{
					res = MAX_ELASTICITY;
					foreach (Region region in VisibleDockedItems)
						res = Math.Min(res, region.HorizontalElasticity);
				}
				return res;
			}
		}
	}
}
