namespace C1.WPF.SpreadSheet
{
	using System;
	using System.Windows.Input;
	using System.Collections.Generic;

	/// <summary>
	/// Provides helpful information for the keyboard state
	/// and converts key events to textual information.
	/// </summary>
	public static class KeyboardUtil
	{
		/// <summary>
		/// The getters below OR these stored flags with the live keyboard state, so a flag set here
		/// reads as pressed until it is set back to false.
		/// </summary>
		private static bool _shift; 
		private static bool _ctrl;
		private static bool _alt;
		private static Dictionary<int, char> _charMap;

		/// <summary>
		/// Gets a value indicating whether the SHIFT key is pressed in the last event.
		/// </summary>
		public static bool Shift
		{
			get { return Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || _shift; }
			internal set
			{
				_shift = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the CTRL key is pressed in the last event.
		/// </summary>
		public static bool Ctrl
		{
			get { return Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || _ctrl; }
			internal set
			{
				_ctrl = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the ALT key is pressed in the last event.
		/// </summary>
		public static bool Alt
		{
			get { return Keyboard.Modifiers.HasFlag(ModifierKeys.Alt) || _alt; }
			internal set
			{
				_alt = value;
			}
		}

		/// <summary>
		/// Gets a value indicatingwhether the OSX command modifier should
		/// be applied to the keyboard state.
		/// </summary>
		internal static bool Command
		{
			// Always reports the same state as Ctrl.
			get { return Ctrl; }
		}

		internal static String GetKeyString(KeyEventArgs e)
		{
			return GetKeyString(new C1KeyEventArgs(e)); 
		}
		
		/// <summary>
		/// Gets a string that represents the printed charcter from the given key event.
		/// </summary>
		/// <param name="e">KeyEventArgs to retrieve character information from.</param>
		/// <returns>A string representing the printed character.</returns>
		internal static String GetKeyString(C1KeyEventArgs e)
		{
			// Probably a command combination
			if (Ctrl)
			{
				// Any Ctrl state, live or stored, yields no text, so no character lookup happens.
				return null;
			}

			// Use the map to get the character
			int key = (int)e.Key;
			// The branches test the highest Key range first, so each key takes only the offset of
			// the range it falls in; reordering them would apply a lower range's offset.
			if (e.Key >= Key.Subtract)
			{
				key -= 7;
			}
			else if (e.Key >= Key.NumPad0)
			{
				key -= 6;
			}
			else if (e.Key >= Key.D0)
			{
				key -= 14;
			}
			else if (e.Key == Key.Space)
			{
				key = 9;
			}
			// The lookup key is adjusted*256 + PlatformKeyCode, negated when Shift is not
			// reported. An adjusted value k and code c give k*256+c when shifted and -(k*256+c)
			// when not.
			key = key * 256 + e.PlatformKeyCode;
			if (!Shift)
			{
				key *= -1;
			}
			char output;
			// Any key absent from the table returns null rather than text.
			if (GetCharacterMap().TryGetValue(key, out output))
			{
				return output.ToString();
			}

			// No mapping found
			return null;
		}

		/// <summary>
		/// Built on the first call and reused afterwards; entries are never removed.
		/// </summary>
		private static Dictionary<int, char> GetCharacterMap()
		{
			if (_charMap == null)
			{
				_charMap = new Dictionary<int, char>();
				var charMap = _charMap;

				// Negative keys hold the unshifted characters and positive keys the shifted ones.
				charMap[-2336] = ' ';

				charMap[-5168] = '0';
				charMap[-5425] = '1';
				charMap[-5682] = '2';
				charMap[-5939] = '3';
				charMap[-6196] = '4';
				charMap[-6453] = '5';
				charMap[-6710] = '6';
				charMap[-6967] = '7';
				charMap[-7224] = '8';
				charMap[-7481] = '9';

				charMap[-7745] = 'a';
				charMap[-8002] = 'b';
				charMap[-8259] = 'c';
				charMap[-8516] = 'd';
				charMap[-8773] = 'e';
				charMap[-9030] = 'f';
				charMap[-9287] = 'g';
				charMap[-9544] = 'h';
				charMap[-9801] = 'i';
				charMap[-10058] = 'j';
				charMap[-10315] = 'k';
				charMap[-10572] = 'l';
				charMap[-10829] = 'm';
				charMap[-11086] = 'n';
				charMap[-11343] = 'o';
				charMap[-11600] = 'p';
				charMap[-11857] = 'q';
				charMap[-12114] = 'r';
				charMap[-12371] = 's';
				charMap[-12628] = 't';
				charMap[-12885] = 'u';
				charMap[-13142] = 'v';
				charMap[-13399] = 'w';
				charMap[-13656] = 'x';
				charMap[-13913] = 'y';
				charMap[-14170] = 'z';

				charMap[-65466] = ';';
				charMap[-65467] = '=';
				charMap[-65468] = ',';
				charMap[-65469] = '-';
				charMap[-65470] = '.';
				charMap[-65471] = '/';
				charMap[-65472] = '`';
				charMap[-65499] = '[';
				charMap[-65500] = '\\';
				charMap[-65501] = ']';
				charMap[-65502] = '\'';

				charMap[2336] = ' ';

				charMap[5168] = ')';
				charMap[5425] = '!';
				charMap[5682] = '@';
				charMap[5939] = '#';
				charMap[6196] = '$';
				charMap[6453] = '%';
				charMap[6710] = '^';
				charMap[6967] = '&';
				charMap[7224] = '*';
				charMap[7481] = '(';

				charMap[7745] = 'A';
				charMap[8002] = 'B';
				charMap[8259] = 'C';
				charMap[8516] = 'D';
				charMap[8773] = 'E';
				charMap[9030] = 'F';
				charMap[9287] = 'G';
				charMap[9544] = 'H';
				charMap[9801] = 'I';
				charMap[10058] = 'J';
				charMap[10315] = 'K';
				charMap[10572] = 'L';
				charMap[10829] = 'M';
				charMap[11086] = 'N';
				charMap[11343] = 'O';
				charMap[11600] = 'P';
				charMap[11857] = 'Q';
				charMap[12114] = 'R';
				charMap[12371] = 'S';
				charMap[12628] = 'T';
				charMap[12885] = 'U';
				charMap[13142] = 'V';
				charMap[13399] = 'W';
				charMap[13656] = 'X';
				charMap[13913] = 'Y';
				charMap[14170] = 'Z';

				charMap[65466] = ':';
				charMap[65467] = '+';
				charMap[65468] = '<';
				charMap[65469] = '_';
				charMap[65470] = '>';
				charMap[65471] = '?';
				charMap[65472] = '~';
				charMap[65499] = '{';
				charMap[65500] = '|';
				charMap[65501] = '}';
				charMap[65502] = '"';

				// Keypad entries exist only as negative keys, so these keys give text only while
				// Shift is not reported.
				charMap[-17504] = '0';
				charMap[-17761] = '1';
				charMap[-18018] = '2';
				charMap[-18275] = '3';
				charMap[-18532] = '4';
				charMap[-18789] = '5';
				charMap[-19046] = '6';
				charMap[-19303] = '7';
				charMap[-19560] = '8';
				charMap[-19817] = '9';
				charMap[-20331] = '+';
				charMap[-20589] = '-';
				charMap[-21103] = '/';
				charMap[-20074] = '*';
				charMap[-20846] = '.';
			}
			return _charMap;
		}

		/// <summary>
		/// Reverse lookup returning the first entry found for c. The absolute key's high part
		/// becomes Key and its low byte PlatformKeyCode, so the Shift sign is lost. Characters not
		/// in the table give default arguments.
		/// </summary>
		internal static C1KeyEventArgs GetKeyArgs(char c)
		{
			foreach (var kvp in GetCharacterMap())
			{
				if (kvp.Value == c) return new C1KeyEventArgs() {Key = (Key) (Math.Abs(kvp.Key) >> 8), PlatformKeyCode = Math.Abs(kvp.Key)&0xFF}; 
			}
			return new C1KeyEventArgs();
		}
	}

	///<summary>
	/// Defines the EventArgs for other events that are composed of mouse wheel event information.
	///</summary>
	public class MouseWheelEventArgs : EventArgs
	{
		private double _delta;
		private System.Windows.Point _position;		

		/// <summary>
		/// Constructs a MouseWheelEventArgs object.
		/// </summary>
		/// <param name="delta">
		///  The change of the mouse wheel as reported via ScrollWheelY. Positive
		///  values indicate the wheel was scrolled down (content moves up), while
		///  negative values indicate the wheel was scrolled up (content moves down).
		/// </param>
		/// <param name="position">
		/// The position indicating where the mouse pointer currently is.
		/// </param>
		public MouseWheelEventArgs(double delta, System.Windows.Point position)
		{
			_delta = delta;
			_position = position;
		}

		///<summary>
		///Gets the change of the mouse wheel as reported via ScrollWheelY. Positive
		///values indicate the wheel was scrolled down (content moves up), while
		///negative values indicate the wheel was scrolled up (content moves down).
		///</summary>
		public double Delta
		{
			get { return _delta; }
		}

		/// <summary>
		/// Gets a position indicating where the mouse pointer currently is.
		/// </summary>
		public System.Windows.Point Position
		{
			get { return _position; }
		}

		///<summary>
		///Gets or sets whether or not this event has been handled.
		///</summary>
		public bool Handled { get; set; }		
	}
}    
