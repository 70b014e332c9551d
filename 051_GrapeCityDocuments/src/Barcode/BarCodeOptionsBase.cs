using System.ComponentModel;

namespace GrapeCity.Documents.Barcode
{
	/// <summary>
	/// Base class of the barcode option sets.
	/// </summary>
	public abstract class BarCodeOptionsBase
	{
		internal static readonly System.Text.Encoding Utf8Encoding;

		private INotify _notify;

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public abstract object Clone();

		/// <summary>
		/// Copies the property values of the specified options to this instance.
		/// </summary>
		/// <param name="source">The options to copy from.</param>
		public abstract void AssignFrom(BarCodeOptionsBase source);

		static BarCodeOptionsBase()
		{
			Utf8Encoding = System.Text.Encoding.UTF8;
		}

		internal static bool TrySetEncoding(ref System.Text.Encoding target, System.Text.Encoding value)
		{
			// Null stands for UTF-8. Encodings are compared by code page, so an equal code page
			// reports no change.
			if ((value == null && target.CodePage == Utf8Encoding.CodePage) || (value != null && target.CodePage == value.CodePage))
			{
				return false;
			}
			// The target is never left null, so callers can read CodePage afterwards without a
			// null check.
			target = value ?? Utf8Encoding;
			return true;
		}

		internal static bool AreEncodingsEqual(System.Text.Encoding first, System.Text.Encoding second)
		{
			if (first == null && second == null) return true;
			if (first == null || second == null) return false;
			return first.CodePage == second.CodePage;
		}

		internal static bool IsDefaultEncoding(System.Text.Encoding encoding)
		{
			// Null counts as the default as well as any UTF-8 encoding.
			return encoding == null || AreEncodingsEqual(encoding, Utf8Encoding);
		}

		/// <summary>
		/// Sets the object which is notified when a value changes.
		/// </summary>
		/// <param name="notify">The object to notify.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetNotify(INotify notify)
		{
			// Only one listener is kept, and a later call replaces the earlier one. A null
			// listener silences notifications.
			_notify = notify;
		}

		/// <summary>
		/// Notifies that a value of this option set has changed.
		/// </summary>
		protected void NotifyChangeValue()
		{
			if (_notify != null)
			{
				_notify.ChangeValue(this);
			}
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Determines whether the specified object has the same type and string representation as this instance.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Two option sets are equal when their types match and their ToString output is
			// identical. Fields that ToString omits therefore do not affect equality.
			return obj != null && obj.GetType() == GetType() && obj.ToString() == ToString();
		}

		/// <summary>
		/// The default does nothing, so option sets that do not override it leave the engine's
		/// settings unchanged.
		/// </summary>
		internal virtual void ApplyToEngine(BarEngine barEngine)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="BarCodeOptionsBase"/> class.
		/// </summary>
		protected BarCodeOptionsBase()
		{
		}
	}
}
