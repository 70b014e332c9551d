using System.Collections;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents chart layer. Consists of plot area, axes and series.
	/// </summary>
	/// <remarks>
	/// <para>Based on dual Axis. Has Z-coordinate.</para>
	/// </remarks>
	internal sealed class ChartLayer2 : AntiAliasedObject
	{
		private SeriesViewCollection2 seriesViews;
		private Plot3D plotArea;
		private ChartAxis2 xAxis;
		private ChartAxis2 yAxis;
		private float zPosition;
		private ChartSeriesBase2 renderer; // default/calculated renderer
		private MarkerLayout markerData;
		private bool visible = true;
		
		internal float depth;
		internal float depthScale;

		/// <summary>
		/// Creates an instance of the ChartLayer2 class.
		/// </summary>
		/// <param name="axisX">X-axis.</param>
		/// <param name="axisY">Y-axis.</param>
		/// <param name="z">Z-coordinate.</param>
		public ChartLayer2(ChartAxis2 axisX, ChartAxis2 axisY, float z)
			: base()
		{			
			xAxis = axisX;
			yAxis = axisY;
			 zPosition = z;
		}

		#region Properties

		/// <summary>
		/// Gets or sets a plot area.
		/// </summary>
		public Plot3D PlotArea
		{
			get
			{
				return plotArea;
			}

			set
			{
				plotArea = value;
			}
		}

		/// <summary>
		/// Gets markers.
		/// </summary>
		public MarkerLayout MarkerData
		{
			get
			{
				// The marker cache is created lazily, and Prepare discards it so that it is
				// rebuilt for the current series set.
				if (this.markerData == null)
					this.markerData = new MarkerLayout( this );
				return this.markerData;
			}
		}

	    public ChartSeriesBase2 Renderer {
	        get { return this.renderer; }
	        set {
	            this.renderer = value;
	            // Assigning null throws here, because the renderer must be attached back to this
	            // layer.
	            this.renderer.AttachLayer(this);
	        }
	    }

	    /// <summary>
		/// Gets and sets series visibility.
		/// </summary>
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				this.visible = value;
			}
		}

		/// <summary>
		/// Gets X axis.
		/// </summary>
		public ChartAxis2 AxisX
		{
			get
			{
				return xAxis;
			}
		}

		/// <summary>
		/// Gets Y axis.
		/// </summary>
		public ChartAxis2 AxisY
		{
			get
			{
				return yAxis;
			}
		}
		
		/// <summary>
		/// Gets and sets Z-coordinate.
		/// </summary>
		public float Z
		{
			get
			{
				return zPosition;
			}
			set
			{
				zPosition = value;
			}
		}

		/// <summary>
		/// Lazy created list of series to draw in this layer.
		/// </summary>
		public SeriesViewCollection2 SeriesViews
		{
			get
			{
				return this.seriesViews ?? (this.seriesViews = new SeriesViewCollection2(this));
			}
		}

		#endregion

		/// <summary>
		/// Measures the object.
		/// </summary>
		/// <param name="device">Renderer device.</param>
		public void Prepare(ChartPlane device)
		{
			// The cache is cleared first so that MarkerLayout reallocates its arrays to the
			// current series and point counts before they are measured.
			this.markerData = null;
			this.MarkerData.Prepare( device );
			// Renderer must be set before Prepare is called, because there is no null check here.
			this.renderer.Prepare(device);
		}

		/// <summary>
		/// Draws the chart.
		/// </summary>
		/// <param name="device">Renderer device.</param>
		/// <param name="z">Z-coordinate.</param>
		/// <param name="zDepth">The actual amount of deep.</param>
		/// <param name="zScaleFactor">Scale factor applied to the depth.</param>
		public void Draw(ProjectedDeviceBase device, float z, float zDepth, float zScaleFactor)
		{
			if (Renderer == null)
				return; // nothing to draw
			if (!this.Visible)
				return;
			this.depth = zDepth;
			this.depthScale = zScaleFactor;
			// The drawing plane sits at depth z scaled by the factor and is spanned by the two
			// axis vectors.
			device.SetPlane( Vector3d.OrtZ * z * zScaleFactor, AxisX.AxisWorldVector, AxisY.AxisWorldVector );
			using (new ProjectedDeviceBase.StateScope(device))
			{
				// The color change stays inside the state scope and is undone when the scope is
				// disposed.
				device.PreserveColor2 = true;
				try
				{
					this.Renderer.Draw( device );
				}
				catch (System.Exception e)
				{
					// A failure in one layer's renderer is logged and swallowed, so the remaining
					// layers still draw.
					Trace.TraceError( e.ToString() );
				}
			}
		}

		/// <summary>
		/// Returns text labels for points.
		/// </summary>
		/// <param name="view">View of the series.</param>
		/// <param name="pointIndex">Index of the point.</param>
		/// <param name="format">The format label.</param>
		public string GetLabelText(SeriesView2 view, int pointIndex, string format)
		{
			string label = string.Empty;
			if (view.PointLabelProvider != null)
			{
				// The format argument is ignored. The label comes only from the view's provider,
				// and is empty when there is none.
				label = view.PointLabelProvider.GetPointName( pointIndex ).ToString();
			}
			return label;
		}

		/// <summary>
		/// Chart series renderer comparer.
		/// </summary>
		internal class LayerZComparer : IComparer
		{
			private int direction = 1;

			/// <summary>
			/// Creates an instance of the LayerZComparer class.
			/// </summary>
			/// <param name="accending">The sequence of sorting: true - ascending; false - descending.</param>
            public LayerZComparer( bool accending )
			{
				this.direction = accending ? 1 : -1;
			}

			/// <summary>
			/// Compares the layers by their Z-coordinate.
			/// </summary>
			/// <param name="x">All the necessary characteristics of the plot.</param>
			/// <param name="y">Another plot.</param>
			public int Compare( object x, object y )
			{
				ChartLayer2 c1 = x as ChartLayer2;
				ChartLayer2 c2 = y as ChartLayer2;
				// Null entries sort before any layer, regardless of direction.
				if (c1 == null)
					return -1;
				if (c2 == null)
					return 1;
				// Sign keeps the result in the range -1 to 1. A NaN Z difference makes Math.Sign
				// throw.
				return this.direction * System.Math.Sign( c1.Z - c2.Z );
			}
		}
	}
}
