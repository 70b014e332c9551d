using System;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.Viewer.WinformsSpecific
{
    ///<summary>Provides report loading from local filesystem.</summary>
    public class FileDocumentLoader : Viewer.Common.IDocumentLoader
    {
        readonly FileInfo _fileInfo;

        ///<summary>Constructs a new instance of <see cref="FileDocumentLoader"/> for the specified file.</summary>
		///<param name="fileInfo">A <see cref="FileInfo"/> for the file to load the document from.</param>
        public FileDocumentLoader(FileInfo fileInfo): this(fileInfo, DetectDocumentFormat(fileInfo))
        {
        }

        ///<summary>Constructs a new instance of <see cref="FileDocumentLoader"/> for the specified file and document format.</summary>
		///<param name="fileInfo">A <see cref="FileInfo"/> for the file to load the document from.</param>
		///<param name="format">The format of the document: RDLX, RDLX-master or RPX.</param>
        public FileDocumentLoader(FileInfo fileInfo, Viewer.Common.DocumentFormat format)
        {
            // The file must exist at construction time; it is not checked again before Load, so it
            // can vanish in between.
            if (!fileInfo.Exists)
                throw new ArgumentException("no file at " + fileInfo.FullName);
            DocumentFormat = format;
            _fileInfo = fileInfo;
        }

        ///<summary>Detects the document file format by the extension. Returns null if the extension is unknown.</summary>
        ///<param name="extension">The document file extensions to detect the format for, e.g. ".rdlx".</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Nullable<Viewer.Common.DocumentFormat> DetectDocumentFormat(string extension) {
            // Matching ignores case, so ".RDLX" and ".rdlx" both map to Rdlx; a null extension
            // throws here rather than returning null.
            switch (extension.ToLowerInvariant()) {
                case ".rdlx":
                case ".rdlx-master":
                case ".rdl":
                return Viewer.Common.DocumentFormat.Rdlx;
                case ".rdf":
                return Viewer.Common.DocumentFormat.Rdf;
                case ".rpx":
                return Viewer.Common.DocumentFormat.Rpx;
                default:
                return null;
            }
        }

        /// <summary>
        /// Unlike the public overload, this one never returns null: an unknown extension throws, so
        /// every constructed loader has a known format.
        /// </summary>
        static Viewer.Common.DocumentFormat DetectDocumentFormat(FileInfo fileInfo)
        {
            var format = DetectDocumentFormat(fileInfo.Extension);
            if (format == null)
                throw new ArgumentException("Unknown file format");
            return (Viewer.Common.DocumentFormat)format;
        }

        ///<summary>Format of the document located in the file.</summary>
        public Viewer.Common.DocumentFormat DocumentFormat { get; private set; }

        ///<summary>Loads the document into the <see cref="ILoadableFromFileAndStream"/> object.</summary>
		///<param name="obj">An instance of <see cref="ILoadableFromFileAndStream"/> to load the document into.</param>
        public void Load(Viewer.Common.ILoadableFromFileAndStream obj)
        {
            // Opening and parsing are left to the target object; this loader only hands over the
            // stored file.
            obj.LoadFromFile(_fileInfo);
        }

    }
}
