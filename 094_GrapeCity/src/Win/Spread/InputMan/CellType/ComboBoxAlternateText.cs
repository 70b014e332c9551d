using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	// Kept apart from the other alternate texts (AlternateText.cs): it is built on the combo editor view.
	public class ComboBoxAlternateText : TextBoxAlternateText
	{
		internal ComboBoxAlternateText(ComboPlusEditorView owner) : base(owner) { }
	}
}
