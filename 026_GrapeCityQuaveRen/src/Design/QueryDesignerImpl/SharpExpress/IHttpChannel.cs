/*
 * Sends raw byte packets and receives an HttpStream; ReadFunc has the shape of Stream.Read.
 */
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal delegate int ReadFunc(Byte[] buffer, int offset, int count);

    internal interface IHttpChannel
    {
        HttpStream Receive();
        void Send(Byte[] packet);
    }
}
