/*
 * Stores an embedded image's name, MIME type and image data as strings, with every setter turning
 * null into an empty string. Validate never throws for bad property values, only for a null
 * context. Instead it collects one error entry per problem: an empty name, an empty or unsupported
 * MIME type, and empty image data.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using Rdl;

	/// <summary>
	/// Embedded image file.
	/// </summary>
	[Serializable]
	public sealed class EmbeddedImage: IValidateable
	{
		#region Fields
		/// <summary>
		/// These fields start as empty strings and the setters replace null with "", so Validate
		/// can read Length without checking for null.
		/// </summary>
		private String _mimeType = "";
		private String _imageData = "";
		private String _name = "";
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the MIME type.
		/// </summary>
		public String MIMEType
		{
			get { return _mimeType; }
			set { _mimeType = value ?? ""; }
		}

		/// <summary>
		/// Gets or sets the base64 encoded image data.
		/// </summary>
		public String ImageData
		{
			get { return _imageData; }
			set { _imageData = value ?? ""; }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public String Name
		{
			get { return _name; }
			set { _name = value ?? ""; }
		}

		#endregion

		#region IValidateable Members

		#region Validate
		/// <summary>
		/// Validates according to the specified context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>An array of <see cref="ValidationEntry"/> structures.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="context"/> is null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			List<ValidationEntry> result = new List<ValidationEntry>();

			if (Name.Length == 0)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "EmbeddedImage", "Name");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			// An empty MIME type gets only the must-be-assigned error, because the supported-type
			// check is in the else branch. That check compares against nine allowed types,
			// ignoring case, so "IMAGE/PNG" passes and "image/svg+xml" fails.
			if (MIMEType.Length == 0)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "EmbeddedImage", "MIMEType");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			else if (!MIMEType.Equals("image/bmp", StringComparison.InvariantCultureIgnoreCase) &&
				!MIMEType.Equals("image/jpeg", StringComparison.InvariantCultureIgnoreCase) &&
				!MIMEType.Equals("image/gif", StringComparison.InvariantCultureIgnoreCase) &&
				!MIMEType.Equals("image/png", StringComparison.InvariantCultureIgnoreCase) &&
				!MIMEType.Equals("image/emf", StringComparison.InvariantCultureIgnoreCase) &&
				!MIMEType.Equals("image/wmf", StringComparison.InvariantCultureIgnoreCase) &&
				!MIMEType.Equals("image/x-png", StringComparison.InvariantCultureIgnoreCase) &&
				!MIMEType.Equals("image/x-emf", StringComparison.InvariantCultureIgnoreCase) &&
				!MIMEType.Equals("image/x-wmf", StringComparison.InvariantCultureIgnoreCase))
			{
				String message = String.Format(Resources.ErrorEmbeddedImageMimeType, "EmbeddedImage");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			// The checks do not depend on each other, so an image with an empty name, MIME type
			// and data returns three entries.
			if (ImageData.Length == 0)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "EmbeddedImage", "ImageData");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			return result.ToArray();
		}
		#endregion

		#endregion
	}
}
