using System;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// A sheet or a defined name was renamed; a null old name means it was added, a null new name
	/// that it was removed.
	/// </summary>
	public class NameChangedEventArgs : EventArgs
	{
		public NameChangedEventArgs(string oldName, string newName)
		{
			OldName = oldName;
			NewName = newName;
		}

		public string OldName { get; }

		public string NewName { get; }
	}
}
