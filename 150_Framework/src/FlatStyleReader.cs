/*
 * Reads a variable from the element's own environment only, with no walk to parents or containers;
 * a null value or missing environment gives the variable's default.
 */
using GrapeCity.Framework.Views;

internal sealed class FlatStyleReader : ValueResolver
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
            return (T)variable.DefaultValue;
        }
        return (T)val;
    }
}
