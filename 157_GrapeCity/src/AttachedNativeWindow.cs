/*
 * Subclasses an existing native window on behalf of an owner view. Its messages are routed through
 * the owner's container before and after default handling, and the handle is released once message
 * 0x0082 has been processed.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Win.Views;

internal class AttachedNativeWindow : NativeWindow
{
	public bool ParentNotify
	{
		get
		{
			return this._parentNotify;
		}
		set
		{
			this._parentNotify = value;
		}
	}
	public BaseView Owner
	{
		get
		{
			return this._owner;
		}
	}
	private BaseView _owner = null;
	private bool _parentNotify = true;
	public AttachedNativeWindow()
	{
	}
	public AttachedNativeWindow(IntPtr handle, BaseView owner)
	{
		if (this.Attach(handle, owner) == false) throw new System.ArgumentException();
	}
	public virtual void Dispose()
	{
		this.Detach();
	}
	public bool Attach(IntPtr handle, BaseView owner)
	{
		// Returns false and leaves the current state untouched for a handle that q.IsWindow
		// rejects; otherwise any earlier handle is released first.
		if (q.IsWindow(handle) == false) return false;
		this.Detach();
		this._owner = owner;
		this.AssignHandle(handle);
		return true;
	}
	public void Detach()
	{
		this.ReleaseHandle();
		this._owner = null;
	}
	protected override void WndProc(ref Message m)
	{
		if (m.Msg == 0x0082)
		{
			base.WndProc(ref m);
			this.Detach();
		}
		else
		{
			if (this.ParentNotify == true && this._owner != null && this._owner.Container != null)
			{
				// A true result from the pre-processing stops the message here. The owner is
				// checked again afterwards because the handling may have detached it.
				if (this._owner.Container.PreProcessNativeWindowMessage(this, ref m) == true) return;
				base.WndProc(ref m);
				if (this._owner != null && this._owner.Container != null) this._owner.Container.PostProcessNativeWindowMessage(this, ref m);
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
}
