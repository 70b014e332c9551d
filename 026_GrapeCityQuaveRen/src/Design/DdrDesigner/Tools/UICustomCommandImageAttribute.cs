using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>Permits the location of the image file that has the image for a custom command using the resource locator type and the image name.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class UICustomCommandImageAttribute : Attribute
    {
        private readonly Type _resourceLocator;
        private readonly string _imageName;
        private readonly Color _transparentColor;

        /// <summary>Initializes a new instance of the <see cref="UICustomCommandImageAttribute"/> class.</summary>
        /// <param name="resourceLocator">The type used to load the resource assembly, for example, MyResourceManager.Assembly.</param>
        /// <param name="imageName">Type the name of the image.</param>
        /// <remarks>
        /// This constructor creates instances of the <see cref="UICustomCommandImageAttribute"/> class with the
        /// indicated values; and default values for other fields.
        /// + TransparentColor = "Transparent"
        /// </remarks>
        public UICustomCommandImageAttribute(Type resourceLocator, string imageName)
            : this(resourceLocator, imageName, "Transparent")
        {
        }

        /// <summary>Initializes a new instance of the <see cref="UICustomCommandImageAttribute"/> class.</summary>
        /// <param name="resourceLocator">The type used to load the resource assembly, for example, MyResourceManager.Assembly.</param>
        /// <param name="imageName">Type the name of the image.</param>
        /// <param name="transparentColor">A standard color name that will show as transparent in the image control on the Commands tab.</param>
        /// <exception cref="System.ArgumentNullException">
        /// resourceLocator is a null reference (Nothing in Visual Basic). -or- imageName is a null reference (Nothing in Visual Basic).
        /// </exception>
        public UICustomCommandImageAttribute(Type resourceLocator, string imageName, string transparentColor)
        {
            // Both are checked before anything is stored, so a half-built attribute never exists;
            // transparentColor is not checked here.
            if (resourceLocator == null)
            {
                throw new ArgumentNullException("resourceLocator");
            }
            if (imageName == null)
            {
                throw new ArgumentNullException("imageName");
            }

            _resourceLocator = resourceLocator;
            _imageName = imageName;
            // Parsed as an HTML or standard colour name, so "Transparent" and "#FF00FF" both work;
            // text that cannot be parsed throws here, at construction.
            _transparentColor = ColorTranslator.FromHtml(transparentColor);
        }

        /// <summary>Gets the type used to load the resource assembly, for example, MyResourceManager.Assembly.</summary>
        public Type ResourceLocator
        {
            get 
            {
                return _resourceLocator;
            }
        }

        /// <summary>Gets the type the name of the image.</summary>
        public string ImageResourceName
        {
            get
            {
                return _imageName;
            }
        }

        /// <summary>Gets a standard color name that will show as transparent in the image control on the Commands tab.</summary>
        public Color TransparentColor
        {
            get
            {
                return _transparentColor;
            }
        }
    }
}
