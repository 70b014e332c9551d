/*
 * Declares the message contracts for a bevel collection editor carried over the design-tools data
 * pipe: fetching all items, fetching one updated item, moving an item down or up, removing an
 * item, and adding an item of a named type. Each exported endpoint pairs a route string with a
 * request and a response and builds both from an IDataPipeReader when a message arrives. Requests
 * carry an opaque ViewModel, plus an integer Index for the per-item operations or a Type string
 * for adding; responses return one BevelItemData, an array of them, or nothing. Each
 * ReadProperties must read the same nameof keys and types that its WriteProperties writes.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection
{
	/// <summary>
	/// A single shared, field-free instance is exported; the protocol host finds it through
	/// ExportEndpoint.
	/// </summary>
	[Shared, ExportEndpoint]
	public class BevelCollectionOKClickEndpoint
		: Endpoint<BevelCollectionOKClickRequest, BevelCollectionOKClickResponse>
	{
		/// <summary>
		/// Every route string in this file shares the editor prefix and differs only in the part
		/// after the slash; each must match the other end exactly.
		/// </summary>
		public override string Name => "FarPoint.Win.Chart.Design.BevelCollectionEditor/BevelCollectionOKClick";

		protected override BevelCollectionOKClickRequest CreateRequest(IDataPipeReader reader)
			=> new BevelCollectionOKClickRequest(reader);

		protected override BevelCollectionOKClickResponse CreateResponse(IDataPipeReader reader)
			=> new BevelCollectionOKClickResponse(reader);
	}

	public class BevelCollectionOKClickRequest : Request
	{
		/// <summary>
		/// The object is written with WriteObject and never inspected here; the private setter
		/// allows assignment only in a constructor or in ReadProperties.
		/// </summary>
		public object ViewModel { get; private set; }

		public BevelCollectionOKClickRequest(object viewModel)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
		}

		public BevelCollectionOKClickRequest(IDataPipeReader reader) : base(reader)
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

	/// <summary>
	/// Carries no fields beyond the base, so the shared Empty instance can answer every OK click.
	/// </summary>
	public class BevelCollectionOKClickResponse : Response.Empty
	{
		private BevelCollectionOKClickResponse()
		{
		}

		/// <summary>
		/// Senders return this one instance; the reader constructor creates the copy on the
		/// receiving side.
		/// </summary>
		public static BevelCollectionOKClickResponse Empty { get; } = new BevelCollectionOKClickResponse();

		public BevelCollectionOKClickResponse(IDataPipeReader reader) : base(reader)
		{
		}
	}

	[Shared, ExportEndpoint]
	public class GetBevelCollectionEndpoint
		: Endpoint<GetBevelCollectionRequest, GetBevelCollectionResponse>
	{
		public override string Name => "FarPoint.Win.Chart.Design.BevelCollectionEditor/GetItems";

		protected override GetBevelCollectionRequest CreateRequest(IDataPipeReader reader)
			=> new GetBevelCollectionRequest(reader);

		protected override GetBevelCollectionResponse CreateResponse(IDataPipeReader reader)
			=> new GetBevelCollectionResponse(reader);
	}

	public class GetBevelCollectionRequest : Request
	{
		public object ViewModel { get; private set; }

		/// <summary>
		/// ViewModel stays null here, since nothing but the value constructor or ReadProperties can
		/// assign it and neither runs.
		/// </summary>
		public GetBevelCollectionRequest()
		{
		}

		public GetBevelCollectionRequest(object viewModel)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
		}

		public GetBevelCollectionRequest(IDataPipeReader reader) : base(reader)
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

	public class GetBevelCollectionResponse : Response
	{
		/// <summary>
		/// Leaves Items null, whereas the array constructor accepts a zero-length array and rejects
		/// only null.
		/// </summary>
		public GetBevelCollectionResponse()
		{
		}

		public BevelItemData[] Items { get; private set; }

		public GetBevelCollectionResponse(BevelItemData[] items)
		{
			Items = items ?? throw new ArgumentNullException(nameof(items));
		}

		public GetBevelCollectionResponse(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			// Each element is rebuilt from its own serialized properties, so BevelItemData must be
			// readable from the pipe on this side.
			Items = reader.ReadDataPipeObjectArray<BevelItemData>(nameof(Items));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteDataPipeObjectArray(nameof(Items), Items);
		}
	}

	[Shared, ExportEndpoint]
	public class GetUpdatedBevelEndpoint
		: Endpoint<GetUpdatedBevelRequest, GetUpdatedBevelResponse>
	{
		public override string Name => "FarPoint.Win.Chart.Design.BevelCollectionEditor/GetUpdatedItem";

		protected override GetUpdatedBevelRequest CreateRequest(IDataPipeReader reader)
			=> new GetUpdatedBevelRequest(reader);

		protected override GetUpdatedBevelResponse CreateResponse(IDataPipeReader reader)
			=> new GetUpdatedBevelResponse(reader);
	}

	public class GetUpdatedBevelRequest : Request
	{
		public object ViewModel { get; private set; }
		/// <summary>
		/// Index is a plain int with no range check on this side; a negative or too-large value
		/// reaches the receiver unchanged.
		/// </summary>
		public int Index { get; private set; }

		public GetUpdatedBevelRequest(object viewModel, int index)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
			Index = index;
		}

		public GetUpdatedBevelRequest(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			ViewModel = reader.ReadObject(nameof(ViewModel));
			// Index is read after ViewModel under its own key, mirroring the write order in
			// WriteProperties.
			Index = reader.ReadInt32(nameof(Index));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteObject(nameof(ViewModel), ViewModel);
			writer.Write(nameof(Index), Index);
		}
	}

	public class GetUpdatedBevelResponse : Response
	{
		public BevelItemData Item { get; private set; }

		public GetUpdatedBevelResponse(BevelItemData item)
		{
			// A null item is rejected when the reply is built, so a value-built response never
			// carries a missing item.
			Item = item ?? throw new ArgumentNullException(nameof(item));
		}

		public GetUpdatedBevelResponse(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			Item = reader.ReadDataPipeObject<BevelItemData>(nameof(Item));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteDataPipeObject(nameof(Item), Item);
		}
	}

	[Shared, ExportEndpoint]
	public class MoveDownBevelEndpoint
		: Endpoint<MoveDownBevelRequest, MoveDownBevelResponse>
	{
		public override string Name => "FarPoint.Win.Chart.Design.BevelCollectionEditor/MoveDown";

		protected override MoveDownBevelRequest CreateRequest(IDataPipeReader reader)
			=> new MoveDownBevelRequest(reader);

		protected override MoveDownBevelResponse CreateResponse(IDataPipeReader reader)
			=> new MoveDownBevelResponse(reader);
	}

	/// <summary>
	/// For example, MoveDownBevelRequest(vm, 0) writes ViewModel and Index 0; how item 0 moves is
	/// decided by whatever handles this route, not here.
	/// </summary>
	public class MoveDownBevelRequest : Request
	{
		public object ViewModel { get; private set; }
		public int Index { get; private set; }

		public MoveDownBevelRequest(object viewModel, int index)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
			Index = index;
		}

		public MoveDownBevelRequest(IDataPipeReader reader) : base(reader)
		{
		}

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
	/// Move, remove and OK responses share the Response.Empty pattern: no payload and one static
	/// instance.
	/// </summary>
	public class MoveDownBevelResponse : Response.Empty
	{
		private MoveDownBevelResponse()
		{
		}

		public static MoveDownBevelResponse Empty { get; } = new MoveDownBevelResponse();

		public MoveDownBevelResponse(IDataPipeReader reader) : base(reader)
		{
		}
	}

	[Shared, ExportEndpoint]
	public class MoveUpBevelEndpoint
		: Endpoint<MoveUpBevelRequest, MoveUpBevelResponse>
	{
		public override string Name => "FarPoint.Win.Chart.Design.BevelCollectionEditor/MoveUp";

		protected override MoveUpBevelRequest CreateRequest(IDataPipeReader reader)
			=> new MoveUpBevelRequest(reader);

		protected override MoveUpBevelResponse CreateResponse(IDataPipeReader reader)
			=> new MoveUpBevelResponse(reader);
	}

	/// <summary>
	/// Same shape as MoveDownBevelRequest, field for field, so only the endpoint route tells the
	/// two directions apart.
	/// </summary>
	public class MoveUpBevelRequest : Request
	{
		public object ViewModel { get; private set; }
		public int Index { get; private set; }

		public MoveUpBevelRequest(object viewModel, int index)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
			Index = index;
		}

		public MoveUpBevelRequest(IDataPipeReader reader) : base(reader)
		{
		}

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

	public class MoveUpBevelResponse : Response.Empty
	{
		private MoveUpBevelResponse()
		{
		}

		public static MoveUpBevelResponse Empty { get; } = new MoveUpBevelResponse();

		public MoveUpBevelResponse(IDataPipeReader reader) : base(reader)
		{
		}
	}

	[Shared, ExportEndpoint]
	public class RemoveBevelEndpoint
		: Endpoint<RemoveBevelRequest, RemoveBevelResponse>
	{
		public override string Name => "FarPoint.Win.Chart.Design.BevelCollectionEditor/RemoveItem";

		protected override RemoveBevelRequest CreateRequest(IDataPipeReader reader)
			=> new RemoveBevelRequest(reader);

		protected override RemoveBevelResponse CreateResponse(IDataPipeReader reader)
			=> new RemoveBevelResponse(reader);
	}

	/// <summary>
	/// Carries the same ViewModel and Index pair as the move requests; the endpoint route is what
	/// selects removal.
	/// </summary>
	public class RemoveBevelRequest : Request
	{
		public object ViewModel { get; private set; }
		public int Index { get; private set; }

		public RemoveBevelRequest(object viewModel, int index)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
			Index = index;
		}

		public RemoveBevelRequest(IDataPipeReader reader) : base(reader)
		{
		}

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

	public class RemoveBevelResponse : Response.Empty
	{
		private RemoveBevelResponse()
		{
		}

		public static RemoveBevelResponse Empty { get; } = new RemoveBevelResponse();

		public RemoveBevelResponse(IDataPipeReader reader) : base(reader)
		{
		}
	}

	/// <summary>
	/// Unlike the other requests, it carries a Type string instead of an Index, and Type is stored
	/// without a null check.
	/// </summary>
	public class AddBevelRequest : Request
	{
		public object ViewModel { get; private set; }
		public string Type { get; private set; }

		/// <summary>
		/// Leaves both ViewModel and Type null; neither can be set afterwards, because both setters
		/// are private.
		/// </summary>
		public AddBevelRequest()
		{
		}

		public AddBevelRequest(object viewModel, string type)
		{
			ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
			Type = type;
		}

		public AddBevelRequest(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			ViewModel = reader.ReadObject(nameof(ViewModel));
			// ReadString pairs with the string overload of writer.Write on the sending side, under
			// the key "Type".
			Type = reader.ReadString(nameof(Type));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteObject(nameof(ViewModel), ViewModel);
			writer.Write(nameof(Type), Type);
		}
	}

	public class AddBevelResponse : Response
	{
		/// <summary>
		/// Leaves Item null; the BevelItemData constructor is the one that rejects a null item.
		/// </summary>
		public AddBevelResponse()
		{
		}

		public BevelItemData Item { get; private set; }

		public AddBevelResponse(BevelItemData item)
		{
			Item = item ?? throw new ArgumentNullException(nameof(item));
		}

		public AddBevelResponse(IDataPipeReader reader) : base(reader)
		{
		}

		protected override void ReadProperties(IDataPipeReader reader)
		{
			// Item is rebuilt as a data-pipe object, so the sender must have written it with
			// WriteDataPipeObject under the same key.
			Item = reader.ReadDataPipeObject<BevelItemData>(nameof(Item));
		}

		protected override void WriteProperties(IDataPipeWriter writer)
		{
			writer.WriteDataPipeObject(nameof(Item), Item);
		}
	}
}
