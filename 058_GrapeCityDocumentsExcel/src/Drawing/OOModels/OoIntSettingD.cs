/*
 * Wraps one int value; the memberwise Clone is fully independent because no field is a reference.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoIntSettingD
	{
		private int value;
		public int Value
		{
			get => this.value;
			set => this.value = value;
		}

		public OoIntSettingD Clone()
		{
			return (OoIntSettingD)MemberwiseClone();
		}
	}
}
