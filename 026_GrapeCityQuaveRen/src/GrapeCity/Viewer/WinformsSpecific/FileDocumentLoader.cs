/*
 * Picks a report format from a file's extension, unless a format is given, and hands the file to
 * any ILoadableFromFileAndStream passed to Load.
 */
using System;
using System.IO;
using GrapeCity.Viewer.Common;

namespace GrapeCity.Viewer.WinformsSpecific
{
	// The Open XML package's root namespace DocumentFormat would be found first.
	using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;
	public class FileDocumentLoader : IDocumentLoader
	{
		private readonly FileInfo _fileInfo;

		public FileDocumentLoader(FileInfo fileInfo)
			: this(fileInfo, DetectDocumentFormat(fileInfo))
		{
		}

		public FileDocumentLoader(FileInfo fileInfo, DocumentFormat format)
		{
			// Existence is checked only here; the file may be gone by the time Load runs.
			if (!fileInfo.Exists)
			{
				throw new ArgumentException("no file at " + fileInfo.FullName);
			}
			DocumentFormat = format;
			_fileInfo = fileInfo;
		}

		/// <summary>
		/// Compared case-insensitively, including the leading dot. ".RDL" gives Rdlx; anything
		/// unmatched gives null.
		/// </summary>
		internal static DocumentFormat? DetectDocumentFormat(string extension)
		{
			if (string.Equals(extension, ".rpx", StringComparison.OrdinalIgnoreCase))
			{
				return DocumentFormat.Rpx;
			}
			if (string.Equals(extension, ".rdf", StringComparison.OrdinalIgnoreCase))
			{
				return DocumentFormat.Rdf;
			}
			if (string.Equals(extension, ".rdlx", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(extension, ".rdlx-master", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(extension, ".rdl", StringComparison.OrdinalIgnoreCase)
				)
			{
				return DocumentFormat.Rdlx;
			}
			return null;
		}

		private static DocumentFormat DetectDocumentFormat(FileInfo fileInfo)
		{
			var format = DetectDocumentFormat(fileInfo.Extension);
			if (!format.HasValue)
			{
				throw new ArgumentException("Unknown file format");
			}
			return format.Value;
		}

		public DocumentFormat DocumentFormat { get; private set; }

		public void Load(ILoadableFromFileAndStream obj)
		{
			// Passes the stored FileInfo, not a stream, to the target.
			obj.LoadFromFile(_fileInfo);
		}
	}
}
