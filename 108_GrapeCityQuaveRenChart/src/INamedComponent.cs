/*
 * Gives a component a Name string that can be read and written.
 */
namespace GrapeCity.QuaveRen.Chart
{
	public interface INamedComponent
	{
        string Name { get; set; }
    }
}
