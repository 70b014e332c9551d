/*
 * Maps longitude and latitude to planar Mercator coordinates. 180 degrees of longitude span
 * circumference times scale units, and the default circumference is 600π. Each call subtracts the
 * center, adds the lambda and phi rotation, and rotates the result about the origin when gamma is
 * positive. center and rotate only store the fields that each call reads.
 */
using System;
using System.Drawing;

namespace DataVisualization.Map.models
{
	class MercatorProjection :BaseProjection
	{
		public MercatorProjection() : this(double.NaN)
		{
		}

		public MercatorProjection(double circumference)
		{
			if ( !double.IsNaN( circumference ))
			{
				___circumference = circumference;
			}

			if ( double.IsNaN( ___circumference) )
			{
				___circumference = Math.PI * 600;
			}

			___zoom = 1;
			___scale = 1;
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

		override public void rotate(double lambda, double phi, double gamma) {
			___lambda = lambda;
			___phi = phi;
			___gamma = gamma;
		}

		override public void center(double lon, double lat) {
			___centerlon = lon;
			___centerlat = lat;
		}

		static public double MAX_LAT = 85.05112877980659;

		override public PointF ___lonLat2xy(double lon, double lat) {
			var circum = this.___circumference * ___scale;

		  lon = lon - ___centerlon;
		  lat = lat - ___centerlat;


		  var lambda = ___lambda;
		  var phi = ___phi;
		  var gamma = ___gamma;

		  lambda = double.IsNaN (lambda) ? 0: lambda;
		  phi = double.IsNaN (phi) ? 0 : phi;
		  gamma = double.IsNaN(gamma) ? 0 : gamma;
		  lon = lambda + lon;
		  lat = phi + lat;

		  // A latitude beyond MAX_LAT after shifting returns PointF.Empty, that is (0, 0).
		  if (Math.Abs(lat) > MAX_LAT) return PointF.Empty;

		  // With the default circumference (about 1884.96) and scale 1, longitude 90 gives x ≈
		  // 942.48.
		  var translateX = lon * circum /  180;
		  // This is the Mercator y expressed in degrees. At latitude 0, tan(π/4) is 1, so y is 0.
		  // The value is then scaled the same way as x.
		  var translateY = (Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) / (Math.PI / 180));

		  translateY = translateY * circum / 180;

		  // Only a positive gamma rotates. The point keeps its distance from the origin, and gamma
		  // degrees are added to its polar angle.
		  if(gamma > 0)
		  {
			var gammaAngle = Math.Atan2(translateY, translateX) + gamma*Math.PI/180;
			var distance = Math.Sqrt(translateX*translateX + translateY*translateY);

			translateX = Math.Cos(gammaAngle) * distance;
			translateY = Math.Sin(gammaAngle)* distance;
		  }

		  return new PointF((float)translateX, (float)translateY);
		}
	}
}
