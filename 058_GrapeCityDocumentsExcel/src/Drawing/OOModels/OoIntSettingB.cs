/*
 * Wraps a single int, so the memberwise Clone returns a fully independent copy.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoIntSettingB
	{
		private int value;
		public int Value
		{
			get => this.value;
			set => this.value = value;
		}
		public OoIntSettingB Clone()
		{
			return (OoIntSettingB)MemberwiseClone();
		}
	}
}
