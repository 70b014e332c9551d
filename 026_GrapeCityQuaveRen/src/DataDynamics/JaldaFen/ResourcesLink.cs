/*
 * Subclass of the section Resources type that adds only an empty constructor.
 */
using System.CodeDom;
using System.Resources;

namespace DataDynamics.JaldaFen
{
	internal class ResourcesLink : GrapeCity.QuaveRen.Document.Section.Resources
	{
		public ResourcesLink()
		{
		}
	}
}
