using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.EndPoints
{
	/// <summary>Protocol endpoint to show a Spread Sheet Skin Editor.</summary>
	[Shared]
	[ExportEndpoint]
	public class ShowSheetSkinEditorEndpoint : Endpoint<ShowSheetSkinEditorRequest, ShowSheetSkinEditorResponse>
	{
		/// <inheritdoc/>
		public override string Name { get; } = "FarPoint.Win.Spread.SheetSkinEditor/ShowSheetSkinEditor";

		/// <inheritdoc/>
		protected override ShowSheetSkinEditorRequest CreateRequest(IDataPipeReader reader) => new ShowSheetSkinEditorRequest(reader);

		/// <inheritdoc/>
		protected override ShowSheetSkinEditorResponse CreateResponse(IDataPipeReader reader) => new ShowSheetSkinEditorResponse(reader);
	}

	/// <summary>Represents protocol request to show a SheetSkin Editor.</summary>
	public class ShowSheetSkinEditorRequest : Request
	{
		/// <summary>Initializes a new instance of the <see cref="ShowSheetSkinEditorRequest"/>.</summary>
		public ShowSheetSkinEditorRequest(object instance) => Instance = instance;

		/// <inheritdoc/>
		public ShowSheetSkinEditorRequest(IDataPipeReader reader) : base(reader) { }

		/// <inheritdoc/>
		protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject(nameof(Instance));

		/// <inheritdoc/>
		protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject(nameof(Instance), Instance);

		/// <summary>Sheet skin instance.</summary>
		public object Instance { get; private set; }
	}

	/// <summary>Represents protocol response to show a Sheet Skin Editor.</summary>
	public class ShowSheetSkinEditorResponse : Response
	{
		/// <summary>Initializes a new instance of the <see cref="ShowSheetSkinEditorResponse"/>.</summary>
		public ShowSheetSkinEditorResponse() { }

		/// <summary>
		/// Gets if the user is cancelled. 
		/// </summary>
		public bool IsCancelled { get; private set; }

		/// <summary>Initializes a new instance of the <see cref="ShowSheetSkinEditorResponse"/>.</summary>
		public ShowSheetSkinEditorResponse(bool isCancelled) => IsCancelled = isCancelled;

		/// <inheritdoc/>
		public ShowSheetSkinEditorResponse(IDataPipeReader reader) : base(reader) { }

		/// <inheritdoc/>
		protected override void ReadProperties(IDataPipeReader reader) => IsCancelled = reader.ReadBoolean(nameof(IsCancelled));

		/// <inheritdoc/>
		protected override void WriteProperties(IDataPipeWriter writer) => writer.Write(nameof(IsCancelled), IsCancelled);
	}
}
