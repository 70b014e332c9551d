/*
 * Wraps an existing file so it can be loaded into a viewer document, with the format passed in or
 * inferred from the extension; Load passes the file to the target's own file-loading method.
 */
using System;
using System.IO;
using System.Windows;
using GrapeCity.Viewer.Common;

namespace GrapeCity.Viewer.WinformsSpecific
{
	public class FileDocumentLoader : IDocumentLoader
	{
		public FileDocumentLoader(FileInfo fileInfo) : this(fileInfo, DetectDocumentFormat(fileInfo))
		{
			
		}

		public FileDocumentLoader(FileInfo fileInfo, DocumentFormat format)
		{
			if (!fileInfo.Exists)
			{
				throw new ArgumentException("no file at "+fileInfo.FullName);
			}
			DocumentFormat = format;
			_fileInfo = fileInfo;
			if (!fileInfo.Exists)
			{
				throw new ArgumentException("no file at "+fileInfo.FullName);
			}
		}

		static DocumentFormat DetectDocumentFormat(FileInfo fileInfo)
		{
			// Lowercasing makes "Report.RDLX" match ".rdlx"; any extension not listed, including
			// none, throws.
			switch (fileInfo.Extension.ToLowerInvariant())
			{
				case ".rpx": return DocumentFormat.Rpx;
				case ".rdf": return DocumentFormat.Rdf;
				case ".rdl": 
				case ".rdlx": 
				case ".rdlx-master": 
					return DocumentFormat.Rdlx;
			}
			throw new ArgumentException("Unknown file format");
		}

		readonly FileInfo _fileInfo;

		public DocumentFormat DocumentFormat { get; private set; }

		/// <summary>
		/// The file's existence is checked when the loader is constructed, not here.
		/// </summary>
		public void Load(ILoadableFromFileAndStream obj)
		{
			obj.LoadFromFile(_fileInfo);
		}
	}
	
}
