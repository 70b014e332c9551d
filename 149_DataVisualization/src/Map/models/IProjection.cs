/*
 * A map projection that is set up through scale, zoom, rotation, translation and center. convert
 * turns a longitude and latitude into a PointF.
 */
using System.Drawing;

namespace DataVisualization.Map.models
{
    internal interface IProjection
    {
        double centerlon { get; }
        double centerlat { get; }
        double circumference { get; }
        void scale(double scale);
        double zoom { get; set; }
        void begin();
        void rotate(double lambda, double phi, double gamma);
        void translate(double xoffset, double yoffset);
        void center(double lon, double lat);
        PointF convert(double lon, double lat);
    }
}
