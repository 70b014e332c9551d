namespace GrapeCity.Documents.Barcode
{
    /// <summary>
    /// Specifies display position of a human-readable text for the BarCode
    /// </summary>
    public enum BarCodeCaptionPosition
    {
        /// <summary>
        /// No caption
        /// </summary>
        None,
        /// <summary>
        /// Above
        /// </summary>
        Above,
        /// <summary>
        /// Below
        /// </summary>
        Below
    }

    /// <summary>
    /// Specifies a BarCode (1D) orientation. 
    /// </summary>
    public enum BarCodeDirection
    {
        /// <summary>
        /// No rotation, horizontal text or image flow from left to right
        /// </summary>
        LeftToRight,
        /// <summary>
        /// Same for QR image
        /// </summary>
        RightToLeft,
        /// <summary>
        /// Rotate 90 degrees. Rotate 180 degree's for QR image
        /// </summary>
        TopToBottom,
        /// <summary>
        /// Rotate 270 degrees. Rotate 180 degree's for QR image
        /// </summary>
        BottomToTop
    }
}
