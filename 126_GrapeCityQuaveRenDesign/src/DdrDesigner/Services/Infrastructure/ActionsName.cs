/*
 * Names the designer action kinds: create, delete, edit, set, move, size and rename.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal enum ActionsName
	{
		Create,
		Delete,
		Edit,
		Set,
		Move,
		Size,
		Rename,
	}
}
