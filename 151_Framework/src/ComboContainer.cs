using System;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.Framework.Views;
using ControlBase = GrapeCity.Framework.Views.Controls.ControlBase;

/// <summary>
/// ComboContainer 表示一个可以折叠收合的元素，类似于Windows中的ComboBox。
/// </summary>
internal class ComboContainer : ControlBase {

	#region Fields.......

	private DropDownHolder _holder;
	private bool _syncDataWhenCloseDialog;
	#endregion

	#region Constructor.......

	/// <summary>
	/// 构造对象ComboContainer，初始化各项成员变量。
	/// </summary>
	public ComboContainer() {
	}
	#endregion

	#region Overridable Methods......

	/// <summary>
	/// Disposes the element.
	/// </summary>
	/// <param name="disposing">Specify whether called from Dispose method or Finalizer</param>
	protected override void Dispose(bool disposing) {
		// Test the field, not Holder, so disposal never creates a drop-down holder only to unhook
		// it.
		if (disposing && _holder != null) {
			this.OnHolderDisposing(EventArgs.Empty);
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// 获取DropDownHolder的对象。
	/// </summary>
	protected DropDownHolder Holder {
		get {
			if(_holder == null) {
				_holder = this.CreateDropDownHolder();

				// A subclass override returning null fails here, on first access, rather than
				// later on use.
				if (_holder == null) {
					throw new ArgumentNullException("Holder", "Holder of the ComboContainer can not be null.");
				}

				// _holder is assigned before this call, so OnHolderCreated can read Holder without
				// re-entering creation. Event handlers are attached once, when the holder is first
				// created.
				this.OnHolderCreated(EventArgs.Empty);
			}
			return _holder;
		}
		set {
			// Setting the holder skips OnHolderCreated, so a holder assigned here does not get the
			// open and close events forwarded.
			_holder = value;
		}
	}

	/// <summary>
	/// 指定当前的元素是否显示阴影。
	/// </summary>
	public bool ShowDropDownShadow {
		get {
			return Holder.ShowShadow;
		}
		set {
			Holder.ShowShadow = value;
		}
	}

	private IElement _droppedElement;

	/// <summary>
	/// 获取要展开的元素类。
	/// </summary>
	protected IElement DroppedDownElement {
		get {
			if(_droppedElement == null) {
				// Created once on first access and cached; later calls return the same element.
				_droppedElement = this.CreateDropDownElement();
				if (_droppedElement == null) {
					throw new ArgumentNullException("Dropped element can not be null");
				}
			}
			return _droppedElement;
		}
	}

	/// <summary>
	/// 是否正在展开
	/// </summary>
	public bool IsDropped {
		get {
			// Read the field, not Holder, so asking whether the panel is open never creates a
			// holder; with no holder the answer is false.
			return _holder != null && _holder.DroppedDown;
		}
	}

	/// <summary>
	/// 指定是否在退出展开状态时，将展开的元素里的数据同步到当前元素，默认为false
	/// </summary>
	protected bool SyncDataWhenCloseDialog {
		get {
			return _syncDataWhenCloseDialog;
		}
		set {
			_syncDataWhenCloseDialog = value;
		}
	}
	/// <summary>
	/// Performs the drop down.
	/// </summary>
	public virtual void PerformDropDown() {
		Holder.Show(this.DroppedDownElement);
	}

	/// <summary>
	/// Performs the close up.
	/// </summary>
	public virtual void PerformCloseUp() {
		PerformCloseUp(false);
	}

	/// <summary>
	/// Performs the close up.
	/// </summary>
	public virtual void PerformCloseUp(bool syncDataWhenCloseDialog) {
		// The flag is stored before hiding so closing and closed handlers raised by Hide can read
		// it.
		_syncDataWhenCloseDialog = syncDataWhenCloseDialog;
		Holder.Hide();
	}

	/// <summary>
	/// Creates the drop down element.
	/// </summary>
	/// <returns>IElement object.</returns>
	protected virtual IElement CreateDropDownElement() {
		// Subclasses must override this; DroppedDownElement throws if this returns null.
		return null;
	}

	/// <summary>
	/// Creates the drop down holder.
	/// </summary>
	/// <returns>DropDownHolder object.</returns>
	protected virtual DropDownHolder CreateDropDownHolder() {
		return new DropDownHolder(this);
	}

	/// <summary>
	/// Sets the drop down direction.
	/// </summary>
	/// <param name="dir">Direction of dropdown</param>
	/// <param name="align">Alignment of dropdown</param>
	protected void SetDropDownDirection(DropDownDirection dir, DropDownAlignment align) {
		DropDownHolder holder = this.Holder;
		holder.Direction = dir;
		holder.Alignment = align;
	}

	/// <summary>
	/// Handle the DropDownHolderCreated and register events
	/// </summary>
	/// <param name="e">EventArgs</param>
	protected virtual void OnHolderCreated(EventArgs e) {
		DropDownHolder holder = this.Holder;
		holder.ComboBoxHolderOpening += new CancelEventHandler(this.OnDropDownHolderOpening);
		holder.ComboBoxHolderOpened += new EventHandler(OnDropDownHolderOpened);
		holder.ComboBoxHolderClosing += new CancelEventHandler(this.OnDropDownHolderClosing);
		holder.ComboBoxHolderClosed += new EventHandler(OnDropDownHolderClosed);
	}

	/// <summary>
	/// Handle the DropDownHolderDisposing event and unregister the events
	/// </summary>
	/// <param name="e">EventArgs</param>
	protected virtual void OnHolderDisposing(EventArgs e) {
		DropDownHolder holder = this.Holder;
		// New delegates built from the same target and method compare equal, so these removals
		// detach the handlers added in OnHolderCreated.
		holder.ComboBoxHolderOpening -= new CancelEventHandler(this.OnDropDownHolderOpening);
		holder.ComboBoxHolderOpened -= new EventHandler(OnDropDownHolderOpened);
		holder.ComboBoxHolderClosing -= new CancelEventHandler(this.OnDropDownHolderClosing);
		holder.ComboBoxHolderClosed -= new EventHandler(OnDropDownHolderClosed);
	}

	/// <summary>
	/// OnHolderOpening
	/// </summary>
	/// <param name="e">CancelEventArgs</param>
	protected virtual void OnHolderOpening(CancelEventArgs e) {
	}

	/// <summary>
	/// OnHolderOpened
	/// </summary>
	/// <param name="e">EventArgs</param>
	protected virtual void OnHolderOpened(EventArgs e) {
	}

	/// <summary>
	/// OnHolderClosing
	/// </summary>
	/// <param name="e">CancelEventArgs</param>
	protected virtual void OnHolderClosing(CancelEventArgs e) {
	}

	/// <summary>
	/// OnHolderClosed
	/// </summary>
	/// <param name="e">EventArgs</param>
	protected virtual void OnHolderClosed(EventArgs e) {
	}

	/// <summary>
	/// Handle KeyEvent here
	/// </summary>
	/// <param name="args">KeyEventArgs</param>
	/// <param name="ds">RoutingContext</param>
	protected override void OnPreviewKeyDown(KeyEventArgs args, RoutingContext ds) {
		// F4, Alt+Up and Alt+Down all toggle the panel. Closing this way keeps the panel's data
		// (sync true).
		if (args.KeyData == Keys.F4 || args.KeyData == (Keys.Alt | Keys.Up) || args.KeyData == (Keys.Alt | Keys.Down)) {
			if (this.IsDropped) {
				this.PerformCloseUp(true);
			}
			else {
				this.PerformDropDown();
			}
			ds.Handled = true;
		}
		else if (args.KeyData == Keys.Escape && this.IsDropped) {
			this.PerformCloseUp(false);
			ds.Handled = true;
		}

		// The base handler runs even when the key was handled here, so it still sees every key.
		base.OnPreviewKeyDown(args, ds);
	}
	#endregion

	#region Event Handler.......

	private void OnDropDownHolderOpening(object sender, CancelEventArgs e) {
		OnHolderOpening(e);
	}

	private void OnDropDownHolderOpened(object sender, EventArgs e) {
		OnHolderOpened(e);
	}

	private void OnDropDownHolderClosing(object sender, CancelEventArgs e) {
		OnHolderClosing(e);
	}

	private void OnDropDownHolderClosed(object sender, EventArgs e) {
		OnHolderClosed(e);
	}
	#endregion
}
