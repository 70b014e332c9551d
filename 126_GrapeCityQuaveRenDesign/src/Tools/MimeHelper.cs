/*
 * Maps an image file extension to a MIME type, ignoring case. A leading dot is required, so ".PNG"
 * gives image/png. Unknown extensions, and "png" without a dot, fall back to image/bmp.
 */
using System;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Design.Tools
{
	class MimeHelper
	{
		public static string FromExtension(string extension)
		{
			switch(extension.ToLowerInvariant())
			{
				case ".bmp":
					return "image/bmp";
				case ".jpg":
				case ".jpe":
				case ".jpeg":
					return "image/jpeg";
				case ".gif":
					return "image/gif";
				case ".png":
					return "image/png";
				case ".emf":
					return "image/emf";
				case ".wmf":
					return "image/wmf";
				case ".svg":
					return "image/svg+xml";
				default:
					return "image/bmp";
			}
		}
	}
}
