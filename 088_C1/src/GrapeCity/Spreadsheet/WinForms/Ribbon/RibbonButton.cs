using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>Represents a button that can be added to the ribbon.</summary>
	public class RibbonButton : RibbonIconItem
	{
		private EventHandler<DrawItemEventArgs> _drawItem;
		private ButtonControl _button;

		#region constructors

		/// <summary>Initializes a new instance of the <see cref="RibbonButton" /> class.</summary>
		public RibbonButton()
		{
			// The native control's Tag points back to this wrapper so native events can be traced
			// to the ribbon item.
			NativeButton = new ButtonControl { Tag = this };
		}

		internal RibbonButton(string name)
			:this()
		{
			Name = name;
		}

		/// <summary>
		/// Leaves NativeButton unset, so members that read it fail until a subclass or caller
		/// assigns one.
		/// </summary>
		internal RibbonButton(bool v)
		{
		}
		#endregion constructors

		#region properties

		/// <summary>Gets or sets a value indicating whether the button owns its drawing.</summary>
		/// <value>A <b>Boolean</b> value.</value>
		[DefaultValue(false)]
		public bool OwnerDraw
		{
			get { return this.NativeButton.OwnerDraw; }
			set { this.NativeButton.OwnerDraw = value; }
		}

		/// <summary>Occurs when the button is being drawn.</summary>
		public event EventHandler<DrawItemEventArgs> DrawItem
		{
			// Only one handler is kept: adding replaces any earlier handler, and removing clears
			// it whatever handler is passed.
			add { _drawItem = value; }
			remove { _drawItem = null; }
		}

		/// <summary>Gets or sets the button text.</summary>
		/// <value>A <b>String</b> value.</value>
		[Localizable(true)]
		public string Text
		{
			get => NativeButton.Text;
			set => NativeButton.Text = value;
		}

		/// <summary>Gets or sets the button's key tip.</summary>
		/// <value>A <b>String</b> value.</value>
		[Localizable(true),DefaultValue("")]
		public string KeyTip
		{
			get { return this.NativeButton.KeyTip; }
			set { this.NativeButton.KeyTip = value; }
		}

		/// <summary>Gets or sets a value indicating whether the ComboBox item is selectable.</summary>
		/// <value>A <b>Boolean</b> value.</value>
		[DefaultValue(true)]
		public bool SelectableInListItem
		{
			get { return this.NativeButton.SelectableInListItem; }
			set { this.NativeButton.SelectableInListItem = value; }
		}

		/// <summary>Gets or sets text representation of button shortcut key which is displayed in tool tip</summary>
		/// <value>The shortcut key display string.</value>
		[DefaultValue(""),Localizable(true)]
		public string ShortcutKeyDisplayString
		{
			get { return this.NativeButton.ShortcutKeyDisplayString; }
			set { this.NativeButton.ShortcutKeyDisplayString = value; }
		}

		/// <summary>Gets or sets a button shortcut key</summary>
		/// <value>The shortcut keys.</value>
		[Localizable(true), DefaultValue(Keys.None)]
		public Keys ShortcutKeys
		{
			get { return this.NativeButton.ShortcutKeys; }
			set { this.NativeButton.ShortcutKeys = value; }
		}
		#endregion properties

		internal ButtonControl NativeButton { get => _button; set => _button = value; }
		internal sealed override C1.Win.Ribbon.ImageRibbonItem NativeIcon => NativeButton;

		/// <summary>
		/// Must mirror OnCommandNameSet; the DrawItem handler is only unhooked when a handler exists,
		/// matching the condition used on attach.
		/// </summary>
		internal sealed override void OnCommandNameCleared()
		{
			NativeButton.Click -= OnNativeClick;
			if (_drawItem != null)
			{
				NativeButton.DrawItem -= OnNativeDrawItem;
			}
		}
		/// <summary>
		/// Forwards native drawing as a Windows Forms DrawItemEventArgs with index 0 and default
		/// state, since the native event carries neither.
		/// </summary>
		private void OnNativeDrawItem(object sender, C1.Win.Ribbon.DrawItemEventArgs e)
		{
			if (_drawItem != null)
				_drawItem(this, new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, 0, DrawItemState.Default));
		}
		/// <summary>
		/// A DrawItem handler added after this runs is not hooked to the native button until events
		/// are attached again.
		/// </summary>
		internal override void OnCommandNameSet()
		{
			NativeButton.Click += OnNativeClick;
			if (_drawItem != null)
			{
				NativeButton.DrawItem += OnNativeDrawItem;
			}
		}
	}
}
