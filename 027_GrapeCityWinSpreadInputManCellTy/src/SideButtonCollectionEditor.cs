namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	/// <summary>
	/// SideButtonBaseEditor が使用する SideButtonBase Collection Editor
	/// </summary>
	public class SideButtonCollectionEditor : BaseCollectionEditor<SideButtonBaseInfo>
	{

		#region public

		/// <summary>
		/// Get form text.
		/// </summary>
		/// <returns>Return the form text.</returns>
		public override string GetFormText()
		{
			// The collection editor form's caption, read from resources.
			return SR.GetString("SideButtonEditor.FormText");
		}

		#endregion
	}
}
