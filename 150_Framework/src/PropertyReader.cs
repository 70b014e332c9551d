/*
 * Reads a variable through the Parent chain: a null from an element's environment moves the lookup
 * to its parent, until a value is found or the chain ends with the variable's default.
 */
using GrapeCity.Framework.Views;

internal sealed class PropertyReader : ValueResolver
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
            return this.Get<T>(element.Parent, variable);
        }
        return (T)val;
    }
}
