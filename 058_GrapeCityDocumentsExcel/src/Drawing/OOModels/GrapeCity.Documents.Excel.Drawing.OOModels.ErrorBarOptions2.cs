/*
 * Holds an int gap and left and right settings, all set to 0 in the constructor; Clone is a
 * MemberwiseClone only, so left and right are not cloned separately.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ErrorBarOptions2
	{
		private int gap;

		private OoIntSettingD left = new OoIntSettingD();

		private OoIntSettingD right = new OoIntSettingD();

		[System.ComponentModel.DefaultValue(0)]
		public int Gap
		{
			get
			{
				return gap;
			}
			set
			{
				gap = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public OoIntSettingD Left
		{
			get
			{
				return this.left;
			}
			set
			{
				this.left = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public OoIntSettingD Right
		{
			get
			{
				return this.right;
			}
			set
			{
				this.right = value;
			}
		}

		public ErrorBarOptions2 Clone()
		{
			return (ErrorBarOptions2)base.MemberwiseClone();
		}

		public ErrorBarOptions2()
			: base()
		{
			this.gap = 0;
			// The field initializers run first, so left and right already exist when their Value
			// is written here.
			this.left.Value = 0;
			this.right.Value = 0;
		}
	}
}
