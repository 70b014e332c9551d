namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;

	/// <summary>
	/// Represetns the the ShortcutKeysBox class for shortcut key select.
	/// </summary>
	internal class ShortcutKeysBox : TextBox
	{
		#region private fields.

		/// <summary>
		/// Holds the last key code seen by OnKeyDown, so a repeated KeyDown for the same key is
		/// ignored. Setting Value also stores the new key here.
		/// </summary>
		private Keys _PreKeyCode = Keys.None;
		private Keys _shortcutKey = Keys.None;
		//cache the used shortcut keys
		private List<Keys> _usedShortcutKeys = new List<Keys>();
		//存儲ショートカットキーのオブジェクト
		public static Keys[] ShortcutKeys;

		#endregion

		#region constructor
		/// <summary>
		/// create an new ShortcutKeysBox object.
		/// </summary>
		public ShortcutKeysBox()
		{
			this.Enabled = true;
			this.Multiline = false;
			this.ReadOnly = true;
			this.BackColor = SystemColors.Window;
			this._usedShortcutKeys.Clear();
			// Copies the static ShortcutKeys list when the box is built, so the array must be
			// assigned before any ShortcutKeysBox is created. Later changes to the array are not
			// seen by an existing box.
			this._usedShortcutKeys.AddRange(ShortcutKeys);
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets a collection of used shortcut key.
		/// </summary>
		public List<Keys> UsedShortcutKeys
		{
			get
			{
				return this._usedShortcutKeys;
			}
		}

		/// <summary>
		/// Gets or sets the shortcut key value.
		/// </summary>
		public Keys Value
		{
			get
			{
				return this._shortcutKey;
			}
			set
			{
				this._shortcutKey = value;
				this._PreKeyCode = value;
				string keysText = string.Empty;

				if (value != Keys.None)
				{
					if((value & Keys.Control) == Keys.Control)
					{
						keysText = "Ctrl+";
						// The modifier bit is cleared after it is named, so ToString on the rest
						// gives only the base key. For example, Control|Shift|F5 becomes
						// "Ctrl+Shift+F5", not a flags list.
						value ^= Keys.Control;
					}
					if((value & Keys.Shift) == Keys.Shift)
					{
						keysText += "Shift+";
						value ^= Keys.Shift;
					}
					if((value & Keys.Alt) == Keys.Alt)
					{
						keysText += "Alt+";
						value ^= Keys.Alt;
					}
					keysText += value.ToString();
				}
				this.Text = keysText;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether the control can respond to user interaction.
        /// </summary>
        new public bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                // Keeps a disabled box grey even though ReadOnly would otherwise leave it white.
                this.BackColor = value ? SystemColors.Window : SystemColors.Control;
            }
        }

		#endregion

		#region protected methods

		/// <summary>
		/// Raises the KeyDown event.
		/// </summary>
		/// <param name="e">Key event arguments.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			//in .net2.0,F10 keydown is duplicated.To deal with it
			if (e.KeyCode == _PreKeyCode)
			{
				return;
			}
			// Only a key that differs from the previous one reaches the list check. Pressing the
			// same key again with other modifiers is dropped until a different key is pressed.
			_PreKeyCode = e.KeyCode;
			Keys keyCode = e.KeyCode;
			foreach (Keys value in this._usedShortcutKeys)
			{
				// Only keys in the used list are accepted. Any other key leaves Value unchanged.
				if (keyCode == value)
				{
					Keys key = e.KeyCode;
					if (e.Shift)
					{
						key |= Keys.Shift;
					}
					if (e.Control)
					{
						key |= Keys.Control;
					}
					if (e.Alt)
					{
						key |= Keys.Alt;
					}
					this.Value = key;
					if (this.ValueChanged != null)
					{
						this.ValueChanged(this, EventArgs.Empty);
					}
					return;
				}
			}
		}

		/// <summary>
		/// Disable key press event.
		/// </summary>
		/// <param name="e">Key event arguments.</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Stops typed characters from reaching the text, so Text only ever comes from the
			// Value setter.
			e.Handled = true;
		}
		#endregion

		#region public event

		/// <summary>
		/// Indicates the value has changed.
		/// </summary>
		public event EventHandler ValueChanged;

		#endregion
	}
}
