/*
 * Declares three message contracts that the two ends of the design-tools data pipe exchange for an
 * alternating-row collection editor: an OK-click message, a fetch of all items, and a fetch of one
 * item by index. Each exported endpoint binds a route string to its request and response types and
 * builds both from an IDataPipeReader when a message arrives. The sender builds a message with the
 * value constructor, which rejects a null ViewModel or item payload, and WriteProperties
 * serializes it. The receiver rebuilds it through the reader constructor and ReadProperties, which
 * must use the same nameof keys and value types.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowCollection
{
	/// <summary>
	/// Shared makes the composition container hand out a single instance, and ExportEndpoint lets
	/// the protocol host find it; the class has no fields, so one instance serves every call.
	/// </summary>
	[Shared, ExportEndpoint]
	public class AlternatingRowCollectionOKClickEndpoint
		: Endpoint<AlternatingRowCollectionOKClickRequest, AlternatingRowCollectionOKClickResponse>
	{
		/// <summary>
		/// Both ends look the endpoint up by this string, so it must match exactly on each side.
		/// </summary>
		public override string Name => "FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/AlternatingRowCollectionOKClick";

		protected override AlternatingRowCollectionOKClickRequest CreateRequest(IDataPipeReader reader)
			=> new AlternatingRowCollectionOKClickRequest(reader);

		protected override AlternatingRowCollectionOKClickResponse CreateResponse(IDataPipeReader reader)
			=> new AlternatingRowCollectionOKClickResponse(reader);
	}

	public class AlternatingRowCollectionOKClickRequest : Request
	{
		/// <summary>
		/// The private setter means only the value constructor and ReadProperties assign ViewModel;
		/// it is an opaque object that is passed through and never inspected here.
		/// </summary>
		public object ViewModel { get; private set; }

		public AlternatingRowCollectionOKClickRequest(object viewModel)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
		}

		/// <summary>
		/// The receiving-side constructor passes the reader to the base Request and makes no null
		/// check, so ViewModel is whatever ReadProperties reads from the pipe.
		/// </summary>
		public AlternatingRowCollectionOKClickRequest(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			ViewModel = reader.ReadObject(nameof(ViewModel));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteObject(nameof(ViewModel), ViewModel);
		}
	}

	public class AlternatingRowCollectionOKClickResponse : Response.Empty
	{
		/// <summary>
		/// The response carries no payload, so a private constructor plus the static Empty instance
		/// lets senders reuse one object; only the reader constructor creates others, when a reply
		/// is received.
		/// </summary>
		private AlternatingRowCollectionOKClickResponse()
		{
		}

		public static AlternatingRowCollectionOKClickResponse Empty { get; } = new AlternatingRowCollectionOKClickResponse();

		public AlternatingRowCollectionOKClickResponse(IDataPipeReader reader) : base(reader)
		{
		}
	}

	[Shared, ExportEndpoint]
	public class GetAlternatingRowCollectionEndpoint
		: Endpoint<GetAlternatingRowCollectionRequest, GetAlternatingRowCollectionResponse>
	{
		public override string Name => "FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/GetItems";

		protected override GetAlternatingRowCollectionRequest CreateRequest(IDataPipeReader reader)
			=> new GetAlternatingRowCollectionRequest(reader);

		protected override GetAlternatingRowCollectionResponse CreateResponse(IDataPipeReader reader)
			=> new GetAlternatingRowCollectionResponse(reader);
	}

	public class GetAlternatingRowCollectionRequest : Request
	{
		public object ViewModel { get; private set; }

		public GetAlternatingRowCollectionRequest(object viewModel)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
		}

		public GetAlternatingRowCollectionRequest(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			ViewModel = reader.ReadObject(nameof(ViewModel));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteObject(nameof(ViewModel), ViewModel);
		}
	}

	public class GetAlternatingRowCollectionResponse : Response
	{
		/// <summary>
		/// Items travels as a data-pipe object array, so each AlternatingRowItemData element writes
		/// and reads its own properties.
		/// </summary>
		public AlternatingRowItemData[] Items { get; private set; }

		public GetAlternatingRowCollectionResponse(AlternatingRowItemData[] items)
		{
			// Only null is rejected; a zero-length array is accepted, so an editor with no items
			// still produces a valid response.
			Items = items ?? throw new ArgumentNullException(nameof(items));
		}

		public GetAlternatingRowCollectionResponse(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			Items = reader.ReadDataPipeObjectArray<AlternatingRowItemData>(nameof(Items));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteDataPipeObjectArray(nameof(Items), Items);
		}
	}

	[Shared, ExportEndpoint]
	public class GetUpdatedAlternatingRowEndpoint
		: Endpoint<GetUpdatedAlternatingRowRequest, GetUpdatedAlternatingRowResponse>
	{
		public override string Name => "FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/GetUpdatedItem";

		protected override GetUpdatedAlternatingRowRequest CreateRequest(IDataPipeReader reader)
			=> new GetUpdatedAlternatingRowRequest(reader);

		protected override GetUpdatedAlternatingRowResponse CreateResponse(IDataPipeReader reader)
			=> new GetUpdatedAlternatingRowResponse(reader);
	}

	public class GetUpdatedAlternatingRowRequest : Request
	{
		public object ViewModel { get; private set; }
		/// <summary>
		/// Index is not range-checked on this side; for example, new
		/// GetUpdatedAlternatingRowRequest(vm, 2) writes ViewModel and then the integer 2 under the
		/// key "Index", and the receiver reads both back by those keys.
		/// </summary>
		public int Index { get; private set; }

		public GetUpdatedAlternatingRowRequest(object viewModel, int index)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
			Index = index;
		}

		public GetUpdatedAlternatingRowRequest(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			ViewModel = reader.ReadObject(nameof(ViewModel));
			// Keys come from nameof, so renaming a property changes the key on the wire and both
			// ends must be rebuilt together.
			Index = reader.ReadInt32(nameof(Index));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteObject(nameof(ViewModel), ViewModel);
			writer.Write(nameof(Index), Index);
		}
	}

	public class GetUpdatedAlternatingRowResponse : Response
	{
		public AlternatingRowItemData Item { get; private set; }

		public GetUpdatedAlternatingRowResponse(AlternatingRowItemData item)
		{
			Item = item ?? throw new ArgumentNullException(nameof(item));
		}

		public GetUpdatedAlternatingRowResponse(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			Item = reader.ReadDataPipeObject<AlternatingRowItemData>(nameof(Item));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteDataPipeObject(nameof(Item), Item);
		}
	}
}
