/*
 * Wraps an OoIntSettingD created together with the group. Clone is memberwise, so the copy and the
 * original share that object.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoSettingGroupB
	{
		private OoIntSettingD setting = new OoIntSettingD();
		public OoIntSettingD Setting
		{
			get => setting;
			set => setting = value;
		}

		public OoSettingGroupB Clone()
		{
			return (OoSettingGroupB)MemberwiseClone();
		}
	}
}
