/*
 * Wraps one OoIntSettingD reference, which stays null until it is assigned. The memberwise Clone
 * shares that object.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoSettingGroupA
	{
		private OoIntSettingD setting;
		public OoIntSettingD Setting
		{
			get => setting;
			set => setting = value;
		}

		public OoSettingGroupA Clone()
		{
			return (OoSettingGroupA)MemberwiseClone();
		}
	}
}
