using System.Drawing;
using System.Linq;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Exceptions;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The group info and smart print rule dialogs' requests: edits reach the sheet on OK only.</summary>
    public class PrintAndGroupEditorTests
    {
        private static ObjectProxy Open(DesignerSession session, string editor, object collection)
            => (ObjectProxy)session.Client.SendRequest<OpenCollectionEditorResponse>(
                new OpenCollectionEditorRequest(editor, session.Client.GetProxy(collection))).ViewModel;

        [Fact]
        public void GroupInfosAddEditRemove()
        {
            var session = new DesignerSession();
            var sheet = new RalraNo(LegacyBehaviors.None).Sheets[0];
            var first = new GroupInfo();
            sheet.GroupInfos.Add(first);
            var viewModel = Open(session, "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor", sheet.GroupInfos);

            var added = session.Client.SendRequest<AddGroupInfoResponse>(new AddGroupInfoRequest(viewModel)).Item;
            Assert.Single(sheet.GroupInfos);
            session.Client.SendRequest<MoveUpGroupInfoResponse>(new MoveUpGroupInfoRequest(viewModel, 1));
            session.Client.SendRequest<RemoveGroupInfoResponse>(new RemoveGroupInfoRequest(viewModel, 1));
            Assert.Same(added.GroupInfo, session.Client.SendRequest<GetUpdatedGroupInfoResponse>(new GetUpdatedGroupInfoRequest(viewModel, 0)).Item.GroupInfo);
            session.Client.SendRequest<GroupInfoCollectionOKClickResponse>(new GroupInfoCollectionOKClickRequest(viewModel));

            Assert.Single(sheet.GroupInfos);
            Assert.NotSame(first, sheet.GroupInfos[0]);
            // the property grid edits the new level's colour on the server
            sheet.GroupInfos[0].BackColor = Color.Wheat;
            Assert.Same(session.Client.GetProxy(sheet.GroupInfos[0]),
                session.Client.SendRequest<GetGroupInfoCollectionResponse>(new GetGroupInfoCollectionRequest(viewModel)).Items[0].GroupInfo);
        }

        [Fact]
        public void SmartPrintRulesAddRemoveAndRefuseUnknownTypes()
        {
            var session = new DesignerSession();
            var info = new RalraNo(LegacyBehaviors.None).Sheets[0].PrintInfo;
            var viewModel = Open(session, "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor", info.SmartPrintRules);

            session.Client.SendRequest<AddSmartPrintRuleResponse>(new AddSmartPrintRuleRequest(viewModel, "LandscapeRule"));
            session.Client.SendRequest<AddSmartPrintRuleResponse>(new AddSmartPrintRuleRequest(viewModel, "ScaleRule"));
            session.Client.SendRequest<AddSmartPrintRuleResponse>(new AddSmartPrintRuleRequest(viewModel, "SmartPaperRule"));
            session.Client.SendRequest<MoveUpSmartPrintRuleResponse>(new MoveUpSmartPrintRuleRequest(viewModel, 1));
            session.Client.SendRequest<RemoveSmartPrintRuleResponse>(new RemoveSmartPrintRuleRequest(viewModel, 2));
            Assert.Empty(info.SmartPrintRules);
            session.Client.SendRequest<SmartPrintRuleCollectionOKClickResponse>(new SmartPrintRuleCollectionOKClickRequest(viewModel));

            Assert.Equal(new[] { typeof(ScaleRule), typeof(LandscapeRule) }, info.SmartPrintRules.Select(r => r.GetType()));
            Assert.Throws<RemoteRequestException>(() => session.Client.SendRequest<AddSmartPrintRuleResponse>(new AddSmartPrintRuleRequest(viewModel, "NoSuchRule")));
        }
    }
}
