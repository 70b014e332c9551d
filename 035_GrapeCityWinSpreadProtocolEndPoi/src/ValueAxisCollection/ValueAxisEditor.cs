using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection
{
    /// <summary>Protocol endpoint to add value axis.</summary>
    [Shared]
    [ExportEndpoint]
    public class AddValueAxisEndpoint : Endpoint<AddValueAxisRequest, AddValueAxisResponse>
	{
		/// <inheritdoc/>
		public override string Name { get; } = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/AddItem";

		/// <inheritdoc/>
		protected override AddValueAxisRequest CreateRequest(IDataPipeReader reader) => new AddValueAxisRequest(reader);

		/// <inheritdoc/>
		protected override AddValueAxisResponse CreateResponse(IDataPipeReader reader) => new AddValueAxisResponse(reader);
	}

	/// <summary>Represents protocol request to add a custom value axis.</summary>
	public class AddValueAxisRequest : Request
	{
        /// <summary>Gets view model. For spread designer, The View Model has an instance of a the target object.</summary>
		public object ViewModel { get; private set; }

		/// <summary>Initializes a new instance of the <see cref="AddValueAxisRequest"/>.</summary>
		public AddValueAxisRequest() { }

		/// <summary>Initializes a new instance of the <see cref="AddValueAxisRequest"/>.</summary>
		public AddValueAxisRequest(object viewModel)
		{
			// The request needs the view model to locate the target collection. A null one fails
			// here, before anything is sent.
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
		}

		/// <inheritdoc/>
		public AddValueAxisRequest(IDataPipeReader reader) : base(reader) { }

		/// <inheritdoc/>
		protected override void ReadProperties(IDataPipeReader reader)
		{
			// The view model travels as an opaque object under its nameof key.
			ViewModel = reader.ReadObject(nameof(ViewModel));
		}

		/// <inheritdoc/>
		protected override void WriteProperties(IDataPipeWriter writer)
		{
			// This must use the same key as ReadProperties on the receiving side.
			writer.WriteObject(nameof(ViewModel), ViewModel);
		}
	}

	/// <summary>Represents protocol response to add value axis.</summary>
	public class AddValueAxisResponse : Response
	{
		/// <summary>Initializes a new instance of the <see cref="AddValueAxisResponse"/>.</summary>
		public AddValueAxisResponse() { }

        /// <summary>Gets item which has added value axis instance.</summary>
        public ValueAxisItemData Item { get; private set; }

		/// <summary>Initializes a new instance of the <see cref="AddValueAxisResponse"/>.</summary>
        public AddValueAxisResponse(ValueAxisItemData item)
        {
            // A response built in code must carry an item. The deserialized path does no such
            // check.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

		/// <inheritdoc/>
		public AddValueAxisResponse(IDataPipeReader reader) : base(reader) { }

		/// <inheritdoc/>
		protected override void ReadProperties(IDataPipeReader reader)
		{
			// The item is read as a nested data-pipe object, so ValueAxisItemData's own
			// ReadProperties fills it.
			Item = reader.ReadDataPipeObject<ValueAxisItemData>(nameof(Item));
		}

		/// <inheritdoc/>
		protected override void WriteProperties(IDataPipeWriter writer)
		{
			// This writes the nested item with its own WriteProperties, mirroring the nested read.
			writer.WriteDataPipeObject(nameof(Item), Item);
		}
	}

    /// <summary>Protocol endpoint to get updated value axis.</summary>
	[Shared]
	[ExportEndpoint]
	public class GetUpdatedValueAxisEndpoint : Endpoint<GetUpdatedValueAxisRequest, GetUpdatedValueAxisResponse>
	{
		/// <inheritdoc/>
		public override string Name { get; } = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/GetUpdatedItem";

		/// <inheritdoc/>
		protected override GetUpdatedValueAxisRequest CreateRequest(IDataPipeReader reader) => new GetUpdatedValueAxisRequest(reader);

		/// <inheritdoc/>
		protected override GetUpdatedValueAxisResponse CreateResponse(IDataPipeReader reader) => new GetUpdatedValueAxisResponse(reader);
	}

	/// <summary>Represents protocol request to get updated value axis object.</summary>
	public class GetUpdatedValueAxisRequest : Request
	{
        /// <summary>Gets view model. For spread designer, The View Model has an instance of a the target object.</summary>
		public object ViewModel { get; private set; }

        /// <summary>Gets index of items.</summary>
        public int Index { get; private set; }

		/// <summary>Initializes a new instance of the <see cref="GetUpdatedValueAxisRequest"/>.</summary>
		public GetUpdatedValueAxisRequest(object viewModel, int index)
		{
			// The view model is required. Index is taken as is, with no check against the
			// collection size or against negative values.
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
		}

		/// <inheritdoc/>
		public GetUpdatedValueAxisRequest(IDataPipeReader reader) : base(reader) { }

		/// <inheritdoc/>
		protected override void ReadProperties(IDataPipeReader reader)
		{
			ViewModel = reader.ReadObject(nameof(ViewModel));
            // Index is read after ViewModel, matching the write order and keys.
            Index = reader.ReadInt32(nameof(Index));
		}

		/// <inheritdoc/>
		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteObject(nameof(ViewModel), ViewModel);
            // Index is sent as an int under its nameof key.
            writer.Write(nameof(Index), Index);
		}
	}

	/// <summary>Represents protocol response to get updated value axis object.</summary>
	public class GetUpdatedValueAxisResponse : Response
	{
        /// <summary>Gets item which has updated value axis instance.</summary>
        public ValueAxisItemData Item { get; private set; }

		/// <summary>Initializes a new instance of the <see cref="GetUpdatedValueAxisResponse"/>.</summary>
        public GetUpdatedValueAxisResponse(ValueAxisItemData item)
        {
            // A null item is rejected when the response is built in code.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

		/// <inheritdoc/>
		public GetUpdatedValueAxisResponse(IDataPipeReader reader) : base(reader) { }

		/// <inheritdoc/>
		protected override void ReadProperties(IDataPipeReader reader)
		{
            // The nested item is rebuilt through ValueAxisItemData.ReadProperties.
            Item = reader.ReadDataPipeObject<ValueAxisItemData>(nameof(Item));
		}

		/// <inheritdoc/>
		protected override void WriteProperties(IDataPipeWriter writer)
		{
            // The nested write must pair with the ReadDataPipeObject call above.
            writer.WriteDataPipeObject(nameof(Item), Item);
		}
	}
}
