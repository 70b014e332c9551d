/*
 * Projects longitude and latitude onto a plane with an equal-area conic formula on an ellipsoid,
 * using two standard parallels. The constructor fixes the circumference (default 2π), derives the
 * sphere radius from it, and sets default parallels of 29.5 and 45.5 and a lambda rotation of 96.
 * parallels, rotate, offset and center only store fields. ___lonLat2xy reads those fields and
 * recomputes every constant on each call, so a setting changes only the conversions made after it.
 */
using System;
using System.Drawing;

namespace DataVisualization.Map.models
{
	class AlbersProjection :BaseProjection
	{
		double ___lat1;
		double ___lat2;
		double ___radius;
		double ___xoffset;
		double ___yoffset;

		public AlbersProjection() : this(double.NaN)
		{
		}

		private double ___roundRate = 1;

		public AlbersProjection(double circumference)
		{
			// radius is later built as roundRate times r, so r/radius is 1/roundRate and the
			// eccentricity e comes out as sqrt(1 - 1/roundRate²), whatever the scale or
			// circumference.
			___roundRate = 1.0033640898281078;
			
			if ( !double.IsNaN( circumference ))
			{
				___circumference = circumference;
			}

			if ( double.IsNaN( ___circumference) )
			{
				___circumference = Math.PI * 2;
			}

			// With the default circumference of 2π this gives a radius of 1.
			___radius = ___circumference / Math.PI / 2;

			___lat2 = 29.5;
			___lat1 = 45.5;
			___zoom = 1;
			___scale = 1;
			___lambda = 96;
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


		/// <summary>
		/// The first argument goes to ___lat2 and the second to ___lat1.
		/// </summary>
		public void parallels(double lat2, double lat1)
		{
			___lat1 = lat1;
			___lat2 = lat2;
		}

		public override void rotate(double lambda, double phi, double gamma)  {
			___lambda = lambda;
			___phi = phi;
			___gamma = gamma;
		}

		public  void offset(double x, double y) {
			___xoffset = x;
			___yoffset = y;
		}

		public override void center(double lon, double lat) {
			___centerlon = lon;
			___centerlat = lat;
		}

		public override PointF ___lonLat2xy(double lon, double lat) {
			// The center is removed first and the rotation is added after it. With center 0 and
			// lambda 96, a longitude of -100 becomes -4 degrees before projecting.
			lon -= ___centerlon;
			lat -= ___centerlat;


			var lambda = ___lambda;
			var phi = ___phi;
			var gamma = ___gamma;

			// A NaN rotation component counts as 0.
			lambda = double.IsNaN(lambda) ?0 : lambda;
			phi = double.IsNaN(phi) ? 0: phi;
			gamma = double.IsNaN(gamma) ? 0 : gamma;

			lon = lambda + lon;
			lat = phi + lat;
			var pi = Math.PI;
			var lon0 = 0;
			var p1 = ___lat1 * pi / 180;
			var p2 = ___lat2 * pi / 180;
			var p0 = 0 * pi / 180;

			var radius =___roundRate * ___radius * ___scale;
			var r = ___radius * ___scale;

			double e = Math.Sqrt(1 - r / radius * r / radius);
			double e2 = 1 - e*e;
			var x0 = 0;
			var y0 = 0;
			lon = lon * pi / 180;
			lat = lat * pi / 180;

			var q0 = e2 * ( Math.Sin( p0) / (1 - e*e*Math.Sin(p0)*Math.Sin(p0)) - 1/(2*e)*Math.Log((1-e*Math.Sin(p0))/(1+e*Math.Sin(p0))));
			var q1 = e2 * ( Math.Sin(p1)/ (1-e*e * Math.Sin(p1)*Math.Sin(p1)) - 1/(2*e)*Math.Log((1-e*Math.Sin(p1))/(1+e*Math.Sin(p1))));
			var q2 = e2 * ( Math.Sin(p2)/(1-e*e*Math.Sin(p2) * Math.Sin(p2)) - 1/(2*e) * Math.Log((1-e*Math.Sin(p2)) / (1+e*Math.Sin(p2))));

			var w1 = Math.Cos( p1) / Math.Sqrt(1 - e*e*Math.Sin(p1)*Math.Sin(p1));
			var w2 = Math.Cos( p2) / Math.Sqrt(1 - e*e*Math.Sin(p2)*Math.Sin(p2));

			// n is the cone constant taken from the two parallels. If both parallels are equal,
			// then w1 equals w2 and q1 equals q2, so n becomes 0/0, which is NaN.
			var n = (w1*w1 - w2*w2)/(q2-q1);
			var c = w1*w1 + n*q1;
			var q = e2 * (Math.Sin(lat) / (1 - Math.Pow(e*Math.Sin(lat),2)) - 1/(2*e)*Math.Log((1-e*Math.Sin(lat))/(1+e*Math.Sin(lat))));
			// rho0 is the radius at latitude 0, because p0 is 0.
			var rho0 = radius * Math.Sqrt(c-n*q0) / n;
			var rho = radius*Math.Sqrt(c-n*q) / n;
			// At latitude 0, q equals q0, so rho equals rho0. At longitude 0, tetha is 0, so the
			// point maps to (0, 0) before the offset is added.
			var tetha = n * (lon - lon0);
			var translateX = x0+rho*Math.Sin(tetha);
			var translateY = y0+rho0-rho*Math.Cos(tetha);


			// The offset is added after projecting, and the result is narrowed to float.
			return new PointF((float)(translateX + ___xoffset), (float)(translateY +___yoffset));
		}
	}
}
