/*
 * Describes a shaded band on a wall between two values of a primary axis, optionally limited to
 * some adjacent axes, and provides a typed collection to hold such bands. Prepare resolves
 * topLevelPrimaryAxis by following PlacementAxis links up to the root axis, or sets it to null
 * when no primary axis is set. Wall uses that root to decide whether a range belongs to it, so
 * Prepare must run before the wall draws. Wall then sets the band's bounds and draws it through
 * the Region base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    internal class WallRange : Region
    {
        private Axis primaryAxis = null;
        private bool drawOnTopOfGridLines = false;
        private double startValue;
        private double endValue;
        /// <summary>
        /// Empty by default, which makes the wall stretch the band across its whole other axis.
        /// </summary>
        AxesCollection adjacentAxes = new AxesCollection();
        
        internal Axis topLevelPrimaryAxis = null;

        public WallRange()
        {
        }

        public Axis PrimaryAxis
        {
            get {
                return primaryAxis;
            }
            set {
                primaryAxis = value;
            }
        }

        public double StartValue
        {
            get {
                return startValue;
            }
            set {
                startValue = value;
            }
        }

        public double EndValue
        {
            get {
                return endValue;
            }
            set {
                endValue = value;
            }
        }

        public AxesCollection AdjacentAxes
        {
            get
            {
                return adjacentAxes;
            }
            set
            {
                adjacentAxes = value;
            }
        }

        public bool DrawOnTopOfGridLines
        {
            get
            {
                return drawOnTopOfGridLines;
            }
            set
            {
                drawOnTopOfGridLines = value;
            }
        }

        public override void Prepare(MeasuringDevice device)
        {
            base.Prepare(device);
            // Reset on every Prepare, so a cleared PrimaryAxis leaves no stale root behind.
            topLevelPrimaryAxis = null;
            if (primaryAxis != null)
            {
                Axis axis = primaryAxis;
                // Follows the placement chain upward; for example, an axis placed on B, which is
                // placed on A, resolves to A.
                while (axis.PlacementAxis != null)
                    axis = axis.PlacementAxis;
                topLevelPrimaryAxis = axis;
            }
            if (Backdrop != null)
            {
                // Matches Wall, which sets the same Y inversion on its own backdrop before drawing
                // on the wall plane.
                this.Backdrop.GraphicsBackdrop.IsInvertedY = true;
            }
        }
    }

    internal class WallRanges : CollectionBase
	{
        public int Add(WallRange anObject)
        {
            return this.List.Add(anObject);
        }

        public void Remove(WallRange anObject)
        {
            this.List.Remove(anObject);
        }

        /// <summary>
        /// A method rather than an indexer; the cast throws if the stored item is not a WallRange.
        /// </summary>
        public WallRange Item(int index)
        {
            return (WallRange)this.List[index];
        }

        public int IndexOf(WallRange value)
        {
            return this.List.IndexOf(value);
        }
    }

}
