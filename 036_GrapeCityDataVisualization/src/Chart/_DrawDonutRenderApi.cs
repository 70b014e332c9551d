/*
 * Draws a donut or ring segment through an IRenderEngine after screening out degenerate input. A
 * radius of cy.d(0) or less, or a sweep equal to it, draws nothing. A negative inner radius draws
 * a full ellipse instead. Equal radii with a sweep reaching _Utility._PI2 draw a full ellipse, and
 * every other case draws a segment path from the default path builder with the given clipping and
 * transform.
 */
namespace GrapeCity.DataVisualization.Chart 
{
	public class _DrawDonutRenderApi :
		IDrawDonutRenderApi
		,IRenderApi
	{
		private string _api;

		public _DrawDonutRenderApi()
		{
			api=cz.j("",58266);
		}

		public void drawDonut(IRenderEngine renderEngine, double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle, IRegion clipping=null, IMatrix transform=null)
		{
			IPath pathData;
			
			if(radius<=global::cy.d(0)){return;}

			if(sweepAngle==global::cy.d(0)){return;}

		    // Start and sweep angles are ignored here: the whole outer circle is drawn, with
		    // clipping but no transform.
		    if(innerRadius<global::cy.d(0))
			{
				renderEngine.drawEllipse(cx, cy, radius, radius, clipping:clipping, transform:null);

				return;
			}

		    
			if(innerRadius==radius&&sweepAngle>=_Utility._PI2)
			{
				var fillColor=renderEngine.fill;

				renderEngine.drawEllipse(cx, cy, radius, radius, clipping:clipping, transform:null);

				renderEngine.fill=_CssColor._none();

				renderEngine.fill=fillColor;

				return;
			}
			
			
			if(innerRadius==radius&&sweepAngle<_Utility._PI2)
			{
				var fillColor=renderEngine.fill;

				pathData=_PathBuilder._defaultPathBuilder._buildDonutSegment(cx, cy, radius, innerRadius, startAngle, sweepAngle);

				renderEngine.drawPath(pathData, clipping:clipping, transform:transform);

				renderEngine.fill=_CssColor._none();

				renderEngine.fill=fillColor;

				return;
			}

			// This is the normal case: inner radius at least cy.d(0) and different from the outer
			// radius.
			pathData=_PathBuilder._defaultPathBuilder._buildDonutSegment(cx, cy, radius, innerRadius, startAngle, sweepAngle);

			renderEngine.drawPath(pathData, clipping:clipping, transform:transform);
	
		}

		/// <summary>
		/// Assigned once in the constructor and read-only outside the class.
		/// </summary>
		public string api
		{
			get
			{
				return _api;
			}

			private set
			{
				_api=value;
			}
		}

		public static readonly _DrawDonutRenderApi _drawDonutRenderApi=new _DrawDonutRenderApi();
	}
}
