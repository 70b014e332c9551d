using System;
using System.IO;
using System.Text;

namespace C1.Zip
{
	/// <summary>
	/// Provides access to the encoding used by C1Zip while writing
    /// to zip files. The default value is UTF-8.
    /// </summary>
    /// <remarks>
    /// When compressing files containing data in a specific language
    /// like Cyrillic or Japanese, you need to set this property to the
    /// correct encoding to ensure the data is stored correctly and
    /// can be recovered when the files are decompressed. For example,
    /// to set the encoding used by C1Zip to UTF-8, call the following
    /// method:<code>
    /// ZipEncoding.Encoding = System.Text.Encoding.UTF8;
    /// </code>
    /// </remarks>
	internal class ZipEncoding
    {
        /// <summary>
        /// Static, so one setting applies to every archive in the process that has UseUtf8Encoding
        /// off.
        /// </summary>
        static Encoding _encoding;

        private ZipEncoding()
        {
        }

        public static Encoding Encoding
        {
            get
            {
                // Defaults to UTF-8 on first read. Assigning null also brings back UTF-8 on the
                // next read.
                if (_encoding == null)
                {
                    _encoding = Encoding.UTF8;
                }
                return _encoding;
            }
            set
            {
                // A change here alters how archive comments are decoded on later reads, so it
                // should match the encoding used when they were written.
                _encoding = value;
            }
        }
    }

    /// <summary>
    /// Represents an exception in the <see cref="C1ZipFile"/> object.
    /// </summary>
    internal class ZipFileException : IOException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZipFileException"/> class.
        /// </summary>
        /// <param name="msg">The C1Zip error message string.</param>
        public ZipFileException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZipFileException"/> class.
        /// </summary>
        /// <param name="msg">The C1Zip error message string.</param>
        /// <param name="filename">The name of the file used when the exception occurred.</param>
        public ZipFileException(string msg, string filename)
            : base(msg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZipFileException"/> class.
        /// </summary>
        /// <param name="msg">The C1Zip error message string.</param>
        /// <param name="filename">The name of the file used when the exception occurred.</param>
        /// <param name="innerException">The inner exception that caused this exception.</param>
        public ZipFileException(string msg, string filename, Exception innerException)
            : base(msg, innerException)
        {
        }
    }
}
