/*
 * Holds one image map area: its coordinate array, id and shape kind, all set by the constructor
 * and exposed through read-only properties.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity
{
    internal sealed class ImageMapArea : IImageMapArea
    {
        private readonly float[] _coordinates;
        private readonly string _id;
        private readonly ImageMapShape _shape;

        public ImageMapArea(float[] coordinates, string id, ImageMapShape shape)
        {
            _coordinates = coordinates;
            _id = id;
            _shape = shape;
        }

        /// <summary>
        /// Returns the stored array itself, so callers share the instance that was passed to the
        /// constructor.
        /// </summary>
        public float[] Coordinates
        {
            get { return _coordinates; }
        }

        public string Id
        {
            get { return _id; }
        }

        public ImageMapShape shape
        {
            get { return _shape; }
        }
    }
}
