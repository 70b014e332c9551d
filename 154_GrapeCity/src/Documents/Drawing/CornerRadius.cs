namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Horizontal and vertical radii of the four corners of a rounded rectangle. A corner is
    /// rounded only when both of its radii are positive.
    /// </summary>
    public struct CornerRadius
    {
        public CornerRadius(float radiusX, float radiusY)
        {
            TopLeftX = TopRightX = BottomRightX = BottomLeftX = radiusX;
            TopLeftY = TopRightY = BottomRightY = BottomLeftY = radiusY;
        }

        public float TopLeftX;
        public float TopLeftY;
        public float TopRightX;
        public float TopRightY;
        public float BottomRightX;
        public float BottomRightY;
        public float BottomLeftX;
        public float BottomLeftY;

        public bool RoundTopLeft => TopLeftX > 0f && TopLeftY > 0f;

        public bool RoundTopRight => TopRightX > 0f && TopRightY > 0f;

        public bool RoundBottomRight => BottomRightX > 0f && BottomRightY > 0f;

        public bool RoundBottomLeft => BottomLeftX > 0f && BottomLeftY > 0f;
    }
}
