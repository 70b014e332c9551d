/*
 * Adds to the reversal settings a depth, kept at zero or more and starting at 10, and separate
 * backdrops for the front and the side. A negative depth is stored as 0.
 */
using System;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal sealed class ReversalBackdropStyle : ReversalStyle
    {
		private float depth = 10;
		public float Depth {
			get {
				return depth;
			}
			set {
				depth = Math.Max(0, value);
			}
		}

        private Backdrop frontBackdrop;
        public Backdrop FrontBackdrop
        {
            get { return frontBackdrop; }
            set { frontBackdrop = value; }
        }

        private Backdrop sideBackdrop;
        public Backdrop SideBackdrop
        {
            get { return sideBackdrop; }
            set { sideBackdrop = value; }
        }
    }
}
