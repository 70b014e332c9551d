/*
 * Describes a fixed page to the property grid. It exposes five background and border style
 * properties and two Data-category shadow properties that read and write the fixed page model
 * through its FixedPageDesigner. The parameterless constructor leaves the designer, page and style
 * designer unset, so Initialize must run before any member is used. Property writes are wrapped in
 * a ComponentUpdate on the parent component.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage
{
    using System.ComponentModel;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
    using RLM = GrapeCity.QuaveRen.Design.Resources.Ddr.ReportLibraryModel.Resources;
    using RRExp = GrapeCity.QuaveRen.Design.Resources.Ddr.Expressions.Resources;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
    using Page = GrapeCity.QuaveRen.PageReportModel.Page;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.ComponentModel.Design.Serialization;
    using GcReportDesign = GrapeCity.QuaveRen.Design;
    using ResR = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

    internal sealed class PageDescriptor : ReportItemCustomTypeDescriptor, IReportItemChild
    {
        private FixedPageDesigner _designer;

        private StyleDesigner _styleDesigner;

        private static readonly Styles[] StylesArray =
            {
                Styles.BackgroundColor,
                Styles.BackgroundImage,
                Styles.BorderColor,
                Styles.BorderStyle,
                Styles.BorderWidth
            };

        public PageDescriptor() { }

        /// <summary>
        /// The style designer is created from the page's style, limited to StylesArray, before
        /// RegisterStyles is called for the page.
        /// </summary>
        internal void Initialize(FixedPageDesigner designer, Page page)
        {
            _designer = designer;
            Page = page;
            _styleDesigner = new StyleDesigner(page.Style, StyleProperties, false);
            RegisterStyles(page);
        }

        public GrapeCity.QuaveRen.PageReportModel.ReportItem Parent => _designer.Component;

        internal DesignerVerbCollection Verbs => _designer.Verbs;

        internal Page Page { get; private set; }
        protected override Styles[] StyleProperties => StylesArray;
        public override StyleDesigner StyleDesigner => _styleDesigner;

        [ShadowProperty(
            ResR.ResourceKey.PropertyFixedLayout,
            ResR.ResourceKey.PropertyFixedLayoutDescription)]
        [Category("Data")]
        [DisplayName("FixedLayout")]

        internal DesignFixedLayout FixedLayout
        {
            get
            {
                // Every read builds a new DesignFixedLayout from the current DataSetName and
                // Grouping, so editing the returned object alone does not change the page.
                return new DesignFixedLayout(this, _designer.FixedPage.DataSetName, _designer.FixedPage.Grouping);
            }
            set
            {
                // Both fields are assigned inside one ComponentUpdate scope on the parent, so they
                // are applied as a single change.
                using (new ComponentUpdate(Parent))
                {
                    _designer.FixedPage.DataSetName = value.DataSetName;
                    _designer.FixedPage.Grouping = value.Grouping;
                }
            }
        }

        [Category("Data")]
        [ShadowProperty(
       ResR.ResourceKey.PropertyThrowIfPlaceHoldersEmptyName,
       ResR.ResourceKey.PropertyThrowIfPlaceHoldersEmptyDescription
   )]
        private bool ThrowIfPlaceHoldersEmpty
        {
            get
            {
                // Reads false when there is no active page.
                return _designer.ActivePage != null && _designer.ActivePage.ThrowIfPlaceHoldersEmpty;
            }
            set
            {
                // With no active page, the assignment is ignored and no update is started.
                if (_designer.ActivePage != null)
                {
                    using (new ComponentUpdate(Parent))
                    {
                        _designer.ActivePage.ThrowIfPlaceHoldersEmpty = value;
                    }
                }
            }
        }
    }
}
