namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls
{
	internal interface IControllableAddEditor
	{
		/// <summary>
		/// Whether adding is currently allowed.
		/// </summary>
		bool CanAdd();
	}
}
