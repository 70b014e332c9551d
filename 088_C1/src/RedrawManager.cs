using System.Windows.Forms;

/// <summary>
/// Keeps a custom-framed RibbonForm's frame painted in step with the window: while attached, every change of
/// activation or bounds repaints the form (its caption and border are drawn by the form itself), and detaching
/// repaints it once more in the plain state. Written from RibbonForm's calls.
/// </summary>
internal class RedrawManager
{
	private Form _form;
	private bool _attached;
	private bool _active;

	internal RedrawManager(Form form)
	{
		_form = form;
	}

	/// <summary>True while the frame follows the window.</summary>
	internal bool IsAttached
	{
		get { return _attached; }
	}

	/// <summary>Set when attaching has to wait (for the next non-client paint or the end of an animation).</summary>
	internal bool AttachPending { get; set; }

	internal void Attach(bool active)
	{
		AttachPending = false;
		if (_form == null || !_form.IsHandleCreated)
			return;
		_attached = true;
		_active = active;
		Redraw();
	}

	internal void Detach()
	{
		AttachPending = false;
		if (!_attached)
			return;
		_attached = false;
		Redraw();
	}

	/// <summary>Detaches for good: the form is being disposed.</summary>
	internal void Release()
	{
		Detach();
		_form = null;
	}

	internal void SetActive(bool active)
	{
		if (!_attached || _active == active)
			return;
		_active = active;
		Redraw();
	}

	internal void UpdateBounds()
	{
		if (_attached)
			Redraw();
	}

	private void Redraw()
	{
		if (_form != null && _form.IsHandleCreated && !_form.IsDisposed)
			_form.Invalidate(true);
	}
}
