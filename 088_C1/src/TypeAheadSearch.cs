using System;
using System.Windows.Forms;
using C1.Win.Input;

internal class TypeAheadSearch : IDisposable
{
	#region Fields

	private readonly Timer _timer;
	private readonly C1ComboBox _owner;
	private string _searchKey;

	#endregion

	#region Constructor
	/// <summary>
	/// Creates a new instance of <see cref="TypeAheadSearch"/>.
	/// </summary>
	/// <param name="owner"><see cref="C1ComboBox"/> that will use an instance of <see cref="TypeAheadSearch"/>.</param>
	public TypeAheadSearch(C1ComboBox owner)
	{
		_owner = owner;
		// Keys typed within 300 ms of each other extend the same search text.
		_timer = new Timer { Interval = 300 };
		_timer.Tick += T_Tick;
	}

	#endregion

	#region Implementation

	/// <summary>
	/// Stopping the timer ends the current typing burst; the next key starts a new search.
	/// </summary>
	private void T_Tick(object sender, EventArgs e)
	{
		_timer.Stop();
	}

	private static string GetKeyText(Keys key)
	{
		KeysConverter keysConverter = new KeysConverter();

		var resultString = keysConverter.ConvertToString(key);

		// With Num Lock on, keypad names lose the NumPad prefix so digits search like top-row
		// keys.
		if (Control.IsKeyLocked(Keys.NumLock))
		{
			resultString = keysConverter.ConvertToString(key).Replace(@"NumPad", "");
		}
		return resultString;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Performs an indexed search. 
	/// </summary>
	/// <param name="key">Key that helps to search the eligible item of the list.</param>
	/// <returns>Returns the <see cref="ComboBoxItem"/> that indexed search yields.</returns>
	public ComboBoxItem FindItem(Keys key)
	{
		var resultString = GetKeyText(key);

		// Keys whose name is longer than one character, such as Enter or F1, are not searched.
		if (resultString != null && resultString.Length > 1) return null;

		if (_timer.Enabled)
		{
			_searchKey += resultString;
			// Restarting below resets the 300 ms window from this key.
			_timer.Stop();
		}
		else
		{
			_searchKey = resultString;
		}

		_timer.Start();
		return _owner.ComboBoxDropDownForm?.FindItemByText(_searchKey);
	}

	#endregion

	#region IDisposable interface

	public void Dispose()
	{
		_timer.Stop();
		_timer.Tick -= T_Tick;
		_timer.Dispose();
	}

	#endregion
}
