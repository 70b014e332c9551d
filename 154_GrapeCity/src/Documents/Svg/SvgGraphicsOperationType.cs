/*
 * Kinds of recorded graphics operation, from transform and clip changes to shapes, images, text
 * and layers.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgGraphicsOperationType
    {
        SetTransform = 0,
        SetClip = 1,
        RemoveClip = 2,
        Path = 3,
        Line = 4,
        Polyline = 5,
        Polygon = 6,
        Rect = 7,
        Ellipse = 8,
        RoundRect = 9,
        Image = 10,
        TextGroup = 11,
        Text = 12,
        /// <summary>
        /// The Push and Pop kinds come in pairs, one pair for layers and one for groups.
        /// </summary>
        PushLayer = 13,
        PopLayer = 14,
        PushGroup = 15,
        PopGroup = 16,
        Group = 17,
    }
}
