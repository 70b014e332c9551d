using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Values;
using System;
using System.Composition;
using System.Linq;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection
{
    /// <summary>
    /// Gets ValueAxisCollectionEditor items request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class GetValueAxisCollectionEndpoint : Endpoint<GetValueAxisCollectionRequest, GetValueAxisCollectionResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                // The designer process and the server side find this endpoint by this exact
                // string, so renaming it breaks the call on both ends unless both are changed
                // together.
                return "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/GetItems";
            }
        }

        /// <summary>
        /// Rebuilds the request from the pipe on the receiving side; the reader constructor hands
        /// off to ReadProperties, which must read the same names the sender wrote.
        /// </summary>
        protected override GetValueAxisCollectionRequest CreateRequest(IDataPipeReader reader) => new GetValueAxisCollectionRequest(reader);
        protected override GetValueAxisCollectionResponse CreateResponse(IDataPipeReader reader) => new GetValueAxisCollectionResponse(reader);
    }

    /// <summary>
    /// Represents a ValueAxisCollectionEditor Gets items request.
    /// </summary>
    public class GetValueAxisCollectionRequest : Request
    {
        /// <summary>
        /// Parameterless constructor leaves ViewModel null; only the other constructors set it, and
        /// WriteProperties writes whatever it holds.
        /// </summary>
        public GetValueAxisCollectionRequest() { }

        public object ViewModel { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="GetValueAxisCollectionRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        public GetValueAxisCollectionRequest(object viewModel)
        {
            // A null view model is refused here, so a request built by the sender always names the
            // editor instance the call is meant for.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GetValueAxisCollectionRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public GetValueAxisCollectionRequest(IDataPipeReader reader) : base(reader) { }
        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The name passed here must match the one used in WriteProperties, since values are
            // looked up by name rather than by position.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }

    /// <summary>
    /// Represents a ValueAxisCollectionEditor Gets items response.
    /// </summary>
    public class GetValueAxisCollectionResponse : Response
    {
        public GetValueAxisCollectionResponse() { }

        public ValueAxisItemData[] Items { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="GetValueAxisCollectionResponse"/> class.
        /// </summary>
        /// <param name="items"></param>
        public GetValueAxisCollectionResponse(ValueAxisItemData[] items)
        {
            // A null array is refused; an editor with no items is sent as an empty array instead.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GetValueAxisCollectionResponse"/> class.
        /// </summary>
        public GetValueAxisCollectionResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads back the array written under the same name; the element type must match the
            // one written.
            Items = reader.ReadDataPipeObjectArray<ValueAxisItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }

    /// <summary>
    /// Moves the specified item on the ValueAxisCollectionEditor down by one position request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class MoveDownValueAxisEndpoint : Endpoint<MoveDownValueAxisRequest, MoveDownValueAxisResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                // Same naming rule as the other endpoints: the editor type name, a slash, then the
                // operation.
                return "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/MoveDown";
            }
        }

        protected override MoveDownValueAxisRequest CreateRequest(IDataPipeReader reader) => new MoveDownValueAxisRequest(reader);
        protected override MoveDownValueAxisResponse CreateResponse(IDataPipeReader reader) => new MoveDownValueAxisResponse(reader);
    }

    /// <summary>
    /// Represents a ValueAxisCollectionEditor Moves the specified item down.
    /// </summary>
    public class MoveDownValueAxisRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Gets the index of item to move.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="MoveDownValueAxisRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        /// <param name="index"></param>
        public MoveDownValueAxisRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is passed through unchecked; whether it is in range, or already the last
            // item, is left to the side that handles the request.
            Index = index;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MoveDownValueAxisRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public MoveDownValueAxisRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read order follows write order in WriteProperties; keep the two in step when adding
            // fields.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }

    /// <summary>
    /// Represents a response of MoveDownValueAxis endpoint request.
    /// </summary>
    public class MoveDownValueAxisResponse : Response.Empty
    {
        /// <summary>
        /// The constructor is private so callers use the shared Empty instance; the reader
        /// constructor exists only for deserialization.
        /// </summary>
        private MoveDownValueAxisResponse() { }
        public static MoveDownValueAxisResponse Empty { get; } = new MoveDownValueAxisResponse();

        public MoveDownValueAxisResponse(IDataPipeReader reader) : base(reader) { }
    }

    /// <summary>
    /// Moves the specified item on the ValueAxisCollectionEditor up by one position request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class MoveUpValueAxisEndpoint : Endpoint<MoveUpValueAxisRequest, MoveUpValueAxisResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/MoveUp";
            }
        }

        protected override MoveUpValueAxisRequest CreateRequest(IDataPipeReader reader) => new MoveUpValueAxisRequest(reader);
        protected override MoveUpValueAxisResponse CreateResponse(IDataPipeReader reader) => new MoveUpValueAxisResponse(reader);
    }

    /// <summary>
    /// Represents a ValueAxisCollectionEditor Moves the specified item up.
    /// </summary>
    public class MoveUpValueAxisRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Gets the index of item to move.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="MoveUpValueAxisRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        /// <param name="index"></param>
        public MoveUpValueAxisRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Not range-checked here; moving the first item up is a case the handler must decide.
            Index = index;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MoveUpValueAxisRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public MoveUpValueAxisRequest(IDataPipeReader reader) : base(reader) { }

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
    /// Represents a response of MoveUpValueAxis endpoint request.
    /// </summary>
    public class MoveUpValueAxisResponse : Response.Empty
    {
        private MoveUpValueAxisResponse() { }
        public static MoveUpValueAxisResponse Empty { get; } = new MoveUpValueAxisResponse();

        public MoveUpValueAxisResponse(IDataPipeReader reader) : base(reader) { }
    }

    /// <summary>
    /// Removes the specified item from the ValueAxisCollectionEditor request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class RemoveValueAxisEndpoint : Endpoint<RemoveValueAxisRequest, RemoveValueAxisResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/RemoveItem";
            }
        }

        protected override RemoveValueAxisRequest CreateRequest(IDataPipeReader reader) => new RemoveValueAxisRequest(reader);
        protected override RemoveValueAxisResponse CreateResponse(IDataPipeReader reader) => new RemoveValueAxisResponse(reader);
    }

    /// <summary>
    /// Represents a ValueAxisCollectionEditor Removes the specified item.
    /// </summary>
    public class RemoveValueAxisRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Gets the index of item to remove.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="RemoveValueAxisRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        /// <param name="index"></param>
        public RemoveValueAxisRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // After a removal, indexes of later items shift down by one, so the sender should
            // refresh the list before sending another index-based request.
            Index = index;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RemoveValueAxisRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public RemoveValueAxisRequest(IDataPipeReader reader) : base(reader) { }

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
    public class RemoveValueAxisResponse : Response.Empty
    {
        private RemoveValueAxisResponse() { }
        public static RemoveValueAxisResponse Empty { get; } = new RemoveValueAxisResponse();

        public RemoveValueAxisResponse(IDataPipeReader reader) : base(reader) { }
    }

    /// <summary>
    /// Called when the OK button is clicked on the CollectionEditor request endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class ValueAxisCollectionOKClickEndpoint : Endpoint<ValueAxisCollectionOKClickRequest, ValueAxisCollectionOKClickResponse>
    {
        /// <summary>
        /// Gets the endpoint name.
        /// </summary>
        public override string Name
        {
            get
            {
                // The operation part of this name differs from the bare verb used by the other
                // endpoints, so it must be copied exactly on the designer side.
                return "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/ValueAxisCollectionOKClick";
            }
        }

        protected override ValueAxisCollectionOKClickRequest CreateRequest(IDataPipeReader reader) => new ValueAxisCollectionOKClickRequest(reader);
        protected override ValueAxisCollectionOKClickResponse CreateResponse(IDataPipeReader reader) => new ValueAxisCollectionOKClickResponse(reader);
    }

    /// <summary>
    /// Represents a CollectionEditor when the OK button is clicked.
    /// </summary>
    public class ValueAxisCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="ValueAxisCollectionOKClickRequest"/> class.
        /// </summary>
        /// <param name="viewModel">Request parameter.</param>
        public ValueAxisCollectionOKClickRequest(object viewModel)
        {
            // Carries only the view model; the edits are those made through the earlier requests
            // on the same view model.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ValueAxisCollectionOKClickRequest"/> class.
        /// </summary>
        /// <param name="reader"></param>
        public ValueAxisCollectionOKClickRequest(IDataPipeReader reader) : base(reader) { }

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
    /// Represents a response of ValueAxisCollectionOKClick endpoint request.
    /// </summary>
    public class ValueAxisCollectionOKClickResponse : Response.Empty
    {
        private ValueAxisCollectionOKClickResponse() { }
        public static ValueAxisCollectionOKClickResponse Empty { get; } = new ValueAxisCollectionOKClickResponse();

        public ValueAxisCollectionOKClickResponse(IDataPipeReader reader) : base(reader) { }
    }
}
