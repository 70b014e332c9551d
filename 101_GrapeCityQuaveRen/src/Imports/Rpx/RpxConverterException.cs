using System;
using System.IO.Compression;
using System.Security;

namespace GrapeCity.QuaveRen.Imports.Rpx
{
    /// <summary>
    /// Represents errors raised during report conversion.
    /// </summary>
    internal class RpxConverterException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of the RpxConverterException class with the specified error
        /// message.
        /// </summary>
        public RpxConverterException(String text)
            : base(text)
        {
        }
    }
}
