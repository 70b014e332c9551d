/*
 * Shows the smart panel in a fixed-size modal dialog. The dialog opens when the designer action UI
 * service raises a Show change for a component that offers a wizard. It closes on Hide, Escape, OK
 * or Cancel, or the panel's Completed event. On Show it builds the wizard, places the dialog
 * beside the item, keeps it inside the owner's monitor working area and shows it through the UI
 * service. The edits run inside a transaction that is committed on OK, cancelled on any other
 * result and disposed in every case.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using ReportDesigner = GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Wrapper class for smart panel form.
	/// </summary>
	internal class DesignerActionPanelHost : Form
	{
		private readonly System.ComponentModel.Container _components;
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// PointF.Empty marks the DPI as not yet read; the Dpi property fills it on first use.
		/// </summary>
		private PointF _dpi = PointF.Empty;
		/// <summary>
		/// Filled lazily by the DesignerActionUiService property; stays null while the service
		/// cannot be found.
		/// </summary>
		private DesignerActionUIService _designerActionUiService;
		private ButtonEx _acceptButton2, _cancelButton2;
		private SmartPanelControl _smartPanelControl;

		private ControlRendering _controlRendering;

		public DesignerActionPanelHost(IServiceProvider serviceProvider)
		{
			// Lets the form see key events before the focused child control does.
			KeyPreview = true;

			if (serviceProvider == null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}

			_serviceProvider = serviceProvider;

			// Must run before the service registration below, because it creates
			// _smartPanelControl, which becomes the IUserMessageProvider.
			InitializeComponent();

			if (serviceProvider.GetService(typeof(IServiceContainer)) is IServiceContainer serviceContainer)
			{
				// Dispose removes this registration again.
				serviceContainer.AddService(typeof(IUserMessageProvider), _smartPanelControl);
			}

			// Subscribes only after the panel and both buttons exist, since the handlers hang on
			// them.
			AttachEvents();
		}

		/// <summary>
		/// Releases the resources used by the DesignerActionPanelHost.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are detached first so none of them runs against controls that are being
				// disposed.
				DetachEvents();

				if (_serviceProvider.GetService(typeof(IServiceContainer)) is IServiceContainer serviceContainer)
				{
					serviceContainer.RemoveService(typeof(IUserMessageProvider));
				}

				_smartPanelControl.Dispose();
				_smartPanelControl = null;

				_acceptButton2.Dispose();
				_acceptButton2 = null;

				_cancelButton2.Dispose();
				_cancelButton2 = null;

				if (_components != null)
				{
					_components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initializes the DesignerActionPanelForm.
		/// </summary>
		private void InitializeComponent()
		{
			_smartPanelControl = new SmartPanelControl(_serviceProvider)
			{
				Parent = this
			};

			SuspendLayout();

			ClientSize = InchesToPixels(7f, 7f);
			_smartPanelControl.Dock = DockStyle.Fill;
			Controls.Add(_smartPanelControl);

			var padding = Padding.Empty;
			padding.Left = 8;
			padding.Bottom = 8;
			padding.Right = 8;

			var pnlButton2 = new Panel { Dock = DockStyle.Bottom };

			_cancelButton2 = new ButtonEx(ServiceProvider)
			{
				Text = CommonSmartPanel.CancelButtonCaption,
				Width = 80,
				Height = 24,
				Location = new Point(ClientSize.Width - 80 - 8, 8),
				DialogResult = DialogResult.Cancel,
			};

			_acceptButton2 = new ButtonEx(ServiceProvider)
			{
				Text = CommonSmartPanel.OKButtonCaption,
				Width = 80,
				Height = 24,
				Location = new Point(_cancelButton2.Left - 8 - 80, 8),
				DialogResult = DialogResult.OK,
			};

			pnlButton2.Height = _acceptButton2.Height + 16;
			pnlButton2.Controls.Add(_acceptButton2);
			pnlButton2.Controls.Add(_cancelButton2);
			Controls.Add(pnlButton2);

			DockPadding.All = 1;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			Font = ControlRendering.Fonts.Dialog;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			ResumeLayout(false);
		}

		/// <summary>
		/// Attaches the events for the various associated components.
		/// </summary>
		private void AttachEvents()
		{
			this.DesignerActionUiService.DesignerActionUIStateChange += OnDesignerActionUiStateChange;
			_smartPanelControl.Completed += OnSmartPanelCompleted;
			_smartPanelControl.ErrorStateChanged += SmartPanelControlErrorStateChanged;
			_acceptButton2.Click += AcceptButton2Click;
			// The cancel button shares the accept handler, which tells the two buttons apart by
			// sender.
			_cancelButton2.Click += AcceptButton2Click;
		}

		/// <summary>
		/// Turns the clicked button into a panel result. The dialog itself closes through the
		/// DialogResult set on each button.
		/// </summary>
		private void AcceptButton2Click(object sender, EventArgs e)
		{
			if (sender == _acceptButton2)
			{
				_smartPanelControl.OnCompleted(SmartPanelResult.Accepted);
			}
			else if (sender == _cancelButton2)
			{
				_smartPanelControl.OnCompleted(SmartPanelResult.Canceled);
			}
		}

		/// <summary>
		/// Detaches the events for the various associated components.
		/// </summary>
		private void DetachEvents()
		{
			this.DesignerActionUiService.DesignerActionUIStateChange -= OnDesignerActionUiStateChange;
			_smartPanelControl.Completed -= OnSmartPanelCompleted;
			_smartPanelControl.ErrorStateChanged -= SmartPanelControlErrorStateChanged;
			_acceptButton2.Click -= AcceptButton2Click;
			_cancelButton2.Click -= AcceptButton2Click;
		}

		/// <summary>
		/// Handles the closing of the form.
		/// </summary>
		/// <param name="e"> The event args for this event.</param>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// Only a user-initiated close reports Canceled to the panel here; other close reasons
			// leave the panel alone.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				_smartPanelControl.OnCompleted(SmartPanelResult.Canceled);
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				// Escape closes the dialog even when a child control would otherwise handle the
				// key.
				Close();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		private void SmartPanelControlErrorStateChanged(object sender, SmartPanelControl.ErrorStateEventArgs args)
		{
			// OK stays disabled while the panel reports an error, but Cancel is always available.
			_acceptButton2.Enabled = !args.ErrorState;
		}

		/// <summary>
		/// Handles the Completed event of the SmartPanel object associated with (contained by) this dialog.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args for this event.</param>
		private void OnSmartPanelCompleted(object sender, SmartPanelCompletedEventArgs e)
		{
			// Any result other than Accepted is treated as Cancel.
			Dismiss(SmartPanelResult.Accepted == e.Result ? DialogResult.OK : DialogResult.Cancel);
		}

		/// <summary>
		/// Handles the Help event of the form.
		/// </summary>
		/// <param name="hevent">The help event args for this event.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			ShowF1Help();
		}

		/// <summary>
		/// Handles the Show/Hide event of the DesignerActionService for the Show/Hide panel states.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e"> The event args for this event.</param>
		private void OnDesignerActionUiStateChange(object sender, DesignerActionUIStateChangeEventArgs e)
		{
			switch (e.ChangeType)
			{
				case DesignerActionUIStateChangeType.Show:
					// Related objects that are not components are ignored, so nothing is shown.
					if (!(e.RelatedObject is IComponent context))
					{
						return;
					}

					var designer = DesignHost.GetDesigner(context);
					var reportItemDesigner = designer as ReportComponentDesigner;

					// The designer is asked for the wizard first, and the component only when the
					// designer offers none.
					var wizardProvider = (designer as IWizardProvider ?? context as IWizardProvider);
					if (wizardProvider == null)
					{
						Trace.TraceWarning("Designer for component '{0}' does not provide a wizard.", context);
						return;
					}

					var provider = reportItemDesigner as IComponentUpdateProvider;
					var hasUpdateTransaction = provider?.ComponentUpdate != null;

					// Components implementing IComponentInternal get a plain host transaction.
					// Report item designers with a pending ComponentUpdate reuse it. Everything
					// else gets a TransactionManager that opens a selection-based update or a new
					// designer transaction.
					ITransactionManager transactionManager = (context is IComponentInternal)
						? (ITransactionManager)new SimpleTransactionManager(ServiceProvider)
						: (hasUpdateTransaction 
							? new TransactionManager(provider.ComponentUpdate) 
							: new TransactionManager(ServiceProvider));

					// The finally disposes the transaction even if wizard creation or the dialog
					// throws. Disposal cancels an open transaction in TransactionManager but
					// commits one in SimpleTransactionManager.
					try
					{
						var wizardNavigator = CreateWizardNavigator(wizardProvider);
						if (wizardNavigator == null)
						{
							// Without a wizard, the opened transaction is committed and no dialog
							// is shown.
							transactionManager.CommitTransaction();
							break;
						}

						// The previous group is detached from the panel before it is disposed.
						if (_smartPanelControl.WizardGroup != null)
						{
							var wizardGroup = _smartPanelControl.WizardGroup;
							_smartPanelControl.WizardGroup = null;
							wizardGroup.Dispose();
						}

						// The cast requires the navigator to be a WizardGroup; any other type
						// throws InvalidCastException here.
						_smartPanelControl.WizardGroup = (WizardGroup)wizardNavigator;

						var behaviorService = ServiceProvider.GetService(typeof(BehaviorService)) as BehaviorService;

						if (reportItemDesigner != null)
						{
							if (behaviorService != null)
							{
								// For report item designers, the dialog opens at the top-right
								// corner of the item's glyph outline, converted from
								// adorner-window to screen coordinates.
								var glyphsOutline = behaviorService.GetAllGlyphsOutline(reportItemDesigner);

								var location = behaviorService.AdornerWindowPointToScreen(new Point(glyphsOutline.Right, glyphsOutline.Top));

								Location = location;
							}
						}
						else
						{
							// For other designers, x is the right edge of the control's bounds,
							// taken from report units to designer units and then to screen. y is
							// the top of the designer view. Without a ReportControlDesigner, x is
							// the designer origin.
							var reportDesigner = DesignHost.GetDesigner(DesignHost.RootComponent) as ReportDesigner;
							var reportItemDesigner2 = designer as ReportControlDesigner;

							if (reportDesigner != null)
							{
								var designerView = reportDesigner.DesignerSurfaceView;
								var designerPoint = reportItemDesigner2 != null
									? new PointF(designerView.ReportToDesignerX(reportItemDesigner2.Control.Bounds.Right),0f)
									: PointF.Empty;

								var actionUIPoint = new Point((int)designerView.DesignerToScreen(designerPoint).X, 0);
								Location = designerView.DesignerView.PointToScreen(actionUIPoint);
							}
							else if(behaviorService != null)
							{
								// Last fallback: the top-left corner of the adorner window.
								Location = behaviorService.AdornerWindowPointToScreen(Point.Empty);
							}
						}

						// CoreUIService is preferred; the ?? falls back to the standard
						// IUIService.
						var uiService = (ServiceProvider.GetService(typeof(CoreUIService)) as CoreUIService) ??
										(ServiceProvider.GetService(typeof(IUIService)) as IUIService);

						// Reading Handle creates this form's window. It picks the monitor only
						// when no owner window is available.
						var owner = Handle;

						if (uiService != null)
						{
							var ownerWindow = uiService.GetDialogOwnerWindow();
							if (ownerWindow != null)
							{
								owner = ownerWindow.Handle;
							}
						}

						var monitor = Screen.FromHandle(owner);
						// Example: working-area right is 1920 and the form's right is 2000, so 80
						// pixels are off screen. Left moves 80 pixels to the left, but never past
						// the working-area left.
						var offscreenPixels = Right - monitor.WorkingArea.Right;

						if (offscreenPixels > 0)
						{
							Left = Math.Max(monitor.WorkingArea.Left, Left - offscreenPixels);
						}

						offscreenPixels = Bottom - monitor.WorkingArea.Bottom;

						if (offscreenPixels > 0)
						{
							Top = Math.Max(monitor.WorkingArea.Top, Top - offscreenPixels);
						}

						// If the upward shift pushed the top above the working area, the top is
						// pinned there. For a form taller than the screen, the top edge wins over
						// the bottom.
						if (monitor.WorkingArea.Top - Top > 0)
						{
							Top = monitor.WorkingArea.Top;
						}

						// Without a UI service the dialog is never shown, and the transaction is
						// left to the finally block.
						if (uiService != null)
						{
							var result = uiService.ShowDialog(this);

							// None still dismisses as Cancel so the wizard group is released, and
							// then falls into the else branch, which cancels the transaction.
							if (result == DialogResult.None)
							{
								Dismiss(DialogResult.Cancel);
							}

							if (result == DialogResult.OK)
							{
								transactionManager.CommitTransaction();
							}
							else
							{
								transactionManager.CancelTransaction();
							}
						}
					}
					finally
					{
						transactionManager?.Dispose();
					}
					break;
				case DesignerActionUIStateChangeType.Hide:
					// Hide dismisses as Cancel; setting DialogResult on a shown modal form closes
					// it.
					Dismiss(DialogResult.Cancel);
					break;
				// Refresh needs no action here.
				case DesignerActionUIStateChangeType.Refresh:
					break;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Drawn after the base paint so the border sits on top of it.
			ControlRendering.DrawBorder(
				this,
				e,
				EdgeStyle.Default,
				Edges.All
			);
		}

		private IServiceProvider ServiceProvider => _serviceProvider;

		/// <summary>
		/// The service is looked up once and cached. If it is missing, an error is logged, null is
		/// returned and the lookup repeats on the next access.
		/// </summary>
		private DesignerActionUIService DesignerActionUiService
		{
			get
			{
				if (_designerActionUiService == null)
				{
					var service = ServiceProvider.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
					if (service == null)
					{
						Trace.TraceError("DesignerActionUIService not available.");
					}
					_designerActionUiService = service;
				}
				return _designerActionUiService;
			}
		}

		/// <summary>
		/// Looked up again on every access; nothing is cached.
		/// </summary>
		private IDesignerHost DesignHost => _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

		/// <summary>
		/// Created on first use with this form's service provider.
		/// </summary>
		private ControlRendering ControlRendering => _controlRendering ?? (_controlRendering = new ControlRendering(ServiceProvider, null));

		private PointF Dpi
		{
			get
			{
				// A DPI read as (0, 0) counts as empty, so it would be read again on the next
				// access.
				if (_dpi.IsEmpty) 
				{
					_dpi = new PointF(Globals.dpiX, Globals.dpiY);
				}
				return _dpi;
			}
		}

		/// <summary>
		/// Keeps the last result passed to Dismiss so it can be read without an instance of the
		/// form.
		/// </summary>
		public static DialogResult GlobalSibngleToneHackingDialogResult { get; set; }

		private void Dismiss(DialogResult dialogResult)
		{
			// Setting the form's DialogResult closes it when it is shown modally.
			GlobalSibngleToneHackingDialogResult = DialogResult = dialogResult;

			if (_smartPanelControl.WizardGroup != null)
			{
				if (dialogResult == DialogResult.OK)
				{
					// The wizard group is accepted only on OK and disposed in every case. It stays
					// assigned to the panel until the next Show replaces it.
					_smartPanelControl.WizardGroup.Accept();
				}
				_smartPanelControl.WizardGroup.Dispose();
			}
		}

		private void ShowF1Help()
		{
			// Help is shown only when both services exist and the current page's context bag has
			// attributes. The keyword is read from the attribute named by the help service's
			// HelpEntity.
			if (!(ServiceProvider.GetService(typeof(IEnvironmentHelp)) is IEnvironmentHelp arHelpService))
			{
				return;
			}

			if (!(ServiceProvider.GetService(typeof(ICoreUserContexProvider)) is ICoreUserContexProvider userContexProvider))
			{
				return;
			}

			var currentStep = _smartPanelControl.WizardGroup.CurrentStep;
			var designerActionPage = currentStep.Page;

			var contextBag = userContexProvider.GetContext(designerActionPage.UserContext);

			if (contextBag == null || contextBag.Attributes.Count == 0)
			{
				return;
			}

			arHelpService.DisplayTopicFromF1Keyword(contextBag.Attributes[arHelpService.HelpEntity].Value);
		}

		/// <summary>
		/// Example: 7 inches at 96 DPI gives 672 pixels. Fractions are truncated by the int cast.
		/// </summary>
		private Size InchesToPixels(float width, float height)
		{
			return new Size((int)(width * Dpi.X), (int)(height * Dpi.Y));
		}

		/// <summary>
		/// When ICodeDomPackageService is available, the wizard is created inside its system-aware
		/// DPI scope; otherwise it is created directly. Either way the result is null if the
		/// provider returns null.
		/// </summary>
		private IWizardNavigator CreateWizardNavigator(IWizardProvider wizardProvider)
		{
			IWizardNavigator wizardNavigator = null;

			if(_serviceProvider.GetService(typeof(ICodeDomPackageService)) is ICodeDomPackageService codeDomPackageService)
			{
				codeDomPackageService.RunInSystemAwareDpiScope(() =>
				{
					wizardNavigator = wizardProvider.CreateWizard();
				});
			}
			else
			{
				wizardNavigator = wizardProvider.CreateWizard();
			}

			return wizardNavigator;
		}

		internal SmartPanelControl SmartPanelControl => _smartPanelControl;

		/// <summary>
		/// Lets the Show handler commit, cancel and dispose whichever kind of transaction it picked
		/// through one contract.
		/// </summary>
		private interface ITransactionManager: IDisposable
		{
			void CommitTransaction();

			void CancelTransaction();
		}

		/// <summary>
		/// Wraps either a ComponentUpdate or a DesignerTransaction. Commit and cancel go to the
		/// designer transaction when one exists, and otherwise to the update.
		/// </summary>
		private sealed class TransactionManager : ITransactionManager 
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
			/// Nothing is looked up in this overload, and _serviceProvider stays null, which is
			/// fine because EnsureTransaction is never called from it.
			/// </summary>
			public TransactionManager(ComponentUpdate componentUpdate)
			{
				_componentUpdate = componentUpdate;
			}

			public void Dispose()
			{
				Dispose(true);
			}

			private ReportItem GetSelectedComponent()
			{
				if (!(_serviceProvider.GetService(typeof(ISelectionService)) is ISelectionService selectionService))
				{
					Trace.TraceInformation("Wizard group was not able to get an ISelectionService.");
					return null;
				}

				// Uses the primary selection if it is a ReportItem, otherwise the parent of a
				// selected IReportItemChild; null if it is neither.
				var item = selectionService.PrimarySelection as ReportItem;

				if (item == null)
				{
					var designer = selectionService.PrimarySelection as IReportItemChild;

					if (designer != null)
					{
						item = designer.Parent;
					}
				}

				return item;
			}

			private ComponentUpdate GetComponentUpdate()
			{
				var component = GetSelectedComponent();

				return component != null ? new ComponentUpdate(component) : null;
			}

			private void EnsureTransaction()
			{
				// Opens at most one transaction. Order of attempts: a selection-based update, then
				// a CoreTransactionService transaction with a unique GUID name, then a host
				// transaction. If all of them fail, commit and cancel do nothing.
				if (_componentUpdate == null && _designerTransaction == null)
				{
					_componentUpdate = GetComponentUpdate();

					if (_componentUpdate == null)
					{
						var transactionService = _serviceProvider.GetService(typeof(CoreTransactionService)) as CoreTransactionService;

						if (transactionService == null)
						{
							var host = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

							if (host != null)
							{
								_designerTransaction = host.CreateTransaction();
							}
						}
						else
						{
							_designerTransaction = transactionService.CreateTransaction(Guid.NewGuid().ToString());
						}
					}
				}
			}

			private void EnsureTransactionEnded()
			{
				// Only a designer transaction still open is cancelled here; a ComponentUpdate is
				// just disposed afterwards.
				if (_designerTransaction != null && !_designerTransaction.Canceled && !_designerTransaction.Committed)
				{
					_designerTransaction.Cancel();
				}
			}

			public void CommitTransaction()
			{
				if (_componentUpdate != null || _designerTransaction != null)
				{
					if (_designerTransaction != null)
					{
						_designerTransaction.Commit();
					}
					else
					{
						_componentUpdate.Commit();
					}
				}
			}

			public void CancelTransaction()
			{
				if (_componentUpdate != null || _designerTransaction != null)
				{
					if (_designerTransaction != null)
					{
						_designerTransaction.Cancel();
					}
					else
					{
						_componentUpdate.Rollback();
					}
				}
			}

			private void Dispose(bool disposing)
			{
				if (disposing)
				{
					EnsureTransactionEnded();
					_designerTransaction = null;
					if (_componentUpdate != null)
					{
						_componentUpdate.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Holds a single host transaction, opened in the constructor. Dispose commits it if it is
		/// still open, so edits made when no dialog was shown are kept.
		/// </summary>
		private sealed class SimpleTransactionManager : ITransactionManager
		{
			private DesignerTransaction _transaction;

			public SimpleTransactionManager(IServiceProvider serviceProvider)
			{
				var host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
				_transaction = host?.CreateTransaction();
			}

			public void Dispose()
			{
				if (_transaction != null)
				{
					CommitTransaction();
					_transaction = null;
				}
			}

			public void CommitTransaction()
			{
				// The state check makes repeated commit or cancel calls harmless.
				if (_transaction != null && !_transaction.Committed && !_transaction.Canceled)
				{
					_transaction.Commit();
				}
			}

			public void CancelTransaction()
			{
				if (_transaction != null && !_transaction.Committed && !_transaction.Canceled)
				{
					_transaction.Cancel();
				}
			}
		}
	}

	/// <summary>
	/// Event arguments containing information about step change events, including the steps see as
	/// Old and New.
	/// </summary>
	public sealed class StepChangedEventArgs : EventArgs
	{
		private readonly WizardStep _oldStep;
		private readonly WizardStep _newStep;

		/// <summary>
		/// Both steps are stored as given; neither is checked for null.
		/// </summary>
		public StepChangedEventArgs(WizardStep oldStep, WizardStep newStep)
		{
			_oldStep = oldStep;
			_newStep = newStep;
		}

		public WizardStep OldStep => _oldStep;

		public WizardStep NewStep => _newStep;
	}
}
