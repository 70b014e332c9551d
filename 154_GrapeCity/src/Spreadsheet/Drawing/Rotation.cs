using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A 3D rotation (DrawingML rot: lat, lon, rev) of a scene camera, a light rig or a shape.
    /// The fields hold the raw 60000ths of a degree; the properties give degrees.
    /// </summary>
    public struct Rotation
    {
        private const double UnitsPerDegree = 60000.0;

        internal int _lat;
        internal int _lon;
        internal int _rev;

        public Rotation(double latitude, double longitude, double revolution)
        {
            _lat = ToUnits(latitude);
            _lon = ToUnits(longitude);
            _rev = ToUnits(revolution);
        }

        public double Latitude => _lat / UnitsPerDegree;

        public double Longitude => _lon / UnitsPerDegree;

        public double Revolution => _rev / UnitsPerDegree;

        public bool IsEmpty() => _lat == 0 && _lon == 0 && _rev == 0;

        private static int ToUnits(double degrees) => (int)Math.Round(degrees * UnitsPerDegree, MidpointRounding.AwayFromZero);
    }
}
