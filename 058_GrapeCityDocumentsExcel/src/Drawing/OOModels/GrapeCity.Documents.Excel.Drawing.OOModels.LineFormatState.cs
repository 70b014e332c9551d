/*
 * Holds an int size and a bool weight, each with a flag that its setter turns on to record
 * assignment; Clone is a MemberwiseClone that keeps values and flags.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class LineFormatState
	{
		private int size;

		private bool sizeSet;

		private bool weight;

		private bool weightSet;

		public int Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
				// Setting Size = 0 still turns SizeSet on, so a zero size can be told apart from
				// one never assigned.
				this.sizeSet = true;
			}
		}

		public bool SizeSet
		{
			get
			{
				return this.sizeSet;
			}
			set
			{
				this.sizeSet = value;
			}
		}

		public bool Weight
		{
			get
			{
				return this.weight;
			}
			set
			{
				this.weight = value;
				this.weightSet = true;
			}
		}

		public bool WeightSet
		{
			get
			{
				return this.weightSet;
			}
			set
			{
				this.weightSet = value;
			}
		}

		public LineFormatState Clone()
		{
			return (LineFormatState)base.MemberwiseClone();
		}
	}
}
