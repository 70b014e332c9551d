using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.RemoteClient.Editor;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.TypeRouting;
using Xunit;

namespace SpreadDesign.Tests
{
    public class RoutingAndEditorTests
    {
        [Fact]
        public void ClientRoutesServerEditorNamesToItsEditors()
        {
            var router = new TypeRouter(new[] { DesignerSession.ClientAssembly });

            Assert.Equal(typeof(LightCollectionEditor), router.Resolve(TypeRoutingKind.Editor, "FarPoint.Win.Chart.Design.LightEditor"));
            Assert.Equal(typeof(GrapeCity.Win.Spread.RemoteClient.SpreadsheetProxyDesigner),
                router.Resolve(TypeRoutingKind.Designer, "GrapeCity.Win.Spread.Design.Surface.Core.SpreadDesigner"));
            Assert.Null(router.Resolve(TypeRoutingKind.Designer, "FarPoint.Win.Chart.Design.LightEditor"));
        }

        [Fact]
        public void ServerRoutesTheListItemSerializer()
        {
            var router = new TypeRouter(new[] { DesignerSession.ServerAssembly });

            // The name is the in-process serializer's (GrapeCity.Win.Spread); the server's own copy answers for it.
            var serializer = router.Resolve(TypeRoutingKind.DesignerSerializer, "GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemCodeDomSerializer");
            Assert.Same(DesignerSession.ServerAssembly, serializer.Assembly);
            Assert.True(typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer).IsAssignableFrom(serializer));
        }

        private sealed class CheckingEditorService : IWindowsFormsEditorService
        {
            private readonly string _check;
            public CheckingEditorService(string check) => _check = check;

            public void DropDownControl(Control control)
            {
                var list = (CheckedListBox)control;
                for (int i = 0; i < list.Items.Count; i++)
                    if (list.Items[i].ToString() == _check) list.SetItemChecked(i, !list.GetItemChecked(i));
            }

            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) => DialogResult.None;
        }

        private sealed class Context : ITypeDescriptorContext, IServiceProvider
        {
            private readonly IWindowsFormsEditorService _service;
            public Context(IWindowsFormsEditorService service) => _service = service;
            public IContainer Container => null;
            public object Instance => this;
            public PropertyDescriptor PropertyDescriptor => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? _service : null;
        }

        [Fact]
        public void FlagsEditorTogglesAServerEnumValue()
        {
            var session = new DesignerSession();
            var value = session.Client.GetProxy(RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var context = new Context(new CheckingEditorService("Multiline"));

            var edited = (EnumProxy)new FlagsEnumUITypeEditor<RegexOptions>().EditValue(context, context, value);

            Assert.Equal(RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Multiline, edited.AsEnumValue<RegexOptions>());
        }

        [Fact]
        public void MissingValueInThePipeIsAnError()
        {
            var stream = new MemoryStream();
            new DataPipeWriter(stream, null).WriteRoot(new DoubleItemData(2.5));
            stream.Position = 0;
            var item = new TouchZoomSnapPointData();

            // The double travels under "Value" as a double; a snap point reads "Value" as a float.
            Assert.Throws<InvalidCastException>(() => item.ReadProperties(new DataPipeReader(stream, null)));

            var empty = new MemoryStream();
            new DataPipeWriter(empty, null).WriteRoot(new AlternatingRowItemData());
            empty.Position = 0;
            Assert.Throws<InvalidOperationException>(() => item.ReadProperties(new DataPipeReader(empty, null)));
        }
    }
}
