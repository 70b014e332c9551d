/*
 * A serializable exception type that carries only a caller-supplied message.
 */
using System;
namespace zxing.microqrcode.common.reedsolomon
{
    [Serializable]
    sealed class ReedSolomonException : Exception
    {
        public ReedSolomonException(string message)
            : base(message)
        {
        }
    }
}
