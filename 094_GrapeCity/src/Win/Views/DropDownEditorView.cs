/*
 * Drop-down editor view for use inside a combo editor's drop-down frame. It supplies an
 * accessibility object, draws the caret so it doesn't paint over the container's size grip, and
 * decides when a tap or press-and-hold shows the touch toolbar instead of normal mouse handling.
 * OwnerElement links the view back to the element that owns the frame. The touch checks use it to
 * reach the EditBase whose device type tells whether input came from touch. Tap handling converts
 * the click to a line position, then tests whether it falls inside the current selection.
 */
using System;
using static GrapeCity.Win.MultiTouch.User32;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Core;
using GrapeCity.Win.Views.Documents;
using GrapeCity.Win.Spread.InputMan.CellType;
using StringHelper = GrapeCity.Framework.Spread.InputMan.CellType.StringHelper;

namespace GrapeCity.Win.Views
{
	internal partial class DropDownEditorView : EditorView
	{
		protected override AccessibleObject CreateAccessibleInstance()
		{
			return new DropDownEditorViewAccessibleObject(this);
		}

		private Rectangle GetContainerSizeGripBounds()
		{
			FrameElementContainer container = this.Container as FrameElementContainer;
			if (container == null)
			{
				return Rectangle.Empty;
			}
			else
			{
				return container.GetSizeGripBounds();
			}
		}

		private Region GetContainerSizeGripRegion()
		{
			FrameElementContainer container = this.Container as FrameElementContainer;
			// Without a FrameElementContainer a fresh Region is returned; UpdateCaret disposes
			// whichever region it gets.
			if (container == null)
			{
				return new Region();
			}
			else
			{
				return container.GetSizeGripRegion();
			}
		}

		/// <summary>
		/// Reports the view as a text field, adding Protected when a password is in use and
		/// ReadOnly when the view is read-only.
		/// </summary>
		private class DropDownEditorViewAccessibleObject : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control.FrameworkControlAccessibleObject
		{
			public DropDownEditorViewAccessibleObject(DropDownEditorView editorView)
				: base(editorView)
			{
			}

			private DropDownEditorView EditorView
			{
				get { return Owner as DropDownEditorView; }
			}

			public override AccessibleStates State
			{
				get
				{
					AccessibleStates states = base.State;
					if (this.EditorView.UsePassword())
					{
						states |= AccessibleStates.Protected;
					}
					if (this.EditorView.ReadOnly)
					{
						states |= AccessibleStates.ReadOnly;
					}
					return states;
				}
			}

			public override string Value
			{
				get
				{
					// Password text is never exposed: reading Value throws instead, while setting
					// it still writes Text.
					if (this.EditorView.UsePassword())
					{
						throw new UnauthorizedAccessException();
					}
					return this.EditorView.Text;
				}
				set { this.EditorView.Text = value; }
			}

			public override AccessibleRole Role
			{
				get { return AccessibleRole.Text; }
			}
		}

		#region Caret

		protected override void UpdateCaret()
		{
			// Only a view holding focus updates the caret; others leave it as it is.
			if (!ContainsFocus)
			{
				return;
			}
			Rectangle caretRect = GetCaretRectangle();
			// Moves the caret from document coordinates into view coordinates by adding the
			// padding and subtracting Zoom's left and top offsets.
			caretRect.Offset(Padding.Left - Zoom.Left, Padding.Top - Zoom.Top);
			// A zero-height caret, or one outside the horizontal band between the paddings, is
			// hidden by clearing its face and position.
			if (caretRect.Height == 0 ||
				caretRect.Left < Padding.Left ||
				caretRect.Left > Width - Padding.Right)
			{
				Caret.CaretFace = null;
				Caret.CartPosition = Point.Empty;
			}
			else
			{
				Rectangle sizeGripRectangle = GetContainerSizeGripBounds();
				sizeGripRectangle = RectangleContainerToVisual(sizeGripRectangle);
				// When the caret overlaps the size grip it becomes a bitmap with the grip's area
				// left unpainted, so the grip stays visible over it.
				if (sizeGripRectangle.IntersectsWith(caretRect))
				{
					Region sizeGripRegion = GetContainerSizeGripRegion();
					Bitmap bitmap = new Bitmap(caretRect.Width, caretRect.Height);
					bitmap.MakeTransparent();
					using (Graphics g = Graphics.FromImage(bitmap))
					{
						#region 定位剪裁区
						Rectangle caretContainerRectangle = RectangleVisualToContainer(caretRect);
						// The translation maps container coordinates into the bitmap, and the grip
						// region is shifted by the view's container origin before it is excluded
						// from the white fill.
						g.TranslateTransform(-caretContainerRectangle.X, -caretContainerRectangle.Y);
						Point visualGlobalPosition = PointVisualToContainer(Point.Empty);
						sizeGripRegion.Translate(-visualGlobalPosition.X, -visualGlobalPosition.Y);
						g.ExcludeClip(sizeGripRegion);
						#endregion
						g.FillRectangle(System.Drawing.Brushes.White, caretContainerRectangle);
					}
					Caret.CaretFace = new ImageCaretFace(bitmap);
					Caret.CartPosition = caretRect.Location;
					// The grip region is disposed once clipping is done; the bitmap now belongs to
					// the ImageCaretFace.
					sizeGripRegion.Dispose();
				}
				else
				{
					Caret.CartPosition = caretRect.Location;
					Caret.CaretFace = new BlockCaretFace(caretRect.Width, caretRect.Height);
				}
				// The IME helper follows the caret only while it is visible.
				_imeAssistant.WorkArea = ClientRectangle;
				_imeAssistant.Position = caretRect.Location;
			}
			// The selection gripper is shown only when the owner element's container is a WinForms
			// Control.
			if (OwnerElement != null)
			{
				System.Windows.Forms.Control control = OwnerElement.Container as System.Windows.Forms.Control;
				if (control != null)
				{
                    ShowSelectionGripper();
				}
			}
		}

		#endregion
		#region OwnerView

		public IElement OwnerElement
		{
			get
			{
				// Null unless the view sits in a ComboEditorView.DropDownEditorFrame; the touch
				// checks use this to reach the EditBase.
				ComboEditorView.DropDownEditorFrame editorFrame = Container as ComboEditorView.DropDownEditorFrame;
				if (editorFrame == null)
					return null;
				else
					return editorFrame.InnerOwner;
			}
		}

		#endregion 
	}

	#region Touch

	internal partial class DropDownEditorView
	{
		protected override ContextMenuStrip SystemTouchContextMenuStrip
		{
			get
			{
				// -----------------------------------------------
				// We don't use default touch context menu 
				// So we always return null
				// -----------------------------------------------
				return null;
			}
		}
		protected override bool CanShowTouchToolBarWhenTap()
		{
			System.Windows.Forms.Control control = Container as System.Windows.Forms.Control;
			IElement ownerElement = OwnerElement;
			var editBase = ownerElement != null ? ownerElement.Container as EditBase : null;
			// True only when the frame is an enabled, focused Control, the owning EditBase last
			// received touch input, and the toolbar isn't switched off.
			if (control == null || editBase == null)
			{
				return false;
			}
			if (!control.Enabled ||
				!control.Focused ||
				editBase.DeviceType != MessageDeviceType.Touch ||
				ShowTouchToolBar == TouchToolBarDisplayOptions.None)
			{
				return false;
			}
			return true;
		}

		protected override bool CanShowTouchToolBarWhenTap(LinePosition position)
		{
			if (!CanShowTouchToolBarWhenTap())
			{
				return false;
			}

			TextRange lineRange = Document.GetLineRange(position.LineIndex);
			// Absolute char index is the line start plus the offset within the line.
			int charIndex = lineRange.Start + position.CharPosition;
			// With NewLineLength 2, an index of 10 after a line break becomes 8.
			if (Document.MultiLine &&
				Document.IsBefore(StringHelper.NewLine, charIndex) &&
				position.CharPosition > 0)
			{
				// The end of line NewLine not include 
				charIndex -= StringHelper.NewLineLength;
			}

			// Min and max normalise a backward selection; with start 7 and end 3, indices 3 to 6
			// count and 7 doesn't.
			int selectionStart = Math.Min(Document.SelectionStart, Document.SelectionEnd);
			int selectionEnd = Math.Max(Document.SelectionStart, Document.SelectionEnd);
			// right open interval
			if (selectionStart <= charIndex && charIndex < selectionEnd)
			{
				return true;
			}
			return false;
		}

		protected override void ProcessMouseLeftButtonClick(MouseEventArgs e)
		{
			LinePosition pos = Document.PixelToPosition(PointViewPortToLogicalView(new Point(e.X, e.Y)));

			bool showTouchToolBar = false;
			// A tap inside the selection shows the toolbar only when TapSelection is among the
			// display flags.
			if (CanShowTouchToolBarWhenTap(pos) &&
				(ShowTouchToolBar & TouchToolBarDisplayOptions.TapSelection) == TouchToolBarDisplayOptions.TapSelection)
			{
				showTouchToolBar = true;
			}
			// Ctrl state comes from the container keyboard; the toolbar takes precedence over a
			// ctrl-click, which takes precedence over a plain mouse down.
			bool ctrlPressed = ((Keys)Container.Keyboard.Modifiers & Keys.Control) != 0;

			if (showTouchToolBar)
			{
				TouchToolBarHelper.ShowTouchToolBarInSuitablePosition(e.Location, TouchToolBar, TouchToolBar.OwnerControl);
			}
			else if (ctrlPressed)
			{
				this.IsCtrlClick = true;
				Execute(ProcessCtrlClick(pos));
			}
			else
			{
				Execute(ProcessMouseDown(pos));
			}
		}
		protected override bool CanProcessPreviewContextMenuPopupInBase(
			ContextMenuPopupEventArgs e,
			ElementMessageContext context)
		{
			// Returning false with both Handled flags set keeps the base class from processing the
			// popup after the toolbar is shown; true lets the base handle it.
			if (CanShowTouchToolBarWhenTap() &&
				(ShowTouchToolBar & TouchToolBarDisplayOptions.PressAndHold) == TouchToolBarDisplayOptions.PressAndHold)
			{
				// Apply Touch PressAndHold to show right click menu.
				TouchToolBarHelper.ShowTouchToolBarInSuitablePosition(e.Location, TouchToolBar, TouchToolBar.OwnerControl);
				context.Handled = true;
				e.Handled = true;
				return false;
			}
			return true;
		}
	}
	#endregion
}
