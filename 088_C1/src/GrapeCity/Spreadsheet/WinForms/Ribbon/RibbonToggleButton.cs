namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Represents a button in a ribbon that may consist of text and/or an image, and can be used to execute
	/// a command, such as copy or paste.
	/// </summary>
	public class RibbonToggleButton : RibbonButton
	{
		/// <summary>
		/// Creates a new instance of the <see cref="RibbonToggleButton"/> class. 
		/// </summary>
		public RibbonToggleButton() : base(true)
		{
			var p = new global::RibbonToggleButton2();
			p.Tag = this;
			base.NativeButton = p;
			// Subscribed once in the constructor and never unsubscribed, so pressed-state changes
			// are handled for the button's whole life.
			p.PressedChanged += OnPressedChanged;
		}

		internal RibbonToggleButton(string name) : this()
		{
			Name = name;
		}

		/// <summary>
		/// When the new state is pressed, this releases the other toggle buttons in the same
		/// parent. Inside a split button or combo box with icons, it also copies this button's
		/// icons onto the parent.
		/// </summary>
		void OnPressedChanged(object sender, EventArgs e)
		{
			// Does nothing while the owner bar IsUpdatingState.
			if(((RibbonItem)this).OwnerBar.IsUpdatingState) return;
			
			var ctrl = (global::RibbonToggleButton2)sender;
			// Releasing a button never affects its siblings. Only a press does.
			if(!ctrl.Pressed) return;

			IconSet iconSet;
			global::RibbonItemCollection2 items;
			object toolStrip = ctrl.Parent;
			var pSplitButton = toolStrip as global::SplitButton2;
			if(pSplitButton!=null)
			{
				var pRibSplit = (RibbonSplitButton)pSplitButton.Tag;
				// Skipped while the owning split button's ReadyFlag is false, which is how the
				// split button turns this syncing off.
				if(!pRibSplit.ReadyFlag) return;
				iconSet = pRibSplit.IconSet;
				items = pSplitButton.Items;
			}
			else if(toolStrip is global::ComboBoxCore pRibItem)
			{
				var pRibCombo = (RibbonComboBox)pRibItem.Tag;
				iconSet = pRibCombo.IconSet;
				items = pRibItem.MenuItems;
			}
			else if(toolStrip is global::RibbonGroup2 pRibbonToolBar)
			{
				var pRibGroup = (RibbonGroup)pRibbonToolBar.Tag;
				if(!pRibGroup.IsUpdating) return;
				iconSet = null;
				items = pRibbonToolBar.Items;
			}
			else return;

			// The parent's icons are replaced only when it already shows at least one icon. A
			// ribbon group always skips this step.
			if(iconSet!=null && iconSet.Count>0)
			{
				var iconSet2 = ((RibbonToggleButton)ctrl.Tag).IconSet;
				iconSet.Clear();
				iconSet.AddAll(iconSet2);
			}
			foreach(global::RibbonItem2 p in items)
			{
				var toggle = p as global::RibbonToggleButton2;
				// Skips this button itself and buttons already released, so each sibling changes
				// state at most once.
				if(toggle!=null && (object)toggle!=(object)ctrl && toggle.Pressed)
					toggle.Pressed = false;
			}
		}

		internal override void OnNativeClick(object sender, EventArgs e)
		{
			var ctrl = NativeButton;
			var isPressed = ctrl.Pressed;
			// A click releases an already pressed button only when CanDepress is true, and nothing
			// happens when the TryExecuteCommand check returns true.
			if(!this.TryExecuteCommand() && ctrl.CanDepress) ctrl.Pressed = !isPressed;
		}

		/// <summary>
		/// Gets or sets the name of the toggle group that the <see cref="RibbonToggleButton"/> belongs to.
		/// </summary>
		public string ToggleGroupName {
			get { return NativeButton.ToggleGroupName; }
			set { NativeButton.ToggleGroupName = value; }
		}

		/// <summary>
		/// Gets or sets whether the <see cref="RibbonToggleButton"/> is pressed.
		/// </summary>
		[DefaultValue(false)]
		public bool Pressed {
			get { return NativeButton.Pressed; }
			set { NativeButton.Pressed = value; }
		}

		/// <summary>
		/// Gets or sets whether the button can be depressed once it has been pressed.
		/// </summary>
		[DefaultValue(false)]
		public bool CanDepress {
			get { return NativeButton.CanDepress; }
			set { NativeButton.CanDepress = value; }
		}

		/// <summary>
		/// With a CommandParameter set, the value is that parameter while pressed and null while
		/// released. Otherwise it is the pressed state as a boxed bool.
		/// </summary>
		internal sealed override object ResolvedParameter {
			get {
				object parm = CommandParameter;
				return parm!=null ? (Pressed ? parm : null) : (object)Pressed;
			}
		}

		internal override bool IsChecked {
			get { return Pressed; }
			set { Pressed = value; }
		}

		internal new global::RibbonToggleButton2 NativeButton {
			get { return (global::RibbonToggleButton2)(object)base.NativeButton; }
			private set { base.NativeButton = value; }
		}
	}
}
