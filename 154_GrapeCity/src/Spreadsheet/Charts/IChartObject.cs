using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a chart object.
    /// </summary>
    public interface IChartObject : IDrawingObject
    {
        /// <summary>
        /// Activate a chart object.
        /// </summary>
        void Activate();

        /// <summary>
        /// Moves a chart object to the top of the Z-order.
        /// </summary>
        void BringToFront();

        /// <summary>
        /// Moves a chart object to the bottom of the Z-order.
        /// </summary>
        void SendToBack();

        /// <summary>
        /// Copies a chart object to the clipboard.
        /// </summary>
        void Copy();

        /// <summary>
        /// Copies a chart object to the clipboard as a picture.
        /// </summary>
        /// <param name="appearance">The PictureAppearance enumeration value.</param>
        /// <param name="format">The CopyPictureFormat enumeration value.</param>
        void CopyPicture(
            PictureAppearance appearance = PictureAppearance.Screen,
            CopyPictureFormat format = CopyPictureFormat.Picture);

        /// <summary>
        /// Cuts a chart object to the clipboard.
        /// </summary>
        void Cut();

        /// <summary>
        /// Deletes a chart object.
        /// </summary>
        void Delete();

        /// <summary>
        /// Duplicate a chart object.
        /// </summary>
        void Duplicate();

        /// <summary>
        /// Selects a chart object.
        /// </summary>
        /// <param name="replace"></param>
        void Select(bool replace = true);

        /// <summary>
        /// true, if the object is selected; otherwise - false.
        /// </summary>
        bool Selected { get; }

        /// <summary>
        /// Gets the embedded chart object.
        /// </summary>
        IChart Chart { get; }

        /// <summary>
        /// Gets the chart object index in the chart objects.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets a chart object as a ShapeRange object.
        /// </summary>
        IShapeRange ShapeRange { get; }
    }
}
