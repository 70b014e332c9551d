/*
 * Holds a long offset and a visible flag that the constructor sets to 0 and true, matching their
 * DefaultValue attributes. Both are value fields, so the MemberwiseClone in Clone fully separates
 * a copy from its source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ScaleOptions2
	{
		private long offset;

		private bool visible;

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		[System.ComponentModel.DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}

		public ScaleOptions2 Clone()
		{
			return (ScaleOptions2)base.MemberwiseClone();
		}

		public ScaleOptions2()
			: base()
		{
			this.offset = 0L;
			this.visible = true;
		}
	}
}
