/*
 * Serves as a base panel for designer wizard pages. It tracks whether the page is active and
 * announces changes, offers a validation hook, and builds editor controls for report items.
 * Services are looked up from the service provider on first use and then cached; Dispose clears
 * the cached references. Subclasses customise the page by overriding OnIsActiveChanged,
 * ValidatePage and UserContext.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>
    /// Summary description for DesignerActionPage.
    /// </summary>
    [ToolboxItem(false)]
    public class DesignerActionPage : DesignerActionPanel, IPanelEx, IContextSelector
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private readonly System.ComponentModel.Container _components;

        /// <summary>
        /// Success and error styling shared with subclasses: the foreground values are brushes for
        /// drawing text, and the backgrounds are plain colours.
        /// </summary>
        protected Brush successForeColor = new SolidBrush(Color.FromArgb(130, 196, 75));
        protected Color successBackColor = Color.FromArgb(242,249,236);
        protected Brush errorForeColor = new SolidBrush(Color.FromArgb(254, 113, 40));
        protected Color errorBackColor = Color.FromArgb(255, 246, 241);
        private CoreUIService _coreUIService;
        private bool _isActive;

        private ReportViewerWinForms.UI.ControlRendering _controlRendering;
        internal event EventHandler IsActiveChanged;

        public DesignerActionPage(IServiceProvider serviceProvider, string panelName = "") : base(serviceProvider)
        {
            // The container is created before InitializeComponent, so ComponentsToDispose is
            // usable from the first moment and gets disposed in Dispose(true).
            _components = new System.ComponentModel.Container();

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The optional panel name becomes the accessible name; when omitted it is an empty
            // string.
            AccessibleName = panelName;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The component container and the cached rendering are released only on the explicit
            // disposing path.
            if (disposing)
            {
                _components?.Dispose();
                _controlRendering = null;
            }

            // The cached service reference is cleared whether or not disposing is true, so a later
            // read of CoreUIService would look it up again.
            if (_coreUIService != null)
            {
                _coreUIService = null;
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Size = new System.Drawing.Size(216, 320);
        }
        #endregion


        public WizardStep Step { get; set; }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                // Assigning the current value does nothing, so neither the hook nor the event
                // fires twice for the same state.
                if (_isActive != value)
                {
                    _isActive = value;
                    // The virtual hook runs before the public event, so subclass state is already
                    // updated when outside handlers see the change.
                    OnIsActiveChanged();
                    IsActiveChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Allows validating panel's data
        /// </summary>
        /// <param name="e"></param>
        public virtual void ValidatePage(CancelEventArgs e)
        {

        }

        /// <summary>
        /// Empty by default; it is called only when IsActive actually changes.
        /// </summary>
        protected virtual void OnIsActiveChanged()
        { }

        /// <summary>
        /// Subclasses add their components to this container so they are disposed together with the
        /// page.
        /// </summary>
        protected System.ComponentModel.Container ComponentsToDispose { get { return _components; } }

        /// <summary>
        /// Gets CoreUIService instance
        /// Can return null if CoreUIService is not registered.
        /// </summary>
        internal CoreUIService CoreUIService => _coreUIService ??= ServiceProvider.GetService(typeof(CoreUIService)) as CoreUIService;

        /// <summary>
        /// Created on first access and reused until Dispose clears it.
        /// </summary>
        protected ReportViewerWinForms.UI.ControlRendering ControlRendering => _controlRendering ??=
            new ReportViewerWinForms.UI.ControlRendering(ServiceProvider, null);

        #region Utils

        public Control CreateSmartPanelControl(IWizardNavigator wizardGroup)
        {
            if (wizardGroup == null)
                throw new ArgumentNullException(nameof(wizardGroup));

            var ctrl = new SmartPanelControl(ServiceProvider);
            // A navigator that is not a WizardGroup passes the null check but leaves WizardGroup
            // null.
            ctrl.WizardGroup = (wizardGroup as WizardGroup);
            ctrl.Style = SmartPanelStyle.DocumentView;
            return ctrl;
        }

        /// <summary>
        /// The chart context is the default; subclasses override this to report a different
        /// context.
        /// </summary>
        public virtual Guid UserContext { get => GrapeCity.QuaveRen.Design.Win.Internal.UIContextIds.ChartUIContext; }

        public Control CreateActionEditor(ReportItem reportItem, PageReportModel.Action action)
        {
            if (reportItem == null)
                return null;
            // The editor gets its services from the report item's Site and edits the item and
            // action through a DesignAction wrapper.
            return new ActionEditor(reportItem.Site, new DesignAction(reportItem, action));
        }

        public Control CreateReportItemNameEditor(ReportItem reportItem)
        {

            if (reportItem == null)
                return null;
            return new ReportItemNameEditor(reportItem.Site, reportItem);
        }

        protected SizeF MeasureString(string text, Font font)
        {
            // Each call creates a Graphics for this control and disposes it once the measurement
            // returns.
            using (var graphics = this.CreateGraphics())
                return graphics.MeasureString(text, font);
        }

        #endregion



    }
}
