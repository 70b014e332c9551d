/*
 * Carries a requested file name to RequestingInlineImage handlers, which return the image by
 * setting Bytes; if Bytes stays null, no image is produced.
 */
using System;


namespace Valtatia.EmailTemplate
{
    public class RequestingInlineImageEventArgs : EventArgs
    {
        private string _FileName;
        private byte[] _Bytes;

        public string FileName
        {
            get { return _FileName; }
        }

        public byte[] Bytes
        {
            get { return _Bytes; }
            set { _Bytes = value; }
        }

        internal RequestingInlineImageEventArgs(string strFileName)
        {
            _FileName = strFileName;
        }
    }
}
