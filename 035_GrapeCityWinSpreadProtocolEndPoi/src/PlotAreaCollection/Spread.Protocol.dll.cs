/*
 * Defines the design-time protocol messages for two collection editors, one for chart plot areas
 * and one for named styles. Each editor operation is an exported endpoint that pairs a request
 * type with a response type and is routed by its Name string. A caller builds a request from an
 * editor view model object, plus an item index for item-level operations. WriteProperties
 * serializes the request through a data pipe, and the endpoint rebuilds it from a reader with
 * CreateRequest. Responses come back the same way, carrying one item, an array of items, or
 * nothing. Since nullable annotations are off, the explicit ArgumentNullException checks in the
 * constructors are the only null guards.
 */
#nullable disable
using System;
using System.Collections.Generic;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection
{
  /// <summary>
  /// Response that carries a whole plot area list as an array of item data, for example to fill an
  /// editor's list in one round trip.
  /// </summary>
  public class GetPlotAreaCollectionResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response
  {
    /// <summary>
    /// Leaves Items null. A response built this way writes a null array under the Items key unless
    /// Items is assigned by some other path.
    /// </summary>
    public GetPlotAreaCollectionResponse()
    {
    }

    /// <summary>
    /// Only null is rejected, so an empty array is accepted and yields an empty list on the other
    /// side. The array is stored by reference, not copied, so changes to it before writing show up
    /// in what is sent.
    /// </summary>
    public GetPlotAreaCollectionResponse(
      PlotAreaItemData[] items)
    {
      this.Items = items != null ? items : throw new ArgumentNullException(nameof (items));
    }

    /// <summary>
    /// The body is empty. Items gets its value only through the ReadProperties override below,
    /// using data from this reader.
    /// </summary>
    public GetPlotAreaCollectionResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    /// <summary>
    /// The private setter means only the constructors and ReadProperties assign Items. Other code
    /// can read it but cannot replace the array.
    /// </summary>
    public PlotAreaItemData[] Items { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      // The key is produced by nameof, so it is the literal "Items". Renaming the property changes
      // the key, and ReadProperties and WriteProperties stay matched only because both use the
      // same nameof expression.
      this.Items = reader.ReadDataPipeObjectArray<PlotAreaItemData>(nameof (Items));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      // The cast works because an array implements IReadOnlyList. It only changes the static type
      // the writer sees and does not copy the elements.
      writer.WriteDataPipeObjectArray<PlotAreaItemData>(nameof (Items), (IReadOnlyList<PlotAreaItemData>) this.Items);
    }
  }

  /// <summary>
  /// Shared makes the composition container hand out one instance of this endpoint. ExportEndpoint
  /// makes it discoverable so requests naming it can be routed here.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class GetUpdatedPlotAreaEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<GetUpdatedPlotAreaRequest, GetUpdatedPlotAreaResponse>
  {
    public override string Name
    {
      // The routing key for this operation. A request reaches this endpoint only if the caller
      // uses exactly this string, so the text must stay identical on both sides.
      get => "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/GetUpdatedItem";
    }

    /// <summary>
    /// Rebuilds the typed request from incoming data. The endpoint adds no logic here and only
    /// picks which request class parses the stream.
    /// </summary>
    protected override GetUpdatedPlotAreaRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new GetUpdatedPlotAreaRequest(reader);
    }

    /// <summary>
    /// Chooses the response class used to parse the reply. It must match the response type argument
    /// of the endpoint, or the reply is read with the wrong layout.
    /// </summary>
    protected override GetUpdatedPlotAreaResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new GetUpdatedPlotAreaResponse(reader);
    }
  }

  /// <summary>
  /// Asks for the current data of one plot area, identified by the editor view model and the item's
  /// position.
  /// </summary>
  public class GetUpdatedPlotAreaRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    /// <summary>
    /// A null view model throws. Index is stored as given, so negative or large values pass through
    /// unchanged.
    /// </summary>
    public GetUpdatedPlotAreaRequest(object viewModel, int index)
    {
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
      this.Index = index;
    }

    public GetUpdatedPlotAreaRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    /// <summary>
    /// Typed as object and sent with WriteObject, so the value's runtime type decides how it is
    /// serialized, not this declaration.
    /// </summary>
    public object ViewModel { get; private set; }

    public int Index { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      // Reads ViewModel first and then Index, the same order and keys that WriteProperties uses.
      // Changing one method without the other breaks round trips.
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
      this.Index = reader.ReadInt32(nameof (Index));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
      // This picks the int overload of Write, which matches ReadInt32 on the read side. If Index
      // changes type, both calls must change together.
      writer.Write(nameof (Index), this.Index);
    }
  }

  /// <summary>
  /// Response carrying a single refreshed plot area item. It has no parameterless constructor, so
  /// it is built either with an item or from a reader.
  /// </summary>
  public class GetUpdatedPlotAreaResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response
  {
    public GetUpdatedPlotAreaResponse(PlotAreaItemData item)
    {
      // A null item throws, so a response built by this constructor always has an Item to write.
      this.Item = item != null ? item : throw new ArgumentNullException(nameof (item));
    }

    public GetUpdatedPlotAreaResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public PlotAreaItemData Item { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      // Reads the item as a data pipe object of the given type under the key "Item", matching
      // WriteDataPipeObject below.
      this.Item = reader.ReadDataPipeObject<PlotAreaItemData>(nameof (Item));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteDataPipeObject<PlotAreaItemData>(nameof (Item), this.Item);
    }
  }

  /// <summary>
  /// Endpoint for moving a plot area one place down. Its request carries the index of the item to
  /// move.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class MoveDownPlotAreaEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<MoveDownPlotAreaRequest, MoveDownPlotAreaResponse>
  {
    public override string Name
    {
      // Shares the editor prefix with the other plot area endpoints and differs only in the text
      // after the slash.
      get => "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/MoveDown";
    }

    protected override MoveDownPlotAreaRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new MoveDownPlotAreaRequest(reader);
    }

    protected override MoveDownPlotAreaResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new MoveDownPlotAreaResponse(reader);
    }
  }

  /// <summary>
  /// Carries the editor view model and the index of the plot area to move down. Its layout is the
  /// same as the other index-bearing requests: ViewModel, then Index.
  /// </summary>
  public class MoveDownPlotAreaRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    public MoveDownPlotAreaRequest(object viewModel, int index)
    {
      // Rejects a null view model before the index is stored, so a failed construction leaves no
      // partly set request behind.
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
      this.Index = index;
    }

    public MoveDownPlotAreaRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    public int Index { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
      this.Index = reader.ReadInt32(nameof (Index));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
      writer.Write(nameof (Index), this.Index);
    }
  }

  /// <summary>
  /// Derives from Response.Empty, so it carries no payload. A reply only signals that the call
  /// finished.
  /// </summary>
  public class MoveDownPlotAreaResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response.Empty
  {
    /// <summary>
    /// The private constructor keeps outside code from creating new instances, so senders use the
    /// Empty property instead.
    /// </summary>
    private MoveDownPlotAreaResponse()
    {
    }

    public MoveDownPlotAreaResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    /// <summary>
    /// Created once when the type is first used and shared by every sender. It holds no state, so
    /// sharing it has no effect on other calls.
    /// </summary>
    public static MoveDownPlotAreaResponse Empty { get; } = new MoveDownPlotAreaResponse();
  }

  /// <summary>
  /// Mirror of the move-down endpoint. Only the Name and the request and response types differ.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class MoveUpPlotAreaEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<MoveUpPlotAreaRequest, MoveUpPlotAreaResponse>
  {
    public override string Name
    {
      get => "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/MoveUp";
    }

    protected override MoveUpPlotAreaRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new MoveUpPlotAreaRequest(reader);
    }

    protected override MoveUpPlotAreaResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new MoveUpPlotAreaResponse(reader);
    }
  }

  /// <summary>
  /// Same layout as MoveDownPlotAreaRequest. The endpoint Name, not the data, tells the two
  /// operations apart.
  /// </summary>
  public class MoveUpPlotAreaRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    public MoveUpPlotAreaRequest(object viewModel, int index)
    {
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
      this.Index = index;
    }

    public MoveUpPlotAreaRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    public int Index { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
      this.Index = reader.ReadInt32(nameof (Index));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
      writer.Write(nameof (Index), this.Index);
    }
  }

  /// <summary>
  /// Payload-free reply. Senders use the shared Empty instance and receivers build one from the
  /// reader.
  /// </summary>
  public class MoveUpPlotAreaResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response.Empty
  {
    private MoveUpPlotAreaResponse()
    {
    }

    public MoveUpPlotAreaResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public static MoveUpPlotAreaResponse Empty { get; } = new MoveUpPlotAreaResponse();
  }

  /// <summary>
  /// Endpoint invoked when the plot area editor is confirmed. It is the one plot area operation
  /// here whose request carries no index.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class PlotAreaCollectionOKClickEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<PlotAreaCollectionOKClickRequest, PlotAreaCollectionOKClickResponse>
  {
    public override string Name
    {
      get => "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/PlotAreaCollectionOKClick";
    }

    protected override PlotAreaCollectionOKClickRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new PlotAreaCollectionOKClickRequest(reader);
    }

    protected override PlotAreaCollectionOKClickResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new PlotAreaCollectionOKClickResponse(reader);
    }
  }

  /// <summary>
  /// Only the view model is sent, so this operation works on the editor as a whole and not on one
  /// item.
  /// </summary>
  public class PlotAreaCollectionOKClickRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    public PlotAreaCollectionOKClickRequest(object viewModel)
    {
      // A null view model throws, the same guard used by every request in this file.
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
    }

    public PlotAreaCollectionOKClickRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      // A single key is read, so the stream holds only the ViewModel entry written by
      // WriteProperties.
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
    }
  }

  /// <summary>
  /// No payload comes back. The caller learns only that the call completed.
  /// </summary>
  public class PlotAreaCollectionOKClickResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response.Empty
  {
    private PlotAreaCollectionOKClickResponse()
    {
    }

    public PlotAreaCollectionOKClickResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public static PlotAreaCollectionOKClickResponse Empty { get; } = new PlotAreaCollectionOKClickResponse();
  }

  /// <summary>
  /// Endpoint for removing one plot area by index. Its reply is empty, so the caller gets no item
  /// data back.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class RemovePlotAreaEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<RemovePlotAreaRequest, RemovePlotAreaResponse>
  {
    public override string Name
    {
      get => "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/RemoveItem";
    }

    protected override RemovePlotAreaRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new RemovePlotAreaRequest(reader);
    }

    protected override RemovePlotAreaResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new RemovePlotAreaResponse(reader);
    }
  }

  /// <summary>
  /// Index is sent as an Int32 alongside the view model, the same as in the move requests.
  /// </summary>
  public class RemovePlotAreaRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    public RemovePlotAreaRequest(object viewModel, int index)
    {
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
      this.Index = index;
    }

    public RemovePlotAreaRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    public int Index { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
      this.Index = reader.ReadInt32(nameof (Index));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
      writer.Write(nameof (Index), this.Index);
    }
  }

  /// <summary>
  /// Same empty-reply pattern as the other payload-free plot area responses.
  /// </summary>
  public class RemovePlotAreaResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response.Empty
  {
    private RemovePlotAreaResponse()
    {
    }

    public RemovePlotAreaResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public static RemovePlotAreaResponse Empty { get; } = new RemovePlotAreaResponse();
  }
}

namespace GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection
{
  /// <summary>
  /// First endpoint for the named style editor. All of its Names share a prefix different from the
  /// plot area endpoints, which keeps the two editors' operations apart.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class AddNamedStyleEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<AddNamedStyleRequest, AddNamedStyleResponse>
  {
    public override string Name
    {
      get => "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/AddItem";
    }

    protected override AddNamedStyleRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new AddNamedStyleRequest(reader);
    }

    protected override AddNamedStyleResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new AddNamedStyleResponse(reader);
    }
  }

  /// <summary>
  /// An add request sends only the view model, with no index. The response carries the data of the
  /// added item.
  /// </summary>
  public class AddNamedStyleRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    /// <summary>
    /// Only null is rejected. Any other object is accepted and later passed to WriteObject.
    /// </summary>
    public AddNamedStyleRequest(object viewModel)
    {
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
    }

    public AddNamedStyleRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
    }
  }

  /// <summary>
  /// Returns one named style item. Its constructor refuses null, so a locally built response always
  /// has an item.
  /// </summary>
  public class AddNamedStyleResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response
  {
    public AddNamedStyleResponse(NamedStyleItemData item)
    {
      this.Item = item != null ? item : throw new ArgumentNullException(nameof (item));
    }

    public AddNamedStyleResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public NamedStyleItemData Item { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      // The key "Item" has to match the key written by WriteDataPipeObject, and the type argument
      // fixes which class is built from the stream.
      this.Item = reader.ReadDataPipeObject<NamedStyleItemData>(nameof (Item));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteDataPipeObject<NamedStyleItemData>(nameof (Item), this.Item);
    }
  }

  /// <summary>
  /// Endpoint that fetches every named style item at once. Its reply carries an array.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class GetNamedStyleCollectionEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<GetNamedStyleCollectionRequest, GetNamedStyleCollectionResponse>
  {
    public override string Name
    {
      get => "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/GetItems";
    }

    protected override GetNamedStyleCollectionRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new GetNamedStyleCollectionRequest(reader);
    }

    protected override GetNamedStyleCollectionResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new GetNamedStyleCollectionResponse(reader);
    }
  }

  /// <summary>
  /// Like the add request, this carries only the view model because it concerns the whole
  /// collection.
  /// </summary>
  public class GetNamedStyleCollectionRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    public GetNamedStyleCollectionRequest(object viewModel)
    {
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
    }

    public GetNamedStyleCollectionRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
    }
  }

  /// <summary>
  /// Array reply for the named style list. Unlike GetPlotAreaCollectionResponse, it has no
  /// parameterless constructor, so Items is set either by the guarded constructor or from a reader.
  /// </summary>
  public class GetNamedStyleCollectionResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response
  {
    public GetNamedStyleCollectionResponse(NamedStyleItemData[] items)
    {
      // An empty array passes the null check and reaches the other side as an empty list. The
      // array is kept by reference.
      this.Items = items != null ? items : throw new ArgumentNullException(nameof (items));
    }

    public GetNamedStyleCollectionResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public NamedStyleItemData[] Items { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.Items = reader.ReadDataPipeObjectArray<NamedStyleItemData>(nameof (Items));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      // As in the plot area list response, the cast only exposes the array as IReadOnlyList for
      // the writer and copies nothing.
      writer.WriteDataPipeObjectArray<NamedStyleItemData>(nameof (Items), (IReadOnlyList<NamedStyleItemData>) this.Items);
    }
  }

  /// <summary>
  /// Refresh endpoint for one named style, the counterpart of GetUpdatedPlotAreaEndpoint.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class GetUpdatedNamedStyleEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<GetUpdatedNamedStyleRequest, GetUpdatedNamedStyleResponse>
  {
    public override string Name
    {
      get => "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/GetUpdatedItem";
    }

    protected override GetUpdatedNamedStyleRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new GetUpdatedNamedStyleRequest(reader);
    }

    protected override GetUpdatedNamedStyleResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new GetUpdatedNamedStyleResponse(reader);
    }
  }

  /// <summary>
  /// Identifies the style to refresh by view model and Int32 index, written in the order ViewModel,
  /// then Index.
  /// </summary>
  public class GetUpdatedNamedStyleRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    public GetUpdatedNamedStyleRequest(object viewModel, int index)
    {
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
      this.Index = index;
    }

    public GetUpdatedNamedStyleRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    public int Index { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
      this.Index = reader.ReadInt32(nameof (Index));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
      writer.Write(nameof (Index), this.Index);
    }
  }

  /// <summary>
  /// Carries the refreshed named style item. A null item throws when built locally.
  /// </summary>
  public class GetUpdatedNamedStyleResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response
  {
    public GetUpdatedNamedStyleResponse(NamedStyleItemData item)
    {
      this.Item = item != null ? item : throw new ArgumentNullException(nameof (item));
    }

    public GetUpdatedNamedStyleResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public NamedStyleItemData Item { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.Item = reader.ReadDataPipeObject<NamedStyleItemData>(nameof (Item));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteDataPipeObject<NamedStyleItemData>(nameof (Item), this.Item);
    }
  }

  /// <summary>
  /// Move-down endpoint for named styles. Its reply is the payload-free MoveDownNamedStyleResponse.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class MoveDownNamedStyleEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<MoveDownNamedStyleRequest, MoveDownNamedStyleResponse>
  {
    public override string Name
    {
      get => "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/MoveDown";
    }

    protected override MoveDownNamedStyleRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new MoveDownNamedStyleRequest(reader);
    }

    protected override MoveDownNamedStyleResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new MoveDownNamedStyleResponse(reader);
    }
  }

  /// <summary>
  /// Same shape as the plot area move requests. Index is passed unchanged from the constructor
  /// argument.
  /// </summary>
  public class MoveDownNamedStyleRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    public MoveDownNamedStyleRequest(object viewModel, int index)
    {
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
      this.Index = index;
    }

    public MoveDownNamedStyleRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    public int Index { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
      this.Index = reader.ReadInt32(nameof (Index));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
      writer.Write(nameof (Index), this.Index);
    }
  }

  /// <summary>
  /// Empty reply. The private constructor leaves the Empty property and the reader constructor as
  /// the only ways to get an instance.
  /// </summary>
  public class MoveDownNamedStyleResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response.Empty
  {
    private MoveDownNamedStyleResponse()
    {
    }

    public MoveDownNamedStyleResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public static MoveDownNamedStyleResponse Empty { get; } = new MoveDownNamedStyleResponse();
  }

  /// <summary>
  /// Move-up endpoint for named styles, the mirror of MoveDownNamedStyleEndpoint.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class MoveUpNamedStyleEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<MoveUpNamedStyleRequest, MoveUpNamedStyleResponse>
  {
    public override string Name
    {
      get => "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/MoveUp";
    }

    protected override MoveUpNamedStyleRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new MoveUpNamedStyleRequest(reader);
    }

    protected override MoveUpNamedStyleResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new MoveUpNamedStyleResponse(reader);
    }
  }

  /// <summary>
  /// Carries the view model and the index of the style to move up, read back in the same order they
  /// are written.
  /// </summary>
  public class MoveUpNamedStyleRequest : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Request
  {
    public MoveUpNamedStyleRequest(object viewModel, int index)
    {
      this.ViewModel = viewModel != null ? viewModel : throw new ArgumentNullException(nameof (viewModel));
      this.Index = index;
    }

    public MoveUpNamedStyleRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public object ViewModel { get; private set; }

    public int Index { get; private set; }

    protected override void ReadProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      this.ViewModel = reader.ReadObject(nameof (ViewModel));
      this.Index = reader.ReadInt32(nameof (Index));
    }

    protected override void WriteProperties(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeWriter writer)
    {
      writer.WriteObject(nameof (ViewModel), this.ViewModel);
      writer.Write(nameof (Index), this.Index);
    }
  }

  /// <summary>
  /// Shared, stateless, payload-free reply for the move-up call.
  /// </summary>
  public class MoveUpNamedStyleResponse : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response.Empty
  {
    private MoveUpNamedStyleResponse()
    {
    }

    public MoveUpNamedStyleResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
      : base(reader)
    {
    }

    public static MoveUpNamedStyleResponse Empty { get; } = new MoveUpNamedStyleResponse();
  }

  /// <summary>
  /// Endpoint invoked when the named style editor is confirmed. It follows the same pattern as the
  /// plot area confirmation endpoint.
  /// </summary>
  [System.Composition.Shared]
  [Microsoft.DotNet.DesignTools.Protocol.Endpoints.ExportEndpoint]
  public class NamedStyleCollectionOKClickEndpoint : 
    Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<NamedStyleCollectionOKClickRequest, NamedStyleCollectionOKClickResponse>
  {
    public override string Name
    {
      // Routing key for the named style confirmation. The text after the slash names the operation
      // and the prefix ties it to the named style editor.
      get => "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/NamedStyleCollectionOKClick";
    }

    protected override NamedStyleCollectionOKClickRequest CreateRequest(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new NamedStyleCollectionOKClickRequest(reader);
    }

    protected override NamedStyleCollectionOKClickResponse CreateResponse(
      Microsoft.DotNet.DesignTools.Protocol.DataPipe.IDataPipeReader reader)
    {
      return new NamedStyleCollectionOKClickResponse(reader);
    }
  }
}
