using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.IO;

namespace GrapeCity.Documents.Pdf.Security
{
    /// <summary>
    /// An abstract base class for security handlers that specify the document security options.
    /// Through a security handler, the document can be encrypted, decrypted, and a user or owner
    /// permission can be allowed or disallowed.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The security handlers that are included in this library
    /// inherit this class and comply with a standard security handler of Adobe.
    /// In other words, these security handlers are available:
    /// <list type="bullet">
    /// <item><see cref="StandardSecurityHandlerRev2"/></item>
    /// <item><see cref="StandardSecurityHandlerRev3"/></item>
    /// <item><see cref="StandardSecurityHandlerRev4"/></item>
    /// <item><see cref="StandardSecurityHandlerRev5"/></item>
    /// <item><see cref="StandardSecurityHandlerRev6"/></item>
    /// </list>
    /// </para>
    /// <para>
    /// Instead of any of these security handlers, you can also create a custom security handler
    /// that inherits the <see cref="SecurityHandlerBase"/> class and implement it according to your needs.
    /// </para>
    /// </remarks>
    public abstract class SecurityHandlerBase : PdfDictWrapper, IDisposable
    {
        #region Constructors

        /// <summary>
        /// OnInitialize runs from the base constructor, before any derived constructor body, so
        /// overrides must not rely on derived fields being set.
        /// </summary>
        internal SecurityHandlerBase(IPdfDict dict)
            : base(dict)
        {
            OnInitialize();
        }

        public SecurityHandlerBase()
            : this(new PdfDictObject())
        {
        }

        /// <summary>
        /// Default finalizer
        /// </summary>
        ~SecurityHandlerBase()
        {
            Dispose(false);
        }

        #endregion

        #region Public and internal methods

        internal override void WriteIndirectObject(PdfDocStreamWriter writer)
        {
            this.WriteObject(writer, false);
        }

        /// <summary>
        /// Marks decryption as failed first, then either throws or only logs depending on the
        /// options, so the status is set in both cases.
        /// </summary>
        internal static void ReportUnsupported(EldeRaDocument result, DecryptionOptions options, string msg)
        {
            result.Security.Status = DecryptionStatus.Failed;
            if (options.ThrowExceptionIfUnsupportedSecurityOptions)
            {
                throw new PdfException(msg);
            }
            else
            {
                EldeRaDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Error, msg));
            }
        }

        /// <summary>
        ///  Releases the unmanaged resources and optionally the managed resources.
        /// </summary>
        /// <param name="disposing">If true, both unmanaged and managed resources will be released.
        /// Otherwise, only the unmanaged resources will be released.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion

        private protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// A MemoryStream is copied out whole with ToArray regardless of its position; other
        /// streams are read from their current position to the end.
        /// </summary>
        internal byte[] EncryptStream(Stream stream, EncryptionStreamType streamType, int id, int rev)
        {
            byte[] data;
            MemoryStream mstream = stream as MemoryStream;
            if (mstream != null)
            {
                data = mstream.ToArray();
            }
            else
            {
                using (MemoryStream mstream2 = new MemoryStream())
                {
                    BitFlags.CopyStream(stream, mstream2, false);
                    mstream2.Flush();
                    data = mstream2.ToArray();
                }
            }
            return EncryptBytes(data, data.Length, streamType, id, rev);
        }

        /// <summary>
        /// Picks a handler from the Filter and V entries: V missing counts as 1; V 0 or 1 gives
        /// Rev2, 2 or 3 Rev3, 4 Rev4, 5 Rev5 or Rev6 by R (missing R means 6).
        /// </summary>
        internal static SecurityHandlerBase Create(EldeRaDocument doc, IPdfDict dict, DecryptionOptions options)
        {
            PdfName filter = dict.Get<PdfName>(PdfName.Std.Filter, true);
            if (!dict.TryGetInt(PdfName.Std.V, out int version))
            {
                version = 1;
            }

            SecurityHandlerBase handler = null;

            if (filter == PdfName.Std.Standard)
            {
                if (version <= 1)
                {
                    handler = new StandardSecurityHandlerRev2(dict);
                }
                else if (version <= 3)
                {
                    handler = new StandardSecurityHandlerRev3(dict);
                }
                else if (version <= 4)
                {
                    handler = new StandardSecurityHandlerRev4(dict);
                }
                else if (version <= 5)
                {
                    if (!dict.TryGetInt(PdfName.Std.R, out int revision))
                    {
                        revision = 6;
                    }
                    if (revision == 5)
                    {
                        handler = new StandardSecurityHandlerRev5(dict);
                    }
                    else
                    {
                        handler = new StandardSecurityHandlerRev6(dict);
                    }
                }
            }

            // Any other filter or a V above 5 reports unsupported and still returns a placeholder
            // handler so parsing can go on.
            if (handler == null)
            {
                ReportUnsupported(doc, options, string.Format(Localization.Strings.ParserUnknownSecurityHandlerType, filter));
                handler = new UnknownSecurityHandler(dict);
            }

            handler.InitializeDecryption(doc, options);

            return handler;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Assigns all properties from the <paramref name="source"/> security handler to this security handler.
        /// </summary>
        /// <param name="source">Security handler to assign properties from.</param>
        public virtual void AssignFrom(SecurityHandlerBase source)
        {
            // Accepts a source backed either by a bare dictionary or by a dictionary object; any
            // other backing leaves dict null and CloneDict then throws.
            PdfDict dict = null;
            PdfDict dictSource = source.m_PdfObject as PdfDict;
            if (dictSource != null)
            {
                dict = dictSource;
            }
            else
            {
                PdfDictObject dictObj = source.m_PdfObject as PdfDictObject;
                if (dictObj != null)
                {
                    dict = dictObj.Dict;
                }
            }

            PdfDict newDict = dict.CloneDict(null);

            // The target keeps its own backing kind: a bare dictionary is replaced, while a
            // dictionary object keeps its identity and gets new content.
            if (m_PdfObject is PdfDict)
            {
                this.m_PdfObject = newDict;
            }
            else
            {
                PdfDictObject dictObj = m_PdfObject as PdfDictObject;
                if (dictObj != null)
                {
                    dictObj.Content = newDict;
                }
            }
        }

        public SecurityHandlerBase Clone()
        {
            // CreateForMerge is called with null, so a derived handler used with Clone must accept
            // null parameters.
            var h = (SecurityHandlerBase)CreateForMerge(null);
            h.m_PdfObject = new PdfDictObject();
            h.AssignFrom(this);
            return h;
        }

        private protected abstract bool InitializeDecryption(EldeRaDocument doc, DecryptionOptions dops);

        internal abstract bool IsKeyAvailable();

        internal abstract bool IsPasswordValid();

        internal abstract bool RequiresUserPassword();

        internal abstract bool ShouldEncryptStream(EncryptionStreamType streamType);

        internal abstract void PrepareDocument(EldeRaDocument result);

        internal abstract void DecryptString(PdfString s, int id, int rev);

        internal abstract void TransformStream(Stream encryptedStream, Stream writeDestination, int length, EncryptionStreamType streamType, int id, int rev);

        internal abstract byte[] DecryptBytes(byte[] content, int id, int rev);

        internal abstract byte[] EncryptBytes(byte[] data, int count, EncryptionStreamType streamType, int id, int rev);
    }
}
