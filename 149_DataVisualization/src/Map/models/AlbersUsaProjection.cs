/*
 * Combines four AlbersProjection instances into one map. There is a main projection and three
 * regional ones, each with its own rotation, parallels, scale and offset. ___lonLat2xy picks one
 * of the four per point by latitude and longitude tests. The constructor forces the circumference
 * to 1000, builds the sub-projections, scales them, and then positions each region with offsets
 * derived from the circumference and zoom. rotate stores values that no sub-projection reads, and
 * center does nothing, so neither changes the output.
 */
using System;
using System.Drawing;

namespace DataVisualization.Map.models
{
	class AlbersUsaProjection :BaseProjection
	{
		AlbersProjection ___alaskaProjection;
		AlbersProjection ___hawaiiProjection;
		AlbersProjection ___puertoRicoProjection;
		AlbersProjection ___normalProjection;
		
		public AlbersUsaProjection() : this(double.NaN)
		{
		}

		public AlbersUsaProjection(double circumference)
		{
			if ( !double.IsNaN( circumference ))
			{
				___circumference = circumference;
			}

			if ( double.IsNaN( ___circumference) )
			{
				___circumference = Math.PI * 2;
			}
			// This overwrites the value set above, so every sub-projection is built with a
			// circumference of 1000.
			___circumference = 1000;
			// The order matters. The sub-projections must exist before scale forwards to them, and
			// ___translateAreas reads ___zoom, so zoom is set first. A later zoom change moves no
			// offsets unless ___translateAreas runs again.
			___constructorProjections();
			this.zoom = 1;
			this.scale(1);
			___translateAreas();
		}

		public override double zoom
		{
			get
			{
				return ___zoom;
			}

			set
			{
				___zoom = value;
			}
		}

		public override double circumference
		{
			get
			{
				return ___circumference;
			}

		}

		public override double centerlat
		{
			get
			{
				return ___centerlat;
			}
		}

		public override double centerlon
		{
			get
			{
				return ___centerlon;
			}
		}

		private void ___constructorProjections()
		{
			___alaskaProjection		= new AlbersProjection( ___circumference);
			___hawaiiProjection		= new AlbersProjection(___circumference);
			___puertoRicoProjection = new AlbersProjection(___circumference);
			___normalProjection     = new AlbersProjection(___circumference);
				
			///
			/// grobjs hold regional projections for geoAlbersUsa
			/// 
			___alaskaProjection.rotate(154, 0, 0);
		    ___alaskaProjection.parallels(55, 65);
			___alaskaProjection.zoom = 0.35;

			___hawaiiProjection.rotate(157, 0, 0);
			___hawaiiProjection.parallels(8, 18);

			___puertoRicoProjection.rotate(66, 0, 0);
			___puertoRicoProjection.parallels(8, 18);
		}

		public override void scale(double scale)
		{
			// The Alaska sub-projection gets 35% of the requested scale. AlbersProjection
			// multiplies its radius by the scale, so Alaska's geometry shrinks to that fraction.
			___alaskaProjection.scale(scale * 0.35);
			___hawaiiProjection.scale(scale);
			___puertoRicoProjection.scale(scale);
			___normalProjection.scale(scale);
		}

		public override void rotate(double lambda, double phi, double gamma)  {
			___lambda = lambda;
			___phi = phi;
			___gamma = gamma;
		}

		public void ___translateAreas() {
			// With circumference 1000 and zoom 1, period is about 159.15. That gives Alaska an X
			// offset of about -44.56, Hawaii about -29.44, and Puerto Rico about -278.52 in X and
			// 35.65 in Y. The main area gets about -15.92 in Y.
			var period =___circumference * ___zoom / (2 * Math.PI);
			
			var alaskaOffset = new tXY() { X = 0, Y=0};
			var hawaiiOffset = new tXY() { X = 0, Y = 0 };
			var PR_Offset = new tXY() { X = 0, Y = 0 };
			var normalOffset = new tXY() { X = 0, Y = 0 };

			alaskaOffset.X = -0.28 * period;
		    hawaiiOffset.X = -0.185 * period;
		    PR_Offset.X = -1.75 * period;
		    normalOffset.X = 0;
		    PR_Offset.Y = 0.224 * period;
		    normalOffset.Y = -0.1 * period;

			___alaskaProjection.offset(alaskaOffset.X, alaskaOffset.Y );
		    ___hawaiiProjection.offset(hawaiiOffset.X, hawaiiOffset.Y);
		    ___puertoRicoProjection.offset(PR_Offset.X, PR_Offset.Y);
		    ___normalProjection.offset(normalOffset.X, normalOffset.Y);
		}

		public override void center(double lon, double lat) {
		}

		public override PointF ___lonLat2xy(double lon, double lat) {
			var point = PointF.Empty;

			// The tests run in order. Any latitude above 50 goes to Alaska, even west of -140.
			// (-155, 20) goes to Hawaii because the Hawaii box is tested before lat < 21. (-66,
			// 18) goes to Puerto Rico, and (-100, 40) goes to the main projection.
			if (lat > 50) { // > 50 -> Alaska
		        point = ___alaskaProjection.___lonLat2xy(lon, lat);        
		    } else if (lon < -140 && lat >= -21 && lat < 50) {   // hack: inside Hawaii box, west of -140 -> Hawaii
		        point = ___hawaiiProjection.___lonLat2xy(lon, lat);
		    } else if (lat < 21) { // < 21 -> Puerto Rico
		        point =___puertoRicoProjection.___lonLat2xy(lon, lat);   
		    } else { // generic projection for lower 48 usa
		        point = ___normalProjection.___lonLat2xy(lon, lat);
		    }
		    
		    return point;
		}

		public void end()
		{
		}
	}
}
