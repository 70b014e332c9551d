using GrapeCity.QuaveRen.Design.ArDesigner;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
	/// <summary>
	/// The serialization manager the section report designer's loader registers with its host
	/// (written from its caller): the framework's manager over the loader's host services.
	/// </summary>
	internal sealed class DesignerSerializationManager : System.ComponentModel.Design.Serialization.DesignerSerializationManager
	{
		public DesignerSerializationManager(EndUserDesignerLoader loader) : base(loader.LoaderHost)
		{
		}
	}
}
