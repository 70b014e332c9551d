/*
 * Walks up Parent links and treats both null and a value equal to the variable's default as unset.
 * For example, a child holding Color.Empty for BackColor defers to its parent's value, and the
 * variable's default comes back once the chain runs out.
 */
using System;
using GrapeCity.Framework.Views;

internal sealed class DefaultAwareValueResolver : ValueResolver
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
        if (val == null || object.Equals(val, variable.DefaultValue))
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
