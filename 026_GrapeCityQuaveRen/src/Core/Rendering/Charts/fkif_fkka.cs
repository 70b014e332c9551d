namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Typed list of the drawing primitives.
	/// </summary>
	internal class LayerCollection2 : System.Collections.CollectionBase
	{
		private Plot3D plotArea;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="parent">An instance of the PlotArea.</param>
		public LayerCollection2( Plot3D parent )
		{
			this.plotArea = parent;
		}

		/// <summary>
		/// Adds the specified item to this list.
		/// </summary>
		/// <param name="newLayer">The item to add.</param>
		/// <returns>The position of the given layer inside this list.</returns>
		public int Add( ChartLayer2 newLayer )
		{
			return this.List.Add( newLayer );
		}

		/// <summary>
		/// Removes specified item.
		/// </summary>
		/// <param name="layer">The item to remove.</param>
		public void Remove( ChartLayer2 layer )
		{
			this.List.Remove( layer );
		}

		/// <summary>
		/// Returns a item at a specified index.
		/// </summary>
		/// <param name="index"> Index of the item.</param>
		/// <returns >The item at the specified index.</returns>
		public ChartLayer2 Item( int index )
		{
			return (ChartLayer2)this.List[index];
		}

		/// <summary>
		/// Returns an index of the given item in the list.
		/// </summary>
		/// <param name="layer">A chart layer.</param>
		/// <returns>The index of the layer.</returns>
		public int IndexOf(ChartLayer2 layer)
		{
			return this.List.IndexOf(layer);
		}

		/// <summary>
		/// Specifies a Plot Area that contains the specified chart layer.
		/// </summary>
		/// <param name="index">Index of a position to insert the value at.</param>
		/// <param name="value">A layer to add to, presented as an object.</param>
		protected override void OnInsertComplete( int index, object value )
		{
			ChartLayer2 c = value as ChartLayer2;
			if (c != null)
			{
				// Every inserted layer takes on this collection's plot area, so a layer moved from
				// another collection loses its old owner.
				c.PlotArea = plotArea;
			}
		}

		/// <summary>
		/// Automatically calculates Z-values for projective charts.
		/// </summary>
		public void AutoLayoutZ()
		{
			System.Collections.ArrayList ar = new System.Collections.ArrayList();

			foreach (ChartLayer2 layer in this)
			{
				// Layers with an explicit Z keep it, and only layers left as NaN are laid out
				// automatically.
				if (!float.IsNaN(layer.Z))
					continue;
				ar.Add( layer );
			}
			if (ar.Count == 0)
				return;

			// The unset layers are spread evenly over (0, 1] in list order. For example, four
			// unset layers get Z values of 0.25, 0.5, 0.75 and 1.0, and none is placed at 0.
			float step = 1.0f / ar.Count;
			for (int i = 0; i < ar.Count; ++i)
			{
				((ChartLayer2)ar[i]).Z = step * ( i + 1 );
			}
		}
	}

	/// <summary>
	/// A chart axis representation class.
	/// </summary>
	internal sealed class CategoryAxis2 : ChartAxis2
	{
		private float cellWidth = float.NaN;

		/// <summary>
		/// Initializes a new instance of the CategoryAxis2 class with the specified collection and the coordinate axis.
		/// </summary>
		/// <param name="parent">Plot area.</param>
		/// <param name="axisDirection">Axis orientation.</param>
		public CategoryAxis2(ChartArea2 parent, GrapeCity.QuaveRen.Rendering.Components.Chart.Items.AxisDirection axisDirection)
			: base( parent, axisDirection )
		{
		}

		protected override string FormatTickLabel( int tickNumber, double tickValue )
		{
			string label = string.Empty;
			// Ticks past the axis maximum get an empty label.
			if ((double)tickNumber <= Max)
			{
				if (LabelProvider != null)
					label = LabelProvider.GetLabel( (int)tickValue, 0 );

				// If there is no provider, or the provider returns an empty label, the default
				// label is the one-based category number, so tick value 0 is shown as "1".
				if (label.Length == 0)
				{
					label = string.Format( System.Globalization.CultureInfo.InvariantCulture,
						DEF_LABEL_FORMAT, (int)tickValue + 1 );
				}
			}
			return label;
		}

		/// <summary>
		/// Recalculation of cached metrics due to re-size or re-layout of the chart.
		/// </summary>
		/// <param name="device">The device that is used to layout axis lines, ticks and labels.</param>
		public override void Prepare( ChartPlane device )
		{
			base.Prepare( device );
			// Resetting to NaN forces CellWidth to be recomputed lazily after a layout change.
			cellWidth = float.NaN;
		}

		/// <summary>
		/// Returns the number and the initial point index of the points that reside within the axis.
		/// </summary>
		/// <param name="startPointIndex">The first value in the category range.</param>
		/// <param name="pointCount">The number of points in the category range.</param>
		public override void GetPointsRange( out int startPointIndex, out int pointCount )
		{
			// A negative minimum is clamped to 0. For example, Min=-0.5 and Max=4 give a start of
			// 0 and a count of 5.
			startPointIndex = (int) System.Math.Max( Min, 0.0d );
			pointCount = (int)Max - startPointIndex + 1;
		}

		/// <summary>
		/// Gets the width of the world cell.
		/// </summary>
		public override float CellWidth
		{
			get
			{
				if (float.IsNaN( cellWidth ))
				{
					cellWidth = (float)worldScale;
				}
				return cellWidth;
			}
		}

		/// <summary>
		/// Returns the world boundaries of the cell.
		/// </summary>
		/// <param name="pointIndex">The cell number.</param>
		/// <param name="startX">Abscissa of the left cell border.</param>
		/// <param name="endX">Abscissa of the right cell border.</param>
		public override void GetPointBounds( int pointIndex, out float startX, out float endX )
		{
			int startPoint, pointCount;
			GetPointsRange( out startPoint, out pointCount );
			// Indices outside the visible range collapse to a zero-width cell at 0.
			if (pointIndex >= startPoint && pointIndex < (startPoint + pointCount))
			{
				// The cell is centered on the point value and spans half a cell on each side.
				startX = ToWorldFromValue( pointIndex ) - CellWidth / 2;
				endX = startX + CellWidth;
				return;
			}
			endX = startX = 0;
		}
	}
}
