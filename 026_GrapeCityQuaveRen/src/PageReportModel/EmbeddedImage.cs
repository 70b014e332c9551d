using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Rdl;
using Newtonsoft.Json;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A single embedded image in the report.
	/// </summary>
    [Serializable]
	public sealed class EmbeddedImage : IValidateable
	{
        /// <summary>
        /// All strings start as "" and their setters turn null into "", so the Length checks in
        /// Validate never throw.
        /// </summary>
        private string _mimeType="";
        private string _imageData = "";
		private string _name = "";

		/// <summary>
        /// Embedded image constructor.
		/// </summary>
		public EmbeddedImage() 
		{
		}
        /// <summary>
        /// Mime type of the image. It can be one of the following types:
        /// image/bmp, image/jpeg, image/gif, image/png,image/x-png, image/emf, image/x-emf,
        /// image/wmf, image/x-wmf
        /// </summary>
        public string MIMEType
        {
            set { _mimeType = value ?? ""; }
            get { return _mimeType; }
        }
        /// <summary>
        /// Binary image data. (base64 encoded)
        /// </summary>
        public string ImageData
        {
            set { _imageData = value ?? ""; }
            get { return _imageData; }
        }
        /// <summary>
        /// Name of the image.
        /// </summary>
        public string Name
        {
            set { _name = value ?? ""; }
            get { return _name; }
        }

        /// <summary>
        /// Perform validation of the content of this object.
        /// </summary>
        /// <param name="context">Validation context</param>
        /// <returns>Array of validation error objects.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (null == context)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();
            // Validate Name attribute
            if (Name.Length == 0)
            {
                string message = string.Format(AssemblyResources.Resources.MissingRequiredElement,
                    "EmbeddedImage", "Name");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }

            // Validate MIMEType
            if (MIMEType.Length == 0)
            {
                string message = string.Format(AssemblyResources.Resources.MissingRequiredElement,
                    "EmbeddedImage", "MIMEType");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }
            else if (!MIMEType.Equals("image/bmp",StringComparison.InvariantCultureIgnoreCase) &&
                !MIMEType.Equals("image/jpeg",StringComparison.InvariantCultureIgnoreCase) &&
                !MIMEType.Equals("image/gif",StringComparison.InvariantCultureIgnoreCase) &&
                !MIMEType.Equals("image/png",StringComparison.InvariantCultureIgnoreCase) &&
                !MIMEType.Equals("image/emf",StringComparison.InvariantCultureIgnoreCase) &&
                !MIMEType.Equals("image/wmf",StringComparison.InvariantCultureIgnoreCase) &&
                !MIMEType.Equals("image/x-png",StringComparison.InvariantCultureIgnoreCase) &&
                !MIMEType.Equals("image/x-emf",StringComparison.InvariantCultureIgnoreCase) &&
                !MIMEType.Equals("image/x-wmf",StringComparison.InvariantCultureIgnoreCase))
            {
                string message = string.Format(
                    AssemblyResources.Resources.InvalidMIMEType,
                    "EmbeddedImage");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }
            // Image data
            if (ImageData.Length == 0)
            {
                string message = string.Format(
                    AssemblyResources.Resources.MissingRequiredElement, 
                    "EmbeddedImage", "ImageData");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }

            // All three checks run independently, so one image can report several errors.
            return entries.ToArray();
        }
	}
    /// <summary>
    /// A collection of EmbeddedImage.
    /// </summary>
    [Serializable]
    public sealed class EmbeddedImageCollection : System.Collections.ObjectModel.Collection<EmbeddedImage>
    {
        /// <summary>
        /// The constructor for the collection.
        /// </summary>
        public EmbeddedImageCollection()
        {
        }
    }
}
