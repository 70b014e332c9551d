using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behaviour of an Image.
    /// </summary>
    public interface IImage
    {
        /// <summary>
        /// Gets an object value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Depending on the ImageSource the object could have a different type as described below.
        /// </para>
        /// <list type="definition">
        /// <item>
        /// <term>Embedded
        /// <term>
        /// <description>
        /// A <b>System.Byte</b> array or a null reference.
        /// </description>
        /// </item>
        /// <item>
        /// <term>External
        /// <term>
        /// <description>
        /// A <b>System.String</b> object with the file path representation.<BR></BR>
        /// For dynamically generated images the object is of type <b>System.Byte</b> array.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Database
        /// <term>
        /// <description>
        /// A <b>System.String</b> object containing the MIME type for the image or a <b>System.Byte</b> array containing the image depending on the Library settings.
        /// </description>
        /// </item>
        /// </list>
        /// </remarks>
        object Value { get; }

        /// <summary>
        /// Gets the image source.
        /// </summary>
        ImageSource Source { get; }

        /// <summary>
        /// Gets the mime type of the image.
        /// </summary>
        /// <remarks>
        /// Only valid for embedded images and external images that are stored in database, throws an exception otherwise.
        /// </remarks>
        string MimeType { get; }

        /// <summary>
        /// Gets the image sizing prpoerty.
        /// </summary>
        ImageSizing Sizing { get; }

        /// <summary>
        /// Returns the image as Drawing Image Object.
        /// </summary>
        /// <returns>A copy of the image as Drawing Image Object.</returns>
        /// <remarks>Caller is responsible for disposing the returned object so techincally it is a copy but the original image is also returned because 
        /// of some limitations in the current implementation.</remarks>
        Image GetDrawImageCopy();

        /// <summary>
        /// Gets or sets the horizontal alignment of an image component.
        /// </summary>
        string HorizontalAlignment { get; }

        /// <summary>
        /// Gets or sets the vertical alignment of an image component.
        /// </summary>
        string VerticalAlignment { get; }

        /// <summary>
        /// Gets a value indicating whether the image can grow vertically to fit its contents.
        /// </summary>
        bool CanGrow { get; }
        /// <summary>
        /// Gets a value indicating whether the image can shrink vertically to fit its contents.
        /// </summary>
        bool CanShrink { get; }
        /// <summary>
        /// Gets the horizontal resolution.
        /// </summary>
        float HorizontalResolution { get; }

        /// <summary>
        /// Gets the vertical resolution.
        /// </summary>
        float VerticalResolution { get; }

        /// <summary>
        /// Gets the action.
        /// </summary>
        IAction Action { get; }
    }
}
