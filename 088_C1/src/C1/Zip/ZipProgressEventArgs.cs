using System;

namespace C1.Zip
{
	/// <summary>
	/// Provides data to the <see cref="ZipProgressEventHandler"/> event.
	/// </summary>
	internal class ZipProgressEventArgs : EventArgs
	{
        /// <summary>
        /// CopyWithProgress advances this after each chunk is written.
        /// </summary>
        internal long BytesTransferred;
        long _length;
        string _fileName;
        bool _cancel;

        internal ZipProgressEventArgs(string fileName, long length)
        {
            _fileName = fileName;
            _length = length;
        }

        /// <summary>
        /// Gets the name of the file being processed.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// Gets the length of the file being processed.
        /// </summary>
        public int FileLength
        {
            get
            {
                // Above 2,147,483,647 bytes the int getter throws instead of truncating, so
                // FileLengthLong must be used.
                if (_length > 0x7FFFFFFF)
                {
                    throw new ZipFileException(Localizer.GetString("Length is too large to be represented as an Int32, use LengthLong instead."), FileName);
                }
                return (int)_length;
            }
        }

        /// <summary>
        /// Gets the length of the file being processed.
        /// </summary>
        public long FileLengthLong
        {
            get
            {
                return _length;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to continue processing.
        /// </summary>
        /// <remarks>
        /// Setting this property to 'true' cancels execution of the method that started the operation.
        /// </remarks>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            set
            {
                // CopyWithProgress checks this after every event. True stops the copy, and the
                // caller discards the partial output.
                _cancel = value;
            }
        }

        /// <summary>
        /// Gets the number of bytes that have been processed.
        /// </summary>
        public int Position
        {
            get
            {
                // Same limit as FileLength. PositionLong must be used beyond it.
                if (BytesTransferred > 0x7FFFFFFF)
                {
                    throw new ZipFileException(Localizer.GetString("Position is too large to be represented as an Int32, use PositionLong instead."), FileName);
                }
                return (int)BytesTransferred;
            }
        }

        /// <summary>
        /// Gets the number of bytes that have been processed.
        /// </summary>
        public long PositionLong
        {
            get
            {
                return BytesTransferred;
            }
        }
    }
}
