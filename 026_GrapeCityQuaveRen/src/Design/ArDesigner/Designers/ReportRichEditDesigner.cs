/*
 * Provides design-time editing for a report RichTextBox control through one shared
 * RichTextDesignTime editor, and loads RTF or HTML content from a file through a designer verb.
 * OpenDesigner starts an edit session only while the control is the primary selection.
 * OpenDesignSurface places the shared editor over the control in device coordinates and subscribes
 * to the surface's zoom and scroll events and to the editor's Leave event, so the editor follows
 * the surface. CloseDesigner and CloseImmediate remove those subscriptions, deactivate the editor
 * and raise Closing with Save or Cancel. A selection change, a move or resize, or focus leaving
 * the editor ends the session.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.SectionReportModel;
using DesignTime = GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.RichTextBoxWizard;
using Designer = System.Windows.Forms.Design.ControlDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	internal class ReportRichEditDesigner : ReportControlDesigner, ISupportsActivation
	{
		#region static members

		/// <summary>
		/// Every instance of this designer shares one editor, which the RichTextDesignTime getter
		/// creates on first read. Because the editor is shared, the close methods act only when its
		/// Control is this designer's RichTextBox, so one designer cannot end another's session.
		/// </summary>
		static RichTextDesignTime __richTextDesignTime = null;
		internal static RichTextDesignTime RichTextDesignTime
		{
			get
			{
				if (__richTextDesignTime == null)
					__richTextDesignTime = new RichTextDesignTime();
				return __richTextDesignTime;
			}
		}

		#endregion

		#region internal members

		/// <summary>
		/// Reads the backing field directly, so it stays null until the static getter has run once;
		/// Initialize triggers that.
		/// </summary>
		internal RichTextDesignTime DesignTime
		{
			get
			{
				return __richTextDesignTime;
			}
		}

		#endregion

		private DesignerVerbCollection _verbs;
		ISelectionService _selectionService = null;
		IComponentChangeService _changeService = null;
		DesignSurfaceView _designSurfaceView = null;
		GrapeCity.QuaveRen.SectionReportModel.RichTextBox _richTextBox = null;

		public event EventHandler SelectionChanged;

		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The verb list is built once and cached: the load-file verb comes first, followed
				// by any verbs from the base designer.
				if (_verbs == null)
				{
					DesignerVerb rtfFileLoader = new DesignerVerb(CommonResources.rtfLoadFile, new EventHandler(OnLoadFile));
					_verbs = new DesignerVerbCollection(new DesignerVerb[] { rtfFileLoader });
					if (base.Verbs != null && base.Verbs.Count > 0)
					{
						_verbs.AddRange(base.Verbs);
					}
				}
				return _verbs;
			}
		}

		/// <summary>
		/// IsEditMode, the selection handler and OnLeaveEditBox all read PrimarySelection from the
		/// selection service obtained here.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			_richTextBox = component as GrapeCity.QuaveRen.SectionReportModel.RichTextBox;
			_selectionService = (component.Site.GetService(typeof(ISelectionService)) as ISelectionService);
			_selectionService.SelectionChanged += new EventHandler(selectionService_SelectionChanged);
			_changeService = (component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService);
			if (_changeService != null)
			{
				_changeService.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
			}
			if (RichTextDesignTime != null)
				RichTextDesignTime.SelectionChanged += new EventHandler(OnSelectionChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Cancelling an active session first removes its zoom, scroll and Leave handlers
				// before the service subscriptions are dropped.
				CloseImmediate();
				if (RichTextDesignTime != null)
					RichTextDesignTime.SelectionChanged -= new EventHandler(OnSelectionChanged);
				if (_selectionService != null)
				{
					_selectionService.SelectionChanged -= new EventHandler(selectionService_SelectionChanged);
				}
				if (_changeService != null)
				{
					_changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
				}
			}
			base.Dispose(disposing);
		}

		private void OnLoadFile(object sender, EventArgs e)
		{
			// The method returns without doing anything if the UI service, the control or its site
			// is missing.
			IUIServiceEx uis = GetService(typeof(IUIServiceEx)) as IUIServiceEx;
			if (uis == null)
				return;
			if (_richTextBox == null)
				return;
			if (((IComponent)_richTextBox).Site == null)
				return;

			OpenFileDialog fileDlg = new OpenFileDialog();
			fileDlg.DefaultExt = "*.rtf";
			fileDlg.Filter = CommonResources.ReportRichEditDesigner_OpenFileFilter;
			if (uis.ShowDialog(fileDlg) != DialogResult.OK)
				return;
			RichTextType rtfType = GrapeCity.QuaveRen.SectionReportModel.RichTextBox.DetectType(fileDlg.FileName);
			// The editor is closed when the file is HTML, or when the file is not HTML but the
			// editor is in HTML mode. Editing continues only when neither the file nor the editor
			// is HTML.
			if (IsEditMode)
			{
				//Close edit-time
				if (rtfType == RichTextType.Html
					|| rtfType != RichTextType.Html && RichTextDesignTime.IsHtml)
					RichTextDesignTime.Deactivate();
			}

			// This is evaluated again because the step above may have deactivated the editor. In
			// that case the file is loaded through the change-notification path instead of
			// straight into the active editor.
			if (IsEditMode)
			{
				_richTextBox.LoadFile(fileDlg.FileName);
			}
			else
			{
				IComponentChangeService changeService = ((IComponent)_richTextBox).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

				System.ComponentModel.PropertyDescriptor propRef = TypeDescriptor.GetProperties((object)_richTextBox)["RTF"];
				System.ComponentModel.PropertyDescriptor propHTML = TypeDescriptor.GetProperties((object)_richTextBox)["Html"];

				// Loading one format replaces the other, so both RTF and Html are reported. The
				// property that does not match the file's type is reported first; for an HTML file
				// the order is RTF, then Html.
				if (changeService != null)
				{
					changeService.OnComponentChanging(_richTextBox, (rtfType == RichTextType.Html) ? propRef : propHTML);
					changeService.OnComponentChanging(_richTextBox, (rtfType == RichTextType.Html) ? propHTML : propRef);
				}

				_richTextBox.LoadFile(fileDlg.FileName);

				if (changeService != null)
				{
					changeService.OnComponentChanged(_richTextBox, (rtfType == RichTextType.Html) ? propRef : propHTML, null, null);
					changeService.OnComponentChanged(_richTextBox, (rtfType == RichTextType.Html) ? propHTML : propRef, null, null);
				}

				// The report designer is refreshed so the surface redraws the control with its new
				// content.
				IDesignerHost designer = (GetService(typeof(IDesignerHost)) as IDesignerHost);
				if (designer != null)
				{
					ReportDesigner.ReportDesigner reportDesigner = designer.GetDesigner(designer.RootComponent) as ReportDesigner.ReportDesigner;
					if (reportDesigner != null)
					{
						reportDesigner.RefreshDesigner();
					}
				}

			}
		}

		public event EventHandler Opening;
		public event EventHandler<EditModeExitEventArgs> Closing;

		private bool IsEditMode
		{
			get
			{
				// This is true only while the shared editor is active and this control is the
				// primary selection.
				return RichTextDesignTime.IsActive
					&& (_selectionService.PrimarySelection == _richTextBox);
			}
		}

		void selectionService_SelectionChanged(object sender, EventArgs e)
		{
			// When selection moves away from this control, the session closes with ExitType.Save.
			if (_selectionService.PrimarySelection != _richTextBox)
			{
				CloseDesigner();
			}
		}

		/// <summary>
		/// Passes on the shared editor's selection changes, with this designer as the sender.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Any component's change is handled here. A change with no member, or a change to Bounds,
		/// Location or Size, closes the session, because the editor's placement would no longer
		/// match the control. CloseDesigner still does nothing unless this control is the one being
		/// edited.
		/// </summary>
		void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// exit edit-time
			if (RichTextDesignTime.IsActive)
			{
				if (e.Member == null)
				{
					CloseDesigner();
					return;
				}

				string propertyName = e.Member.Name;
				if (propertyName == "Bounds" || propertyName == "Location" || propertyName == "Size")
				{
					CloseDesigner();
					return;
				}
			}
		}

		private void OpenDesignSurface(Control parent)
		{
			// Nothing happens unless the parent is a DesignSurfaceView and the editor is not
			// already active.
			_designSurfaceView = parent as DesignSurfaceView;
			if (_designSurfaceView == null)
				return;
			RichTextDesignTime richBox = RichTextDesignTime;
			if (!richBox.IsActive)
			{
				// The zoom is set before the target is assigned, so the editor uses the surface's
				// scale from the start.
				richBox.SetZoom(_designSurfaceView.Zoom);
				richBox.SetTarget(_richTextBox, parent, GetBoundsInDevice());
				// The editor opens in Html mode only when the control has non-empty Html;
				// otherwise, including when there is no control, it opens in Rtf mode.
				RichTextType rtfType = _richTextBox == null || string.IsNullOrEmpty(_richTextBox.Html) ? RichTextType.Rtf : RichTextType.Html;
				richBox.Activate(rtfType);
				_designSurfaceView.OnZoomChanged += OnZoomChanged;
				_designSurfaceView.Scroll += OnScrollChanged;
				richBox.EditBox.Leave += OnLeaveEditBox;
			}
		}

		/// <summary>
		/// Converts the control's bounds from inches to device units. Its top-left and bottom-right
		/// corners are then mapped through LocalToScreen using the SectionSurface of the control's
		/// parent section. If no surface matches, the rectangle is returned in device units without
		/// that mapping.
		/// </summary>
		private Rectangle GetBoundsInDevice()
		{
			System.Drawing.RectangleF selectionRectangle = _richTextBox.Bounds;
			Section section = Control.Parent as Section;
			selectionRectangle = DataDynamics.Globalization.Globals.InchesToDevice(selectionRectangle);

			foreach (IDesignSurfaceItem siItem in this._designSurfaceView.Items)
			{
				if (siItem is SectionSurface && (siItem as SectionSurface).Section == section)
				{
					Point pLeftTop = _designSurfaceView.LocalToScreen(siItem, Point.Round(selectionRectangle.Location));
					Point pRightBottom = _designSurfaceView.LocalToScreen(siItem, Point.Round(new PointF(selectionRectangle.Right, selectionRectangle.Bottom)));

					selectionRectangle = RectangleF.FromLTRB(pLeftTop.X, pLeftTop.Y, pRightBottom.X, pRightBottom.Y);
					break;
				}
			}
			return Rectangle.Round(selectionRectangle);
		}

		#region scroll pane;

		private void OnScrollChanged(object sender, EventArgs e)
		{
			RichTextDesignTime richBox = RichTextDesignTime;
			Section section = Control.Parent as Section;

			// The editor is repositioned only while a session is active and the control sits in a
			// Section.
			if (richBox != null && richBox.IsActive && richBox.EditBox != null && section != null)
			{
				richBox.EditBox.Bounds = GetBoundsInDevice();
			}
		}

		#endregion

		#region zoom

		void OnZoomChanged(object sender, EventArgs e)
		{
			RichTextDesignTime richBox = RichTextDesignTime;
			Section section = Control.Parent as Section;

			if (richBox != null && richBox.IsActive && richBox.EditBox != null && section != null)
			{
				// The editor's zoom is updated before its bounds are recomputed, and then its
				// ZoomFactor is set to the surface's zoom.
				richBox.SetZoom(_designSurfaceView.Zoom);
				richBox.EditBox.Bounds = GetBoundsInDevice();
				richBox.EditBox.ZoomFactor = _designSurfaceView.Zoom;
			}
		}

		#endregion

		private bool _suppressLostFocus = false;
		/// <summary>
		/// This property can only be written. While it is true, the editor losing focus does not
		/// end the session.
		/// </summary>
		public bool SuppressExit
		{
			set
			{
				_suppressLostFocus = value;
			}
		}
		#region OnLeaveEditBox

		/// <summary>
		/// When the editor loses focus, the session closes with Save unless the control is still
		/// the primary selection or exits are being suppressed.
		/// </summary>
		void OnLeaveEditBox(object sender, EventArgs e)
		{
			if (_selectionService.PrimarySelection == _richTextBox || _suppressLostFocus)
				return;
			CloseDesigner();
		}

		#endregion

		internal override IWizardNavigator CreateWizardCore()
		{
			return GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.RichTextBoxWizard.CreateWizard(this);
		}

		#region ISupportChangePreview Members

		public void OpenDesigner(Control parent, IControlItem controlItem)
		{
			// Opening is raised whenever the control is the primary selection, even if
			// OpenDesignSurface then does nothing because the parent is not a DesignSurfaceView or
			// the editor is already active.
			if (_selectionService.PrimarySelection == _richTextBox)
			{
				OnOpening();
				OpenDesignSurface(parent);
			}
		}

		/// <summary>
		/// This commits the session: the editor is closed through Deactivate and ExitType.Save is
		/// reported.
		/// </summary>
		public void CloseDesigner()
		{
			RichTextDesignTime richBox = RichTextDesignTime;
			if (richBox.IsActive && richBox.Control == _richTextBox)
			{
				if (_designSurfaceView != null)
				{
					_designSurfaceView.OnZoomChanged -= OnZoomChanged;
					_designSurfaceView.Scroll -= OnScrollChanged;
				}
				richBox.EditBox.Leave -= OnLeaveEditBox;
				richBox.Deactivate();
				OnClosing(ExitType.Save);
			}
		}

		/// <summary>
		/// This discards the session: the editor is closed through DeactivateImmediate and
		/// ExitType.Cancel is reported. Dispose uses this path.
		/// </summary>
		public void CloseImmediate()
		{
			RichTextDesignTime richBox = RichTextDesignTime;
			if (richBox.IsActive && richBox.Control == _richTextBox)
			{
				if (_designSurfaceView != null)
				{
					_designSurfaceView.OnZoomChanged -= OnZoomChanged;
					_designSurfaceView.Scroll -= OnScrollChanged;
				}
				richBox.EditBox.Leave -= OnLeaveEditBox;
				richBox.DeactivateImmediate();
				OnClosing(ExitType.Cancel);
			}
		}

		private void OnOpening()
		{
			if (Opening != null)
			{
				Opening(this, EventArgs.Empty);
			}
		}
		private void OnClosing(ExitType type)
		{
			if (Closing != null)
			{
				Closing(this, new EditModeExitEventArgs(_richTextBox, type));
			}
		}
		#endregion
		#region ISupportsActivation Members

		/// <summary>
		/// This reports the shared editor's state, not whether this particular control is being
		/// edited.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return __richTextDesignTime.IsActive;
			}
		}

		#endregion
	}
}
