/*
 * Base for the drawing models, giving each a Tag object and a ClassId string. Clone is shallow, so
 * copies share Tag.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoModelBase
	{
		private object tag;
		private string classId;

		public object Tag
		{
			get => tag;
			set => tag = value;
		}

		public string ClassId
		{
			get => classId;
			set => classId = value;
		}
		public OoModelBase Clone()
		{
			return (OoModelBase)MemberwiseClone();
		}
	}
}
