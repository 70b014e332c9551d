namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// An item of a list control that shows <see cref="Value"/> and stands for <see cref="Key"/>
	/// (bound through DisplayMember "Value" and ValueMember "Key").
	/// </summary>
	internal sealed class LabeledItem<TKey, TValue>
	{
		public LabeledItem(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}

		public TKey Key { get; }

		public TValue Value { get; }

		public override string ToString() => Value?.ToString() ?? string.Empty;
	}
}
