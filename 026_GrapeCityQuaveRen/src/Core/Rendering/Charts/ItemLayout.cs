/*
 * Arranges a host block's child blocks along one axis: docked children are placed one after
 * another along that axis, and floating children are pinned inside a rectangle by their alignment
 * and margins. Each child is stored in a collection, and its FloatingLabelOptions are kept in a
 * table under the same index. Prepare must run first: it prepares every visible child and combines
 * their minimum sizes into MinSize and MinDockSize. RecalcLayout then splits a given rectangle
 * among the docked children by minimum size and elasticity. After that it places the floating
 * children, inside a docked Plot3D's plot bounds when there is one.
 */
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using System;
using System.Collections;
using System.Drawing;
using ChartAlignment = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using LayoutDevice = GrapeCity.QuaveRen.Core.Rendering.Charts.ChartPlane;
    internal sealed class ItemLayout
    {
        /// <summary>
        /// Axis along which docked children are stacked: Vertical stacks them top to bottom,
        /// Horizontal left to right.
        /// </summary>
        internal enum Orientation
        {
            Vertical,
            Horizontal
        }
        /// <summary>
        /// Cross-axis placement for a docked child that does not stretch across the layout:
        /// RecalcLayout puts Near at the start, Center in the middle and Far at the end.
        /// </summary>
        internal enum Alignment
        {
            Near,
            Center,
            Far
        }
        private const float MaxElasticity = 1000f;
        private const int FloatingTolerance = 5;
        private const int MinFloatingSize = 2;
        private SizeF _minSize;
        private ChartAreaCollection _components;
        private Orientation _orientation;
        /// <summary>
        /// Options for each child, keyed by the index the child got in _components when it was
        /// added; every lookup goes through _components.IndexOf, so both must stay in step.
        /// </summary>
        private Hashtable _alignments;
        /// <summary>
        /// Minimum size of the docked children alone; MinSize also covers the floating ones.
        /// </summary>
        private SizeF _minDockSize = Size.Empty;
        private ChartBlock _host;
        /// <summary>
        /// Lazily built arrays; ResetCache clears them when a child is added or Prepare starts.
        /// </summary>
        private ChartBlock[] _visibleItems;
        private ChartBlock[] _dockedItems;
        private ItemLayout(ChartBlock host, Orientation orientation)
        {
            _components = new ChartAreaCollection();
            _orientation = orientation;
            _alignments = new Hashtable();
            _host = host;
        }
        /// <summary>
        /// Assigns the new layout to the region's Layout, so later calls through region.Layout
        /// reach this instance.
        /// </summary>
        public static ItemLayout CreateLayout(ChartBlock region, Orientation orientation)
        {
            var layout = new ItemLayout(region, orientation);
            region.Layout = layout;
            return layout;
        }
        public Orientation LayoutOrientation => _orientation;

        public ChartBlock Host => _host;

        public SizeF MinSize => _minSize;

        public SizeF MinDockSize => _minDockSize;

        /// <summary>
        /// Adds a child with its options, or only replaces the options when the child is already
        /// present; only a newly added child gets Host as its parent. Returns this so calls can be
        /// chained.
        /// </summary>
        public ItemLayout AddComponent(ChartBlock component, FloatingLabelOptions alignment)
        {
            var componentIndex = _components.IndexOf(component);
            if (componentIndex < 0)
            {
                var index = _components.Add(component);
                component.Parent = Host;
                _alignments[index] = alignment;
            }
            else
                _alignments[componentIndex] = alignment;
            // The cached visible and docked arrays may now be out of date.
            ResetCache();
            return this;
        }
        public ItemLayout AddComponent(ChartBlock component, Alignment alignment)
        {
            AddComponent(component, new FloatingLabelOptions(alignment));
            return this;
        }
        public ItemLayout AddComponent(ChartBlock component)
        {
            AddComponent(component, new FloatingLabelOptions());
            return this;
        }
        private void ResetCache()
        {
            _visibleItems = null;
            _dockedItems = null;
        }
        /// <summary>
        /// Visible children in insertion order, computed on first use after a reset; a Visible
        /// change after that is not seen until ResetCache runs, which Prepare does.
        /// </summary>
        public ChartBlock[] VisibleItems
        {
            get
            {
                if (_visibleItems == null)
                {
                    var list = new ArrayList();
                    foreach (ChartBlock item in _components)
                    {
                        if (item.Visible)
                            list.Add(item);
                    }
                    _visibleItems = (ChartBlock[])list.ToArray(typeof(ChartBlock));
                }
                return _visibleItems;
            }
        }
        /// <summary>
        /// Visible children whose options are not floating; these are the only children
        /// RecalcLayout sizes along the axis.
        /// </summary>
        private ChartBlock[] DockedItems
        {
            get
            {
                if (_dockedItems == null)
                {
                    var list = new ArrayList();
                    for (var i = 0; i < _components.Count; i++)
                    {
                        var item = _components[i] as ChartBlock;
                        var alignment = (FloatingLabelOptions)_alignments[i];
                        if (item.Visible && !alignment.IsFloating)
                            list.Add(item);
                    }
                    _dockedItems = (ChartBlock[])list.ToArray(typeof(ChartBlock));
                }
                return _dockedItems;
            }
        }
        /// <summary>
        /// Recalculate the rectangles to fit into passed rect.
        /// </summary>
        public void RecalcLayout(LayoutDevice device, RectangleF layoutRect)
        {
            // Arrays here use the layout axis as the main direction: minSizes and elasticities run
            // along it, minSizesH and elasticitiesH across it. Vertical layouts are transposed
            // only when each rectangle is built.
            var itemsToProccess = DockedItems;
            var list = itemsToProccess;
            var count = list.Length;
            var minSizes = new float[count];
            var minSizesH = new float[count];
            var elasticities = new float[count];
            var elasticitiesH = new float[count];
            var maxSizeRatios = new float[count];
            float layoutSideSize, layoutOtherSideSize, elasticity, pixelsToShare;
            if (LayoutOrientation == Orientation.Vertical)
            {
                layoutSideSize = layoutRect.Height;
                layoutOtherSideSize = layoutRect.Width;
                // The layout's own elasticity along its axis is the sum of its docked children's
                // elasticities there, so the floored shares below add up to at most the free
                // space.
                elasticity = VerticalElasticity;
            }
            else
            {
                layoutSideSize = layoutRect.Width;
                layoutOtherSideSize = layoutRect.Height;
                elasticity = HorizontalElasticity;
            }

            // calc min sizes and elasticities and max sizes
            for (int i = 0; i < count; ++i)
            {
                ChartBlock item = list[i];
                var alignment = (FloatingLabelOptions)_alignments[_components.IndexOf(item)];

                if (LayoutOrientation == Orientation.Vertical)
                {
                    minSizes[i] = item.MinSize.Height;
                    // Cross-axis size is capped at the rectangle, so no child is made wider across
                    // than the layout.
                    minSizesH[i] = Math.Min(item.MinSize.Width, layoutRect.Width);
                    elasticities[i] = item.VerticalElasticity;
                    elasticitiesH[i] = item.HorizontalElasticity;
                }
                else
                {
                    minSizes[i] = item.MinSize.Width;
                    minSizesH[i] = Math.Min(item.MinSize.Height, layoutRect.Height);
                    elasticities[i] = item.HorizontalElasticity;
                    elasticitiesH[i] = item.VerticalElasticity;
                }
                // MaxWidthRatio only limits rigid children; elastic children get no cap.
                if (elasticities[i] == 0)
                    maxSizeRatios[i] = alignment.MaxWidthRatio;
                else
                    maxSizeRatios[i] = 0;
            }

            pixelsToShare = layoutSideSize;

            // apply max size limitations
            for (int i = 0; i < count; ++i)
                if (elasticities[i] == 0)
                {
                    // A rigid child may take at most this fraction of the axis: ratio 0.25 on a
                    // 400-long axis caps a minimum of 150 at 100.
                    if (maxSizeRatios[i] > 0)
                        minSizes[i] = Math.Min(minSizes[i], layoutSideSize * maxSizeRatios[i]);
                }
                else
                    // elastic items will not stretch till max min sizes calculated
                    minSizes[i] = 0;


            // calculate additional pixels 
            for (int i = 0; i < count; ++i)
                pixelsToShare -= minSizes[i];


            // allocate additional pixels (share it among elastic controls)
            float coefficient;
            // When rigid sizes overflow, all sizes are scaled by side/total: 100 available with
            // rigid sizes 60 and 80 gives factor 100/140, so 42.9 and 57.1, while elastic children
            // stay at 0. When space is left, each elastic child gets its floored share: 60 free
            // with elasticities 1 and 2 gives 20 and 40. With no elastic child, the leftover space
            // stays unused.
            if (pixelsToShare < 0)
            {
                // if we have less pixels, shrink widths
                coefficient = layoutSideSize / (layoutSideSize - pixelsToShare);
                for (int i = 0; i < count; ++i)
                    minSizes[i] *= coefficient;
            }
            else if (pixelsToShare > 0)
            {
                for (int i = 0; i < count; ++i)
                    if (elasticities[i] > 0)
                        minSizes[i] = (float)Math.Floor(pixelsToShare * elasticities[i] / elasticity);
            }

            // setup rects
            RectangleF componentRect = RectangleF.Empty;
            RectangleF footerRect = RectangleF.Empty;
            for (int i = 0; i < count; ++i)
            {
                componentRect.Width = minSizes[i];
                // Children that are elastic across the axis fill the whole cross size; the others
                // keep their capped minimum and are placed by their alignment.
                if (elasticitiesH[i] > 0)
                {
                    componentRect.Y = 0;
                    componentRect.Height = layoutOtherSideSize;
                }
                else
                {
                    // set alignment
                    componentRect.Y = 0;
                    componentRect.Height = minSizesH[i];
                    var alignment = (FloatingLabelOptions)_alignments[_components.IndexOf(itemsToProccess[i])];
                    if (alignment.Alignment != Alignment.Near)
                    {
                        if (alignment.Alignment == Alignment.Center)
                            componentRect.Y = (layoutOtherSideSize - componentRect.Height) / 2;
                        else if (alignment.Alignment == Alignment.Far)
                            componentRect.Y = layoutOtherSideSize - componentRect.Height;
                    }
                }

                var workRect = componentRect;

                // componentRect is built as if the layout were horizontal; for vertical layouts,
                // swapping X with Y and width with height turns it into a column with children
                // stacked downward.
                if (LayoutOrientation == Orientation.Vertical)
                    // chage direction
                    workRect = new RectangleF(workRect.Y, workRect.X, workRect.Height, workRect.Width);

                workRect.Offset(layoutRect.Location);
                itemsToProccess[i].SetBoundRect(device, workRect);

                // The last docked Plot3D's plot bounds become the area for floating children, so
                // they sit over the plot rather than over the whole layout.
                if (itemsToProccess[i] is Plot3D)
                {
                    footerRect = (itemsToProccess[i] as Plot3D).PlotBounds;
                }
                // The next child starts where this one ends along the axis.
                componentRect.X += componentRect.Width;
            }

            if (!footerRect.IsEmpty)
            {
                AlignBottom(device, footerRect);
            }
            else
                AlignBottom(device, layoutRect);

        }

        /// <summary>
        /// Places every visible floating child inside layoutRect by its FloatingAlignment and
        /// margins; docked children are skipped.
        /// </summary>
        private void AlignBottom(LayoutDevice device, RectangleF layoutRect)
        {
            var itemToProccess = VisibleItems;

            foreach (var item in itemToProccess)
            {
                var alignment = (FloatingLabelOptions)_alignments[_components.IndexOf(item)];
                // process floating only
                if (!alignment.IsFloating)
                    continue;

                // calculate position
                SizeF floatingMinSize = SizeF.Empty;

                // A child is shrunk to the area minus its margin only when its size plus margin
                // exceeds the area by more than 5. The result is then floored and kept at least 2.
                // Area 100, minimum 110 and margin 10 give 120 > 105, so the width is 90; a
                // minimum of 103 stays 103. Height works the same way.
                floatingMinSize.Width =
                    Math.Max((float)Math.Floor(item.MinSize.Width + alignment.MarginX > (layoutRect.Width + 5) ?
                    layoutRect.Width - alignment.MarginX : item.MinSize.Width), 2);
                floatingMinSize.Height =
                    Math.Max((float)Math.Floor(item.MinSize.Height + alignment.MarginY > (layoutRect.Height + 5) ?
                    layoutRect.Height - alignment.MarginY : item.MinSize.Height), 2);

                RectangleF rect = new RectangleF(layoutRect.Location, floatingMinSize);

                // Horizontal placement: the enum's default value and the left variants are inset
                // by MarginX from the left edge, the right variants by MarginX from the right
                // edge.
                if (alignment.FloatingAlignment == default(ChartAlignment) || alignment.FloatingAlignment == ChartAlignment.Left || alignment.FloatingAlignment == ChartAlignment.BottomLeft || alignment.FloatingAlignment == ChartAlignment.TopLeft)
                {
                    rect.Offset(alignment.MarginX, 0);
                }
                else if (alignment.FloatingAlignment == ChartAlignment.Right || alignment.FloatingAlignment == ChartAlignment.BottomRight || alignment.FloatingAlignment == ChartAlignment.TopRight)
                {
                    rect.Offset(layoutRect.Width - rect.Width - alignment.MarginX, 0);
                }

                // Vertical placement mirrors this with MarginY: the default and top variants are
                // measured from the top, the bottom variants from the bottom.
                if (alignment.FloatingAlignment == default(ChartAlignment) || alignment.FloatingAlignment == ChartAlignment.Top || alignment.FloatingAlignment == ChartAlignment.TopLeft || alignment.FloatingAlignment == ChartAlignment.TopRight)
                {
                    rect.Offset(0, alignment.MarginY);
                }
                else if (alignment.FloatingAlignment == ChartAlignment.Bottom || alignment.FloatingAlignment == ChartAlignment.BottomRight || alignment.FloatingAlignment == ChartAlignment.BottomLeft)
                {
                    rect.Offset(0, layoutRect.Height - rect.Height - alignment.MarginY);
                }

                // Left, Right and Center are centered vertically, and Top, Bottom and Center
                // horizontally, so Center ends up in the middle of the area both ways.
                if (alignment.FloatingAlignment == ChartAlignment.Left || alignment.FloatingAlignment == ChartAlignment.Right || alignment.FloatingAlignment == ChartAlignment.Center)
                {
                    rect.Offset(0, (layoutRect.Height - rect.Height) / 2);
                }

                if (alignment.FloatingAlignment == ChartAlignment.Top || alignment.FloatingAlignment == ChartAlignment.Bottom || alignment.FloatingAlignment == ChartAlignment.Center)
                {
                    rect.Offset((layoutRect.Width - rect.Width) / 2, 0);
                }
                // Position is rounded down and size rounded up to whole units, so the block starts
                // on a whole unit and still covers its computed size.
                rect.Location = new PointF((float)Math.Floor(rect.Left), (float)Math.Floor(rect.Top));
                rect.Width = (float)Math.Ceiling(rect.Width);
                rect.Height = (float)Math.Ceiling(rect.Height);

                item.SetBoundRect(device, rect);
            }
        }

        /// <summary>
        /// Prepares every visible child so its MinSize is current, then computes this layout's
        /// minimums. Docked children add up along the axis and take the largest size across it.
        /// Floating children need their size plus a margin on both sides and can only raise the
        /// result. Horizontal example: docked 30x10 and 40x20 plus a floating 20x50 with margins of
        /// 5 give MinDockSize 70x20 and MinSize 70x60.
        /// </summary>
        public void Prepare(LayoutDevice device)
        {
            // Cleared first so the visible list reflects the current Visible flags.
            ResetCache();

            float minSizeX1 = 0;
            float minSizeY1 = 0;

            float minSizeX = minSizeX1;
            float minSizeY = minSizeY1;

            float floatingMinSizeX = 0;
            float floatingMinSizeY = 0;

            var components = VisibleItems;
            for (var i = 0; i < components.Length; i++)
            {
                var component = components[i];
                component.Prepare(device);

                var compSize = component.MinSize;

                var alignment = (FloatingLabelOptions)_alignments[_components.IndexOf(component)];
                if (alignment.IsFloating)
                {
                    floatingMinSizeX = Math.Max(floatingMinSizeX, compSize.Width + (2 * alignment.MarginX));
                    floatingMinSizeY = Math.Max(floatingMinSizeY, compSize.Height + (2 * alignment.MarginY));
                }
                else
                    if (_orientation == Orientation.Horizontal)
                {
                    minSizeX += compSize.Width;
                    minSizeY = Math.Max(minSizeY, compSize.Height);
                }
                else
                {
                    minSizeX = Math.Max(minSizeX, compSize.Width);
                    minSizeY += compSize.Height;
                }
            }
            _minDockSize = new SizeF(minSizeX, minSizeY);
            _minSize = new SizeF(Math.Max(minSizeX, floatingMinSizeX), Math.Max(minSizeY, floatingMinSizeY));
        }

        /// <summary>
        /// Returns false for a block that was never added.
        /// </summary>
        public bool IsObjectFloating(ChartBlock region)
        {
            int componentIndex = _components.IndexOf(region);
            if (componentIndex >= 0)
            {
                return ((FloatingLabelOptions)_alignments[componentIndex]).IsFloating;
            }
            return false;
        }

        /// <summary>
        /// Along the layout's own axis the children share space, so their elasticities add up.
        /// Across it the layout stretches only as much as its least elastic docked child. The
        /// minimum starts at 1000, so a layout with no docked children reports 1000 across and 0
        /// along.
        /// </summary>
        public float VerticalElasticity
        {
            get
            {
                if (_orientation == Orientation.Vertical)
                {
                    var elasticity = 0f;
                    foreach (ChartBlock item in DockedItems)
                        elasticity += item.VerticalElasticity;
                    return elasticity;
                }
                else
                {
                    float elasticity = 1000f;
                    foreach (ChartBlock item in DockedItems)
                        elasticity = Math.Min(elasticity, item.VerticalElasticity);
                    return elasticity;
                }
            }
        }
        /// <summary>
        /// Same rule as VerticalElasticity with the axes swapped.
        /// </summary>
        public float HorizontalElasticity
        {
            get
            {
                if (_orientation == Orientation.Horizontal)
                {
                    var elasticity = 0f;
                    foreach (ChartBlock item in DockedItems)
                        elasticity += item.HorizontalElasticity;
                    return elasticity;
                }
                else
                {
                    float elasticity = 1000f;
                    foreach (ChartBlock item in DockedItems)
                        elasticity = Math.Min(elasticity, item.HorizontalElasticity);
                    return elasticity;
                }
            }
        }
    }
}
