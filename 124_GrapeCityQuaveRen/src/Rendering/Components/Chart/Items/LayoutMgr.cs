/*
 * Lays out a region's child regions in one direction. Each child has an AlignmentDef stored under
 * its index in _components, which says whether it is docked or floating. Prepare calls each
 * visible child's Prepare and adds up their minimum sizes. RecalcLayout then splits the layout
 * rectangle along the orientation among the visible docked children by elasticity. After that it
 * places floating children over the plot area's output rectangle, or over the whole layout
 * rectangle if there is no plot area. The lists of visible children are cached and rebuilt after
 * AddComponent or Prepare.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;
using Size = System.Drawing.Size;
using PointF = System.Drawing.PointF;
using ItemAlignment = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Placement of one child: docked, with a cross-axis Alignment, or floating, with a
	/// FloatingAlignment and margins.
	/// </summary>
	internal struct AlignmentDef
	{
		/// <summary>
		/// Largest share of the layout length a docked child with zero elasticity may take; 0 turns
		/// the cap off.
		/// </summary>
		float _maxWidthRatio;

		public bool IsFloating;
		public LayoutMgr.Alignment Alignment;
		public Alignment FloatingAlignment;
		public int MarginX;
		public int MarginY;
		public float MaxWidthRatio { get { return _maxWidthRatio; } set { _maxWidthRatio = value; } }

		public AlignmentDef(LayoutMgr.Alignment alignment)
		{
			IsFloating = false;
			Alignment = alignment;
			FloatingAlignment = ItemAlignment.Auto;
			MarginX = MarginY = 0;
			_maxWidthRatio = 0;
		}

		/// <summary>
		/// Negative margins are clamped to 0, and Alignment is set to Near, which the docked layout
		/// never reads for floating children.
		/// </summary>
		public AlignmentDef(Alignment alignment, int marginX, int marginY)
		{
			IsFloating = true;
			FloatingAlignment = alignment;
			MarginX = Math.Max(0, marginX);
			MarginY = Math.Max(0, marginY);
			Alignment = LayoutMgr.Alignment.Near;
			_maxWidthRatio = 0;
		}
	}

	/// <summary>
	/// Performs laying out of the region's child items.
	/// </summary>
	internal sealed class LayoutMgr
	{
		/// <summary>
		/// Starting value when taking the minimum elasticity across the orientation, so it is
		/// returned when no docked children are visible.
		/// </summary>
		private const float MAX_ELASTICITY = 1000f;
		private const int SHRINK_PIXEL_THRESHOLD = 5;
		private const int MIN_OBJ_SIZE = 2;

		private SizeF _minSize = SizeF.Empty;
		private SizeF _minDockSize = (SizeF)Size.Empty;

		private ObjectsCollection _components;
		private Orientation _orientation;
		/// <summary>
		/// Keys are the indexes returned by _components.Add, so every lookup first goes through
		/// IndexOf.
		/// </summary>
		private Hashtable _alignmentArray;
		private Region _host;
		private Region[] _visibleItemsCache;
		private Region[] _visibleDockedItemsCache;

		#region Constructors
		private LayoutMgr(Region host, Orientation orientation)
		{
			_components = new ObjectsCollection();
			_orientation = orientation;
			_alignmentArray = new Hashtable();
			_host = host;
		}
		#endregion

		#region Static methods
		/// <summary>
		/// Creates the layout manager for the specified region.
		/// </summary>
		/// <param name="region"></param>
		/// <param name="orientation"></param>
		/// <returns></returns>
		public static LayoutMgr CreateLayout(Region region, Orientation orientation)
		{
			LayoutMgr layout = new LayoutMgr(region, orientation);
			region.Layout = layout;
			return layout;
		}
		#endregion

		#region Properties
		public Orientation LayoutOrientation
		{
			get
			{
				return _orientation;
			}
		}

		public Region Host
		{
			get
			{
				return _host;
			}
		}

		public SizeF MinSize
		{
			get
			{
				return _minSize;
			}
		}

		public SizeF MinDockSize
		{
			get
			{
				return _minDockSize;
			}
		}

		#endregion

		#region Public interface
		/// <summary>
		/// Adding a component that is already present only replaces its AlignmentDef. The caches
		/// are cleared because the docked or floating lists may change.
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

		public LayoutMgr AddComponent(Region component, Alignment alignment)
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
		/// Visible is read when the cache is built, so later changes show up only after
		/// ClearCachedData runs.
		/// </summary>
		public Region[] VisibleItems
		{
			get
			{
				if (_visibleItemsCache == null)
				{
					ArrayList arr = new ArrayList();
					foreach (Region reg in _components)
					{
						if (reg.Visible)
							arr.Add(reg);
					}
					_visibleItemsCache = (Region[])arr.ToArray(typeof(Region));
				}
				return _visibleItemsCache;
			}
		}

		private Region[] VisibleDockedItems
		{
			get
			{
				if (_visibleDockedItemsCache == null)
				{
					ArrayList arr = new ArrayList();
					for (int i = 0; i < _components.Count; ++i)
					{
						Region reg = _components[i] as Region;
						AlignmentDef alignment = (AlignmentDef)_alignmentArray[i];
						if (reg.Visible && !alignment.IsFloating)
							arr.Add(reg);
					}
					_visibleDockedItemsCache = (Region[])arr.ToArray(typeof(Region));
				}
				return _visibleDockedItemsCache;
			}
		}

		/// <summary>
		/// Arrays named vert/horz mean along and across the orientation. For example, in vertical
		/// orientation with height 300: a fixed 40 title, a plot with elasticity 1 and a fixed 30
		/// legend give 40, 0 and 30. That leaves 230, and the plot gets floor(230*1/1)=230, so the
		/// children sit at 0, 40 and 270.
		/// </summary>
		public void RecalcLayout(MeasuringDevice device, RectangleF layoutRect)
		{
			Region[] regions = VisibleDockedItems;
			int count = regions.Length;

			float[] sizeInOrientation = new float[count];
			float[] sizeAcrossOrientation = new float[count];
			float[] vertElasticity = new float[count];
			float[] horzElasticity = new float[count];
			float[] fRatio = new float[count];

			for (int i = 0; i < count; i++)
			{
				Region reg = regions[i];
				AlignmentDef alignment = (AlignmentDef)_alignmentArray[_components.IndexOf(reg)];

				if (_orientation == Orientation.Vertical)
				{
					sizeInOrientation[i] = reg.MinSize.Height;
					sizeAcrossOrientation[i] = Math.Min(reg.MinSize.Width, layoutRect.Width);
					vertElasticity[i] = reg.VerticalElasticity;
					horzElasticity[i] = reg.HorizontalElasticity;
				}
				else
				{
					sizeInOrientation[i] = reg.MinSize.Width;
					sizeAcrossOrientation[i] = Math.Min(reg.MinSize.Height, layoutRect.Height);
					// In horizontal orientation the horizontal elasticity is the along-orientation
					// one, so the roles swap.
					vertElasticity[i] = reg.HorizontalElasticity;
					horzElasticity[i] = reg.VerticalElasticity;
				}

				// The ratio cap only applies to children with no elasticity along the orientation.
				fRatio[i] = (vertElasticity[i] == 0) ? alignment.MaxWidthRatio : 0;
			}

			float vertSizeLeft, vertSize, horzSize, elast;

			if (_orientation == Orientation.Vertical)
			{
				vertSizeLeft = vertSize = layoutRect.Height;
				horzSize = layoutRect.Width;
				elast = VerticalElasticity;
			}
			else
			{
				vertSizeLeft = vertSize = layoutRect.Width;
				horzSize = layoutRect.Height;
				elast = HorizontalElasticity;
			}

			for (int i = 0; i < count; ++i)
			{
				if (vertElasticity[i] == 0)
				{
					if (fRatio[i] > 0)
						sizeInOrientation[i] = Math.Min(sizeInOrientation[i], vertSize * fRatio[i]);
				}
				else
				{
					// Elastic children start at zero and get a size only from the space left over.
					sizeInOrientation[i] = 0;
				}

				vertSizeLeft -= sizeInOrientation[i];
			}

			// For example, height 60 with two fixed children of 40 leaves -20. The factor
			// 60/80=0.75 shrinks both to 30, and elastic children stay 0.
			if (vertSizeLeft < 0) // Shrink
			{
				//shrink objects to fit
				float fRatioSt = vertSize / (vertSize - vertSizeLeft);
				for (int i = 0; i < count; ++i)
					sizeInOrientation[i] *= fRatioSt;
			}
			else if (vertSizeLeft > 0) //Expand
			{
				for (int i = 0; i < count; ++i)
				{
					if (vertElasticity[i] > 0)
						sizeInOrientation[i] = (float)Math.Floor(vertSizeLeft * vertElasticity[i] / elast);
				}
			}

			// Built as if the orientation were horizontal: X runs along it and Y across it. It is
			// swapped below for vertical layouts.
			RectangleF nextRect = RectangleF.Empty;

			RectangleF plotAreaRect = RectangleF.Empty;
			for (int i = 0; i < count; ++i)
			{
				nextRect.Width = sizeInOrientation[i]; //width = height

				// Elastic children fill the cross size. Fixed ones keep their clamped minimum and
				// are placed Near, Center or Far.
				if (horzElasticity[i] > 0)
				{
					nextRect.Y = 0;
					nextRect.Height = horzSize;
				}
				else
				{
					nextRect.Y = 0;
					nextRect.Height = sizeAcrossOrientation[i];

					AlignmentDef alignment = (AlignmentDef)_alignmentArray[_components.IndexOf(regions[i])];
					//alignment only for objects that are fixed in size
					if (alignment.Alignment != Alignment.Near)
					{
						switch (alignment.Alignment)
						{
							case Alignment.Center:
								nextRect.Y = (horzSize - nextRect.Height) / 2;
								break;
							case Alignment.Far:
								nextRect.Y = (horzSize - nextRect.Height);
								break;
						}
					}					
				}
				RectangleF rectToSet = nextRect;
				if (_orientation == Orientation.Vertical)
				{
					// Swaps X and Y and width and height to move the horizontal-style rectangle
					// into vertical orientation.
					rectToSet = new RectangleF(rectToSet.Y, rectToSet.X, rectToSet.Height, rectToSet.Width);
				}
				rectToSet.Offset(layoutRect.Location);
				regions[i].SetBoundRect(device, rectToSet);

				// If several plot areas exist, the last one sets where floating children go.
				if (regions[i] is PlotArea)
					plotAreaRect = (regions[i] as PlotArea).OutputRectangle;

				nextRect.X += nextRect.Width; //width = height
			}
			if (!plotAreaRect.IsEmpty)
				LayoutFloatingItems(device, plotAreaRect);
			else
				LayoutFloatingItems(device, layoutRect);
		}

		/// <summary>
		/// A floating child shrinks only if its size plus margin is more than 5 px over the space.
		/// For example, width 100, minimum 110 and margin 10 gives 120 &gt; 105, so the width
		/// becomes 90. A minimum of 103 with no margin is kept and overflows. The result is floored
		/// and never below 2.
		/// </summary>
		private void LayoutFloatingItems(MeasuringDevice device, RectangleF layoutRect)
		{
			Region[] regions = VisibleItems;

			foreach (Region reg in regions)
			{
				AlignmentDef alignment = (AlignmentDef)_alignmentArray[_components.IndexOf(reg)];
				if (alignment.IsFloating)
				{
					SizeF sz = SizeF.Empty;
					sz.Width = Math.Max((float)Math.Floor(reg.MinSize.Width + alignment.MarginX > (layoutRect.Width + SHRINK_PIXEL_THRESHOLD) ? layoutRect.Width - alignment.MarginX : reg.MinSize.Width), MIN_OBJ_SIZE);
					sz.Height = Math.Max((float)Math.Floor(reg.MinSize.Height + alignment.MarginY > (layoutRect.Height + SHRINK_PIXEL_THRESHOLD) ? layoutRect.Height - alignment.MarginY : reg.MinSize.Height), MIN_OBJ_SIZE);

					RectangleF rect = new RectangleF(layoutRect.Location, sz);

					// Auto counts as top-left. Center, Top and Bottom get no horizontal offset
					// here and are centered further down.
					if (alignment.FloatingAlignment == ItemAlignment.Auto || alignment.FloatingAlignment == ItemAlignment.Left ||
						alignment.FloatingAlignment == ItemAlignment.BottomLeft || alignment.FloatingAlignment == ItemAlignment.TopLeft)
						rect.Offset(alignment.MarginX, 0);
					else if (alignment.FloatingAlignment == ItemAlignment.Right ||
						alignment.FloatingAlignment == ItemAlignment.BottomRight || alignment.FloatingAlignment == ItemAlignment.TopRight)
						rect.Offset(layoutRect.Width - rect.Width - alignment.MarginX, 0);

					if (alignment.FloatingAlignment == ItemAlignment.Auto || alignment.FloatingAlignment == ItemAlignment.Top ||
						alignment.FloatingAlignment == ItemAlignment.TopLeft || alignment.FloatingAlignment == ItemAlignment.TopRight)
						rect.Offset(0, alignment.MarginY);
					else if (alignment.FloatingAlignment == ItemAlignment.Bottom ||
						alignment.FloatingAlignment == ItemAlignment.BottomRight || alignment.FloatingAlignment == ItemAlignment.BottomLeft)
						rect.Offset(0, layoutRect.Height - rect.Height - alignment.MarginY);

					// Left, Right and Center have no vertical offset above, so they are centered
					// vertically here.
					if (alignment.FloatingAlignment == ItemAlignment.Left || alignment.FloatingAlignment == ItemAlignment.Right || alignment.FloatingAlignment == ItemAlignment.Center)
						rect.Offset(0, (layoutRect.Height - rect.Height) / 2);
					if (alignment.FloatingAlignment == ItemAlignment.Top || alignment.FloatingAlignment == ItemAlignment.Bottom || alignment.FloatingAlignment == ItemAlignment.Center)
						rect.Offset((layoutRect.Width - rect.Width) / 2, 0);

					// Snaps to whole pixels by flooring the position and rounding the size up, so
					// the child is never smaller than computed.
					rect.Location = new PointF((float)Math.Floor(rect.Left), (float)Math.Floor(rect.Top));
					rect.Width = (float)Math.Ceiling(rect.Width);
					rect.Height = (float)Math.Ceiling(rect.Height);
					reg.SetBoundRect(device, rect);
				}
			}
		}

		/// <summary>
		/// Docked children add up along the orientation and take the maximum across it. Floating
		/// children count their size plus both margins. For example, horizontal docked 50x20 and
		/// 30x40 give a dock size of 80x40, and a floating 60x10 with margins 5 needs 70x20, so
		/// MinSize is 80x40.
		/// </summary>
		public void Prepare(MeasuringDevice device)
		{
			ClearCachedData();
			float w = 0, h = 0, floatingW = 0, floatingH = 0;

			foreach (Region reg in VisibleItems)
			{
				reg.Prepare(device);
				SizeF minSize = reg.MinSize;
				AlignmentDef alignment = (AlignmentDef)_alignmentArray[_components.IndexOf(reg)];

				if (alignment.IsFloating)
				{
					// Margins are counted on both sides, while LayoutFloatingItems offsets by one
					// margin from the edge it is aligned to.
					floatingW = Math.Max(floatingW, minSize.Width + (2 * alignment.MarginX));
					floatingH = Math.Max(floatingH, minSize.Height + (2 * alignment.MarginY));
				}
				else if (_orientation == Orientation.Horizontal)
				{
					w += minSize.Width;
					h = Math.Max(h, minSize.Height);
				}
				else
				{
					w = Math.Max(w, minSize.Width);
					h += minSize.Height;
				}
			}

			_minDockSize = new SizeF(w, h);
			_minSize = new SizeF(Math.Max(w, floatingW), Math.Max(h, floatingH));
		}

		/// <summary>
		/// Returns false for a region that was never added to this layout.
		/// </summary>
		public bool IsObjectFloating(Region region)
		{
			int idx = _components.IndexOf(region);
			return idx >= 0 && ((AlignmentDef)_alignmentArray[idx]).IsFloating;
		}

		#endregion

		#region Private interface
		/// <summary>
		/// Along the orientation the children's elasticities add up; across it the smallest one
		/// wins.
		/// </summary>
		public float VerticalElasticity
		{
			get
			{
				float f;
				if (_orientation == Orientation.Vertical)
				{
					f = 0;
					Region[] regions = VisibleDockedItems;
					foreach (Region reg in regions)
						f += reg.VerticalElasticity;
				}
				else
				{
					f = MAX_ELASTICITY;
					Region[] regions = VisibleDockedItems;
					foreach (Region reg in regions)
						f = Math.Min(f, reg.VerticalElasticity);
				}
				return f;
			}
		}

		/// <summary>
		/// Mirror of VerticalElasticity: the minimum across a vertical layout, the sum along a
		/// horizontal one.
		/// </summary>
		public float HorizontalElasticity
		{
			get
			{
				float f;
				if (_orientation == Orientation.Vertical)
				{
					f = MAX_ELASTICITY;
					Region[] regions = VisibleDockedItems;
					foreach (Region reg in regions)
						f = Math.Min(f, reg.HorizontalElasticity);
				}
				else
				{
					f = 0;
					Region[] regions = VisibleDockedItems;
					foreach (Region reg in regions)
						f += reg.HorizontalElasticity;
				}
				return f;
			}
		}
		#endregion
		#region Nested types
		internal enum Orientation
		{
			Vertical,
			Horizontal
		}

		internal enum Alignment
		{
			Near,
			Center,
			Far
		}
		#endregion
	}
}
