/*
 * Declares a channel that receives an HTTP stream and sends raw byte packets.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface IHttpChannel
    {
        HttpStream Receive();
        void Send(byte[] packet);
    }
}
