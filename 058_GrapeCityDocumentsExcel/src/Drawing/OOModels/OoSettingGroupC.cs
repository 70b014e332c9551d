/*
 * Wraps an OoIntSettingD created at construction. Because Clone is memberwise, the original and
 * the copy refer to the same setting.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoSettingGroupC
	{
		private OoIntSettingD setting = new OoIntSettingD();
		public OoIntSettingD Setting
		{
			get => setting;
			set => setting = value;
		}

		public OoSettingGroupC Clone()
		{
			return (OoSettingGroupC)MemberwiseClone();
		}
	}
}
