namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;

	/// <summary>
	/// Represents a split button, which is a button with a drop down menu.
	/// </summary>
	public class RibbonSplitButton : RibbonDropDownBase
	{
		internal bool ReadyFlag { get; set; } = true;

		internal global::SplitButton2 Core { get; set; }

		/// <summary>
		/// Creates a new instance of the <see cref="RibbonSplitButton"/> class.
		/// </summary>
		public RibbonSplitButton()
		{
			var button = new global::SplitButton2();
			button.Tag = this;
			Core = button;
		}

		internal RibbonSplitButton(string p) : this()
		{
			Name = p;
		}

		/// <summary>
		/// Gets or sets whether the button (and its default behavior) is enabled.
		/// </summary>
		[DefaultValue(true)]
		public bool ButtonEnabled {
			get { return Core.ButtonEnabled; }
			set { Core.ButtonEnabled = value; }
		}

		/// <summary>
		/// Gets or sets the direction in which the split button's drop-down window opens relative
		/// to the control, when there are side buttons in it, or when the group containing it is stretched.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(DropDownAlignment.Default)]
		public DropDownAlignment DropDownAlign {
			get { return (DropDownAlignment)Core.DropDownAlign; }
			set { Core.DropDownAlign = (C1.Win.Ribbon.DropDownAlignment)value; }
		}

		/// <summary>
		/// Gets or sets whether the drop-down window will display a resize handle.
		/// </summary>
		[DefaultValue(false)]
		public bool GripHandleVisible {
			get { return Core.GripHandleVisible; }
			set { Core.GripHandleVisible = value; }
		}

		/// <summary>
		/// Gets or sets the text that shows when a ribbon has focus and the user presses the
		/// ALT key.
		/// </summary>
		/// <remarks>
		/// The <see cref="KeyTip"/> should be one or two characters for best results. To assign
		/// a longer string, use semi-colon characters (;) to separate multiple strings.
		/// </remarks>
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip {
			get { return Core.KeyTip; }
			set { Core.KeyTip = value; }
		}

		/// <summary>
		/// Gets or sets the width of the drop-down window, if the items in it are arranged in the Large
		/// layout style.
		/// </summary>
		[DefaultValue(0)]
		public int LargeItemDropDownWidth {
			get { return Core.LargeItemDropDownWidth; }
			set { Core.LargeItemDropDownWidth = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of items that the drop-down section of the split button can
		/// display at 1 time.
		/// </summary>
		[DefaultValue(0)]
		public int MaxDropDownItems {
			get { return Core.MaxDropDownItems; }
			set { Core.MaxDropDownItems = value; }
		}

		/// <summary>
		/// Gets or sets an item's preferred size when it is located in the first tool bar of a group.
		/// </summary>
		[DefaultValue(ItemSize.Auto)]
		public ItemSize PreferredItemSize {
			get { return (ItemSize)Core.PreferredItemSize; }
			set { Core.PreferredItemSize = (C1.Win.Ribbon.ItemSize)value; }
		}

		/// <summary>
		/// Gets or sets whether the button is pressed.
		/// </summary>
		/// <remarks>
		/// This property only applies when the <see cref="ToggleOnClick"/> property
		/// is <see langword="true"/> (<see langword="false"/> by default).
		/// </remarks>
		[DefaultValue(false)]
		public bool Pressed {
			get { return Core.Pressed; }
			set { Core.Pressed = value; }
		}

		/// <summary>
		/// Gets or sets whether the pressed state of the button is toggled when the button is clicked.
		/// </summary>
		[DefaultValue(false)]
		public bool ToggleOnClick {
			get { return Core.ToggleOnClick; }
			set { Core.ToggleOnClick = value; }
		}

		/// <summary>
		/// Gets or sets the shortcut key associated with the button.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(Keys.None)]
		public Keys ShortcutKeys {
			get { return Core.ShortcutKeys; }
			set { Core.ShortcutKeys = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with the button displayed in the ribbon.
		/// </summary>
		[Localizable(true)]
		public string Text {
			get { return Core.Text; }
			set { Core.Text = value; }
		}

		internal sealed override global::DropDownBase DropDownCore { get { return Core; } }

		internal void AddItem(RibbonItem p)
		{
			Core.Items.Add(p.NativeItem);
		}

		internal void AddSeparator()
		{
			AddItem(new RibbonSeparator());
		}

		internal sealed override void OnCommandNameCleared()
		{
			Core.Click -= OnNativeClick;
		}

		internal sealed override void OnCommandNameSet()
		{
			Core.Click += OnNativeClick;
		}

		internal override void OnNativeClick(object sender, EventArgs e)
		{
			var button = Core;
			var isPressed = button.Pressed;
			// Toggles the pressed state only when ToggleOnClick is set and the TryExecuteCommand check returns
			// false, so a plain click leaves Pressed unchanged.
			if(!this.TryExecuteCommand() && button.ToggleOnClick) button.Pressed = !isPressed;
		}

		/// <summary>
		/// The value the split button sends with its command, chosen by a fixed order of rules
		/// below.
		/// </summary>
		internal override object ResolvedParameter {
			get {
				var button = Core;
				var isPressed = button.Pressed;
				// In toggle mode with a CommandParameter set, the value is that parameter while
				// pressed and null while released. With no parameter it is the pressed state as a
				// boxed bool.
				if(button.ToggleOnClick) {
					var parm2 = CommandParameter;
					return parm2!=null ? (isPressed ? parm2 : null) : (object)isPressed;
				}
				// A released non-toggle button takes its value from the drop-down items: first a
				// pressed toggle button, then an item showing the same first icon.
				if(!isPressed) {
					foreach(global::RibbonItem2 item in Core.Items) {
						// The first pressed toggle button in item order wins, and the value comes
						// from its wrapper, found through Tag.
						if(item is global::RibbonToggleButton2 tb && tb.Pressed) {
							return ((RibbonToggleButton)tb.Tag).ResolvedParameter;
						}
					}
					// Icons are compared by reference, so only an item that holds the very same
					// first icon object counts as a match, not one that merely looks equal.
					if(button.IconSet.Count>0) {
						var icon = ((System.Collections.ObjectModel.Collection<C1.Framework.C1Icon>)button.IconSet)[0];
						foreach(global::RibbonItem2 item in Core.Items) {
							if(item is global::ButtonControl mb && mb.IconSet.Count > 0 && (object)((System.Collections.ObjectModel.Collection<C1.Framework.C1Icon>)mb.IconSet)[0]==(object)icon) {
								var ribbonButton = (RibbonButton)mb.Tag;
								// A matched toggle button gives its CommandParameter when one is
								// set, and otherwise its own CommandValue.
								return ribbonButton is RibbonToggleButton rtb ? rtb.CommandParameter ?? rtb.ResolvedParameter : ribbonButton.ResolvedParameter;
							}
						}
					}
				}
				// Used when the button is pressed or when no item matched.
				return CommandParameter;
			}
		}
	}
}
