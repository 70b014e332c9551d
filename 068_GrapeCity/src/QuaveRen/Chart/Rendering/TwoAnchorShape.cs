/*
 * Draws a straight line annotation between two AnchorPoint objects, both starting at (0,0).
 * GetItem exposes start as index 0 and end as index 1 and throws for any other index.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class TwoAnchorShape : DataPointAnnotation
	{
		private AnchorPoint start;
		private AnchorPoint end;

		#region Constructor
		public TwoAnchorShape()
		{
			start = new AnchorPoint( 0, 0 );
			end = new AnchorPoint( 0, 0 );
		}

		#endregion

		#region Members

		public AnchorPoint Start
		{
			get
			{
				return start;
			}
			set
			{
				start = value;
			}
		}

		public AnchorPoint End
		{
			get
			{
				return end;
			}
			set
			{
				end = value;
			}
		}

		#endregion

		internal override AnchorPoint GetItem( int index )
		{
			switch (index)
			{
				case 0:
					return start;
				case 1:
					return end;

				default:
					throw new System.ArgumentOutOfRangeException(StringTable.GetString(50885));
			}
		}

		internal override int ItemCount
		{
			get
			{
				return 2;
			}
		}

		public override void Render( GrapeCity.QuaveRen.Chart.Rendering.ChartRendererBase renderer )
		{
			GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler handler = MouseHandler;
			if (handler != null)
			{
				renderer.ResetViewport();
			}

			// The line uses each anchor's Point, so positions set after construction are drawn
			// rather than the constructed X and Y.
			var line = new GrapeCity.QuaveRen.Chart.Rendering.FilledPolyline(Outline, Start.Point, End.Point);
			renderer.AddItem(line);

			if (MouseHandler != null)
			{
				renderer.DrawWithHandler(MouseHandler);
			}
		}
	}
}
