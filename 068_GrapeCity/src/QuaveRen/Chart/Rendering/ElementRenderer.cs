/*
 * Holds a collection of annotations and renders them in two passes. Every element first receives
 * the X and Y axes through ApplyAxes, then every element paints itself.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ElementRenderer
	{
		#region Fields (1) 

		private AnnotationCollection2 elements = new AnnotationCollection2( );

		#endregion Fields 

		#region Constructors (1) 

		public ElementRenderer( )
		{
		}

		#endregion Constructors 

		#region Properties (1) 

        public AnnotationCollection2 Elements 
		{
			get
			{
				return elements;
			}
		}

		#endregion Properties 

		#region Methods (1) 

		/// <summary>
		/// All axes are applied before any painting starts. An element that is not an
		/// AnnotationBase fails the cast with an InvalidCastException.
		/// </summary>
		public void Render( GrapeCity.QuaveRen.Chart.Rendering.ChartRendererBase renderer, AxisBase2 axisX, AxisBase2 axisY )
		{
			foreach( var element in Elements )
			{
				((AnnotationBase)element).ApplyAxes( axisX, axisY );
			}

			foreach( var element in Elements )
			{
				((AnnotationBase)element).Paint( renderer );
			}
		}

		#endregion Methods 
	}
}
