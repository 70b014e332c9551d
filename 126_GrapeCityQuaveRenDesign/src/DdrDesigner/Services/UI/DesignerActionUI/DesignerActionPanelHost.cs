/*
 * Shows a component's designer action wizard in a modal dialog and wraps the wizard's edits in an
 * undoable transaction. The constructor builds the smart panel and its OK/Cancel buttons,
 * registers the panel and the form in the service container, and subscribes to the designer action
 * UI service. On a Show change, the handler picks a transaction manager and builds a wizard from
 * the designer or the component. It then places the form near the component, shows it through the
 * UI service, and commits or cancels depending on the dialog result. Button clicks and panel
 * completion reach Dismiss, which records the result and accepts or disposes the wizard. Dispose
 * undoes the registrations and event wiring.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Viewer.Win;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>
    /// Hosts a designer action smart panel in a dialog.
    /// </summary>
    internal class DesignerActionPanelHost : Form, IDesignerActionStateControl
    {
        /// <summary>
        /// Set at the end of the disposing branch so the teardown runs at most once, even if
        /// Dispose is called again.
        /// </summary>
        private bool _disposed;
        private readonly Container _components;
        private readonly IServiceProvider _serviceProvider;

        private ButtonEx _acceptButton;
        private ButtonEx _cancelButton;
        /// <summary>
        /// Filled lazily by the DesignerActionUiService property on first use.
        /// </summary>
        private DesignerActionUIService _designerActionUiService;
        private FlowLayoutPanel _buttonsPanel;
        private SmartPanelControl _smartPanelControl;
        /// <summary>
        /// Filled lazily by the ControlRendering property; InitializeComponent is its first user.
        /// </summary>
        private ControlRendering _controlRendering;

        #region Properties

        private IServiceProvider ServiceProvider { get { return _serviceProvider; } }

        /// <summary>
        /// If the service is not registered, this stays null and is looked up again on every
        /// access; AttachEvents dereferences it, so the service must exist before construction.
        /// </summary>
        private DesignerActionUIService DesignerActionUiService => _designerActionUiService ??
                   (_designerActionUiService = ServiceProvider.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService);

        /// <summary>
        /// Looked up on every access rather than cached, so it always reflects the provider's
        /// current host.
        /// </summary>
        private IDesignerHost DesignHost
        {
            get { return _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost; }
        }

        /// <summary>
        /// Created once on first use; InitializeComponent needs it for DPI scaling, inch conversion
        /// and the dialog font.
        /// </summary>
        private ControlRendering ControlRendering => _controlRendering ??= new ControlRendering(ServiceProvider);

        internal SmartPanelControl SmartPanelControl { get { return _smartPanelControl; } }

        /// <summary>
        /// Static, so it is shared by every instance; Dismiss writes each result here so code
        /// outside the dialog can read the last outcome.
        /// </summary>
        public static DialogResult GlobalSingletonHackingDialogResult { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: InitializeComponent must create _smartPanelControl before it is
        /// registered as IUserMessageProvider, and AttachEvents needs the buttons and the panel to
        /// exist.
        /// </summary>
        public DesignerActionPanelHost(IServiceProvider serviceProvider)
        {
            KeyPreview = true;

            if (serviceProvider == null)
                throw new ArgumentNullException(nameof(serviceProvider));

            _serviceProvider = serviceProvider;

            InitializeComponent();

            // Without an IServiceContainer, nothing is registered, and Dispose's matching removal
            // is skipped the same way.
            if (serviceProvider.GetService(typeof(IServiceContainer)) is IServiceContainer serviceContainer)
            {
                serviceContainer.AddService(typeof(IUserMessageProvider), _smartPanelControl);
                serviceContainer.AddService(typeof(IDesignerActionStateControl), this);
            }

            AttachEvents();
        }

        #endregion

        #region Overriden methods
        /// <summary>
        /// Events are detached first so the service can no longer call into controls that are about
        /// to be disposed; the two services registered in the constructor are then removed before
        /// the child controls are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                DetachEvents();

                //
                // Unregister self
                //
                if (_serviceProvider.GetService(typeof(IServiceContainer)) is IServiceContainer sc)
                {
                    sc.RemoveService(typeof(IUserMessageProvider));
                    sc.RemoveService(typeof(IDesignerActionStateControl));
                }
            
                _smartPanelControl.Dispose();
                _smartPanelControl = null;

                _acceptButton.Dispose();
                _acceptButton = null;

                _cancelButton.Dispose();
                _cancelButton = null;

                _buttonsPanel.Dispose();
                _buttonsPanel = null;

                if (_components != null)
                {
                    _components.Dispose();
                }

                _disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reached through the IDesignerActionStateControl service registered in the constructor,
        /// so other code can enable or disable OK without a reference to this form.
        /// </summary>
        void IDesignerActionStateControl.SetAcceptButtonState( bool enabled )
        {
            _acceptButton.Enabled = enabled;
        }

        /// <summary>
        /// Only a user-initiated close reports cancellation to the panel; closes with any other
        /// reason do not notify the panel from here.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            if (e.CloseReason == CloseReason.UserClosing)
            {
                _smartPanelControl.OnCompleted(SmartPanelResult.Canceled);
            }
        }

        /// <summary>
        /// KeyPreview lets Escape be caught here before the focused control; Close then reaches
        /// OnFormClosed, and true stops further handling of the key.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }

            return base.ProcessDialogKey(keyData);          
        }

        /// <summary>
        /// Inverts the panel's error flag, so OK stays disabled while the panel reports an error.
        /// </summary>
        private void SmartPanelControlErrorStateChanged(object sender, SmartPanelControl.ErrorStateEventArgs args)
        {
            _acceptButton.Enabled = !args.ErrorState;
        }

        /// <summary>
        /// Raised after OnCompleted; Accepted maps to OK and every other result maps to Cancel,
        /// which Dismiss then applies.
        /// </summary>
        private void OnSmartPanelCompleted(object sender, SmartPanelCompletedEventArgs e)
        {
            Dismiss(SmartPanelResult.Accepted == e.Result ? DialogResult.OK : DialogResult.Cancel);

        }

        /// <summary>
        /// The base method is not called, so the HelpRequested event is not raised and F1 only goes
        /// to ShowF1Help.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ShowF1Help();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the layout: the fill-docked panel is added before the bottom-docked button strip,
        /// so the strip claims its space first and the panel fills the rest. Buttons are 80x24
        /// scaled to the current DPI. Because the strip flows right to left, Cancel, added first,
        /// sits rightmost with OK to its left, and the strip's flow overrides the explicit
        /// Locations. The client area starts at 5x5 inches and is bounded by 5x5 and 7x7 inches.
        /// StartPosition is Manual because the Show handler sets Location itself.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // SmartPanelControl - hosted UserControl
            //
            _smartPanelControl = new SmartPanelControl(_serviceProvider) { Parent = this };

            SuspendLayout();

            _smartPanelControl.Dock = DockStyle.Fill;
            Controls.Add(_smartPanelControl);
            
            //
            // Flow panel's dumb parts - OK/Cancel buttons
            //
            var buttonSize = new Size(ControlRendering.ScaleToCurrentDpiX(80), ControlRendering.ScaleToCurrentDpiY(24));

            //
            // Flow panel for OK/Cancel/buttons
            //
            _buttonsPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(8),
                AccessibleName = "buttonsPanel"
            };

            //
            // _cancelButton
            //
            _cancelButton = new ButtonEx(ServiceProvider)
            {
                Text = CommonSmartPanel.CancelButtonCaption,
                Width = buttonSize.Width,
                Height = buttonSize.Height,
                Location = new Point(ClientSize.Width - buttonSize.Width - 8, 8),
                DialogResult = DialogResult.Cancel,
                TabIndex = 1,
                Font = DefaultFontFactory.DefaultWinFormsFont
            };

            //
            // _acceptButton
            //
            _acceptButton = new ButtonEx(ServiceProvider)
            {
                Text = CommonSmartPanel.OKButtonCaption,
                Width = buttonSize.Width,
                Height = buttonSize.Height,
                Location = new Point(_cancelButton.Left - 8 - buttonSize.Width, 8),
                TabIndex = 0,
                Font = DefaultFontFactory.DefaultWinFormsFont
            };

            //
            // Adding buttons in reverse order since the panel uses RightToLeft
            //
            _buttonsPanel.Controls.Add(_cancelButton);
            _buttonsPanel.Controls.Add(_acceptButton);
            Controls.Add(_buttonsPanel);

            //
            // DesignerActionPanelHost
            //

            ClientSize = InchesToPixels(5, 5);
            DockPadding.All = 1;
            MinimizeBox = false;
            MinimumSize = InchesToPixels(5, 5);
            MaximizeBox = false;
            MaximumSize = InchesToPixels(7, 7);
            Font = ControlRendering.Fonts.Dialog;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;

            ResumeLayout(false);
        }

        /// <summary>
        /// Both UI state events share one handler; every subscription here has a matching removal
        /// in DetachEvents.
        /// </summary>
        private void AttachEvents()
        {
            DesignerActionUiService.DesignerActionUIStateChange += OnDesignerActionUiStateChange;
            DesignerActionUiService.WizardActionUIStateChange += OnDesignerActionUiStateChange;

            _smartPanelControl.Completed += OnSmartPanelCompleted;
            _smartPanelControl.ErrorStateChanged += SmartPanelControlErrorStateChanged;

            _acceptButton.Click += AcceptButtonClick;
            _cancelButton.Click += CancelButtonClick;
        }

        /// <summary>
        /// Validation runs first; if any validator sets Cancel, the dialog stays open. Otherwise
        /// OnCompleted(Accepted) raises Completed, and OnSmartPanelCompleted calls Dismiss with OK.
        /// </summary>
        private void AcceptButtonClick(object sender, EventArgs e)
        {
            var cea = new CancelEventArgs();
            _smartPanelControl.Validate(cea);

            if (!cea.Cancel)
                _smartPanelControl.OnCompleted(SmartPanelResult.Accepted);
        }

        /// <summary>
        /// Reports Canceled to the panel; the button's DialogResult of Cancel also closes the modal
        /// form.
        /// </summary>
        private void CancelButtonClick(object sender, EventArgs e)
        {
            _smartPanelControl.OnCompleted(SmartPanelResult.Canceled);
        }

        /// <summary>
        /// Mirrors AttachEvents exactly; any new subscription must be removed here as well, or the
        /// service keeps this form alive.
        /// </summary>
        private void DetachEvents()
        {
            DesignerActionUiService.DesignerActionUIStateChange -= OnDesignerActionUiStateChange;
            DesignerActionUiService.WizardActionUIStateChange -= OnDesignerActionUiStateChange;

            _smartPanelControl.Completed -= OnSmartPanelCompleted;
            _smartPanelControl.ErrorStateChanged -= SmartPanelControlErrorStateChanged;

            _acceptButton.Click -= AcceptButtonClick;
            _cancelButton.Click -= CancelButtonClick;
        }

        /// <summary>
        /// Show opens the dialog for the related component, Hide dismisses it with Cancel, and
        /// Refresh is ignored.
        /// </summary>
        void OnDesignerActionUiStateChange(object sender, DesignerActionUIStateChangeEventArgs e)
        {
            IComponent component;
            IDesigner designer;
            switch (e.ChangeType)
            {
                case DesignerActionUIStateChangeType.Show:
                    // Only components are handled; any other related object leaves the dialog
                    // untouched.
                    component = e.RelatedObject as IComponent;
                    if (component == null)
                        return;
                    designer = DesignHost.GetDesigner(component);
                    var reportComponentDesigner = designer as ReportComponentDesigner;
                    // This is null unless the designer is a ReportComponentDesigner that also
                    // implements IComponentUpdateProvider.
                    var interactionWrapper = reportComponentDesigner as IComponentUpdateProvider;
                    bool componentUpdateIsNotNull = interactionWrapper?.ComponentUpdate != null;
                    bool isComponentInternal = component is IComponentInternal;
                    ITransactionManager transactionManager;
                    // Internal components get a plain host transaction. A designer that supplies a
                    // ComponentUpdate has that update wrapped. Otherwise the manager finds an
                    // update or a transaction on its own.
                    if (isComponentInternal)
                        transactionManager = new SimpleTransactionManager(ServiceProvider);
                    else if (componentUpdateIsNotNull)
                        transactionManager = new TransactionManager(interactionWrapper.ComponentUpdate);
                    else
                        transactionManager = new TransactionManager(ServiceProvider);

                    // Disposing ends any transaction still open: the simple manager commits it,
                    // while TransactionManager cancels an open designer transaction and disposes
                    // its ComponentUpdate.
                    using (transactionManager)
                    {
                        var wizardNavigator = CreateWizardNavigator(component, designer, e.Parameters);
                        // With no wizard, the empty transaction is committed and nothing is shown.
                        if (wizardNavigator == null)
                        {
                            transactionManager.CommitTransaction();
                            return;
                        }

                        // The old wizard is detached before it is disposed, so the panel never
                        // holds a disposed group.
                        if (_smartPanelControl.WizardGroup != null)
                        {
                            var oldWG = _smartPanelControl.WizardGroup;
                            _smartPanelControl.WizardGroup = null;

                            oldWG.Dispose();
                        }

                        // The cast requires the navigator to be a WizardGroup; any other
                        // implementation throws InvalidCastException here.
                        _smartPanelControl.WizardGroup = (WizardGroup)wizardNavigator;

                        // Place dialog near the smart tag, if possible
                        var behaviorService = ServiceProvider.GetService(typeof(BehaviorService)) as BehaviorService;
                        // For a report component, the form's top-left is placed at the top-right
                        // corner of the designer's glyph outline, converted from adorner window to
                        // screen coordinates.
                        if (reportComponentDesigner != null)
                        {
                            if (behaviorService != null)
                            {
                                var componentSmartTagBounds = behaviorService.GetAllGlyphsOutline(reportComponentDesigner);
                                var panelPosition = behaviorService.AdornerWindowPointToScreen(new Point(componentSmartTagBounds.Right, componentSmartTagBounds.Top));
                                Location = panelPosition;
                            }
                        }
                        else
                        {
                            // Otherwise the form goes to the top of the designer view, with X at
                            // the control's right edge converted from report to designer to screen
                            // units, or at the view's left edge when there is no control designer.
                            var reportDesigner = DesignHost.GetDesigner(DesignHost.RootComponent) as ReportDesigner;
                            var controlDesigner = designer as ReportControlDesigner;
                            if (reportDesigner != null)
                            {
                                var surface = reportDesigner.DesignerSurfaceView;
                                PointF p =
                                    controlDesigner != null
                                        ? new PointF(
                                            surface.ReportToDesignerX(controlDesigner.Control.Bounds.Right), 0)
                                        : PointF.Empty;
                                var pt = new Point((int)surface.DesignerToScreen(p).X, 0);
                                Location = surface.DesignerView.PointToScreen(pt);
                            }
                            else if (behaviorService != null)
                            {
                                // When there is no report designer, the adorner window's origin is
                                // used.
                                Location = behaviorService.AdornerWindowPointToScreen(Point.Empty);
                            }
                        }

                        // CoreUIService is preferred over IUIService; if neither exists, the
                        // dialog is never shown below.
                        var uiService = ServiceProvider.GetService(typeof(CoreUIService)) as CoreUIService ?? ServiceProvider.GetService(typeof(IUIService)) as IUIService;
                        // Reading Handle creates this form's window if needed; it is the fallback
                        // for picking a screen when no owner window is available.
                        var owner = Handle;
                        if (uiService != null)
                        {
                            var ownerWindow = uiService.GetDialogOwnerWindow();
                            if (ownerWindow != null)
                                owner = ownerWindow.Handle;
                        }
                        Screen screen = Screen.FromHandle(owner);

                        // Keep the designer action panel on screen
                        var delta = Right - screen.WorkingArea.Right;
                        if (delta > 0)
                        {
                            Left = Math.Max(screen.WorkingArea.Left, Left - delta);
                        }
                        delta = Bottom - screen.WorkingArea.Bottom;
                        if (delta > 0)
                        {
                            Top = Math.Max(screen.WorkingArea.Top, Top - delta);
                        }
                        // If it is above the working area, move it down to the top edge
                        if (screen.WorkingArea.Top - Top > 0)
                        {
                            Top = screen.WorkingArea.Top;
                        }
                    
                        // Size comes from the primary screen's working area, minus the button
                        // strip's height, clamped between MinimumSize and MaximumSize.
                        ClientSize = GetDefaultPanelSize(0, _buttonsPanel.Height);
                                
                        if (uiService != null)
                        {
                            switch (uiService.ShowDialog(this))
                            {
                                // None means the dialog ended without a result, so it is dismissed
                                // as Cancel and the edits are rolled back; OK commits, and any
                                // other result cancels.
                                case DialogResult.None:
                                    Dismiss(DialogResult.Cancel);
                                    transactionManager.CancelTransaction();
                                    break;
                                case DialogResult.OK:
                                    transactionManager.CommitTransaction();
                                    break;
                                default:
                                    transactionManager.CancelTransaction();
                                    break;
                            }
                        }
                    }
                    break;
                case DesignerActionUIStateChangeType.Hide:
                    // Dismiss sets DialogResult, which ends the modal loop if the dialog is
                    // showing.
                    Dismiss(DialogResult.Cancel);
                    break;
                case DesignerActionUIStateChangeType.Refresh:
                    break;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawn after the base paint; DockPadding of 1 keeps the docked children off the
            // one-pixel border.
            ControlRendering.DrawBorder(this, e, EdgeStyle.Default, Edges.All);
        }

        //Provides the specified DialogResult to outer code and closes the dialog. If a wizard exists, accepts it on OK and disposes it.
        private void Dismiss(DialogResult dialogResult)
        {
            // Setting DialogResult on a form shown modally closes it.
            DialogResult = dialogResult;
            GlobalSingletonHackingDialogResult = dialogResult;
            if (_smartPanelControl.WizardGroup != null)
            {
                // The wizard is accepted only on OK but is disposed for every result.
                if (dialogResult == DialogResult.OK)
                    _smartPanelControl.WizardGroup.Accept();
                _smartPanelControl.WizardGroup.Dispose();
            }
        }

        /// <summary>
        /// Needs both help services. The F1 keyword is read from the current wizard step page's
        /// user context, using the attribute named by HelpEntity. A WizardGroup must be installed
        /// before F1 is pressed.
        /// </summary>
        private void ShowF1Help()
        {
            var settings = ServiceProvider.GetService(typeof(IEnvironmentHelp)) as IEnvironmentHelp;
            if (settings == null)
                return;

            var commonHelpContextService = ServiceProvider.GetService(typeof(ICoreUserContexProvider)) as ICoreUserContexProvider;
            if (commonHelpContextService == null)
                return;

            var smartPanelExtender = _smartPanelControl.WizardGroup.CurrentStep.Page;
            var helpContext = commonHelpContextService.GetContext(smartPanelExtender.UserContext);
            if (helpContext == null || helpContext.Attributes.Count == 0)
                return;


            settings.DisplayTopicFromF1Keyword(helpContext.Attributes[settings.HelpEntity].Value);
        }

        /// <summary>
        /// Converts each axis separately, because horizontal and vertical DPI can differ.
        /// </summary>
        private Size InchesToPixels(float width, float height)
        {
            return new Size(ControlRendering.InchesToPixelsX(width), ControlRendering.InchesToPixelsY(height));
        }

        /// <summary>
        /// IWizardProviderEx wins over IWizardProvider, and only the extended provider receives the
        /// Show parameters. For example, if the designer implements only IWizardProvider and the
        /// component implements IWizardProviderEx, the component's extended wizard is used. Returns
        /// null when neither provider is found.
        /// </summary>
        private IWizardNavigator CreateWizardNavigator(IComponent component, IDesigner designer, object[] parameters)
        {
            object wizardProvider = designer as IWizardProvider;
            if (wizardProvider == null)
                wizardProvider = component as IWizardProvider;

            IWizardProviderEx advancedWizardProvider = designer as IWizardProviderEx ?? component as IWizardProviderEx;

            if (advancedWizardProvider != null)
                return CreateWizardNavigator(() => advancedWizardProvider.CreateWizard(parameters));

            if (wizardProvider != null)
                return CreateWizardNavigator(() => ((IWizardProvider)wizardProvider).CreateWizard());

            return null;
        }

        /// <summary>
        /// Wizard creation runs inside a system-aware DPI scope when a CodeDom package service is
        /// found, first through the IPackageService registration and then through
        /// ICodeDomPackageService; otherwise the creator runs directly.
        /// </summary>
        private IWizardNavigator CreateWizardNavigator(Func<IWizardNavigator> creator)
        {
            IWizardNavigator wizardNavigator = null;

            // Need to execute the wizard code within the system-aware
            // DPI scope to have the wizard fully scaled.
            if (_serviceProvider.GetService(typeof(IPackageService)) is ICodeDomPackageService packageService)
                packageService.RunInSystemAwareDpiScope(() => wizardNavigator = creator());
            else if (_serviceProvider.GetService(typeof(ICodeDomPackageService)) is ICodeDomPackageService codeDomPackageService)
                codeDomPackageService.RunInSystemAwareDpiScope(() => wizardNavigator = creator());
            else wizardNavigator = creator();

            return wizardNavigator;
        }

        /// <summary>
        /// Example: at 96 DPI the bounds are 480 to 672 pixels. A 1920x1040 working area with a
        /// 40-pixel offset gives min(1920, 672) by min(1000, 672), which is 672x672. A working area
        /// smaller than the minimum keeps the minimum.
        /// </summary>
        private Size GetDefaultPanelSize(int widthOffset, int heightOffset)
        {
            var region = Screen.PrimaryScreen.WorkingArea;

            int defaultWidth = MinimumSize.Width;
            int defaultHeight = MinimumSize.Height;

            var defaultPanelSize = new Size(defaultWidth, defaultHeight);

            var calculatedWidth = region.Width - widthOffset;
            if (calculatedWidth > defaultPanelSize.Width)
                defaultPanelSize.Width = Math.Min(calculatedWidth, MaximumSize.Width);

            var calculatedHeight = region.Height - heightOffset;
            if (calculatedHeight > defaultPanelSize.Height)
                defaultPanelSize.Height = Math.Min(calculatedHeight, MaximumSize.Height);

            return defaultPanelSize;
        }

        #endregion

        /// <summary>
        /// Lets the Show handler commit, cancel and dispose its edits the same way, whichever
        /// manager was chosen.
        /// </summary>
        interface ITransactionManager : IDisposable
        {
            void CommitTransaction();
            void CancelTransaction();
        }

        /// <summary>
        /// Opens one host transaction at construction. Without a designer host the transaction is
        /// null, and every call does nothing. Each while loop exits after one pass, so it acts as
        /// an if.
        /// </summary>
        sealed class SimpleTransactionManager : ITransactionManager
        {
            private DesignerTransaction _transaction;

            public SimpleTransactionManager(IServiceProvider serviceProvider)
            {
                var designerHost = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
                _transaction = designerHost?.CreateTransaction();
            }

            /// <summary>
            /// A transaction still open at disposal is committed, so unfinished edits are kept,
            /// unlike TransactionManager, which cancels them.
            /// </summary>
            public void Dispose()
            {
                while (_transaction != null)
                {
                    CommitTransaction();
                    _transaction = null;
                }
            }

            /// <summary>
            /// Does nothing once the transaction has been committed or canceled, so calling it
            /// after CancelTransaction is harmless.
            /// </summary>
            public void CommitTransaction()
            {
                while (_transaction != null)
                {
                    if (_transaction.Committed || _transaction.Canceled)
                        break;
                    _transaction.Commit();
                    break;
                }
            }

            /// <summary>
            /// Like CommitTransaction, this only acts on a transaction that is still open.
            /// </summary>
            public void CancelTransaction()
            {
                while (_transaction != null)
                {
                    if (_transaction.Committed || _transaction.Canceled)
                        break;
                    _transaction.Cancel();
                    break;
                }
            }
        }

        /// <summary>
        /// Tracks edits with either a ComponentUpdate or a DesignerTransaction. Commit and Cancel
        /// prefer the designer transaction when one exists.
        /// </summary>
        sealed class TransactionManager : ITransactionManager
        {
            private readonly IServiceProvider _serviceProvider;
            private ComponentUpdate _componentUpdate;
            private DesignerTransaction _designerTransaction;


            public TransactionManager(IServiceProvider serviceProvider)
            {
                _serviceProvider = serviceProvider;
                EnsureTransaction();
            }

            /// <summary>
            /// EnsureTransaction is not called on this path, so no designer transaction is opened
            /// and _serviceProvider stays null; the given update becomes owned here and is disposed
            /// with the manager.
            /// </summary>
            public TransactionManager(ComponentUpdate componentUpdate)
            {
                _componentUpdate = componentUpdate;
            }


            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Returns the primary selection as a ReportItem, or the parent of a selected
            /// IReportItemChild; returns null when there is no selection service or no match.
            /// </summary>
            private ReportItem GetSelectedComponent()
            {
                var selectionService = _serviceProvider.GetService(typeof(ISelectionService)) as ISelectionService;
                while (selectionService != null)
                {
                    return selectionService.PrimarySelection as ReportItem ??
                           ((selectionService.PrimarySelection as IReportItemChild)?.Parent);
                }

                return null;
            }

            private ComponentUpdate GetComponentUpdate()
            {
                var reportItem = GetSelectedComponent();
                if (reportItem == null)
                    return null;

                return new ComponentUpdate(reportItem);
            }

            /// <summary>
            /// Runs at most once. A ComponentUpdate for the current selection is tried first.
            /// Failing that, a designer transaction is opened, from ComponentTransactionService
            /// under a new GUID name, or else from the designer host.
            /// </summary>
            private void EnsureTransaction()
            {
                while (_componentUpdate == null)
                {
                    if (_designerTransaction != null)
                        break;
                    _componentUpdate = GetComponentUpdate();
                    if (_componentUpdate != null)
                        break;

                    var transactionService = _serviceProvider.GetService(typeof(ComponentTransactionService)) as ComponentTransactionService;
                    if (transactionService != null)
                        _designerTransaction = transactionService.CreateTransaction(Guid.NewGuid().ToString());
                    else
                    {
                        var dh = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
                        if (dh != null)
                            _designerTransaction = dh.CreateTransaction();
                    }
                    break;
                }
            }

            /// <summary>
            /// Only an open transaction is canceled, so one already committed or canceled is left
            /// as it is.
            /// </summary>
            private void EnsureTransactionEnded()
            {
                if (_designerTransaction == null)
                    return;

                if (!_designerTransaction.Canceled && !_designerTransaction.Committed)
                    _designerTransaction.Cancel();
            }

            public void CommitTransaction()
            {
                if (_designerTransaction != null)
                    _designerTransaction.Commit();
                else if (_componentUpdate != null)
                    _componentUpdate.Commit();
            }

            public void CancelTransaction()
            {
                if (_designerTransaction != null)
                    _designerTransaction.Cancel();
                else if (_componentUpdate != null)
                    _componentUpdate.Rollback();
            }

            /// <summary>
            /// The disposing loop runs one pass: an open designer transaction is canceled and
            /// dropped, then any ComponentUpdate is disposed.
            /// </summary>
            private void Dispose(bool disposing)
            {
                while (disposing)
                {
                    EnsureTransactionEnded();
                    _designerTransaction = null;
                    if (_componentUpdate != null)
                    {
                        _componentUpdate.Dispose();
                    }
                    break;
                }
            }
        }
    }
}
