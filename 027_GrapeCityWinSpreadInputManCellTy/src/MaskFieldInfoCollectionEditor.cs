/*
 * Binds the generic base collection editor to MaskFieldInfo items and overrides GetFormText with
 * fixed text.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	public class MaskFieldInfoCollectionEditor : BaseCollectionEditor<MaskFieldInfo>
	{
		public override string GetFormText()
		{
			return "MaskFieldInfo Collection Editor";
		}
	}
}
