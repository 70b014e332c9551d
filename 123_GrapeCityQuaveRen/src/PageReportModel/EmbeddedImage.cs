using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// The embedded image is a DataElement containing a binary that represents an image file. 
	/// <para>Most report items can reference an embedded image.</para>
	/// </summary>
	[Serializable]
	public sealed class EmbeddedImage : IValidateable
	{
		/// <summary>
		/// The fields start empty and the setters turn null into empty, so each missing value is
		/// found by a Length test in Validate.
		/// </summary>
		string _mimeType = "";
		string _imageData = "";
		string _name = "";

		/// <summary>
		/// Constructs an empty instance of a EmbeddedImage.
		/// Only used by the serializer.
		/// </summary>
		public EmbeddedImage()
		{
		}

		/// <summary>
		/// Specifies the MIME type for the embedded image.
		/// </summary>
		public string MIMEType
		{
			get
			{
				return _mimeType;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_mimeType = value;
			}
		}

		/// <summary>
		/// Specifies the Base64 encoded image.
		/// </summary>
		public string ImageData
		{
			get
			{
				return _imageData;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_imageData = value;
			}
		}

		/// <summary>
		/// Specifies the name for the embedded image.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_name = value;
			}
		}

		#region Overrides of IValidateable
		/// <summary>
		/// Verifies that this instance conforms to constraints in <paramref name="context"/>.
		/// </summary>
		/// <returns>An array of <see cref="ValidationEntry"/> that represents the validation errors.</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Every rule is checked and all failures are collected, so one image can report Name,
			// MIMEType and ImageData errors together.
			var entries = new List<ValidationEntry>();

			if (Name.Length == 0)
			{
				var vre = ValidationReportException.MissingRequiredElement("EmbeddedImage", "Name");
				entries.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
			}

			// An empty MIME type is reported as missing, not unsupported, because the allowed-type
			// test only runs in the else branch.
			if (MIMEType.Length == 0)
			{
				var vre = ValidationReportException.MissingRequiredElement("EmbeddedImage", "MIMEType");
				entries.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
			}
			else
			{
				// The comparison ignores case, so "IMAGE/PNG" is accepted. The x- forms are
				// accepted next to their plain forms. Any other type, such as "image/tiff", is an
				// error.
				if (
					!MIMEType.Equals("image/bmp", StringComparison.InvariantCultureIgnoreCase) &&
					!MIMEType.Equals("image/jpeg", StringComparison.InvariantCultureIgnoreCase) &&
					!MIMEType.Equals("image/gif", StringComparison.InvariantCultureIgnoreCase) &&
					!MIMEType.Equals("image/png", StringComparison.InvariantCultureIgnoreCase) &&
					!MIMEType.Equals("image/emf", StringComparison.InvariantCultureIgnoreCase) &&
					!MIMEType.Equals("image/wmf", StringComparison.InvariantCultureIgnoreCase) &&
                    !MIMEType.Equals("image/x-png", StringComparison.InvariantCultureIgnoreCase) &&
                    !MIMEType.Equals("image/x-emf", StringComparison.InvariantCultureIgnoreCase) &&
                    !MIMEType.Equals("image/svg+xml", StringComparison.InvariantCultureIgnoreCase) &&
                    !MIMEType.Equals("image/x-wmf", StringComparison.InvariantCultureIgnoreCase))
				{
					string errorDesc = String.Format(Resources.UnsupportedImageMimeType, "EmbeddedImage");
					entries.Add(new ValidationEntry(Severity.Error, errorDesc, new InvalidOperationException(errorDesc), this));
				}
			}
            

			// Only emptiness is checked here. ImageData is not decoded from Base64 during
			// validation.
			if (ImageData.Length == 0)
			{
				var vre = ValidationReportException.MissingRequiredElement("EmbeddedImage", "ImageData");
				entries.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
			}

			return entries.ToArray();
		}
		#endregion

	}


	/// <summary>
	/// A collection of <see cref="EmbeddedImage"/> objects.
	/// </summary>
	[Serializable]
	public sealed class EmbeddedImageCollection : Collection<EmbeddedImage>
	{
		/// <summary>
		/// Constructs an empty instance of <see cref="EmbeddedImageCollection"/>.
		/// </summary>
		public EmbeddedImageCollection()
		{
		}
	}
}
