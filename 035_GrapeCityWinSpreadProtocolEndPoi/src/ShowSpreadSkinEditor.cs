using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.EndPoints
{
	/// <summary>Protocol endpoint to show a Spread Skin Editor.</summary>
	[Shared]
	[ExportEndpoint]
	public class ShowSpreadSkinEditorEndpoint : Endpoint<ShowSpreadSkinEditorRequest, ShowSpreadSkinEditorResponse>
	{
		/// <inheritdoc/>
		public override string Name { get; } = "FarPoint.Win.Spread.SpreadSkinEditor/ShowSpreadSkinEditor";

		/// <inheritdoc/>
		protected override ShowSpreadSkinEditorRequest CreateRequest(IDataPipeReader reader) => new ShowSpreadSkinEditorRequest(reader);

		/// <inheritdoc/>
		protected override ShowSpreadSkinEditorResponse CreateResponse(IDataPipeReader reader) => new ShowSpreadSkinEditorResponse(reader);
	}

	/// <summary>Represents protocol request to show a Spread Skin Editor.</summary>
	public class ShowSpreadSkinEditorRequest : Request
	{
		/// <summary>Initializes a new instance of the <see cref="ShowSpreadSkinEditorRequest"/>.</summary>
		public ShowSpreadSkinEditorRequest(object instance) => Instance = instance;

		/// <inheritdoc/>
		public ShowSpreadSkinEditorRequest(IDataPipeReader reader) : base(reader) { }

		/// <inheritdoc/>
		protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject(nameof(Instance));

		/// <inheritdoc/>
		protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject(nameof(Instance), Instance);

		/// <summary>Spread skin instance.</summary>
		public object Instance { get; private set; }
	}

	/// <summary>Represents protocol response to show a Spread Skin Editor.</summary>
	public class ShowSpreadSkinEditorResponse : Response
	{
		/// <summary>Initializes a new instance of the <see cref="ShowSpreadSkinEditorResponse"/>.</summary>
		public ShowSpreadSkinEditorResponse() { }

		/// <summary>
		/// Gets if the user is cancelled. 
		/// </summary>
		public bool IsCancelled { get; private set; }

		/// <summary>Initializes a new instance of the <see cref="ShowSpreadSkinEditorResponse"/>.</summary>
		public ShowSpreadSkinEditorResponse(bool isCancelled) => IsCancelled = isCancelled;

		/// <inheritdoc/>
		public ShowSpreadSkinEditorResponse(IDataPipeReader reader) : base(reader) { }

		/// <inheritdoc/>
		protected override void ReadProperties(IDataPipeReader reader) => IsCancelled = reader.ReadBoolean(nameof(IsCancelled));

		/// <inheritdoc/>
		protected override void WriteProperties(IDataPipeWriter writer) => writer.Write(nameof(IsCancelled), IsCancelled);
	}
}
