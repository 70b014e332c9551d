using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Interface of component factory.
    /// </summary>
    internal interface IComponentFactory
    {
        /// <summary>
        /// Creates the component.
        /// </summary>
        /// <typeparam name="T">Component type.</typeparam>
        /// <returns>Component instance.</returns>
        T CreateComponent<T>(string name);
    }

    /// <summary>
    /// Shared by ImageControl and ReportObject so that a picture can be read the same way from a
    /// control or from the report background.
    /// </summary>
    internal interface IPicture
    {
        /// <summary>
        /// Gets the image size mode.
        /// </summary>
        /// <value>The size mode.</value>
        byte SizeMode { get; }

        /// <summary>
        /// Gets the image data in BMP format.
        /// </summary>
        /// <returns>The image data.</returns>
        object Picture { get; }


        /// <summary>
        /// Gets the image type.
        /// </summary>
        /// <value>The image type.</value>
        byte PictureType { get; }
    }
}
