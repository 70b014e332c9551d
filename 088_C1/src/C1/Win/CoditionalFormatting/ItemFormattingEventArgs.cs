/*
 * Carries an item index and field name for formatting, with a settable style and a cancel flag.
 */
using System.ComponentModel;

namespace C1.Win.CoditionalFormatting
{
	internal class ItemFormattingEventArgs : CancelEventArgs
	{
		public ItemFormattingEventArgs(int item, string field)
		{
			this.Item = item;
			this.Field = field;
		}

		public IItemStyle Style { get; set; }

		public int Item { get; set; }
		public string Field { get; set; }
	}
}
