/*
 * Wraps one int value; Clone's memberwise copy is fully independent because nothing is referenced.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoIntSettingC
	{
		private int value;
		public int Value
		{
			get => this.value;
			set => this.value = value;
		}

		public OoIntSettingC Clone()
		{
			return (OoIntSettingC)MemberwiseClone();
		}
	}
}
