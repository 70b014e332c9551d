/*
 * Lets a report section be edited at design time: it sets up the section's property-grid entries,
 * keeps page size and orientation consistent, renames the section, toggles its page header and
 * footer, and offers section commands. Initialize must run first, because it captures the root
 * ReportDefinitionDesigner and the master-content service that the commands and the rename path
 * use later. Shadow properties route grid edits through this designer rather than straight to the
 * model. Page size, margins and orientation all read and write Component.Page, and undefined
 * lengths fall back to culture defaults. The nested action list turns UI commands into calls on
 * this designer and on the root report designer.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportSections
{
    [ToolboxItem(false)]
    public sealed class ReportSectionDesigner : ReportComponentDesigner
    {
        #region Fields
        /// <summary>
        /// Culture-dependent defaults for margins, page size and header/footer heights, taken from
        /// the global service container when the designer is constructed.
        /// </summary>
        private readonly DesignerCultureService _cultureService;
        /// <summary>
        /// Set only in Initialize, and only when the host's root designer is a
        /// ReportDefinitionDesigner; it stays null otherwise.
        /// </summary>
        private ReportDefinitionDesigner _rootDesigner;
        private IMasterContentService _masterContentService;
        /// <summary>
        /// One-shot flag set by the PaperOrientation setter so that the PageSize setter it calls
        /// skips its own landscape auto-rotation; PageSize clears it again.
        /// </summary>
        private bool _setPageSizeFromOrientation;

        /// <summary>
        /// Paper size name carried into PageSizeInternal; it is not stored on the model and is
        /// replaced on every PageSize assignment.
        /// </summary>
        internal string DesignPaperSizeName = string.Empty;
        #endregion

        #region Initialization
        public ReportSectionDesigner()
        {
            _cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
        }

        /// <summary>
        /// Order matters: shadow properties are registered before the site check, so they exist
        /// even for an unsited component, while naming, the root designer lookup and the action
        /// list need a site. Without a root ReportDefinitionDesigner the method returns before the
        /// master-content service is fetched and before the action list is added.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            InitializeShadowProperties();
            AddShadowProxies(component);
            if (Component.Site == null)
            {
                return;
            }

            Component.Name = Component.Site.Name;
            // DataElementName defaults to the site name, so a new section called "ReportSection1"
            // also gets "ReportSection1" as its data element name; an existing value is kept.
            if (string.IsNullOrEmpty(Component.DataElementName))
            {
                Component.DataElementName = Component.Name;
            }

            _rootDesigner = null;
            IDesignerHost designerHost = GetDesignerHost();
            if (designerHost != null)
            {
                _rootDesigner = designerHost.GetDesigner(designerHost.RootComponent) as ReportDefinitionDesigner;
            }

            if (_rootDesigner == null)
            {
                return;
            }
            _masterContentService = GetService(typeof(IMasterContentService)) as IMasterContentService;

            ActionLists.Add(new ReportSectionActionList(this, _rootDesigner));
        }

        /// <summary>
        /// Takes grid properties from the adapter designer, then removes the page-layout shadow
        /// properties for dashboard reports, so those reports show no Margins, PageSize or
        /// PaperOrientation entries.
        /// </summary>
        private void AddShadowProxies(IComponent component)
        {
            GrabProperties(new ReportSectionInternalDesigner(component as ReportSection));
            if (DesignerHelpers.IsDashboardReport(component))
            {
                ShadowProperties.Remove("Margins");
                ShadowProperties.Remove("PageSize");
                ShadowProperties.Remove("PaperOrientation");
            }
        }

        #endregion

        #region Properties

        public override Length ComponentTop { get; }

        public override Length ComponentLeft { get; }

        public override Length ComponentWidth { get; }

        public override Length ComponentHeight { get; }
        /// <summary>
        /// Grid-only size built from the component width and height.
        /// </summary>
        [ShadowProperty("PropertySize", "PropertySizeDescription")]
        [Category("Layout")]
        [DisplayName("Size")]
        private DesignSize ComponentSize => new DesignSize(ComponentWidth, ComponentHeight);

        // Allow to get strong typed component.
        public new ReportSection Component => base.Component as ReportSection;

        [Category("Design")]
        [DisplayName("Name")]
        [ParenthesizePropertyName(true)]
        [ShadowProperty("PropertyName", "PropertyNameDescription")]
        protected internal string ComponentName
        {
            // Reports the site name, not Component.Name; an unsited section shows an empty name.
            get
            {
                return Component.Site == null ? string.Empty : Component.Site.Name;
            }
            // The setter ignores the call when there is no component, site or designer host.
            // Otherwise it validates the name through the naming service and as a CLR identifier,
            // both of which can throw. It renames the site only when the name changes
            // case-sensitively. It then always resyncs Component.Name, reselects the section and
            // refreshes the tab pages.
            set
            {
                if (Component == null)
                {
                    return;
                }

                ISite site = Component.Site;
                if (site == null || GetDesignerHost() == null)
                {
                    return;
                }

                INameCreationService nameCreationService =
                    Component.Site.GetService(typeof(INameCreationService)) as INameCreationService;
                nameCreationService?.ValidateName(value);
                if (!DesignerHelpers.IsValidCLRIdentifier(value))
                {
                    throw new ArgumentException(string.Format(CommonResources.ErrorInvalidReportItemName, value));
                }

                var oldName = Component.Site.Name;

                // A clash with another component is allowed only when the new name differs from
                // the old one by case alone. For example, "Section1" to "section1" passes even if
                // NameExists reports a match, while "Section1" to "Section2" throws when Section2
                // exists.
                if (string.Compare(oldName, value, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
                {
                    if (DesignerHelpers.NameExists(nameCreationService, Component.Site.Container, value, Component))
                    {
                        if (string.Compare(oldName, value, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                        {
                            throw new ArgumentException(string.Format(CommonResources.ErrorDuplicateName, value));
                        }
                    }
                    Component.Site.Name = value;
                    // If the site did not take the new name, it is forced through HackSiteName,
                    // and the rename is announced explicitly through NotificationService.
                    if (Component.Site.Name != value)
                    {
                        DesignerHelpers.HackSiteName(Component.Site, value);
                        NotificationService.OnComponentRename(Component, oldName, value);
                    }
                }

                Component.Name = value;
                SelectionService.SetSelectedComponents(new ReportSection[] { Component },
                    SelectionTypes.Replace);
                _rootDesigner.ReportDesigner.TabPagesService.Update();
            }
        }

        /// <summary>
        /// Each margin that is undefined in the model is shown as the culture default. The setter
        /// writes all four values back as given, so saving the grid turns shown defaults into
        /// explicit lengths.
        /// </summary>
        [TypeConverter(typeof(DesignMarginsConverter))]
        [LocalizedCategory("Layout")]
        [ShadowProperty("PropertyMargins", "PropertyReportSectionMarginsDescription")]
        internal DesignMargins Margins
        {
            get
            {
                Length designMarginLeft = Component.Page.LeftMargin;
                if (designMarginLeft.IsUndefined)
                {
                    designMarginLeft = _cultureService.MarginDefault;
                }

                Length designMarginRight = Component.Page.RightMargin;
                if (designMarginRight.IsUndefined)
                {
                    designMarginRight = _cultureService.MarginDefault;
                }

                Length designMarginTop = Component.Page.TopMargin;
                if (designMarginTop.IsUndefined)
                {
                    designMarginTop = _cultureService.MarginDefault;
                }

                Length designMarginBottom = Component.Page.BottomMargin;
                if (designMarginBottom.IsUndefined)
                {
                    designMarginBottom = _cultureService.MarginDefault;
                }

                return new DesignMargins(designMarginLeft, designMarginRight, designMarginTop, designMarginBottom);
            }

            set
            {
                Component.Page.LeftMargin = value.Left;
                Component.Page.RightMargin = value.Right;
                Component.Page.TopMargin = value.Top;
                Component.Page.BottomMargin = value.Bottom;
            }
        }

        [TypeConverter(typeof(PageSizeTypeConverter))]
        [LocalizedCategory("Layout")]
        [ShadowProperty("PropertyPageSize", "PropertyReportSectionPageSizeDescription")]
        public PageDesignSize PageSize
        {
            // Reading PageSize also updates whether PaperOrientation is read-only, based on the
            // current effective height.
            get
            {
                DetermineReadOnlyForPaperOrientation(PageSizeInternal.Height);
                return PageSizeInternal;
            }

            // Wrapped in ComponentUpdate so the width and height change happen as one component
            // update. In landscape, a portrait-shaped size picked directly is rotated: 8.5x11 in
            // becomes 11x8.5 in. The flag is cleared before the zero-width check, so a throw still
            // leaves it reset.
            set
            {
                using (new ComponentUpdate(Component))
                {
                    this.DesignPaperSizeName = value.Name;
                    if (!_setPageSizeFromOrientation && PaperOrientation == PaperOrientation.Landscape)
                    {
                        if (value.Height > value.Width)
                        {
                            value = value.Rotate();
                        }
                    }
                    _setPageSizeFromOrientation = false;
                    // A zero width is rejected with an ArgumentException before either dimension
                    // is written, so the page is left unchanged.
                    Component.Page.PageWidth = value.Width.IsZero ? throw new ArgumentException(CommonResources.Invalid_Grid_Value_Exception) : value.Width;
                    Component.Page.PageHeight = value.Height;
                }
            }
        }

        /// <summary>
        /// Makes orientation read-only while the page height is zero, because rotating such a page
        /// would move the zero into the width, which the PageSize setter rejects. When no
        /// PaperOrientation shadow property is registered, as for dashboard reports, nothing
        /// happens.
        /// </summary>
        private void DetermineReadOnlyForPaperOrientation(Length currentPageHeight)
        {
            if (ShadowProperties["PaperOrientation"] is ShadowProperty paperOrientationProperty)
            {
                paperOrientationProperty.SetReadonly(currentPageHeight.IsZero);
            }
        }

        [DefaultValue(PaperOrientation.Portrait)]
        [LocalizedCategory("Layout")]
        [NotifyParentProperty(true)]
        [ShadowProperty("PropertyPaperOrientation", "PropertyPaperOrientationDescription")]
        public PaperOrientation PaperOrientation
        {
            get
            {
                return Component.Page.PaperOrientation;
            }
            // Setting the current value again does nothing. Otherwise the new orientation is
            // stored first and the current size is rotated. The flag stops the PageSize setter
            // from undoing that rotation: an 11x8.5 portrait page switched to landscape becomes
            // 8.5x11, which the landscape check would otherwise flip back.
            set
            {
                if (PaperOrientation == value)
                {
                    return;
                }
                using (new ComponentUpdate(Component))
                {
                    _setPageSizeFromOrientation = true;
                    Component.Page.PaperOrientation = value;
                    PageSize = PageSize.Rotate();
                }
            }
        }

        /// <summary>
        /// Effective page size as shown in the designer: undefined width or height falls back to
        /// the culture default page dimensions, and the stored DesignPaperSizeName is attached.
        /// </summary>
        internal PageDesignSize PageSizeInternal
        {
            get
            {
                Length designPageWidth = Component.Page.PageWidth;
                if (designPageWidth.IsUndefined)
                {
                    designPageWidth = _cultureService.PageDefaultWidth;
                }

                Length designPageHeight = Component.Page.PageHeight;
                if (designPageHeight.IsUndefined)
                {
                    designPageHeight = _cultureService.PageDefaultHeight;
                }

                return new PageDesignSize(DesignPaperSizeName, designPageWidth, designPageHeight);
            }
        }
        #endregion

        #region Reversed Page Header/Footer
        /// <summary>
        /// Toggles the page header. If there is none, a new one is created through the designer
        /// host with the culture's default height and set to print on the first and last pages. If
        /// one exists, its designer is taken off the default adorner and the header is cleared. The
        /// method returns without changing anything when there is no host or creation fails.
        /// </summary>
        internal void FlipHeader()
        {
            ReportSectionPage page = Component.Page;
            PageHeaderFooter followingReportHeader = null;
            LayoutChangeType changeType = LayoutChangeType.SectionAdd;
            IDesignerHost designerHost = GetDesignerHost();
            if (designerHost == null)
            {
                return;
            }

            if (page.PageHeader == null)
            {
                PageHeaderFooter pageHeader = designerHost.CreateComponent(typeof(PageHeaderFooter)) as PageHeaderFooter;
                if (pageHeader == null)
                {
                    return;
                }

                pageHeader.Height = _cultureService.PageHeaderDefaultHeight;
                pageHeader.PrintOnFirstPage = true;
                pageHeader.PrintOnLastPage = true;
                followingReportHeader = pageHeader;
            }
            else
            {
                changeType = LayoutChangeType.SectionDelete;
                HeaderFooterDesigner sectionDesigner =
                    designerHost.GetDesigner(page.PageHeader) as HeaderFooterDesigner;
                if (sectionDesigner != null)
                {
                    BehaviorService?.RemoveFromDefaultAdorner(sectionDesigner);
                }
            }

            // The assignment runs inside a ComponentUpdate scoped to the PageHeader property
            // descriptor, so it goes out as a change to that property of the page.
            using (new ComponentUpdate(page, TypeDescriptor.GetProperties(typeof(ReportSectionPage))["PageHeader"]))
            {
                Component.Page.PageHeader = followingReportHeader;
            }

            // Layout listeners are told whether a section was added or removed, so the surface can
            // re-lay out the bands.
            RaiseLayoutChanged(changeType);
        }

        /// <summary>
        /// Mirror of FlipHeader for the page footer, using the culture's default footer height and
        /// the PageFooter property descriptor.
        /// </summary>
        internal void FlipFooter()
        {
            ReportSectionPage page = Component.Page;
            PageHeaderFooter followingReportFooter = null;
            LayoutChangeType changeType = LayoutChangeType.SectionAdd;
            IDesignerHost designerHost = GetDesignerHost();
            if (designerHost == null)
            {
                return;
            }

            if (page.PageFooter == null)
            {
                PageHeaderFooter pageFooter = designerHost.CreateComponent(typeof(PageHeaderFooter)) as PageHeaderFooter;
                if (pageFooter == null)
                {
                    return;
                }

                pageFooter.Height = _cultureService.PageFooterDefaultHeight;
                pageFooter.PrintOnFirstPage = true;
                pageFooter.PrintOnLastPage = true;
                followingReportFooter = pageFooter;
            }
            else
            {
                changeType = LayoutChangeType.SectionDelete;
                HeaderFooterDesigner sectionDesigner =
                    designerHost.GetDesigner(page.PageFooter) as HeaderFooterDesigner;
                if (sectionDesigner != null)
                {
                    BehaviorService?.RemoveFromDefaultAdorner(sectionDesigner);
                }
            }

            using (new ComponentUpdate(page, TypeDescriptor.GetProperties(typeof(ReportSectionPage))["PageFooter"]))
            {
                Component.Page.PageFooter = followingReportFooter;
            }

            RaiseLayoutChanged(changeType);
        }
        #endregion

        #region Additional section
        // Adaptor to model.
        internal sealed class ReportSectionInternalDesigner : ItemDesignerBase
        {
            private readonly ReportSection _reportSection;

            public ReportSectionInternalDesigner(ReportSection reportSection)
            {
                _reportSection = reportSection ?? throw new ArgumentNullException(nameof(reportSection));
                Site = reportSection.Site;
                AddProperty(reportSection, r => r.Label, Categories.General);
                AddProperty(reportSection, r => r.DataElementName, Categories.Data,
                    new DescriptionAttribute(CommonResources.PropertyDataElementNameDescription),
                    new DisplayNameAttribute(CommonResources.PropertyDataElementName));
                AddProperty(reportSection, r => r.DataElementOutput, Categories.Data,
                    new DefaultValueAttribute(DataElementOutput.Auto),
                    new DescriptionAttribute(CommonResources.PropertyDataElementOutputDescription),
                    new DisplayNameAttribute(CommonResources.PropertyDataElementOutput));
                // Hidden is registered on the adapter itself, not on the section, because the
                // model keeps it inside Visibility. The property below forwards reads and writes
                // to Visibility.Hidden.
                AddProperty(this, r => r.Hidden, Categories.Appearance, new TypeConverterAttribute(typeof(BooleanExpressionInfoConverter)),
                    new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                    new DefaultValueAttribute(false),
                    new DescriptionAttribute(CommonResources.PropertyHiddenDescription));
            }

            public ExpressionInfo Hidden
            {
                get => _reportSection.Visibility.Hidden;
                set => _reportSection.Visibility.Hidden = value;
            }
        }
        #endregion

        #region ReportSectionActionList
        /// <summary>
        /// Command list shown for a section. It needs both this designer, for the model and
        /// header/footer toggles, and the root designer, whose ReportDesigner owns the section
        /// collection.
        /// </summary>
        private sealed class ReportSectionActionList : DesignerActionList
        {
            private readonly ReportSectionDesigner _designer;
            private readonly ReportDefinitionDesigner _rootDesigner;

            public ReportSectionActionList(ReportSectionDesigner designer, ReportDefinitionDesigner rootDesigner)
                : base(designer)
            {
                _designer = designer;
                _rootDesigner = rootDesigner;
            }

            /// <summary>
            /// Items are built by InferCommandItems from this list, so the UICommand-attributed
            /// methods below are what make up the menu.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection items = new DesignerActionItemCollection();
                InferCommandItems(this, items);
                return items;
            }

            #region Commands

            /// <summary>
            /// Header toggle. The attribute names PageHeaderFooterStatusCheck as the state provider
            /// for this command id. If the designer has no component, an execution error is
            /// returned and nothing changes.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 4610, "PageHeaderFooterStatusCheck")]
            private CommandStatus OnPageHeader(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                ReportSectionDesigner designer = _designer;
                ReportSection root = designer?.Component;
                if (root == null) return CommandStatus.CreateExecutionError("Unknown error");
                _designer.FlipHeader();
                return CommandStatus.NoError;
            }

            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 4611, "PageHeaderFooterStatusCheck")]
            private CommandStatus OnPageFooter(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                ReportSectionDesigner designer = _designer;
                ReportSection root = designer?.Component;
                if (root == null) return CommandStatus.CreateExecutionError("Unknown error");

                _designer.FlipFooter();
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Enabled is always true. The checked state shows whether the band exists. The item is
            /// visible only outside fixed-page layout reports, when the band is not protected by
            /// master content, and when the report is not in a master report. Any id other than
            /// 4610 is evaluated against the footer.
            /// </summary>
            private CommandState PageHeaderFooterStatusCheck(int commandID)
            {
                bool visible;
                bool checkedState;

                if (commandID == 4610)
                {
                    checkedState = _designer.Component.Page.PageHeader != null;
                    visible = !DesignerHelpers.IsFplReport(_designer?.Component) && !DesignerHelpers.IsItemProtected(_designer._masterContentService, _designer.Component.Page.PageHeader) &&
                              !DesignerHelpers.IsInMasterReport(_designer._masterContentService);
                }
                else
                {
                    checkedState = _designer.Component.Page.PageFooter != null;

                    // Same visibility rule as the header branch, written as a nested condition.
                    if (!DesignerHelpers.IsFplReport(_designer?.Component) && !DesignerHelpers.IsItemProtected(_designer._masterContentService, _designer.Component.Page.PageFooter))
                    {
                        visible = !DesignerHelpers.IsInMasterReport(_designer._masterContentService);
                    }
                    else
                    {
                        visible = false;
                    }
                }
                return new CommandState(true, visible, checkedState);
            }

            /// <summary>
            /// A section with no report items in its body is deleted without asking. Otherwise a
            /// Yes/No box asks first, and No ends the command with NoError and no change.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 4609, "UpdateDeleteReportSectionStatus")]
            private CommandStatus OnDeleteReportSection(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                bool isValid;
                if (_designer.Component.Body.ReportItems.Count <= 0)
                {
                    isValid = true;
                }
                else
                {
                    var dlgResult = MessageBox.Show(CommonResources.RdlDeleteSectionPage, CommonResources.RdlDeleteSectionPageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    isValid = dlgResult == DialogResult.Yes;
                }

                if (!isValid)
                {
                    return CommandStatus.NoError;
                }

                // Removal itself is done by the report designer, which owns the section
                // collection.
                _rootDesigner.ReportDesigner.DeleteReportSection(_designer.Component);
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Shown only when the report has more than one section and is not in a master report,
            /// so the last remaining section cannot be deleted through this command.
            /// </summary>
            private CommandState UpdateDeleteReportSectionStatus(int cookie)
            {
                var count = _rootDesigner.ReportDesigner.Report.ReportSections.Count;

                var hasMasterReport = DesignerHelpers.IsInMasterReport(_designer._masterContentService);
                var visible = !hasMasterReport && count > 1;

                return new CommandState(true, visible, false);
            }

            /// <summary>
            /// Inserts a new section at this section's current index, which puts it before this
            /// section. When the section is not found in the collection (index -1), nothing is
            /// inserted but NoError is still returned. A null component passes null for the
            /// position.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 4612, "UpdateInsertReportSectionStatus")]
            private CommandStatus OnInsertReportSection(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                ReportSectionDesigner designer = _designer;
                if (designer == null) return CommandStatus.CreateExecutionError("Unknown error");

                var sectionToInsertBefore = _designer.Component;
                if (sectionToInsertBefore == null)
                {
                    _rootDesigner.ReportDesigner.AddReportSection(null, null);
                }
                else
                {
                    int index = _rootDesigner.ReportDesigner.Report.ReportSections.IndexOf(sectionToInsertBefore);
                    if (index >= 0)
                    {
                        _rootDesigner.ReportDesigner.AddReportSection(null, index);
                    }
                }
                return CommandStatus.NoError;
            }
            /// <summary>
            /// Insertion is hidden whenever the report is in a master report; it is otherwise
            /// always shown and enabled.
            /// </summary>
            private CommandState UpdateInsertReportSectionStatus(int cookie)
            {
                var hasMasterReport = DesignerHelpers.IsInMasterReport(_designer._masterContentService);
                var visible = !hasMasterReport;
                return new CommandState(true, visible, false);
            }

            /// <summary>
            /// Asks the report designer to duplicate the section at this section's index. A missing
            /// component is an execution error, while a section missing from the collection
            /// silently does nothing.
            /// </summary>
            [UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 4613, "UpdateDuplicateReportSectionStatus"
            )]
            private CommandStatus OnDuplicateReportSection(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                ReportSectionDesigner designer = _designer;
                if (designer == null) return CommandStatus.CreateExecutionError("Unknown error");

                var sectionToInsertBefore = _designer.Component;
                if (sectionToInsertBefore == null)
                {
                    return CommandStatus.CreateExecutionError("Unknown error");
                }

                int index = _rootDesigner.ReportDesigner.Report.ReportSections.IndexOf(sectionToInsertBefore);
                if (index >= 0)
                {
                    _rootDesigner.ReportDesigner.DuplicateSection(index);
                }

                return CommandStatus.NoError;
            }
            /// <summary>
            /// Same rule as insertion: hidden only in a master report.
            /// </summary>
            private CommandState UpdateDuplicateReportSectionStatus(int cookie)
            {
                var hasMasterReport = DesignerHelpers.IsInMasterReport(_designer._masterContentService);
                var visible = !hasMasterReport;
                return new CommandState(true, visible, false);
            }

            #endregion
        }
        #endregion
    }
}
