/*
 * Composite editor for picking a shortcut in one of two modes chosen by radio buttons: typing it
 * into a ShortcutKeysBox, or choosing a key name from a drop-down plus Shift, Ctrl and Alt check
 * boxes. Value reads or writes whichever mode is active, and switching modes moves the current
 * shortcut into the newly active controls and clears the other ones. Child change events funnel
 * into OnValueChanged, which raises ValueChanged only while _isChangedByUser is true, so
 * programmatic assignments stay silent. The drop-down is filled on Load from the box's allowed key
 * list. The static KeysToString and StringToKeys convert shortcuts to and from "Ctrl+Shift+A"
 * style text.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System;
	using System.Globalization;
	using System.Drawing;

	internal class ShortcutKeysEditor : UserControl
	{
		public event System.EventHandler ValueChanged;

		private GroupBox grpShortcuts = new GroupBox();
		private ShortcutKeysBox shortcutBox = new ShortcutKeysBox();
		private RadioButton radSelectShortcut = new RadioButton();
		private RadioButton radInputShortcut = new RadioButton();
		private ComboBox cmbSelectKeys = new ComboBox();
		private CheckBox ckbShift = new CheckBox();
		private CheckBox ckbCtrl = new CheckBox();
		private CheckBox ckbAlt = new CheckBox();
		/// <summary>
		/// Cleared by the private setters while they update child controls, so the CheckedChanged
		/// and SelectedIndexChanged events they cause do not raise ValueChanged.
		/// </summary>
		private bool _isChangedByUser = true;

		public ShortcutKeysEditor()
		{
			SuspendLayout();
			grpShortcuts.SuspendLayout();

			grpShortcuts.Controls.AddRange(new Control[]{shortcutBox,
																		 radSelectShortcut, 
																		 radInputShortcut,
																		 cmbSelectKeys, 
																		 ckbShift, 
																		 ckbCtrl, 
																		 ckbAlt});
			grpShortcuts.Dock = DockStyle.Top;
			grpShortcuts.Location = new Point(0, 0);
			grpShortcuts.TabIndex = 1;
			grpShortcuts.TabStop = false;
			grpShortcuts.Text = CellType.Design.SR.GetString(CultureInfo.CurrentUICulture, "ShortcutKeysEditor.grpShortcuts");

			shortcutBox.BackColor = System.Drawing.SystemColors.Window;
			shortcutBox.Location = new Point(26, 41);
			shortcutBox.ReadOnly = true;
			shortcutBox.Size = new Size(148, 20);
			shortcutBox.TabIndex = 2;
			shortcutBox.ValueChanged += new EventHandler(this.OnValueChanged);

			radSelectShortcut.AutoSize = true;
			radSelectShortcut.Location = new Point(10, 62);
			radSelectShortcut.Size = new Size(96, 17);
			radSelectShortcut.TabIndex = 1;
			radSelectShortcut.Text = CellType.Design.SR.GetString(CultureInfo.CurrentUICulture, "ShortcutKeysEditor.radSelectShortcut");
			radSelectShortcut.BackColor = Color.Transparent;
			radSelectShortcut.CheckedChanged += new EventHandler(radSelectShortcut_CheckedChanged);

			radInputShortcut.AutoSize = true;
			// Typing mode is the default, which is why the drop-down and check boxes below start
			// disabled.
			radInputShortcut.Checked = true;
			radInputShortcut.Location = new Point(10, 21);
			radInputShortcut.Size = new Size(90, 17);
			radInputShortcut.TabIndex = 0;
			radInputShortcut.TabStop = true;
			radInputShortcut.Text = CellType.Design.SR.GetString(CultureInfo.CurrentUICulture, "ShortcutKeysEditor.radInputShortcut");
			radInputShortcut.CheckedChanged += new EventHandler(radInputShortcut_CheckedChanged);

			cmbSelectKeys.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbSelectKeys.Enabled = false;
			cmbSelectKeys.FormattingEnabled = true;
			cmbSelectKeys.Location = new Point(26, 84);
			cmbSelectKeys.Size = new Size(148, 21);
			cmbSelectKeys.TabIndex = 3;
			this.cmbSelectKeys.SelectedIndexChanged += new EventHandler(OnValueChanged);
			//backward requirement, max display of dropdown items for count of  items
			this.cmbSelectKeys.MaxDropDownItems = 20;

			ckbShift.AutoSize = true;
			ckbShift.Enabled = false;
			ckbShift.Location = new Point(26, 110);
			ckbShift.Size = new Size(47, 17);
			ckbShift.TabIndex = 4;
			ckbShift.Text = "Shift";
			ckbShift.CheckedChanged += new EventHandler(OnValueChanged);

			ckbCtrl.AutoSize = true;
			ckbCtrl.Enabled = false;
			ckbCtrl.Location = new Point(84, 110);
			ckbCtrl.Size = new Size(41, 17);
			ckbCtrl.TabIndex = 5;
			ckbCtrl.Text = "Ctrl";
			ckbCtrl.CheckedChanged += new EventHandler(OnValueChanged);

			ckbAlt.AutoSize = true;
			ckbAlt.Enabled = false;
			ckbAlt.Location = new Point(140, 110);
			ckbAlt.Size = new Size(38, 17);
			ckbAlt.TabIndex = 6;
			ckbAlt.Text = "Alt";
			ckbAlt.CheckedChanged += new EventHandler(OnValueChanged);

			Controls.Add(grpShortcuts);

			Size = new System.Drawing.Size(194, 138);
			Load += new EventHandler(ShortcutEditor_Load);

			grpShortcuts.ResumeLayout(false);
			ResumeLayout(true);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		   
			///The first time a dropdown list appears, the size of the listBox is inadequate.
			///The following code is a workaround to solve this problem.
			this.cmbSelectKeys.DropDownHeight++;
			this.cmbSelectKeys.DropDownHeight--;
		}

		public Keys Value
		{
			get
			{
				if (!radInputShortcut.Checked)
				{
					return SelectShortcut;
				}
				return InputShortcut;
			}
			set
			{
				if (radInputShortcut.Checked)
				{
					InputShortcut = value;
				}
				else
				{
					SelectShortcut = value;
				}
			}
		}

		public override bool Focused
		{
			get
			{
				// Counts the editor as focused when any of its child controls has focus.
				return (radInputShortcut.Focused || shortcutBox.Focused || radSelectShortcut.Focused || cmbSelectKeys.Focused || ckbAlt.Focused || ckbCtrl.Focused || ckbShift.Focused);
			}
		}

		public List<Keys> UsedShortcutKeys
		{
			get { return shortcutBox.UsedShortcutKeys; }
		}

		private Keys SelectShortcut
		{
			get
			{
				Keys keys = Keys.None;
				// With no selection the result is Keys.None, even if some modifier boxes are
				// checked.
				if (this.cmbSelectKeys.SelectedIndex >= 0)
				{
					// Items are Keys.ToString() names added in ShortcutEditor_Load, so parsing one
					// back gives the key code; for example, "F2" with Ctrl checked yields
					// F2|Control.
					keys = (Keys)Enum.Parse(typeof(Keys), cmbSelectKeys.SelectedItem.ToString());

					if (ckbShift.Checked) keys |= Keys.Shift;
					if (ckbCtrl.Checked) keys |= Keys.Control;
					if (ckbAlt.Checked) keys |= Keys.Alt;
				}
				return keys;
			}
			set
			{
				_isChangedByUser = false;

				// Each modifier bit is moved to its check box and cleared from value, leaving only
				// the key code to select by name; for example, Control|Alt|Delete checks Ctrl and
				// Alt and selects "Delete".
				if ((value & Keys.Control) == Keys.Control)
				{
					ckbCtrl.Checked = true;
					value ^= Keys.Control;
				}
				else
				{
					ckbCtrl.Checked = false;
				}

				if ((value & Keys.Shift) == Keys.Shift)
				{
					ckbShift.Checked = true;
					value = value ^ Keys.Shift;
				}
				else
				{
					ckbShift.Checked = false;
				}

				if ((value & Keys.Alt) == Keys.Alt)
				{
					ckbAlt.Checked = true;
					value = value ^ Keys.Alt;
				}
				else
				{
					ckbAlt.Checked = false;
				}

				if (value != Keys.None)
				{
					// The combo holds no items until the Load handler fills it.
					cmbSelectKeys.SelectedItem = value.ToString();
				}
				else
				{
					cmbSelectKeys.SelectedIndex = -1;
				}

				_isChangedByUser = true;
			}
		}

		private Keys InputShortcut
		{
			get
			{
				return shortcutBox.Value;
			}
			set
			{
				_isChangedByUser = false;

				// shortcutBox raises its own ValueChanged only from key presses, so this
				// assignment does not notify listeners either way.
				shortcutBox.Value = value;

				_isChangedByUser = true;
			}
		}

		/// <summary>
		/// Uses the same text format as ShortcutKeysBox.Value, except that Keys.None yields "None"
		/// instead of an empty string.
		/// </summary>
		public static string KeysToString(Keys keys)
		{
			string keysText = string.Empty;

			if ((keys & Keys.Control) == Keys.Control)
			{
				keysText = "Ctrl+";
				keys = keys ^ Keys.Control;
			}
			if ((keys & Keys.Shift) == Keys.Shift)
			{
				keysText += "Shift+";
				keys = keys ^ Keys.Shift;
			}
			if ((keys & Keys.Alt) == Keys.Alt)
			{
				keysText += "Alt+";
				keys = keys ^ Keys.Alt;
			}

			keysText += keys.ToString();

			return keysText;
		}

		public static Keys StringToKeys(string keysText)
		{
			// Reverses KeysToString: "Ctrl+Shift+A" becomes "Control,Shift,A", which Enum.Parse
			// reads as the flag combination Control|Shift|A; text containing an unknown name makes
			// Enum.Parse throw.
			keysText = keysText.Replace("Ctrl", "Control");
			keysText = keysText.Replace('+', ',');

			return (Keys)Enum.Parse(typeof(Keys), keysText);
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			if (!_isChangedByUser) return;

			if (this.ValueChanged != null)
				this.ValueChanged(this, EventArgs.Empty);
		}

		private void ShortcutEditor_Load(object sender, EventArgs e)
		{
			// Rebuilds the list from UsedShortcutKeys as it stands at load time, so keys added to
			// that list later are not offered.
			this.cmbSelectKeys.Items.Clear();
			foreach (Keys keyCode in shortcutBox.UsedShortcutKeys)
			{
				cmbSelectKeys.Items.Add(keyCode.ToString());
			}
		}

        private void radInputShortcut_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when this button becomes checked; the handler of the button being
            // unchecked does nothing.
            if (this.radInputShortcut.Checked)
            {
                this.shortcutBox.Enabled = true;
                this.cmbSelectKeys.Enabled = false;
                this.ckbAlt.Enabled = false;
                this.ckbCtrl.Enabled = false;
                this.ckbShift.Enabled = false;
				// Copies the drop-down choice into the box before clearing the drop-down, so the
				// shortcut carries over; both setters keep ValueChanged silent.
				InputShortcut = SelectShortcut;
				SelectShortcut = Keys.None;
				
            }
        }
		
		private void radSelectShortcut_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radSelectShortcut.Checked)
			{
				this.cmbSelectKeys.Enabled = true;
				this.ckbAlt.Enabled = true;
				this.ckbCtrl.Enabled = true;
				this.ckbShift.Enabled = true;
                this.shortcutBox.Enabled = false;
                // Same hand-over in the other direction: the typed shortcut moves to the drop-down
                // and check boxes, and then the box is cleared.
                SelectShortcut = InputShortcut;
                InputShortcut = Keys.None;
			}
		}
		
	}
}
