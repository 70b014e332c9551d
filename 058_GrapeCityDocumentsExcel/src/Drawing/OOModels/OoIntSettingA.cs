/*
 * Wraps a single int; because the only field is a value type, Clone gives a fully independent
 * copy.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoIntSettingA
	{
		private int value;
		public int Value
		{
			get => this.value;
			set => this.value = value;
		}

		public OoIntSettingA Clone()
		{
			return (OoIntSettingA)MemberwiseClone();
		}
	}
}
