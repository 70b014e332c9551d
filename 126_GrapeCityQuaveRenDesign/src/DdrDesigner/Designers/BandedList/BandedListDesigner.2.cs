/*
 * Implements the banded list designer's commands: pasting into the active band, toggling the list
 * header and footer, inserting, editing and deleting groups, toggling group headers and footers,
 * opening the smart panel on a chosen page, and rebuilding the designer. Each UICommand-marked
 * handler is bound to a command ID, and the string in the attribute names the status method that
 * reports its state. Handlers that change the model run inside a ComponentUpdate scope or a
 * designer transaction. They then call SynchronizeBandedListWithBands so the band glyphs match the
 * model. When a band was added, AdjustForParentContainer refits the list's bounds inside its
 * parent. The smart-panel handlers set SmartPanelTarget before ShowUI, so the panel opens on that
 * page, and several reset it to HomePage afterwards.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using Axene.Win.BandDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Resources.CommonStrings;
using static GrapeCity.QuaveRen.PageReportModel.Length;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using System.Drawing;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions.WorkspaceServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Rdl;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
    /// <summary>
    /// Provides the designer that contains a summary information of a BandedList. 
    /// </summary>
    public sealed partial class BandedListDesigner : CompositeReportItemDesignerBase, IValidateable, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
    {
        internal sealed partial class BandedListActionList : DesignerActionListBase
        {
            /// <summary>
            /// Pastes the clipboard into the active band only: the loop body runs for the first
            /// element and then breaks. The deserialization is wrapped in one designer transaction,
            /// and the finally block ends the transaction even if deserializing throws. With no
            /// active band nothing is pasted, yet NoError is still returned.
            /// </summary>
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 26, "UpdatePasteStatus")]
            private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                foreach (var band in _designer.ActiveBand.MakeEnumerable())
                {
                    _designer.StartTransaction();
                    try
                    {
                        DeserializeClipboard(band);
                    }
                    finally
                    {
                        _designer.EndTransaction();
                    }
                    // Stops after the first band, so a paste never targets more than one band.
                    break;
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Reads report items from the clipboard, adds them to the band's container and selects
            /// them. The clipboard must hold a ReportItem category, and only navigator entries
            /// whose data is a non-empty SerializedReportItemCollection are used. A null band
            /// returns at once.
            /// </summary>
            private void DeserializeClipboard(BandGlyph band)
            {
                if (band == null)
                    return;
                if (DataObjectService != null && DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(), DataObjectNavigator.Category.ReportItem))
                    foreach (var data in DataObjectService.GetDataObjectNavigator(Clipboard.GetDataObject()).MakeEnumerable())
                        if (data.ObjectType == typeof(SerializedReportItemCollection) && data.SerializedData is SerializedReportItemCollection collection
                                                                                      && collection.Count > 0)
                        {
                            List<ReportItem> items = new List<ReportItem>();
                            ReportItem primarySelectedItem = null;
                            int primarySelectedIndex = 0;
                            for (int i = 0; i < collection.Count; i++)
                            {
                                SerializedReportItem serializedItem = collection[i];
                                // Each item is deserialized against the banded list component,
                                // cast to IRdlContainer, as its container.
                                var item = serializedItem.Deserialize((IRdlContainer)_designer.Component);
                                // The primary item is found by reference comparison.
                                // primarySelectedIndex is its position in the serialized
                                // collection, not in the items list.
                                if (serializedItem == collection.PrimarySelection)
                                {
                                    primarySelectedItem = item;
                                    primarySelectedIndex = i;
                                }
                                // Items that deserialize to null are dropped, so items can be
                                // shorter than the collection. If none survive, nothing is added
                                // or selected.
                                if (item != null)
                                    items.Add(item);
                            }
                            if (items.Count > 0)
                            {
                                // Items are positioned before they are added to the band's
                                // container, so they enter the band already placed.
                                PositionItems(items, primarySelectedIndex, band);
                                foreach (ReportItem i in items)
                                    band.Container.Add(i);
                                // Selection is replaced with all pasted items first. The MouseDown
                                // call then marks the primary item within that selection.
                                SelectionService.SetSelectedComponents(items, SelectionTypes.Replace);
                                SelectionService.SetSelectedComponents(new[] { primarySelectedItem }, SelectionTypes.MouseDown);
                            }
                        }
            }

            /// <summary>
            /// Gives a band glyph the base container width but the band's own height. For example,
            /// a band whose Height is one inch reports 1440 twips as its height. Other glyphs keep
            /// the base result.
            /// </summary>
            protected override SizeF GetContainerSize(Glyph glyph)
            {
                var result = base.GetContainerSize(glyph);
                if (glyph is BandGlyph bandGlyph)
                {
                    result = new SizeF(result.Width, bandGlyph.Band.Height.ToTwips());
                }
                return result;
            }

            /// <summary>
            /// For a band glyph, the children are the report items of that band rather than the
            /// base result, so layout against a band only considers its own items.
            /// </summary>
            protected override IEnumerable<ReportItem> GetContainerChildren(Glyph glyph)
            {
                var result = base.GetContainerChildren(glyph);
                if (glyph is BandGlyph bandGlyph)
                {
                    result = bandGlyph.Band.ReportItems;
                }
                return result;
            }

            /// <summary>
            /// Toggles the banded list header: it is created when absent and destroyed when
            /// present. The created flag is taken before the toggle, so the later steps know which
            /// way it went. Only a creation calls AdjustForParentContainer, because adding a band
            /// can push the list past its parent's bounds.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 348, "UpdateHeaderStatus")]
            private CommandStatus OnHeader(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                using (new ComponentUpdate(_designer.Component))
                {
                    var created = _designer._bandedListComponent.Header == null;
                    if (created)
                        _designer._bandedListComponent.CreateHeader();
                    else
                        _designer._bandedListComponent.DestroyHeader();
                    // Rebuilds the band glyphs from the model after the header change. Without
                    // this, the designer keeps showing the old band set.
                    _designer.SynchronizeBandedListWithBands(true, false);
                    if (created)
                        AdjustForParentContainer();
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// The first flag is true when a detail or footer exists. The second is true when a
            /// header already exists, which matches the toggle in OnHeader.
            /// </summary>
            private CommandState UpdateHeaderStatus(int cookie)
            {
                return new CommandState(_designer._bandedListComponent.Detail != null || _designer._bandedListComponent.Footer != null
                    ,_designer._bandedListComponent.Header != null );
            }

            /// <summary>
            /// Toggles the banded list footer the same way OnHeader toggles the header, adjusting
            /// to the parent only when a footer was created.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 349, "UpdateFooterStatus")]
            private CommandStatus OnFooter(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                using (new ComponentUpdate(_designer.Component))
                {
                    var created = _designer._bandedListComponent.Footer == null;
                    if (created)
                        _designer._bandedListComponent.CreateFooter();
                    else
                        _designer._bandedListComponent.DestroyFooter();
                    _designer.SynchronizeBandedListWithBands(true, false);
                    if (created)
                        AdjustForParentContainer();
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// The first flag is true when a header or detail exists. The second is true when a
            /// footer already exists.
            /// </summary>
            private CommandState UpdateFooterStatus(int cookie)
            {
                return new CommandState(_designer._bandedListComponent.Header != null || _designer._bandedListComponent.Detail != null
                    ,_designer._bandedListComponent.Footer != null);
            }

            /// <summary>
            /// Opens the smart panel on the Groups page with the active band's group selected.
            /// SmartPanelTarget and SelectedGroupIndex must be set before ShowUI, so the panel
            /// opens on that page and group. The band and list adorners are removed before the
            /// banded list component becomes the only selection. The target is reset to HomePage
            /// afterwards, so later panel openings start on the home page.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 351, "UpdateEditGroupStatus")]
            private CommandStatus OnEditGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                _designer.SmartPanelTarget = SmartPanelPage.Groups;
                var group = _designer.FindGroup(_designer.ActiveBand);
                // The index is looked up in the action list's own _bandedListComponent.Groups. It
                // uses the group that FindGroup returned for the active band.
                var index = _bandedListComponent.Groups.IndexOf(group);
                _designer.SelectedGroupIndex = index;
                DesignerActionUIService designerActionUISvc = null;
                if (Component != null && Component.Site != null)
                {
                    designerActionUISvc = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                }
                _designer.RemoveBandAdorners(true);
                _designer.RemoveBandedListAdorner(true);
                _designer.SelectionService.SetSelectedComponents(
                        new IComponent[] { Component }, SelectionTypes.Replace);
                designerActionUISvc.ShowUI(Component);
                _designer.BandedListComponent.UpdateCustomReportItemAndNotify();
                _designer.UpdateAdorners();
                _designer.SmartPanelTarget = SmartPanelPage.HomePage;
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Enabled only while the active band belongs to a group. The second flag is always
            /// false.
            /// </summary>
            private CommandState UpdateEditGroupStatus(int cookie)
            {
                return new CommandState(
                    _designer.IsGroupBand(_designer.ActiveBand),
                    false);
            }

            /// <summary>
            /// Appends a new group to the banded list. il is true unless paramsIn is a non-empty
            /// int[], and only then is the work wrapped in StartComponentUpdate/EndComponentUpdate.
            /// bIL is true only for a null paramsIn, and only then does the Groups panel open. For
            /// example, null gets both; an empty int[] gets the update scope but no panel; int[]{0}
            /// gets neither.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 350, "UpdateInsertGroupStatus")]
            internal CommandStatus OnInsertGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                if (null == _designer || null == _designer.ReportItem)
                {
                    // Returns an execution error instead of acting when there is no designer or
                    // report item.
                    return CommandStatus.CreateExecutionError("Unknown error");
                }

                var il = paramsIn == null || paramsIn as int[] == null || (paramsIn as int[]).Length == 0;
                var bIL = paramsIn == null;
                if (il)
                    _designer.StartComponentUpdate();
                try
                {
                    _bandedListComponent.CreateGroup();
                    // Bands are synchronized and the list refitted before the panel opens, so the
                    // panel sees the new group's band.
                    _designer.SynchronizeBandedListWithBands(true, false);

                    AdjustForParentContainer();

                    if (bIL)
                    {
                        _designer.SmartPanelTarget = SmartPanelPage.Groups;
                        // CreateGroup appends, so the new group is the last one. With three groups
                        // after creation, index 2 is selected.
                        _designer.SelectedGroupIndex = _bandedListComponent.Groups.Count - 1;

                        DesignerActionUIService designerActionUISvc = null;
                        if (Component != null && Component.Site != null)
                        {
                            designerActionUISvc = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                        }
                        _designer.RemoveBandAdorners(true);
                        _designer.RemoveBandedListAdorner(true);
                        _designer.SelectionService.SetSelectedComponents(
                            new IComponent[] { Component }, SelectionTypes.Replace);
                        designerActionUISvc.ShowUI(Component);
                        _designer.BandedListComponent.UpdateCustomReportItemAndNotify();
                        _designer.UpdateAdorners();
                        _designer.SmartPanelTarget = SmartPanelPage.HomePage;
                    }
                }
                finally
                {
                    // The finally block mirrors the earlier condition, so EndComponentUpdate is
                    // called only when StartComponentUpdate was, even if group creation throws.
                    if (il)
                        _designer.EndComponentUpdate();
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Inserting a group is always enabled. The second flag is always false.
            /// </summary>
            private CommandState UpdateInsertGroupStatus(int cookie)
            {
                return new CommandState(true, false);
            }

            /// <summary>
            /// Deletes the group of the active band inside a designer transaction. The list holds
            /// at most that one group. If the active band has no group, DeleteGroups is still
            /// called, with an empty list.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 352, "UpdateDeleteGroupStatus")]
            private CommandStatus OnDeleteGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                if (_designer != null)
                {
                    if (_designer.ReportItem != null)
                    {
                        var list = new List<Group>();
                        var group = _designer.FindGroup(_designer.ActiveBand);
                        if (null != group)
                        {
                            if (!list.Contains(group))
                                list.Add(group);
                        }
                        _designer.StartTransaction();
                        _designer.DeleteGroups(list);
                        _designer.EndTransaction();
                    }
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Enabled only while the active band belongs to a group, the same rule used for Edit
            /// Group.
            /// </summary>
            private CommandState UpdateDeleteGroupStatus(int cookie)
            {
                return new CommandState(
                    _designer.IsGroupBand(_designer.ActiveBand),
                    false);
            }

            /// <summary>
            /// Toggles the header of the group whose index is the sole element of paramsIn, an
            /// int[]. It returns NoError without changes when paramsIn is null, does not hold
            /// exactly one element, or the index is past the last group. Returning from inside the
            /// using block still disposes the ComponentUpdate.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 61473)]
            private CommandStatus OnGroupHeader(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                using (new ComponentUpdate(_designer.Component))
                {
                    if (paramsIn is null || paramsIn.Count != 1)
                        return CommandStatus.NoError;

                    var groupIndex = (paramsIn as int[])[0];
                    // Rejects an index beyond the end: with 2 groups, index 2 exits because 1 < 2.
                    if (_designer.BandedListComponent.Groups.Count - 1 < groupIndex)
                        return CommandStatus.NoError;

                    var group = _designer.BandedListComponent.Groups[groupIndex];
                    if (group is null)
                        return CommandStatus.NoError;

                    if (group.Header is null)
                        group.CreateHeader();
                    else
                        group.DestroyHeader();

                    // Synchronizes bands after the toggle. Unlike the list header command, this
                    // does not call AdjustForParentContainer.
                    _designer.SynchronizeBandedListWithBands(true, false);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Toggles the group footer chosen by the single index in paramsIn, with the same
            /// argument checks and early returns as OnGroupHeader.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 61474)]
            private CommandStatus OnGroupFooter(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                using (new ComponentUpdate(_designer.Component))
                {
                    if (paramsIn is null || paramsIn.Count != 1)
                        return CommandStatus.NoError;

                    var groupIndex = (paramsIn as int[])[0];
                    if (_designer.BandedListComponent.Groups.Count - 1 < groupIndex)
                        return CommandStatus.NoError;

                    var group = _designer.BandedListComponent.Groups[groupIndex];
                    if (group is null)
                        return CommandStatus.NoError;

                    if (group.Footer is null)
                        group.CreateFooter();
                    else
                        group.DestroyFooter();

                    _designer.SynchronizeBandedListWithBands(true, false);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// One handler serves three commands. PeekExecutionContext gives the CommandID that was
            /// invoked, and its ID picks the page: 397 and 28 open HomePage, 61463 opens Filters.
            /// Unlike the group commands, the target is not reset to HomePage after the panel is
            /// shown. Nothing happens without a designer and report item.
            /// </summary>
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397)]
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 28)]
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 61463, "UpdateGridItemsPropertiesStatus")]
            private CommandStatus OnInvokeSmartPanels(ICollection paramsIn, out ICollection paramsOut)
            {
                CommandID cmdID = PeekExecutionContext() as CommandID;
                paramsOut = null;
                if (_designer != null)
                {
                    if (_designer.ReportItem != null)
                    {
                        if (cmdID.ID == 397 || cmdID.ID == 28)
                            _designer.SmartPanelTarget = SmartPanelPage.HomePage;
                        else if (cmdID.ID == 61463)
                            _designer.SmartPanelTarget = SmartPanelPage.Filters;

                        // Adorners are removed and the component selected before ShowUI, the same
                        // order the group commands use.
                        if (Component != null && Component.Site != null)
                        {
                            _designer.RemoveBandAdorners(true);
                            _designer.RemoveBandedListAdorner(true);

                            DesignerActionUIService designerActionUISvc =
                                Component.Site.GetService(
                                    typeof(DesignerActionUIService)) as DesignerActionUIService;
                            _designer.SelectionService.SetSelectedComponents(
                                new IComponent[] { Component }, SelectionTypes.Replace);
                            designerActionUISvc.ShowUI(Component);
                            _designer.BandedListComponent.UpdateCustomReportItemAndNotify();
                            _designer.UpdateAdorners();
                        }
                    }
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Opens the smart panel on the ActionPage, then resets the target to HomePage. It
            /// returns UnsupportedCommand when no CommandID is on the execution context. Unlike the
            /// other panel commands, it skips ShowUI when the service is missing, and it does not
            /// remove adorners or change the selection.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 61472)]
            private CommandStatus OnEditAction(ICollection paramsIn, out ICollection paramsOut)
            {
                CommandID cmdID = PeekExecutionContext() as CommandID;
                paramsOut = null;
                if (cmdID == null)
                    return CommandStatus.UnsupportedCommand;
                if (cmdID.ID == 61472)
                {
                    _designer.SmartPanelTarget = SmartPanelPage.ActionPage;
                    if (Component != null && Component.Site != null)
                    {
                        DesignerActionUIService designerActionUISvc =
                            Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                        if (designerActionUISvc != null)
                        {
                            designerActionUISvc.ShowUI(Component);
                        }
                        _designer.BandedListComponent.UpdateCustomReportItemAndNotify();
                        _designer.UpdateAdorners();
                        _designer.SmartPanelTarget = SmartPanelPage.HomePage;
                    }
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Rebuilds the whole designer through RebuildDesigner and always reports NoError.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 61475)]
            private CommandStatus OnUpdate(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                {
                    _designer.RebuildDesigner();
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Refits the banded list after a band was added. If the parent has an
            /// IReportItemCompositeDesigner, the list's display bounds are converted to design
            /// units with grid spacing and passed to that parent's SetBounds, and the method
            /// returns. Otherwise, when the parent is a Page, the list is kept within the page's
            /// printable height. With any other parent, nothing changes.
            /// </summary>
            private void AdjustForParentContainer()
            {
                var designerHost = ((Component)_designer.Component).Site
                    .GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (designerHost == null)
                    return;
                // The as-cast gives null when the parent's designer is not
                // IReportItemCompositeDesigner. The inner break and outer return make both loops
                // act on at most one element, so the Page branch runs only when the loop body
                // never runs.
                foreach (var designer in (designerHost.GetDesigner(
                             ((ReportComponent)_designer.Component).Parent) as IReportItemCompositeDesigner).MakeEnumerable())
                {
                    foreach (var parent in designer.MakeEnumerable())
                    {
                        // The location is converted in the unit of the item's Left, and the size
                        // in the unit of its Width, so each keeps the unit it was authored in.
                        parent.SetBounds(
                            _designer.ConversionService.DisplayPointToDesignPointWithGridSpacing(_designer.Bounds.Location,
                                _designer.ReportItem.Left
                                .OriginalUnit),
                            _designer.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(_designer.Bounds.Size,
                                _designer.ReportItem.Width
                                .OriginalUnit));
                        break;
                    }
                    return;
                }

                if (((ReportComponent)_designer.Component).Parent is Page)
                {
                    var convert = _designer.ConversionService;
                    // The report item's Height unit is used for both the location and the size
                    // written back below.
                    var unit = _designer.ReportItem.Height.OriginalUnit;
                    var reportDesigner = _designer.GetReportDesigner();
                    var margins = reportDesigner.Margins;
                    var pageSize = reportDesigner.PageSizeInternal;
                    // maxTop is the height between the top and bottom margins. maxBottom is the
                    // page height minus the bottom margin, measured from the page top. With a page
                    // height of 1100 and both margins 100, maxTop is 900 and maxBottom is 1000.
                    // minLeft turns the display X into a position relative to the left margin.
                    var maxTop = convert.ToDisplayHeight(pageSize.Height - margins.Bottom - margins.Top);
                    var maxBottom = convert.ToDisplayHeight(pageSize.Height - margins.Bottom);
                    var minLeft = convert.ToDisplayWidth(margins.Left);
                    // When the list's bottom already lies at or above maxBottom, it fits and
                    // nothing changes.
                    if (_designer.Bottom <= maxBottom)
                        return;

                    // A list at least as tall as the printable height goes to the top margin and
                    // is clamped to it. A height of 950 with maxTop 900 gives Y 0 and height 900.
                    if (_designer.Height >= maxTop)
                    {
                        _designer.SetShadowProperty("ComponentLocation",
                            convert.DisplayPointToDesignPointWithGridSpacing(new Point(_designer.Left - minLeft, 0), unit));
                        _designer.SetShadowProperty("ComponentSize",
                            convert.DisplaySizeToDesignSizeWithGridSpacing(new Size(_designer.Width, maxTop), unit));
                    }
                    else
                    {
                        // Otherwise the control is shifted up so its bottom lands on maxBottom.
                        // Y is measured from the top margin, as X is from the left one: with
                        // maxTop 900 and a height of 300, the new top is 600 and the height is kept.
                        var newTop = maxTop - _designer.Height;
                        _designer.SetShadowProperty("ComponentLocation",
                            convert.DisplayPointToDesignPointWithGridSpacing(
                                new Point(_designer.Left - minLeft, newTop), unit));
                    }
                }
            }
        }

        /// <summary>
        /// Holds a band's vertical offset, its BandDescriptor and its height as a Length.
        /// </summary>
        struct BandInfo
        {
            internal int VerticalOffset { get; set; }
            internal BandDescriptor BandDescriptor { get; set; }
            internal Length Height { get; set; }
        }
    }
}
