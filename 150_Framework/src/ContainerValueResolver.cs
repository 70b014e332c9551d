/*
 * Reads a variable from the element's IElementEnvironment. On null it repeats the lookup on the
 * element's Container, and so on up the container chain. A null element ends the walk with the
 * variable's default.
 */
using GrapeCity.Framework.Views;

internal sealed class ContainerValueResolver : ValueResolver
{
    public override T Get<T>(IElement element, EnvironmentVariable variable)
    {
        object val = null;
        if (element != null)
        {
            IElementEnvironment environment = (element as IChaos).Query<IElementEnvironment>();

            if (environment != null)
            {
                val = environment[variable];
            }
        }
        if (val == null)
        {
            if (element == null)
            {
                return (T)variable.DefaultValue;
            }
            return this.Get<T>((IElement)element.Container, variable);
        }
        return (T)val;
    }
}
