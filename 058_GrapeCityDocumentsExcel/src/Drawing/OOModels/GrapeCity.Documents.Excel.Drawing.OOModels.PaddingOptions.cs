/*
 * Holds top and bottom settings created by field initializers and given Value 0 in the
 * constructor; Clone is a MemberwiseClone only, so those settings are not cloned separately.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class PaddingOptions
	{
		private OoIntSettingD top = new OoIntSettingD();

		private OoIntSettingD bottom = new OoIntSettingD();

		[System.ComponentModel.DefaultValue(0)]
		public OoIntSettingD Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public OoIntSettingD Bottom
		{
			get
			{
				return this.bottom;
			}
			set
			{
				this.bottom = value;
			}
		}

		public PaddingOptions Clone()
		{
			return (PaddingOptions)base.MemberwiseClone();
		}

		public PaddingOptions()
			: base()
		{
			top.Value = 0;
			this.bottom.Value = 0;
		}
	}
}
