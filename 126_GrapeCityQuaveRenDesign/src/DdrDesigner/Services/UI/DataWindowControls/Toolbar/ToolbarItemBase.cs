/*
 * A toolbar item that pairs itself with a hosted WinForms control and keeps that control in step
 * with its own state. Parent changes move the control between the old and new toolbar's Controls
 * collections, and bounds changes resize it. Tab index, visibility and validation are forwarded to
 * the control. Clicks reach the parent's OnItemCommand only while enabled, and painting is left to
 * the parent's renderer.
 */
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls.Toolbar
{
	internal class ToolbarItemBase : ToolbarExItem
	{
		/// <summary>
		/// Lets SetVisibilitySafely pass itself to Control.Invoke so it runs again on the control's
		/// own thread.
		/// </summary>
		private delegate void SetVisibilityDelegate(bool value);

		private Image _image;
		private bool _forceFocus;

		protected const int ItemSize = 20;

		/// <summary>
		/// Creates an instance of ToolbarItemBase.
		/// </summary>
		public ToolbarItemBase()
		{
			_image = null;
		}

		internal bool ForceFocus
		{
			get { return _forceFocus; }
			set { _forceFocus = value; }
		}

		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}

		/// <summary>
		/// Either side may be null, when the item is first attached or finally detached, so the
		/// control ends up hosted only by the current toolbar.
		/// </summary>
		protected override void OnParentChanging(ToolbarEx oldParent, ToolbarEx newParent)
		{
			base.OnParentChanging(oldParent, newParent);
			if (oldParent != null)
				oldParent.Controls.Remove(Control);
			if (newParent != null)
				newParent.Controls.Add(Control);
		}

		protected override void OnBoundsChanged()
		{
			base.OnBoundsChanged();
			Control.SetBounds(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
		}

		/// <summary>
		/// Does nothing when the item has no parent or is disabled.
		/// </summary>
		internal void OnClick()
		{
			if (Parent != null && Enabled)
			{
				Parent.OnItemCommand(this);
			}
		}

		/// <summary>
		/// Parent must be set while painting, because its renderer draws the button.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			var args = new ToolbarExItemRenderArgs(Parent, e.ClipRectangle, e.Graphics, this);
			Parent.Renderer.RenderToolbarButton(args);
		}

		public override bool Focused
		{
			get { return Control.Focused; }
		}

		public override int TabIndex
		{
			get { return base.TabIndex; }
			set
			{
				base.TabIndex = value;
				Control.TabIndex = value;
			}
		}

		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				base.Visible = value;
				SetVisibilitySafely(value);
			}
		}

		/// <summary>
		/// Off the UI thread it waits while Invoke re-enters this method on the owning thread,
		/// which then sets Visible directly.
		/// </summary>
		private void SetVisibilitySafely(bool value)
		{
			if (Control.InvokeRequired)
			{
				var d = new SetVisibilityDelegate(SetVisibilitySafely);
				Control.Invoke(d, new object[] { value });
			}
			else
				Control.Visible = value;
		}

		public bool CausesValidation
		{
			get { return Control.CausesValidation; }
			set { Control.CausesValidation = value; }
		}

		/// <summary>
		/// The item disposes the image assigned through Image, so that image should not be shared
		/// with other owners.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_image != null)
				{
					_image.Dispose();
					_image = null;
				}
				if (Control != null)
					Control.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
