namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Image control wrapper class.
    /// </summary>
    internal class ImageControl : StyledControl, IPicture
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageControl" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public ImageControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #region Property Wrappers

        /// <summary>
        /// Gets the image placement.
        /// </summary>
        /// <value>The picture alignment.</value>
        public byte PictureAlignment
        {
            get
            {
                // Unboxed as byte; any other variant type throws.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "PictureAlignment");
            }
        }


        /// <summary>
        /// Gets the Application object.
        /// </summary>
        /// <returns>Application object.</returns>
        public object Application
        {
            get
            {
                return AccessHelper.GetProperty(UnmanagedObject, "Application");
            }
        }

        /// <summary>
        /// Gets Parent object.
        /// </summary>
        /// <returns>The parent object.</returns>
        public object Parent
        {
            get
            {
                return AccessHelper.GetProperty(UnmanagedObject, "Parent");
            }
        }

        /// <summary>
        /// Sets the in selection property.
        /// </summary>
        /// <value>The in selection.</value>
        public bool InSelection
        {
            set
            {
                // This is the only setter in these wrappers; it changes the state of the host
                // object rather than just reading it.
                AccessHelper.SetProperty(UnmanagedObject, "InSelection", value);
            }
        }

        /// <summary>
        /// Gets the image size mode.
        /// </summary>
        /// <value>The size mode.</value>
        public byte SizeMode
        {
            get
            {
                // Exposed through IPicture, so the image control and the report background can be
                // read the same way.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "SizeMode");
            }
        }

        /// <summary>
        /// Gets the image data in BMP format.
        /// </summary>
        /// <returns>The image data.</returns>
        public object Picture
        {
            get
            {
                // Returned raw; the caller decodes the picture data.
                return AccessHelper.GetProperty(UnmanagedObject, "Picture");
            }
        }

        /// <summary>
        /// Gets the image type.
        /// </summary>
        /// <value>The image type.</value>
        public byte PictureType
        {
            get
            {
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "PictureType");
            }
        }
        #endregion
    }
}
