using System;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
    /// <summary>
    /// Custom exception to throw if image was not found by the specified path.
    /// </summary>
    public class ImageNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
        /// </summary>
        public ImageNotFoundException()
        {
        }
    }
}
