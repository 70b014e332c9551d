namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// This property specifies the way that the Picture control scales the embedded image, if present, to fit the size of the control.
    /// </summary>
    public enum SizeModes
    {
        /// <summary>
        /// The picture is cropped to fit the size of the control. Use the <see cref="PictureAlignment"/> property to specify the alignment.
        /// </summary>
        Clip = 0,

        /// <summary>
        /// The picture is resized to fit the size of the control.
        /// </summary>
        Stretch = 1,

        /// <summary>
        /// The picture is resized to fit the size of the control and centered while maintaining the aspect ratio.
        /// </summary>
        Zoom = 2,
    }
}
