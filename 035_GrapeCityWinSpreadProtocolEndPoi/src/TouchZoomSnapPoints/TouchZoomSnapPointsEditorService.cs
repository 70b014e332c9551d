using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;
using System.Linq;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints
{
    /// <summary>
    /// Creates a new item of this ZoomSnapPointCollection request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class AddTouchZoomSnapPointEndpoint : Endpoint<AddTouchZoomSnapPointRequest, AddTouchZoomSnapPointResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                // AddItem exists only for this editor; the value axis editor in the chart has no
                // matching endpoint.
                return "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/AddItem";
            }
        }

        protected override AddTouchZoomSnapPointRequest CreateRequest(IDataPipeReader reader) => new AddTouchZoomSnapPointRequest(reader);
        protected override AddTouchZoomSnapPointResponse CreateResponse(IDataPipeReader reader) => new AddTouchZoomSnapPointResponse(reader);
    }

    /// <summary>
    /// Creates a new item of this ZoomSnapPointCollection request.
    /// </summary>
    public class AddTouchZoomSnapPointRequest : Request
    {
        public object ViewModel { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="AddTouchZoomSnapPointRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        public AddTouchZoomSnapPointRequest(object viewModel)
        {
            // The new item is created on the receiving side; the request carries only which editor
            // to add it to.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="AddTouchZoomSnapPointRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public AddTouchZoomSnapPointRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }

    /// <summary>
    /// Creates a new item of this ZoomSnapPointCollection response.
    /// </summary>
    public class AddTouchZoomSnapPointResponse : Response
    {
        public TouchZoomSnapPointData Item { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="AddTouchZoomSnapPointResponse"/> class.
        /// </summary>
        /// <param name="item"></param>
        public AddTouchZoomSnapPointResponse(TouchZoomSnapPointData item)
        {
            // The response must carry the created item, so the designer can show it without asking
            // for the whole list again.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="AddTouchZoomSnapPointResponse"/> class.
        /// </summary>
        public AddTouchZoomSnapPointResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads a single object, not an array, under the name used in WriteProperties.
            Item = reader.ReadDataPipeObject<TouchZoomSnapPointData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }

    /// <summary>
    /// Gets ZoomSnapPointCollection items request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class GetTouchZoomSnapPointsEndpoint : Endpoint<GetTouchZoomSnapPointsRequest, GetTouchZoomSnapPointsResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                // Kept unique per editor and operation; two exported endpoints with the same name
                // would clash.
                return "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/GetItems";
            }
        }

        protected override GetTouchZoomSnapPointsRequest CreateRequest(IDataPipeReader reader) => new GetTouchZoomSnapPointsRequest(reader);
        protected override GetTouchZoomSnapPointsResponse CreateResponse(IDataPipeReader reader) => new GetTouchZoomSnapPointsResponse(reader);
    }

    /// <summary>
    /// Represents a ZoomSnapPointCollectionEditor Gets items request.
    /// </summary>
    public class GetTouchZoomSnapPointsRequest : Request
    {
        public object ViewModel { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="GetTouchZoomSnapPointsRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        public GetTouchZoomSnapPointsRequest(object viewModel)
        {
            // The view model identifies which editor instance's collection to list.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GetTouchZoomSnapPointsRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public GetTouchZoomSnapPointsRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }

    /// <summary>
    /// Represents a ZoomSnapPointCollectionEditor Gets items response.
    /// </summary>
    public class GetTouchZoomSnapPointsResponse : Response
    {
        public TouchZoomSnapPointData[] Items { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="GetTouchZoomSnapPointsResponse"/> class.
        /// </summary>
        /// <param name="items"></param>
        public GetTouchZoomSnapPointsResponse(TouchZoomSnapPointData[] items)
        {
            // A null array is refused; an empty collection is sent as an empty array.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GetTouchZoomSnapPointsResponse"/> class.
        /// </summary>
        public GetTouchZoomSnapPointsResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Items arrive in collection order, and the indexes in the move and remove requests
            // refer to positions in this array.
            Items = reader.ReadDataPipeObjectArray<TouchZoomSnapPointData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }

    /// <summary>
    /// Moves the specified item on the ZoomSnapPointCollection down by one position request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class MoveDownTouchZoomSnapPointEndpoint : Endpoint<MoveDownTouchZoomSnapPointRequest, MoveDownTouchZoomSnapPointResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                // Endpoint names for this editor share the editor type name as prefix; only the
                // part after the slash picks the operation.
                return "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/MoveDown";
            }
        }

        protected override MoveDownTouchZoomSnapPointRequest CreateRequest(IDataPipeReader reader) => new MoveDownTouchZoomSnapPointRequest(reader);
        protected override MoveDownTouchZoomSnapPointResponse CreateResponse(IDataPipeReader reader) => new MoveDownTouchZoomSnapPointResponse(reader);
    }

    /// <summary>
    /// Represents a ZoomSnapPointCollectionEditor Moves the specified item down.
    /// </summary>
    public class MoveDownTouchZoomSnapPointRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Gets the index of item to move.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="MoveDownTouchZoomSnapPointRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        /// <param name="index"></param>
        public MoveDownTouchZoomSnapPointRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Stored as given; an index past the end or a move of the last item is for the handler
            // to deal with.
            Index = index;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MoveDownTouchZoomSnapPointRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public MoveDownTouchZoomSnapPointRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // The fields must be read in the same order and under the same names as
            // WriteProperties writes them.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }

    /// <summary>
    /// Represents a response of MoveDownTouchZoomSnapPoint endpoint request.
    /// </summary>
    public class MoveDownTouchZoomSnapPointResponse : Response.Empty
    {
        /// <summary>
        /// Private so the shared Empty instance is used when replying; the reader constructor is
        /// kept for the receiving side.
        /// </summary>
        private MoveDownTouchZoomSnapPointResponse() { }
        public static MoveDownTouchZoomSnapPointResponse Empty { get; } = new MoveDownTouchZoomSnapPointResponse();

        public MoveDownTouchZoomSnapPointResponse(IDataPipeReader reader) : base(reader) { }
    }

    /// <summary>
    /// Moves the specified item on the ZoomSnapPointCollectionEditor up by one position request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class MoveUpTouchZoomSnapPointEndpoint : Endpoint<MoveUpTouchZoomSnapPointRequest, MoveUpTouchZoomSnapPointResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/MoveUp";
            }
        }

        protected override MoveUpTouchZoomSnapPointRequest CreateRequest(IDataPipeReader reader) => new MoveUpTouchZoomSnapPointRequest(reader);
        protected override MoveUpTouchZoomSnapPointResponse CreateResponse(IDataPipeReader reader) => new MoveUpTouchZoomSnapPointResponse(reader);
    }

    /// <summary>
    /// Represents a ZoomSnapPointCollectionEditor Moves the specified item up.
    /// </summary>
    public class MoveUpTouchZoomSnapPointRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Gets the index of item to move.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="MoveUpTouchZoomSnapPointRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        /// <param name="index"></param>
        public MoveUpTouchZoomSnapPointRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Stored as given; moving the first item up is for the handler to deal with.
            Index = index;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MoveUpTouchZoomSnapPointRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public MoveUpTouchZoomSnapPointRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }

    /// <summary>
    /// Represents a response of MoveUpTouchZoomSnapPoint endpoint request.
    /// </summary>
    public class MoveUpTouchZoomSnapPointResponse : Response.Empty
    {
        private MoveUpTouchZoomSnapPointResponse() { }
        public static MoveUpTouchZoomSnapPointResponse Empty { get; } = new MoveUpTouchZoomSnapPointResponse();

        public MoveUpTouchZoomSnapPointResponse(IDataPipeReader reader) : base(reader) { }
    }

    /// <summary>
    /// Removes the specified item from the ZoomSnapPointCollectionEditor request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class RemoveTouchZoomSnapPointEndpoint : Endpoint<RemoveTouchZoomSnapPointRequest, RemoveTouchZoomSnapPointResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/RemoveItem";
            }
        }

        protected override RemoveTouchZoomSnapPointRequest CreateRequest(IDataPipeReader reader) => new RemoveTouchZoomSnapPointRequest(reader);
        protected override RemoveTouchZoomSnapPointResponse CreateResponse(IDataPipeReader reader) => new RemoveTouchZoomSnapPointResponse(reader);
    }

    /// <summary>
    /// Represents a ZoomSnapPointCollectionEditor Removes the specified item.
    /// </summary>
    public class RemoveTouchZoomSnapPointRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Gets the index of item to remove.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="RemoveTouchZoomSnapPointRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        /// <param name="index"></param>
        public RemoveTouchZoomSnapPointRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Removing shifts later items down by one, so indexes taken from an earlier GetItems
            // list may then point at a different item.
            Index = index;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RemoveTouchZoomSnapPointRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public RemoveTouchZoomSnapPointRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }

    /// <summary>
    /// Represents a response of Remove endpoint request.
    /// </summary>
    public class RemoveTouchZoomSnapPointResponse : Response.Empty
    {
        private RemoveTouchZoomSnapPointResponse() { }
        public static RemoveTouchZoomSnapPointResponse Empty { get; } = new RemoveTouchZoomSnapPointResponse();

        public RemoveTouchZoomSnapPointResponse(IDataPipeReader reader) : base(reader) { }
    }

    /// <summary>
    /// Called when the OK button is clicked on the CollectionEditor request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class TouchZoomSnapPointsOKClickEndpoint : Endpoint<TouchZoomSnapPointsOKClickRequest, TouchZoomSnapPointsOKClickResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                // The operation part repeats the editor name rather than a bare verb, and must be
                // matched exactly by the caller.
                return "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/TouchZoomSnapPointsOKClick";
            }
        }

        protected override TouchZoomSnapPointsOKClickRequest CreateRequest(IDataPipeReader reader) => new TouchZoomSnapPointsOKClickRequest(reader);
        protected override TouchZoomSnapPointsOKClickResponse CreateResponse(IDataPipeReader reader) => new TouchZoomSnapPointsOKClickResponse(reader);
    }

    /// <summary>
    /// Represents a CollectionEditor when the OK button is clicked.
    /// </summary>
    public class TouchZoomSnapPointsOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="TouchZoomSnapPointsOKClickRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        public TouchZoomSnapPointsOKClickRequest(object viewModel)
        {
            // Sends only the view model; OK applies the changes already made through the earlier
            // requests.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TouchZoomSnapPointsOKClickRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public TouchZoomSnapPointsOKClickRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }

    /// <summary>
    /// Represents a response of TouchZoomSnapPointsOKClick endpoint request.
    /// </summary>
    public class TouchZoomSnapPointsOKClickResponse : Response.Empty
    {
        /// <summary>
        /// Private so that replies reuse the shared Empty instance.
        /// </summary>
        private TouchZoomSnapPointsOKClickResponse() { }
        public static TouchZoomSnapPointsOKClickResponse Empty { get; } = new TouchZoomSnapPointsOKClickResponse();

        public TouchZoomSnapPointsOKClickResponse(IDataPipeReader reader) : base(reader) { }
    }
}
