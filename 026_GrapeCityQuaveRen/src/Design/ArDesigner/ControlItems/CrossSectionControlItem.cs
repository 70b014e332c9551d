/*
 * Base for controls that run from one section surface into its complementary surface, with Start
 * placed in one and End in the other. It lazily finds three surfaces in the DesignSurfaceView: the
 * current one for the section item this wrapper belongs to, the starting one for the control's
 * parent section, and the ending one as the complement of the start. Bounds maps both points to
 * designer coordinates through their own surfaces and back into the current surface's report
 * coordinates, then clamps the result to the visible part. Surfaces are cached once found and not
 * reset afterwards.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#nullable disable

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	internal abstract class CrossSectionControlItem : ArControlItem
	{
		private readonly DesignSurfaceView _designSurfaceView;

		private SectionSurface _startingSurface;

		private SectionSurface _endingSurface;

		private SectionSurface _currentSurface;

		protected CrossSectionControlItem(DesignSurfaceView designSurfaceView, ISectionItem sectionItem, CrossSectionControl crossSectionControl)
			: base(sectionItem, crossSectionControl)
		{
			// Checked after the base constructor, so the base null checks run first.
			if (designSurfaceView == null)
			{
				throw new ArgumentNullException(nameof(designSurfaceView));
			}

			this._designSurfaceView = designSurfaceView;
		}

		internal SectionSurface StartingSurface
		{
			get
			{
				// Cached once found; the fallback below runs only when the view has no surface for
				// the control's parent section.
				if (this._startingSurface == null)
				{
					this._startingSurface = this._designSurfaceView.GetSectionSurface((Section)this.ReportItem.Parent);

					if (this._startingSurface == null)
					{
						SectionSurface complementaryWorkSurface = this.CurrentSurface.GetComplementarySection();
						var surfaceToSectionDiff = this.CurrentSurface.DesignSurfaceView.Items.IndexOf(this.CurrentSurface);
						var complementToSectionDiff = this.CurrentSurface.DesignSurfaceView.Items.IndexOf(complementaryWorkSurface);

						// Determine which work surface should be the 'starting' surface by
						// finding the work surface with a smaller index than the other
						this._startingSurface = surfaceToSectionDiff < complementToSectionDiff
							? this.CurrentSurface
							: complementaryWorkSurface;
					}
				}

				return this._startingSurface;
			}
		}

		internal SectionSurface EndingSurface
		{
			get
			{
				// Resolved only after the starting surface is known; while either stays null,
				// Bounds returns RectangleF.Empty.
				if (this._endingSurface == null && this.StartingSurface != null)
				{
					this._endingSurface = this.StartingSurface.GetComplementarySection();
				}

				return this._endingSurface;
			}
		}

		internal SectionSurface CurrentSurface
		{
			get
			{
				if (this._currentSurface == null)
				{
					this._currentSurface = this._designSurfaceView.GetSectionSurface(this.Section);
				}

				return this._currentSurface;
			}
		}

		protected internal CrossSectionControl Control => (CrossSectionControl)this.ReportItem;

		public PointF Start => this.Control.Start;

		public PointF End => this.Control.End;

		/// <summary>
		/// X is always the min/max of Start.X and End.X; Y comes from the converted span, with the
		/// top no lower than the starting surface's bottom and the bottom no lower than the ending
		/// surface's bottom, and in the starting surface the top-left is taken directly from Start.
		/// </summary>
		public override RectangleF Bounds
		{
			get
			{
				if (this.StartingSurface == null || this.EndingSurface == null)
				{
					return RectangleF.Empty;
				}

				var start = this.StartingSurface.ToDesigner(this.Control.Start);
				var end = this.EndingSurface.ToDesigner(this.Control.End);
				var bounds = Rectangle.FromLTRB(start.X, start.Y, end.X, end.Y);
				var convertedBounds = this.CurrentSurface.ToReport(bounds);

				if (this.CurrentSurface == this.StartingSurface)
				{
					convertedBounds = RectangleF.FromLTRB(
						this.Control.Start.X,
						this.Control.Start.Y,
						convertedBounds.Right,
						convertedBounds.Bottom);
				}

				var currentBounds = this.CurrentSurface.ToReport(this.StartingSurface.Bounds);
				var endingBounds = this.CurrentSurface.ToReport(this.EndingSurface.Bounds);

				var leftX = Math.Min(this.Control.Start.X, this.Control.End.X);
				var rightX = Math.Max(this.Control.Start.X, this.Control.End.X);
				var topY = convertedBounds.Top > currentBounds.Bottom ? currentBounds.Bottom : convertedBounds.Top;
				var bottomY = convertedBounds.Bottom > endingBounds.Bottom
					? endingBounds.Bottom
					: convertedBounds.Bottom;

				// When both ends resolve to one surface, the bottom is extended to that surface's
				// bottom edge.
				if (this.EndingSurface == this.StartingSurface)
				{
					bottomY = currentBounds.Bottom;
				}

				return RectangleF.FromLTRB(leftX, topY, rightX, bottomY);
			}
		}
	}
}
