namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	/// <summary>
	/// Identifiers, in the standard command set, of the layout and clipboard commands the container
	/// action list handles (the numbers of <see cref="System.ComponentModel.Design.StandardCommands"/>).
	/// </summary>
	internal enum GroupPageCommandIDs
	{
		AlignBottom = 1,
		AlignCenter = 2,
		AlignLeft = 3,
		AlignRight = 4,
		AlignTop = 6,
		AlignMiddles = 7,
		BringToFront = 11,
		CenterHorizontally = 12,
		CenterVertically = 13,
		Copy = 15,
		Cut = 16,
		Delete = 17,
		RemoveHSpace = 21,
		MakeHSpaceDecrease = 22,
		MakeHSpaceIncrease = 23,
		MakeHSpaceEqual = 24,
		Paste = 26,
		SendToBack = 33,
		ControlSize = 35,
		SizeToHeight = 36,
		SizeToWidth = 37,
		RemoveVSpace = 46,
		MakeVSpaceDecrease = 47,
		MakeVSpaceIncrease = 48,
		MakeVSpaceEqual = 49
	}
}
