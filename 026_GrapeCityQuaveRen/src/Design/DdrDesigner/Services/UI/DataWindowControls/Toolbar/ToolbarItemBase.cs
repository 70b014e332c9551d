using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls.Toolbar
{
	/// <summary>
	/// Provides common functonality for toolbar items including binding <see cref="Control"/> 
	/// instance to <see cref="ToolbarExItem"/> instance to behave like toolbar's item.
	/// </summary>
	internal class ToolbarItemBase : ToolbarExItem
	{
		protected const int ItemSize = 20;

		private Image _image;
		private bool _forceFocus;

		/// <summary>
		/// Initializes a new instance of <see cref="ToolbarItemBase"/> class.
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

		/// <summary>
		/// Gets or sets item's image.
		/// </summary>
		public Image Image
		{
			get
			{
				return _image;
			}

			set
			{
				_image = value;
			}
		}

		/// <summary>
		/// Performs actions needed to reparenting <see cref="Control"/> instance as well as
		/// transfer control from <paramref name="oldParent"/> to <paramref name="newParent"/>.
		/// </summary>
		protected override void OnParentChanging(ToolbarEx oldParent, ToolbarEx newParent)
		{
			// The base handler runs first, then the wrapped control is moved from the old
			// toolbar's control collection to the new one, so it is only ever hosted by the
			// toolbar that owns the item.
			base.OnParentChanging(oldParent, newParent);

			if (oldParent != null)
			{
				oldParent.Controls.Remove(Control);
			}
			if (newParent != null)
			{
				newParent.Controls.Add(Control);
			}
		}

		/// <summary>
		/// Applies item's bounds to the <see cref="Control"/> instance.
		/// </summary>
		protected override void OnBoundsChanged()
		{
			base.OnBoundsChanged();
			// The wrapped control is placed exactly over the item's bounds, so layout computed by
			// the toolbar also positions the child control.
			Control.SetBounds(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
		}

		/// <summary>
		/// Executes on item click.  
		/// </summary>
		internal void OnClick()
		{
			// Clicks on a detached or disabled item are ignored and raise no command on the
			// toolbar.
			if (Parent != null && Enabled)
			{
				Parent.OnItemCommand(this);
			}
		}

		/// <summary>
		/// Renders the item using the parent toolbar's renderer.
		/// </summary>
		/// <param name="e">Contains data for <see cref="ToolbarExItem.OnPaint"/> method</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			var args = new ToolbarExItemRenderArgs(Parent, e.ClipRectangle, e.Graphics, this);
			// Parent is not null-checked here, so painting assumes the item is already attached to
			// a toolbar.
			Parent.Renderer.RenderToolbarButton(args);
		}

		/// <summary>
		/// Gets whether item was focused.
		/// </summary>
		public override bool Focused
		{
			get { return Control.Focused; }
		}

		/// <summary>
		/// Gets or sets item's tab behaviour index
		/// </summary>
		public override int TabIndex
		{
			get
			{
				return base.TabIndex;
			}

			set
			{
				base.TabIndex = value;
				// The tab index is kept in step on both the item and its control, so keyboard
				// navigation follows the toolbar's order.
				Control.TabIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets item's visibility.
		/// </summary>
		public override bool Visible
		{
			get 
			{ 
				return base.Visible; 
			}

			set
			{
				base.Visible = value;
				SetVisibilitySafely(value);
			}
		}

		private delegate void SetVisibilityDelegate(bool value);
		private void SetVisibilitySafely(bool value)
		{
			// Visibility may be set from a non-UI thread; the call is then marshalled
			// synchronously onto the control's thread, and this method runs again there.
			if (Control.InvokeRequired)
			{
				SetVisibilityDelegate del = SetVisibilitySafely;
				Control.Invoke(del, new object[] { value });
			}
			else
			{
				Control.Visible = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the item's control causes validation.
		/// </summary>
		public bool CausesValidation
		{
			get { return Control.CausesValidation; }
			set { Control.CausesValidation = value; }
		}

		/// <summary>
		/// Releases all resources used by item.
		/// </summary>
		/// <param name="disposing">
		/// True if <see cref="Dispose(bool)"/> is called by user code; 
		/// False if it's called by Finalize method, i.e. by GC.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_image != null)
				{
					// The item owns its image and control and disposes them only on explicit
					// disposal, not during finalization.
					_image.Dispose();
					_image = null;
				}

				if (Control != null)
				{
					Control.Dispose();
				}
			}

			base.Dispose(disposing);
		}
	}
}
