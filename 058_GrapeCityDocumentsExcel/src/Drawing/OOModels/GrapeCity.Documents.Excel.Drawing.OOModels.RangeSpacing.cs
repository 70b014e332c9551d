/*
 * Holds start and end settings, each given a fresh OoIntSettingD in the constructor so the two
 * never begin as one shared instance. Clone is a MemberwiseClone only and creates no new settings.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class RangeSpacing
	{
		private OoIntSettingD start;

		private OoIntSettingD end;

		[System.ComponentModel.DefaultValue(0)]
		public OoIntSettingD Start
		{
			get
			{
				return start;
			}
			set
			{
				start = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public OoIntSettingD End
		{
			get
			{
				return this.end;
			}
			set
			{
				this.end = value;
			}
		}

		public RangeSpacing Clone()
		{
			return (RangeSpacing)base.MemberwiseClone();
		}

		public RangeSpacing()
			: base()
		{
			start = new OoIntSettingD();
			this.end = new OoIntSettingD();
		}
	}
}
