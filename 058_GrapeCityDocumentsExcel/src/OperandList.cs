/*
 * Wraps an array of Operand descriptors. It is built from ready operands, from one type per slot,
 * or from a single type repeated count times.
 */
namespace GrapeCity.Documents.Excel
{
	internal class OperandList
	{
		private Operand[] items;

		public int Count
		{
			get
			{
				// A null array, possible through the first constructor, counts as 0.
				if (Items != null)
				{
					return Items.Length;
				}
				return 0;
			}
		}

		public Operand[] Items
		{
			get
			{
				return items;
			}
			private set
			{
				items = value;
			}
		}

		public OperandList(params Operand[] args)
		{
			Items = args;
		}

		public OperandList(params ArgumentValueFlags[] types)
		{
			Items = new Operand[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				Items[i] = new Operand(types[i]);
			}
		}

		public OperandList(ArgumentValueFlags type, int count)
		{
			Items = new Operand[count];
			for (int i = 0; i < count; i++)
			{
				Items[i] = new Operand(type);
			}
		}
	}
}
