/*
 * Defines the exception types raised for PDF reading, writing and security failures. A password
 * error is a kind of security error, and a security error is a kind of general PDF error. Catching
 * PdfException therefore also catches the other two. The general type can carry an array of
 * operations that is attached after construction.
 */
using System;
using GrapeCity.Documents.Pdf.Log;
using Org.BouncyCastle.X509;

namespace GrapeCity.Documents.Pdf
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

    //-------------------------------------------------------------------------------
    // Exceptions

    /// <summary>
    /// The exception that is thrown when an error occurs when reading or writing a PDF file.
    /// </summary>
    internal class PdfException : Exception
    {
        OperationBase[] _Operations;

        public PdfException(string message) : base(message)
        {
        }

        public PdfException(string message, Exception exception) : base(message, exception)
        {
        }

        public OperationBase[] Operations
        {
            get => _Operations;
            internal set => _Operations = value;
        }
    }

    internal class PdfSecurityException : PdfException
    {
        public PdfSecurityException(string message) : base(message)
        {
        }

        public PdfSecurityException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// With a single string argument, C# overload resolution prefers the plain message
        /// constructor over this params overload, so a lone string is never passed through
        /// string.Format.
        /// </summary>
        internal PdfSecurityException(string format, params object[] args) : this(string.Format(format, args))
        {
        }

        /// <summary>
        /// Builds the message from the certificate subject; for example, a null certificate with
        /// message m gives "Certificate Unknown failed: m".
        /// </summary>
        internal PdfSecurityException(X509Certificate cert, string message) :
            this(string.Format("Certificate {0} failed: {1}", cert == null ? "Unknown" : cert.SubjectDN.ToString(), message))
        {
        }
    }

    internal class PdfPasswordException : PdfSecurityException
    {
        public PdfPasswordException() : base(Localization.Strings.ParserInvalidPassword)
        {
        }
    }

#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
