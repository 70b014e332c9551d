/*
 * A read-only text box that captures a shortcut by keystroke. A key down on one of the allowed key
 * codes is combined with the held Shift, Ctrl and Alt flags, stored as Value, shown as text like
 * "Ctrl+Shift+F2", and announced through ValueChanged. Character input is swallowed, so the text
 * changes only through Value.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{	
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System;
	internal class ShortcutKeysBox : TextBox
	{        
		private Keys _PreKeyCode = Keys.None;
		private List<Keys> _usedShortcutKeys = new List<Keys>();        
		private Keys _shortcutKey;		
		/// <summary>
		/// Must be assigned before any instance is built, because the constructor copies it into
		/// the per-instance list.
		/// </summary>
		public static Keys[] ShortcutKeys;

		public ShortcutKeysBox()
		{
			this.Enabled = true;
			this.Multiline = false;
			this.ReadOnly = true;
			this.BackColor = System.Drawing.SystemColors.Window;

			this._usedShortcutKeys.Clear();
			_usedShortcutKeys.AddRange(ShortcutKeys);
		}

		public List<Keys> UsedShortcutKeys
		{
			get { return _usedShortcutKeys; }
		}        
        
		public Keys Value 
		{ 
			get { return _shortcutKey; }
			set
			{
				_shortcutKey = value;
				_PreKeyCode = value;
				string str = "";

				if (value != 0)
				{
					if ((value & Keys.Control) == Keys.Control)
					{
						str = "Ctrl+";
						// XOR clears each modifier bit once it has been written as text, so the
						// remainder prints only the key code; for example, Control|Shift|F2
						// becomes "Ctrl+Shift+F2".
						value = value ^ Keys.Control;
					}
					if ((value & Keys.Shift) == Keys.Shift)
					{
						str += "Shift+";
						value = value ^ Keys.Shift;
					}
					if ((value & Keys.Alt) == Keys.Alt)
					{
						str += "Alt+";
						value = value ^ Keys.Alt;
					}
					str += value.ToString();
				}

				this.Text = str;
			}
		}

		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
				this.BackColor = (value == true) ? System.Drawing.SystemColors.Window : System.Drawing.SystemColors.Control;
			}
		}

		public event EventHandler ValueChanged;

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Drops a key down whose KeyCode equals the last one recorded, such as auto-repeat
			// while a key is held; the Value setter also updates this record.
			if (e.KeyCode == _PreKeyCode) return;
			_PreKeyCode = e.KeyCode;

			foreach (Keys keyCode in _usedShortcutKeys)
			{
				if (e.KeyCode == keyCode)
				{
					Keys keyCode2 = e.KeyCode;
                    if(e.Shift) keyCode2 |= Keys.Shift;
					if (e.Control) keyCode2 |= Keys.Control;
					if (e.Alt) keyCode2 |= Keys.Alt;
					this.Value = keyCode2;
					if (this.ValueChanged != null) this.ValueChanged(this, EventArgs.Empty);
					break;
				}
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			e.Handled = true;
		}
	}
}
