using System;
using System.Collections.Generic;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Exceptions;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The touch-zoom snap points dialog's requests, sent through the data pipe to the server's editor.</summary>
    public class CollectionEditorTests
    {
        private static (DesignerSession, ObjectProxy viewModel, List<float> points) Open(params float[] values)
        {
            var session = new DesignerSession();
            var points = new List<float>(values);
            var viewModel = (ObjectProxy)session.Client.SendRequest<OpenCollectionEditorResponse>(
                new OpenCollectionEditorRequest("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor", session.Client.GetProxy(points))).ViewModel;
            return (session, viewModel, points);
        }

        private static TResponse Send<TResponse>(DesignerSession session, Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request request)
            where TResponse : Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response
            => session.Client.SendRequest<TResponse>(request);

        [Fact]
        public void EditsReachTheControlOnlyOnOk()
        {
            var (session, viewModel, points) = Open(0.5f, 2f);

            var added = Send<AddTouchZoomSnapPointResponse>(session, new AddTouchZoomSnapPointRequest(viewModel));
            Assert.Equal(0f, added.Item.Value);
            Send<UpdateTouchZoomSnapPointResponse>(session, new UpdateTouchZoomSnapPointRequest(viewModel, 2, 1.25f));
            Send<MoveUpTouchZoomSnapPointResponse>(session, new MoveUpTouchZoomSnapPointRequest(viewModel, 2));
            Send<RemoveTouchZoomSnapPointResponse>(session, new RemoveTouchZoomSnapPointRequest(viewModel, 0));
            Assert.Equal(new[] { 0.5f, 2f }, points);

            var items = Send<GetTouchZoomSnapPointsResponse>(session, new GetTouchZoomSnapPointsRequest(viewModel)).Items;
            Assert.Equal(new[] { 1.25f, 2f }, Array.ConvertAll(items, i => i.Value));

            Send<TouchZoomSnapPointsOKClickResponse>(session, new TouchZoomSnapPointsOKClickRequest(viewModel));
            Assert.Equal(new[] { 1.25f, 2f }, points);
        }

        [Fact]
        public void ServerFailureComesBackAsRemoteError()
        {
            var (session, viewModel, _) = Open(1f);

            var error = Assert.Throws<RemoteRequestException>(
                () => Send<UpdateTouchZoomSnapPointResponse>(session, new UpdateTouchZoomSnapPointRequest(viewModel, 5, 3f)));
            Assert.Equal("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/UpdateItem", error.EndpointName);
        }

        [Fact]
        public void UnknownEditorIsRefused()
        {
            var session = new DesignerSession();
            var list = session.Client.GetProxy(new List<float>());

            Assert.Throws<RemoteRequestException>(() => session.Client.SendRequest<OpenCollectionEditorResponse>(
                new OpenCollectionEditorRequest("FarPoint.Win.Spread.Design.NoSuchEditor", list)));
        }
    }
}
