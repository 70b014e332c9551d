/*
 * Draws a rectangular annotation with a filled, outlined frame and text centred inside it. Nine
 * anchor indices address a three-by-three grid over the box, each translated through LocateAnchor.
 * Render uses the four corners for the frame and its fill and places the text at the centre.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class TextLabelShape : AnchoredAnnotation
	{
		#region Fields (2) 

		private TextStyle2 style;

		private string text;

		#endregion Fields 

		#region Constructors (1) 

		public TextLabelShape( )
			:
            base()
		{
			// The nine lists match the count that PointCount reports.
			weakReferences = new System.Collections.ArrayList[9];
			Style = new TextStyle2( );
			Text = string.Empty;
		}

		#endregion Constructors 

		#region Properties (2) 

		public TextStyle2 Style
		{
			get
			{
				return style;
			}
			set
			{
				style = value;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		#endregion Properties 

		#region Methods (3) 

		/// <summary>
		/// Indices 0 to 2 lie on the y = Height edge, 3 to 5 on the middle line and 6 to 8 on y =
		/// 0, each row running left, centre, right. Any other index throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal override System.Drawing.PointF GetAnchorPoint( int index )
		{
			System.Drawing.PointF
				position;

			switch (index)
			{
				case 7:
					position = new System.Drawing.PointF( Width / 2, 0 );
					break;
				case 6:
					position = new System.Drawing.PointF( 0, 0 );
					break;
				case 8:
					position = new System.Drawing.PointF( Width, 0 );
					break;
				case 4:
					position = new System.Drawing.PointF( Width / 2, Height / 2 );
					break;
				case 3:
					position = new System.Drawing.PointF( 0, Height / 2 );
					break;
				case 5:
					position = new System.Drawing.PointF( Width, Height / 2 );
					break;
				case 1:
					position = new System.Drawing.PointF( Width / 2, Height );
					break;
				case 0:
					position = new System.Drawing.PointF( 0, Height );
					break;
				case 2:
					position = new System.Drawing.PointF( Width, Height );
					break;

				default:
					throw new System.ArgumentOutOfRangeException(StringTable.GetString(50898));
			}

			return (System.Drawing.PointF)LocateAnchor( (PointVector)position );
		}

		public override int PointCount
		{
			get
			{
				return 9;
			}
		}

		public override void Render( GrapeCity.QuaveRen.Chart.Rendering.ChartRendererBase renderer )
		{
			GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler
				handler = this.MouseHandler;

			if (handler != null)
			{
				// When a mouse handler is set, the viewport is reset before items are added, and
				// DrawWithHandler runs after them.
				renderer.ResetViewport( );
			}

			// Corners 6, 8, 2 and 0 go around the box in order, giving a closed quadrilateral.
			var
				corners = new System.Drawing.PointF[]
					{
						this.GetAnchorPoint( 6 ),
						this.GetAnchorPoint( 8 ),
						this.GetAnchorPoint( 2 ),
						this.GetAnchorPoint( 0 ),
					};

			// The backdrop is fitted to the corners before the frame uses it as its fill.
			this.Backdrop.Backdrop.InvertedY = true;
			this.Backdrop.Backdrop.FitToRectangle( corners );

			var
				frame = new GrapeCity.QuaveRen.Chart.Rendering.FilledPolyline( corners );

			frame.IsClosed = true;
			frame.Edge = Outline;
			frame.Fill = this.Backdrop.Backdrop;

			renderer.AddItem( frame );

			var
				format = this.Style.ToTextFormat( );

			// Centred alignment and anchor place the text on the box centre passed below.
			format.Alignment = GrapeCity.QuaveRen.Chart.Graphics.TextAlign.Center;
			format.Anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.Center;

			var
				label = new GrapeCity.QuaveRen.Chart.Rendering.TextLabel( format, (System.Drawing.PointF)LocateAnchor( new PointVector( Width / 2, Height / 2 ) ), this.Text );

			renderer.AddItem( label );

			if (this.MouseHandler != null)
			{
				renderer.DrawWithHandler( this.MouseHandler );
			}
		}

		#endregion Methods 
	}
}
