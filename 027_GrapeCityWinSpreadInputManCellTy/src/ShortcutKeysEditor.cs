namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents the UI of shortcut key editor.
	/// </summary>
	internal class ShortcutKeysEditor : UserControl
	{

		#region private field
        /// <summary>
        /// Represnt the shortcut group field.
        /// </summary>
        readonly GroupBox grpShortcuts = new GroupBox();

        /// <summary>
        /// Represent Shortcut input box field.
        /// </summary>
        readonly ShortcutKeysBox shortcutBox = new ShortcutKeysBox();

        /// <summary>
        /// Represent radio button for select shortcut.
        /// </summary>
        readonly RadioButton radSelectShortcut = new RadioButton();

        /// <summary>
        /// Represent radio button for input shortcut.
        /// </summary>
        readonly RadioButton radInputShortcut = new RadioButton();

        /// <summary>
        /// Represent selected box field.
        /// </summary>
        readonly ComboBox cmbSelectKeys = new ComboBox();

        /// <summary>
        /// Represent the shift key select box.
        /// </summary>
        readonly CheckBox ckbShift = new CheckBox();

        /// <summary>
        /// Represent the ctrl key select box.
        /// </summary>
        readonly CheckBox ckbCtrl = new CheckBox();

        /// <summary>
        /// Represent the alt key select box.
        /// </summary>
        readonly CheckBox ckbAlt = new CheckBox();
        /// <summary>
        /// Cleared while Value is set from code, so OnValueChanged does not raise ValueChanged for
        /// changes made by the program.
        /// </summary>
        private bool _isChangedByUser = true;
		#endregion

		#region constructor
		/// <summary>
		/// create an new ShortcutEditor object.
		/// </summary>
		public ShortcutKeysEditor()
		{
			this.SuspendLayout();

            //
            // grpShortcuts
            //
            this.grpShortcuts.SuspendLayout();
            this.grpShortcuts.Controls.AddRange(new Control[]
            {
                this.shortcutBox,
				this.radSelectShortcut,
				this.radInputShortcut,
				this.cmbSelectKeys,
				this.ckbShift,
				this.ckbCtrl,
				this.ckbAlt
            });
            this.grpShortcuts.Dock = DockStyle.Fill;
            this.grpShortcuts.Location = new Point(0, 0);
            this.grpShortcuts.TabIndex = 1;
            this.grpShortcuts.TabStop = false;
            this.grpShortcuts.Text = SR.GetString("ShortcutKeysEditor.grpShortcuts");

            //
            // shortcutBox
            //
            this.shortcutBox.BackColor = System.Drawing.SystemColors.Window;
            this.shortcutBox.Location = new System.Drawing.Point(26, 41);
            this.shortcutBox.ReadOnly = true;
            this.shortcutBox.Size = new System.Drawing.Size(148, 20);
            this.shortcutBox.TabIndex = 2;
            this.shortcutBox.ValueChanged += new System.EventHandler(this.OnValueChanged);

            //
            // radSelectShortcut
            //
            this.radSelectShortcut.AutoSize = true;
            this.radSelectShortcut.Location = new System.Drawing.Point(10, 62);
            this.radSelectShortcut.Size = new System.Drawing.Size(96, 17);
            this.radSelectShortcut.TabIndex = 1;
            this.radSelectShortcut.Text = SR.GetString("ShortcutKeysEditor.radSelectShortcut");
            this.radSelectShortcut.BackColor = Color.Transparent;
            this.radSelectShortcut.CheckedChanged += new System.EventHandler(this.radSelectShortcut_CheckedChanged);

            //
            // radInputShortcut
            //
            this.radInputShortcut.AutoSize = true;
            this.radInputShortcut.Checked = true;
            this.radInputShortcut.Location = new System.Drawing.Point(10, 21);
            this.radInputShortcut.Size = new System.Drawing.Size(90, 17);
            this.radInputShortcut.TabIndex = 0;
            this.radInputShortcut.TabStop = true;
            this.radInputShortcut.Text = SR.GetString("ShortcutKeysEditor.radInputShortcut");
            this.radInputShortcut.CheckedChanged += new System.EventHandler(this.radInputShortcut_CheckedChanged);

            //
            // cmbSelectKeys
            //
            this.cmbSelectKeys.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // Input mode is checked by default, so the select-mode controls start out disabled.
            this.cmbSelectKeys.Enabled = false;
            this.cmbSelectKeys.FormattingEnabled = true;
            this.cmbSelectKeys.Location = new System.Drawing.Point(26, 84);
            this.cmbSelectKeys.Size = new System.Drawing.Size(148, 21);
            this.cmbSelectKeys.TabIndex = 3;
            this.cmbSelectKeys.SelectedIndexChanged += new System.EventHandler(this.OnValueChanged);
            // Set after SelectedIndexChanged is wired. Items are filled only on Load, from the
            // used key list.
            cmbSelectKeys.MaxDropDownItems = 20;

            //
            // ckbShift
            //
            this.ckbShift.AutoSize = true;
            this.ckbShift.Enabled = false;
            this.ckbShift.Location = new System.Drawing.Point(26, 110);
            this.ckbShift.Size = new System.Drawing.Size(47, 17);
            this.ckbShift.TabIndex = 4;
            this.ckbShift.Text = "Shift";
            this.ckbShift.CheckedChanged += new System.EventHandler(this.OnValueChanged);

            //
            // ckbCtrl
            //
            this.ckbCtrl.AutoSize = true;
            this.ckbCtrl.Enabled = false;
            this.ckbCtrl.Location = new System.Drawing.Point(84, 110);
            this.ckbCtrl.Size = new System.Drawing.Size(41, 17);
            this.ckbCtrl.TabIndex = 5;
            this.ckbCtrl.Text = "Ctrl";
            this.ckbCtrl.CheckedChanged += new System.EventHandler(this.OnValueChanged);

            //
            // ckbAlt
            //
            this.ckbAlt.AutoSize = true;
            this.ckbAlt.Enabled = false;
            this.ckbAlt.Location = new System.Drawing.Point(140, 110);
            this.ckbAlt.Size = new System.Drawing.Size(38, 17);
            this.ckbAlt.TabIndex = 6;
            this.ckbAlt.Text = "Alt";
            this.ckbAlt.CheckedChanged += new System.EventHandler(this.OnValueChanged);

			Controls.Add(grpShortcuts);

			this.Size = new System.Drawing.Size(194, 138);
			this.Load += new EventHandler(ShortcutEditor_Load);
			this.grpShortcuts.ResumeLayout(false);
			this.ResumeLayout(true);
		}
		#endregion

        /// <summary>
        /// Raises the Load event to initialize the drop down list height.
        /// </summary>
        /// <param name="e">Event argument.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Changing the height by one and then back forces the combo box to apply its drop-down
            // height once the control is loaded.
            this.cmbSelectKeys.DropDownHeight++;
            this.cmbSelectKeys.DropDownHeight--;
        }
		#region public properties

		/// <summary>
		/// Gets or sets the shortcut value.
		/// </summary>
		public Keys Value
		{
			get
			{
				Keys key = Keys.None;
				// The checked radio button decides which source is read, and the other source is
				// cleared when the mode switches.
				if (!this.radInputShortcut.Checked)
				{
					key = this.SelectShortcut;
				}
				else
				{
					key = this.InputShortcut;
				}
				return key;
			}
			set
			{
				if (this.radInputShortcut.Checked)
				{
					this.InputShortcut = value;
				}
				else
				{
					this.SelectShortcut = value;
				}
			}
		}

        /// <summary>
        /// Gets a value indicating whether the object has the input focus.
        /// </summary>
        public override bool Focused
        {
            get
            {
                return this.radInputShortcut.Focused ||
                    this.shortcutBox.Focused ||
                    this.radSelectShortcut.Focused ||
                    this.cmbSelectKeys.Focused ||
                    this.ckbAlt.Focused ||
                    this.ckbCtrl.Focused ||
                    this.ckbShift.Focused;
            }
        }

        /// <summary>
        /// Gets a collection of registered shortcut keys.
        /// </summary>
        public List<Keys> UsedShortcutKeys
        {
            get
            {
                return this.shortcutBox.UsedShortcutKeys;
            }
        }
		#endregion

		#region private properties

		/// <summary>
		/// Gets or sets the seleced shortcut.
		/// </summary>
		private Keys SelectShortcut
		{
			get
			{
				Keys key = Keys.None;
				if (this.cmbSelectKeys.SelectedIndex >= 0)
				{
					// Items hold Keys names made by ToString in ShortcutEditor_Load, so Enum.Parse
					// turns the text back into the same key.
					key = (Keys)Enum.Parse(typeof(Keys), this.cmbSelectKeys.SelectedItem.ToString());
					if (this.ckbShift.Checked)
					{
						key |= Keys.Shift;
					}
					if (this.ckbCtrl.Checked)
					{
						key |= Keys.Control;
					}
					if (this.ckbAlt.Checked)
					{
						key |= Keys.Alt;
					}
				}
				return key;
			}
			set
			{
				// Clearing the flag stops each CheckBox and combo change below from raising
				// ValueChanged on its own.
				this._isChangedByUser = false;

				if ((value & Keys.Control) == Keys.Control)
				{
					this.ckbCtrl.Checked = true;
					value ^= Keys.Control;
				}
				else
				{
					this.ckbCtrl.Checked = false;
				}
				if ((value & Keys.Shift) == Keys.Shift)
				{
					this.ckbShift.Checked = true;
					value ^= Keys.Shift;
				}
				else
				{
					this.ckbShift.Checked = false;
				}
				if ((value & Keys.Alt) == Keys.Alt)
				{
					this.ckbAlt.Checked = true;
					value ^= Keys.Alt;
				}
				else
				{
					this.ckbAlt.Checked = false;
				}
				if (value != Keys.None)
				{
					// The item is matched by text. A key that is not in the list leaves the combo
					// box selection as it was.
					this.cmbSelectKeys.SelectedItem = value.ToString();
				}
				else
				{
					// Keys.None means no selection, and the getter then returns Keys.None.
					this.cmbSelectKeys.SelectedIndex = -1;
				}
				this._isChangedByUser = true;
			}
		}

        /// <summary>
        /// Gets or sets shortcut with input at last.
        /// </summary>
        private Keys InputShortcut
        {
            get
            {
                return this.shortcutBox.Value;
            }
            set
            {
                this._isChangedByUser = false;
                this.shortcutBox.Value = value;
                this._isChangedByUser = true;
            }
        }
		/// <summary>
		/// Convert the specified keys to string.
		/// </summary>
		/// <param name="keys">The keys to convert to string.</param>
		/// <returns>Return the converted string.</returns>
		public static string KeysToString(Keys keys)
		{
			string keysText = string.Empty;

            if ((keys & Keys.Control) == Keys.Control)
            {
                keysText = "Ctrl+";
                keys ^= Keys.Control;
            }
            if ((keys & Keys.Shift) == Keys.Shift)
            {
                keysText += "Shift+";
                keys ^= Keys.Shift;
            }
            if ((keys & Keys.Alt) == Keys.Alt)
            {
                keysText += "Alt+";
                keys ^= Keys.Alt;
            }
            keysText += keys.ToString();
			return keysText;
		}

		/// <summary>
		/// Convert the specified string to keys.
		/// </summary>
		/// <param name="keysText">The string to convert to keys.</param>
		/// <returns>Return the converted keys.</returns>
		public static Keys StringToKeys(string keysText)
		{
			// Reverses KeysToString. For example, "Ctrl+Shift+F5" becomes "Control,Shift,F5",
			// which Enum.Parse reads as combined flags. Text that does not parse makes Enum.Parse
			// throw.
			keysText = keysText.Replace("Ctrl", "Control");
			keysText = keysText.Replace('+', ',');
			return (Keys)Enum.Parse(typeof(Keys), keysText);
		}
		#endregion

		#region event function

		/// <summary>
		/// Event for value changed.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event argument.</param>
		private void OnValueChanged(object sender, EventArgs e)
		{
			if(!this._isChangedByUser)
			{
				return;
			}
			if(this.ValueChanged != null)
			{
				this.ValueChanged(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Event for shortcut editor load.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event argument.</param>
		private void ShortcutEditor_Load(object sender, EventArgs e)
		{
			// Cleared first so loading again does not add duplicate items.
			this.cmbSelectKeys.Items.Clear();
			foreach (Keys key in this.shortcutBox.UsedShortcutKeys)
			{
				this.cmbSelectKeys.Items.Add(key.ToString());
			}
		}

		/// <summary>
		/// Event for select input shortcut.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event argument.</param>
		private void radInputShortcut_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radInputShortcut.Checked)
			{
				this.shortcutBox.Enabled = true;
				this.cmbSelectKeys.Enabled = false;
				this.ckbAlt.Enabled = false;
				this.ckbCtrl.Enabled = false;
				this.ckbShift.Enabled = false;

				// The current value moves from one mode to the other before the old mode is
				// cleared. Swapping these two lines would lose the value.
				this.InputShortcut = this.SelectShortcut;
				this.SelectShortcut = Keys.None;
			}
		}

		/// <summary>
		/// Event for check select shortcut.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event argument.</param>
		private void radSelectShortcut_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radSelectShortcut.Checked)
			{
				this.cmbSelectKeys.Enabled = true;
				this.ckbAlt.Enabled = true;
				this.ckbCtrl.Enabled = true;
				this.ckbShift.Enabled = true;

				this.shortcutBox.Enabled = false;

				// Same move as in input mode: copy the value to the combo box first, then clear
				// the text box.
				this.SelectShortcut = this.InputShortcut;
				this.InputShortcut = Keys.None;
			}
		}
		#endregion

		#region public events

		/// <summary>
		/// Value changed event.
		/// </summary>
		public event EventHandler ValueChanged;

		#endregion
	}
}
