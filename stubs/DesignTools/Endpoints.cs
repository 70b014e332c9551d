// Stand-in for Microsoft.DotNet.DesignTools.Protocol.Endpoints: named endpoints with their request
// and response types, typed senders, and the server-side request handlers they are routed to.
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace Microsoft.DotNet.DesignTools.Protocol.Endpoints
{
    public abstract class Request : IDataPipeObject
    {
        protected Request() { }
        protected Request(IDataPipeReader reader) => ReadProperties(reader);
        protected virtual void ReadProperties(IDataPipeReader reader) { }
        protected virtual void WriteProperties(IDataPipeWriter writer) { }
        void IDataPipeObject.ReadProperties(IDataPipeReader reader) => ReadProperties(reader);
        void IDataPipeObject.WriteProperties(IDataPipeWriter writer) => WriteProperties(writer);
    }

    public abstract class Response : IDataPipeObject
    {
        protected Response() { }
        protected Response(IDataPipeReader reader) => ReadProperties(reader);
        protected virtual void ReadProperties(IDataPipeReader reader) { }
        protected virtual void WriteProperties(IDataPipeWriter writer) { }
        void IDataPipeObject.ReadProperties(IDataPipeReader reader) => ReadProperties(reader);
        void IDataPipeObject.WriteProperties(IDataPipeWriter writer) => WriteProperties(writer);

        /// <summary>A response that carries no data.</summary>
        public abstract class Empty : Response
        {
            protected Empty() { }
            protected Empty(IDataPipeReader reader) : base(reader) { }
        }
    }

    /// <summary>The side that sends requests: the designer client.</summary>
    public interface IRequestSender
    {
        TResponse SendRequest<TResponse>(Request request) where TResponse : Response;
    }

    public abstract class Endpoint
    {
        public abstract string Name { get; }
        public abstract Type RequestType { get; }
        internal abstract Request ReadRequest(IDataPipeReader reader);
        internal abstract Response ReadResponse(IDataPipeReader reader);
    }

    public abstract class Endpoint<TRequest, TResponse> : Endpoint
        where TRequest : Request
        where TResponse : Response
    {
        public override Type RequestType => typeof(TRequest);
        protected abstract TRequest CreateRequest(IDataPipeReader reader);
        protected abstract TResponse CreateResponse(IDataPipeReader reader);
        internal override Request ReadRequest(IDataPipeReader reader) => CreateRequest(reader);
        internal override Response ReadResponse(IDataPipeReader reader) => CreateResponse(reader);

        public Sender GetSender(IRequestSender client) => new Sender(client);

        public class Sender
        {
            private readonly IRequestSender _client;
            public Sender(IRequestSender client) => _client = client ?? throw new ArgumentNullException(nameof(client));
            public TResponse Send(TRequest request) => _client.SendRequest<TResponse>(request);
        }
    }

    [MetadataAttribute, AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportEndpointAttribute : ExportAttribute
    {
        public ExportEndpointAttribute() : base(typeof(Endpoint)) { }
    }

    public interface IRequestHandler
    {
        Response HandleRequest(Request request);
    }

    public abstract class RequestHandler<TRequest, TResponse> : IRequestHandler
        where TRequest : Request
        where TResponse : Response
    {
        public abstract TResponse HandleRequest(TRequest request);
        Response IRequestHandler.HandleRequest(Request request) => HandleRequest((TRequest)request);
    }

    [MetadataAttribute, AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportRequestHandlerAttribute : ExportAttribute
    {
        public ExportRequestHandlerAttribute(string endpointName) : base(typeof(IRequestHandler)) => EndpointName = endpointName;
        public string EndpointName { get; }
    }
}
