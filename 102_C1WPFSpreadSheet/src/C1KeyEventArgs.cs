using System.Linq;
using System.Windows.Input;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Wraps a WPF KeyEventArgs so key handlers can work on a copy, while setting Handled still
	/// reaches the wrapped event.
	/// </summary>
	internal class C1KeyEventArgs
	{
		#region ** fields

		private bool _handled;

		#endregion

		#region ** object model

		/// <summary>
		/// The original KeyEventArgs
		/// </summary>
		public KeyEventArgs Args { get; set; }

		/// <summary>
		/// Gets or sets the key associated with the event.
		/// </summary>
		public Key Key { get; set; }

		/// <summary>
		/// Gets or sets the Platform code for the pressed key.
		/// </summary>
		public int PlatformKeyCode { get; set; }

		/// <summary>
		/// Gets or sets a value that marks the routed event as handled. A true value for Handled prevents most handlers along the event route from handling the same event again.
		/// </summary>
		public bool Handled
		{
			get
			{
				return _handled;
			}
			set
			{
				// The local flag is kept as well, so Handled works when no wrapped event is
				// attached.
				_handled = value;
				if (Args != null)
					Args.Handled = value;
			}
		}
		#endregion

		public C1KeyEventArgs()
		{
		}
		public C1KeyEventArgs(KeyEventArgs e)
		{
			Key = e.Key;
			PlatformKeyCode = e.C1GetPlatformKeyCode();
			Handled = e.Handled;

			// Args is assigned last, so copying e.Handled above does not write the same value back
			// to e.
			Args = e;
		}
	}
}
