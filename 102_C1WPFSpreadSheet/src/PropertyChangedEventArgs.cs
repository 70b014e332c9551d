namespace C1.WPF.SpreadSheet
{
	using System;

	/// <summary>
	/// Defines the EventArgs for other events that are composed of a property changed event for two type.
	/// </summary>
	/// <typeparam name="T">The type.</typeparam>
	public class PropertyChangedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Gets or sets the old value.
		/// </summary>
		public T OldValue { get; set; }

		/// <summary>
		/// Gets or sets the new value.
		/// </summary>
		public T NewValue { get; set; }
	}

	/// <summary>
	/// Defines the EventArgs for other events that are composed of a property is changing for two type.
	/// </summary>
	/// <typeparam name="T">The type.</typeparam>
	public class PropertyChangingEventArgs<T> : PropertyChangedEventArgs<T>
	{
		/// <summary>
		/// Gets or sets if the event action is canceled or not.
		/// </summary>
		public bool Cancel { get; set; }
	}
}
