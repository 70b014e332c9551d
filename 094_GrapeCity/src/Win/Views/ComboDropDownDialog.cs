/*
 * Manages a combo's drop-down frame and its cursor. The dialog creates a custom frame window,
 * attaches its mouse-move handler when the frame is initialized and detaches it when the frame is
 * destroyed, and sets the frame cursor on open and whenever the pointer leaves the frame while no
 * element holds capture. OnShowFrame subscribers are notified before the base dialog shows the
 * frame. The frame window draws in three steps: it copies its current on-screen pixels into an
 * off-screen buffer, lets the base paint into that buffer, then renders the buffer in one step. It
 * exposes its children to accessibility through a helper on the combo element.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
	internal class ComboDropDownDialog : InputComboContainer.DropDownDialog
	{
		public ComboDropDownDialog(IElement owner)
			: base(owner)
		{
		}

		#region Cursor

		internal delegate global::System.Windows.Forms.Cursor GetFrameCursorDelegate();

		public event GetFrameCursorDelegate GetFrameCursor;

		#endregion

		internal event EventHandler OnShowFrame;
		protected virtual void OnShowFrameEvent()
		{
			if (this.OnShowFrame != null)
			{
				this.OnShowFrame(this, EventArgs.Empty);
			}
		}

		#region ComboDropDownDialog

		#region Dropped 렌더링 문제 해결

		/// <summary>
		/// Nothing happens without a frame. If any handler is attached to GetFrameCursor, its
		/// result is used (with several handlers, the last one's return value); otherwise the
		/// default cursor is used.
		/// </summary>
		protected override void OnOpened(EventArgs e)
		{
			base.OnOpened(e);
			if (this.HasFrame)
			{

				{
					if (this.GetFrameCursor != null)
						this.Frame.Cursor = this.GetFrameCursor();
					else
						this.Frame.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Converts a screen point to frame client coordinates; with no frame it returns (0,0).
		/// </summary>
		internal Point PointToFrameWhenDropped(Point point)
		{
			if (this.HasFrame)
				return this.Frame.PointToClient(point);
			return Point.Empty;
		}

		//Frame의 left-bottom에 있는 sizegrip아래의 화살표를 가리는 현상
		internal void InvalidateTriangleAboveSizeGrip()
		{
			// A created handle and at least one child are needed because the first child is read
			// and only its bounds are repainted.
			if (HasFrame && Frame.IsHandleCreated && Frame.HasChildren)
			{
				var sizeGrip = Frame.Controls[0]; //the sizegrip is the owner's top child.
				if (sizeGrip.Visible)
					Frame.Invalidate(sizeGrip.Bounds);
			}
		}

		#endregion

		protected override FrameElementContainer OnCreateFrame()
		{
			return new ComboDropDownFrameWindow(this.Owner);
		}

		protected override void OnInitializeFrame()
		{
			base.OnInitializeFrame();

			var container = this.Frame;

			// Removed again in OnDestroyFrame, so a destroyed frame no longer calls back into this
			// dialog.
			container.MouseMove += this.Frame_MouseMove;
		}

		protected override void OnDestroyFrame(FrameElementContainer frame)
		{
			frame.MouseMove -= this.Frame_MouseMove;

			base.OnDestroyFrame(frame);
		}

		protected override void ShowFrame()
		{
			// Handlers run before the base shows the frame.
			this.OnShowFrameEvent();
			base.ShowFrame();
		}

		#endregion

		private void Frame_MouseMove(object sender, MouseEventArgs e)
		{
			var frameRect = new Rectangle(Point.Empty, this.Frame.Size);
			var framePoint = e.Location;

			// For example, on a 200x100 frame the location (250, 40) is outside, so the owner's
			// cursor is restored unless some element holds mouse capture.
			if (!frameRect.Contains(framePoint) && ((IElementContainer)this.Frame).Mouse.CapturedElement == null)
			{
				{
					this.Frame.Cursor = (this.Owner as ComboBaseElement).Cursor;
				}
			}
		}

		private class ComboDropDownFrameWindow : FrameElementContainer
		{
			protected override System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
			{
				return new DropDownComboBoxAccessibleObject(this);
			}

			public ComboDropDownFrameWindow(IElement owner) : base(owner)
			{
				this.SetStyle(ControlStyles.UseTextForAccessibility, false);
				// With Opaque and AllPaintingInWmPaint the background is not erased; built-in
				// double buffering is off because OnPaint buffers by itself.
				this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.Selectable | ControlStyles.Opaque | ControlStyles.UserPaint, true);
				this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				var context = BufferedGraphicsManager.Current;

				using (var buffer = context.Allocate(e.Graphics, this.ClientRectangle))
				{
					// SourceCopy (0x00CC0020): dest = source
					using (var srcGraphics = Graphics.FromHwnd(this.Handle))
					{
						var srcDC = srcGraphics.GetHdc();
						var bufferDC = buffer.Graphics.GetHdc();
						// Seeds the buffer with the window's current pixels, so areas the base
						// paint leaves untouched keep their on-screen content.
						UnsafeNativeMethods.BitBlt(bufferDC, 0, 0, this.Width, this.Height, srcDC, 0, 0, 0x00CC0020);    // SRCCOPY
						// Both device contexts are released before buffer.Graphics is used again,
						// because GDI+ cannot draw while an HDC is held.
						buffer.Graphics.ReleaseHdc(bufferDC);
						srcGraphics.ReleaseHdc(srcDC);
					}

					var innerPaintEventArgs = new PaintEventArgs(buffer.Graphics, e.ClipRectangle);
					base.OnPaint(innerPaintEventArgs);
					// Copies the finished buffer to the real surface in one operation.
					buffer.Render(e.Graphics);
				}
			}

			private class DropDownComboBoxAccessibleObject : GrapeCity.Framework.Spread.InputMan.CellType.Accessibility.GcControlAccessibleObject
			{
				public DropDownComboBoxAccessibleObject(ComboDropDownFrameWindow dropdownWindow) : base(dropdownWindow) { }
				private ComboDropDownFrameWindow DropDownWindow
				{
					get
					{
						return this.Owner as ComboDropDownFrameWindow;
					}
				}

				private ComboBaseElement ComboBaseElement
				{
					get
					{
						return this.DropDownWindow.Owner as ComboBaseElement;
					}
				}

				protected override System.Windows.Forms.AccessibleRole GetAccessibleRoleImpl()
				{
					return System.Windows.Forms.AccessibleRole.Pane;
				}

				/// <summary>
				/// The child count and the children come from the combo's list helper, so this pane
				/// exposes the list's items.
				/// </summary>
				public override int GetChildCount()
				{
					return ComboBaseElement.ComboListFrameAccessibleObjectHelper.GetChildCount(this.ComboBaseElement);
				}

				protected override System.Windows.Forms.AccessibleObject GetChildCore(int index)
				{
					return ComboBaseElement.ComboListFrameAccessibleObjectHelper.GetChild(this.ComboBaseElement, index);
				}
			}
		}

	}
}
