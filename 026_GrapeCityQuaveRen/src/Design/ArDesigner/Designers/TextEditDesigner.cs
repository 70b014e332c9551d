/*
 * Designer for report text controls that opens a TextBoxExt over the control on the design surface
 * for in-place editing. OpenDesigner proceeds only for the primary selection, when the designer is
 * not already open and the control sits in a Section on a DesignSurfaceView. It then places the
 * box in surface coordinates and subscribes to selection, component-change, zoom, scroll and
 * editor events. While open, text, font and alignment changes are written to the control item, and
 * zoom or scroll repositions the box. CloseDesigner commits the edited text and CloseImmediate
 * discards it; both detach everything through CloseDesignSurface and then raise Closing.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.SectionReportModel;
using DrawingSize = System.Drawing.Size;
using DrawingPoint = System.Drawing.Point;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using SRM = GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	internal sealed class TextEditDesigner : ReportControlDesigner, ISupportsActivation
	{
		#region Fields 

		/// <summary>
		/// True from the end of a successful OpenDesigner until CloseDesignSurface; it blocks a
		/// second open and turns the close methods into no-ops.
		/// </summary>
		private bool _isActive;
		private TextBoxExt _editor;
		private TextControlItem _tci;
		/// <summary>
		/// Text at open time, replaced when Text changes from outside; it is written back to
		/// RealText on both commit and cancel.
		/// </summary>
		private string _originalText;
		private ISelectionService _selectionService;
		private IComponentChangeService _changeService;
		private DesignSurfaceView _designSurfaceView;

		#endregion Fields 

		#region Public Events 

		public event EventHandler SelectionChanged;
		public event EventHandler Opening;
		public event EventHandler<EditModeExitEventArgs> Closing;

		#endregion Public Events 

		#region Public Methods 

		public void OpenDesigner(Control parent, IControlItem controlItem)
		{
			// Each early return leaves the designer inactive and raises no events.
			if (_selectionService.PrimarySelection != controlItem.ReportItem)
			{
				return;
			}

			if (_isActive)
			{
				return;
			}

			_designSurfaceView = parent as DesignSurfaceView;
			if (_designSurfaceView == null)
			{
				return;
			}

			Section section = Control.Parent as Section;
			if (section == null)
			{
				return;
			}


			if (Opening != null)
			{
				Opening(this, EventArgs.Empty);
			}

			_tci = controlItem as TextControlItem;

			if (_selectionService != null)
			{
				_selectionService.SelectionChanged += OnSelectionChanged;
			}

			if (_changeService != null)
			{
				_changeService.ComponentChanged += OnComponentChanged;
			}

			// The initializer copies the item's properties before any handlers are attached, so
			// its TextAlignment assignment raises AlignmentChanged with no listener and nothing is
			// echoed back to the item.
			_editor = new TextBoxExt(_tci.ReportItem)
			{
				Bounds = RecalculateBounds(_tci.Bounds, section),
				BackColor = _tci.BackColor,
				ForeColor = _tci.ForeColor,
				Font = _tci.Font,
				Text = _tci.Text,
				RightToLeft = _tci.RightToLeft,
				TextAlignment = _tci.TextAlignment,
				WordWrap = _tci.WordWrap,
			};

			// Once the box is on the surface and focused, its Leave event closes the editor
			// through OnEditorLostFocus.
			_designSurfaceView.Controls.Add(_editor.Box);
			_editor.Box.Show();
			_editor.Box.Focus();

			_designSurfaceView.OnZoomChanged += OnZoomChanged;
			_designSurfaceView.Scroll += OnScroll;

			_editor.FontChanged += OnFontChanged;
			_editor.AlignmentChanged += OnAlignmentChanged;
			_editor.LostFocus += OnEditorLostFocus;
			_editor.TextChanged += OnTextChanged;
			_editor.SelectionChanged += BoxOnSelectionChanged;

			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);

			_originalText = _tci.Text;

			// Set last: OnTextChanged checks this flag, so text assigned during setup is not
			// written to RealText.
			_isActive = true;
		}

		private void BoxOnSelectionChanged(object sender, EventArgs eventArgs)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}

		public void CloseDesigner()
		{
			if (_isActive)
			{
				// RealText, updated live by OnTextChanged, is reset to the text at open time
				// before the edited text is assigned through Text.
				_tci.RealText = _originalText;
				_tci.Text = _editor.Text;

				CloseDesignSurface();

				OnClosing(ExitType.Save);
			}
		}

		public void CloseImmediate()
		{
			if (_isActive)
			{
				// Only the reset happens, so edits made in the box are dropped.
				_tci.RealText = _originalText;

				CloseDesignSurface();

				OnClosing(ExitType.Cancel);
			}
		}

		public bool IsActive
		{
			get { return _isActive; }
		}

		public bool SuppressExit
		{
			set
			{
				// Ignored until an editor has been created.
				if (_editor != null)
					_editor.SuppressLostFocus = value;
			}
		}

		#endregion Public Methods 

		#region Protected Methods 

		protected override void Dispose(bool disposing)
		{
			// Closes an open editor without raising Closing; it does nothing when the designer is
			// inactive.
			CloseDesignSurface();
			base.Dispose(disposing);
		}

		internal override IWizardNavigator CreateWizardCore()
		{
			if (Control is SRM.Label || Control is SRM.TextBox)
			{
				return TextEditWizard.CreateWizard(this);
			}
			else if (Control is SRM.CheckBox)
			{
				return CheckBoxWizard.CreateWizard(this);
			}
			else
			{
				return base.CreateWizardCore();
			}
		}

		#endregion Protected Methods 

		#region Public Override Methods 

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// Both services are fetched once here and reused for every later open and close.
			_selectionService = component.Site.GetService(typeof(ISelectionService)) as ISelectionService;
			_changeService = component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
		}

		#endregion Public Override Methods 

		#region Internal Properties 

		internal TextBoxExt Editor
		{
			get { return _editor; }
		}

		#endregion Internal Properties 

		#region Private Methods 

		private void OnClosing(ExitType type)
		{
			if (_tci != null)
			{
				if (Closing != null)
				{
					Closing(this, new EditModeExitEventArgs(_tci.ReportItem, type));
				}
			}
		}

		private void CloseDesignSurface()
		{
			if (_isActive)
			{
				// Cleared first, so that any nested close reached while tearing down returns at
				// once.
				_isActive = false;

				if (_selectionService != null)
				{
					_selectionService.SelectionChanged -= OnSelectionChanged;
				}
				if (_changeService != null)
				{
					_changeService.ComponentChanged -= OnComponentChanged;
				}

				_designSurfaceView.OnZoomChanged -= OnZoomChanged;
				_designSurfaceView.Scroll -= OnScroll;

				_editor.FontChanged -= OnFontChanged;
				_editor.AlignmentChanged -= OnAlignmentChanged;
				_editor.TextChanged -= OnTextChanged;
				_editor.LostFocus -= OnEditorLostFocus;
				_editor.SelectionChanged -= BoxOnSelectionChanged;

				// The box is removed from the surface only when its handle exists; the editor is
				// disposed in either case.
				if (_editor.Box.IsHandleCreated)
				{
					_designSurfaceView.Controls.Remove(_editor.Box);
				}
				_editor.Dispose();
			}
		}

		private RectangleF RecalculateBounds(RectangleF rectangle, Section section)
		{
			if (section == null)
			{
				return rectangle;
			}

			RectangleF result = RectangleF.Empty;

			// Maps the report rectangle into the SectionSurface that shows this section, then
			// converts its top-left and bottom-right corners to surface coordinates. If no surface
			// matches, the result is RectangleF.Empty.
			foreach (IDesignSurfaceItem item in _designSurfaceView.Items)
			{
				SectionSurface sectionSurface = item as SectionSurface;
				if (sectionSurface != null && sectionSurface.Section == section)
				{
					Rectangle localBounds = sectionSurface.ReportToLocal(rectangle);
					Point locationOnScreen = _designSurfaceView.LocalToScreen(item, localBounds.Location);
					Point boundsOnScreen =
						_designSurfaceView.LocalToScreen(item, new Point(localBounds.Right, localBounds.Bottom));
					result = RectangleF.FromLTRB(locationOnScreen.X, locationOnScreen.Y, boundsOnScreen.X, boundsOnScreen.Y);
					break;
				}
			}
			return result;
		}

		private void UpdateEditorBounds()
		{
			Section section = Control.Parent as Section;
			// Repositions only while open and only for controls placed in a Section.
			if (_isActive && section != null && _editor != null)
			{
				_editor.Bounds = RecalculateBounds(_tci.Bounds, section);
			}
		}

		private void OnScroll(object sender, EventArgs e)
		{
			UpdateEditorBounds();
		}

		private void OnAlignmentChanged(object sender, TextBoxExt.AlignmentChangedEventArgs e)
		{
			if (_tci != null)
			{
				// Writes back only when the value differs, so an unchanged alignment is not
				// assigned to the item again.
				if (_tci != null && _tci.TextAlignment != e.Alignment)
					_tci.TextAlignment = e.Alignment;
			}
		}

		private void OnEditorLostFocus(object sender, EventArgs e)
		{
			CloseDesigner();
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			// Mirrors each keystroke into RealText so the control shows the edit live, before it
			// is committed.
			if (_isActive)
				_tci.RealText = _editor.Text;
		}

		private void OnFontChanged(object sender, EventArgs e)
		{
			_tci.Font = _editor.Font;
		}

		private void OnZoomChanged(object sender, EventArgs e)
		{
			UpdateEditorBounds();
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (_isActive && _tci != null && e.Component == _tci.ReportItem)
			{
				if (_editor != null)
				{
					// A change not tied to a single member commits and closes the editor.
					if (e.Member == null)
					{
						CloseDesigner();
						return;
					}
					switch (e.Member.Name)
					{
						// Geometry changes commit and close rather than moving the open box.
						case "Bounds":
						case "Location":
						case "Size":
							CloseDesigner();
							return;
						case "Text":
							// An outside Text change becomes the new baseline; a value that is not
							// a string yields null.
							_originalText = e.NewValue as string;
							break;
					}
					// Copies the new value into the TextBoxExt property of the same name, such as
					// Text, Font or WordWrap; members it lacks are skipped. Setting Text here
					// feeds back into RealText through OnTextChanged.
					PropertyDescriptor pd = TypeDescriptor.GetProperties(_editor)[e.Member.Name];
					if (pd != null)
					{
						pd.SetValue(_editor, e.NewValue);
					}
				}
			}
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// Commits and closes as soon as the primary selection moves to another component.
			if (_tci != null && _tci.ReportItem != null &&
				_selectionService != null && _selectionService.PrimarySelection != _tci.ReportItem)
			{
				CloseDesigner();
			}
		}

		#endregion Private Methods 
	}
}
