/*
 * Holds image bytes and a file format that starts as png, and Clone gives the copy its own byte
 * array.
 */
using System;
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ImageData
	{
		private byte[] bytes;

		private ImageFileFormat format = ImageFileFormat.png;

		public byte[] Bytes
		{
			get
			{
				return bytes;
			}
			set
			{
				bytes = value;
			}
		}

		[System.ComponentModel.DefaultValue(ImageFileFormat.png)]
		public ImageFileFormat Format
		{
			get
			{
				return this.format;
			}
			set
			{
				this.format = value;
			}
		}

		public ImageData Clone()
		{
			ImageData clone = (ImageData)base.MemberwiseClone();
			if (bytes != null)
			{
				// A new array filled by Array.Copy means writes to the copy's bytes leave the
				// source image unchanged; a null array stays null.
				clone.bytes = new byte[this.bytes.Length];
				Array.Copy(this.bytes, clone.bytes, this.bytes.Length);
			}
			return clone;
		}
	}
}
