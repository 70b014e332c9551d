// Stand-in for the client-side collection editor of the designer SDK (Microsoft.DotNet.DesignTools.Client.Editors)
// and the host's own endpoint that opens a server-side collection editor: the client editor asks the server for the
// view model of the editor exported under its name, then shows its dialog over a client of that view model.
using System;
using System.ComponentModel;
using System.Composition;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Runtime.Infrastructure;

namespace Microsoft.DotNet.DesignTools.Client.Editors
{
    public abstract class CollectionEditor : UITypeEditor
    {
        protected CollectionEditor(Type collectionType) => CollectionType = collectionType;

        public Type CollectionType { get; }

        /// <summary>The name under which the server exports the matching collection editor.</summary>
        protected abstract string Name { get; }

        protected abstract ICollectionForm CreateCollectionForm(ObjectProxy viewModel);

        /// <summary>The context of the edit in progress.</summary>
        public ITypeDescriptorContext Context { get; private set; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (!(value is ObjectProxy collection))
                return value;
            var response = collection.Client.SendRequest<OpenCollectionEditorResponse>(new OpenCollectionEditorRequest(Name, collection));
            Context = context;
            var form = CreateCollectionForm((ObjectProxy)response.ViewModel);
            var editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            form.ShowEditorDialog(editorService);
            return value;
        }

        public interface ICollectionForm
        {
            DialogResult ShowEditorDialog(IWindowsFormsEditorService editorService);
        }

        public abstract class CollectionForm<TClient> : Form, ICollectionForm where TClient : ViewModelClient
        {
            protected CollectionForm(CollectionEditor editor, TClient client)
            {
                Editor = editor ?? throw new ArgumentNullException(nameof(editor));
                Client = client ?? throw new ArgumentNullException(nameof(client));
            }

            protected CollectionEditor Editor { get; }
            protected TClient Client { get; }
            protected ITypeDescriptorContext Context => Editor.Context;

            public DialogResult ShowEditorDialog(IWindowsFormsEditorService editorService)
                => editorService != null ? editorService.ShowDialog(this) : ShowDialog();
        }
    }

    [Shared, ExportEndpoint]
    public sealed class OpenCollectionEditorEndpoint : Endpoint<OpenCollectionEditorRequest, OpenCollectionEditorResponse>
    {
        public override string Name => "Microsoft.DotNet.DesignTools.Editors/OpenCollectionEditor";
        protected override OpenCollectionEditorRequest CreateRequest(IDataPipeReader reader) => new OpenCollectionEditorRequest(reader);
        protected override OpenCollectionEditorResponse CreateResponse(IDataPipeReader reader) => new OpenCollectionEditorResponse(reader);
    }

    public sealed class OpenCollectionEditorRequest : Request
    {
        public OpenCollectionEditorRequest(string editorName, object collection)
        {
            EditorName = editorName;
            Collection = collection;
        }

        public OpenCollectionEditorRequest(IDataPipeReader reader) : base(reader) { }

        public string EditorName { get; private set; }
        public object Collection { get; private set; }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            EditorName = reader.ReadString(nameof(EditorName));
            Collection = reader.ReadObject(nameof(Collection));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write(nameof(EditorName), EditorName);
            writer.WriteObject(nameof(Collection), Collection);
        }
    }

    public sealed class OpenCollectionEditorResponse : Response
    {
        public OpenCollectionEditorResponse(object viewModel) => ViewModel = viewModel;
        public OpenCollectionEditorResponse(IDataPipeReader reader) : base(reader) { }

        public object ViewModel { get; private set; }

        protected override void ReadProperties(IDataPipeReader reader) => ViewModel = reader.ReadObject(nameof(ViewModel));
        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject(nameof(ViewModel), ViewModel);
    }

    [ExportRequestHandler("Microsoft.DotNet.DesignTools.Editors/OpenCollectionEditor")]
    internal sealed class OpenCollectionEditorHandler : RequestHandler<OpenCollectionEditorRequest, OpenCollectionEditorResponse>
    {
        [Import]
        public DesignToolsServer Server { get; set; }

        public override OpenCollectionEditorResponse HandleRequest(OpenCollectionEditorRequest request)
            => new OpenCollectionEditorResponse(Server.CreateCollectionEditorViewModel(request.EditorName, request.Collection));
    }
}
