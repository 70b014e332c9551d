/*
 * Region is a chart area with an optional backdrop, border and child layout, and CoreChart is the
 * root region bound to a chart definition and a service provider. Prepare builds the minimum size
 * outward, from content size to the layout minimum and then to the border. SetBoundRect works
 * inward, deflating the given rectangle by the border before handing the inner rectangle to the
 * backdrop, the base and the layout. Draw paints the backdrop, then children, then the border, so
 * the border sits on top.
 */
using System;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Utility;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class Region : ChartObject
	{
		private Border _border;
		public Border Border
		{
			get{ return _border; }
			set{ _border = value; }
		}

		private Backdrop _backdrop;
		public Backdrop Backdrop
		{
			get{ return _backdrop; }
			set{ this._backdrop = value; }
		}

		private LayoutMgr _layout;
		public LayoutMgr Layout
		{
			get{ return _layout; }
			set{ _layout = value; }
		}

		private Region _parent;
		public Region Parent
		{
			get{ return _parent; }
			set{ _parent = value; }
		}

        public override void Draw(Graphics.DrawingDevice device, Graphics.IMeasurementsContext measurementsContext)
        {
            if (this.Backdrop != null)
				this.Backdrop.Draw(device, measurementsContext);

            if (Layout != null)
			{
				System.Collections.ArrayList floatings = new System.Collections.ArrayList();
				foreach (Region child in Layout.VisibleItems)
				{
					// Don't draw child if it's bounds don't exist
					if (child.BoundRect.Width <= 0 || child.BoundRect.Height <= 0)
						continue;

					// Floating children are collected and drawn after all docked ones, so they
					// appear above them.
					if (Layout.IsObjectFloating(child))
						floatings.Add(child);
					else
						child.Draw(device, measurementsContext);
				}

				foreach (ChartObject floating in floatings)
					floating.Draw(device, measurementsContext);
			}
			   
            if (Border != null)
				this.Border.Draw(device, measurementsContext);
        }

        public override void SetBoundRect(Graphics.MeasuringDevice device, RectangleF rc)
        {
			if (this.Border != null)
			{
				// The border keeps the full outer rectangle; rc is then deflated, so the backdrop,
				// the region's own bounds and the layout get only the inner area.
				this.Border.SetBoundRect(device, rc);
				this.Border.RecalcBoundRect(ref rc, true);
			}

			if (this.Backdrop != null)
				this.Backdrop.SetBoundRect(device, rc);

			base.SetBoundRect(device, rc);

			if (Layout != null)
				Layout.RecalcLayout(device, rc);
		}

		public override void Prepare(Graphics.MeasuringDevice device)
		{
			SizeF innerSize = this.calcInternalSize(device);
			// Content size is floored before the layout minimum applies. Example: content
			// 40.7x12.2 with a layout minimum of 30x20 gives 40x20. A weight-1 border with no
			// shadow then grows this to 42x22.
			innerSize.Width = (float)Math.Floor(innerSize.Width);
			innerSize.Height = (float)Math.Floor(innerSize.Height);
			if (Layout != null)
			{
				Layout.Prepare(device);
				SizeF minSize = Layout.MinSize;
				innerSize.Width = Math.Max(innerSize.Width, minSize.Width);
				innerSize.Height = Math.Max(innerSize.Height, minSize.Height);
			}
			if (this.Border != null)
			{
				RectangleF rect = new RectangleF(new PointF(0, 0), innerSize);
				this.Border.RecalcBoundRect(ref rect, false);
				innerSize = rect.Size;
			}
			_minSize = innerSize;
		}

		/// <summary>
		/// Default content size; subclasses override it to report their own.
		/// </summary>
		protected virtual SizeF calcInternalSize(Graphics.MeasuringDevice device)
		{
			return new SizeF(10, 10);
		}

		/// <summary>
		/// Comes from the layout when there is one, otherwise 0.
		/// </summary>
		public virtual float VerticalElasticity
		{
			get
			{
				if (_layout!=null)
					return _layout.VerticalElasticity;
				return 0;
			}
		}

		public virtual float HorizontalElasticity
		{
			get
			{
				if (_layout!=null)
					return _layout.HorizontalElasticity;
				return 0;
			}
		}

		/// <summary>
		/// Stays empty until Prepare runs.
		/// </summary>
		private SizeF _minSize = Size.Empty;
		public virtual SizeF MinSize
		{
			get { return _minSize; }
		}
	}
	
	internal sealed class CoreChart : Region
	{
		private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart _chart;
		private readonly IServiceProvider _services;

		public CoreChart(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart, IServiceProvider services)
		{
			if (chart == null)
				throw new ArgumentNullException("chart");
            if (services == null)
                throw new ArgumentNullException("services");

			_chart = chart;
			_services = services;
		}

		internal GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart Chart 
		{ get { return _chart; } }

		public IServiceProvider ServiceProvider 
		{ get { return _services; } }

		public override void SetBoundRect(Graphics.MeasuringDevice device, RectangleF rc)
		{
			// Leaves a 3.2% margin on each side. Example: 500x300 at the origin becomes 468x280.8
			// starting at (16, 9.6).
			RectangleF rcValue = RectangleF.Inflate(rc, - rc.Width * 0.032f, -rc.Height * 0.032f);
			base.SetBoundRect(device, rcValue);
		}

        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType Type => this._chart.Type;
    }
}
